/*
 * Keeps one save slot's player state in memory and mirrors it to SaveManager, keyed by
 * GameState.Instance.localSaveId. LoadLocalData must run before the getters are used. It fills the
 * fields and dictionaries through the Init methods, then runs passes that derive unlockedDay, the
 * tutorial stage, achievements, the remove-ads flag and gachas from what was loaded. Setters
 * update the field and write through to SaveManager. Several also refresh displays through
 * GameState callbacks, start or stop energy regeneration, reschedule local notifications, or
 * report achievements to Google Play and Calbevia.Instance. Collection setters rewrite the whole
 * dictionary to storage on each change, and some passes push a USER save to the server.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Linq;

[System.Serializable]
public class PlayerData
{
	/// <summary>
	/// LoadLocalData and the setters in this class do not touch the portal fields or businessToken.
	/// </summary>
	public string portal;
	public string portalId;
	public string portalName;
	public string portalGender;
	public string portalEmail;
	public string portalPictureURL;
	public string businessToken;

	/// <summary>
	/// Loaded once by InitServerSaveId; this class has no setter for it.
	/// </summary>
	public string serverSaveId;
	public string syderexAccessToken;
	public bool hasAskedToSeeCalbeviaReward;

	/// <summary>
	/// Mirrors SaveManager's flag for this slot; change it through SetHasDataToSave so storage and
	/// memory agree.
	/// </summary>
	public bool hasDataToSave;
	public bool hasLoginToGoogle;
	public bool hasMadePurchase;
	public bool hasOpenDiamondMenu;
	public bool hasOpenRankingMenu;
	public bool hasShownRemoveAdsMenu;
	public bool hasConvertPurchasedToRemoveAds;
	public bool hasRemovedAds;

	/// <summary>
	/// The -1 values mark fields not yet loaded, and LoadLocalData replaces them.
	/// SetEnableNotifications compares energy against -1 so it does not schedule notifications
	/// before energy is known.
	/// </summary>
	public int playerId = -1;
	public int gender = GameState.NO_GENDER;
	public int unlockedDay = -1;
	public int zeny = -1;
	public int diamond = -1;
	public int energy = -1;
	/// <summary>
	/// Overwritten from storage by InitEnergy; AddEnergyCapacity is the only method here that
	/// raises it.
	/// </summary>
	public int energyCapacity = GameState.DEFAULT_ENERGY_CAPACITY;
	/// <summary>
	/// Timestamp from GameUtil.CurrentTimestamp that offline regeneration is counted from; only
	/// InitEnergy reads and adjusts it.
	/// </summary>
	public int regenStartedTimestamp = -1;
	public int lastSaveTimestamp = -1;
	public int videoForEnergyTimestamp;
	public int videoForEnergyCount;

	/// <summary>
	/// Each dictionary is null until its Init method runs inside LoadLocalData, and most getters
	/// index them without a null check.
	/// </summary>
	public Dictionary<TileConfigId, int> tileLevels;
	public Dictionary<PowerupConfigId, int> powerups;
	public Dictionary<int, int> dayScores;
	/// <summary>
	/// LoadLocalData does not load messageDatas.
	/// </summary>
	public Dictionary<int, MessageData> messageDatas;
	public Dictionary<string, bool> invitedFriends;
	/// <summary>
	/// Maps a friend road block id to the friend ids appended by SetRoadBlockData, in call order.
	/// </summary>
	public Dictionary<int, List<string>> roadBlockDatas;
	/// <summary>
	/// A key being present means the achievement is unlocked; its value tells whether the reward
	/// has been collected.
	/// </summary>
	public Dictionary<AchievementConfigId, bool> achievements;
	public Dictionary<int, bool> playedLevels;
	/// <summary>
	/// Maps a friend id to the timestamp at which that friend's energy request cooldown ends.
	/// </summary>
	public Dictionary<string, int> energyRequests;
	/// <summary>
	/// Value 1 marks the equipped outfit and 0 an owned one. EquipOutfit clears the first entry it
	/// finds at 1 before setting the new one.
	/// </summary>
	public Dictionary<OutfitConfigId, int> playerOutfits;
	public Dictionary<GachaConfigId, PlayerGacha> playerGachas;
	public Dictionary<int, bool> playerThreeStarRewards;
	public Dictionary<int, bool> sentLevelAnalytics;
	/// <summary>
	/// Read by HasUnclaimedAndNotShownAchievements so that SyderexReward achievements already shown
	/// stop counting as new.
	/// </summary>
	public Dictionary<AchievementConfigId, bool> shownSyderexAchievements;

	public int travelToLevel;
	public int isAskRating;
	public int showRewardMsgForRating;
	/// <summary>
	/// UpdateTutorialStage moves this through 0, 8, 14, 19, 24 and finally -1.
	/// </summary>
	public int tutorialStage;

	public string rankingPortalId;
	public bool hasUnsavedRankingScore;
	public bool shownNewStageAnnouncement;
	public int rankingScore;
	public Dictionary<string, RankingData> rankingDatas;
	/// <summary>
	/// Holds ranking ids in descending score order after SortRanking. UpdateRankingData appends new
	/// ids at the end without re-sorting.
	/// </summary>
	public List<string> rankingSorted;
	public int rankingTimeLeft;
	public int rankingReceivedTime;
	public List<RankingRewardData> rankingRewardDatas;

	/// <summary>
	/// Compared against DateTime.Today to tell whether the first-login video gacha was already
	/// shown today.
	/// </summary>
	public DateTime firstLoginVideoGachaDate;

	public bool hasShownPumpkin2016;
	public int lastShownPumpkinTime;
	public int pumpkin2016Count;
	public Dictionary<int, bool> pumpkin2016Redeems;

	public bool hasShownCandyCane2016;
	public int lastShownCandyCaneTime;
	public int candyCane2016Count;
	public Dictionary<int, bool> candyCane2016Redeems;

	public bool hasShownEaster2017;
	public int lastShownEasterTime;
	public int easterEgg2017Count;
	public Dictionary<int, bool> easter2017Redeems;

	public LocaleConfigId localeConfigId;
	/// <summary>
	/// Clamped to 0..1 when loaded; the setters store the value as passed.
	/// </summary>
	public float soundVolume;
	public float musicVolume;
	public bool enableNotifications;

	public PlayerData()
	{
	}

	public void DebugData()
	{
	}

	/// <summary>
	/// Loads the slot in a fixed order, then runs derivation passes. Later steps read fields set by
	/// earlier ones, so reordering these calls changes the results.
	/// </summary>
	public void LoadLocalData()
	{
		InitHasDataToSave();
		InitServerSaveId();
		InitHasAskedToSeeCalbeviaReward();
		InitHasShownPumpkin2016();
		InitHasShownCandyCane2016();
		InitHasShownEaster2017();
		InitHasLoginToGoogle();
		// Must precede InitHasOpenDiamondMenu and UpdateRemoveAds, because both read
		// hasMadePurchase.
		InitHasMadePurchase();
		InitHasOpenDiamondMenu();
		InitHasOpenRankingMenu();
		InitSyderexAccessToken();
		// UpdateUnlockedDay below replaces this stored value with one recomputed from dayScores.
		InitUnlockedDay();
		// Gender must be loaded before InitUpdateRewards and UpdateOutfitToGacha, because both
		// branch on it.
		InitGender();
		InitZeny();
		InitDiamond();
		InitEnableNotifications();
		// InitEnergy calls SetEnergy, so loading alone may start the regen timer and schedule or
		// cancel notifications.
		InitEnergy();
		InitPowerups();
		InitTileLevels();
		InitDayScores();
		InitInvitedFriends();
		InitRoadBlockDatas();
		// The achievements dictionary must exist before the passes below call HasAchievement and
		// SetAchievement on it.
		InitAchievements();
		InitShownSyderexAchievements();
		InitPlayedLevels();
		InitTravelToLevel();
		InitIsAskRating();
		InitLocale();
		InitPlayerOutfits();
		// Gachas must be loaded before UpdateOutfitToGacha equips or hires into this dictionary.
		InitPlayerGachas();
		InitPlayerThreeStarRewards();
		InitTutorialStage();

		// rankingPortalId must be loaded before InitRankingDatas, which uses it as the player's
		// key when seeding a fresh ranking.
		InitRankingPortalId();
		InitHasUnsavedRankingScore();
		InitShownNewStageAnnouncement();
		InitRankingScore();
		InitRankingDatas();
		InitRankingTimeLeft();
		InitRankingReceivedTime();
		InitRankingRewardDatas();
		InitLastShownPumpkinTime();
		InitLastShownCandyCaneTime();
		InitLastShownEasterTime();

		InitEnergyRequests();

		InitSoundVolume();
		InitMusicVolume();

		InitHasShownRemoveAdsMenu();
		InitHasConvertPurchasedToRemoveAds();
		InitHasRemovedAds();

		InitFirstLoginVideoGachaDate();
		InitLastSaveTimestamp();

		InitVideoForEnergyTimestamp();
		InitVideoForEnergyCount();

		InitShowRewardMsgForRating();

		InitPumpkin2016Count();
		InitPumpkin2016Redeems();
		InitCandyCane2016Count();
		InitCandyCane2016Redeems();
		InitEasterEgg2017Count();
		InitEaster2017Redeems();

		// Derivation passes: each one persists what it changes, and several push a USER save to
		// the server.
		InitUpdateRewards();
		UpdateOutfitToGacha();

		// unlockedDay must be recomputed before UpdateTutorialStage, UpdateAchievements and
		// UpdateGoogleAchievements read it.
		UpdateUnlockedDay();
		UpdateTutorialStage();
		UpdateAchievements();

		UpdateRemoveAds();

        // On a save with no completed day, the new-stage announcement is marked as already shown.
        if (unlockedDay == 0)
        {
            SetShownNewStageAnnouncement(true);
        }

		UpdateGoogleAchievements();
	}

	private void InitServerSaveId()
	{
		serverSaveId = SaveManager.GetServerSaveId(GameState.Instance.localSaveId);
	}

	private void InitHasDataToSave()
	{
		hasDataToSave = SaveManager.GetHasDataToSave(GameState.Instance.localSaveId);
	}

	public void SetHasDataToSave(bool hasDataToSave)
	{
		SaveManager.SetHasDataToSave(GameState.Instance.localSaveId, hasDataToSave);
		this.hasDataToSave = hasDataToSave;
	}

	private void InitHasAskedToSeeCalbeviaReward()
	{
		hasAskedToSeeCalbeviaReward = SaveManager.GetHasAskedToSeeCalbeviaReward(GameState.Instance.localSaveId);
	}

	public void SetHasAskedToSeeCalbeviaReward(bool hasAskedToSeeCalbeviaReward)
	{
		SaveManager.SetHasAskedToSeeCalbeviaReward(GameState.Instance.localSaveId, hasAskedToSeeCalbeviaReward);
		this.hasAskedToSeeCalbeviaReward = hasAskedToSeeCalbeviaReward;
	}

	private void InitHasShownPumpkin2016()
	{
		hasShownPumpkin2016 = SaveManager.GetHasShownPumpkin2016(GameState.Instance.localSaveId);
	}

	public void SetHasShownPumpkin2016(bool hasShownPumpkin2016)
	{
		SaveManager.SetHasShownPumpkin2016(GameState.Instance.localSaveId, hasShownPumpkin2016);
		this.hasShownPumpkin2016 = hasShownPumpkin2016;
	}

	private void InitPumpkin2016Count()
	{
		pumpkin2016Count = SaveManager.GetPumpkin2016Count(GameState.Instance.localSaveId);
	}

	public void SetPumpkin2016Count(int pumpkin2016Count)
	{
		SaveManager.SetPumpkin2016Count(GameState.Instance.localSaveId, pumpkin2016Count);
		this.pumpkin2016Count = pumpkin2016Count;
	}

	private void InitHasShownCandyCane2016()
	{
		hasShownCandyCane2016 = SaveManager.GetHasShownCandyCane2016(GameState.Instance.localSaveId);
	}

	public void SetHasShownCandyCane2016(bool hasShownCandyCane2016)
	{
		SaveManager.SetHasShownCandyCane2016(GameState.Instance.localSaveId, hasShownCandyCane2016);
		this.hasShownCandyCane2016 = hasShownCandyCane2016;
	}

	private void InitHasShownEaster2017()
	{
		hasShownEaster2017 = SaveManager.GetHasShownEaster2017(GameState.Instance.localSaveId);
	}

	public void SetHasShownEaster2017(bool hasShownEaster2017)
	{
		SaveManager.SetHasShownEaster2017(GameState.Instance.localSaveId, hasShownEaster2017);
		this.hasShownEaster2017 = hasShownEaster2017;
	}

	private void InitCandyCane2016Count()
	{
		candyCane2016Count = SaveManager.GetCandyCane2016Count(GameState.Instance.localSaveId);
	}

	public void SetCandyCane2016Count(int candyCane2016Count)
	{
		SaveManager.SetCandyCane2016Count(GameState.Instance.localSaveId, candyCane2016Count);
		this.candyCane2016Count = candyCane2016Count;
	}

	private void InitEasterEgg2017Count()
	{
		easterEgg2017Count = SaveManager.GetEasterEgg2017Count(GameState.Instance.localSaveId);
	}

	public void SetEasterEgg2017Count(int easterEgg2017Count)
	{
		SaveManager.SetEasterEgg2017Count(GameState.Instance.localSaveId, easterEgg2017Count);
		this.easterEgg2017Count = easterEgg2017Count;
	}

	private void InitHasLoginToGoogle()
	{
		hasLoginToGoogle = SaveManager.GetHasLoginToGoogle(GameState.Instance.localSaveId);
	}

	public void SetHasLoginToGoogle(bool hasLoginToGoogle)
	{
		SaveManager.SetHasLoginToGoogle(GameState.Instance.localSaveId, hasLoginToGoogle);
		this.hasLoginToGoogle = hasLoginToGoogle;
	}

	private void InitHasMadePurchase()
	{
		hasMadePurchase = SaveManager.GetHasMadePurchase(GameState.Instance.localSaveId);
		// If storage says no purchase but Unibiller is initialised and IAPManager reports one, the
		// flag is raised to true and persisted. A stored true is never cleared here.
		if (!hasMadePurchase && Unibiller.Initialised && IAPManager.Instance.HasMadePurchase()) {
			SetHasMadePurchase(true);
		}
	}

	public void SetHasMadePurchase(bool hasMadePurchase)
	{
		SaveManager.SetHasMadePurchase(GameState.Instance.localSaveId, hasMadePurchase);
		this.hasMadePurchase = hasMadePurchase;
	}

	private void InitHasOpenDiamondMenu()
	{
		hasOpenDiamondMenu = SaveManager.GetHasOpenDiamondMenu(GameState.Instance.localSaveId);
		// A player who has purchased counts as having opened the diamond menu, which is why
		// InitHasMadePurchase has to run first.
		if (!hasOpenDiamondMenu && hasMadePurchase) {
			SetHasOpenDiamondMenu(true);
		}
	}

	public void SetHasOpenDiamondMenu(bool hasOpenDiamondMenu)
	{
		SaveManager.SetHasOpenDiamondMenu(GameState.Instance.localSaveId, hasOpenDiamondMenu);
		this.hasOpenDiamondMenu = hasOpenDiamondMenu;
	}

	private void InitHasShownRemoveAdsMenu()
	{
		hasShownRemoveAdsMenu = SaveManager.GetHasShownRemoveAdsMenu(GameState.Instance.localSaveId);
	}

	public void SetHasShownRemoveAdsMenu(bool hasShownRemoveAdsMenu)
	{
		SaveManager.SetHasShownRemoveAdsMenu(GameState.Instance.localSaveId, hasShownRemoveAdsMenu);
		this.hasShownRemoveAdsMenu = hasShownRemoveAdsMenu;
	}

	private void InitHasConvertPurchasedToRemoveAds()
	{
		hasConvertPurchasedToRemoveAds = SaveManager.GetHasConvertPurchasedToRemoveAds(GameState.Instance.localSaveId);
	}

	public void SetHasConvertPurchasedToRemoveAds(bool hasConvertPurchasedToRemoveAds)
	{
		SaveManager.SetHasConvertPurchasedToRemoveAds(GameState.Instance.localSaveId, hasConvertPurchasedToRemoveAds);
		this.hasConvertPurchasedToRemoveAds = hasConvertPurchasedToRemoveAds;
	}

	private void InitHasRemovedAds()
	{
		hasRemovedAds = SaveManager.GetHasRemovedAds(GameState.Instance.localSaveId);
	}

	public void SetHasRemovedAds(bool hasRemovedAds)
	{
		SaveManager.SetHasRemovedAds(GameState.Instance.localSaveId, hasRemovedAds);
		this.hasRemovedAds = hasRemovedAds;
	}

	private void InitHasOpenRankingMenu()
	{
		hasOpenRankingMenu = SaveManager.GetHasOpenRankingMenu(GameState.Instance.localSaveId);
	}

	public void SetHasOpenRankingMenu(bool hasOpenRankingMenu)
	{
		SaveManager.SetHasOpenRankingMenu(GameState.Instance.localSaveId, hasOpenRankingMenu);
		this.hasOpenRankingMenu = hasOpenRankingMenu;
	}

	private void InitSyderexAccessToken()
	{
		syderexAccessToken = SaveManager.GetSyderexAccessToken(GameState.Instance.localSaveId);
		// The token is pushed only when Calbevia.Instance exists; SetSyderexAccessToken, unlike
		// this, expects the instance to be non-null.
		if (Calbevia.Instance != null) {
			Calbevia.Instance.token = syderexAccessToken;
		}
	}

	public void SetSyderexAccessToken(string syderexAccessToken)
	{
		SaveManager.SetSyderexAccessToken(GameState.Instance.localSaveId, syderexAccessToken);
		this.syderexAccessToken = syderexAccessToken;
		Calbevia.Instance.token = syderexAccessToken;
	}

	private void InitGender()
	{
		gender = SaveManager.GetPlayerGender(GameState.Instance.localSaveId);
	}

	public void SetPlayerGender(int gender)
	{
		SaveManager.SetPlayerGender(GameState.Instance.localSaveId, gender);
		this.gender = gender;
	}

	private void InitUnlockedDay()
	{
		unlockedDay = SaveManager.GetPlayerUnlockedDay(GameState.Instance.localSaveId);
	}

	public void SetUnlockedDay(int newUnlockedDay)
	{
		SaveManager.SetUnlockedDay(GameState.Instance.localSaveId, newUnlockedDay);
		unlockedDay = newUnlockedDay;
	}

	private void InitZeny()
	{
		zeny = SaveManager.GetPlayerZeny(GameState.Instance.localSaveId);
	}

	/// <summary>
	/// Stores the new balance and refreshes the zeny display if a callback is registered. It then
	/// unlocks zeny-threshold achievements the balance has now reached. Example: an achievement
	/// with requireValue 1000 unlocks when zeny goes from 900 to 1200. Later calls skip it because
	/// HasAchievement is then true.
	/// </summary>
	public void SetZeny(int newZeny)
	{
		SaveManager.SetZeny(GameState.Instance.localSaveId, newZeny);
		zeny = newZeny;
		if (GameState.Instance.UpdateZenyAmountDisplayFunc != null) {
			GameState.Instance.UpdateZenyAmountDisplayFunc();
		}
		// update for achievements
		if (achievements != null) {
			int achievementCount = AchievementCollection.googleAchievements.Count;
			for (int i = 0; i < achievementCount; i++) {
				AchievementConfigId achievementConfigId = AchievementCollection.googleAchievements[i];
				AchievementConfig achievementConfig = AchievementCollection.achievementConfigs[achievementConfigId];
				if (achievementConfig.requireKey == AchievementRequireKey.ZENY &&
						zeny >= achievementConfig.requireValue &&
						!HasAchievement(achievementConfigId)) {
					// Recorded as unlocked but uncollected. It is reported to Google Play only
					// when the player has logged in and the connection is up; otherwise only the
					// local record is made.
					SetAchievement(achievementConfigId, false);
					if (hasLoginToGoogle && GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
						GooglePlayManager.instance.UnlockAchievementById(achievementConfig.achievementKey);
					}
				}
			}
			bool isSyderexAchievementUnlocked = false;
			achievementCount = AchievementCollection.syderexAchievements.Count;
			for (int i = 0; i < achievementCount; i++) {
				AchievementConfigId achievementConfigId = AchievementCollection.syderexAchievements[i];
				AchievementConfig achievementConfig = AchievementCollection.achievementConfigs[achievementConfigId];
				// Achievements in the syderex list also need CanClaimOnThisPlatform before they
				// unlock.
				if (AchievementCollection.CanClaimOnThisPlatform(achievementConfigId) &&
					achievementConfig.requireKey == AchievementRequireKey.ZENY &&
					zeny >= achievementConfig.requireValue &&
					!HasAchievement(achievementConfigId)) {
					SetAchievement(achievementConfigId, false);
					isSyderexAchievementUnlocked = true;
				}
			}
			// The Days scene is asked to check only when at least one achievement was unlocked in
			// this call and that scene is current.
			if (isSyderexAchievementUnlocked) {
				if (GameState.Instance.currentScene.sceneName == "Days") {
					GameState.Instance.daysScene.CheckSyderexAchievement();
				}
			}
		}
	}

	private void InitDiamond()
	{
		diamond = SaveManager.GetPlayerDiamond(GameState.Instance.localSaveId);
	}

	public void SetDiamond(int newDiamond)
	{
		SaveManager.SetDiamond(GameState.Instance.localSaveId, newDiamond);
		diamond = newDiamond;
		// The display refresh is skipped while Calbevia.Instance.isOpen, but the stored value
		// still changes.
		if (GameState.Instance.UpdateDiamondAmountDisplayFunc != null &&
				!Calbevia.Instance.isOpen) {
			GameState.Instance.UpdateDiamondAmountDisplayFunc();
		}
	}

	private void InitTileLevels()
	{
		tileLevels = SaveManager.GetPlayerTileLevels(GameState.Instance.localSaveId);
	}

	/// <summary>
	/// Returns -1 for a tile missing from tileLevels; UpdateTutorialStage relies on -1 meaning the
	/// tile is not owned.
	/// </summary>
	public int GetTileLevel(TileConfigId tileConfigId)
	{
		if (tileLevels.ContainsKey(tileConfigId)) {
			return tileLevels[tileConfigId];
		}

		return -1;
	}

	public void SetTileLevel(TileConfigId tileConfigId, int level)
	{
		if (tileLevels.ContainsKey(tileConfigId)) {
			tileLevels[tileConfigId] = level;
		}
		else {
			tileLevels.Add(tileConfigId, level);
		}

		// The whole dictionary is rewritten to storage on each change.
		SaveManager.SetPlayerTileLevels(GameState.Instance.localSaveId, tileLevels);
	}

	/// <summary>
	/// Loads powerups, then folds in counts kept under per-powerup ObscuredPrefs keys made of
	/// "PlayerPowerup" plus the id. Each count found is added to the stored count, and its key is
	/// deleted so it is redeemed once. Example: a stored 2 plus a key holding 3 gives 5. If any key
	/// was found, the merged dictionary is saved and a USER save is pushed.
	/// </summary>
	private void InitPowerups()
	{
		powerups = SaveManager.GetPlayerPowerups(GameState.Instance.localSaveId);
		bool isGiftRedeemed = false;
		foreach (KeyValuePair<PowerupConfigId, PowerupConfig> kv in PowerupCollection.powerupConfigs) {
			PowerupConfigId powerupConfigId = kv.Key;
			if (ObscuredPrefs.HasKey("PlayerPowerup" + powerupConfigId)) {
				int powerupCount = ObscuredPrefs.GetInt("PlayerPowerup" + powerupConfigId);
				if (powerups.ContainsKey(powerupConfigId)) {
					powerups[powerupConfigId] += powerupCount;
				}
				else {
					powerups.Add(powerupConfigId, powerupCount);
				}
				ObscuredPrefs.DeleteKey("PlayerPowerup" + powerupConfigId);
				isGiftRedeemed = true;
			}
		}
		if (isGiftRedeemed) {
			SaveManager.SetPlayerPowerups(GameState.Instance.localSaveId, powerups);
			GameState.Instance.SaveDataToServer(SaveDataType.USER,true);
		}
	}

	/// <summary>
	/// A powerup the player never had counts as 0, unlike GetTileLevel's -1.
	/// </summary>
	public int GetPowerup(PowerupConfigId powerupConfigId)
	{
		if (powerups.ContainsKey(powerupConfigId)) {
			return powerups[powerupConfigId];
		}

		return 0;
	}

	public void SetPowerup(PowerupConfigId powerupConfigId, int count)
	{
		if (!powerups.ContainsKey(powerupConfigId)) {
			powerups.Add(powerupConfigId, count);
		}
		else {
			powerups[powerupConfigId] = count;
		}

		SaveManager.SetPlayerPowerups(GameState.Instance.localSaveId, powerups);
	}

	private void InitDayScores()
	{
		dayScores = SaveManager.GetDayScores(GameState.Instance.localSaveId);
	}

	public int GetDayScore(int day)
	{
		if (dayScores.ContainsKey(day)) {
			return dayScores[day];
		}

		return 0;
	}

	/// <summary>
	/// Keeps the best score per day. The first score for a day is stored whatever its value; later
	/// ones replace it only if higher, and storage is written only when something changed. Example:
	/// 120 then 90 leaves 120, and a later 150 replaces it.
	/// </summary>
	public void SetDayScore(int day, int score)
	{
		if (!dayScores.ContainsKey(day)) {
			dayScores.Add(day, score);
			SaveManager.SetDayScores(GameState.Instance.localSaveId, dayScores);
		}
		else if (score > dayScores[day]) {
			dayScores[day] = score;
			SaveManager.SetDayScores(GameState.Instance.localSaveId, dayScores);
		}
	}

	/// <summary>
	/// Credits energy regenerated while the app was closed: one point per full ENERGY_REGEN_SECONDS
	/// since regenStartedTimestamp, using integer division. Example with a 300-second period:
	/// capacity 5, energy 2, start 1000, now 1700 gives 700/300 = 2 points. The result, 4, is still
	/// below 5, so the timer restarts at 1000 + 600 = 1600, keeping the 100 seconds already elapsed
	/// toward the next point.
	/// </summary>
	private void InitEnergy()
	{
		energyCapacity = SaveManager.GetPlayerEnergyCapacity(GameState.Instance.localSaveId);
		energy = SaveManager.GetPlayerEnergy(GameState.Instance.localSaveId);

		if (energy < energyCapacity) {
			int currentTimestamp = GameUtil.CurrentTimestamp();
			regenStartedTimestamp = SaveManager.GetPlayerRegenStartedTimestamp(GameState.Instance.localSaveId);
			// A missing, zero or future start time is reset to now, which yields no gain instead
			// of a negative one.
			if (regenStartedTimestamp <= 0 || (currentTimestamp - regenStartedTimestamp) < 0) {
				regenStartedTimestamp = currentTimestamp;
			}

			int deltaTime = currentTimestamp - regenStartedTimestamp;
			int additionalEnergyCount = deltaTime/GameState.ENERGY_REGEN_SECONDS;
			int gainedEnergy = additionalEnergyCount*1;

			// Regeneration keeps running only if the player would still be below capacity;
			// otherwise the timer stops.
			if (energy + gainedEnergy < energyCapacity) {
				int newTimestamp = regenStartedTimestamp + additionalEnergyCount*GameState.ENERGY_REGEN_SECONDS;
				GameState.Instance.StartEnergyRegenTimestamp(newTimestamp);
			}
			else {
				GameState.Instance.StopEnergyRegenTimestamp();
			}

			// Gains are capped at capacity; for example, energy 4 plus 3 gained with capacity 5
			// stores 5.
			int newEnergy = energy + gainedEnergy;
			if (newEnergy > energyCapacity) {
				newEnergy = energyCapacity;
			}

			SetEnergy(newEnergy);

			// The server push happens only once GameState is initialised.
			if (GameState.Instance.isInit) {
				GameState.Instance.SaveDataToServer(SaveDataType.USER,true);
			}
		}
		else {
			// Energy is already full, so no regeneration is pending and all local notifications
			// are cancelled.
			GameState.Instance.CancelAllLocalNotifications();
		}
	}

	/// <summary>
	/// Clamps at 0 but not at capacity, so values above energyCapacity are stored as given. At or
	/// above capacity, a running regen timer is stopped (nextEnergyRegenTimestamp of 0 or more) and
	/// notifications are cancelled. Below capacity, a timer starts from now if none is running, and
	/// notifications are rescheduled.
	/// </summary>
	public void SetEnergy(int newEnergy)
	{
		newEnergy = Mathf.Max(newEnergy, 0);
		SaveManager.SetPlayerEnergy(GameState.Instance.localSaveId, newEnergy);
		energy = newEnergy;
		if (GameState.Instance.UpdateEnergyAmountDisplayFunc != null) {
			GameState.Instance.UpdateEnergyAmountDisplayFunc();
		}
		if (energy >= energyCapacity) {
			if (GameState.Instance.nextEnergyRegenTimestamp >= 0) {
				GameState.Instance.StopEnergyRegenTimestamp();
			}
			GameState.Instance.CancelAllLocalNotifications();
		}
		else {
			if (GameState.Instance.nextEnergyRegenTimestamp < 0) {
				int currentTimestamp = GameUtil.CurrentTimestamp();
				GameState.Instance.StartEnergyRegenTimestamp(currentTimestamp);
			}
			GameState.Instance.ScheduleLocalNotifications();
		}
	}

	/// <summary>
	/// Raises capacity by one and persists it. If energy is now below the new capacity, an idle
	/// regen timer starts from now and notifications are rescheduled; a timer already running keeps
	/// its start time.
	/// </summary>
	public void AddEnergyCapacity()
	{
		energyCapacity += 1;
		SaveManager.SetPlayerEnergyCapacity(GameState.Instance.localSaveId, energyCapacity);

		if (GameState.Instance.UpdateEnergyAmountDisplayFunc != null) {
			GameState.Instance.UpdateEnergyAmountDisplayFunc();
		}

		if (energy < energyCapacity) {
			if (GameState.Instance.nextEnergyRegenTimestamp < 0) {
				int currentTimestamp = GameUtil.CurrentTimestamp();
				GameState.Instance.StartEnergyRegenTimestamp(currentTimestamp);
			}
			GameState.Instance.ScheduleLocalNotifications();
		}
	}

	private void InitInvitedFriends()
	{
		invitedFriends = SaveManager.GetInvitedFriends(GameState.Instance.localSaveId);
	}

	/// <summary>
	/// Repeated names are ignored. The diamond reward is given only while the invite count stays
	/// within INVITE_FRIEND_REWARD_LIMIT: with a limit of 10, the tenth distinct friend is rewarded
	/// and the eleventh is not.
	/// </summary>
	public void OnInvitedFriend(string name)
	{
		if (!invitedFriends.ContainsKey(name)) {
			invitedFriends.Add(name, true);
			SaveManager.SetInvitedFriends(GameState.Instance.localSaveId, invitedFriends);

			if (invitedFriends.Count <= GameState.INVITE_FRIEND_REWARD_LIMIT) {
				SetDiamond(diamond + GameState.INVITE_FRIEND_DIAMOND_REWARD);
			}
		}
	}

	public void InitEnergyRequests()
	{
		energyRequests = SaveManager.GetPlayerEnergyRequests(GameState.Instance.localSaveId);
	}

	/// <summary>
	/// Sets or resets the friend's cooldown to end REQUEST_ENERGY_COOLDOWN_SECONDS from now. A null
	/// dictionary makes this a no-op.
	/// </summary>
	public void OnEnergyRequest(string friendId)
	{
		if (energyRequests != null) {
			int endTimestamp = GameUtil.CurrentTimestamp() + GameState.REQUEST_ENERGY_COOLDOWN_SECONDS;
			if (!energyRequests.ContainsKey(friendId)) {
				energyRequests.Add(friendId, endTimestamp);
			}
			else {
				energyRequests[friendId] = endTimestamp;
			}
			SaveManager.SetPlayerEnergyRequests(GameState.Instance.localSaveId, energyRequests);
		}
	}

	/// <summary>
	/// Returns friends whose cooldown ends strictly after now. Expired entries stay in the
	/// dictionary but are left out.
	/// </summary>
	public string[] GetUnableRequestFriendArray()
	{
		List<string> friendIds = new List<string>();
		int currentTimestamp = GameUtil.CurrentTimestamp();
		foreach (KeyValuePair<string, int> kv in energyRequests) {
			if (kv.Value > currentTimestamp) {
				friendIds.Add(kv.Key);
			}
		}
		return friendIds.ToArray();
	}

	public void InitRoadBlockDatas()
	{
		roadBlockDatas = SaveManager.GetRoadBlockDatas(GameState.Instance.localSaveId);
	}

	/// <summary>
	/// Returns the stored list itself, so a caller's edits change the in-memory data without saving
	/// it; returns null when the id has no entry.
	/// </summary>
	public List<string> GetRoadBlockData(int friendRoadBlockId)
	{
		if (roadBlockDatas.ContainsKey(friendRoadBlockId)) {
			return roadBlockDatas[friendRoadBlockId];
		}
		return null;
	}

	/// <summary>
	/// Creates the list on first use and appends to it; the same friend id given twice is stored
	/// twice.
	/// </summary>
	public void SetRoadBlockData(int friendRoadBlockId, string friendId)
	{
		if (!roadBlockDatas.ContainsKey(friendRoadBlockId)) {
			roadBlockDatas.Add(friendRoadBlockId, new List<string>());
		}
		roadBlockDatas[friendRoadBlockId].Add(friendId);
		SaveManager.SetRoadBlockDatas(GameState.Instance.localSaveId, roadBlockDatas);
	}

	/// <summary>
	/// After loading, collects the achievementId of each unlocked, uncollected syderex achievement
	/// that can be claimed on this platform. The list, which may be empty, is passed to
	/// Calbevia.Instance.SetRedeemableReward if that instance exists.
	/// </summary>
	private void InitAchievements()
	{
		achievements = SaveManager.GetAchievements(GameState.Instance.localSaveId);
		List<int> claimableAchievementIds = new List<int>();
		int syderexAchievementCount = AchievementCollection.syderexAchievements.Count;
		for (int i = 0; i < syderexAchievementCount; i++) {
			AchievementConfigId achievementConfigId = AchievementCollection.syderexAchievements[i];
			if (HasAchievement(achievementConfigId) && !GetAchievement(achievementConfigId) &&
				AchievementCollection.CanClaimOnThisPlatform(achievementConfigId)) {
				claimableAchievementIds.Add(AchievementCollection.achievementConfigs[achievementConfigId].achievementId);
			}
		}
		if (Calbevia.Instance != null) {
			Calbevia.Instance.SetRedeemableReward(claimableAchievementIds);
		}
	}

	/// <summary>
	/// A new id is added with the given collected flag and, if it can be claimed on this platform,
	/// announced as a single redeemable reward. An existing id only has its collected flag
	/// overwritten. Storage is rewritten on each call.
	/// </summary>
	public void SetAchievement(AchievementConfigId achievementConfigId, bool collected)
	{
		if (!achievements.ContainsKey(achievementConfigId)) {
			achievements.Add(achievementConfigId, collected);
			if (AchievementCollection.CanClaimOnThisPlatform(achievementConfigId)) {
				List<int> claimableAchievementIds = new List<int>();
				claimableAchievementIds.Add(AchievementCollection.achievementConfigs[achievementConfigId].achievementId);
				if (Calbevia.Instance != null) {
					Calbevia.Instance.SetRedeemableReward(claimableAchievementIds);
				}
			}
		}
		else {
			achievements[achievementConfigId] = collected;
		}
		SaveManager.SetAchievements(GameState.Instance.localSaveId, achievements);
	}

	/// <summary>
	/// Tests only whether the achievement is unlocked; GetAchievement below tests unlocked and
	/// collected, returning false for a missing id.
	/// </summary>
	public bool HasAchievement(AchievementConfigId achievementConfigId)
	{
		return achievements.ContainsKey(achievementConfigId);
	}

	public bool GetAchievement(AchievementConfigId achievementConfigId)
	{
		return achievements.ContainsKey(achievementConfigId) && achievements[achievementConfigId];
	}

	/// <summary>
	/// Returns true at the first uncollected, platform-claimable achievement whose reward type is
	/// not SyderexReward. A SyderexReward achievement counts only while it is absent from
	/// shownSyderexAchievements; ones already shown are skipped.
	/// </summary>
	public bool HasUnclaimedAndNotShownAchievements()
	{
		foreach (KeyValuePair<AchievementConfigId, bool> kv in achievements) {
			if (!kv.Value && AchievementCollection.CanClaimOnThisPlatform(kv.Key)) {
				AchievementConfig achievementConfig = AchievementCollection.achievementConfigs[kv.Key];
				if (achievementConfig.achievementRewardType == AchievementRewardType.SyderexReward) {
					if (!shownSyderexAchievements.ContainsKey(kv.Key)) {
						return true;
					}
					else {
						continue;
					}
				}
				else {
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Unlocks, as uncollected, achievements in the Google list whose requirement is met but which
	/// are not yet recorded. STAGE and GACHA need the value strictly exceeded, while ZENY only
	/// needs it reached. With requireValue 3, unlockedDay 3 does not qualify but 4 does, while zeny
	/// 3 does. GACHA compares the number of distinct gachas owned. Unlike SetZeny, this pass does
	/// not report to Google Play.
	/// </summary>
	private void UpdateGoogleAchievements()
	{
		bool hasUpdated = false;
		int googleAchievementCount = AchievementCollection.googleAchievements.Count;
		for (int i = 0; i < googleAchievementCount; i++) {
			AchievementConfigId achievementConfigId = AchievementCollection.googleAchievements[i];
			if (!HasAchievement(achievementConfigId)) {
				int requireValue = AchievementCollection.achievementConfigs[achievementConfigId].requireValue;
				switch (AchievementCollection.achievementConfigs[achievementConfigId].requireKey) {
				case AchievementRequireKey.STAGE:
					if (unlockedDay > requireValue) {
						SetAchievement(achievementConfigId, false);
						hasUpdated = true;
					}
					break;
				case AchievementRequireKey.GACHA:
					if (GetGachaUnlockedCount() > requireValue) {
						SetAchievement(achievementConfigId, false);
						hasUpdated = true;
					}
					break;
				case AchievementRequireKey.ZENY:
					if (zeny >= requireValue) {
						SetAchievement(achievementConfigId, false);
						hasUpdated = true;
					}
					break;
				default:
					break;
				}
			}
		}

		// Storage is updated once after the loop, and the server too once GameState is
		// initialised.
		if (hasUpdated) {
			SaveManager.SetAchievements(GameState.Instance.localSaveId, achievements);
			if (GameState.Instance.isInit) {
				GameState.Instance.SaveDataToServer(SaveDataType.USER, true);
			}
		}
	}

	/// <summary>
	/// Same threshold rules as UpdateGoogleAchievements, applied to the syderex list and limited to
	/// achievements claimable on this platform. Each unlock goes through SetAchievement, so it is
	/// also announced as redeemable.
	/// </summary>
	private void UpdateAchievements()
	{
		bool hasUpdated = false;
		int syderexAchievementCount = AchievementCollection.syderexAchievements.Count;
		for (int i = 0; i < syderexAchievementCount; i++) {
			AchievementConfigId achievementConfigId = AchievementCollection.syderexAchievements[i];
			if (!HasAchievement(achievementConfigId) && AchievementCollection.CanClaimOnThisPlatform(achievementConfigId)) {
				int requireValue = AchievementCollection.achievementConfigs[achievementConfigId].requireValue;
				switch (AchievementCollection.achievementConfigs[achievementConfigId].requireKey) {
				case AchievementRequireKey.STAGE:
					if (unlockedDay > requireValue) {
						SetAchievement(achievementConfigId, false);
						hasUpdated = true;
					}
					break;
				case AchievementRequireKey.GACHA:
					if (GetGachaUnlockedCount() > requireValue) {
						SetAchievement(achievementConfigId, false);
						hasUpdated = true;
					}
					break;
				case AchievementRequireKey.ZENY:
					if (zeny >= requireValue) {
						SetAchievement(achievementConfigId, false);
						hasUpdated = true;
					}
					break;
				default:
					break;
				}
			}
		}

		if (hasUpdated) {
			SaveManager.SetAchievements(GameState.Instance.localSaveId, achievements);
			if (GameState.Instance.isInit) {
				GameState.Instance.SaveDataToServer(SaveDataType.USER, true);
			}
		}
	}

	/// <summary>
	/// One-time conversion guarded by hasConvertPurchasedToRemoveAds. A player who has purchased
	/// gets ads removed, and the guard is set either way so later loads skip this.
	/// </summary>
	public void UpdateRemoveAds()
	{
		if (!hasConvertPurchasedToRemoveAds) {
			if (hasMadePurchase) {
				SetHasRemovedAds(true);
			}
			SetHasConvertPurchasedToRemoveAds(true);
			if (GameState.Instance.isInit) {
				GameState.Instance.SaveDataToServer(SaveDataType.USER,true);
			}
		}
	}

	private void InitPumpkin2016Redeems()
	{
		pumpkin2016Redeems = SaveManager.GetPumpkin2016Redeems(GameState.Instance.localSaveId);
	}

	/// <summary>
	/// Marks a pumpkin reward id as redeemed. Ids are only ever added, and storage is written even
	/// when the id was already present.
	/// </summary>
	public void SetPumpkin2016Redeem(int pumpkin2016Redeem)
	{
		if (!pumpkin2016Redeems.ContainsKey(pumpkin2016Redeem)) {
			pumpkin2016Redeems.Add(pumpkin2016Redeem, true);
		}
		SaveManager.SetPumpkin2016Redeems(GameState.Instance.localSaveId, pumpkin2016Redeems);
	}

	private void InitCandyCane2016Redeems()
	{
		candyCane2016Redeems = SaveManager.GetCandyCane2016Redeems(GameState.Instance.localSaveId);
	}

	/// <summary>
	/// Same rule as the pumpkin redeem setter, for candy cane reward ids.
	/// </summary>
	public void SetCandyCane2016Redeem(int candyCane2016Redeem)
	{
		if (!candyCane2016Redeems.ContainsKey(candyCane2016Redeem)) {
			candyCane2016Redeems.Add(candyCane2016Redeem, true);
		}
		SaveManager.SetCandyCane2016Redeems(GameState.Instance.localSaveId, candyCane2016Redeems);
	}

	private void InitEaster2017Redeems()
	{
		easter2017Redeems = SaveManager.GetEaster2017Redeems(GameState.Instance.localSaveId);
	}

	/// <summary>
	/// Same rule again, for Easter reward ids.
	/// </summary>
	public void SetEaster2017Redeem(int easter2017Redeem)
	{
		if (!easter2017Redeems.ContainsKey(easter2017Redeem)) {
			easter2017Redeems.Add(easter2017Redeem, true);
		}
		SaveManager.SetEaster2017Redeems(GameState.Instance.localSaveId, easter2017Redeems);
	}

	/// <summary>
	/// A save with no gender set gets the Update219 achievement unlocked as uncollected, only once,
	/// followed by a server push. A save with a gender gets nothing here.
	/// </summary>
	public void InitUpdateRewards()
	{
		bool hasUpdated = false;
		if (gender != GameState.NO_GENDER) {
		}
		else if (!HasAchievement(AchievementConfigId.Update219)) {
			SetAchievement(AchievementConfigId.Update219, false);
			hasUpdated = true;
		}

		if (hasUpdated) {
			GameState.Instance.SaveDataToServer(SaveDataType.USER, true);
		}
	}

	/// <summary>
	/// Returns the first entry, in syderex list order, that is unlocked, uncollected, claimable on
	/// this platform and marked autoDisplay. Returns Empty when none qualifies.
	/// </summary>
	public AchievementConfigId GetUnclaimedSyderexAchievement()
	{
		int syderexAchievementCount = AchievementCollection.syderexAchievements.Count;
		AchievementConfigId unclaimedAchievementConfigId = AchievementConfigId.Empty;
		for (int i = 0; i < syderexAchievementCount; i++) {
			AchievementConfigId achievementConfigId = AchievementCollection.syderexAchievements[i];
			if (HasAchievement(achievementConfigId) && !GetAchievement(achievementConfigId) &&
				AchievementCollection.CanClaimOnThisPlatform(achievementConfigId) &&
				AchievementCollection.achievementConfigs[achievementConfigId].autoDisplay) {
				unclaimedAchievementConfigId = achievementConfigId;
				break;
			}
		}
		return unclaimedAchievementConfigId;
	}

	private void InitShownSyderexAchievements()
	{
		shownSyderexAchievements = SaveManager.GetShownSyderexAchievements(GameState.Instance.localSaveId);
	}

	/// <summary>
	/// Marking the same achievement twice leaves one true entry; storage is written each time.
	/// </summary>
	public void SetShownSyderexAchievement(AchievementConfigId achievementConfigId)
	{
		if (!shownSyderexAchievements.ContainsKey(achievementConfigId)) {
			shownSyderexAchievements.Add(achievementConfigId, true);
		}
		else {
			shownSyderexAchievements[achievementConfigId] = true;
		}
		SaveManager.SetShownSyderexAchievements(GameState.Instance.localSaveId, shownSyderexAchievements);
	}

	private void InitPlayedLevels()
	{
		playedLevels = SaveManager.GetPlayedLevels(GameState.Instance.localSaveId);
	}

	/// <summary>
	/// Storage is written only when the level is new.
	/// </summary>
	public void AddPlayedLevel(int levelId)
	{
		if (!playedLevels.ContainsKey(levelId)) {
			playedLevels.Add(levelId, true);
			SaveManager.SetPlayedLevels(GameState.Instance.localSaveId, playedLevels);
		}
	}

	public bool HasPlayedLevel(int levelId)
	{
		return playedLevels.ContainsKey(levelId);
	}

	public void InitTravelToLevel()
	{
		travelToLevel = SaveManager.GetPlayerTravelToLevel(GameState.Instance.localSaveId);
	}

	public void SetTravelToLevel(int travelToLevel)
	{
		this.travelToLevel = travelToLevel;
		SaveManager.SetTravelToLevel(GameState.Instance.localSaveId, travelToLevel);
	}

	public void InitIsAskRating()
	{
		isAskRating = SaveManager.GetIsAskRating(GameState.Instance.localSaveId);
	}

	public void SetIsAskRating(int isAskRating)
	{
		this.isAskRating = isAskRating;
		SaveManager.SetIsAskRating(GameState.Instance.localSaveId, isAskRating);
	}

	public void InitShowRewardMsgForRating()
	{
		showRewardMsgForRating = SaveManager.GetShowRewardMsgForRating(GameState.Instance.localSaveId);
	}

	public void SetShowRewardMsgForRating(int showRewardMsgForRating)
	{
		this.showRewardMsgForRating = showRewardMsgForRating;
		SaveManager.SetShowRewardMsgForRating(GameState.Instance.localSaveId, showRewardMsgForRating);
	}

	/// <summary>
	/// Switches the game language as soon as the locale loads. The stored id must be a key of
	/// LocaleCollection.localeConfigs, or the dictionary indexer throws KeyNotFoundException.
	/// </summary>
	public void InitLocale()
	{
		localeConfigId = SaveManager.GetPlayerLocale(GameState.Instance.localSaveId);
		Language.SwitchLanguage(LocaleCollection.localeConfigs[localeConfigId].gameLocaleId);
	}

	public void SetLocale(LocaleConfigId localeConfigId)
	{
		this.localeConfigId = localeConfigId;
		SaveManager.SetPlayerLocale(GameState.Instance.localSaveId, localeConfigId);
		Language.SwitchLanguage(LocaleCollection.localeConfigs[localeConfigId].gameLocaleId);
	}

	public void InitTutorialStage()
	{
		tutorialStage = SaveManager.GetTutorialStage(GameState.Instance.localSaveId);
	}

	public void SetTutorialStage(int tutorialStage)
	{
		this.tutorialStage = tutorialStage;
		SaveManager.SetTutorialStage(GameState.Instance.localSaveId, tutorialStage);
	}

	/// <summary>
	/// The checks run in order against the updated value, so one call can advance several stages.
	/// Example: stage 0, unlockedDay 5 and Coffee at level 1 goes to 8, 14, 19 and 24. It reaches
	/// -1 only if a SteamedBun tile level exists. Stage 14 also advances when Coffee is at any
	/// level other than 1, including -1 for not owned. One server save follows any change.
	/// </summary>
	public void UpdateTutorialStage()
	{
		bool shouldSaveData = false;
		if (tutorialStage == 0 && unlockedDay > 0) {
			SetTutorialStage(8);
			shouldSaveData = true;
		}
		if (tutorialStage == 8 && unlockedDay > 1) {
			SetTutorialStage(14);
			shouldSaveData = true;
		}
		if (tutorialStage == 14 &&
		    (GetTileLevel(TileConfigId.Coffee) != 1 || unlockedDay > 3)) {
			SetTutorialStage(19);
			shouldSaveData = true;
		}
		if (tutorialStage == 19 && unlockedDay > 4) {
			SetTutorialStage(24);
			shouldSaveData = true;
		}
		if (tutorialStage == 24 && GetTileLevel(TileConfigId.SteamedBun) != -1) {
			SetTutorialStage(-1);
			shouldSaveData = true;
		}

		if (shouldSaveData) {
			GameState.Instance.SaveDataToServer(SaveDataType.USER, true);
		}
	}

	public void InitRankingPortalId()
	{
		rankingPortalId = SaveManager.GetRankingPortalId(GameState.Instance.localSaveId);
	}

	public void SetRankingPortalId(string rankingPortalId)
	{
		this.rankingPortalId = rankingPortalId;
		SaveManager.SetRankingPortalId(GameState.Instance.localSaveId, rankingPortalId);
	}

	public void InitHasUnsavedRankingScore()
	{
		hasUnsavedRankingScore = SaveManager.GetHasUnsavedRankingScore(GameState.Instance.localSaveId);
	}

	public void SetHasUnsavedRankingScore(bool hasUnsavedRankingScore)
	{
		this.hasUnsavedRankingScore = hasUnsavedRankingScore;
		SaveManager.SetHasUnsavedRankingScore(GameState.Instance.localSaveId, hasUnsavedRankingScore);
	}

	public void InitShownNewStageAnnouncement()
	{
		shownNewStageAnnouncement = SaveManager.GetShownNewStageAnnouncement(GameState.Instance.localSaveId);
	}

	public void SetShownNewStageAnnouncement(bool shownNewStageAnnouncement)
	{
		this.shownNewStageAnnouncement = shownNewStageAnnouncement;
		SaveManager.SetShownNewStageAnnouncement(GameState.Instance.localSaveId, shownNewStageAnnouncement);
	}

	public void InitRankingScore()
	{
		rankingScore = SaveManager.GetRankingScore(GameState.Instance.localSaveId);
	}

	public void SetRankingScore(int rankingScore)
	{
		this.rankingScore = rankingScore;
		SaveManager.SetRankingScore(GameState.Instance.localSaveId, rankingScore);
	}

	/// <summary>
	/// With no stored ranking, seeds one entry per NPC at its initial score, plus the player under
	/// rankingPortalId at 0. This seed is not written to storage here. rankingSorted is then
	/// rebuilt from the keys and sorted.
	/// </summary>
	public void InitRankingDatas()
	{
		rankingDatas = SaveManager.GetRankingDatas(GameState.Instance.localSaveId);
		if (rankingDatas == null) {
			rankingDatas = new Dictionary<string, RankingData>();
			foreach (KeyValuePair<string, NpcConfig> kv in NpcCollection.npcConfigs) {
				RankingData rankingData = new RankingData(kv.Key, kv.Value.initialScore);
				rankingDatas.Add(rankingData.id, rankingData);
			}
			rankingDatas.Add(rankingPortalId, new RankingData(rankingPortalId, 0));
		}
		rankingSorted = new List<string>();
		foreach (KeyValuePair<string, RankingData> kv in rankingDatas) {
			rankingSorted.Add(kv.Key);
		}
		SortRanking();
	}

	/// <summary>
	/// Updates or adds a score and saves. A new id is appended to rankingSorted, but the order is
	/// refreshed only by SortRanking.
	/// </summary>
	public void UpdateRankingData(string fbid, int score)
	{
		if (rankingDatas.ContainsKey(fbid)) {
			rankingDatas[fbid].score = score;
		}
		else {
			rankingDatas.Add(fbid, new RankingData(fbid, score));
			rankingSorted.Add(fbid);
		}
		SaveManager.SetRankingDatas(GameState.Instance.localSaveId, rankingDatas);
	}

	/// <summary>
	/// Removes the id from both the dictionary and rankingSorted, where it is found by linear
	/// search, then saves. Ids that are not present are ignored.
	/// </summary>
	public void DeleteRankingData(string fbid)
	{
		if (rankingDatas.ContainsKey(fbid)) {
			rankingDatas.Remove(fbid);
			int index = -1;
			int length = rankingSorted.Count;
			for (int i = 0; i < length; i++) {
				if (rankingSorted[i] == fbid) {
					index = i;
					break;
				}
			}
			rankingSorted.RemoveAt(index);
			SaveManager.SetRankingDatas(GameState.Instance.localSaveId, rankingDatas);
		}
	}

	/// <summary>
	/// Sorts ids by score, highest first. OrderByDescending is stable, so equal scores keep their
	/// previous order. Each id in rankingSorted must exist in rankingDatas.
	/// </summary>
	public void SortRanking()
	{
		rankingSorted = rankingSorted.OrderByDescending(o => rankingDatas [o].score).ToList();
	}

	public void InitRankingTimeLeft()
	{
		rankingTimeLeft = SaveManager.GetRankingTimeLeft(GameState.Instance.localSaveId);
	}

	public void SetRankingTimeLeft(int rankingTimeLeft)
	{
		this.rankingTimeLeft = rankingTimeLeft;
		SaveManager.SetRankingTimeLeft(GameState.Instance.localSaveId, rankingTimeLeft);
	}

	public void InitLastShownPumpkinTime()
	{
		lastShownPumpkinTime = SaveManager.GetLastShownPumpkinTime(GameState.Instance.localSaveId);
	}

	public void SetLastShownPumpkinTime(int lastShownPumpkinTime)
	{
		this.lastShownPumpkinTime = lastShownPumpkinTime;
		SaveManager.SetLastShownPumpkinTime(GameState.Instance.localSaveId, lastShownPumpkinTime);
	}

	public void InitLastShownCandyCaneTime()
	{
		lastShownCandyCaneTime = SaveManager.GetLastShownCandyCaneTime(GameState.Instance.localSaveId);
	}

	public void SetLastShownCandyCaneTime(int lastShownCandyCaneTime)
	{
		this.lastShownCandyCaneTime = lastShownCandyCaneTime;
		SaveManager.SetLastShownCandyCaneTime(GameState.Instance.localSaveId, lastShownCandyCaneTime);
	}

	public void InitLastShownEasterTime()
	{
		lastShownEasterTime = SaveManager.GetLastShownEasterTime(GameState.Instance.localSaveId);
	}

	public void SetLastShownEasterTime(int lastShownEasterTime)
	{
		this.lastShownEasterTime = lastShownEasterTime;
		SaveManager.SetLastShownEasterTime(GameState.Instance.localSaveId, lastShownEasterTime);
	}

	public void InitRankingReceivedTime()
	{
		rankingReceivedTime = SaveManager.GetRankingReceivedTime(GameState.Instance.localSaveId);
	}

	public void SetRankingReceivedTime(int rankingReceivedTime)
	{
		this.rankingReceivedTime = rankingReceivedTime;
		SaveManager.SetRankingReceivedTime(GameState.Instance.localSaveId, rankingReceivedTime);
	}

	public void InitRankingRewardDatas()
	{
		rankingRewardDatas = SaveManager.GetRankingRewardDatas(GameState.Instance.localSaveId);
	}

	public void SetRankingRewardDatas(List<RankingRewardData> rankingRewardDatas)
	{
		this.rankingRewardDatas = rankingRewardDatas;
		SaveManager.SetRankingRewardDatas(GameState.Instance.localSaveId, rankingRewardDatas);
	}

	public void InitLastSaveTimestamp()
	{
		lastSaveTimestamp = SaveManager.GetPlayerLastSaveTimestamp(GameState.Instance.localSaveId);
	}

	/// <summary>
	/// Stamps the current time as the last save time and persists it.
	/// </summary>
	public void UpdateLastSaveTimestamp()
	{
		lastSaveTimestamp = GameUtil.CurrentTimestamp();
		SaveManager.SetPlayerLastSaveTimestamp(GameState.Instance.localSaveId, lastSaveTimestamp);
	}

	public void InitVideoForEnergyTimestamp()
	{
		videoForEnergyTimestamp = SaveManager.GetVideoForEnergyTimestamp(GameState.Instance.localSaveId);
	}

	/// <summary>
	/// Stamps the current time as the last video-for-energy time and persists it.
	/// </summary>
	public void UpdateVideoForEnergyTimestamp()
	{
		videoForEnergyTimestamp = GameUtil.CurrentTimestamp();
		SaveManager.SetVideoForEnergyTimestamp(GameState.Instance.localSaveId, videoForEnergyTimestamp);
	}

	public void InitVideoForEnergyCount()
	{
		videoForEnergyCount = SaveManager.GetVideoForEnergyCount(GameState.Instance.localSaveId);
	}

	public void SetVideoForEnergyCount(int videoForEnergyCount)
	{
		this.videoForEnergyCount = videoForEnergyCount;
		SaveManager.SetVideoForEnergyCount(GameState.Instance.localSaveId, videoForEnergyCount);
	}

	public void InitSoundVolume()
	{
		// Stored volumes outside 0..1 are clamped on load; for example, 1.4 loads as 1.
		soundVolume = Mathf.Clamp(SaveManager.GetSoundVolume(GameState.Instance.localSaveId), 0, 1f);
	}

	public void SetSoundVolume(float soundVolume)
	{
		this.soundVolume = soundVolume;
		SaveManager.SetSoundVolume(GameState.Instance.localSaveId, soundVolume);
	}

	public void InitMusicVolume()
	{
		musicVolume = Mathf.Clamp(SaveManager.GetMusicVolume(GameState.Instance.localSaveId), 0f, 1f);
	}

	public void SetMusicVolume(float musicVolume)
	{
		this.musicVolume = musicVolume;
		SaveManager.SetMusicVolume(GameState.Instance.localSaveId, musicVolume);
	}

	public void InitEnableNotifications()
	{
		enableNotifications = SaveManager.GetEnableNotifications(GameState.Instance.localSaveId);
	}

	/// <summary>
	/// Enabling reschedules notifications only when energy has been loaded (not -1) and is below
	/// capacity. Disabling cancels all of them.
	/// </summary>
	public void SetEnableNotifications(bool enableNotifications)
	{
		this.enableNotifications = enableNotifications;
		SaveManager.SetEnableNotifications(GameState.Instance.localSaveId, enableNotifications);
		if (enableNotifications) {
			if (energy != -1 && energy < energyCapacity) {
				GameState.Instance.ScheduleLocalNotifications();
			}
		}
		else {
			GameState.Instance.CancelAllLocalNotifications();
		}
	}

	public void InitPlayerOutfits()
	{
		playerOutfits = SaveManager.GetPlayerOutfits(GameState.Instance.localSaveId);
	}

	/// <summary>
	/// Adds the outfit as owned if it is missing, clears the first equipped entry found, then marks
	/// the target equipped and saves. Re-equipping the current outfit clears and sets the same key,
	/// so it stays equipped. This is a no-op while playerOutfits is null.
	/// </summary>
	public void EquipOutfit(OutfitConfigId outfitConfigId)
	{
		if (playerOutfits != null) {
			if (!playerOutfits.ContainsKey(outfitConfigId)) {
				playerOutfits.Add(outfitConfigId, 0);
			}
			OutfitConfigId equippedOutfitConfigId = OutfitConfigId.Empty;
			foreach (KeyValuePair<OutfitConfigId, int> kv in playerOutfits) {
				if (kv.Value == 1) {
					equippedOutfitConfigId = kv.Key;
					break;
				}
			}
			if (equippedOutfitConfigId != OutfitConfigId.Empty) {
				playerOutfits[equippedOutfitConfigId] = 0;
			}
			playerOutfits[outfitConfigId] = 1;
			SaveManager.SetPlayerOutfits(GameState.Instance.localSaveId, playerOutfits);
		}
	}

	/// <summary>
	/// Returns Empty when no outfit is marked 1.
	/// </summary>
	public OutfitConfigId GetCurrentOutfit()
	{
		foreach (KeyValuePair<OutfitConfigId, int> kv in playerOutfits) {
			if (kv.Value == 1) {
				return kv.Key;
			}
		}
		return OutfitConfigId.Empty;
	}

	public bool HasOutfit(OutfitConfigId outfitConfigId)
	{
		if (playerOutfits != null && playerOutfits.ContainsKey(outfitConfigId)) {
			return true;
		}
		else {
			return false;
		}
	}

	public bool EquippedOutfit(OutfitConfigId outfitConfigId)
	{
		if (playerOutfits != null && playerOutfits.ContainsKey(outfitConfigId) && playerOutfits[outfitConfigId] == 1) {
			return true;
		}
		else {
			return false;
		}
	}

	public void InitPlayerGachas()
	{
		playerGachas = SaveManager.GetPlayerGachas(GameState.Instance.localSaveId);
	}

	/// <summary>
	/// Same pattern as EquipOutfit, using PlayerGacha status. A missing gacha is created as
	/// Available and Unequipped, the first equipped one found is unequipped, then the target is
	/// equipped.
	/// </summary>
	public void EquipGacha(GachaConfigId gachaConfigId)
	{
		if (playerGachas != null) {
			if (!playerGachas.ContainsKey(gachaConfigId)) {
				playerGachas.Add(gachaConfigId, new PlayerGacha(GachaPurchaseStatus.Available, GachaEquippedStatus.Unequipped));
			}
			GachaConfigId equippedGachaConfigId = GachaConfigId.Empty;
			foreach (KeyValuePair<GachaConfigId, PlayerGacha> kv in playerGachas) {
				if (kv.Value.status == GachaEquippedStatus.Equipped) {
					equippedGachaConfigId = kv.Key;
					break;
				}
			}
			if (equippedGachaConfigId != GachaConfigId.Empty) {
				playerGachas[equippedGachaConfigId].Unequip();
			}
			playerGachas[gachaConfigId].Equip();
			SaveManager.SetPlayerGachas(GameState.Instance.localSaveId, playerGachas);
		}
	}

	/// <summary>
	/// Drops duplicates by resetting the count to 1; the gacha stays owned.
	/// </summary>
	public void SellExtraGachas(GachaConfigId gachaConfigId)
	{
		if (playerGachas != null) {
			if (playerGachas.ContainsKey(gachaConfigId)) {
				playerGachas[gachaConfigId].count = 1;
				SaveManager.SetPlayerGachas(GameState.Instance.localSaveId, playerGachas);
			}
		}
	}

	/// <summary>
	/// A new gacha is created with the PlayerGacha constructor's values; an owned one has its count
	/// raised by one.
	/// </summary>
	public void HireGacha(GachaConfigId gachaConfigId)
	{
		if (playerGachas != null) {
			if (!playerGachas.ContainsKey(gachaConfigId)) {
				playerGachas.Add(gachaConfigId, new PlayerGacha(GachaPurchaseStatus.Available, GachaEquippedStatus.Unequipped));
			}
			else {
				playerGachas[gachaConfigId].count = playerGachas[gachaConfigId].count+1;
			}
			SaveManager.SetPlayerGachas(GameState.Instance.localSaveId, playerGachas);
		}
	}

	public GachaConfigId GetCurrentGacha()
	{
		foreach (KeyValuePair<GachaConfigId, PlayerGacha> kv in playerGachas) {
			if (kv.Value.status == GachaEquippedStatus.Equipped) {
				return kv.Key;
			}
		}
		return GachaConfigId.Empty;
	}

	public int GetGachaCount(GachaConfigId gachaConfigId)
	{
		if (playerGachas != null && playerGachas.ContainsKey(gachaConfigId)) {
			return playerGachas[gachaConfigId].count;
		}
		else {
			return 0;
		}
	}

	public bool EquippedGacha(GachaConfigId gachaConfigId)
	{
		if (playerGachas != null && playerGachas.ContainsKey(gachaConfigId) && playerGachas [gachaConfigId].status == GachaEquippedStatus.Equipped) {
			return true;
		}
		else {
			return false;
		}
	}

	/// <summary>
	/// Counts distinct gachas, not copies, so two copies of one gacha count once.
	/// </summary>
	public int GetGachaUnlockedCount()
	{
		if (playerGachas != null) {
			return playerGachas.Count;
		}
		else {
			return 0;
		}
	}

	/// <summary>
	/// Converts outfits into gachas for a save that has no ObscuredPrefs entry under localSaveId
	/// plus KEY_PLAYER_GACHAS. A save with a gender but no outfits entry first equips CasualWear as
	/// a default. Each owned outfit then maps to a gacha chosen by whether gender is MALE or any
	/// other value. The equipped outfit's gacha is equipped and the rest are hired. A USER save is
	/// pushed afterwards.
	/// </summary>
	public void UpdateOutfitToGacha()
	{
		if (!ObscuredPrefs.HasKey(GameState.Instance.localSaveId + SaveManager.KEY_PLAYER_GACHAS)) {
			if (gender != GameState.NO_GENDER && !ObscuredPrefs.HasKey(GameState.Instance.localSaveId + SaveManager.KEY_PLAYER_OUTFITS)) {
				EquipOutfit(OutfitConfigId.CasualWear);
			}
			foreach (KeyValuePair<OutfitConfigId, int> kv in playerOutfits) {
				switch (kv.Key) {
					// For example, CasualWear becomes PartTimer on a male save and PartTimeGirl on
					// any other.
					case OutfitConfigId.CasualWear:
						if (gender == GameState.MALE) {
							if (EquippedOutfit(OutfitConfigId.CasualWear)) {
								EquipGacha(GachaConfigId.PartTimer);
							}
							else {
								HireGacha(GachaConfigId.PartTimer);
							}
						}
						else {
							if (EquippedOutfit(OutfitConfigId.CasualWear)) {
								EquipGacha(GachaConfigId.PartTimeGirl);
							}
							else {
								HireGacha(GachaConfigId.PartTimeGirl);
							}
						}
						break;
					case OutfitConfigId.BasicUniform:
						if (gender == GameState.MALE) {
							if (EquippedOutfit(OutfitConfigId.BasicUniform)) {
								EquipGacha(GachaConfigId.TempStaff);
							}
							else {
								HireGacha(GachaConfigId.TempStaff);
							}
						}
						else {
							if (EquippedOutfit(OutfitConfigId.BasicUniform)) {
								EquipGacha(GachaConfigId.TempFemaleStaff);
							}
							else {
								HireGacha(GachaConfigId.TempFemaleStaff);
							}
						}
						break;
					case OutfitConfigId.UniformWithApron:
						if (gender == GameState.MALE) {
							if (EquippedOutfit(OutfitConfigId.UniformWithApron)) {
								EquipGacha(GachaConfigId.FullTimeEmployeeM);
							}
							else {
								HireGacha(GachaConfigId.FullTimeEmployeeM);
							}
						}
						else {
							if (EquippedOutfit(OutfitConfigId.UniformWithApron)) {
								EquipGacha(GachaConfigId.FullTimeEmployeeF);
							}
							else {
								HireGacha(GachaConfigId.FullTimeEmployeeF);
							}
						}
						break;
					case OutfitConfigId.BeachParty:
						if (gender == GameState.MALE) {
							if (EquippedOutfit(OutfitConfigId.BeachParty)) {
								EquipGacha(GachaConfigId.BeachLover);
							}
							else {
								HireGacha(GachaConfigId.BeachLover);
							}
						}
						else {
							if (EquippedOutfit(OutfitConfigId.BeachParty)) {
								EquipGacha(GachaConfigId.BeachGirl);
							}
							else {
								HireGacha(GachaConfigId.BeachGirl);
							}
						}
						break;
					case OutfitConfigId.EdoStyle:
						if (gender == GameState.MALE) {
							if (EquippedOutfit(OutfitConfigId.EdoStyle)) {
								EquipGacha(GachaConfigId.PeriodDramaActor);
							}
							else {
								HireGacha(GachaConfigId.PeriodDramaActor);
							}
						}
						else {
							if (EquippedOutfit(OutfitConfigId.EdoStyle)) {
								EquipGacha(GachaConfigId.PeriodDramaActress);
							}
							else {
								HireGacha(GachaConfigId.PeriodDramaActress);
							}
						}
						break;
					case OutfitConfigId.WaiterUniform:
						if (gender == GameState.MALE) {
							if (EquippedOutfit(OutfitConfigId.WaiterUniform)) {
								EquipGacha(GachaConfigId.Waiter);
							}
							else {
								HireGacha(GachaConfigId.Waiter);
							}
						}
						else {
							if (EquippedOutfit(OutfitConfigId.WaiterUniform)) {
								EquipGacha(GachaConfigId.Waitress);
							}
							else {
								HireGacha(GachaConfigId.Waitress);
							}
						}
						break;
					case OutfitConfigId.Butler:
						if (gender == GameState.MALE) {
							if (EquippedOutfit(OutfitConfigId.Butler)) {
								EquipGacha(GachaConfigId.Butler);
							}
							else {
								HireGacha(GachaConfigId.Butler);
							}
						}
						else {
							if (EquippedOutfit(OutfitConfigId.Butler)) {
								EquipGacha(GachaConfigId.Maid);
							}
							else {
								HireGacha(GachaConfigId.Maid);
							}
						}
						break;
					case OutfitConfigId.Idol:
						if (gender == GameState.MALE) {
							if (EquippedOutfit(OutfitConfigId.Idol)) {
								EquipGacha(GachaConfigId.Rockstar);
							}
							else {
								HireGacha(GachaConfigId.Rockstar);
							}
						}
						else {
							if (EquippedOutfit(OutfitConfigId.Idol)) {
								EquipGacha(GachaConfigId.Idol);
							}
							else {
								HireGacha(GachaConfigId.Idol);
							}
						}
						break;
					// Duke maps to WeddingCake for both genders.
					case OutfitConfigId.Duke:
						if (gender == GameState.MALE) {
							if (EquippedOutfit(OutfitConfigId.Duke)) {
								EquipGacha(GachaConfigId.WeddingCake);
							}
							else {
								HireGacha(GachaConfigId.WeddingCake);
							}
						}
						else {
							if (EquippedOutfit(OutfitConfigId.Duke)) {
								EquipGacha(GachaConfigId.WeddingCake);
							}
							else {
								HireGacha(GachaConfigId.WeddingCake);
							}
						}
						break;
					// Ninja becomes Ninja on a male save and Android otherwise.
					case OutfitConfigId.Ninja:
						if (gender == GameState.MALE) {
							if (EquippedOutfit(OutfitConfigId.Ninja)) {
								EquipGacha(GachaConfigId.Ninja);
							}
							else {
								HireGacha(GachaConfigId.Ninja);
							}
						}
						else {
							if (EquippedOutfit(OutfitConfigId.Ninja)) {
								EquipGacha(GachaConfigId.Android);
							}
							else {
								HireGacha(GachaConfigId.Android);
							}
						}
						break;
				}
			}
			GameState.Instance.SaveDataToServer(SaveDataType.USER,true);
		}
	}

	/// <summary>
	/// Counts how many consecutive days from 0 have a score, ignoring keys of 100000 or more,
	/// capped at GameState.DAY_COUNT. Each pass scans dayScores for the current day and advances on
	/// a match. Example: keys 0, 1, 2 and 5 give 3, because day 3 is missing. An empty dictionary
	/// stops the loop after the first pass and gives 0.
	/// </summary>
	private void UpdateUnlockedDay()
	{
		int day = 0;
		int count = 0;
		for (int i = day; i < GameState.DAY_COUNT; i++) {
			foreach (KeyValuePair<int, int> kv in dayScores) {
				if (kv.Key < 100000 && kv.Key == day) {
					day++;
					break;
				}
			}
			if (count == dayScores.Count) {
				break;
			}
		}
		SetUnlockedDay(day);
	}

	public void InitPlayerThreeStarRewards()
	{
		playerThreeStarRewards = SaveManager.GetPlayerThreeStarRewards(GameState.Instance.localSaveId);
	}

	/// <summary>
	/// Marks a level's three-star reward as granted, saving even if it was already marked. This is
	/// a no-op while the dictionary is null.
	/// </summary>
	public void AddThreeStarReward(int levelId)
	{
		if (playerThreeStarRewards != null) {
			if (!playerThreeStarRewards.ContainsKey(levelId)) {
				playerThreeStarRewards.Add(levelId, true);
			}
			SaveManager.SetPlayerThreeStarRewards(GameState.Instance.localSaveId, playerThreeStarRewards);
		}
	}

	public bool HasThreeStarReward(int levelId)
	{
		if (playerThreeStarRewards != null && playerThreeStarRewards.ContainsKey(levelId)) {
			return true;
		}
		else {
			return false;
		}
	}

	public void InitFirstLoginVideoGachaDate()
	{
		firstLoginVideoGachaDate = SaveManager.GetFirstLoginVideoGachaDate(GameState.Instance.localSaveId);
	}

	/// <summary>
	/// True only when the stored value equals today's local date at midnight, which is the form
	/// SetFirstLoginVideoGachaShownToday stores.
	/// </summary>
	public bool GetFirstLoginVideoGachaShownToday()
	{
		if (DateTime.Today == firstLoginVideoGachaDate) {
			return true;
		}
		return false;
	}

	public void SetFirstLoginVideoGachaShownToday()
	{
		DateTime today = DateTime.Today;
		firstLoginVideoGachaDate = today;
		SaveManager.SetFirstLoginVideoGachaDate(GameState.Instance.localSaveId, today);
	}
}
