/*
 * Runs the day-selection map scene. StartScene registers this scene's methods as callbacks on the
 * game-state, menu, purchase, input and Calbevia singletons. OnSceneReady then refreshes badges
 * and resource displays, caches the map objects, picks one of three vertical map panels from the
 * unlocked day, places the avatar, and runs a chain of checks that decide which reward, ranking,
 * rating, ad or tutorial prompts open. Touch input drags the active panel within precomputed Y
 * bounds, and Update carries the momentum on after release. A short tap raycasts into the map to
 * open day, road-block or upgrade menus, or to switch maps through signboards. Most handlers share
 * the current panel index and the bounds and sub-panel arrays that SetCurrentDraggablePanel
 * derives from it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using System.Collections.Generic;

public class DaysScene : Scene {

	public const string SCENE_NAME = "Days";

	/// <summary>
	/// Duration and start delay of the avatar walk, in seconds. Their sum (2 s) is the wait passed
	/// to OnAvatarTweenDone, so the arrow and the auto-opened day menu appear only after the walk
	/// ends.
	/// </summary>
	private const float TWEEN_AVATAR_TIME = 1.0f;
	private const float TWEEN_AVATAR_DELAY = 1.0f;

	/// <summary>
	/// Receives the downloaded texture, or null when the request reported an error.
	/// </summary>
	private delegate void LoadPictureCallback (Texture texture);

	// gameobject
	public ResourcePanel resourcePanel;
	public Image newMessageIcon;
	public Transform currentArrow;

	/// <summary>
	/// Holds whichever tween is current: first the avatar walk, then the endlessly looping arrow
	/// bob. It is killed before a new arrow tween starts and again in EndScene.
	/// </summary>
	private Tweener arrowTween;
	/// <summary>
	/// Local arrow position computed in InitAvatarPosition and applied only later, when
	/// OnAvatarTweenDone shows the arrow.
	/// </summary>
	private Vector3 arrowPosition;

	// gameobject
	public Dictionary<int, DaySprite> daySprites = new Dictionary<int, DaySprite>();
	public Dictionary<int, TileRoadBlock> tileRoadBlocks = new Dictionary<int, TileRoadBlock>();
	public Dictionary<int, FriendRoadBlock> friendRoadBlocks = new Dictionary<int, FriendRoadBlock>();
	public Dictionary<int, Signboard> signboards = new Dictionary<int, Signboard>();

	/// <summary>
	/// True from InitAvatarPosition until OnAvatarTweenDone runs. While it is set, OnMouseDownAt
	/// ignores all input, so the map can't be dragged during a walk.
	/// </summary>
	private bool isAvatarMoving;

	private bool hasRewardToShow;	// flag to ensure reward msg is displayed only once after konbini login success

	// label
	public Text outfitLabel;
	public Text upgradeLabel;
	public Text friendsLabel;
	public Text rankingLabel;

	public GameObject gachaCountBg;
	public Text gachaCountLabel;

	public Image gnNotifyCountBg;
	public Text gnNotifyLabel;

	public Image gnDiamondSprite;

	// sprite
	public Image friendDiamondSprite;
	public Text friendDiamondFreeLabel;

	// button
	public Button messageButton;
	public Button outfitButton;
	public Button upgradeButton;
	public Button friendsButton;
	public Button rankingButton;
	public Button settingsButton;

	public Button addEnergyButton;
	public Button addDiamondButton;
	public Button addZenyButton;

	public Button syderexButton;
	public Button googleButton;

	// transform
	public RectTransform navBar;
	/// <summary>
	/// Resting nav bar position. It is restored whenever the banner is hidden, and
	/// CheckShowBannerAd raises the bar 180 units above it while a banner is loaded.
	/// </summary>
	public Vector3 navBarOriginalPosition;

	public Image rankingNotifyBg;

	// draggable scroll
	public Transform avatar;

	/// <summary>
	/// Base avatar scale. InitAvatarPosition uses its magnitude and flips only the sign of x to
	/// face the walk direction.
	/// </summary>
	public Vector3 avatarScale;
	
	/// <summary>
	/// Used by both the drag raycast in OnMouseDownAt and the tap raycast in OnMouseUpAt, so it
	/// must cover the panels' colliders as well as the tappable day, road-block and signboard
	/// colliders.
	/// </summary>
	public LayerMask draggableLayerMask;

	/// <summary>
	/// Panel and object-holder arrays are paired by index for each map. UpdateDraggablePosition
	/// reads indexes 0 to 3 of the current pair, so each array needs at least four entries.
	/// </summary>
	public Transform[] map1Panels;
	public Transform[] map1ObjectHolders;
	public Transform[] map2Panels;
	public Transform[] map2ObjectHolders;
	public Transform[] map3Panels;
	public Transform[] map3ObjectHolders;

	/// <summary>
	/// One draggable root per map, indexed 0 to 2 by currentPanelIndex. Each needs a BoxCollider,
	/// because InitDraggable reads its bounds.
	/// </summary>
	public Transform[] draggablePanelTransforms;

	/// <summary>
	/// Min and max Y per panel, built once by InitDraggable and copied into currentMinY and
	/// currentMaxY whenever the panel changes.
	/// </summary>
	private DraggablePanelInfo[] draggablePanelInfos;

	/// <summary>
	/// Offset from the grabbed world point to the panel origin at press time. Adding it to the ray
	/// point at distance dist keeps the grabbed spot under the finger while dragging.
	/// </summary>
	private Vector3 offSet;
	/// <summary>
	/// Screen position of the last accepted press. It is used for the 5-pixel drag threshold and
	/// the 10-pixel tap test.
	/// </summary>
	private Vector2 mouseDownPosition;
	private float dist;

	private int currentPanelIndex;

	private Transform[] currentMapPanels;
	private Transform[] currentMapObjectHolders;
	private Transform currentDraggablePanel;
	/// <summary>
	/// Vertical clamp range for the active panel. UpdateDraggablePosition applies it to every move,
	/// including momentum moves.
	/// </summary>
	private float currentMinY;
	private float currentMaxY;

	private bool isMouseDown;

	/// <summary>
	/// Built from pointer deltas while dragging and used by Update after release. currentPosition
	/// is the last pointer screen position used to compute those deltas.
	/// </summary>
	private Vector3 scrollMomentum;
	private Vector3 currentPosition;

	/// <summary>
	/// Both panels start inactive. musicVolume is also the fade-in target used in OnSceneReady.
	/// </summary>
	private void Awake () {
		sceneName = SCENE_NAME;
		musicVolume = 0.2f;
		uiPanel.gameObject.SetActive (false);
		scenePanel.SetActive (false);
	}

	// override public function
	public override void StartScene () {
		GameState.Instance.OnRetrieveFBFriendsFunc = RetrieveFBFriendsCB;
		GameState.Instance.OnKonbiniLoginSuccessCBFunc = OnKonbiniLoginSuccess;
		GameState.Instance.OnLoadServerDataFunc = OnLoadServerData;
		GameState.Instance.UpdateZenyAmountDisplayFunc = UpdateZenyAmountDisplay;
		GameState.Instance.UpdateDiamondAmountDisplayFunc = UpdateDiamondAmountDisplay;
		GameState.Instance.UpdateEnergyAmountDisplayFunc = UpdateEnergyAmountDisplay;
		GameState.Instance.UpdateEnergyTickDisplayFunc = UpdateEnergyTickDisplay;
		MenuManager.Instance.dayCompletedRewardMenu.OnMenuCloseFunc = OnDayCompletedRewardMenuClose;
		MenuManager.Instance.syderexRewardMenu.OnMenuCloseFunc = OnMenuCloseCheckTutorial;
		MenuManager.Instance.syderexRewardMenu.ShowCalbeviaUIFunc = ShowCalbeviaUI;
		MenuManager.Instance.rankingWinMenu.OnMenuCloseFunc = OnMenuCloseCheckTutorial;
		MenuManager.Instance.rankingNotificationMenu.OnMenuCloseFunc = OnRankingNotificationMenuClose;
		MenuManager.Instance.friendsMenu.OnInvitedFriendCBFunc = OnInvitedFriend;
		MenuManager.Instance.gachaMenu.UpdateAvatarFunc = UpdateAvatar;
		MenuManager.Instance.gachaMenu.HireGachaFunc = HireGacha;
		MenuManager.Instance.purchaseDiamondMenu.DoFriendsButtonClickFunc = DoFriendsButtonClick;
		MenuManager.Instance.confirmUpgradeMenu.OnConfirmUpgradeTileFunc = OnConfirmUpgradeTile;
		MenuManager.Instance.confirmUpgradeMenu.OnConfirmUnlockTileFunc = OnConfirmUnlockTile;
		MenuManager.Instance.videoRewardMenu.ClaimVideoAdGetGachaFunc = ClaimVideoAdGetGacha;
		MenuManager.Instance.confirmMenu.OnPurchasePowerupFunc = OnPurchasePowerup;
		IAPManager.Instance.OnPurchasedFunc = OnPurchased;
		ControlManager.Instance.OnMouseDownFunc = OnMouseDownAt;
		ControlManager.Instance.OnMouseUpFunc = OnMouseUpAt;
		// Calbevia's server-data and user-not-found events go straight to GameState rather than to
		// this scene.
		Calbevia.Instance.OnRetrieveServerData = GameState.Instance.OnCalbeviaRetrieveServerData;
		Calbevia.Instance.OnCloseFunc = OnCalbeviaClose;
		Calbevia.Instance.OnUserNotFoundErrorFunc = GameState.Instance.OnCalbeviaUserNotFound;
		Calbevia.Instance.OnNotifyCountUpdateFunc = UpdateGnNotifyCount;
		base.StartScene ();
	}

	/// <summary>
	/// Also called from OnLoadServerData, so the whole sequence can run more than once.
	/// InitDraggable and InitMapSprites keep their caches and only refresh state on later runs.
	/// </summary>
	public override void OnSceneReady () {
		base.OnSceneReady();

		AudioManager.Instance.FadeInBgm ("levelselect_bgm", musicVolume);

		// friends
		if (GameState.Instance.me.invitedFriends != null && GameState.Instance.me.invitedFriends.Count < GameState.INVITE_FRIEND_REWARD_LIMIT) {
			friendDiamondSprite.gameObject.SetActive (true);
		} else {
			friendDiamondSprite.gameObject.SetActive (false);
		}

		// Once the player has opened the ranking menu, its badge is hidden; nothing here shows it
		// again.
		if (rankingNotifyBg != null && GameState.Instance.me.hasOpenRankingMenu == true) {
			rankingNotifyBg.gameObject.SetActive (false);
		}

		resourcePanel.Init ();

		UpdateGachaCount();

		// With Calbevia data loaded, its notify count is shown and the diamond marker hidden.
		// Otherwise the count shows as zero, and the diamond marker appears only while the
		// SignUpForKonbini achievement is not yet held.
		if (Calbevia.Instance.loadServerDataStatus == GnLoadDataStatus.Loaded) {
			UpdateGnNotifyCount(Calbevia.Instance.notifyCount);
			gnDiamondSprite.gameObject.SetActive(false);
		} else {
			UpdateGnNotifyCount(0);
			if (!GameState.Instance.me.GetAchievement(AchievementConfigId.SignUpForKonbini)) {
				gnDiamondSprite.gameObject.SetActive(true);
			} else {
				gnDiamondSprite.gameObject.SetActive(false);
			}
		}

		// dragging
		int draggableCount = draggablePanelTransforms.Length;
		for (int i = 0; i < draggableCount; i++) {
			draggablePanelTransforms[i].gameObject.SetActive(true);
		}
		InitDraggable ();
		InitMapSprites ();

		// retrieve facebook friends
		if (FB.IsLoggedIn && GameState.Instance.isLoadedFBData) {
			RetrieveFBFriendsCB ();
		}

		// All three checks run, and each may open its own menu. The tutorial check runs only if
		// none of them opened anything; otherwise OnMenuCloseCheckTutorial starts it after those
		// menus close.
		bool isInShowingAchievement = CheckDayCompletedAchievement ();
		bool isInShowingSyderexAchievement = CheckSyderexAchievement ();
		bool hasRankingReward = CheckHasRankingReward ();

		// tutorial
		if (!isInShowingAchievement && !isInShowingSyderexAchievement && !hasRankingReward) {
			TutorialManager.Instance.CheckHasTutorial();
		} 

		// show banner ad if applicable
		if (!GameState.Instance.me.hasRemovedAds && GameState.Instance.me.unlockedDay >= 5) {
			GameState.Instance.RequestAndShowBannerAd();
			GameState.Instance.RequestInterstitialAd();
		}

		// The map is chosen from the unlocked day: below 100 gives map 0, below 200 gives map 1,
		// and anything higher gives map 2. For example, day 150 opens map 1.
		if (GameState.Instance.me.unlockedDay < 100) {
			SetCurrentDraggablePanel(0);
		} else if (GameState.Instance.me.unlockedDay < 200) {
			SetCurrentDraggablePanel(1);
		} else {
			SetCurrentDraggablePanel(2);
		}

		UpdateAvatar ();

		// The update reward opens only when the achievement exists but has not yet been claimed.
		if (GameState.Instance.me.HasAchievement (AchievementConfigId.Update219) && !GameState.Instance.me.GetAchievement(AchievementConfigId.Update219)) {
			MenuManager.Instance.dayCompletedRewardMenu.ShowMenu (AchievementConfigId.Update219, DayCompletedRewardType.UPDATE_REWARD);
		}

		// show ranking + ask feedback + ask rating
		if (!TutorialManager.Instance.isShowTutorial) {
			if (GameUtil.IsDeviceType ("samsung")) {
				// On a device matching "samsung", a video reward is offered while the ShowModel
				// gacha is missing or has a count of 0.
				if (!GameState.Instance.me.playerGachas.ContainsKey (GachaConfigId.ShowModel) || GameState.Instance.me.playerGachas[GachaConfigId.ShowModel].count == 0) {
					MenuManager.Instance.videoRewardMenu.ShowMenu (VideoRewardType.SamsungGachaReward, 43);
				}
			}

			// Ranking auto-opens once per session for a player with ranking data. It does so only
			// when rankingPlace is -1, the same value for which CheckHasRankingReward shows no win
			// menu.
			if (GameState.Instance.me.unlockedDay != 0 && !GameState.Instance.hasShownRankingThisSession && GameState.Instance.me.rankingDatas.Count > 0 && GameState.Instance.rankingPlace == -1) {
				MenuManager.Instance.rankingMenu.ShowMenu ();
			}

			if (GameState.Instance.isRankingDropped) {
				MenuManager.Instance.rankingNotificationMenu.ShowMenu (RankingNotificationType.RankingDropped);
			} else if (GameState.Instance.isRankingIncreased) {
				MenuManager.Instance.rankingNotificationMenu.ShowMenu (RankingNotificationType.RankingIncreased);
			}

			// These prompts open only on return from the Match3 scene, and only with network
			// access over either LAN or carrier data.
			if (GameState.Instance.previousScene != null && GameState.Instance.previousScene.sceneName ==  "Match3") {
				if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork || Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork) {
					if (GameState.Instance.me.isAskRating == 0 && GameState.Instance.me.gender == 0) {
						MenuManager.Instance.askEnjoyingMenu.ShowMenu ();
					}

					// The Calbevia reward prompt wins from day 3 while unclaimed and not yet
					// asked. Otherwise the daily first-login video gacha is offered. The session
					// flag is set only if the confirm menu actually opened.
					if (!GameState.Instance.me.GetAchievement (AchievementConfigId.OpenForBusiness) && !GameState.Instance.me.hasAskedToSeeCalbeviaReward && GameState.Instance.me.unlockedDay > 2) {
						MenuManager.Instance.syderexRewardMenu.ShowMenu (AchievementConfigId.Empty);
						GameState.Instance.me.SetHasAskedToSeeCalbeviaReward (true);
					} else if (!GameState.Instance.hasRequestedToShowVideoGacha && !GameState.Instance.me.GetFirstLoginVideoGachaShownToday ()) {
						bool isDisplayed = DisplayConfirmShowVideoAdGetGacha (ConfirmMenuType.ConfirmFirstLoginShowVideoAdGetGacha);
						if (isDisplayed) {
							GameState.Instance.hasRequestedToShowVideoGacha = true;
						}
					}
				}
			}
			// show thanks menu after user gave review or feedback
			if (GameState.Instance.me.showRewardMsgForRating != 0)
			{
				if (GameState.Instance.me.showRewardMsgForRating == GameState.SHOW_REWARD_MSG_FOR_FEEDBACK)
				{
					MenuManager.Instance.thanksMenu.ShowMenu(ThanksEnum.GiveFeedbackDiamonds,100);
				}
				else if (GameState.Instance.me.showRewardMsgForRating == GameState.SHOW_REWARD_MSG_FOR_RATING)
				{
					MenuManager.Instance.thanksMenu.ShowMenu(ThanksEnum.GiveRatingDiamonds,GameState.GIVE_RATING_DIAMOND_REWARD);
				}
			}

			// The remove-ads offer opens from day 6, at most until it has been marked as shown.
			if (!GameState.Instance.me.hasRemovedAds && !GameState.Instance.me.hasShownRemoveAdsMenu && GameState.Instance.me.unlockedDay >= 6) {
				MenuManager.Instance.removeAdsMenu.ShowMenu ();
			}

			if (GameState.Instance.me.unlockedDay >= 2) {
				if (GameState.Instance.tempPumpkinTimeLeft >= 0) {
					Debug.Log(GameState.Instance.me.lastShownPumpkinTime);
				} else if (GameState.Instance.tempCandyCaneTimeLeft >= 0) {
					Debug.Log(GameState.Instance.me.lastShownCandyCaneTime);
				}
			}

			if (!GameState.Instance.isShownAnnouncement && GameState.Instance.announcementConfigs.Count > 0) {
				MenuManager.Instance.announcementMenu.ShowMenu();
			}

			// Runs at the end of every non-tutorial pass, after all the menus above.
			GameState.Instance.CheckShowAskUpdateMenu();
		}
	}

	/// <summary>
	/// Hides the banner, puts the nav bar back and stops the looping arrow tween before the scene
	/// is left.
	/// </summary>
	public override void EndScene () {
		base.EndScene ();

		GameState.Instance.ShowBannerAd (false);
		navBar.GetComponent<RectTransform> ().anchoredPosition = navBarOriginalPosition;

		if (this.arrowTween != null) {
			HOTween.Kill (this.arrowTween);
		}
	}

	/// <summary>
	/// Momentum applies only after release and only while its magnitude exceeds 0.25. Each frame
	/// moves the panel by momentum × 0.005 and scales momentum by 0.95 − deltaTime. At 60 fps that
	/// factor is about 0.933, so a momentum of 10 becomes about 9.33 after one frame.
	/// </summary>
	private void Update () {
		if (!isMouseDown && this.scrollMomentum.magnitude > 0.25f) {
			Vector3 newPosition = this.currentDraggablePanel.position + this.scrollMomentum * 0.005f;
			this.scrollMomentum *= 0.95f - Time.deltaTime;
			UpdateDraggablePosition(newPosition);
		}
	}

	// main map public function
	private void InitAvatarPosition () {
		isAvatarMoving = true;

		int dayId = GameState.Instance.me.unlockedDay;
		// The day is capped to the last day of the viewed map: 99, 199 or 299. For example,
		// unlocked day 150 viewed on map 0 uses day 99.
		if (currentPanelIndex == 0) {
			if (dayId >= 100) {
				dayId = 99;
			}
		} else if (currentPanelIndex == 1) {
			if (dayId >= 200) {
				dayId = 199;
			}
		} else if (currentPanelIndex == 2) {
			if (dayId >= 300) {
				dayId = 299;
			}
		}

		// When viewing a map whose first day is not yet reached (day below 100 on map 1, or below
		// 200 on map 2), nothing is placed. The arrow is shown at once at the last computed
		// arrowPosition.
		if ((currentPanelIndex == 1 && dayId < 100) || (currentPanelIndex == 2 && dayId < 200)) {
			GameState.Instance.me.SetTravelToLevel(0);
			StartCoroutine("OnAvatarTweenDone", 0);
		} else {
			// Parenting to the active panel makes the avatar and arrow scroll with it, and puts
			// their local positions in the panel's space.
			avatar.SetParent (currentDraggablePanel);
			currentArrow.SetParent (currentDraggablePanel);

			GameObject currentGameObject = GetCurrentGameObject (dayId);
			Vector3 currentPosition = Vector3.zero;
			if (currentGameObject != null) {
				currentPosition = GetGameObjectPlaceholderPosition (currentGameObject);
				// The arrow sits 150 units above road blocks and 90 units above day sprites.
				if (currentGameObject.CompareTag("FriendRoadBlock")) {
					this.arrowPosition = new Vector3(currentGameObject.transform.localPosition.x, currentGameObject.transform.localPosition.y + 150f, this.currentArrow.localPosition.z);
				} else if (currentGameObject.CompareTag("TileRoadBlock")) {
					this.arrowPosition = new Vector3(currentGameObject.transform.localPosition.x, currentGameObject.transform.localPosition.y + 150f, this.currentArrow.localPosition.z);
				} else {
					this.arrowPosition = new Vector3(currentGameObject.transform.localPosition.x, currentGameObject.transform.localPosition.y + 90f, this.currentArrow.localPosition.z);
				}
			}

			// The walk animation plays only when a travel target is set, outside tutorial stages
			// 14, 19 and 24, and with no pending achievement. It is skipped at days 100 and 200,
			// where the previous day lies on the previous map. In every other case the avatar
			// jumps straight into place.
			if (GameState.Instance.me.travelToLevel != 0 && TutorialManager.Instance.currentTutorial != 14 && TutorialManager.Instance.currentTutorial != 19 && TutorialManager.Instance.currentTutorial != 24 && dayId != 100 && dayId != 200 && dayId != 300 && !GameState.Instance.me.HasUnclaimedAndNotShownAchievements()) {
				GameObject previousGameObject = GetCurrentGameObject (dayId - 1);
				Vector3 previousPosition = GetGameObjectPlaceholderPosition (previousGameObject);
				avatar.localPosition = previousPosition;
				// With an avatarScale.x of 1, walking right while localScale.x is 1 gives −1. Any
				// case matching neither test sets x back to 1.
				if ((currentPosition.x > previousPosition.x && avatar.localScale.x > 0) || (currentPosition.x < previousPosition.x && avatar.localScale.x < 0)) {
					avatar.localScale = new Vector3 (avatarScale.x * -1, avatarScale.y, avatarScale.z);
				} else {
					avatar.localScale = new Vector3 (avatarScale.x, avatarScale.y, avatarScale.z);
				}

				Vector3[] path = {previousPosition, currentPosition};
				// The walk runs linearly between the two placeholder positions after a 1 s delay.
				// The coroutine waits delay plus duration before showing the arrow.
				arrowTween = HOTween.To (avatar, TWEEN_AVATAR_TIME, new TweenParms ().Prop ("localPosition", new PlugVector3Path (path, EaseType.Linear, true)).Delay(TWEEN_AVATAR_DELAY));
				// travelToLevel is reset to 0 in every branch, so the walk plays only once per
				// travel.
				GameState.Instance.me.SetTravelToLevel(0);
				StartCoroutine("OnAvatarTweenDone", TWEEN_AVATAR_TIME + TWEEN_AVATAR_DELAY);
			} else {
				avatar.localPosition = currentPosition;
				GameState.Instance.me.SetTravelToLevel(0);
				StartCoroutine("OnAvatarTweenDone", 0);
			}
		}

	}

	/// <summary>
	/// Runs once, because of the null check. Each panel is moved to the origin, then minY =
	/// halfScreen − halfHeight and maxY = halfHeight − halfScreen. For a panel 30 units tall with
	/// orthographic size 5, the Y range is −10 to 10, which keeps the screen covered.
	/// </summary>
	private void InitDraggable () {
		if (draggablePanelInfos == null) {
			int draggableCount = draggablePanelTransforms.Length;
			draggablePanelInfos = new DraggablePanelInfo[draggableCount];
			float screenSizeHalfY = Camera.main.GetComponent<Camera> ().orthographicSize;
			for (int i = 0; i < draggableCount; i++) {
				Bounds objectBounds = draggablePanelTransforms[i].GetComponent<BoxCollider>().bounds;
				draggablePanelTransforms[i].position = new Vector3(0, 0, 0);
				draggablePanelInfos[i] = new DraggablePanelInfo(draggablePanelTransforms[i].position.y + screenSizeHalfY - objectBounds.size.y * 0.5f, draggablePanelTransforms[i].position.y + objectBounds.size.y * 0.5f - screenSizeHalfY);
			}
		}
	}

	/// <summary>
	/// Visits every configured day. Each scene object is looked up by name only once and then
	/// cached, and an object that can't be found is simply skipped. Every pass re-initialises the
	/// cached objects with the current unlocked day.
	/// </summary>
	private void InitMapSprites () {
		int unlockedDay = GameState.Instance.me.unlockedDay;
		for (int i = 0; i < GameState.DAY_COUNT; i++) {
			DayConfig dayConfig = DayCollection.dayConfigs[i];

			DaySprite daySprite = null;
			if (daySprites.ContainsKey(i)) {
				daySprite = daySprites[i];
			} else {
				GameObject obj = GameObject.Find("DaySprite"+i);
				if (obj != null) {
					daySprite = obj.GetComponent<DaySprite>();
					daySprites.Add(i, daySprite);
				}
			}
			if (daySprite != null) {
				daySprite.InitDaySprite(unlockedDay);
			}

			// Tile road blocks exist only for days that require a tile. Friend road blocks sit on
			// every tenth day except day 0.
			if (dayConfig.requiredTileConfigId != TileConfigId.Empty) {
				TileRoadBlock tileRoadBlock = null;
				if (tileRoadBlocks.ContainsKey(i)) {
					tileRoadBlock = tileRoadBlocks[i];
				} else {
					GameObject obj = GameObject.Find("TileRoadBlock"+i);
					if (obj != null) {
						tileRoadBlock = obj.GetComponent<TileRoadBlock>();
						tileRoadBlocks.Add(i, tileRoadBlock);
					}
				}
				if (tileRoadBlock != null) {
					tileRoadBlock.Setup(unlockedDay);
				}
			}

			if (i != 0 && i % 10 == 0) {
				FriendRoadBlock friendRoadBlock = null;
				if (friendRoadBlocks.ContainsKey(i)) {
					friendRoadBlock = friendRoadBlocks[i];
				} else {
					GameObject obj = GameObject.Find("FriendRoadBlock"+i);
					if (obj != null) {
						friendRoadBlock = obj.GetComponent<FriendRoadBlock>();
						friendRoadBlocks.Add(i, friendRoadBlock);
					}
				}
				if (friendRoadBlock != null) {
					friendRoadBlock.Init(unlockedDay);
				}
			}
		}

		// signboard
		if (signboards.Count == 0) {
			for (int i = 1; i <= 4; i++) {
				GameObject obj = GameObject.Find("Signboard"+i);
				if (obj != null) {
					Signboard signboard = obj.GetComponent<Signboard>();
					signboards.Add(i, signboard);
				}
			}
		}
	}

	/// <summary>
	/// Chooses what blocks or marks a day. A tile road block wins while its required tile's level
	/// is below 1. Next comes a friend road block on multiples of 10 other than 0, 100 and 200 with
	/// fewer than three help entries. Otherwise the day sprite is used. For example, day 30 with
	/// two entries returns its friend road block. The dictionaries are indexed directly, so the
	/// chosen object must already be cached.
	/// </summary>
	private GameObject GetCurrentGameObject (int dayId) {
		DayConfig dayConfig = DayCollection.dayConfigs[dayId];
		List<string> roadBlockDatum = GameState.Instance.me.GetRoadBlockData(dayId);
		if (dayConfig.requiredTileConfigId != TileConfigId.Empty && GameState.Instance.me.GetTileLevel(dayConfig.requiredTileConfigId) < 1) {
			return tileRoadBlocks[dayId].gameObject;
		} else {
			if (dayId != 0 && dayId != 100 && dayId != 200 && dayId % 10 == 0 && (roadBlockDatum == null || roadBlockDatum.Count < 3)) {
				return friendRoadBlocks[dayId].gameObject;
			} else {
				return daySprites[dayId].gameObject;
			}
		}
	}

	/// <summary>
	/// Returns the object's local position plus its "Placeholder" child offset scaled by the
	/// object's x scale, or zero when either is missing. For example, an object at (2, 3) with
	/// scale 0.5 and a placeholder at (0, 1) gives (2, 3.5).
	/// </summary>
	private Vector3 GetGameObjectPlaceholderPosition (GameObject gameObject) {
		Vector3 position = Vector3.zero;
		if (gameObject != null) {
			Transform placeholder = gameObject.transform.FindChild("Placeholder");
			if (placeholder != null) {
				position = gameObject.transform.localPosition + placeholder.localPosition * gameObject.transform.localScale.x;
			}
		}

		return position;
	}

	public void UpdateAvatar () {
		// With no gacha equipped, the current sprite is left unchanged.
		if (GameState.Instance.me.GetCurrentGacha() != GachaConfigId.Empty) {
			GachaConfig gachaConfig = GachaCollection.gachaConfigs[GameState.Instance.me.GetCurrentGacha()];
			avatar.GetComponent<SpriteRenderer> ().sprite = GameState.Instance.loadSprite ("Materials/gachas/"+gachaConfig.spriteName);
		}
	}

	/// <summary>
	/// Called on press with isNewInteraction true and on each held move with false. Input is
	/// ignored while the avatar walks, a menu, tutorial panel or Calbevia is open, or the pointer
	/// is over UI.
	/// </summary>
	public void OnMouseDownAt (Vector3 position, bool isNewInteraction, int touchId) {
		bool isPointerOverGameObject = false;
		
		if (EventSystem.current.IsPointerOverGameObject (touchId)) {
			isPointerOverGameObject = true;
		}

		if (isAvatarMoving || MenuManager.Instance.GetIsShowingMenu () || isPointerOverGameObject || TutorialManager.Instance.tutorialPanel.gameObject.activeSelf || Calbevia.Instance.isOpen) {
			return;
		}

		Ray ray = Camera.main.ScreenPointToRay (position);
		RaycastHit[] hits = Physics.RaycastAll (ray, Mathf.Infinity, draggableLayerMask);

		// A drag starts only when the press ray hits the draggable layer. It records the grab
		// offset and distance for later moves.
		if (isNewInteraction) {
			if (hits.Length > 0) {
				isMouseDown = true;
				this.offSet = this.currentDraggablePanel.position - hits[0].point;
				this.dist = (ray.origin - hits[0].point).magnitude;
				this.mouseDownPosition = position;
				this.currentPosition = position;
			}
		} else if (isMouseDown) {
			if (hits.Length > 0) {
				// Momentum builds only once the pointer is more than 5 px from the press. Deltas
				// are rescaled from camera pixels to screen pixels and blended as (old + delta) ×
				// 0.35. From zero, two 20 px moves give 7 and then 9.45.
				if (((Vector2)position - this.mouseDownPosition).magnitude > 5){
					Vector3 oldPosition = this.currentPosition;
					this.currentPosition = position;
					Vector3 jumpPixels = this.currentPosition - oldPosition;
					jumpPixels.x = (float) Screen.width * (jumpPixels.x/ Camera.main.pixelWidth);
					jumpPixels.y = (float) Screen.height * (jumpPixels.y/ Camera.main.pixelHeight);
					this.scrollMomentum = (this.scrollMomentum + jumpPixels) * 0.35f;
				}
			}
			// The panel follows the grab point even when this frame's ray misses.
			// UpdateDraggablePosition keeps x and clamps y.
			Vector3 newPosition = ray.GetPoint(this.dist) + this.offSet;
			UpdateDraggablePosition(newPosition);
		}
	}

	/// <summary>
	/// Always ends the drag. A release within 10 px of the press counts as a tap. The hits are not
	/// sorted here, so the first tagged hit in array order decides the action, and the loop then
	/// stops.
	/// </summary>
	public void OnMouseUpAt(Vector3 position) {
		isMouseDown = false;
		
		if (MenuManager.Instance.GetIsShowingMenu () == false && Vector2.Distance(this.mouseDownPosition, position) <= 10 && !Calbevia.Instance.isOpen) {
			Ray ray = Camera.main.ScreenPointToRay (position);
			RaycastHit[] hits = Physics.RaycastAll (ray, Mathf.Infinity, draggableLayerMask);
			
			if (hits.Length > 0) {
				for (int i = 0; i < hits.Length; i++) {
					if (hits[i].transform.CompareTag ("DayButton")) {
						DaySprite daySprite = hits [i].transform.GetComponent<DaySprite> ();
						
						MenuManager.Instance.dayMenu.ShowMenu (daySprite.dayId);
						break;
					} else if (hits[i].transform.CompareTag ("FriendRoadBlock")) {
						FriendRoadBlock friendRoadBlock = hits [i].transform.GetComponent<FriendRoadBlock> ();
						MenuManager.Instance.unlockDayMenu.ShowMenu (friendRoadBlock.friendRoadBlockId);
						break;
					} else if (hits[i].transform.CompareTag ("TileRoadBlock")) {
						TileRoadBlock tileRoadBlock = hits [i].transform.GetComponent<TileRoadBlock> ();
						DayConfig dayConfig = DayCollection.dayConfigs[tileRoadBlock.tileRoadBlockId];
						MenuManager.Instance.upgradeMenu.ShowMenu (dayConfig.requiredTileConfigId, true);
						break;
					} else if (hits[i].transform.CompareTag ("Signboard")) {
						Signboard signboard = hits[i].transform.GetComponent<Signboard>();
						// Signboard index 0 opens map 1 from day 100, 1 opens map 0, 2 opens map 2
						// from day 200, and 3 opens map 1. A locked map shows an error instead.
						if (signboard.index == 0) {
							if (GameState.Instance.me.unlockedDay >= 100) {
								SetCurrentDraggablePanel(1);
							} else {
								MenuManager.Instance.errorMenu.ShowMenu(ErrorMsgType.BeachAreaLocked);
							}
						} else if (signboard.index == 1) {
							SetCurrentDraggablePanel(0);
						} else if (signboard.index == 2) {
							if (GameState.Instance.me.unlockedDay >= 200) {
								SetCurrentDraggablePanel(2);
							} else {
								MenuManager.Instance.errorMenu.ShowMenu(ErrorMsgType.WinterAreaLocked);
							}
						} else if (signboard.index == 3) {
							SetCurrentDraggablePanel(1);
						}
						break;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Needs draggablePanelInfos from InitDraggable. It switches the shared state to the new map,
	/// activates only that panel, scrolls to the capped unlocked day and places the avatar.
	/// </summary>
	private void SetCurrentDraggablePanel(int newPanelIndex) {
		currentPanelIndex = newPanelIndex;
		currentDraggablePanel = draggablePanelTransforms[currentPanelIndex];
		currentMinY = draggablePanelInfos [currentPanelIndex].minY;
		currentMaxY = draggablePanelInfos [currentPanelIndex].maxY;
		if (newPanelIndex == 0) {
			currentMapPanels = map1Panels;
			currentMapObjectHolders = map1ObjectHolders;
		} else if (newPanelIndex == 1) {
			currentMapPanels = map2Panels;
			currentMapObjectHolders = map2ObjectHolders;
		} else {
			currentMapPanels = map3Panels;
			currentMapObjectHolders = map3ObjectHolders;
		}

		int draggableCount = draggablePanelTransforms.Length;
		for (int i = 0; i < draggableCount; i++) {
			if (i == currentPanelIndex) {
				draggablePanelTransforms[i].gameObject.SetActive(true);
			} else {
				draggablePanelTransforms[i].gameObject.SetActive(false);
			}
		}

		int unlockedDay = GameState.Instance.me.unlockedDay;
		if (newPanelIndex == 0) {
			if (unlockedDay >= 100) {
				unlockedDay = 99;
			}
		} else if (newPanelIndex == 1) {
			if (unlockedDay >= 200) {
				unlockedDay = 199;
			}
		} else if (newPanelIndex == 2) {
			if (unlockedDay >= 300) {
				unlockedDay = 299;
			}
		}

		UpdateSignboardText();

		// Subtracting the day sprite's world position moves that sprite to world y 0 before
		// clamping. For example, a panel at y 2 with its sprite at 8 targets −6. Without a cached
		// sprite, the panel goes to maxY.
		if (daySprites.ContainsKey (unlockedDay)) {
			Transform currentDaySpriteTransform = daySprites[unlockedDay].transform;
			Vector3 newPosition = this.currentDraggablePanel.position - currentDaySpriteTransform.position;
			UpdateDraggablePosition(newPosition);
		} else {
			UpdateDraggablePosition(new Vector3(0, currentMaxY, 0));
		}

		InitAvatarPosition ();
	}

	/// <summary>
	/// x is kept, y is clamped to the current map's range, and z is forced to 0.
	/// </summary>
	private void UpdateDraggablePosition(Vector3 newPosition) {
		Vector3 oldPosition = this.currentDraggablePanel.position;
		newPosition.x = oldPosition.x;
		newPosition.y = Mathf.Clamp (newPosition.y, this.currentMinY, this.currentMaxY);
		newPosition.z = 0;
		this.currentDraggablePanel.position = newPosition;

		// Only the sub-panels whose world y lies strictly between −3 and 3 stay active with their
		// object holders. Active state is changed only when it differs.
		for (int i = 0; i < 4; i++) {
			Vector3 panelPosition = this.currentMapPanels [i].position;
			if (panelPosition.y > -3 && this.currentMapPanels [i].position.y < 3) {
				if (!this.currentMapPanels [i].gameObject.activeSelf) {
					this.currentMapPanels [i].gameObject.SetActive (true);
					this.currentMapObjectHolders [i].gameObject.SetActive (true);
				}
			} else {
				if (this.currentMapPanels [i].gameObject.activeSelf) {
					this.currentMapPanels [i].gameObject.SetActive (false);
					this.currentMapObjectHolders [i].gameObject.SetActive (false);
				}
			}
		}
	}

	/// <summary>
	/// Labels the signboards that exist on the active map. UpdateLocale also calls this after a
	/// language change.
	/// </summary>
	private void UpdateSignboardText() {
		if (currentPanelIndex == 0) {
			if (signboards.ContainsKey(1)) {
				signboards[1].signboardText.text = Language.Get("BEACH");
			}
		} else if (currentPanelIndex == 1) {
			if (signboards.ContainsKey(2)) {
				signboards[2].signboardText.text = Language.Get("TOWN");
			}
			if (signboards.ContainsKey(3)) {
				signboards[3].signboardText.text = Language.Get("WINTER");
			}
		} else if (currentPanelIndex == 2) {
			if (signboards.ContainsKey(4)) {
				signboards[4].signboardText.text = Language.Get("BEACH");
			}
		}
	}

	/// <summary>
	/// Refreshes the road block's friend pictures and an open unlock menu. With three or more help
	/// entries, the day sprite is re-initialised with the block id as its unlocked day and the
	/// block's collider object is hidden. The avatar is re-placed even when the id isn't cached.
	/// </summary>
	public void AcceptRoadBlockHelp (int roadBlockId) {
		if (friendRoadBlocks.ContainsKey(roadBlockId)) {
			FriendRoadBlock friendRoadBlock = friendRoadBlocks[roadBlockId];
			friendRoadBlock.UpdateFriendSprites();
			if (MenuManager.Instance.unlockDayMenu.gameObject.activeSelf) {
				MenuManager.Instance.unlockDayMenu.UpdateMenu();
			}

			List<string> roadBlockDatum = GameState.Instance.me.GetRoadBlockData(roadBlockId);
			if (roadBlockDatum != null && roadBlockDatum.Count >= 3) {
				daySprites[roadBlockId].InitDaySprite(roadBlockId);
				friendRoadBlock.boxCollider.gameObject.SetActive(false);
			}
		}

		InitAvatarPosition ();
	}


	// instance methods
	private IEnumerator OnAvatarTweenDone (float delay) {
		yield return new WaitForSeconds(delay);

		isAvatarMoving = false;
		if (this.arrowTween != null) {
			HOTween.Kill (arrowTween);
		}
		currentArrow.gameObject.SetActive (true);
		currentArrow.transform.localPosition = this.arrowPosition;
		Vector3[] path = {new Vector3(0f, 6f, 0f), new Vector3(0f, -6f, 0f)};
		arrowTween = HOTween.To (this.currentArrow.transform, 0.5f, new TweenParms ().Prop ("localPosition", new PlugVector3Path (path, EaseType.EaseInCubic, true)).Loops (-1, LoopType.Yoyo));
		
		// A positive delay means the avatar walked. The day menu then opens by itself if that
		// day's collider is enabled and no menu is showing.
		if (delay > 0 && daySprites.ContainsKey(GameState.Instance.me.unlockedDay)) {
			DaySprite daySprite = daySprites[GameState.Instance.me.unlockedDay];
			if (daySprite.GetComponent<BoxCollider>().enabled && !MenuManager.Instance.GetIsShowingMenu()) {
				MenuManager.Instance.dayMenu.ShowMenu(GameState.Instance.me.unlockedDay);
			}
		}
	}

	private bool CheckHasRankingReward() {
		// A rankingPlace of −1 means there is no ranking reward; any other value opens the win
		// menu for that place.
		if (GameState.Instance.rankingPlace > -1) {
			MenuManager.Instance.rankingWinMenu.ShowMenu (GameState.Instance.rankingPlace);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Opens the first held but unclaimed day-completed reward only, and reports whether a menu
	/// opened.
	/// </summary>
	private bool CheckDayCompletedAchievement () {
		int length = AchievementCollection.dayCompletedAchievements.Count;
		for (int i = 0; i < length; i++) {
			AchievementConfigId achievementConfigId = AchievementCollection.dayCompletedAchievements[i];
			if (GameState.Instance.me.HasAchievement(achievementConfigId) && !GameState.Instance.me.GetAchievement(achievementConfigId)) {
				MenuManager.Instance.dayCompletedRewardMenu.ShowMenu(achievementConfigId, DayCompletedRewardType.STAGE_COMPLETED);
				return true;
			}
		}

		return false;
	}

	// automatically check achievement to claim after done transition into the menu scene
	public bool CheckSyderexAchievement () {
		int length = AchievementCollection.syderexAchievements.Count;
		for (int i = 0; i < length; i++) {
			AchievementConfigId achievementConfigId = AchievementCollection.syderexAchievements[i];
			// The reward must be claimable on this platform, held, unclaimed, not shown before and
			// marked for auto display. It is recorded as shown and saved at once, so the next
			// scene entry skips it.
			if (AchievementCollection.CanClaimOnThisPlatform(achievementConfigId) && GameState.Instance.me.HasAchievement(achievementConfigId) && !GameState.Instance.me.GetAchievement(achievementConfigId) && !GameState.Instance.me.shownSyderexAchievements.ContainsKey(achievementConfigId) && AchievementCollection.achievementConfigs[achievementConfigId].autoDisplay) {
				hasRewardToShow = true;
				MenuManager.Instance.syderexRewardMenu.ShowMenu(achievementConfigId);
				GameState.Instance.me.SetShownSyderexAchievement(achievementConfigId);
				GameState.Instance.SaveDataToServer(SaveDataType.USER, true);
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Counts how many hires current funds allow, using integer division for each currency. For
	/// example, zeny worth 2.5 regular hires counts as 2.
	/// </summary>
	private int GetGachaCount() {
		return (GameState.Instance.me.zeny / GameState.REGULAR_HIRE_ZENY_COST) + (GameState.Instance.me.diamond / GameState.SPECIAL_HIRE_DIAMOND_COST);
	}

	public void ShowConfirmUpgrade (UpgradePanel upgradePanel) {
		// Tutorial stage 15 shows the menu with the close button disabled. Stage 16 starts a frame
		// later through showTutorial.
		if (TutorialManager.Instance.currentTutorial == 15) {
			MenuManager.Instance.confirmUpgradeMenu.ShowMenu(FoodConfirmType.Upgrade, upgradePanel, false);
			StartCoroutine(this.showTutorial(16));
			MenuManager.Instance.confirmUpgradeMenu.closeButton.interactable = false;
		} else {
			MenuManager.Instance.confirmUpgradeMenu.ShowMenu (FoodConfirmType.Upgrade, upgradePanel, true);
		}
	}

	public void ShowConfirmUnlock (UpgradePanel upgradePanel) {
		// Tutorial stage 25 locks the confirm menu in the same way but shows stage 26 immediately.
		if (TutorialManager.Instance.currentTutorial == 25) {
			MenuManager.Instance.confirmUpgradeMenu.ShowMenu(FoodConfirmType.Unlock, upgradePanel, false);
			TutorialManager.Instance.ShowStageTutorial(26, true);
			MenuManager.Instance.confirmUpgradeMenu.closeButton.interactable = false;
		} else {
			MenuManager.Instance.confirmUpgradeMenu.ShowMenu (FoodConfirmType.Unlock, upgradePanel, true);
		}
	}

	public void OnConfirmUnlockDay (int friendRoadBlockId) {
		// Closes the unlock menu before refreshing the road block and the avatar position.
		MenuManager.Instance.unlockDayMenu.OnCloseClick();
		this.AcceptRoadBlockHelp (friendRoadBlockId);
	}

	public void OnConfirmUnlockTile (TileConfigId tileConfigId) {
		// Refreshes the tile road block and day sprite at the current unlocked day, then re-places
		// the avatar.
		int unlockedDay = GameState.Instance.me.unlockedDay;
		if (tileRoadBlocks.ContainsKey (unlockedDay)) {
			TileRoadBlock tileRoadBlock = tileRoadBlocks[unlockedDay];
			tileRoadBlock.Setup(unlockedDay);
			daySprites[unlockedDay].InitDaySprite(unlockedDay);
		}

		InitAvatarPosition ();
	}

	public void OnConfirmUpgradeTile () {
		// Completing the tutorial upgrade advances the tutorial to stage 17, re-enables closing,
		// and saves tutorial stage 19.
		if (TutorialManager.Instance.currentTutorial == 16) {
			TutorialManager.Instance.ShowStageTutorial(17, true);
			MenuManager.Instance.confirmUpgradeMenu.closeButton.interactable = true;
			GameState.Instance.me.SetTutorialStage(19);
			GameState.Instance.SaveDataToServer(SaveDataType.USER, true);
		}
	}

	public void OnDayCompletedRewardMenuClose () {
		// After the day reward closes at day 10, the unlock menu for day 10 opens while its road
		// block has fewer than three help entries.
		if (GameState.Instance.me.unlockedDay == 10) {
			List<string> roadBlockDatum = GameState.Instance.me.GetRoadBlockData (10);
			if (roadBlockDatum == null || roadBlockDatum.Count < 3) {
				MenuManager.Instance.unlockDayMenu.ShowMenu(10);
			}
		}

		OnMenuCloseCheckTutorial ();
	}

	public void OnRankingNotificationMenuClose () {
		// The ranking menu follows the notification only when neither reward menu is still open.
		if (!MenuManager.Instance.dayCompletedRewardMenu.gameObject.activeSelf && !MenuManager.Instance.syderexRewardMenu.gameObject.activeSelf) {
			MenuManager.Instance.rankingMenu.ShowMenu();
		}
	}

	public void OnMenuCloseCheckTutorial () {
		// The tutorial check waits until all four of these menus are closed.
		if (MenuManager.Instance.dayCompletedRewardMenu.gameObject.activeSelf || MenuManager.Instance.syderexRewardMenu.gameObject.activeSelf || MenuManager.Instance.rankingNotificationMenu.gameObject.activeSelf || MenuManager.Instance.rankingMenu.gameObject.activeSelf) {
			// don't do anything
		} else {
			TutorialManager.Instance.CheckHasTutorial();
		}
	}

	public void OnDeleteMessage (int messageId) {
		// Hides the new-message icon when the last message is removed; it never shows the icon.
		GameState.Instance.me.messageDatas.Remove(messageId);
		if (GameState.Instance.me.messageDatas.Count == 0) {
			newMessageIcon.gameObject.SetActive(false);
		}
	}

	public void OnLoadServerData () {
		// Fresh server data reruns the whole scene-ready sequence.
		OnSceneReady ();
	}

	public void OnInvitedFriend () {
		// The label reads "(count/limit)", with the count capped at the limit. Reaching the limit
		// also hides the friend diamond marker.
		if (GameState.Instance.me.invitedFriends.Count >= GameState.INVITE_FRIEND_REWARD_LIMIT) {
			friendDiamondSprite.gameObject.SetActive (false);
			MenuManager.Instance.purchaseDiamondMenu.invitedFriendsCountLabel.text = "("+GameState.INVITE_FRIEND_REWARD_LIMIT+"/"+GameState.INVITE_FRIEND_REWARD_LIMIT+")";
		} else {
			MenuManager.Instance.purchaseDiamondMenu.invitedFriendsCountLabel.text = "("+GameState.Instance.me.invitedFriends.Count+"/"+GameState.INVITE_FRIEND_REWARD_LIMIT+")";
		}
	}

	// gachas callback
	public void OnKonbiniLoginSuccess () {
		// The free-coins display is shown at most once per flag set by CheckSyderexAchievement.
		if (hasRewardToShow) {
			hasRewardToShow = false;
			Calbevia.Instance.pnlMain.DisplayFreeGcoins();
		}
		gnDiamondSprite.gameObject.SetActive (false);
	}

	public void HireGacha (ConfirmMenuType confirmMenuType) {
		GachaConfigId gachaConfigId = GachaConfigId.Empty;
		// Tutorial stage 20 forces the TempStaff gacha, but the cost and save path still follow
		// confirmMenuType.
		if (TutorialManager.Instance.currentTutorial == 20) {
			gachaConfigId = GachaConfigId.TempStaff;
			TutorialManager.Instance.ShowStageTutorial(21, true);
		} else if (confirmMenuType == ConfirmMenuType.ConfirmRegularHire) {
			gachaConfigId = GachaCollection.RegularHire();
		} else {
			gachaConfigId = GachaCollection.SpecialHire();
		}
		
		// A regular hire spends zeny and saves as USER. Any other type spends diamonds, clears
		// askedToOverwriteData and saves as IRREPLACEABLE.
		if (confirmMenuType == ConfirmMenuType.ConfirmRegularHire) {
			GameState.Instance.me.SetZeny(GameState.Instance.me.zeny - GameState.REGULAR_HIRE_ZENY_COST);
			GameState.Instance.me.HireGacha(gachaConfigId);
			GameState.Instance.SaveDataToServer(SaveDataType.USER, true);
		} else {
			GameState.Instance.me.SetDiamond (GameState.Instance.me.diamond - GameState.SPECIAL_HIRE_DIAMOND_COST);
			GameState.Instance.me.HireGacha (gachaConfigId);
			GameState.Instance.askedToOverwriteData = false;
			GameState.Instance.SaveDataToServer (SaveDataType.IRREPLACEABLE, true);
		}

		ShowGachaResultMenu (gachaConfigId, confirmMenuType);
	}

	/// <summary>
	/// Callback passed to the result menu. It refreshes the hired gacha's panel, equips it during
	/// tutorial stage 21, and otherwise offers a video ad when no hire is affordable from the gacha
	/// menu.
	/// </summary>
	public void OnHireGacha (GachaConfigId gachaConfigId, bool isByGachaMenu) {
		Resources.UnloadUnusedAssets();

		if (MenuManager.Instance.gachaMenu.currentSelectedGacha == gachaConfigId) {
			MenuManager.Instance.gachaMenu.SelectGacha (gachaConfigId);
		} else {
			MenuManager.Instance.gachaMenu.gachaPanels [gachaConfigId].UpdatePanel();
		}

		if (TutorialManager.Instance.currentTutorial == 21) {
			GameState.Instance.me.EquipGacha (gachaConfigId);
			MenuManager.Instance.gachaMenu.SelectGacha(gachaConfigId);
			UpdateAvatar ();
			TutorialManager.Instance.ShowStageTutorial(22, true);
			TutorialManager.Instance.tutorialPanel.gameObject.SetActive(true);
		} else if (isByGachaMenu && GetGachaCount() == 0) {
			DisplayConfirmShowVideoAdGetGacha (ConfirmMenuType.ConfirmNoResourceShowVideoAdGetGacha);
		}
	}

	public void OnPurchased (string itemId) {
		// Adds the diamond value configured for the purchased item, then saves as IRREPLACEABLE
		// with askedToOverwriteData cleared.
		IAPConfigId iapConfigId = IAPCollection.GetIAPConfigId (itemId);
		GameState.Instance.me.SetDiamond (GameState.Instance.me.diamond + IAPCollection.iapConfigs[iapConfigId].diamondValue);

		MenuManager.Instance.purchaseDiamondMenu.UpdateAdsLabel ();
		MenuManager.Instance.thanksMenu.ShowMenu(ThanksEnum.PurchaseDiamonds, IAPCollection.iapConfigs[iapConfigId].diamondValue);

		GameState.Instance.askedToOverwriteData = false;
		GameState.Instance.SaveDataToServer (SaveDataType.IRREPLACEABLE, true);
	}

	// callback
	public void OnRemoveAds () {
		// Acts only when a banner view exists: the banner is destroyed and the nav bar restored.
		if (GameState.Instance.bannerView != null) {
			GameState.Instance.bannerView.Destroy ();
			GameState.Instance.isBannerAdLoaded = false;
			navBar.GetComponent<RectTransform> ().anchoredPosition = navBarOriginalPosition;
		}
	}

	public void OnPurchasePowerup (PowerupConfigId powerupConfigId) {
		MenuManager.Instance.purchasePowerupMenu.OnPurchased ();
		MenuManager.Instance.dayMenu.SetupPowerups (powerupConfigId);
	}

	// instance methods
	public void ShowGachaResultMenu (GachaConfigId gachaConfigId, ConfirmMenuType confirmMenuType) {
		// In tutorial stage 21 the tutorial panel is hidden, tutorial stage 24 is saved, and the
		// menu type is forced to None.
		if (TutorialManager.Instance.currentTutorial == 21) {
			TutorialManager.Instance.tutorialPanel.gameObject.SetActive(false);
			GameState.Instance.me.SetTutorialStage(24);
			GameState.Instance.SaveDataToServer(SaveDataType.USER, true);
			confirmMenuType = ConfirmMenuType.None;
		}
		
		MenuManager.Instance.gachaResultMenu.ShowMenu (gachaConfigId, true, new GachaResultMenu.OnHireGachaDelegate(OnHireGacha), confirmMenuType);
	}

	// ui methods
	private void UpdateGachaCount () {
		// The badge is hidden at 0 and shows "99+" above 99.
		int count = GetGachaCount();
		if (count > 0) {
			gachaCountBg.SetActive(true);
			if (count > 99) {
				gachaCountLabel.text = "99+";
			} else {
				gachaCountLabel.text = count.ToString ();
			}
		} else {
			gachaCountBg.SetActive(false);
		}
	}

	private void UpdateGnNotifyCount (int notifyCount) {
		// The badge is hidden for zero or negative counts.
		if (notifyCount > 0) {
			gnNotifyCountBg.gameObject.SetActive(true);
			gnNotifyLabel.text = notifyCount.ToString();
		} else {
			gnNotifyCountBg.gameObject.SetActive(false);
		}
	}

	public void OnCalbeviaClose () {
		// After Calbevia closes, menus are reset, the tutorial is re-checked and the banner
		// re-evaluated.
		GameState.Instance.me.SetDiamond(GameState.Instance.me.diamond);
		MenuManager.Instance.OnHideMenu(null);
		TutorialManager.Instance.CheckHasTutorial();
		CheckShowBannerAd();
	}

	// events
	// facebook callbacks
	public void RetrieveFBFriendsCB ()  {
		MenuManager.Instance.friendsMenu.InitInvitableFriendsPanel (GameState.Instance.invitableFriends);
		UpdateMessages ();

		// update road block
		foreach (KeyValuePair<int, FriendRoadBlock> currentFriendRoadBlock in friendRoadBlocks) {
			currentFriendRoadBlock.Value.UpdateFriendSprites ();
		}

		if (MenuManager.Instance.unlockDayMenu.gameObject.activeSelf) {
			MenuManager.Instance.unlockDayMenu.UpdateMenu();
		}
	}

	public void RetrieveRankingsCB () {
	}

	// resources methods
	public void UpdateZenyAmountDisplay () {
		resourcePanel.UpdateZenyAmountDisplay ();
		
		if (MenuManager.Instance.gachaMenu.gameObject.activeSelf) {
			MenuManager.Instance.gachaMenu.zenyLabel.text = GameUtil.FormatInteger(GameState.Instance.me.zeny);
		}

		UpdateGachaCount();
	}

	public void UpdateDiamondAmountDisplay () {
		resourcePanel.UpdateDiamondAmountDisplay ();
		
		if (MenuManager.Instance.gachaMenu.gameObject.activeSelf) {
			MenuManager.Instance.gachaMenu.diamondLabel.text = GameUtil.FormatInteger(GameState.Instance.me.diamond);
		}

		UpdateGachaCount();
	}

	public void UpdateEnergyAmountDisplay () {
		resourcePanel.UpdateEnergyAmountDisplay ();
	}

	public void UpdateEnergyTickDisplay (int timeLeftToNextRegen) {
		resourcePanel.UpdateEnergyTickDisplay (timeLeftToNextRegen);
	}

	// social methods
	public void UpdateMessages () {
		// Nothing happens until both the message data and the installed friends are loaded.
		if (GameState.Instance.me.messageDatas != null && GameState.Instance.installedFriends != null) {
			if (GameState.Instance.me.messageDatas.Count > 0) {
				newMessageIcon.gameObject.SetActive(true);
			} else {
				newMessageIcon.gameObject.SetActive(false);
			}
			MenuManager.Instance.messageMenu.UpdateContent();
		}
	}

	/// <summary>
	/// Only installed friends are loaded. The texture is cached under the friend id the first time,
	/// and the sprite is built from the whole texture with a centre pivot and scaled to 1.5.
	/// </summary>
	public void LoadFriendRoadBlockPicture (SpriteRenderer sprite, string friendId) {
		if (GameState.Instance.installedFriends.ContainsKey (friendId)) {
			LoadPictureAPI (GameState.Instance.installedFriends[friendId].pictureURL, new LoadPictureCallback (
				delegate (Texture pictureTexture) {
				if (pictureTexture != null) {
					if (!GameState.Instance.textures.ContainsKey(friendId)) {
						GameState.Instance.textures.Add(friendId, pictureTexture);
					}
					sprite.sprite = Sprite.Create (pictureTexture as Texture2D, new Rect (0, 0, pictureTexture.width, pictureTexture.height), new Vector2 (0.5f, 0.5f));
					sprite.transform.localScale = new Vector3 (1.5f, 1.5f, 1.5f);
				}
			}));
		}
	}

	// http
	private void LoadPictureAPI (string url, LoadPictureCallback callback) {
		// A coroutine can't start on an inactive object, so the request is skipped then and the
		// callback never runs.
		if (gameObject.activeSelf) {
			StartCoroutine (LoadPictureEnumerator(url, callback));
		}
	}
	
	//retrieve texture from fb, will error if no internet connection
	private IEnumerator LoadPictureEnumerator (string url, LoadPictureCallback callback) {
		WWW www = new WWW (url);
		yield return www;
		// The callback gets the texture or null. The request is disposed only after the callback
		// returns.
		if (www.error == null) {
			callback(www.texture);
		} else {
			callback(null);
		}
		www.Dispose();
		www = null;
	}

	public void CheckShowBannerAd () {
		// The banner is hidden while loading, gacha screens, Calbevia or a tutorial are up.
		// Otherwise it shows from day 5 without removed ads, and the nav bar moves up 180 units
		// only once the banner has loaded.
		if (MenuManager.Instance.loadingMenu.gameObject.activeSelf || MenuManager.Instance.gachaMenu.gameObject.activeSelf || MenuManager.Instance.gachaResultMenu.gameObject.activeSelf || Calbevia.Instance.isOpen || TutorialManager.Instance.isShowTutorial) {
			GameState.Instance.ShowBannerAd (false);
			navBar.GetComponent<RectTransform> ().anchoredPosition = navBarOriginalPosition;
		} else if (!GameState.Instance.me.hasRemovedAds && GameState.Instance.me.unlockedDay >= 5) {
			GameState.Instance.ShowBannerAd (true);
			if (GameState.Instance.isBannerAdLoaded) {
				navBar.GetComponent<RectTransform> ().anchoredPosition = new Vector3 (navBarOriginalPosition.x, navBarOriginalPosition.y + 180, navBarOriginalPosition.z);
			}
		}
	}

	private bool DisplayConfirmShowVideoAdGetGacha (ConfirmMenuType confirmMenuType) {
		// Requires day 5 or later, no tutorial, and at least one available video ad source. It
		// returns whether the confirm menu opened, which callers use to set their flags.
		if (GameState.Instance.me.unlockedDay >= 5 && !TutorialManager.Instance.isShowTutorial) {
			if (VideoAdManager.Instance.IsUnityAdAvailable() || VideoAdManager.Instance.IsVungleAdAvailable()) {
				MenuManager.Instance.confirmMenu.ShowMenu(confirmMenuType, -1, false);
				return true;
			}
		}

		return false;
	}

	public void ShowFirstLoginVideoToGetGacha () {
		// Marking the video as shown today before playing stops it being offered again.
		GameState.Instance.me.SetFirstLoginVideoGachaShownToday ();
		MenuManager.Instance.BlockerHideAll (true, true);
		VideoAdManager.Instance.PlayVideoAd (string.Empty, null, FinishShowVideoAdToGetGacha);
	}

	public void ShowNoResourceVideoToGetGacha () {
		MenuManager.Instance.BlockerHideAll (true, true);
		VideoAdManager.Instance.PlayVideoAd (string.Empty, null, FinishShowVideoAdToGetGacha);
	}

	private void FinishShowVideoAdToGetGacha () {
		// −1 is passed through the reward menu to ClaimVideoAdGetGacha, which turns it into a
		// regular hire.
		MenuManager.Instance.videoRewardMenu.ShowMenu(VideoRewardType.GachaReward, -1);
	}

	/// <summary>
	/// Free hire: −1 picks a regular hire, and any other value is cast directly to a GachaConfigId.
	/// No currency is deducted.
	/// </summary>
	public void ClaimVideoAdGetGacha (int gachaId) {
		GameState.Instance.ShowBannerAd (false);
		GachaConfigId gachaConfigId;
		if (gachaId == -1) {
			gachaConfigId = GachaCollection.RegularHire ();
		} else {
			gachaConfigId = (GachaConfigId) gachaId;
		}
		GameState.Instance.me.HireGacha(gachaConfigId);
		MenuManager.Instance.gachaResultMenu.ShowMenu (gachaConfigId, false, new GachaResultMenu.OnHireGachaDelegate(OnHireGacha), ConfirmMenuType.None);
		GameState.Instance.SaveDataToServer (SaveDataType.USER, true);
	}

	public void DoFriendsButtonClick () {
		// Without a Facebook login, it logs in and passes itself as the continuation, so the menu
		// opens after login.
		if (FB.IsLoggedIn && GameState.Instance.isLoadedFBData) {
			MenuManager.Instance.friendsMenu.ShowMenu ();
		} else {
			GameState.Instance.LoginToFacebook(DoFriendsButtonClick);
		}
	}

	public void DoMessageButtonClick () {
		if (FB.IsLoggedIn && GameState.Instance.isLoadedFBData) {
			MenuManager.Instance.messageMenu.ShowMenu ();
			MenuManager.Instance.messageMenu.OnRefreshClick();
		} else {
			GameState.Instance.LoginToFacebook(DoMessageButtonClick);
		}
	}

	public void DoAnnouncementButtonClick () {
		// Retrieved data opens the menu directly. The first request marks retrieval as in progress
		// and starts loading behind a blocker. While already retrieving, it only shows the menu
		// and the blocker.
		if (GameState.Instance.retrieveAnnouncementEnum == GameState.RetrieveAnnouncementEnum.Retrieved) {
			MenuManager.Instance.announcementMenu.ShowMenu();
		} else if (GameState.Instance.retrieveAnnouncementEnum == GameState.RetrieveAnnouncementEnum.None) {
			GameState.Instance.retrieveAnnouncementEnum = GameState.RetrieveAnnouncementEnum.Retrieving;
			MenuManager.Instance.announcementMenu.ShowMenu();
			MenuManager.Instance.BlockerHideAll(true, true);
			GameState.Instance.InitAnnouncementData();
		} else {
			MenuManager.Instance.announcementMenu.ShowMenu();
			MenuManager.Instance.BlockerHideAll(true, true);
		}
	}

	public void OnAddEnergyClick () {
		MenuManager.Instance.purchaseEnergyMenu.ShowMenu();
	}

	public void OnAddZenyClick () {
		MenuManager.Instance.purchaseZenyMenu.ShowMenu();
	}

	public void OnAddDiamondClick () {
		MenuManager.Instance.purchaseDiamondMenu.ShowMenu();
	}
	public void OnSyderexButtonClick () {
		// With a stored access token, the Calbevia UI opens directly. Otherwise an unclaimed
		// reward menu takes priority.
		if (GameState.Instance.me.syderexAccessToken != null) {
			this.ShowCalbeviaUI ();
		} else {
			AchievementConfigId achievementConfigId = GameState.Instance.me.GetUnclaimedSyderexAchievement ();
			if (achievementConfigId != AchievementConfigId.Empty) {
				MenuManager.Instance.syderexRewardMenu.ShowMenu (achievementConfigId);
			} else {
				this.ShowCalbeviaUI ();
			}
		}
	}

	public void OnGoogleButtonClick () {
		// When not connected, a blocker is shown and a connection is started instead of the
		// achievements UI.
		if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
			GooglePlayManager.instance.ShowAchievementsUI ();
		} else {
			MenuManager.Instance.BlockerHideAll(true, true);
			GooglePlayConnection.instance.connect ();
		}
	}

	public void OnOutfitButtonClick () {
		MenuManager.Instance.gachaMenu.ShowMenu ();
		GameState.Instance.ShowBannerAd (false);
		
		// Tutorial stage 19 moves to stage 20 and disables every gacha control except regular
		// hire.
		if (TutorialManager.Instance.currentTutorial == 19) {
			TutorialManager.Instance.ShowStageTutorial(20, true);
			MenuManager.Instance.gachaMenu.closeButton.interactable = false;
			MenuManager.Instance.gachaMenu.specialHireButton.interactable = false;
			MenuManager.Instance.gachaMenu.sellButton.interactable = false;
			MenuManager.Instance.gachaMenu.equipButton.interactable = false;
			MenuManager.Instance.gachaMenu.scrollRect.vertical = false;
			
			foreach(KeyValuePair<GachaConfigId, GachaPanel> kvp in MenuManager.Instance.gachaMenu.gachaPanels) {
				kvp.Value.GetComponent<Button>().interactable = false;
			}
		}
	}

	public void OnUpgradeButtonClick () {
		// Tutorial stage 14 opens the Coffee upgrade with closing disabled. Stage 24 opens
		// SteamedBun, ends the tutorial with stage −1, re-enables the buttons and re-evaluates the
		// banner.
		if (TutorialManager.Instance.currentTutorial == 14) {
			MenuManager.Instance.upgradeMenu.ShowMenu (TileConfigId.Coffee, false);
			MenuManager.Instance.upgradeMenu.closeButton.interactable = false;
		} else if (TutorialManager.Instance.currentTutorial == 24) {
			MenuManager.Instance.upgradeMenu.ShowMenu(TileConfigId.SteamedBun, false);
			TutorialManager.Instance.ShowStageTutorial(28, true);
			GameState.Instance.me.SetTutorialStage(-1);
			GameState.Instance.SaveDataToServer(SaveDataType.USER, true);
			EnableButtons(true);
			CheckShowBannerAd();
		} else {
			MenuManager.Instance.upgradeMenu.ShowMenu (TileConfigId.Empty, true);
		}
	}

	private IEnumerator showTutorial(int tutorialId) {
		// This delay allows the "haven't enough zeny" error msg to be registered first
		yield return new WaitForEndOfFrame();
		TutorialManager.Instance.ShowStageTutorial(tutorialId, true);
		
	}

	public void OnFriendsButtonClick () {
		// The blocker is raised before the Facebook check, which may start a login.
		MenuManager.Instance.BlockerHideAll(true, true);
		this.DoFriendsButtonClick();
	}

	public void OnRankingButtonClick () {
		MenuManager.Instance.rankingMenu.ShowMenu();
	}

	public void OnMessageButtonClick () {
		MenuManager.Instance.BlockerHideAll(true, true);
		this.DoMessageButtonClick();
	}

	public void OnAnnouncementButtonClick () {
		this.DoAnnouncementButtonClick();
	}

	public void OnSettingsButtonClick () {
		MenuManager.Instance.settingsMenu.ShowMenu();
	}

	public void OnPumpkinEventButtonClick () {
	}

	public void OnCandyCaneEventButtonClick () {
		MenuManager.Instance.candyCaneEventMenu.ShowMenu ();
	}

	public void OnEasterEventButtonClick () {
		MenuManager.Instance.easterEventMenu.ShowMenu ();
	}

	public void ShowCalbeviaUI () {
		// Finishes hiding the reward menu, raises a blocker, opens Calbevia and hides the banner.
		MenuManager.Instance.syderexRewardMenu.OnHideTweenCompleted();
		MenuManager.Instance.BlockerHideAll(true, false);
		Calbevia.Instance.Open();
		GameState.Instance.ShowBannerAd (false);
	}

	/// <summary>
	/// Sets the same interactable state on the nine navigation and purchase buttons; the syderex
	/// and google buttons are not touched.
	/// </summary>
	public void EnableButtons(bool isEnable){
		if(isEnable){
			messageButton.interactable = true;
			outfitButton.interactable = true;
			upgradeButton.interactable = true;
			friendsButton.interactable = true;
			rankingButton.interactable = true;
			settingsButton.interactable = true;
			
			addEnergyButton.interactable = true;
			addZenyButton.interactable = true;
			addDiamondButton.interactable = true;
		}else{
			messageButton.interactable = false;
			outfitButton.interactable = false;
			upgradeButton.interactable = false;
			rankingButton.interactable = false;
			friendsButton.interactable = false;
			settingsButton.interactable = false;
			
			addEnergyButton.interactable = false;
			addZenyButton.interactable = false;
			addDiamondButton.interactable = false;
		}
	}

	/// <summary>
	/// Re-applies every localized label, including the active map's signboards.
	/// </summary>
	public override void UpdateLocale () {
		upgradeLabel.text = Language.Get("UPGRADES");
		outfitLabel.text = Language.Get("HIRE");
		friendsLabel.text = Language.Get("FRIENDS");
		rankingLabel.text = Language.Get("RANKING");
		friendDiamondFreeLabel.text = Language.Get ("FREE").ToUpper ();
		UpdateSignboardText();
	}
}
