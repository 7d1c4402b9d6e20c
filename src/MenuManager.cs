/*
 * Keeps a stack of the menus on screen and ties their opening and closing to the rest of the game.
 * Menus report themselves through OnShowMenu and OnHideMenu: the first one shown pauses the Match3
 * scene and the last one hidden resumes it. While menus are open, the blocker is kept directly
 * beneath the top menu and the tutorial panel above it. The class is a singleton that persists
 * across scenes and is reached through Instance, and Init must run before any menu is shown
 * because it creates the stack.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class MenuManager : MonoBehaviour {
	/// <summary>
	/// Set by the first Awake or found by Instance; later copies do not replace it.
	/// </summary>
	static MenuManager _instance;

	bool isShowingMenu = false;
	/// <summary>
	/// Menus in the order shown, with the top one last. A menu appears at most once because
	/// OnShowMenu returns early for one already listed.
	/// </summary>
	List<Menu> showingMenus;

	public Text saveNotifyLabel;

	public AnnouncementMenu announcementMenu;
	public AskEnjoyingMenu askEnjoyingMenu;
	public AskFeedbackMenu askFeedbackMenu;
	public AskRatingMenu askRatingMenu;
	public AskUpdateMenu askUpdateMenu;
	public CandyCaneEventMenu candyCaneEventMenu;
	public ConfirmExitMenu confirmExitMenu;
	public ConfirmationMenu confirmationMenu;
	public ConfirmMenu confirmMenu;
	public ConfirmUpgradeMenu confirmUpgradeMenu;
	public DayCompletedRewardMenu dayCompletedRewardMenu;
	public DayMenu dayMenu;
	public EasterEventMenu easterEventMenu;
	public ErrorMenu errorMenu;
	public FriendsMenu friendsMenu;
	public GachaMenu gachaMenu;
	public GachaResultMenu gachaResultMenu;
	public SyderexRewardMenu syderexRewardMenu;
	public GameOverMenu gameOverMenu;
	public LoadingMenu loadingMenu;
	public MessageMenu messageMenu;
	public NewStageAnnouncementMenu newStageAnnouncementMenu;
	public OptionsMenu optionsMenu;
	public PromoConfirmExitMenu promoConfirmExitMenu;
	public PurchaseDiamondMenu purchaseDiamondMenu;
	public PurchaseEnergyMenu purchaseEnergyMenu;
	public PurchasePowerupMenu purchasePowerupMenu;
	public PurchaseZenyMenu purchaseZenyMenu;
	public RankingMenu rankingMenu;
	public RankingPrizeMenu rankingPrizeMenu;
	public RankingWinMenu rankingWinMenu;
	public SaveDataMenu saveDataMenu;
	public SettingsMenu settingsMenu;
	public ThanksMenu thanksMenu;
	public UnlockDayMenu unlockDayMenu;
	public UpgradeMenu upgradeMenu;
	public VideoRewardMenu videoRewardMenu;
	public WinMenu winMenu;
	public RankingNotificationMenu rankingNotificationMenu;
	public LanguageMenu languageMenu;
	public RemoveAdsMenu removeAdsMenu;

	public Blocker blocker;

	void Awake() {
		if(_instance == null) {   
			_instance = this;
			DontDestroyOnLoad(this);
		}
	}

	/// <summary>
	/// Searches the scene when accessed before any Awake has run, and keeps the object it finds
	/// alive across scene loads.
	/// </summary>
	public static MenuManager Instance {
		get {
			if(_instance == null) {
				_instance = FindObjectOfType<MenuManager>();
				if (_instance != null) {
					DontDestroyOnLoad(_instance.gameObject);
				}
			}
			
			return _instance;
		}
	}

	/// <summary>
	/// Resets the stack and the flag, then initializes the menus. The loading menu is hidden at the
	/// end so it starts closed.
	/// </summary>
	public void Init() {
		isShowingMenu = false;
		showingMenus = new List<Menu>();

		dayMenu.Init();

		friendsMenu.Init();
		languageMenu.Init();
		messageMenu.Init();
		purchaseDiamondMenu.Init();
		purchaseEnergyMenu.Init();
		purchaseZenyMenu.Init();
		settingsMenu.Init();

		announcementMenu.Init();
		askEnjoyingMenu.Init();
		askFeedbackMenu.Init();
		askRatingMenu.Init();
		askUpdateMenu.Init();
		confirmationMenu.Init();
		confirmExitMenu.Init();
		confirmMenu.Init();
		confirmUpgradeMenu.Init();
		dayCompletedRewardMenu.Init();
		errorMenu.Init();
		friendsMenu.Init();
		gachaResultMenu.Init();
		syderexRewardMenu.Init();
		gameOverMenu.Init();
		loadingMenu.Init();
		newStageAnnouncementMenu.Init();
		optionsMenu.Init();
		promoConfirmExitMenu.Init();
		purchasePowerupMenu.Init();
		rankingNotificationMenu.Init();
		rankingPrizeMenu.Init();
		rankingWinMenu.Init();
		removeAdsMenu.Init();
		saveDataMenu.Init();
		thanksMenu.Init();
		unlockDayMenu.Init();
		videoRewardMenu.Init();
		winMenu.Init();

		loadingMenu.gameObject.SetActive(false);
	}

	/// <summary>
	/// Returns true for any overlay that counts as a menu: an open menu, the tutorial, the loading
	/// menu, or a blocker hiding everything. In the Match3 scene it also counts the notify panel,
	/// the briefing panel and DestroySpecial mode.
	/// </summary>
	public bool GetIsShowingMenu() {
		if (isShowingMenu || TutorialManager.Instance.isShowTutorial || loadingMenu.gameObject.activeSelf || blocker.isHidingAll || (GameState.Instance.currentScene.sceneName == "Match3" && (GameState.Instance.match3Scene.notifyPanel.gameObject.activeSelf || GameState.Instance.match3Scene.goalManager.briefingPanel.gameObject.activeSelf || GameState.Instance.match3Scene.currentMode == GameModeId.DestroySpecial))) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Only the first menu on an empty stack pauses Match3 and sets the flag. The blocker is shown
	/// for the menu on every call, even for a menu already in the stack, which then returns before
	/// the rest runs.
	/// </summary>
	public void OnShowMenu(Menu menu) {
		if (showingMenus.Count == 0) {
			if (GameState.Instance.currentScene.sceneName == "Match3") {
				GameState.Instance.match3Scene.PauseGame();
			}
			isShowingMenu = true;
		}

		blocker.ShowMenu(menu);

		for (int i = showingMenus.Count - 1; i >= 0; i--) {
			if (menu == showingMenus[i]) {
				return;
			}
		}

		showingMenus.Add(menu);

		// The tutorial panel is raised above the new menu, except for the two exit prompts, which
		// stay on top of it.
		if (TutorialManager.Instance.isShowTutorial) {
			if (menu.name != "ConfirmExitMenu" && menu.name != "PromoConfirmExitMenu") {
				TutorialManager.Instance.tutorialPanel.transform.SetAsLastSibling();
			}
		}

		// These steps run each time a new menu joins the stack. A pending ranking score is saved
		// outside the Match3 scene unless the portal id is the temporary one, and banner,
		// announcement and version data are requested only if their retrieval has not started.
		if (GameState.Instance.me.hasUnsavedRankingScore) {
			if (GameState.Instance.currentScene.sceneName != "Match3" && GameState.Instance.me.rankingPortalId != GameState.TEMP_RANKING_PORTAL_ID) {
				GameState.Instance.SaveRankingScore(GameState.Instance.me.rankingScore);
			}
		}

		if (GameState.Instance.retrieveExitBannerEnum == GameState.RetrieveExitBannerEnum.None) {
			GameState.Instance.InitGameExitBannerData();
		}

		if (GameState.Instance.retrieveAnnouncementEnum == GameState.RetrieveAnnouncementEnum.None) {
			GameState.Instance.InitAnnouncementData();
		}

		if (GameState.Instance.retrieveVersionEnum == GameState.RetrieveVersionEnum.None) {
			GameState.Instance.RetrieveVersionData();
		}

		GameState.Instance.CheckShowAskUpdateMenu();
	}

	/// <summary>
	/// Removes the topmost entry for menu, searching from the top. A null or unlisted menu removes
	/// nothing but still runs the checks below.
	/// </summary>
	public void OnHideMenu(Menu menu) {
		if (showingMenus.Count > 0) {
			if (menu != null) {
				for (int i = showingMenus.Count - 1; i >= 0; i--) {
					if (menu == showingMenus[i]) {
						showingMenus.RemoveAt(i);
						break;
					}
				}
			}
		}

		// When the last menu closes, the pause from OnShowMenu is undone and the blocker is
		// hidden. In the Days scene the banner-ad check runs only after a gacha menu closes or on
		// a null call.
		if (showingMenus.Count == 0) {
			isShowingMenu = false;

			if (GameState.Instance.currentScene.sceneName == "Match3") {
				GameState.Instance.match3Scene.ResumeGame();
			}

			blocker.HideMenu();

			if (GameState.Instance.currentScene.sceneName == "Days") {
				if (menu == gachaMenu || menu == gachaResultMenu || menu == null) {
					GameState.Instance.daysScene.CheckShowBannerAd();
				}
			}
		} else {
			// Otherwise the new top menu becomes the last sibling and the blocker is placed just
			// below it; e.g. with five siblings the menu goes to index 4 and the blocker to 3.
			Menu menuShowing = showingMenus[showingMenus.Count - 1];
			menuShowing.transform.SetAsLastSibling();
			blocker.transform.SetSiblingIndex(menuShowing.transform.GetSiblingIndex() - 1);

			if (TutorialManager.Instance.isShowTutorial) {
				TutorialManager.Instance.tutorialPanel.transform.SetAsLastSibling();
			}
		}
	}

	/// <summary>
	/// Deactivates every listed menu directly without calling OnHideMenu, so the Match3 scene is
	/// not resumed here. It also hides the saving label.
	/// </summary>
	public void CloseAllMenu() {
		for (int i = 0; i < showingMenus.Count; i++) {
			showingMenus[i].gameObject.SetActive(false);
		}
			
		showingMenus.Clear();
		blocker.HideMenu();
		isShowingMenu = false;
		saveNotifyLabel.gameObject.SetActive(false);
	}

	public void CloseHighestMenu() {
		Debug.Log("WENT INTO HERE");
		Debug.Log("loading menu: ");
		Debug.Log(loadingMenu.gameObject.activeSelf);
		Debug.Log("ishiding all: ");
		Debug.Log(blocker.isHidingAll);
		Debug.Log("scene name: ");
		Debug.Log(GameState.Instance.currentScene.sceneName + " Match3");

		// Acts only when no loading menu, hide-all blocker or Match3 overlay is up. An active
		// tutorial is skipped instead of closing a menu.
		if (!loadingMenu.gameObject.activeSelf && !blocker.isHidingAll) {
			if ((GameState.Instance.currentScene.sceneName != "Match3" || (GameState.Instance.currentScene.sceneName == "Match3"
				&& !GameState.Instance.match3Scene.notifyPanel.gameObject.activeSelf
				&& !GameState.Instance.match3Scene.goalManager.briefingPanel.gameObject.activeSelf
				&& GameState.Instance.match3Scene.currentMode != GameModeId.DestroySpecial))) {
					if (TutorialManager.Instance.isShowTutorial) {
						TutorialManager.Instance.OnSkipClick();
					} else {
						if (showingMenus.Count > 0) {
						// CloseMenu is sent by message name; with DontRequireReceiver, a top menu
						// without that method stays open and no error is raised.
						showingMenus[showingMenus.Count-1].SendMessage("CloseMenu", SendMessageOptions.DontRequireReceiver);
					}
				}
			}
		}
	}

	/// <summary>
	/// Shows the promo exit prompt only when loading is not shown and neither exit prompt is
	/// already open, so repeated requests never stack prompts.
	/// </summary>
	public void ShowConfirmExit() {
		if (!loadingMenu.gameObject.activeSelf && !confirmExitMenu.gameObject.activeSelf && !promoConfirmExitMenu.gameObject.activeSelf) {
			promoConfirmExitMenu.ShowMenu();
		}
	}

	/// <summary>
	/// Turning hide-all off while menus are open clears the flag, stops the loading text and puts
	/// the blocker back under the top menu. With no menus open, the blocker is simply hidden.
	/// </summary>
	public void BlockerHideAll(bool isHideAll, bool showLoadingText = true) {
		if (isHideAll) {
			blocker.HideAll(showLoadingText);
		} else {
			if (showingMenus.Count > 0) {
				blocker.isHidingAll = false;
				blocker.StopLoadingText();

				Menu menuShowing = showingMenus[showingMenus.Count - 1];
				menuShowing.transform.SetAsLastSibling();
				blocker.transform.SetSiblingIndex(menuShowing.transform.GetSiblingIndex() - 1);
			} else {
				blocker.HideMenu();
			}
		}
	}

	/// <summary>
	/// Reapplies localized text to the saving label and to each menu listed.
	/// </summary>
	public void UpdateLocale() {
		saveNotifyLabel.text = Language.Get("SAVING_DATA") + "...";
		languageMenu.UpdateLocale();
		askUpdateMenu.UpdateLocale();
		announcementMenu.UpdateLocale();
		askFeedbackMenu.UpdateLocale();
		askEnjoyingMenu.UpdateLocale();
		askRatingMenu.UpdateLocale();
		candyCaneEventMenu.UpdateLocale();
		confirmationMenu.UpdateLocale();
		confirmExitMenu.UpdateLocale();
		confirmMenu.UpdateLocale();
		confirmUpgradeMenu.UpdateLocale();
		dayCompletedRewardMenu.UpdateLocale();
		dayMenu.UpdateLocale();
		easterEventMenu.UpdateLocale();
		errorMenu.UpdateLocale();
		friendsMenu.UpdateLocale();
		gachaMenu.UpdateLocale();
		gachaResultMenu.UpdateLocale();
		gameOverMenu.UpdateLocale();
		syderexRewardMenu.UpdateLocale();
		messageMenu.UpdateLocale();
		optionsMenu.UpdateLocale();
		promoConfirmExitMenu.UpdateLocale();
		purchaseDiamondMenu.UpdateLocale();
		purchaseEnergyMenu.UpdateLocale();
		purchasePowerupMenu.UpdateLocale();
		purchaseZenyMenu.UpdateLocale();
		rankingMenu.UpdateLocale();
		rankingPrizeMenu.UpdateLocale();
		rankingWinMenu.UpdateLocale();
		saveDataMenu.UpdateLocale();
		settingsMenu.UpdateLocale();
		thanksMenu.UpdateLocale();
		upgradeMenu.UpdateLocale();
		unlockDayMenu.UpdateLocale();
		videoRewardMenu.UpdateLocale();
		winMenu.UpdateLocale();
		newStageAnnouncementMenu.UpdateLocale();
		rankingNotificationMenu.UpdateLocale();
		removeAdsMenu.UpdateLocale();
	}

	/// <summary>
	/// Shows the saving label at once but hides it only after a 0.4 second delay, so even a quick
	/// save shows it briefly.
	/// </summary>
	public void ShowSaveGameNotify(bool isShow) {
		if (isShow) {
			saveNotifyLabel.gameObject.SetActive(true);
		} else {
			StartCoroutine(HideSaveNotifyLabel());
		}
	}

	IEnumerator HideSaveNotifyLabel() {
		yield return new WaitForSeconds(0.4f);
		saveNotifyLabel.gameObject.SetActive(false);
	}
}
