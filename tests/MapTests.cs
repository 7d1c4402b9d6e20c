/*
 * Drives the game through scripted clicks, taps, drags and waits on the level-select map, then
 * checks the player data, labels and menus that result. Each test first builds a returning player
 * with Returning, which writes progress straight into the player data and restarts so the map is
 * built from that save. The static shortcuts read the live game singletons on every use, so they
 * stay valid across the restarts the tests make. Tests that reach the portal give themselves a
 * fresh account through an environment variable, which Dispose clears after each test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The days map and what it opens: jobs 3, 17-25, 27, 28 and 35 of shared/JOBS.md, then the rules they rest on.
public class MapTests : IDisposable
{
	/// <summary>
	/// Read on every use rather than cached, since a restart can replace the objects behind
	/// GameState.Instance.
	/// </summary>
	static PlayerData Me { get { return GameState.Instance.me; } }
	static DaysScene Days { get { return GameState.Instance.daysScene; } }
	static MenuManager Menus { get { return MenuManager.Instance; } }

	// A returning player who has played the stages before `day` (their road blocks open), on the map with
	// the menus the start shows closed by the back key.
	static string Returning(int day, int zeny = 0, int diamond = 0)
	{
		// A fresh game first, so nothing left by an earlier test leaks in; every later step writes
		// onto this new player.
		Play.Fresh();
		Me.SetPlayerGender(GameState.MALE);
		Me.EquipGacha(GachaConfigId.PartTimer);
		// Each stage before day gets a score and is marked played, so with day 12 stages 0 to 11
		// count as cleared and stage 12 is the one reached.
		for (int i = 0; i < day; i++)
		{
			Me.SetDayScore(i, 5000);
			Me.AddPlayedLevel(i);
			// Stages whose number ends in zero, except multiples of 100, carry a friend road
			// block, and three friend entries fill it; for day 12 the block at 10 is filled, while
			// stage 0 is skipped by the second test.
			if (i % 10 == 0 && i % 100 != 0) for (int k = 0; k < 3; k++) Me.SetRoadBlockData(i, GameState.FRIEND_ROAD_BLOCK_FAKE_DATA);
			// A stage that needs a food gets that food at level 1, which opens its tile road
			// block; a food already at level 1 or above is left alone.
			TileConfigId tile = DayCollection.dayConfigs[i].requiredTileConfigId;
			if (tile != TileConfigId.Empty && Me.GetTileLevel(tile) < 1) Me.SetTileLevel(tile, 1);
		}
		// Tutorial off and the update achievement set, so neither the tutorial nor that notice
		// interrupts the map.
		Me.SetTutorialStage(-1);
		Me.SetAchievement(AchievementConfigId.Update219, true);
		Me.SetZeny(zeny);
		Me.SetDiamond(diamond);
		// The restart loads the save just written; the returned text is the restart log followed
		// by whatever closing the greeting menus printed.
		return Play.Restart() + Play.CloseMenus();
	}

	/// <summary>
	/// Only the menu's own active flag is read, so a menu under an inactive parent still counts as
	/// shown.
	/// </summary>
	static bool Shown(Component menu) { return menu.gameObject.activeSelf; }

	// how a typed click names this one of the objects of its type
	static string Nth<T>(T item) where T : Component { return typeof(T).Name + "#" + (Array.IndexOf(UnityEngine.Object.FindObjectsOfType<T>(), item) + 1); }

	// a portal account of this test's own, so saves on the game server do not meet; the default again after the test
	static void Portal() { Environment.SetEnvironmentVariable("CALBEVIA_ACCOUNT", "player" + Guid.NewGuid().ToString("N")); }
	/// <summary>
	/// xUnit builds a new instance for each test and disposes it afterwards, so the account
	/// variable is cleared even after a failed test; tests that never called Portal clear it too,
	/// which changes nothing.
	/// </summary>
	public void Dispose() { Environment.SetEnvironmentVariable("CALBEVIA_ACCOUNT", null); }

	// ---- the jobs ----

	[Fact] // job 3
	public void MapDragsOpensAStageSheetAndALockedAreaShowsAnError()
	{
		// With stage 12 reached the town, area 0, is the map shown.
		Returning(12);
		Transform town = Days.draggablePanelTransforms[0];
		float top = town.position.y;
		// A drag from 900 to 300 on the screen must move the town panel more than 3 units down.
		Play.Do("drag 320 900 320 300", "wait 1");
		Assert.True(town.position.y < top - 3);

		// Two drags the other way bring stage 12's sprite back into reach; tapping it sets the
		// current day and opens the stage sheet.
		Play.Do("drag 320 300 320 900", "drag 320 300 320 900", "wait 1", "tap DaySprite12");
		Assert.True(Shown(Menus.dayMenu));
		Assert.Equal(12, GameState.Instance.currentDay);

		// Three drags reach the beach signboard, which stays locked with fewer than 100 stages
		// cleared; the town stays active since the area did not change.
		Play.Do("click DayMenu.OnCloseClick", "wait 1", "drag 320 900 320 300", "drag 320 900 320 300", "drag 320 900 320 300", "wait 1");
		Assert.Contains("Clear stage 100 to unlock the beach", Play.Do("tap Signboard1", "show MenuManager/errorMenu"));
		Assert.True(town.gameObject.activeSelf);
	}

	[Fact] // job 17
	public void AReplayCostsEnergyWhichCountsDownBackAndCanBeBought()
	{
		// 100 diamonds, spent later on the energy refill.
		Returning(12, 0, 100);
		// Replaying stage 11 takes one energy from full, 5 to 4, and schedules a notification for
		// its return.
		Assert.Contains("scheduling in", Play.Do("tap DaySprite11", "click DayMenu.OnStartClick"));
		Assert.Equal(4, Me.energy);

		// After a restart the bar still shows 4 of 5, with a countdown just started: 30:00 or a
		// few seconds under.
		Play.Restart();
		ResourcePanel bar = Days.resourcePanel;
		Assert.Equal("4/5", bar.energyLabel.text);
		Assert.True(bar.energyTickLabel.gameObject.activeSelf);
		Assert.Matches("^(30:00|29:[0-5][0-9])$", bar.energyTickLabel.text);

		// Buying energy for all 100 diamonds takes it from 4 to 9, over the cap of 5, so the
		// countdown hides and the pending notifications are cancelled.
		Assert.Contains("Notifications: all cancelled", Play.Do("click DaysScene.OnAddEnergyClick", "click PurchaseEnergyMenu.OnBuyClick", "click ConfirmMenu.OnYesClick", "wait 1"));
		Assert.Equal(0, Me.diamond);
		Assert.Equal("9/5", bar.energyLabel.text);
		Assert.False(bar.energyTickLabel.gameObject.activeSelf);
	}

	[Fact] // job 18
	public void ATileRoadBlockOpensOnceItsFoodIsUnlockedAndFoodsUpgradeWithCoins()
	{
		// 30000 coins and stages 0 to 8 cleared, so tile road block 9 stands before stage 9.
		Returning(9, 30000);
		Play.Do("tap TileRoadBlock9");
		Assert.True(Shown(Menus.upgradeMenu));
		// the rows from the top: Coffee, Onigiri, Cup Ramen, Juice, Sandwich, Steamed Bun, ...
		Play.Do("click UpgradePanel#6.OnUnlockButtonClick", "wait 1", "click ConfirmUpgradeMenu.OnUnlockClick", "wait 1");
		// Unlocking the sixth row, the steamed bun, costs 15000 of the 30000 coins and removes
		// road block 9.
		Assert.Equal(1, Me.GetTileLevel(TileConfigId.SteamedBun));
		Assert.Equal("15,000", Days.resourcePanel.zenyLabel.text);
		Assert.False(Days.tileRoadBlocks[9].gameObject.activeSelf);

		// Read from the config, so the check holds whatever the coffee upgrade costs.
		int cost = TileCollection.tileConfigs[TileConfigId.Coffee].upgradeCost;
		// Upgrading coffee from level 1 to 2 leaves 15000 minus that cost.
		Play.Do("click UpgradePanel#1.OnUpgradeButtonClick", "wait 1", "click ConfirmUpgradeMenu.OnUpgradeClick", "wait 1", "click UpgradeMenu.OnCloseClick", "wait 1");
		Assert.Equal(2, Me.GetTileLevel(TileConfigId.Coffee));
		Assert.Equal(15000 - cost, Me.zeny);

		// With the block gone, stage 9's sprite opens its sheet.
		Play.Do("tap DaySprite9");
		Assert.True(Shown(Menus.dayMenu));
	}

	[Fact] // job 19
	public void AFriendRoadBlockOpensFor50DiamondsOrOffersItsStage()
	{
		// 60 diamonds: enough for the 50-diamond unlock, with 10 left over.
		Returning(10, 0, 60);
		// Play on the unlock menu opens the sheet of the stage this block offers, as listed in
		// roadblockUnlockDays.
		Play.Do("tap FriendRoadBlock10", "click UnlockDayMenu.OnPlayClick", "wait 1");
		Assert.Equal(DayCollection.roadblockUnlockDays[10], GameState.Instance.currentDay);

		// Paying fills the block with three entries, hides it and leaves no menu open.
		Play.Do("click DayMenu.OnCloseClick", "wait 1", "click UnlockDayMenu.OnUnlockClick", "click ConfirmMenu.OnYesClick", "wait 2");
		Assert.Equal(10, Me.diamond);
		Assert.Equal(3, Me.GetRoadBlockData(10).Count);
		Assert.False(Days.friendRoadBlocks[10].gameObject.activeSelf);
		Assert.False(Menus.GetIsShowingMenu());

		Play.Do("tap DaySprite10");
		Assert.True(Shown(Menus.dayMenu));
	}

	[Fact] // job 20
	public void StaffAreHiredEquippedAndDuplicatesDismissedForCoins()
	{
		// 20000 coins cover two regular hires at 10000 each, one by the button and one through the
		// confirm menu.
		Returning(12, 20000);
		// Counts per staff before the hire; the one whose count grew names the hired staff, and
		// Single fails if none or more than one grew.
		var before = Me.playerGachas.ToDictionary(g => g.Key, g => g.Value.count);
		Play.Do("click DaysScene.OnOutfitButtonClick", "wait 1", "click GachaMenu.OnRegularHireClick", "wait 2");
		GachaConfigId hired = Me.playerGachas.Single(g => g.Value.count > before.GetValueOrDefault(g.Key)).Key;
		Assert.Equal(10000, Me.zeny);
		Assert.Equal(GachaCollection.gachaConfigs[hired].name, Menus.gachaResultMenu.gachaNameLabel.text);
		Assert.Equal("10,000", Menus.gachaMenu.zenyLabel.text);

		Play.Do("click GachaResultMenu.OnClaimClick", "wait 1");
		// The panel is clicked by its 1-based place among the panels of its type, found with Nth.
		Play.Do("click " + Nth(Menus.gachaMenu.gachaPanels[hired]) + ".OnGachaPanelClick", "click GachaMenu.OnEquipClick");
		Assert.Equal(hired, Me.GetCurrentGacha());
		// Equipping swaps the map avatar's sprite for the hired staff's sprite.
		Assert.Equal("Materials/gachas/" + GachaCollection.gachaConfigs[hired].spriteName, Days.avatar.GetComponent<SpriteRenderer>().sprite.name);

		// A second part-timer makes a duplicate; selling keeps one and pays 1000 coins times
		// rarity for each extra, so one extra of rarity 1 gives back 1000.
		Me.HireGacha(GachaConfigId.PartTimer);
		int extra = Me.GetGachaCount(GachaConfigId.PartTimer) - 1;
		Play.Do("click " + Nth(Menus.gachaMenu.gachaPanels[GachaConfigId.PartTimer]) + ".OnGachaPanelClick", "click GachaMenu.OnSellClick", "click ConfirmMenu.OnYesClick", "wait 1");
		Assert.Equal(1, Me.GetGachaCount(GachaConfigId.PartTimer));
		Assert.Equal(10000 + extra * 1000 * GachaCollection.gachaConfigs[GachaConfigId.PartTimer].rarity, Me.zeny);

		// a hire asked through the confirm menu is made by its yes
		int zeny = Me.zeny;
		// Shown directly, with -1 as its argument, the way a hire that needs confirming asks.
		Menus.confirmMenu.ShowMenu(ConfirmMenuType.ConfirmRegularHire, -1, true);
		Play.Do("click ConfirmMenu.OnYesClick", "wait 2");
		Assert.Equal(zeny - 10000, Me.zeny);
		Assert.True(Shown(Menus.gachaResultMenu));

		// the staff tutorial's hire cannot be shared; a later hire can
		Returning(4, 20000);
		Me.SetTutorialStage(19);
		Play.Restart();
		Play.Do("click DaysScene.OnOutfitButtonClick", "wait 1", "click GachaMenu.OnRegularHireClick", "wait 2");
		Assert.False(Menus.gachaResultMenu.shareButton.interactable);
		// Skipping the tutorial and hiring again makes sharing available.
		Play.Do("click TutorialManager.OnSkipClick", "click GachaResultMenu.OnClaimClick", "wait 1", "click GachaMenu.OnRegularHireClick", "wait 2");
		Assert.True(Menus.gachaResultMenu.shareButton.interactable);
	}

	[Fact] // job 21
	public void OutOfCoinsAVideoGivesAFreeHire()
	{
		// Exactly one hire's worth of coins.
		Returning(12, 10000);
		int staff = Me.playerGachas.Values.Sum(g => g.count);
		Play.Do("click DaysScene.OnOutfitButtonClick", "wait 1", "click GachaMenu.OnRegularHireClick", "wait 2");
		// Once that hire has spent every coin, the next one is offered through a video.
		Assert.Contains("Watch a video", Menus.confirmMenu.descriptionLabel.text);

		// The confirm's yes plays the video, which logs that it finished, and the reward menu
		// opens.
		Assert.Contains("video finished", Play.Do("click ConfirmMenu.OnYesClick", "wait 3"));
		Assert.True(Shown(Menus.videoRewardMenu));
		Play.Do("click VideoRewardMenu.OnClaimClick", "wait 2");
		Assert.True(Shown(Menus.gachaResultMenu));
		// Two more staff in all and no coins: one hire paid with the 10000 coins and one given by
		// the video.
		Assert.Equal(staff + 2, Me.playerGachas.Values.Sum(g => g.count));
		Assert.Equal(0, Me.zeny);
	}

	[Fact] // job 22
	public void TheShopRefusesPaymentAndSellsCoinsPowerupsAndNoAdsForDiamonds()
	{
		// 800 diamonds for the purchases below.
		Returning(12, 0, 800);
		// Buying a diamond pack with money fails and gives nothing, not even the thanks menu.
		Assert.Contains("failed", Play.Do("click DaysScene.OnAddDiamondClick", "click PurchaseDiamondMenu.OnBuyClick 0", "wait 1"));
		Assert.Equal(800, Me.diamond);
		Assert.False(Shown(Menus.thanksMenu));

		// The first coin pack costs 100 diamonds and gives 50000 coins.
		Play.Do("click PurchaseDiamondMenu.OnCloseClick", "click DaysScene.OnAddZenyClick", "click PurchaseZenyMenu.OnBuyClick 0", "click ConfirmMenu.OnYesClick", "wait 1");
		Assert.Equal(700, Me.diamond);
		Assert.Equal("50,000", Days.resourcePanel.zenyLabel.text);

		// The second powerup on stage 12's sheet costs 100 more diamonds, shown as 600.
		Play.Do("click PurchaseZenyMenu.OnCloseClick", "wait 1", "tap DaySprite12", "click PowerupItem#2.OnPowerupClick");
		Assert.Equal(1, Me.GetPowerup(PowerupConfigId.ThreePowerup));
		Assert.Equal("600", Days.resourcePanel.diamondLabel.text);

		Play.Do("click DayMenu.OnCloseClick", "wait 1");
		Assert.Equal(700, Me.diamond);	// a powerup bought on the sheet is given back when the sheet closes

		// Removing ads costs 500 of the 700 diamonds and shows the thanks menu.
		Play.Do("click DaysScene.OnAddDiamondClick", "click PurchaseDiamondMenu.OnRemoveAdsClick", "click RemoveAdsMenu.OnRemoveAdsClick", "wait 1");
		Assert.True(Me.hasRemovedAds);
		Assert.Equal(200, Me.diamond);
		Assert.True(Shown(Menus.thanksMenu));
	}

	[Fact] // job 23
	public void AStageRewardIsCollectedThenTheRoadBlockAndGooglePlayAchievementsShow()
	{
		// Stages 0 to 9 cleared, so stage 10's completion reward is due.
		Returning(10);
		// The achievement is cleared so the reward menu shows again after the restart.
		Me.SetAchievement(AchievementConfigId.CompletedDay10, false);
		Play.Restart();
		Assert.Contains("Stage 10 completed", Play.Do("show MenuManager/dayCompletedRewardMenu"));

		// Closing the reward pays 50 diamonds, marks the achievement and then offers the road
		// block at stage 10.
		Play.Do("click DayCompletedRewardMenu.CloseMenu", "wait 1");
		Assert.Equal(50, Me.diamond);
		Assert.True(Me.GetAchievement(AchievementConfigId.CompletedDay10));
		Assert.True(Shown(Menus.unlockDayMenu));

		// The platform achievements button reports the stage 10 achievement as well.
		Assert.Contains("achievements shown", Play.Do("click DaysScene.OnGoogleButtonClick", "wait 1"));
		Assert.True(Me.GetAchievement(AchievementConfigId.GoogleCompleteStage10));

		// a portal reward already shown does not hide one not shown yet
		Me.SetAchievement(AchievementConfigId.OpenForBusiness, false);
		// OpenForBusiness is unclaimed but already shown, so alone it does not count;
		// MarketLeader, unclaimed and never shown, does.
		Me.SetShownSyderexAchievement(AchievementConfigId.OpenForBusiness);
		Assert.False(Me.HasUnclaimedAndNotShownAchievements());
		Me.SetAchievement(AchievementConfigId.MarketLeader, false);
		Assert.True(Me.HasUnclaimedAndNotShownAchievements());
	}

	[Fact] // job 24
	public void FacebookFriendsAreListedAndAnInviteGivesFiveDiamonds()
	{
		Returning(12);
		// Once loaded, the friends menu lists a friend by name, and the player's portal name is
		// taken from the signed-in profile.
		Assert.Contains("Dee Local", Play.Do("click DaysScene.OnFriendsButtonClick", "wait 2", "show MenuManager/friendsMenu"));
		Assert.Equal("Alex Local", Me.portalName);

		// One invite gives five diamonds and counts as one of a hundred invites.
		Play.Do("click FriendPanel.OnInviteButtonClick", "wait 1");
		Assert.Equal("5", Days.resourcePanel.diamondLabel.text);
		Assert.Equal("(1/100)", Menus.purchaseDiamondMenu.invitedFriendsCountLabel.text);
	}

	[Fact] // job 25
	public void MessagesBringHelpGiftsAndRequestsForHelp()
	{
		Returning(10);
		// Three messages to the player, 10001: an accepted help for road block 10, a gift of 30
		// diamonds and a request for help with 20.
		Send("10002", "10001", MessageDataType.ROADBLOCK_ACCEPT, 10);
		Send("1", "10001", MessageDataType.GIVE_DIAMONDS, 30);
		Send("10003", "10001", MessageDataType.ROADBLOCK_REQUEST, 20);
		Play.Do("click DaysScene.OnMessageButtonClick", "wait 3");
		Assert.Equal(3, Me.messageDatas.Count);
		Assert.True(Days.newMessageIcon.gameObject.activeSelf);

		// a friend who has left the game: the panels are written again (as a language change does), without the name
		FBFriend dee = GameState.Instance.installedFriends["10003"];
		// The friend is removed only while UpdateLocale rewrites the panels, then put back so the
		// ticks below still find it.
		GameState.Instance.installedFriends.Remove("10003");
		Menus.messageMenu.UpdateLocale();
		GameState.Instance.installedFriends["10003"] = dee;

		// One tick per message, three in all.
		Play.Do("click MessagePanel.OnTickButtonClick", "wait 1", "click MessagePanel.OnTickButtonClick", "wait 1", "click MessagePanel.OnTickButtonClick", "wait 1");
		Assert.Equal(30, Me.diamond);
		// The accept puts its sender into road block 10 as its only entry, and the block's first
		// friend sprite shows.
		Assert.Equal(new[] { "10002" }, Me.GetRoadBlockData(10));
		Assert.True(Days.friendRoadBlocks[10].friendSprites[0].gameObject.activeSelf);
		// Answering the request sends a reply into the requester's inbox.
		Assert.Contains("\"MessageType\":2", Inbox("10003"));
		Assert.Empty(Me.messageDatas);
		Assert.False(Days.newMessageIcon.gameObject.activeSelf);
	}

	/// <summary>
	/// Posts a message to the game server's inbox; the test fails if the request reports an error.
	/// </summary>
	static void Send(string sender, string receiver, MessageDataType type, int data)
	{
		WWWForm form = new WWWForm();
		form.AddField("sender_id", sender);
		form.AddField("receiver_id", receiver);
		form.AddField("message_type", (int)type);
		form.AddField("data", data);
		Assert.Null(new WWW(NetworkManager.AppUrl + "inbox/send", form).error);
	}

	/// <summary>
	/// Reads a receiver's inbox as text with spaces removed, so a check on a JSON fragment does not
	/// depend on spacing.
	/// </summary>
	static string Inbox(string receiver)
	{
		WWWForm form = new WWWForm();
		form.AddField("receiver_id", receiver);
		return new WWW(NetworkManager.AppUrl + "inbox/get", form).text.Replace(" ", "");
	}

	[Fact] // job 27
	public void ANewDeviceLoadsTheServersSaveAfterTheConflictMenu()
	{
		// An account of its own, so the save this test uploads is not met by another test's.
		Portal();
		// 20 stages cleared and 12345 coins: the save uploaded when logging in.
		Returning(20, 12345);
		Play.Do("click DaysScene.OnSyderexButtonClick", "wait 1", "click SyderexRewardMenu.OnLoginClick", "wait 3");

		// A fresh game serves as the new device: make a character, then log in to the same
		// account.
		Play.Fresh();
		Play.Do("click CreationScene.OnConfirmButtonClicked", "click ConfirmMenu.OnYesClick", "wait 5", "click DaysScene.OnSyderexButtonClick", "wait 3");
		Assert.True(Shown(Menus.saveDataMenu));
		// The server's save is offered, labelled with the stage after the 20 cleared.
		Assert.Equal("Stage 21", Menus.saveDataMenu.serverStageAmtLabel.text);

		// Taking it replaces the local data: 20 stages, the coins, and stage 20's sprite, index
		// 19, clickable.
		Play.Do("click SaveDataMenu.OnYesClick", "click ConfirmMenu.OnYesClick", "wait 2");
		Assert.Equal(20, Me.unlockedDay);
		Assert.Equal("12,345", Days.resourcePanel.zenyLabel.text);
		Assert.True(Days.daySprites[19].GetComponent<BoxCollider>().enabled);
	}

	[Fact] // job 28
	public void ThePortalLoginRedeemsTheRewardsAndClosesBackToTheMap()
	{
		Portal();
		Returning(12);
		Play.Do("click DaysScene.OnSyderexButtonClick", "wait 1");
		Assert.Contains("Log in to redeem", Menus.syderexRewardMenu.messageLabel.text);

		Play.Do("click SyderexRewardMenu.OnLoginClick", "wait 3");
		// The login stores an access token and pays the sign-up reward; the player began with no
		// diamonds, so the config amount is the whole balance.
		Assert.StartsWith("local-player", Me.syderexAccessToken);
		Assert.True(Me.GetAchievement(AchievementConfigId.OpenForBusiness));
		Assert.Equal(AchievementCollection.achievementConfigs[AchievementConfigId.SignUpForKonbini].diamondAmount, Me.diamond);
		Assert.False(Days.gnDiamondSprite.gameObject.activeSelf);

		int diamond = Me.diamond;
		// An unknown code is refused and changes nothing.
		Assert.Contains("not valid", Play.Do("click Calbevia.ClaimPromoCode MADEUP", "wait 1"));
		// A valid code adds 50 diamonds; the back key then closes the portal and leaves no menu
		// open.
		Play.Do("click Calbevia.ClaimPromoCode WELCOME50", "wait 1", "key escape", "wait 1");
		Assert.Equal(diamond + 50, Me.diamond);
		Assert.Equal(GameUtil.FormatInteger(diamond + 50), Days.resourcePanel.diamondLabel.text);
		Assert.False(Menus.GetIsShowingMenu());
	}

	[Fact] // job 35
	public void TheSeasonalEventsHaveEndedAndStayEnded()
	{
		Returning(12);
		// The two-second wait comes before the event button is clicked.
		Play.Do("wait 2", "click DaysScene.OnCandyCaneEventButtonClick", "wait 1");
		Assert.True(Shown(Menus.candyCaneEventMenu));
		// An ended event shows no time left and nothing can be redeemed; a null label counts as
		// empty.
		Assert.DoesNotContain("left", Menus.candyCaneEventMenu.countdownLabel.text ?? "");
		Assert.All(Menus.candyCaneEventMenu.candyCaneEventPanels.Values, p => Assert.False(p.redeemButton.interactable));

		Play.Do("click CandyCaneEventMenu.OnCloseClick", "wait 1", "click DaysScene.OnEasterEventButtonClick", "wait 1");
		Assert.True(Shown(Menus.easterEventMenu));
		Assert.DoesNotContain("left", Menus.easterEventMenu.countdownLabel.text ?? "");
		// All three event timers are below zero.
		Assert.True(GameState.Instance.tempCandyCaneTimeLeft < 0 && GameState.Instance.tempEasterTimeLeft < 0 && GameState.Instance.tempPumpkinTimeLeft < 0);

		// when each menu was last shown is kept across a restart
		int shown = GameUtil.CurrentTimestamp();
		Play.Restart();
		Assert.InRange(Me.lastShownCandyCaneTime, shown - 60, shown);
		Assert.InRange(Me.lastShownEasterTime, shown - 60, shown);
	}

	// ---- the rules they rest on ----

	[Fact]
	public void EnergyComesBackEvery30MinutesAtStartAndWhileRunning()
	{
		Returning(12);
		Me.SetEnergy(1);
		// Regeneration started 3700 seconds ago: two 30-minute ticks, 3600 seconds, take 1 energy
		// to 3, and the 100 seconds into the third leave 28:20, or a few seconds less once the
		// restart has run.
		SaveManager.SetPlayerRegenStartedTimestamp(GameState.Instance.localSaveId, GameUtil.CurrentTimestamp() - 3700);
		Play.Restart();
		Assert.Equal(3, Me.energy);
		Assert.Matches("^28:(1[5-9]|20)$", Days.resourcePanel.energyTickLabel.text);

		// Moving the next regen time into the past makes the running map add one energy within the
		// two-second wait, 3 to 4, and restart the countdown just under 30:00.
		GameState.Instance.nextEnergyRegenTimestamp = GameUtil.CurrentTimestamp() - 1;
		Play.Do("wait 2");
		Assert.Equal("4/5", Days.resourcePanel.energyLabel.text);
		Assert.Matches("^29:5[0-9]$", Days.resourcePanel.energyTickLabel.text);
	}

	[Fact]
	public void WithoutThePriceTheShopOpensAndNothingIsSpent()
	{
		// One under each price: 9999 coins against a 10000 hire and 49 diamonds against a
		// 50-diamond unlock.
		Returning(10, 9999, 49);
		// A hire without the coins opens the coin shop instead.
		Play.Do("click DaysScene.OnOutfitButtonClick", "wait 1", "click GachaMenu.OnRegularHireClick", "wait 1");
		Assert.True(Shown(Menus.purchaseZenyMenu));
		// A special hire without the diamonds opens the diamond shop.
		Play.Do("click PurchaseZenyMenu.OnCloseClick", "click GachaMenu.OnSpecialHireClick", "wait 1");
		Assert.True(Shown(Menus.purchaseDiamondMenu));
		Play.Do("click PurchaseDiamondMenu.OnCloseClick", "click GachaMenu.OnCloseClick", "wait 1", "click DaysScene.OnUpgradeButtonClick", "wait 1");

		// The seventh row, espresso, cannot be paid for either, so its unlock also opens the coin
		// shop.
		Play.Do("click UpgradePanel#7.OnUnlockButtonClick", "wait 1", "click ConfirmUpgradeMenu.OnUnlockClick", "wait 1");
		Assert.True(Shown(Menus.purchaseZenyMenu));
		Play.Do("click PurchaseZenyMenu.OnCloseClick", "click ConfirmUpgradeMenu.OnCloseClick", "click UpgradeMenu.OnCloseClick", "wait 1");

		// The road block unlock goes straight to the diamond shop, with no confirm.
		Play.Do("tap FriendRoadBlock10", "click UnlockDayMenu.OnUnlockClick", "wait 1");
		Assert.True(Shown(Menus.purchaseDiamondMenu));
		Assert.False(Shown(Menus.confirmMenu));
		// Nothing changed: espresso still locked at -1, no road block data, the same balances and
		// only the starting staff.
		Assert.Equal(-1, Me.GetTileLevel(TileConfigId.Espresso));
		Assert.Null(Me.GetRoadBlockData(10));
		Assert.Equal(9999, Me.zeny);
		Assert.Equal(49, Me.diamond);
		Assert.Single(Me.playerGachas);
	}

	[Fact]
	public void SignboardsLeadToTheBeachFromStage100AndToWinterFrom200()
	{
		// With 150 stages cleared the beach, area 1, is the one shown.
		Returning(150);
		Transform[] areas = Days.draggablePanelTransforms;
		Assert.True(areas[1].gameObject.activeSelf);
		Play.Do("drag 320 900 320 300", "drag 320 900 320 300", "drag 320 900 320 300", "wait 1");
		// The winter signboard stays locked below stage 200.
		Assert.Contains("Clear stage 200 to unlock the winter area", Play.Do("tap Signboard3", "show MenuManager/errorMenu"));

		// Back down to the town signboard, which switches to the town and hides the beach; going
		// up again switches back.
		Play.Do("click ErrorMenu.OnCloseClick", "wait 1", "drag 320 300 320 900", "drag 320 300 320 900", "drag 320 300 320 900", "wait 1", "tap Signboard2");
		Assert.True(areas[0].gameObject.activeSelf);
		Assert.False(areas[1].gameObject.activeSelf);
		Play.Do("drag 320 900 320 300", "drag 320 900 320 300", "drag 320 900 320 300", "wait 1", "tap Signboard1");
		Assert.True(areas[1].gameObject.activeSelf);

		// from stage 200 the map opens on winter, with only the part around the stage reached shown
		Returning(252);
		// With stage 252 reached winter, area 2, is shown, with only the third of its four panels
		// active.
		Assert.True(Days.draggablePanelTransforms[2].gameObject.activeSelf);
		Assert.Equal(new[] { false, false, true, false }, Days.map3Panels.Select(p => p.gameObject.activeSelf));
		Play.Do("tap DaySprite252");
		Assert.True(Shown(Menus.dayMenu));
	}
}
