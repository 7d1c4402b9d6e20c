/*
 * Acts as the persistent singleton that boots the game and ties its services together. Init,
 * called from Start, sets up ads, analytics, Google Play, the Calbevia panel, IAP and every
 * manager, loads the saved player into me, starts the one-second energy and ranking timers, begins
 * Facebook initialisation and opens the splash scene. Most network work follows one pattern: a
 * request method sets a status enum or flag and posts through NetworkManager. Its CB method then
 * parses the reply with SimpleJSON, checks NetworkManager.CheckError and updates me and the menus.
 * Connectivity checks keep one set of callbacks that Update resolves by polling a ping. Facebook
 * steps race an Invoke timeout against the SDK callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;
using SimpleJSON;
using UniRx;

using CodeStage.AntiCheat.ObscuredTypes;

public partial class GameState : MonoBehaviour
{
	/// <summary>
	/// CURRENT_VERSION is handed to the Calbevia panel at init. The integer form is compared with
	/// the server's Required and Optional versions and sent with every save, so 3.31 and 331 must
	/// change together.
	/// </summary>
	public const string CURRENT_VERSION						= "3.31";
	public const int CURRENT_VERSION_INT					= 331;

	public const int TILE_WIDTH 							= 6;
	public const int TILE_HEIGHT							= 6;

	public const int NO_GENDER								= -1;
	public const int MALE 									= 1;
	public const int FEMALE 								= 0;

	/// <summary>
	/// One energy regeneration step. InitEnergyTimer divides overdue seconds by it, and
	/// ScheduleLocalNotifications multiplies the missing energy by it.
	/// </summary>
	public const int ENERGY_REGEN_SECONDS					= 30 * 60;		// 30 minutes
	public const int REQUEST_ENERGY_COOLDOWN_SECONDS		= 24 * 3600;	// single day

	public const int DEFAULT_ENERGY_CAPACITY				= 5;
	public const int MAX_ENERGY_CAPACITY					= 99;

	/// <summary>
	/// Appended after the ranking id and the score before the MD5 sum in InitRanking and
	/// SaveRankingScore; the resulting hash is posted alongside the score.
	/// </summary>
	private const string SCORE_HASH_SECRET					= "SCORE_HASH_SECRET_PLACEHOLDER";

	/// <summary>
	/// When me.rankingPortalId equals this id, UpdateRankingScore keeps new scores locally without
	/// calling SaveRankingScore, and accepts them even when no ranking countdown is running.
	/// </summary>
	public const string TEMP_RANKING_PORTAL_ID				= "201";
	public const int INVITE_FRIEND_REWARD_LIMIT				= 100;
	public const int INVITE_FRIEND_DIAMOND_REWARD			= 5;
	public const int UNLOCK_DAY_DIAMOND_COST				= 50;

	public const string FRIEND_ROAD_BLOCK_FAKE_DATA			= "pass";

	public const int DAY_COUNT								= 300;			// 300 days

	public const int DAY_ASK_RATING 						= 4;			// Ask player to rate your game on day 4

	public const int REGULAR_HIRE_ZENY_COST					= 10000;		// Cost of 1 hire
	public const int SPECIAL_HIRE_DIAMOND_COST				= 200;			// Cost of 1 special hire
	public const int SELL_GACHA_ZENY_PER_STAR_AMOUNT		= 1000;			// Zeny to refund per 1 star

	public const int TILE_TYPE_PER_DAY						= 5;

	public const int GIVE_RATING_DIAMOND_REWARD				= 100;			// Diamond given if player rates the game

	public const int THREE_STAR_DIAMOND_REWARD				= 5;			// Diamond given if player 3* a level

	public const int LOSE_CONTINUE_TIMES					= 2;			// Upon losing, can continue the match another 2 times. The 3rd time loss will play block over screen

	public const int REMAINING_MOVES_SCORE_MULTIPLIER		= 100;			// EndScreen: 1 move left = 100 points
	public const int HIGHEST_COMBO_SCORE_MULTIPLIER			= 100;			// EndScreen: 1 highest combo = 100 points

	public const float COMBO_MULTIPLIER						= 0.2f;			// 20%
	public const float COMBO_MAX_MULTIPLIER					= 2f;			// 2x(200%)

	public const int TILE_MAX_UPGRADE						= 10;

	public const int SHOW_REWARD_MSG_FOR_RATING				= 1;
	public const int SHOW_REWARD_MSG_FOR_FEEDBACK			= 2;

	/// <summary>
	/// In RetrieveMessagesCB, diamond, coin and ranking-prize messages are kept only when their
	/// SenderId equals this id.
	/// </summary>
	public const string CALBEVIA_ADMIN_ID					= "1";
	private const string CALBEVIA_APP_ID					= "YOUR_APP_ID";

	public const int POWERUP_CONFIRM_VIDEO_AD_MENU_DELAY	= 1;

	/// <summary>
	/// Seconds Update lets a ping run before it treats the connectivity check as failed.
	/// </summary>
	private const float PING_WAITING_TIME					= 2f;

	/// <summary>
	/// FB_INIT_TIMEOUT_TIME bounds FB.Init at startup and both the init and FB.Login steps of
	/// LoginToFacebook. FB_API_TIMEOUT_TIME bounds the profile and friends request.
	/// </summary>
	public const float FB_INIT_TIMEOUT_TIME					= 4f;
	public const float FB_API_TIMEOUT_TIME					= 8f;

	private static GameState _instance;

	public int currentDay									= -1;
	/// <summary>
	/// Unix time when the next energy point is due. The energy timer works only while this is above
	/// zero, so the -1 set by StopEnergyRegenTimestamp pauses regeneration.
	/// </summary>
	public int nextEnergyRegenTimestamp						= -1;

	public bool isInit										= false;
	public bool isLoadedFBData								= false;
	/// <summary>
	/// Cleared by OnCalbeviaInitialRetrieveServerData when the first Calbevia server data has
	/// arrived.
	/// </summary>
	public bool isInitializingCalbevia						= false;
	public bool isInitingFB									= false;
	/// <summary>
	/// True only between FB.Login and whichever of FBLoginCB or onFBLoginTimeout runs first. The
	/// first one clears it, so the other does nothing.
	/// </summary>
	private bool isLoggingInFB								= false;
	private bool isCallingFBApi								= false;
	/// <summary>
	/// Stays true until the first successful Google Play connection, so the achievements UI and the
	/// catch-up unlocks run once per session.
	/// </summary>
	private bool initialConnectToGooglePlay					= true;
	public bool isAmazon									= false;

	public delegate void OnFacebookLoginSuccess();
	public OnFacebookLoginSuccess OnFacebookLoginSuccessFunc;

	public delegate void OnLoadServerData();
	public OnLoadServerData OnLoadServerDataFunc;

	public delegate void OnPingSuccess();
	public OnPingSuccess OnPingSuccessFunc;

	public delegate void OnPingSuccessArg(object arg);
	public OnPingSuccessArg OnPingSuccessArgFunc;

	public delegate void OnPingFail();
	public OnPingFail OnPingFailFunc;

	public delegate void OnRetrieveFBFriends();
	public OnRetrieveFBFriends OnRetrieveFBFriendsFunc;

	public delegate void OnKonbiniLoginSuccessCB();
	public OnKonbiniLoginSuccessCB OnKonbiniLoginSuccessCBFunc;

	public delegate void UpdateZenyAmountDisplay();
	public UpdateZenyAmountDisplay UpdateZenyAmountDisplayFunc;

	public delegate void UpdateDiamondAmountDisplay();
	public UpdateDiamondAmountDisplay UpdateDiamondAmountDisplayFunc;

	public delegate void UpdateEnergyAmountDisplay();
	public UpdateEnergyAmountDisplay UpdateEnergyAmountDisplayFunc;

	public delegate void UpdateEnergyTickDisplay(int timeLeftToNextRegen);
	public UpdateEnergyTickDisplay UpdateEnergyTickDisplayFunc;

	/// <summary>
	/// The pending connectivity check. CheckInternetConnection sets ping and its start time, and
	/// Update clears ping once it finishes or times out. On success with an argument, pingArg is
	/// passed to the argument callback.
	/// </summary>
	private UnityEngine.Ping ping;
	private float pingStartTime;
	private object pingArg;

	public static bool HALLOWEEN_EVENT						= false;
	public static bool XMAS_EVENT							= false;
	public static bool EASTER_EVENT							= false;

	public static float PUMPKIN_APPEAR_CHANCE				= 0.1f;
	/// <summary>
	/// In Init, each event end time has the current timestamp subtracted from it to seed a
	/// seconds-left countdown; a negative result means the event is over.
	/// </summary>
	public static int PUMPKIN_END_TIME						= 1478275199; // 4 Nov 2016

	public static float CANDY_CANE_APPEAR_CHANCE			= 0.1f;
	public static int CANDY_CANE_END_TIME					= 1484092799; // 10Jan2017

	public static float EASTER_EGG_APPEAR_CHANCE			= 0.1f;
	public static int EASTER_EVENT_END_TIME					= 1493683199; // 2 May

	public SplashScene splashScene;
	public CreationScene creationScene;
	public DaysScene daysScene;
	public Match3Scene match3Scene;
	/// <summary>
	/// DoGoToScene sets currentScene and moves the old value into previousScene. GoToScene treats
	/// null as meaning no scene has started yet.
	/// </summary>
	public Scene currentScene;
	public Scene previousScene;
	
	/// <summary>
	/// These caches are keyed by resource path or URL and are filled by loadTexture, loadSprite and
	/// loadAudioClip.
	/// </summary>
	public Dictionary<string, Texture> textures;
	private Dictionary<string, Sprite> sprites;
	private Dictionary<string, AudioClip> audioClips;
	
	public InterstitialAd interstitial;
	public BannerView bannerView;
	/// <summary>
	/// Set by OnBannerLoaded. Until it is true, RequestAndShowBannerAd loads the banner; afterwards
	/// it only asks daysScene whether to show it.
	/// </summary>
	public bool isBannerAdLoaded;

	public bool hasRequestedToShowVideoGacha;

	/// <summary>
	/// The local player's state. Init creates it and loads it from local storage;
	/// OnKonbiniLoginSuccess reloads it from a server save on a first load.
	/// </summary>
	public PlayerData me;

	/// <summary>
	/// Holds one entry per powerup, all false at first; InitLevelPowerups creates it once.
	/// </summary>
	public Dictionary<PowerupConfigId, bool> levelPowerups;

	/// <summary>
	/// Holds the server save while the player chooses between it and the device save in
	/// saveDataMenu. Set by OnRetrieveData, SaveDataCB and OnKonbiniLoginSuccess.
	/// </summary>
	public JSONNode tempServerData;
	/// <summary>
	/// Limits automatic conflict prompts. Once an autosave or login has shown saveDataMenu, this
	/// stays true until a diamond purchase or a promo code resets it.
	/// </summary>
	public bool askedToOverwriteData;
	/// <summary>
	/// Records whether the latest SaveDataToServer call was automatic. SaveDataCB reads it to
	/// decide whether to prompt.
	/// </summary>
	public bool isAutoSave;
	private bool hasReseted;

	public bool askForLanguage;

	/// <summary>
	/// Init sets linkPlatform to "device", and linkId copies me.serverSaveId. Both identify the
	/// save in login and save requests.
	/// </summary>
	public string linkPlatform;
	public string linkId;
	public string localSaveId;

	public Dictionary<string, FBFriend> invitableFriends;
	public Dictionary<string, FBFriend> installedFriends;

	/// <summary>
	/// Seconds left in the current ranking round. The one-second timer decrements it while it is
	/// zero or more; below zero means the round has ended.
	/// </summary>
	public long tempRankingTimeLeft							= -1;
	/// <summary>
	/// The Place value from the latest initscore response, or -1 until one arrives.
	/// </summary>
	public int rankingPlace									= -1;
	public bool savingRankingScore;
	public bool hasInitRankingTimer;
	public bool hasShownRankingThisSession;
	/// <summary>
	/// Set when an initscore refresh finds the player lower with an unchanged score;
	/// overtookByFriendId then names the entry that passed them.
	/// </summary>
	public bool isRankingDropped;

	public long tempPumpkinTimeLeft							= -1;
	public long tempCandyCaneTimeLeft						= -1;
	public long tempEasterTimeLeft							= -1;

	public string overtookByFriendId;
	/// <summary>
	/// Set when a new personal score moves the player up; playerOvertakeFriendId names the entry
	/// they passed.
	/// </summary>
	public bool isRankingIncreased;
	public string playerOvertakeFriendId;

	public bool isShowInterstitialWhenGameEnds;

	public enum RetrieveExitBannerEnum { None, Retrieving, Retrieved };
	/// <summary>
	/// Each Retrieve enum is Retrieving while its request is out and Retrieved once any response
	/// arrives, even one carrying an error. It goes back to None after a failed connection so the
	/// request can be made again.
	/// </summary>
	public RetrieveExitBannerEnum retrieveExitBannerEnum;

	public enum RetrieveAnnouncementEnum { None, Retrieving, Retrieved };
	public RetrieveAnnouncementEnum retrieveAnnouncementEnum;
	public List<AnnouncementConfig> announcementConfigs;
	public bool isShownAnnouncement;

	public enum RetrieveVersionEnum { None, Retrieving, Retrieved };
	public RetrieveVersionEnum retrieveVersionEnum;
	public AskUpdateEnum askUpdateEnum;

	/// <summary>
	/// Set by the first successful player/login; after that, DoLoginToKonbini sends nothing.
	/// </summary>
	private bool isKonbiniLoginSuccess;

	public RectTransform canvasRect;

	private void Awake()
	{
		// Only the first GameState registers itself and survives scene loads; a later one leaves
		// _instance unchanged.
		if (_instance == null)
		{
			_instance = this;
			DontDestroyOnLoad(this);
		}
	}

	// Use this for initialization
	private void Start()
	{
		Init();
	}

	private void OnApplicationFocus(bool hasFocus)
	{
		// Regaining focus loads or reshows the banner everywhere except the match-3 scene. Losing
		// focus destroys the interstitial and hides the banner.
		if(hasFocus)
		{
			if (currentScene.sceneName != "Match3")
			{
				RequestAndShowBannerAd();
			}
		}
		else
		{
			RemoveInterstitialAd();
			ShowBannerAd(false);
		}
	}

	private void OnApplicationPause( bool pauseStatus )
	{
		// Reads sceneName before the cast, so the Match3Scene cast only happens in that scene.
		// Only pausing during a running match opens the options menu; resuming does nothing.
		if (currentScene.sceneName == "Match3" && ((Match3Scene)currentScene).isPlaying)
		{
			if (pauseStatus)
			{
				MenuManager.Instance.optionsMenu.ShowMenu(false);
			}
		}
	}

	private void Init()
	{
		// The isInit guard makes this run once. Order matters here: me must be loaded before
		// linkId is copied from it and before the timers, menus, UpdateLocale and
		// InitAnnouncementData read it.
		if (!isInit)
		{
			rankingPlace = -1;
			isRankingDropped = false;

			askedToOverwriteData = false;

			invitableFriends = new Dictionary<string, FBFriend>();
			installedFriends = new Dictionary<string, FBFriend>();

			textures = new Dictionary<string, Texture>();
			sprites = new Dictionary<string, Sprite>();
			audioClips = new Dictionary<string, AudioClip>();
			
			isBannerAdLoaded = false;

			string adUnitId = string.Empty;
			adUnitId = "YOUR_BANNER_AD_UNIT_ID";

			// Create a smart banner at the bottom of the screen.
			bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);
			
			// Called when an ad request has successfully loaded.
			bannerView.AdLoaded += OnBannerLoaded;
			
			// Initialize game analytics
			UnityEngine.Cloud.Analytics.UnityAnalytics.StartSDK("YOUR_UNITY_ANALYTICS_PROJECT_ID");

			// Initialize google analytics
			AndroidGoogleAnalytics.instance.StartTracking();
			AndroidGoogleAnalytics.instance.EnableAdvertisingIdCollection(true);

			// Listen to google play conection result
			GooglePlayConnection.ActionConnectionResultReceived += OnGooglePlayConectionResultReceived;
			GooglePlayManager.ActionAchievementUpdated += OnGooglePlayAchievementUpdated;

			// Init local save data
			linkPlatform = "device";
			localSaveId = string.Empty;

			// Init Calbevia
			Calbevia.Instance.Init(GnDisplayMode.Portrait, CURRENT_VERSION);
			Calbevia.Instance.OnLoginFunc = OnCalbeviaLogin;
			Calbevia.Instance.OnClaimRewardFunc = OnClaimCalbeviaAchievement;
			Calbevia.Instance.OnPurchaseFunc = OnCalbeviaPurchaseItem;
			Calbevia.Instance.OnCalbeviaFBLoginFunc = OnFBLoginSuccess;
			Calbevia.Instance.OnClaimPromoCodeFunc = OnCalbeviaClaimPromoCode;

			// Init IAP
			IAPManager.Instance.Init();

			// Create a new player
			me = new PlayerData();
			me.DebugData();

			announcementConfigs = new List<AnnouncementConfig>();

			// Load player data from persistent data path
			me.LoadLocalData();

			// Sync localsaveId and linkId
			linkId = me.serverSaveId;

			InitLevelPowerups();

			InitEnergyTimer();

			// prepare ranking of friends
			InitRankingTimer();

			// init audio manager
			AudioManager.Instance.Init();

			// Init ControlManager
			ControlManager.Instance.Init();

			// Load all the menus
			MenuManager.Instance.Init();

			// Presetup the tutorial manager
			TutorialManager.Instance.Init();

			// Init video ads
			VideoAdManager.Instance.Init();

			UpdateLocale();

			InitGameExitBannerData();	// get exit game ad banner image

			RetrieveVersionData();	// check app version

			// Retrieve announcements
			InitAnnouncementData();

			// retrieve time left
			int currentTimestamp = GameUtil.CurrentTimestamp();

			// Rebuilds the ranking countdown from saved values. For example, 3600 seconds left
			// when received, with 1000 seconds elapsed since, gives 2600.
			int passedTime = currentTimestamp - me.rankingReceivedTime;
			tempRankingTimeLeft = me.rankingTimeLeft - passedTime;
			tempPumpkinTimeLeft = PUMPKIN_END_TIME - GameUtil.CurrentTimestamp();
			tempCandyCaneTimeLeft = CANDY_CANE_END_TIME - GameUtil.CurrentTimestamp();
			tempEasterTimeLeft = EASTER_EVENT_END_TIME - GameUtil.CurrentTimestamp();

			MenuManager.Instance.candyCaneEventMenu.Init();
			MenuManager.Instance.easterEventMenu.Init();

			MenuManager.Instance.settingsMenu.Init();
			MenuManager.Instance.gachaMenu.Init();
			MenuManager.Instance.upgradeMenu.Init();
			MenuManager.Instance.rankingMenu.Init();
			MenuManager.Instance.rankingPrizeMenu.Init(me.rankingRewardDatas);

			// FB.Init races an Invoke of OnFBInitTimeout. FBInit cancels the timeout, and the
			// timeout clears isInitingFB, so only the first to run calls
			// currentScene.OnSceneReady.
			isInitingFB = true;
			Invoke("OnFBInitTimeout", FB_INIT_TIMEOUT_TIME);
			FB.Init(FBInit);
			Debug.Log("fb init called");

			// All four scenes are switched off so that only the splash is enabled. currentScene is
			// still null here, so GoToScene switches at once without the loading menu.
			splashScene.gameObject.SetActive(false);
			creationScene.gameObject.SetActive(false);
			daysScene.gameObject.SetActive(false);
			match3Scene.gameObject.SetActive(false);

			GoToScene(splashScene);

			// Assigned last, so later server-data callbacks reach OnCalbeviaRetrieveServerData.
			Calbevia.Instance.OnRetrieveServerData = OnCalbeviaRetrieveServerData;

			isInit = true;
		}
	}

	public Vector2 ConvertWorldToCanvas(Vector2 position)
	{
		// Maps a world position to canvasRect coordinates with the origin at its centre. The 0..1
		// viewport value is scaled by the canvas size and shifted by half of it: viewport x 0.75
		// on an 800-wide canvas gives 600 − 400 = 200.
		Vector2 viewportPoint = (Vector2)Camera.main.WorldToViewportPoint(position);
		return new Vector2(((viewportPoint.x * canvasRect.sizeDelta.x) - (canvasRect.sizeDelta.x * 0.5f)), ((viewportPoint.y * canvasRect.sizeDelta.y) - (canvasRect.sizeDelta.y * 0.5f)));
	}

	private void InitLevelPowerups() {
		// Built only when null, so repeated calls keep the current choices.
		if (levelPowerups == null) {
			levelPowerups = new Dictionary<PowerupConfigId, bool>();

			levelPowerups.Add(PowerupConfigId.BentoBomb, false);
			levelPowerups.Add(PowerupConfigId.FiveMoves, false);
			levelPowerups.Add(PowerupConfigId.ThreePowerup, false);
		}
	}

	public static GameState Instance
	{
		get
		{
			// Finds a GameState in the scene when none has registered yet and keeps it across
			// scene loads; returns null if the scene holds none.
			if (_instance == null)
			{
				_instance = FindObjectOfType<GameState>();
				if (_instance != null)
				{
					DontDestroyOnLoad(_instance.gameObject);
				}
			}
			
			return _instance;
		}
	}

	public void InitGameExitBannerData()
	{
		string kid = "102";
		string platform = Application.platform.ToString().ToLower();

		// The callback fills the exit-confirmation menu's link and image. The error handler resets
		// the state to None.
		retrieveExitBannerEnum = RetrieveExitBannerEnum.Retrieving;
		NetworkManager.CallHttpGet("https://graph.syderex.example/exit_banner/" + kid + "/" + platform, InitGameExitBannerDataCB, InitGameExitBannerDataError);
	}

	private void InitGameExitBannerDataCB(string res)
	{
		retrieveExitBannerEnum = RetrieveExitBannerEnum.Retrieved;
		JSONNode jsonData = JSON.Parse(res);
		
		string error = NetworkManager.CheckError(jsonData);
		if (error == null) {
			string link = jsonData["Link"];
			string attachment = jsonData["Attachment"];
			// Both Link and Attachment must be present; otherwise the menu keeps its previous
			// banner even though the state reads Retrieved.
			if (link != null && attachment != null) {
				MenuManager.Instance.promoConfirmExitMenu.gameExitBannerLink = link;
				MenuManager.Instance.promoConfirmExitMenu.gameExitBannerAttachment = attachment;

				loadTexture(MenuManager.Instance.promoConfirmExitMenu.texture, attachment, false);
			}
		}
	}
	
	private void InitGameExitBannerDataError()
	{
		retrieveExitBannerEnum = RetrieveExitBannerEnum.None;
	}

	public void InitAnnouncementData()
	{
		string kid = "102";
		string platform = Application.platform.ToString().ToLower();
		string language = LocaleCollection.localeConfigs[me.localeConfigId].gameLocaleId.ToLower();

		retrieveAnnouncementEnum = RetrieveAnnouncementEnum.Retrieving;
		NetworkManager.CallHttpGet("https://graph.syderex.example/getannouncements/" + kid + "/" + platform + "/" + language, InitAnnouncementDataCB, InitAnnouncementDataError);
	}

	private void InitAnnouncementDataCB(string res)
	{
		// The blocker is hidden as soon as any response arrives.
		MenuManager.Instance.BlockerHideAll(false, true);

		retrieveAnnouncementEnum = RetrieveAnnouncementEnum.Retrieved;
		JSONNode jsonData = JSON.Parse(res);

		string error = NetworkManager.CheckError(jsonData);
		if (error == null) {
			JSONArray announcementDatas = JSONNode.Parse(res).AsArray;
			// Every announcement's attachment is loaded into the same RawImage, so with several
			// announcements the image ends up showing whichever load assigns last.
			foreach (JSONNode announcementData in announcementDatas) {
				AnnouncementConfig aConfig = new AnnouncementConfig(announcementData);
				announcementConfigs.Add(aConfig);

				loadTexture(MenuManager.Instance.announcementMenu.announcementTexture, aConfig.attachmentUrl, false);
			}
			// The menu opens only while the home (Days) scene is current; a response arriving in
			// another scene just keeps the configs.
			if (announcementConfigs.Count > 0 || MenuManager.Instance.announcementMenu.gameObject.activeSelf) {
				if (Instance.currentScene.sceneName == "Days") {
					MenuManager.Instance.BlockerHideAll(false, true);
					MenuManager.Instance.announcementMenu.ShowMenu();
				}
			}
		}
	}
	
	private void InitAnnouncementDataError()
	{
		// During the tutorial the blocker stays up. The menu text is still set to the timeout
		// message.
		if(!TutorialManager.Instance.isShowTutorial)
		{
			MenuManager.Instance.BlockerHideAll(false, true);
		}

		retrieveAnnouncementEnum = RetrieveAnnouncementEnum.None;
		MenuManager.Instance.announcementMenu.messageText.text = Language.Get("CONNECTION_TIMEOUT_MSG");
	}

	public void RetrieveVersionData() {
		string platform;
		// Amazon builds ask for the "amazon" version entry; other builds use the lower-cased Unity
		// platform name.
		if (isAmazon) {
			platform = "amazon";
		} else {
			platform = Application.platform.ToString().ToLower();
		}

		retrieveVersionEnum = RetrieveVersionEnum.Retrieving;
		NetworkManager.CallHttpGet(NetworkManager.AppUrl + "version/" + platform, RetrieveVersionDataCB, RetrieveVersionDataError);
	}

	private void RetrieveVersionDataCB(string res)
	{
		retrieveVersionEnum = RetrieveVersionEnum.Retrieved;
		JSONNode jsonData = JSON.Parse(res);
		
		string error = NetworkManager.CheckError(jsonData);
		if (error == null) {
			int requiredVer = jsonData["Required"].AsInt;
			int optionalVer = jsonData["Optional"].AsInt;
			// Required takes priority. Required 332 against 331 gives RequiredUpdateGame whatever
			// Optional says. Required 300 with Optional 332 gives OptionalUpdateGame. Neither
			// above 331 leaves askUpdateEnum unchanged.
			if (requiredVer > CURRENT_VERSION_INT) {
				askUpdateEnum = AskUpdateEnum.RequiredUpdateGame;
			} else if (optionalVer > CURRENT_VERSION_INT) {
				askUpdateEnum = AskUpdateEnum.OptionalUpdateGame;
			}
			CheckShowAskUpdateMenu();
		}
	}
	
	private void RetrieveVersionDataError()
	{
		retrieveVersionEnum = RetrieveVersionEnum.None;
	}

	public void CheckShowAskUpdateMenu() {
		// The prompt appears only on the home scene or after the splash tween has finished, and
		// never while the tutorial is showing.
		if(Instance.askUpdateEnum != AskUpdateEnum.None) {
			if ((Instance.currentScene.sceneName == "Splash" && Instance.splashScene.tweenCompleted) || 
			    Instance.currentScene.sceneName == "Days") {
				if (!TutorialManager.Instance.isShowTutorial) {	// in the home screen after doing tutorial
					MenuManager.Instance.askUpdateMenu.ShowMenu(Instance.askUpdateEnum);
				}
			}
		}
	}
	
	// Update is called once per frame
	private void Update()
	{
		// Escape, which Unity also reports for the Android back key, first closes the Calbevia
		// panel, otherwise the topmost menu. Only when no menu is open does it ask to quit.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (Calbevia.Instance.isOpen)
			{
				Calbevia.Instance.Close();
			}
			else
			{
				bool show = true;
				if (MenuManager.Instance.GetIsShowingMenu())
				{
					show = false;
					MenuManager.Instance.CloseHighestMenu();
				}
				if (show)
				{
					MenuManager.Instance.ShowConfirmExit();
				}
			}
		}

		// Resolves the pending connectivity check once per frame. A finished ping calls the
		// argument callback when pingArg is set, otherwise the plain success callback. A ping
		// still running after PING_WAITING_TIME seconds calls the fail callback. Each callback is
		// cleared after use, so it fires at most once.
		if (ping != null) {
			if (ping.isDone) {
				ping = null;
				if (pingArg != null) {
					if (OnPingSuccessArgFunc != null) {
						OnPingSuccessArgFunc(pingArg);
						OnPingSuccessArgFunc = null;
					}
					pingArg = null;
				} else {
					if (OnPingSuccessFunc != null) {
						OnPingSuccessFunc();
						OnPingSuccessFunc = null;
					}
				}
			} else {
				if (Time.time - pingStartTime > PING_WAITING_TIME) {
					ping = null;
					if (OnPingFailFunc != null) {
						OnPingFailFunc();
						OnPingFailFunc = null;
					}
				}
			}
		}
	}

	// cache text to a list so no need to reload
	public void loadTexture(RawImage image, string url, bool isLocal) {
		// Local textures load synchronously from Resources as an instantiated copy. Remote ones go
		// through doGetTexture, which assigns the image when the download finishes.
		if (textures.ContainsKey(url)) {
			image.texture = textures[url];
		} else {
			if (isLocal) {

				Texture2D texture = Instantiate(Resources.Load(url, typeof(Texture2D))) as Texture2D;
				textures.Add(url, texture);
				// A null image is allowed; the texture is still cached for later calls.
				if (image != null) {
					image.texture = textures[url];
				}
			} else {
				StartCoroutine(doGetTexture(image, url));
			}
		}
	}
	
	private IEnumerator doGetTexture(RawImage image, string url) {
		// Checked again because another request for the same URL may have finished before this
		// coroutine ran.
		if (textures.ContainsKey(url)) {
			if (image != null) {
				image.texture = textures[url];
			}
			yield break;
		}
		
		WWW www = new WWW(url);
		yield return www;
		// A failed download leaves both the image and the cache untouched, so a later call tries
		// again.
		if (www.error != null) {
			yield break;
		}
		
		Texture2D texture = null;
		// The 2x2 texture only receives the download; LoadImageIntoTexture replaces its size and
		// pixels with the image.
		texture = new Texture2D(2, 2, TextureFormat.ETC_RGB4, false);
		www.LoadImageIntoTexture(texture);
		
		// If two downloads of one URL overlap, the first texture cached is the one kept and shown.
		if (!textures.ContainsKey(url)) {
			textures.Add(url, texture);
		}
		if (image != null) {
			image.texture = textures[url];
		}
		
		DestroyImmediate(www.texture);
		www.Dispose();
		www = null;
	}
	
	public Sprite loadSprite(string fileLocation)
	{
		// Resources.Load returns null for a missing path, and that null is cached and returned on
		// every later call; loadAudioClip behaves the same way.
		if (!sprites.ContainsKey(fileLocation))
		{
			Sprite sprite = Resources.Load(fileLocation, typeof(Sprite)) as Sprite;
			sprites.Add(fileLocation, sprite);
		}

		return sprites[fileLocation];
	}
	
	public AudioClip loadAudioClip(string fileLocation)
	{
		if (!audioClips.ContainsKey(fileLocation))
		{
			AudioClip audioClip = Resources.Load(fileLocation) as AudioClip;
			audioClips.Add(fileLocation, audioClip);
		}
		
		return audioClips[fileLocation];
	}

	public void RetrieveDataFromServer(KonbiniErrorRes OnRetrieveDataErrorRes)
	{
		// Runs only with a stored access token. It marks data as pending save, then fetches the
		// server save after a connectivity check, passing the caller's error handler along as the
		// ping argument.
		if(Instance.me.syderexAccessToken != null && Instance.me.syderexAccessToken != string.Empty)
		{
			if (!me.hasDataToSave) {
				me.SetHasDataToSave(true);
			}
			CheckInternetConnection(null, DoRetrieveDataFromServer, OnRetrieveDataErrorRes, OnNoInternet);
		}
	}

	/// <summary>
	/// The argument is the error handler passed through CheckInternetConnection, cast back for the
	/// post.
	/// </summary>
	private void DoRetrieveDataFromServer(object OnRetrieveDataErrorRes) {
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("link_platform", linkPlatform);
		wwwForm.AddField("link_id", linkId);
		wwwForm.AddField("token", me.syderexAccessToken);

		wwwForm.AddField("return_save_as_json", 1);

		NetworkManager.CallServerPost("player/login", wwwForm, OnRetrieveData, (KonbiniErrorRes) OnRetrieveDataErrorRes);
	}

	private void OnRetrieveData(string res)
	{
		JSONNode jsonData = JSON.Parse(res);
		
		string error = NetworkManager.CheckError(jsonData);
		// On success, the server save is kept in tempServerData and offered in the save-data menu.
		// "Calbevia user not found" clears the token, and any other error text is shown.
		if (error == null) {
			tempServerData = jsonData["Data"];
			
			MenuManager.Instance.saveDataMenu.ShowMenu(tempServerData);

			Debug.Log("on retrieve data");

		} else if (error == "Calbevia user not found") {
			OnCalbeviaUserNotFound();
		} else {
			MenuManager.Instance.errorMenu.ShowMenu(ErrorMsgType.ServerError, error);
		}
	}

	public void OnRetrieveDataError()
	{
		MenuManager.Instance.errorMenu.ShowMenu(ErrorMsgType.ConnectionTimeout, string.Empty);
	}

	// overwrite: 0 = no, 1 = yes
	public void SaveDataToServer(int isOverwrite, bool isAutoSave = true) {
		this.isAutoSave = isAutoSave;
		// Local prefs are written before anything is sent, so the device copy is current even when
		// no token is stored or the upload fails.
		ObscuredPrefs.Save();	// save local data first

		// save to server
		if(Instance.me.syderexAccessToken != null && Instance.me.syderexAccessToken != string.Empty) {
			me.UpdateLastSaveTimestamp();
			if (!me.hasDataToSave) {
				me.SetHasDataToSave(true);
			}
			// The overwrite flag (0 or 1) travels boxed as the ping argument and is cast back to
			// int in DoSaveDataToServer.
			CheckInternetConnection(null, DoSaveDataToServer, isOverwrite, null);
		}
	}

	private void DoSaveDataToServer(object isOverwrite) {
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("link_platform", linkPlatform);
		wwwForm.AddField("link_id", linkId);
		wwwForm.AddField("token", Instance.me.syderexAccessToken);
		// Sends the whole local save as JSON for localSaveId, skips the version check, and asks
		// the server to return its own save as JSON so a refused save can be compared.
		wwwForm.AddField("data", SaveManager.ConvertDataToJson(localSaveId));
		wwwForm.AddField("overwrite", (int) isOverwrite);
		wwwForm.AddField("version", CURRENT_VERSION_INT);
		wwwForm.AddField("skip_version_check", 1);
		
		wwwForm.AddField("return_save_as_json", 1);
		
		NetworkManager.CallServerPost("player/savedata", wwwForm, SaveDataCB, SaveDataError);
		MenuManager.Instance.ShowSaveGameNotify(true);
	}
	
	private void SaveDataCB(string res)
	{
		JSONNode jsonData = JSON.Parse(res);
		
		string error = NetworkManager.CheckError(jsonData);
		// The save notice and the pending-save mark are cleared for every response, whether or not
		// it carries an error.
		MenuManager.Instance.ShowSaveGameNotify(false);

		me.SetHasDataToSave(false);
		if (error == null) {
			int saved = jsonData["Saved"].AsInt;

			// Saved 0 means the server kept its own copy. The returned data is offered in the
			// save-data menu on every manual save, but for autosaves only until
			// askedToOverwriteData is set.
			if(saved == 0) {
				//Server data is higher stage then device only, then show conflict scene
				tempServerData = jsonData["Data"];

				if (!isAutoSave || (isAutoSave && !askedToOverwriteData)) {
					if (isAutoSave) {
						askedToOverwriteData = true;
					}
					MenuManager.Instance.saveDataMenu.ShowMenu(tempServerData);
				}
			}
		} else if (error == "Calbevia user not found") {
			// Both branches clear the stored token, so later saves skip the upload until a new
			// Calbevia login stores one.
			if (!isAutoSave) {
				OnCalbeviaUserNotFound();
			} else {
				Instance.me.SetSyderexAccessToken(null);
			}
		} else {
			MenuManager.Instance.errorMenu.ShowMenu(ErrorMsgType.ServerError, error);
		}
	}
	
	private void SaveDataError()
	{
		MenuManager.Instance.ShowSaveGameNotify(false);
	}
	
	private bool getServerStageHigherThanDeviceStage(JSONNode data)
	{
		// True only when the server save has an unlocked-day value greater than the device's, for
		// example 12 against 10. A missing key gives false.
		if(data[SaveManager.KEY_UNLOCKED] != null  && data[SaveManager.KEY_UNLOCKED].AsInt > me.unlockedDay)
		{
			return true;
		}

		return false;
	}

	public void OnCalbeviaUserNotFound()
	{
		me.SetSyderexAccessToken(null);
	}
	
	public void CheckInternetConnection(OnPingSuccess OnPingSuccessFunc, OnPingSuccessArg OnPingSuccessArgFunc, object pingArg, OnPingFail OnPingFailFunc)
	{
		// Replaces any callbacks from an earlier pending check. Without a carrier or LAN
		// connection, the blocker is hidden and the fail callback runs at once; otherwise a ping
		// starts and Update completes the check.
		this.OnPingSuccessFunc = OnPingSuccessFunc;
		this.OnPingSuccessArgFunc = OnPingSuccessArgFunc;
		this.pingArg = pingArg;
		this.OnPingFailFunc = OnPingFailFunc;
		
		bool isConnected;

		// Check internet connection
		switch (Application.internetReachability)
		{
		case NetworkReachability.ReachableViaCarrierDataNetwork:
			isConnected = true;
			break;
		case NetworkReachability.ReachableViaLocalAreaNetwork:
			isConnected = true;
			break;
		default:
			isConnected = false;
			break;
		}
		
		if (!isConnected)
		{
			MenuManager.Instance.BlockerHideAll(false, true);

			if (OnPingFailFunc != null)
			{
				OnPingFailFunc();
			}
		} else {
			ping = new UnityEngine.Ping("8.8.8.8");
			pingStartTime = Time.time;
		}
	}

	public void OnNoInternet() {
		MenuManager.Instance.errorMenu.ShowMenu(ErrorMsgType.ConnectionTimeout, null);
	}
	
	
	public void RetrieveMessages()
	{
		// Messages are fetched only for a player with a portal id.
		if (me.portalId == null) {	// no facebook, calbevia login
			return;
		}
		
		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("receiver_id", me.portalId);
		if (me.syderexAccessToken != null && me.syderexAccessToken != string.Empty)
		{
			wwwForm.AddField("receiver_gb_token", me.syderexAccessToken);
		}
		wwwForm.AddField("receiver_id", me.portalId);

		NetworkManager.CallServerPost("inbox/get", wwwForm, RetrieveMessagesCB, MenuManager.Instance.messageMenu.OnRetrieveMessageError);
	}
	
	private void RetrieveMessagesCB(string res)
	{
		JSONNode jsonData = JSON.Parse(res);
		
		string error = NetworkManager.CheckError(jsonData);
		if (error == null) {
			// Builds a fresh dictionary that replaces me.messageDatas, so messages absent from
			// this response disappear. Energy and roadblock messages are kept only from installed
			// friends, and gift or prize messages only from the admin id.
			Dictionary<int, MessageData> newMessageDatas = new Dictionary<int, MessageData>();
			JSONArray jsonArray = jsonData.AsArray;
			for (int a = 0, length = jsonArray.Count; a < length; a++) {
				JSONNode messageData = jsonArray[a];
				
				MessageDataType messageType = (MessageDataType) messageData["MessageType"].AsInt;
				int unlockedDay = messageData["Data"].AsInt;
				string senderId = messageData["SenderId"];

				if ( (installedFriends.ContainsKey(senderId) && ((messageType == MessageDataType.ENERGY_ACCEPT) || (messageType == MessageDataType.ENERGY_REQUEST) || (messageType == MessageDataType.ROADBLOCK_REQUEST) || (messageType == MessageDataType.ROADBLOCK_ACCEPT)))
				    || (senderId.Equals(CALBEVIA_ADMIN_ID) && ((messageType == MessageDataType.GIVE_DIAMONDS) || (messageType == MessageDataType.GIVE_COINS) 
				        || (messageType == MessageDataType.RANKING_FIRST_PRIZE_DIAMOND) || (messageType == MessageDataType.RANKING_SECOND_PRIZE_DIAMOND) || (messageType == MessageDataType.RANKING_THIRD_PRIZE_DIAMOND)
				        || (messageType == MessageDataType.RANKING_FIRST_PRIZE_COIN) || (messageType == MessageDataType.RANKING_SECOND_PRIZE_COIN) || (messageType == MessageDataType.RANKING_THIRD_PRIZE_COIN))))
				{
					// A roadblock acceptance counts only for the player's current unlocked day. It
					// is skipped once three helpers are stored for that day, or when this sender
					// is already among them.
					if (messageType == MessageDataType.ROADBLOCK_ACCEPT)
					{
						if (me.unlockedDay != unlockedDay) {	// check stage same?
							continue;
						}
						List<string> roadBlockDatas = me.GetRoadBlockData(unlockedDay);
						if (roadBlockDatas != null) {
							if (roadBlockDatas.Count >= 3) {
								continue;
							} else {
								bool skip = false;
								for (int b = roadBlockDatas.Count; b-- > 0; ) {
									if (roadBlockDatas[b] == senderId) {
										skip = true;
										break;
									}
								}
								if (skip) {
									continue;
								}
							}
						}
					}
					
					// MessageId must be unique within a response, as Dictionary.Add throws on a
					// repeat.
					newMessageDatas.Add(messageData["MessageId"].AsInt, new MessageData(senderId, messageType, unlockedDay));
				}
			}
			me.messageDatas = newMessageDatas;
			
			Instance.daysScene.UpdateMessages();
		} else {
			MenuManager.Instance.errorMenu.ShowMenu(ErrorMsgType.ServerError, error);
		}
	}
	
	public void InitRanking(Dictionary<string, FBFriend> friends, KonbiniErrorRes onErrorConnect)
	{
		// Ids of friends with no ranking entry yet. For example, friends a, b and c with b already
		// known give "a,c" after the trailing comma is cut.
		string friendIds = string.Empty;	// id of frineds that haven't retrieved friend's score
		
		// Without a portal id nothing is sent, and the error handler runs if one was given.
		if (me.portalId == null) {
			if(onErrorConnect != null) {
				onErrorConnect();
			}
			return;
		}
		
		if(friends != null)
		{
			foreach (KeyValuePair<string, FBFriend> kvp in friends) {
				if (!Instance.me.rankingDatas.ContainsKey(kvp.Key)) {
					friendIds += kvp.Key + ",";
				}
			}
			if (friendIds.Length > 0)
			{
				friendIds = friendIds.Substring(0, friendIds.Length - 1);
			}
		}

		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("player_fbid", me.portalId);
		wwwForm.AddField("friend_fbids", friendIds);
		// An unsent score is posted with the MD5 of ranking id, score and secret, the same hash
		// SaveRankingScore builds.
		if (me.hasUnsavedRankingScore) {	// initscore, save the score offline
			wwwForm.AddField("score", me.rankingScore);
			
			string hashCode = me.rankingPortalId + me.rankingScore + SCORE_HASH_SECRET;
			string hashedCode = GameUtil.md5Sum(hashCode);
			wwwForm.AddField("hash", hashedCode);
		}

		NetworkManager.CallServerPost("scores/initscore", wwwForm, InitRankingCB, onErrorConnect);
	}

	private void InitRankingCB(string res)
	{
		JSONNode jsonData = JSON.Parse(res);
		
		string error = NetworkManager.CheckError(jsonData);
		MenuManager.Instance.BlockerHideAll(false, true);
		if (error == null)
		{
			// specially for oldPlayerRankingOrder and oldPlayerRankingScore, because you need to retrieve the status of ranking before updating.
			
			int oldPlayerRankingOrder = -1;
			int oldPlayerRankingScore = -1;
			List<string> oldRankingSorted = null;
			// Captures the player's position and score before the data is cleared, so they can be
			// compared after the rebuild. A score of 0 skips this, and no drop can then be
			// reported. The player's own entry must exist in rankingDatas, or the indexer throws.
			if( me.rankingDatas[me.rankingPortalId].score > 0 ) {
				oldPlayerRankingScore = me.rankingDatas[me.rankingPortalId].score;
				// Copied because rankingSorted is cleared below.
				oldRankingSorted = new List<string>(me.rankingSorted);
				for (int a = 0; a < me.rankingSorted.Count; a++)
				{
					if (me.rankingSorted[a] == me.rankingPortalId)
					{
						oldPlayerRankingOrder = a;
						break;
					}
				}
			}

			// The ranking is rebuilt entirely from the response: the player, five NPCs, every
			// installed friend at 0, then the scores of installed friends only.
			me.SetHasUnsavedRankingScore(false);
			me.rankingDatas.Clear();
			me.rankingSorted.Clear();
			
			if (jsonData["PlayerScore"] != null)
			{
				string fbid = jsonData["PlayerScore"]["Fbid"];
				int score = jsonData["PlayerScore"]["Score"].AsInt;

				me.SetRankingScore(score);	// my data was outdated
				me.UpdateRankingData(me.portalId, score);
			}
			if (jsonData["NpcScores"] != null)
			{
				int npc1Score = jsonData["NpcScores"]["NpcScore_1"].AsInt;
				me.UpdateRankingData(NpcCollection.Npc1, npc1Score);
				int npc2Score = jsonData["NpcScores"]["NpcScore_2"].AsInt;
				me.UpdateRankingData(NpcCollection.Npc2, npc2Score);
				int npc3Score = jsonData["NpcScores"]["NpcScore_3"].AsInt;
				me.UpdateRankingData(NpcCollection.Npc3, npc3Score);
				int npc4Score = jsonData["NpcScores"]["NpcScore_4"].AsInt;
				me.UpdateRankingData(NpcCollection.Npc4, npc4Score);
				int npc5Score = jsonData["NpcScores"]["NpcScore_5"].AsInt;
				me.UpdateRankingData(NpcCollection.Npc5, npc5Score);
			}

			// Seeding each installed friend with 0 makes friends who have never scored still
			// appear.
			foreach (KeyValuePair<string, FBFriend> kvp in installedFriends) {
				me.UpdateRankingData(kvp.Key, 0);
			}
			if (jsonData["FriendScores"] != null)
			{
				JSONArray friendScores = jsonData["FriendScores"].AsArray;
				for (int a = 0, length = friendScores.Count; a < length; a++) {
					JSONNode friendScore = friendScores[a];
					
					string fbid = friendScore["Fbid"];
					int score = friendScore["Score"].AsInt;

					if (installedFriends.ContainsKey(fbid)) {
						me.UpdateRankingData(fbid, score);
					}
				}
			}

			if (jsonData["Rewards"] != null) {
				List<RankingRewardData> rankingRewardDatas = new List<RankingRewardData>();
				JSONArray jsonArray = jsonData["Rewards"].AsArray;
				for (int a = 0, length = jsonArray.Count; a < length; a++) {
					JSONNode rewardData = jsonArray[a];
					
					RankingRewardData rankingRewardData = new RankingRewardData(rewardData["Type"], rewardData["Amt"].AsInt);
					rankingRewardDatas.Add(rankingRewardData);
				}
				me.SetRankingRewardDatas(rankingRewardDatas);
			}

			if (jsonData["RankTimeLeft"] != null) {
				me.SetRankingTimeLeft(jsonData["RankTimeLeft"].AsInt);
			}
			if (jsonData["Place"] != null) {
				rankingPlace = jsonData["Place"].AsInt;
				
				// A Place of -1 opens nothing, and the win menu opens only while the ranking menu
				// is visible.
				if(MenuManager.Instance.rankingMenu.gameObject.activeSelf && rankingPlace > -1)
				{
					MenuManager.Instance.rankingWinMenu.ShowMenu(rankingPlace);
				}
			}

			// The received time is set to now, so the elapsed time is 0 and the local countdown
			// restarts from RankTimeLeft.
			me.SetRankingReceivedTime(GameUtil.CurrentTimestamp());
			int passedTime = GameUtil.CurrentTimestamp() - me.rankingReceivedTime;
			tempRankingTimeLeft = me.rankingTimeLeft - passedTime;

			bool isUpdate = false;
			// Fills missing names and pictures from the player's portal profile or from
			// installedFriends, skipping NPC ids. The ranking data is saved only if something
			// changed.
			foreach (KeyValuePair<string, RankingData> kvp in me.rankingDatas) {
				string fbId = kvp.Key;
				
				if (NpcCollection.npcConfigs.ContainsKey(fbId)) {
					// npc, do nothing
				} else if (fbId == me.rankingPortalId) {
					if (kvp.Value.name == null) {
						kvp.Value.name = me.portalName;
						isUpdate = true;
					}
					if (kvp.Value.pictureURL == null) {
						kvp.Value.pictureURL = me.portalPictureURL;
						isUpdate = true;
					}
				} else if (installedFriends.ContainsKey(fbId)) {
					if (kvp.Value.name == null) {
						kvp.Value.name = installedFriends[fbId].name;
						isUpdate = true;
					}
					if (kvp.Value.pictureURL == null) {
						kvp.Value.pictureURL = installedFriends[fbId].pictureURL;
						isUpdate = true;
					}
				}
			}

			if (isUpdate) {
				SaveManager.SetRankingDatas(localSaveId, me.rankingDatas);
			}

			me.SortRanking();

			int newPlayerRankingOrder= -1;
			int newPlayerRankingScore = -1;
			if( me.rankingDatas[me.rankingPortalId].score > 0 ) {
				newPlayerRankingScore = me.rankingDatas[me.rankingPortalId].score;
				for (int a = 0; a < me.rankingSorted.Count; a++)
				{
					if (me.rankingSorted[a] == me.rankingPortalId)
					{
						newPlayerRankingOrder = a;
						break;
					}
				}
			}

			// A drop is reported only when the score is unchanged and the index grew, meaning
			// others passed the player. For example: old index 1, new index 3, still 40 points.
			if(oldPlayerRankingScore > 0 && oldPlayerRankingScore == newPlayerRankingScore && newPlayerRankingOrder > oldPlayerRankingOrder)
			{
				isRankingDropped = true;
				GetOvertookByFriendId(oldRankingSorted,oldPlayerRankingOrder);
			}

			MenuManager.Instance.rankingMenu.Init();
			MenuManager.Instance.rankingPrizeMenu.Init(me.rankingRewardDatas);
		} else {
			MenuManager.Instance.errorMenu.ShowMenu(ErrorMsgType.ServerError, error);
		}
	}

	/// <summary>
	/// Walks the old order from the player's old index downward and picks the highest current score
	/// above the player's. For example, with old order me 40, B 30, C 20, where B now has 60 and C
	/// 45, B is chosen. With no match, overtookByFriendId is left unchanged.
	/// </summary>
	private void GetOvertookByFriendId(List<string> oldRankingSorted, int myOldRanking)
	{
		string tempId = null;
		int tempScore = -1;
		int oldRankingSortedCount = oldRankingSorted.Count;
		int myNewScore = me.rankingDatas[me.rankingPortalId].score;

		for (int i = myOldRanking; i <oldRankingSortedCount; i++)
		{
			string friendId = oldRankingSorted[i];
			int friendScore = me.rankingDatas[friendId].score;
			if (friendScore > myNewScore && friendScore > tempScore)
			{
				tempId = friendId;
				tempScore = friendScore;
			}
		}
		if(tempId != null && tempId != string.Empty)
		{
			overtookByFriendId = tempId;
			MenuManager.Instance.rankingNotificationMenu.SetPicture(overtookByFriendId);
		}
	}

	/// <summary>
	/// Takes the first entry below the player's new index with a strictly lower score, skipping
	/// ties. For example, new order me 50, D 50, E 30 gives E.
	/// </summary>
	private void getPlayerOvertakeFriendId(int myNewRanking)
	{
		string tempId = null;
		int tempScore = -1;
		int currentRankingSortedCount = me.rankingSorted.Count;
		int myNewScore = me.rankingDatas[me.rankingPortalId].score;
		
		for (int i = myNewRanking+1; i <currentRankingSortedCount; i++)
		{
			string friendId = me.rankingSorted[i];
			int friendScore = me.rankingDatas[friendId].score;
			if (myNewScore > friendScore)
			{
				tempId = friendId;
				tempScore = friendScore;
				break;
			}
		}
		if(tempId != null && tempId != string.Empty)
		{
			playerOvertakeFriendId = tempId;
			MenuManager.Instance.rankingNotificationMenu.SetPicture(playerOvertakeFriendId);
		}
	}
	
	private void InitRankingTimer()
	{
		// Ticks each second on the main thread regardless of Time.timeScale, but only while the
		// count is zero or more. Once it drops below zero, the label shows the ended text and
		// InitRanking refreshes once. Further ticks are filtered out until a response sets a new
		// time.
		Observable.Interval(TimeSpan.FromSeconds(1), Scheduler.MainThreadIgnoreTimeScale).Where(x => tempRankingTimeLeft >= 0).Subscribe(x =>
		                       {
			tempRankingTimeLeft--;
			
			if (tempRankingTimeLeft >= 0) {
				// The label is refreshed only while the ranking menu is open; the count decreases
				// either way.
				if(MenuManager.Instance.rankingMenu.gameObject.activeSelf) {
					MenuManager.Instance.rankingMenu.countdownLabel.text = string.Format(Language.Get("TIME_LEFT"), GameUtil.GetTimeLeft(tempRankingTimeLeft)); 	
				}
			} else {
				MenuManager.Instance.rankingMenu.countdownLabel.text = Language.Get("EVENT_ENDED");

				InitRanking(null, MenuManager.Instance.rankingMenu.DisplayRankingStatus);
			}
		});
	}

	private void InitPumpkinTimer() {
		// Same one-second countdown for the pumpkin event, with no label.
		Observable.Interval(TimeSpan.FromSeconds(1), Scheduler.MainThreadIgnoreTimeScale).Where(x => tempPumpkinTimeLeft >= 0).Subscribe(x =>
		                       {
			tempPumpkinTimeLeft--;
		});
	}

	private void InitCandyCaneTimer() {
		// The candy cane and Easter countdowns refresh their menu label while it is visible, and
		// show the ended text once the count goes below zero.
		Observable.Interval(TimeSpan.FromSeconds(1), Scheduler.MainThreadIgnoreTimeScale).Where(x => tempCandyCaneTimeLeft >= 0).Subscribe(x =>
		                                                                                                                                    {
			tempCandyCaneTimeLeft--;
			
			if (tempCandyCaneTimeLeft >= 0) {
				if(MenuManager.Instance.candyCaneEventMenu.gameObject.activeSelf) {
					MenuManager.Instance.candyCaneEventMenu.countdownLabel.text = string.Format(Language.Get("TIME_LEFT"), GameUtil.GetTimeLeft(tempCandyCaneTimeLeft)); 	
				}
			} else {
				MenuManager.Instance.candyCaneEventMenu.countdownLabel.text = Language.Get("EVENT_ENDED");
			}
		});
	}

	private void InitEasterTimer() {
		Observable.Interval(TimeSpan.FromSeconds(1), Scheduler.MainThreadIgnoreTimeScale).Where(x => tempEasterTimeLeft >= 0).Subscribe(x =>
		                                                                                                                                  {
			tempEasterTimeLeft--;
			
			if (tempEasterTimeLeft >= 0) {
				if(MenuManager.Instance.easterEventMenu.gameObject.activeSelf) {
					MenuManager.Instance.easterEventMenu.countdownLabel.text = string.Format(Language.Get("TIME_LEFT"), GameUtil.GetTimeLeft(tempEasterTimeLeft)); 	
				}
			} else {
				MenuManager.Instance.easterEventMenu.countdownLabel.text = Language.Get("EVENT_ENDED");
			}
		});
	}

	public void UpdateRankingScore(int newScore)
	{
		// Only a higher score counts, and only while a ranking round runs or the temporary ranking
		// id is in use. The score is stored and marked unsaved first; for a real ranking id it is
		// also sent through SaveRankingScore.
		if (newScore > me.rankingScore) {
			if (me.rankingPortalId == TEMP_RANKING_PORTAL_ID || tempRankingTimeLeft >= 0) {
			
				// specially for oldPlayerRankingOrder and oldPlayerRankingScore, because you need to retrieve the status of ranking before updating.
				int oldPlayerRankingOrder = -1;
				int oldPlayerRankingScore = -1;
				List<string> oldRankingSorted = null;
				oldPlayerRankingScore = me.rankingDatas[me.rankingPortalId].score;
				oldRankingSorted = me.rankingSorted;
				for (int a = 0; a < me.rankingSorted.Count; a++)
				{
					if (me.rankingSorted[a] == me.rankingPortalId)
					{
						oldPlayerRankingOrder = a;
						break;
					}
				}
				me.SetRankingScore(newScore);
				me.SetHasUnsavedRankingScore(true);

				if(me.rankingPortalId != TEMP_RANKING_PORTAL_ID)
				{
					SaveRankingScore(newScore);
				}
				me.UpdateRankingData(me.rankingPortalId, newScore);

				me.SortRanking();

				int newPlayerRankingOrder= -1;
				int newPlayerRankingScore = -1;

				if( me.rankingDatas[me.rankingPortalId].score > 0 ) {
					newPlayerRankingScore = me.rankingDatas[me.rankingPortalId].score;
					for (int a = 0; a < me.rankingSorted.Count; a++)
					{
						if (me.rankingSorted[a] == me.rankingPortalId)
						{
							newPlayerRankingOrder = a;
							break;
						}
					}
				}

				// A smaller index means the player moved up. If the player had no entry in
				// rankingSorted before, the old order stays -1 and this never fires.
				if (newPlayerRankingOrder < oldPlayerRankingOrder) 
				{
					isRankingIncreased = true;
					getPlayerOvertakeFriendId(newPlayerRankingOrder);
				}
				MenuManager.Instance.rankingMenu.Init();
			}
		}
	}
	
	// for saving score only
	public void SaveRankingScore(int newScore)
	{
		// savingRankingScore stays true while the post is out. The unsaved mark is cleared only
		// when the server accepts, so after a failure InitRanking sends the score again.
		savingRankingScore = true;
		me.SetHasUnsavedRankingScore(true);
		
		string hashCode = me.rankingPortalId + newScore + SCORE_HASH_SECRET;
		string hashedCode = GameUtil.md5Sum(hashCode);

		WWWForm wwwForm = new WWWForm();
		wwwForm.AddField("fbid", me.rankingPortalId);
		wwwForm.AddField("score", newScore);
		wwwForm.AddField("hash", hashedCode);
		
		NetworkManager.CallServerPost("scores/save", wwwForm, SaveRankingScoreCB, SaveRankingScoreError);
	}
	
	private void SaveRankingScoreCB(string res)
	{
		savingRankingScore = false;
		JSONNode jsonData = JSON.Parse(res);
		
		string error = NetworkManager.CheckError(jsonData);
		
		if (error == null) {
			me.SetHasUnsavedRankingScore(false);
		} else {
			MenuManager.Instance.errorMenu.ShowMenu(ErrorMsgType.ServerError, error);
		}
	}
	private void SaveRankingScoreError() {
		savingRankingScore = false;
		// no error necessry
	}

	private void OnGooglePlayConectionResultReceived(GooglePlayConnectionResult result) {
		// On the first successful connection, the achievements UI opens. Each Google achievement
		// that the player has recorded with a false flag is unlocked on Google Play. The blocker
		// is hidden for every result.
		if (result.IsSuccess && initialConnectToGooglePlay) {
			me.SetHasLoginToGoogle(true);
			Debug.Log("CONNECTION RESULT RECEIVED");
			GooglePlayManager.instance.ShowAchievementsUI();

			for (int a = 0, length = AchievementCollection.googleAchievements.Count; a < length; a++) {
				AchievementConfigId acId = AchievementCollection.googleAchievements[a];
				if (Instance.me.HasAchievement(acId) && !Instance.me.GetAchievement(acId)) {
					GooglePlayManager.instance.UnlockAchievementById(AchievementCollection.achievementConfigs[acId].achievementKey);	
				}
			}
			initialConnectToGooglePlay = false;
		}
		
		MenuManager.Instance.BlockerHideAll(false, true);
	}

	private void OnGooglePlayAchievementUpdated(GP_AchievementResult result)
	{
		string responseStr = result.response.ToString();
		string achKey = result.achievementId;
		
		// On STATUS_OK, only the first config with the returned key is marked true, followed by a
		// silent autosave.
		if (responseStr == "STATUS_OK") {
			for (int a = 0, length = AchievementCollection.googleAchievements.Count; a < length; a++) {
				AchievementConfigId acId = AchievementCollection.googleAchievements[a];
				if (AchievementCollection.achievementConfigs[acId].achievementKey == achKey) {
					me.SetAchievement(acId, true);
					
					// silently save to server
					Instance.SaveDataToServer(SaveDataType.USER, true);
					break;
				}
			}
		}
	}
	
	private void FBInit()
	{
		CancelInvoke("OnFBInitTimeout");
		// If the timeout already fired, isInitingFB is false and this late callback does nothing.
		// If the SDK reports an existing login, OnFBLoginSuccess runs straight away.
		if (isInitingFB) {
			isInitingFB = false;
			if (FB.IsLoggedIn) {	// if player was logged in and stays > 3 days then open app again, need to reactivate the access token
				OnFBLoginSuccess();
			}
		
			currentScene.OnSceneReady();
		}
	}

	private void OnFBInitTimeout()
	{
		// The scene continues without Facebook; a later FBInit is ignored.
		isInitingFB = false;

		currentScene.OnSceneReady();

		Debug.Log("init timeout");
	}
	
	public void LoginToFacebook(OnFacebookLoginSuccess OnFacebookLoginSuccessFunc)
	{
		// Login runs as up to three timed steps: FB.Init if needed, then FB.Login, then the
		// profile request, each with its own Invoke timeout.
		this.OnFacebookLoginSuccessFunc = OnFacebookLoginSuccessFunc;

		Resources.UnloadUnusedAssets();
		isInitingFB = true;
		if(FB.IsInitialized) {
			FBLoginInit();
		} else {
			Invoke("onFBLoginInitTimeout", FB_INIT_TIMEOUT_TIME);
			FB.Init(FBLoginInit);
		}
	}
	
	private void onFBLoginInitTimeout()
	{
		isInitingFB = false;

		MenuManager.Instance.BlockerHideAll(false, true);
		OnNoInternet();	// show no internet error
		Debug.Log("fb login init timeout");
	}
	
	private void FBLoginInit()
	{
		CancelInvoke("onFBLoginInitTimeout");
		if (isInitingFB) {
			isInitingFB = false;
			isLoggingInFB = true;
			Invoke("onFBLoginTimeout", FB_INIT_TIMEOUT_TIME);
			// Requests the email and friend-list permissions.
			FB.Login("email, user_friends", FBLoginCB);
		} 
	}

	public void FBLoginCB(FBResult result)
	{
		CancelInvoke("onFBLoginTimeout");
		if (isLoggingInFB)
		{
			isLoggingInFB = false;
			// Both an SDK error and a login that ends without a session hide the blocker and show
			// an error; only a real login moves on.
			if (result.Error != null)
			{
				MenuManager.Instance.BlockerHideAll(false, true);
				MenuManager.Instance.errorMenu.ShowMenu(ErrorMsgType.FacebookError, result.Error);
			} else {
				if (!FB.IsLoggedIn) {
					MenuManager.Instance.BlockerHideAll(false, true);
					MenuManager.Instance.errorMenu.ShowMenu(ErrorMsgType.ConnectionTimeout, null);
				} else {
					OnFBLoginSuccess();
				}
			}
		}
	}

	private void onFBLoginTimeout()
	{
		isLoggingInFB = false;
		
		MenuManager.Instance.BlockerHideAll(false, true);
		OnNoInternet();	// show no internet error
		Debug.Log("fb login timeout");
	}
	
	public void OnFBLoginSuccess()
	{
		// Profile and friend data is fetched only while isLoadedFBData is false.
		if(!isLoadedFBData) {
			RetrieveFBDataAndFriends();
		}
	}

	// request fb data
	public void RetrieveFBDataAndFriends()
	{
		isCallingFBApi = true;
		// Fetches the profile fields, friends with their installed flag, and up to 250 invitable
		// friends in one request, bounded by FB_API_TIMEOUT_TIME.
		Invoke("onFBApiTimeout", FB_API_TIMEOUT_TIME);
		FB.API("/me?fields=id,name,gender,email,picture,token_for_business," +
			"friends%7Binstalled,name,id,picture%7D," +
			"invitable_friends.limit%28250%29", Facebook.HttpMethod.GET, RetrieveFBDataAndFriendsCB);
		
	}

	private void onFBApiTimeout()
	{
		isCallingFBApi = false;

		// The error shows only when a login flow registered a success callback.
		if (OnFacebookLoginSuccessFunc != null) {
			MenuManager.Instance.BlockerHideAll(false, true);
			OnNoInternet();
		}
		Debug.Log("fb api timeout");		
	}

	public void RequestInterstitialAd() {
		// A loaded interstitial is kept. A missing one, or one not yet loaded, is destroyed and
		// replaced by a fresh request.
		bool needCreateAd = false;
		if (interstitial == null) {
			needCreateAd = true;
		} else if (interstitial != null && !interstitial.IsLoaded()) {
			interstitial.Destroy();
			interstitial = null;
			needCreateAd = true;
		}

		if (needCreateAd) {
			string adUnitId = string.Empty;
			adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
			interstitial = new InterstitialAd(adUnitId);
			AdRequest request = new AdRequest.Builder().Build();
			
			interstitial.LoadAd(request);
		}
	}

	public void ShowInterstitialAd() {
		// Shows nothing if no ad has finished loading.
		if (interstitial != null) {
			if (interstitial.IsLoaded()) {
				interstitial.Show();
			}
		}
	}

	public void RemoveInterstitialAd() {
		if (interstitial != null) {
			interstitial.Destroy();
		}
	}

	public void RequestAndShowBannerAd() {
		if (!isBannerAdLoaded) {
			// Create an empty ad request.
			AdRequest request = new AdRequest.Builder().Build();
			
			// Load the banner with the request.
			bannerView.LoadAd(request);
		} else {
			daysScene.CheckShowBannerAd();
		}
	}

	public void ShowBannerAd(bool isShow) {
		if (bannerView != null) {
			if (isShow) {
				bannerView.Show();
			} else {
				bannerView.Hide();
			}
		}
	}

	/// <summary>
	/// Runs from the banner's AdLoaded event, which Init subscribes.
	/// </summary>
	public void OnBannerLoaded(object sender, EventArgs args) {
		isBannerAdLoaded = true;
		if (currentScene.sceneName == "Days") {
			Instance.daysScene.CheckShowBannerAd();
		}
	}

	public void ShowVideoAdForEnergy()
	{
		// After the video, the reward menu offers one energy.
		VideoAdManager.Instance.PlayVideoAd(string.Empty, null, FinishShowVideoAdForEnergy);
	}

	private void FinishShowVideoAdForEnergy()
	{
		// just download and display the videoads
		MenuManager.Instance.videoRewardMenu.ShowMenu(VideoRewardType.OneEnergyPowerup, -1);
	}

	private void InitEnergyTimer()
	{
		Observable.Interval(TimeSpan.FromSeconds(1), Scheduler.MainThreadIgnoreTimeScale).Where(x => nextEnergyRegenTimestamp > 0).Subscribe(x =>
		{
			int currentTimestamp = GameUtil.CurrentTimestamp();
			// A positive timeLeft only updates the display; zero or less means one or more points
			// are due.
			int timeLeft = nextEnergyRegenTimestamp - currentTimestamp;
			if (timeLeft <= 0)
			{
				// For example, with the next point due at T and now at T+4000: timeLeft is −4000,
				// energyRegenMade is 4000/1800 = 2, and increaseAmt is 3, covering the points due
				// at T, T+1800 and T+3600.
				int energyRegenMade = (timeLeft * -1) / ENERGY_REGEN_SECONDS;
				int increaseAmt = energyRegenMade * 1 + 1;
				// Continuing the example with energy 1 of 5: 1 + 3 stays below 5, so the start
				// moves to T+3600, the next point is due at T+5400, and 1400 seconds remain. If
				// energy reaches capacity, the display gets -1 instead.
				if (me.energy + increaseAmt < me.energyCapacity)
				{
					int startTimestamp = nextEnergyRegenTimestamp + (energyRegenMade * ENERGY_REGEN_SECONDS);
					SaveManager.SetPlayerRegenStartedTimestamp(localSaveId, startTimestamp);
					nextEnergyRegenTimestamp = startTimestamp + ENERGY_REGEN_SECONDS;

					timeLeft = nextEnergyRegenTimestamp - currentTimestamp;
				}
				else
				{
					timeLeft = -1;
				}

				// Energy is capped at capacity, and each grant is followed by an autosave.
				int targetEnergy = me.energy + increaseAmt;
				if (targetEnergy > me.energyCapacity)
				{
					targetEnergy = me.energyCapacity;
				}
				me.SetEnergy(targetEnergy);
				SaveDataToServer(SaveDataType.USER, true);
			}
			// The display receives the seconds until the next point, or -1 when energy is full.
			if (UpdateEnergyTickDisplayFunc != null)
			{
				UpdateEnergyTickDisplayFunc(timeLeft);
			}
		});
	}

	public void StartEnergyRegenTimestamp(int startTimestamp)
	{
		// The start is persisted so that it can be restored later; the next point is due
		// ENERGY_REGEN_SECONDS after it.
		nextEnergyRegenTimestamp = startTimestamp + ENERGY_REGEN_SECONDS;
		SaveManager.SetPlayerRegenStartedTimestamp(localSaveId, startTimestamp);
		
		if (UpdateEnergyTickDisplayFunc != null)
		{
			int timeLeft = nextEnergyRegenTimestamp - GameUtil.CurrentTimestamp();
			UpdateEnergyTickDisplayFunc(timeLeft);
		}
	}
	
	public void StopEnergyRegenTimestamp()
	{
		nextEnergyRegenTimestamp = -1;
		SaveManager.SetPlayerRegenStartedTimestamp(localSaveId, -1);

		if (UpdateEnergyTickDisplayFunc != null)
		{
			UpdateEnergyTickDisplayFunc(-1);
		}
	}
	
	public void CancelAllLocalNotifications()
	{
		Debug.Log("cancel notification");
		AndroidNotificationManager.instance.CancelAllLocalNotifications();
	}

	public void ScheduleLocalNotifications()
	{
		// Existing notifications are cancelled first, so at most one is pending. With
		// notifications disabled, none is scheduled.
		CancelAllLocalNotifications();
		
		if (!Instance.me.enableNotifications) {
			Debug.Log("not enable, no need to notify");
			return;
		}

		int currentTimestamp = GameUtil.CurrentTimestamp();
		int timeLeft = Instance.nextEnergyRegenTimestamp - currentTimestamp; // from now to the first regeneration
		
		// Seconds until energy is full: the time to the next point plus one period for each
		// further missing point. For example, 600 seconds to the next point with energy 2 of 5
		// gives 600 + 2 × 1800 = 4200.
		timeLeft += (me.energyCapacity - me.energy - 1) * ENERGY_REGEN_SECONDS;

		// The HTML apostrophe entity in the message is replaced with a plain apostrophe.
		AndroidNotificationManager.instance.ScheduleLocalNotification(Language.Get("KONBINI_STORY"), Language.Get("ENERGY_REFILLED_NOTIFICATION").Replace("&#39;", "'"), timeLeft);
		Debug.Log("scheduling in " + timeLeft);
	}

	public void GoToScene(Scene scene)
	{
		// The first scene starts immediately. Later changes fade out the music and hand the target
		// scene to the loading menu.
		if (currentScene == null) {
			DoGoToScene(scene);
		} else {
			AudioManager.Instance.FadeOutBgm();
			MenuManager.Instance.loadingMenu.ShowMenu(scene);
		}
	}
	
	public void DoGoToScene(Scene scene)
	{
		// The old scene is ended and hidden, menus are closed, then the new scene is activated
		// before StartScene, so StartScene runs on an active object.
		if (currentScene != null)
		{
			currentScene.EndScene();
			currentScene.gameObject.SetActive(false);
			previousScene = currentScene;
		}
		
		MenuManager.Instance.CloseAllMenu();
		
		currentScene = scene;
		currentScene.gameObject.SetActive(true);
		currentScene.StartScene();
	}

	public void OnCalbeviaLogin()
	{
		// The reply arrives through Calbevia.Instance.OnRetrieveServerData.
		Calbevia.Instance.RetrieveServerData(null);
	}

	public void OnCalbeviaInitialRetrieveServerData()
	{
		// Ends the Calbevia start-up, routes later server data to OnCalbeviaRetrieveServerData,
		// and lets the current scene continue.
		isInitializingCalbevia = false;
		Calbevia.Instance.OnRetrieveServerData = OnCalbeviaRetrieveServerData;
		
		Debug.Log("KONBINI OnCalbeviaInitialRetrieveServerData called");
		currentScene.OnSceneReady();
	}

	public void OnCalbeviaRetrieveServerData()
	{
		// On the splash scene the panel is closed, with a success message only for a login made
		// this session; on other scenes it is opened.
		if(currentScene.sceneName == "Splash")
		{
			Calbevia.Instance.Close();
			if(Calbevia.Instance.isLoginThisSession)
			{
				Calbevia.Instance.pnlMessage.DisplayLoginSuccessMessage();
			}
		}
		else
		{
			Calbevia.Instance.Open();
		}
		// Stores the token, then records three achievements as unclaimed if absent, with an
		// autosave after each new one. The Google one is also unlocked when Google Play is
		// connected. The player login follows.
		me.SetSyderexAccessToken(Calbevia.Instance.token);

		if (!me.HasAchievement(AchievementConfigId.SignUpForKonbini)) {
			me.SetAchievement(AchievementConfigId.SignUpForKonbini, false);
			SaveDataToServer(SaveDataType.USER, true);
		}

		if (!me.HasAchievement(AchievementConfigId.OpenForBusiness)) {
			me.SetAchievement(AchievementConfigId.OpenForBusiness, false);
			SaveDataToServer(SaveDataType.USER, true);
		}

		if (!me.HasAchievement(AchievementConfigId.GoogleOpenForBusiness)) {
			me.SetAchievement(AchievementConfigId.GoogleOpenForBusiness, false);
			if (me.hasLoginToGoogle && GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
				AchievementConfig conf = AchievementCollection.achievementConfigs[AchievementConfigId.GoogleOpenForBusiness];
				
				GooglePlayManager.instance.UnlockAchievementById(conf.achievementKey);
			}
			SaveDataToServer(SaveDataType.USER, true);
		}
		
		DoLoginToKonbini();
	}

	private void OnCalbeviaClose() {
		MenuManager.Instance.OnHideMenu(null);
	}
	
	private void OnClaimCalbeviaAchievement(int rewardId)
	{
		// Matches the reward id to a Calbevia achievement config, marks it claimed, adds its
		// diamonds and autosaves. Only the first match counts; unknown ids change nothing.
		for (int a = 0, length = AchievementCollection.syderexAchievements.Count; a < length; a++) {
			AchievementConfigId acId = AchievementCollection.syderexAchievements[a];

			AchievementConfig conf = AchievementCollection.achievementConfigs[acId];
			if (conf.achievementId == rewardId) {
				me.SetAchievement(acId, true);

				if (conf.diamondAmount > 0) {
					me.SetDiamond(Instance.me.diamond + conf.diamondAmount);
				}

				SaveDataToServer(SaveDataType.USER, true);
				break;
			}
		}
	}

	private void OnCalbeviaPurchaseItem(int receiveAmt, string receiveUnit) {
		// Only "diamonds" grants anything. Resetting askedToOverwriteData lets a following save
		// conflict prompt again.
		switch (receiveUnit) {
		case "diamonds":	// add diamonds
			me.SetDiamond(me.diamond + receiveAmt);
			askedToOverwriteData = false;
			SaveDataToServer(SaveDataType.IRREPLACEABLE, true);
			break;
		}
	}

	private void OnCalbeviaClaimPromoCode(int receiveAmt, string receiveUnit) {
		switch (receiveUnit) {
		case "diamonds":	// add diamonds
			me.SetDiamond(me.diamond + receiveAmt);
			askedToOverwriteData = false;
			SaveDataToServer(SaveDataType.IRREPLACEABLE, true);
			break;
		}
	}

	public void DoLoginToKonbini()
	{
		// Sends player/login until one succeeds. No error handler is passed, so a failure only
		// leaves isKonbiniLoginSuccess false for the next call.
		if (!isKonbiniLoginSuccess) {
			Debug.Log("KONBINI DoLoginToKonbini called");
			WWWForm wwwForm = new WWWForm();
			wwwForm.AddField("link_platform", linkPlatform);
			wwwForm.AddField("link_id", linkId);
			wwwForm.AddField("token", me.syderexAccessToken);
			wwwForm.AddField("return_save_as_json", 1);

			NetworkManager.CallServerPost("player/login", wwwForm, OnKonbiniLogin, null);
		}
	}

	private void OnKonbiniLogin(object res)
	{
		JSONNode jsonData = JSON.Parse((string) res);
		
		string error = NetworkManager.CheckError(jsonData);
		// Responses carrying an error are ignored.
		if (error == null) {
			OnKonbiniLoginSuccess(jsonData["Data"]);
			
		} 
	}

	private void OnKonbiniLoginSuccess(JSONNode data)
	{
		Debug.Log("konbini login success");
		isKonbiniLoginSuccess = true;
		// SimpleJSON turns a JSON null into the text "null", so both checks are needed. When there
		// is no server save, the device save is uploaded to create one.
		if ((string) data != "null" && data != null) {
			// With no gender set on the device, the server save is written over the local save and
			// the player is reloaded. Audio, menus and locale are then refreshed before the data
			// is saved back.
			if (me.gender == NO_GENDER) {	// first load
				SaveManager.LoadDataFromJson(Instance.localSaveId, data);
				me.LoadLocalData();

				AudioManager.Instance.SetBgmVolume(me.musicVolume);
				AudioManager.Instance.SetSfxVolume(me.soundVolume);

				MenuManager.Instance.settingsMenu.Init();

				MenuManager.Instance.candyCaneEventMenu.Init();
				MenuManager.Instance.gachaMenu.Init();
				MenuManager.Instance.upgradeMenu.Init();
				MenuManager.Instance.rankingMenu.Init();
				MenuManager.Instance.rankingPrizeMenu.Init(me.rankingRewardDatas);

				UpdateLocale();
				SaveDataToServer(SaveDataType.IRREPLACEABLE, true);

				if (OnLoadServerDataFunc != null) {
					OnLoadServerDataFunc();
				}
			} else {
				// The server save is kept in tempServerData. If it is further ahead in unlocked
				// days, the conflict menu is shown once; otherwise the device save is uploaded.
				tempServerData = data;

				//Server data is higher stage then local save file
				if(getServerStageHigherThanDeviceStage(data))
				{
					if (!askedToOverwriteData) {
						askedToOverwriteData = true;
						MenuManager.Instance.saveDataMenu.ShowMenu(data);
					}
				} else {
					Debug.Log ("auto save to server");
					SaveDataToServer(SaveDataType.IRREPLACEABLE, true);
				}
			}
		} else {
			// create data on server
			SaveDataToServer(SaveDataType.USER, true);
		}

		// Runs after every successful login response, whichever branch was taken.
		if (OnKonbiniLoginSuccessCBFunc != null) {
			OnKonbiniLoginSuccessCBFunc();
		}
	}
	
	public bool IsTester()
	{
		// Always returns false.
		return false;
	}
	
	public void UpdateLocale()
	{
		// The splash and creation scenes may be null; the other scenes and both managers are used
		// without checks. Calbevia gets the language id for the player's locale.
		if (splashScene != null) {
			splashScene.UpdateLocale();
		}
		if (creationScene != null) {
			creationScene.UpdateLocale();
		}
		daysScene.UpdateLocale();
		match3Scene.UpdateLocale();
		
		MenuManager.Instance.UpdateLocale();
		TutorialManager.Instance.UpdateLocale();
		
		Calbevia.Instance.UpdateLocale(LocaleCollection.localeConfigs[Instance.me.localeConfigId].gnLanguageId);
	}
}
