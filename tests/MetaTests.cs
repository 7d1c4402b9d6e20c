/*
 * Drives the game's start, profile, settings, sound, ranking, server replies, ads and prompts
 * through scripted input, then checks the saved data, labels, logs and menus. Made writes a player
 * straight into a fresh game, Returning restarts from that save and closes the greeting menus, and
 * SignedIn adds a sign-in through the friends button; most tests call one of these first. The rule
 * tests also feed hand-built server replies to the game's callbacks, as Ranking does, to fix how
 * those replies are read.
 */
using System.Linq;
using System.Text.Json.Nodes;
using SimpleJSON;
using UnityEngine;
using Xunit;

// The start, the player's profile and its save, settings, sound, ranking, server notices, ads and the
// rating prompts: jobs 1, 2, 26, 29-34, 36 and 37 of shared/JOBS.md, then the rules they rest on.
public class MetaTests
{
	/// <summary>
	/// Read on every use, since a restart replaces the objects behind GameState.Instance.
	/// </summary>
	static PlayerData Me { get { return GameState.Instance.me; } }
	static MenuManager Menus { get { return MenuManager.Instance; } }

	// A player who made her character and left the first stages behind (`unlocked` of them cleared).
	static void Made(int unlocked)
	{
		// A fresh game first, so nothing from an earlier test remains.
		Play.Fresh();
		Me.SetPlayerGender(GameState.FEMALE);
		Me.EquipGacha(GachaConfigId.PartTimeGirl);
		// Scores for stages 0 to unlocked-1 are what count as cleared; LocalSaveSurvivesARestart
		// reads 3 back as the unlocked day.
		for (int i = 0; i < unlocked; i++) Me.SetDayScore(i, 5000);
		Me.SetTutorialStage(-1);
		Me.SetAchievement(AchievementConfigId.Update219, true);
	}

	// The same player back on the map, with the menus that greet her closed.
	static string Returning(int unlocked = 1)
	{
		Made(unlocked);
		// The returned text is the restart log followed by what closing the menus printed.
		return Play.Restart() + Play.CloseMenus();
	}

	// Signed in with Facebook through the friends button (the stand-in's profile: 10001 with friends 10002, 10003).
	static string SignedIn()
	{
		string log = Returning();
		// The friends button signs in; the wait lets the profile and friends load before the menu
		// is closed.
		return log + Play.Do("click DaysScene.OnFriendsButtonClick", "wait 3", "click FriendsMenu.OnCloseClick", "wait 1");
	}

	static bool Showing(Menu menu) { return menu.gameObject.activeSelf; }

	// ---- the jobs, from the start ----

	[Fact]
	public void ReturningPlayerGoesFromSplashToTheMap()
	{
		// A character already exists, so after the splash the game goes straight to the map within
		// three seconds.
		Made(1);
		Example.Game.Launch();
		Assert.Same(GameState.Instance.splashScene, GameState.Instance.currentScene);
		Play.Do("wait 3");
		Assert.Same(GameState.Instance.daysScene, GameState.Instance.currentScene);
	}

	[Fact]
	public void CreatingTheCharacterSavesTheChosenGender()
	{
		Play.Fresh();
		// Choosing female asks for confirmation before anything is saved.
		Assert.Contains("Do you want to play as female?", Play.Do("click CreationScene.OnFemaleButtonClicked true", "show MenuManager/confirmMenu"));
		Play.Do("click ConfirmMenu.OnYesClick", "wait 3");
		Assert.Same(GameState.Instance.daysScene, GameState.Instance.currentScene);
		Assert.Equal(GameState.FEMALE, SaveManager.GetPlayerGender(""));
		// Confirming saves the gender and equips the female starting staff.
		Assert.Equal(GachaConfigId.PartTimeGirl, Me.GetCurrentGacha());
	}

	[Fact]
	public void FriendsRankingWithRivalsPrizesAndNotices()
	{
		SignedIn();
		// After signing in, the ranking shows an NPC in first place and the player and friend by
		// name; its prize menu lists 5000 coins.
		string ranking = Play.Do("click DaysScene.OnRankingButtonClick", "wait 1", "show MenuManager/rankingMenu");
		Assert.Equal("10001", Me.rankingPortalId);
		Assert.Contains("RankingPanel101/rankingLabel: \"1\"", ranking);
		Assert.Contains("RankingPanel10001/playerNameLabel: \"Alex Local\"", ranking);
		Assert.Contains("RankingPanel10002/playerNameLabel: \"Bea Local\"", ranking);
		Assert.Contains("x5,000", Play.Do("click RankingMenu.OnPrizeClick", "wait 1", "show MenuManager/rankingPrizeMenu"));
		// Two back presses close the prize menu, then the ranking.
		Play.Do("key escape", "wait 1", "key escape", "wait 1");

		// a stage won with 10000 points (Match3Scene's win hands its score to UpdateRankingScore)
		GameState.Instance.UpdateRankingScore(10000);
		Play.Do("wait 1");
		Assert.False(Me.hasUnsavedRankingScore);
		Assert.Equal(new[] { "101", "10001", "102" }, Me.rankingSorted.Take(3));
		// Back on the map, the game announces the friend the player overtook.
		GameState.Instance.GoToScene(GameState.Instance.daysScene);
		Assert.Contains("You overtook Marina", Play.Do("wait 3", "show MenuManager/rankingNotificationMenu"));
	}

	[Fact]
	public void AnnouncementsExitBannerAndVersionCheck()
	{
		Made(1);
		// A restart without closing menus, so the announcement is still up; the version check has
		// already finished.
		Play.Restart();
		Assert.Contains("announcementMenu/pageText: \"1/1\"", Play.Do("show MenuManager/announcementMenu"));
		Assert.Equal(GameState.RetrieveVersionEnum.Retrieved, GameState.Instance.retrieveVersionEnum);
		Assert.False(Showing(Menus.askUpdateMenu));
		Assert.Contains("OpenURL: https://syderex.example/news/1", Play.Do("click AnnouncementMenu.OnAnnouncementClick"));
		Play.CloseMenus();
		// With no menu left the back key asks to exit, and exit requests a quit.
		Play.Do("key escape", "wait 1");
		Assert.True(Showing(Menus.promoConfirmExitMenu));
		Assert.Contains("OpenURL: https://syderex.example/games", Play.Do("click PromoConfirmExitMenu.OnDownloadClick"));
		Play.Do("click PromoConfirmExitMenu.OnExitClick");
		Assert.True(Engine.QuitRequested);
	}

	[Fact]
	public void BannerAndInterstitialOnTheMapFromStageFive()
	{
		// Five stages cleared: the map shows the banner and loads the interstitial.
		string log = Returning(5);
		Assert.Contains("Ads: banner YOUR_BANNER_AD_UNIT_ID shown", log);
		Assert.Contains("Ads: interstitial YOUR_INTERSTITIAL_AD_UNIT_ID loaded", log);
		// the app loses the focus: the interstitial is dropped
		Engine.SendToAll("OnApplicationFocus", false);
		Assert.False(GameState.Instance.interstitial.IsLoaded());

		// The same player with ads removed gets no banner after the restart.
		Made(5);
		Me.SetHasRemovedAds(true);
		Assert.DoesNotContain("Ads: banner YOUR_BANNER_AD_UNIT_ID shown", Play.Restart());
	}

	[Fact]
	public void SettingsChangeVolumesNotificationsAndLanguage()
	{
		Returning();
		Play.Do("click DaysScene.OnSettingsButtonClick", "wait 1");
		// Slider and checkbox values are typed in, then Japanese chosen; the menu is shown again
		// so its retitled label lands in the log.
		string log = Play.Do("type musicSlider 0.3", "type soundSlider 0.2", "type notificationsCheckbox false",
			"click SettingsMenu.OnLanguageSelected JALocaleButton", "show MenuManager/settingsMenu", "click SettingsMenu.OnCloseClick", "wait 1");
		Assert.Equal(0.3f, AudioManager.Instance.bgmVolume);
		Assert.Equal(0.2f, AudioManager.Instance.sfxVolume);
		Assert.Equal(0.3f, SaveManager.GetMusicVolume(""));
		Assert.False(SaveManager.GetEnableNotifications(""));
		Assert.Equal(LocaleConfigId.Japanese, SaveManager.GetPlayerLocale(""));
		Assert.Contains("Calbevia: language JA", log);
		Assert.Contains("titleLabel: \"設定\"", log);
	}

	[Fact]
	public void PhoneInAnotherLanguageIsAskedForOneAtTheStart()
	{
		// German only while Fresh runs; the finally puts English back even if Fresh throws, so
		// later tests are not affected.
		Application.systemLanguage = SystemLanguage.German;
		try
		{
			Play.Fresh();
		}
		finally
		{
			Application.systemLanguage = SystemLanguage.English;
		}
		// A language the game does not offer holds the splash on the language menu; choosing
		// Spanish saves it and moves on to creation.
		Assert.True(Showing(Menus.languageMenu));
		Assert.Same(GameState.Instance.splashScene, GameState.Instance.currentScene);
		Play.Do("click LanguageMenu.OnLanguageSelected SpanishLanguageButton", "wait 3");
		Assert.Equal(LocaleConfigId.Spanish, SaveManager.GetPlayerLocale(""));
		Assert.Same(GameState.Instance.creationScene, GameState.Instance.currentScene);
	}

	[Fact]
	public void LocalSaveSurvivesARestart()
	{
		// Three stages, 42 diamonds and music at 0.4 are saved, then read back after the restart.
		Made(3);
		Me.SetDiamond(42);
		Me.SetMusicVolume(0.4f);
		Play.Restart();
		Assert.Same(GameState.Instance.daysScene, GameState.Instance.currentScene);
		Assert.Equal(GameState.FEMALE, Me.gender);
		Assert.Equal(3, Me.unlockedDay);
		Assert.Equal("42", GameState.Instance.daysScene.resourcePanel.diamondLabel.text);
		Assert.Equal(0.4f, Menus.settingsMenu.musicSlider.value);
	}

	[Fact]
	public void BackKeyClosesTheTopMenuElseAsksToExit()
	{
		Returning();
		Play.Do("click DaysScene.OnSettingsButtonClick", "wait 1");
		Assert.True(Showing(Menus.settingsMenu));
		// The first back press closes settings without the exit prompt; the second, with nothing
		// open, asks to exit.
		Play.Do("key escape", "wait 1");
		Assert.False(Showing(Menus.settingsMenu));
		Assert.False(Showing(Menus.promoConfirmExitMenu));
		Play.Do("key escape", "wait 1");
		Assert.True(Showing(Menus.promoConfirmExitMenu));

		// a menu with no Animator shows, and the back key closes it at once
		Play.Do("click PromoConfirmExitMenu.OnCancelClick", "wait 1");
		// A bare Menu with no Animator: it shows at once after Init, and one back press hides it
		// without a wait.
		Menu plain = new GameObject("PlainMenu").AddComponent<Menu>();
		plain.Init();
		plain.ShowMenu();
		Assert.True(Showing(plain));
		Play.Do("key escape");
		Assert.False(Showing(plain));
	}

	[Fact]
	public void RatingAndFeedbackPromptsGiveTheirRewards()
	{
		Returning();
		// the map asks a player back from a stage (the ask is set by a win from stage 4 on)
		Menus.askEnjoyingMenu.ShowMenu();
		// Yes opens the store page and gives 100 diamonds.
		string log = Play.Do("click AskEnjoyingMenu.OnYesButtonClicks", "wait 2");
		Assert.Contains("OpenURL: market://details?id=com.syderex.konbini", log);
		Assert.Equal(100, Me.diamond);
		Assert.Contains("Thank you for rating", Play.Do("show MenuManager/thanksMenu"));
		// back from the store page, the map thanks again until the thanks are closed
		Play.Restart();
		Assert.Contains("Thank you for rating", Play.Do("show MenuManager/thanksMenu"));

		Menus.askEnjoyingMenu.ShowMenu();
		// No leads to the feedback menu; feedback opens a mail and gives another 100, 200 in all.
		Play.Do("click AskEnjoyingMenu.OnNoButtonClick", "wait 1");
		log = Play.Do("click AskFeedbackMenu.OnFeedbackButtonClicks", "wait 2");
		Assert.Contains("OpenURL: mailto:support@syderex.com", log);
		Assert.Equal(200, Me.diamond);
		Assert.Contains("Thank you for your feedback", Play.Do("show MenuManager/thanksMenu"));
	}

	[Fact]
	public void MusicFadesInOnEachSceneAndEffectsPlay()
	{
		Play.Fresh();
		Play.Do("click CreationScene.OnFemaleButtonClicked true", "click ConfirmMenu.OnYesClick", "wait 8");
		// the map keeps the creation's track: it fades back in to the music setting x the map's 0.2
		AudioSource music = Object.FindObjectsOfType<AudioSource>().Single(a => a.loop);
		Assert.Equal("Sounds/levelselect_bgm", music.clip.name);
		// With the music setting at 0.7, the same as the effects volume checked below, the map
		// plays at 0.7 × 0.2 = 0.14, compared to three decimals.
		Assert.Equal(0.7f * 0.2f, music.volume, 3);
		Assert.Equal(0.7f, AudioManager.Instance.sfxVolume);
	}

	[Fact]
	public void PortalDemoLogsInAndShowsTheGames()
	{
		// The portal demo logs in and shows its games page; the Facebook login and the back key's
		// closing are both logged.
		Example.Game.LaunchPortalDemo();
		string log = Play.Do("wait 1");
		Assert.Contains("Calbevia: logged in", log);
		Assert.Contains("Calbevia: games page", log);
		Assert.Contains("login to Facebook", Play.Do("click Calbevia.LoginWithFacebook", "wait 1"));
		Assert.Contains("Calbevia: portal closed", Play.Do("key escape"));
	}

	// ---- the rules these jobs rest on ----

	static string Ranking(int me, int bea, int place)
	{
		// Builds a click on the ranking callback: the player 10001 with score me, five NPC scores
		// from 12000 down to 1000, friend 10002 with score bea, three prizes, an hour left and
		// last week's place.
		return "click GameState.InitRankingCB {\"PlayerScore\":{\"Fbid\":\"10001\",\"Score\":" + me + "},"
			+ "\"NpcScores\":{\"NpcScore_1\":12000,\"NpcScore_2\":9000,\"NpcScore_3\":6000,\"NpcScore_4\":3000,\"NpcScore_5\":1000},"
			+ "\"FriendScores\":[{\"Fbid\":\"10002\",\"Score\":" + bea + "}],"
			+ "\"Rewards\":[{\"Type\":\"diam\",\"Amt\":50},{\"Type\":\"diam\",\"Amt\":20},{\"Type\":\"coin\",\"Amt\":5000}],"
			+ "\"RankTimeLeft\":3600,\"Place\":" + place + "}";
	}

	[Fact]
	public void RankingOrderOvertakerAndLastWeeksPlace()
	{
		SignedIn();
		Play.Do(Ranking(5000, 4000, -1));
		// With 5000 and 4000: NPCs at 12000, 9000 and 6000 first, then the player and friend, then
		// the NPCs at 3000 and 1000; 10003, absent from the reply, comes last.
		Assert.Equal(new[] { "101", "102", "103", "10001", "10002", "104", "105", "10003" }, Me.rankingSorted);
		Assert.Equal(3600, GameState.Instance.tempRankingTimeLeft);

		// Bea passes the player, who keeps her score: she dropped, overtaken by Bea
		Play.Do(Ranking(5000, 5500, -1));
		Assert.True(GameState.Instance.isRankingDropped);
		Assert.Equal("10002", GameState.Instance.overtookByFriendId);
		Assert.Equal(new[] { "101", "102", "103", "10002", "10001" }, Me.rankingSorted.Take(5));

		// a place in last week's ranking shows the win menu on the map
		Play.Do(Ranking(0, 0, 0));
		GameState.Instance.GoToScene(GameState.Instance.daysScene);
		Assert.Contains("You took first place", Play.Do("wait 3", "show MenuManager/rankingWinMenu"));
	}

	[Fact]
	public void ServerRepliesWithErrorAndMsgAreErrors()
	{
		// A reply with Error yields its Msg; one without yields null.
		Assert.Equal("Invalid score hash", NetworkManager.CheckError(JSON.Parse("{\"Error\":1,\"Msg\":\"Invalid score hash\"}")));
		Assert.Null(NetworkManager.CheckError(JSON.Parse("{\"Saved\":1}")));
		Returning();
		// An error reply to the ranking callback shows its message in the error menu.
		Play.Do("click GameState.InitRankingCB {\"Error\":1,\"Msg\":\"Ranking_closed\"}");
		Assert.Contains("Ranking_closed", Play.Do("show MenuManager/errorMenu"));
	}

	[Fact]
	public void UpdatePromptOnlyForANewerVersionAndRequiredCannotBeClosed()
	{
		Returning();
		// 331 for both shows no prompt; an optional 332 prompts and back closes it; a required 332
		// prompts and back does not.
		Play.Do("click GameState.RetrieveVersionDataCB {\"Required\":331,\"Optional\":331}", "wait 1");
		Assert.False(Showing(Menus.askUpdateMenu));
		Play.Do("click GameState.RetrieveVersionDataCB {\"Required\":0,\"Optional\":332}", "wait 1");
		Assert.True(Showing(Menus.askUpdateMenu));
		Play.Do("key escape", "wait 1");
		Assert.False(Showing(Menus.askUpdateMenu));
		Play.Do("click GameState.RetrieveVersionDataCB {\"Required\":332,\"Optional\":0}", "wait 1");
		Assert.Contains("Please update", Play.Do("key escape", "wait 1", "show MenuManager/askUpdateMenu"));
	}

	[Fact]
	public void FailedVersionCheckIsRetriedWhenAMenuOpens()
	{
		Returning();
		string host = WWW.HostMap["gameserver.example"];
		// Without its host entry every request to the game server fails; the finally restores it
		// for later tests.
		WWW.HostMap.Remove("gameserver.example");
		try
		{
			GameState.Instance.RetrieveVersionData();
			// Twenty seconds of failures leave the state at None.
			Play.Do("wait 20");
			Assert.Equal(GameState.RetrieveVersionEnum.None, GameState.Instance.retrieveVersionEnum);
		}
		finally
		{
			WWW.HostMap["gameserver.example"] = host;
		}
		// Opening a menu retries the check, which now succeeds.
		Play.Do("click DaysScene.OnSettingsButtonClick", "wait 1");
		Assert.Equal(GameState.RetrieveVersionEnum.Retrieved, GameState.Instance.retrieveVersionEnum);
	}

	[Fact]
	public void SaveDataRoundTripsThroughTheServerFormat()
	{
		Made(4);
		Me.SetZeny(1234);
		Me.SetDiamond(56);
		Me.SetMusicVolume(0.25f);
		Me.SetLocale(LocaleConfigId.Spanish);
		Me.HireGacha(GachaConfigId.PartTimer);
		Me.EquipOutfit(OutfitConfigId.BeachParty);
		Me.SetEnergy(3);
		Play.Restart();
		// The restart saves these values, and the save is then turned into the server's JSON
		// format.
		string saved = SaveManager.ConvertDataToJson("");

		// a new device with 4 energy takes the save: energy keeps the smaller amount, the save's 3
		Play.Fresh();
		Me.SetEnergy(4);
		// A fresh device holding 4 energy loads that JSON, then the player data is read again from
		// the save.
		SaveManager.LoadDataFromJson("", JSON.Parse(saved));
		Me.LoadLocalData();
		JsonObject before = JsonNode.Parse(saved).AsObject(), after = JsonNode.Parse(SaveManager.ConvertDataToJson("")).AsObject();
		// Each top-level field is compared as key=value text, so a failure names the field; fields
		// found only after the load are not checked.
		foreach (var field in before) Assert.Equal(field.Key + "=" + field.Value?.ToJsonString(), field.Key + "=" + after[field.Key]?.ToJsonString());
		Assert.Equal(4, Me.unlockedDay);
		Assert.Equal(LocaleConfigId.Spanish, Me.localeConfigId);
		Assert.Equal(OutfitConfigId.BeachParty, Me.GetCurrentOutfit());

		// a slot that never stored energy keeps the save's 3
		SaveManager.LoadDataFromJson("new-slot", JSON.Parse(saved));
		Assert.Equal(3, SaveManager.GetPlayerEnergy("new-slot"));
	}
}
