/*
 * Drives the match-3 stage end to end through Play.Do script steps (taps, drags, clicks on handler
 * names, waits and show dumps) against the shared GameState.Instance, then checks the match, score
 * and goal rules by calling MatchManager, ScoreManager, GoalManager and DayCollection directly.
 * The stage tests keep a fixed order of helpers: OnMap resets the game with Play.Fresh and reaches
 * the map, StartStage opens and starts a stage and seeds Random, and only then can SetBoard
 * overwrite the dealt tiles and Cell turn a grid point into a screen point for taps and drags.
 * Board state is read back as digit rows (Rows) or an [x, y] array (Tiles), the layout Set builds
 * from scratch for the rule tests that call FindMatch with no running stage. Text checks search
 * the dump a show step returns for quoted label values and bracketed sprite paths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The match-3 stage: one test a job driven through the start, then the rules the jobs rest on.
// Boards are rows from the top, a digit a tile (1 coffee .. 5 sandwich, the first five foods).
public class BoardTests
{
	// no match and no move; the boards below change a few cells of it, keeping a spare move at the right (5,4)
	const string NoMoves = "123451/345123/512345/234512/451234/123451";
	// swapping (2,0) and (2,1) lines up three 1s in the top row
	const string Three = "113451/341123/512345/234512/451231/123451";
	// swapping (2,2) and (2,3) lines up three 1s in the middle row; what falls into it lines up four 4s
	const string Cascade = "123451/344123/112445/231512/451231/123451";

	/// <summary>
	/// Read from GameState.Instance on every use, never kept, so each helper sees the stage scene
	/// the game holds at that moment.
	/// </summary>
	static Match3Scene Board { get { return GameState.Instance.match3Scene; } }

	// ---- the start ----

	// a new player on the map, past the tutorials unless asked
	static void OnMap(bool tutorials = false)
	{
		// Play.Do runs its steps in order; every stage test starts here, since the later helpers
		// need a running game with the map reached.
		Play.Fresh();
		Play.Do("click CreationScene.OnConfirmButtonClicked", "click ConfirmMenu.OnYesClick");
		// Set between the creation clicks and the waits that open the map, so the map comes up
		// with the tutorials already past.
		if (!tutorials) GameState.Instance.me.SetTutorialStage(-1);
		Play.Do("wait 5", "click AnnouncementMenu.OnCloseClick", "wait 1", "click DayCompletedRewardMenu.CloseMenu", "wait 1");
	}

	// opens the stage's sheet from the map and plays it; the refills then come in a fixed order
	static void StartStage(int day)
	{
		// Each wait gives the sheet time to open or the stage time to begin before the next step
		// runs.
		Play.Do("tap DaySprite" + day, "wait 0.5", "click DayMenu.OnStartClick", "wait 1");
		// Seeded only after the start click and its wait, so the draws made from here on repeat in
		// the same order on every run; stage 0 seeds 1.
		UnityEngine.Random.InitState(day + 1);
	}

	static string Cell(int x, int y)
	{
		// Cells lie 116 units apart in the grid's local space, x to the right and y downward, so
		// (2, 1) is local (232, -116); taking that to world and then to screen gives the point a
		// tap or drag must hit.
		Vector3 p = Camera.main.WorldToScreenPoint(Board.grid.transform.TransformPoint(x * 116, -y * 116, 0));
		// Invariant culture writes the coordinates with a dot as decimal separator whatever the
		// machine's culture.
		return p.x.ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + p.y.ToString(System.Globalization.CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Every swipe in this file joins two neighbouring cells.
	/// </summary>
	static string Swipe(int x1, int y1, int x2, int y2) { return "drag " + Cell(x1, y1) + " " + Cell(x2, y2); }

	// puts the board's tiles as the rows say; first renames the digits (1 becomes first, 2 the next, ...)
	static void SetBoard(string rows, int first = 1)
	{
		// rows must be six rows of six characters '1' to '5', top row first; r[y][x] is column x
		// of row y. Renaming: digit d gives (d - 1 + first - 1) % 5 + 1, so with first 3 a '1'
		// becomes 3 and a '4' becomes (3 + 2) % 5 + 1 = 1; first 1 leaves the digits as written.
		// Only the config id of each tile is set.
		string[] r = rows.Split('/');
		for (int y = 0; y < 6; y++) for (int x = 0; x < 6; x++)
			Board.FindTile(new TilePoint(x, y)).tile.SetTileConfigId((TileConfigId)((r[y][x] - '1' + first - 1) % 5 + 1));
	}

	static Tile[,] Tiles()
	{
		// Indexed [x, y], column first, the layout FindMatch takes; the array is new on each call,
		// so swapping entries in it leaves the board as it is.
		Tile[,] tiles = new Tile[6, 6];
		for (int x = 0; x < 6; x++) for (int y = 0; y < 6; y++) tiles[x, y] = Board.FindTile(new TilePoint(x, y)).tile;
		return tiles;
	}

	static string Rows()
	{
		// The inverse of SetBoard with first 1: rows top to bottom joined by '/', each cell its
		// config id in digits, so comparing with the string given to SetBoard shows whether any
		// tile moved.
		return string.Join("/", Enumerable.Range(0, 6).Select(y => string.Concat(Enumerable.Range(0, 6).Select(x => (int)Board.FindTile(new TilePoint(x, y)).tile.tileConfigId))));
	}

	/// <summary>
	/// Returns Play.Do's text for a show step on the object at that path; assertions search it for
	/// quoted label values and bracketed sprite paths.
	/// </summary>
	static string Shown(string under) { return Play.Do("show " + under); }

	static void WaitUntil(Func<bool> done, float seconds)
	{
		// Polls in 0.1 s steps of game time, stopping early once done holds, then asserts done
		// once more so running out of time fails the test; 25 seconds allows about 250 steps.
		for (float t = 0; t < seconds && !done(); t += 0.1f) Play.Do("wait 0.1");
		Assert.True(done());
	}

	// the tile the front customer asks for (before any customer is served)
	static TileConfigId FrontRequest()
	{
		// Takes the first customer object's child sprite named ItemTransform and finds the tile
		// config whose sprite path under Materials/tiles/ equals that sprite's name; First throws
		// if none fits.
		string sprite = Board.customerManager.customerGameObjects[0].GetComponentsInChildren<SpriteRenderer>().First(s => s.name == "ItemTransform").sprite.name;
		return TileCollection.tileConfigs.First(c => "Materials/tiles/" + c.Value.spriteName == sprite).Key;
	}

	/// <summary>
	/// Lowest id from 1 to 5 that the front customer doesn't ask for: a request for 1 gives 2, any
	/// other request gives 1. Matching that food serves nobody, so no customer multiplier enters
	/// the score.
	/// </summary>
	static int NotRequested() { return Enumerable.Range(1, 5).First(i => (TileConfigId)i != FrontRequest()); }

	// ---- one test a job ----

	[Fact]
	public void StageStartsFromItsSheetSpendingEnergyThenBriefsTheGoal()
	{
		OnMap();
		GameState.Instance.me.AddPlayedLevel(0);
		string sheet = Play.Do("tap DaySprite0", "wait 0.5", "show MenuManager/dayMenu");
		// The sheet for stage 0 names 350 as its target, the same figure the briefing repeats.
		Assert.Contains("targetAmountLabel: \"350\"", sheet);
		string briefing = Play.Do("click DayMenu.OnStartClick", "wait 0.3", "show Match3Scene");
		// The start click alone spends energy, leaving 4 before the board is even playable.
		Assert.Equal(4, GameState.Instance.me.energy);
		Assert.Contains("Earn 350 coins to clear the stage.", briefing);
		// Play begins only after the briefing: not yet at 0.3 s after the click, but by 0.8 s,
		// when the panel is gone.
		Assert.False(Board.isPlaying);
		Play.Do("wait 0.5");
		Assert.True(Board.isPlaying);
		Assert.False(Board.goalManager.briefingPanel.activeSelf);
		// Stage 0 gives 8 moves, the count the other stage 0 tests start from.
		Assert.Contains("movesAmount: \"8\"", Shown("Match3Scene"));
	}

	[Fact]
	public void PowerupBoughtOnTheSheetIsUsedOnTheBoard()
	{
		OnMap();
		GameState.Instance.me.SetDiamond(150);
		Play.Do("tap DaySprite0", "wait 0.5", "click PowerupItem.OnPowerupClick");
		Assert.True(MenuManager.Instance.dayMenu.bombPowerupButton.isSelected);
		// 150 diamonds less the 50 left after the click means the bomb powerup costs 100 here.
		Assert.Equal(50, GameState.Instance.me.diamond);
		Play.Do("click DayMenu.OnStartClick", "wait 1");
		// The bought powerup is spent on start: the owned count drops to 0 and exactly one
		// BentoBomb bomb tile is on the board.
		Assert.Equal(0, GameState.Instance.me.GetPowerup(PowerupConfigId.BentoBomb));
		Assert.Single(Tiles().Cast<Tile>(), t => t.tileConfigId == TileConfigId.BentoBomb && t.tileType == TileType.Bomb);
		Assert.Contains("[Materials/Icons/ico_bentobomb_300]", Shown("Match3Scene"));
	}

	[Fact]
	public void SwapByTapsOrSwipeAndANonMatchingSwapGoesBack()
	{
		OnMap();
		StartStage(0);
		SetBoard(Three);
		// In Three, (0,4) holds 4 and (0,5) holds 1; swapping them lines up nothing, so the tiles
		// go back, rows and positions are as before and no move is spent.
		Play.Do(Swipe(0, 4, 0, 5), "wait 1");
		Assert.Equal(Three, Rows());
		// A returned tile is back at its cell's local point, (0, -464) for (0, 4).
		Assert.Equal(new Vector3(0, -4 * 116, 0), Board.FindTile(new TilePoint(0, 4)).transform.localPosition);
		Assert.Equal(8, Board.GetMovesLeft());

		// Two taps swap like a swipe: (2,0) holds 3 and (2,1) holds 1, so the top row becomes 1 1
		// 1 4 5 1, the 3 lands at (2,1) and a move is spent.
		Play.Do("tap " + Cell(2, 0), "tap " + Cell(2, 1), "wait 2");
		Assert.Equal(7, Board.GetMovesLeft());
		Assert.Equal(TileConfigId.CupRamen, Board.FindTile(new TilePoint(2, 1)).tile.tileConfigId);
		// At least 30, three tiles at the base 10 each.
		Assert.True(Board.scoreManager.GetCurrentScore() >= 30);
	}

	[Fact]
	public void MatchesOfFourAndFiveMakeSpecialTilesAndFallingTilesCascade()
	{
		OnMap();
		StartStage(0);
		// Swapping the 1 at (2,1) up into (2,0) makes the top row 1 1 1 1 5 1, a four whose line
		// tile appears where the swap put the 1.
		SetBoard("113151/341123/512345/234512/451231/123451");
		Play.Do(Swipe(2, 1, 2, 0), "wait 0.2");
		Tile four = Board.FindTile(new TilePoint(2, 0)).tile;
		Assert.Equal(TileLevel.Match4, four.tileLevel);
		Assert.Equal(TileConfigId.Coffee, four.tileConfigId);
		Assert.Contains("[Materials/tiles/match4_coffee]", Shown("Match3Scene/grid"));

		// The same swap here makes 1 1 1 1 1 2, a five, and the bomb takes (2,0); the swipe
		// follows a 2 s wait.
		SetBoard("113112/341123/512345/234512/451231/123451");
		Play.Do("wait 2", Swipe(2, 0, 2, 1), "wait 0.2");
		Assert.Equal(TileType.Bomb, Board.FindTile(new TilePoint(2, 0)).tile.tileType);
		Assert.Contains("bomb_bentobomb]", Shown("Match3Scene/grid"));

		Play.Do("wait 2");
		SetBoard(Cascade);
		// Cascade trace: swapping (2,2)=2 and (2,3)=1 makes row 2 read 1 1 1 4 4 5; the 1s go, the
		// two tiles above each fall one row, and row 2 becomes 3 4 4 4 4 5, a four that gives the
		// second step of the combo shown as 2.
		Play.Do(Swipe(2, 2, 2, 3), "wait 0.9");
		Assert.Contains("comboMultiplierPrefab(Clone): \"2\"", Shown("Match3Scene"));
		Play.Do("wait 2");
		// After settling, every cell holds a tile and every MatchItem, inactive ones included in
		// the search, is active again.
		Assert.DoesNotContain(Tiles().Cast<Tile>(), t => t.IsEmpty);
		Assert.DoesNotContain(Board.grid.GetComponentsInChildren<MatchItem>(true), i => !i.gameObject.activeSelf);
	}

	[Fact]
	public void ScoreCountsTileLevelsAndLightsStars()
	{
		OnMap();
		// Level 3 for all five foods makes each tile worth 12, two above the base 10.
		for (int i = 1; i <= 5; i++) GameState.Instance.me.SetTileLevel((TileConfigId)i, 3);
		StartStage(0);
		// NotRequested keeps the front customer out of the score.
		SetBoard(Three, NotRequested());
		// Starting at 320 puts 320 + 36 = 356 past stage 0's one-star 350 but short of 580 for two
		// stars.
		Board.scoreManager.currentScore = 320;
		Play.Do("tap " + Cell(2, 0), "tap " + Cell(2, 1), "wait 2");
		Assert.Equal(320 + 3 * 12, Board.scoreManager.GetCurrentScore());
		string shown = Shown("Match3Scene/scoreManager");
		Assert.Contains("coinAmount: \"356\"", shown);
		Assert.Contains("star1: [Materials/Days/star_1]", shown);
		Assert.Contains("star2: [Materials/Days/star_0]", shown);
	}

	[Fact]
	public void MatchingTheFrontCustomersFoodServesItAndTheQueueMovesOn()
	{
		OnMap();
		StartStage(0);
		// Renaming the 1s to the front customer's food makes the top-row match serve that
		// customer.
		SetBoard(Three, (int)FrontRequest());
		Play.Do(Swipe(2, 0, 2, 1), "wait 2");
		Assert.Equal(1, Board.customerManager.customerServed);
		// The bound 3 * 10 * 2 asks for at least twice the plain 30 of three tiles.
		Assert.True(Board.scoreManager.GetCurrentScore() >= 3 * 10 * 2);
		SpriteRenderer served = Board.customerManager.customerGameObjects[0].GetComponentsInChildren<SpriteRenderer>().First(s => s.name == "CustomerTransform");
		SpriteRenderer next = Board.customerManager.customerGameObjects[1].GetComponentsInChildren<SpriteRenderer>().First(s => s.name == "CustomerTransform");
		// The served customer is shown tinted, red at 0.58, while the next one stays untinted.
		Assert.Equal(0.58f, served.color.r, 2);
		Assert.Equal(1f, next.color.r, 2);
	}

	[Fact]
	public void GoalProgressShowsOnTheBoard()
	{
		OnMap();
		// ShowMenu(1) opens stage 1's sheet without going through the map; its goal is 5 Coffee.
		MenuManager.Instance.dayMenu.ShowMenu(1);
		string briefing = Play.Do("wait 0.5", "click DayMenu.OnStartClick", "wait 0.3", "show Match3Scene");
		Assert.Contains("0/5", briefing);
		Assert.Contains("Coffee", briefing);
		Play.Do("wait 1");
		// first is Coffee's id, so the 1s stay Coffee and the match adds 3, giving 3/5.
		SetBoard(Three, (int)TileConfigId.Coffee);
		Play.Do(Swipe(2, 0, 2, 1), "wait 2");
		Assert.Contains("goalAmountLabel: \"3/5\"", Shown("Match3Scene"));
	}

	[Fact]
	public void FrenzyTimeRunsOutThenClosingTimeSetsOffSpecialTilesBeforeTheResult()
	{
		OnMap();
		// Stage 14 runs against a clock: a 3-second countdown, then 25 seconds shown with moves as
		// '-'; from 2.1 s to 7.1 s after the click the clock falls from 25 to 20.
		MenuManager.Instance.dayMenu.ShowMenu(14);
		Play.Do("wait 0.5", "click DayMenu.OnStartClick", "wait 0.6");
		Assert.Contains("frenzyCountdownLabel: \"3\"", Shown("Match3Scene"));
		Play.Do("wait 1.5");
		Assert.Contains("frenzyTimeLabel: \"25\"", Shown("Match3Scene"));
		Assert.Contains("movesAmount: \"-\"", Shown("Match3Scene"));
		Play.Do("wait 5");
		Assert.Contains("frenzyTimeLabel: \"20\"", Shown("Match3Scene"));
		// A line tile placed by hand gives closing time a special tile to set off; once the
		// game-over menu shows, FindSpecialTilePoint finds none and gives x = -1.
		Board.FindTile(new TilePoint(3, 3)).tile.tileLevel = TileLevel.Match4;
		// 25 s covers the 20 left on the clock.
		WaitUntil(() => Board.notifyPanel.gameObject.activeSelf, 25);
		Assert.Contains("\"Time's up!\"", Shown("Match3Scene/notifyPanel"));
		WaitUntil(() => Board.notifyPanel.notifyLabel.text == "Closing time!", 1);
		WaitUntil(() => MenuManager.Instance.gameOverMenu.gameObject.activeSelf, 5);
		Assert.Equal(-1, Board.FindSpecialTilePoint().x);
		Assert.Contains("noMovesLeftLabel: \"Time's up!\"", Shown("MenuManager/gameOverMenu"));
	}

	[Fact]
	public void WinningGivesStarsCoinsAndTheNextStageAndIsSaved()
	{
		OnMap();
		// Zeny before the stage, to check that the score is added to it.
		int zeny = GameState.Instance.me.zeny;
		StartStage(0);
		SetBoard(Cascade);
		// 800 is stage 0's three-star score, and 1 move left makes the cascade swipe the last
		// move.
		Board.scoreManager.currentScore = 800;
		Board.UpdateMovesLeft(1);
		Play.Do(Swipe(2, 2, 2, 3));
		// The cascade's combo bonus shows before the win menu opens.
		WaitUntil(() => Shown("Match3Scene/scoreManager").Contains("\"Max combo bonus +100\""), 3);
		WaitUntil(() => MenuManager.Instance.winMenu.gameObject.activeSelf, 2);
		string win = Shown("MenuManager/winMenu");
		int score = Board.scoreManager.GetCurrentScore();
		Assert.Contains("scoreLabel: \"" + GameUtil.FormatInteger(score) + "\"", win);
		Play.Do("wait 2");
		// Counts the lines with the filled star sprite: 3 stars for a score of 800 or more.
		Assert.Equal(3, Shown("MenuManager/winMenu").Split('\n').Count(l => l.Contains("[Materials/Icons/star_filled]")));
		Assert.True(MenuManager.Instance.dayCompletedRewardMenu.gameObject.activeSelf);
		Assert.Equal(5, GameState.Instance.me.diamond);
		// Stage index 1 is now unlocked.
		Assert.Equal(1, GameState.Instance.me.unlockedDay);
		Assert.Equal(zeny + score, GameState.Instance.me.zeny);
		// The shared text numbers stages from 1, so stage 0 reads Stage 1.
		Assert.Contains("Share: Share - Stage 1: " + GameUtil.FormatInteger(score), Play.Do("click DayCompletedRewardMenu.CloseMenu", "wait 0.5", "click WinMenu.ShareHighScoreClick", "wait 3"));
		Play.Do("click WinMenu.OnNextClick", "wait 1");
		Assert.Equal(GameState.Instance.daysScene, GameState.Instance.currentScene);
		Assert.Contains("zenyLabel: \"" + GameUtil.FormatInteger(zeny + score) + "\"", Shown("DaysScene/resourcePanel"));

		// What survives Play.Restart must have been saved: the unlocked stage and stage 0's score.
		Play.Restart();
		Assert.Equal(1, GameState.Instance.me.unlockedDay);
		Assert.Equal(score, GameState.Instance.me.GetDayScore(0));
	}

	[Fact]
	public void LosingOffersMovesForDiamondsOrAVideoThenRetryOrExit()
	{
		OnMap();
		// 500 diamonds pay for the FiveMoves powerup; unlocked stage 5 brings the interstitial
		// rule below into play.
		GameState.Instance.me.SetDiamond(500);
		GameState.Instance.me.SetUnlockedDay(5);
		bool interstitialNext = GameState.Instance.isShowInterstitialWhenGameEnds;
		StartStage(0);
		SetBoard(Three);
		Board.UpdateMovesLeft(1);
		// With one move left, the matching swipe uses it and the game-over menu follows.
		Play.Do(Swipe(2, 0, 2, 1), "wait 2");
		Assert.Contains("noMovesLeftLabel: \"No moves left!\"", Shown("MenuManager/gameOverMenu"));
		// from stage 5 on, every other game over shows an interstitial ad
		Assert.NotEqual(interstitialNext, GameState.Instance.isShowInterstitialWhenGameEnds);

		// no FiveMoves powerup yet: buy one, then continue with it
		Play.Do("click GameOverMenu.OnContinueClick", "wait 0.5", "click PurchasePowerupMenu.OnBuyClick", "wait 0.5", "click ConfirmMenu.OnYesClick", "wait 0.5");
		Assert.False(MenuManager.Instance.purchasePowerupMenu.gameObject.activeSelf);
		Assert.Equal(1, GameState.Instance.me.GetPowerup(PowerupConfigId.FiveMoves));
		// One powerup was bought, as the amount background shows; the second continue spends it
		// and adds 5 moves.
		Assert.True(MenuManager.Instance.gameOverMenu.amountBg.activeSelf);
		Play.Do("click GameOverMenu.OnContinueClick", "wait 1");
		Assert.Equal(5, Board.GetMovesLeft());
		Assert.True(Board.isPlaying);
		Assert.Equal(0, GameState.Instance.me.GetPowerup(PowerupConfigId.FiveMoves));

		SetBoard(Three);
		Board.UpdateMovesLeft(1);
		// A video watched and claimed gives the same 5 moves.
		Play.Do(Swipe(2, 0, 2, 1), "wait 2", "click GameOverMenu.OnWatchVideoAdClick", "wait 2", "click VideoRewardMenu.OnClaimClick", "wait 1");
		Assert.Equal(5, Board.GetMovesLeft());
		Assert.True(Board.isPlaying);

		SetBoard(Three);
		Board.UpdateMovesLeft(1);
		Play.Do(Swipe(2, 0, 2, 1), "wait 2");
		// After one continue of each kind both offers are off and no powerup count is shown.
		Assert.DoesNotContain("powerupAmountLabel", Shown("MenuManager/gameOverMenu"));
		Assert.False(MenuManager.Instance.gameOverMenu.continueButton.interactable);
		Assert.False(MenuManager.Instance.gameOverMenu.watchVideoButton.interactable);
		// Retry reopens the stage's sheet; closing it leaves the game-over menu, whose exit
		// returns to the map.
		Play.Do("click GameOverMenu.OnRetryClick", "wait 0.5");
		Assert.True(MenuManager.Instance.dayMenu.gameObject.activeSelf);
		Play.Do("click DayMenu.OnCloseClick", "wait 0.5", "click GameOverMenu.OnExitClick", "wait 1");
		Assert.Equal(GameState.Instance.daysScene, GameState.Instance.currentScene);
	}

	[Fact]
	public void HintShowsAfterIdlingAndABoardWithNoMoveIsReshuffled()
	{
		OnMap();
		StartStage(0);
		// 3.2 s without input is long enough for the hint to appear.
		Play.Do("wait 3.2");
		Assert.True(Board.hint.gameObject.activeSelf);
		// The hinted tile is the MatchItem at the hint's local position; Single fails if none or
		// more than one sits there.
		MatchItem hinted = Board.grid.GetComponentsInChildren<MatchItem>().Single(i => i.transform.localPosition == Board.hint.transform.localPosition);
		Assert.True(MatchesAfterSwapping(hinted.point));

		// On NoMoves, (0,0)=1 and (1,0)=2 match nothing; the swap ends in the no-moves notice, and
		// 3 s later the board has been reshuffled and play goes on.
		SetBoard(NoMoves);
		Play.Do(Swipe(0, 0, 1, 0), "wait 0.5");
		Assert.Contains("\"No possible moves!\"", Shown("Match3Scene/notifyPanel"));
		Play.Do("wait 3");
		Assert.NotEqual(NoMoves, Rows());
		Assert.True(Board.isPlaying);
	}

	static bool MatchesAfterSwapping(TilePoint p)
	{
		// Tries each neighbour inside the 6x6 board, e.g. for (5,4) only (4,4), (5,5) and (5,3);
		// swaps the pair in the copied array, asks FindMatch, and swaps back before the next
		// neighbour, so the array ends as it began.
		Tile[,] tiles = Tiles();
		foreach (TilePoint q in new[] { new TilePoint(p.x + 1, p.y), new TilePoint(p.x - 1, p.y), new TilePoint(p.x, p.y + 1), new TilePoint(p.x, p.y - 1) })
		{
			if (q.x < 0 || q.x > 5 || q.y < 0 || q.y > 5) continue;
			Tile t = tiles[p.x, p.y]; tiles[p.x, p.y] = tiles[q.x, q.y]; tiles[q.x, q.y] = t;
			bool match = Board.matchManager.FindMatch(tiles, null, null, false).matches.Count > 0;
			t = tiles[p.x, p.y]; tiles[p.x, p.y] = tiles[q.x, q.y]; tiles[q.x, q.y] = t;
			if (match) return true;
		}
		return false;
	}

	[Fact]
	public void PauseMenuContinuesOpensSettingsRestartsAndExitsAfterConfirming()
	{
		OnMap();
		GameState.Instance.me.AddPlayedLevel(0);
		StartStage(0);
		Play.Do("click Match3Scene.OnOptionsClick", "wait 0.5");
		Assert.True(MenuManager.Instance.optionsMenu.gameObject.activeSelf);
		// The options menu pauses play; continue resumes it.
		Assert.False(Board.isPlaying);
		Play.Do("click OptionsMenu.OnContinueClick", "wait 0.5");
		Assert.False(MenuManager.Instance.optionsMenu.gameObject.activeSelf);
		Assert.True(Board.isPlaying);

		Play.Do("click Match3Scene.OnOptionsClick", "wait 0.5", "click OptionsMenu.OnSettingsClick", "wait 0.5");
		Assert.True(MenuManager.Instance.settingsMenu.gameObject.activeSelf);
		// Restart goes back through the sheet: its start click replays the briefing, with play off
		// until it ends.
		Play.Do("click SettingsMenu.CloseMenu", "wait 0.5", "click OptionsMenu.OnRestartClick", "wait 0.5", "click DayMenu.OnStartClick");
		WaitUntil(() => Board.goalManager.briefingPanel.activeSelf, 1);
		Assert.False(Board.isPlaying);
		Play.Do("wait 0.5");
		Assert.True(Board.isPlaying);
		// Two starts, each spending one energy, leave 3.
		Assert.Equal(3, GameState.Instance.me.energy);

		Play.Do("click Match3Scene.OnOptionsClick", "wait 0.5", "click OptionsMenu.OnExitClick", "wait 0.5");
		Assert.Contains("\"Exit?\"", Shown("MenuManager/confirmationMenu"));
		// Answering no keeps the stage with the options menu still open, so its exit is clicked
		// again without reopening it.
		Play.Do("click ConfirmationMenu.OnConfirmationNoClick", "wait 0.5");
		Assert.Equal(Board, GameState.Instance.currentScene);
		Play.Do("click OptionsMenu.OnExitClick", "wait 0.5", "click ConfirmationMenu.OnConfirmationYesClick", "wait 1");
		Assert.Equal(GameState.Instance.daysScene, GameState.Instance.currentScene);
	}

	[Fact]
	public void FirstStageTutorialScriptsTheBoardPointsAtTheMoveAndCanBeSkipped()
	{
		OnMap(tutorials: true);
		// On the first stage with tutorials on, the sheet hides the powerup purchase.
		Play.Do("tap DaySprite0", "wait 0.5");
		Assert.False(MenuManager.Instance.dayMenu.purchasePowerupContent.activeSelf);
		Play.Do("click DayMenu.OnStartClick", "wait 1");
		// The tutorial deals this fixed board rather than a random one.
		Assert.Equal("241331/515542/231243/354322/455435/132441", Rows());
		Assert.Contains("Welcome to your store!", Shown("TutorialManager"));
		Play.Do("click TutorialManager.OnNextClick");
		Assert.True(TutorialManager.Instance.arrowSprite.gameObject.activeSelf);
		// (4,4)=3 and (5,4)=5 line up nothing when swapped, so the moves stay at 8.
		Play.Do(Swipe(4, 4, 5, 4), "wait 1");
		Assert.Equal(8, Board.GetMovesLeft());
		// The pointed move: (1,1)=1 swaps with (2,1)=5, lining up 1s in column 2 from row 0 to row
		// 2, which serves the first customer.
		Play.Do(Swipe(1, 1, 2, 1), "wait 2");
		Assert.Equal(7, Board.GetMovesLeft());
		Assert.Equal(1, Board.customerManager.customerServed);
		Assert.Contains("Matching food serves your customers", Shown("TutorialManager"));
		// The pause button stays off while the tutorial runs and comes back on when it is skipped.
		Assert.False(Board.pauseButton.interactable);
		Play.Do("click TutorialManager.OnSkipClick");
		Assert.False(TutorialManager.Instance.tutorialPanel.activeSelf);
		Assert.True(Board.pauseButton.interactable);

		// clearing the stage moves on to the next stage's tutorial
		SetBoard(Three);
		// 400 is over stage 0's 350 target, and one move left makes this match end the stage with
		// a win.
		Board.scoreManager.currentScore = 400;
		Board.UpdateMovesLeft(1);
		Play.Do(Swipe(2, 0, 2, 1), "wait 3");
		Assert.True(MenuManager.Instance.winMenu.gameObject.activeSelf);
		Assert.Equal(8, GameState.Instance.me.tutorialStage);
	}

	// ---- the rules ----

	static Tile[,] Set(string rows)
	{
		string[] r = rows.Split('/');
		Tile[,] tiles = new Tile[6, 6];
		for (int y = 0; y < 6; y++) for (int x = 0; x < 6; x++)
		{
			// Builds fresh tiles off the board: 'b' gives a BentoBomb, '*' a Coffee at Match4
			// level, any other character its digit as config id.
			tiles[x, y] = new Tile();
			tiles[x, y].SetTileConfigId(r[y][x] == 'b' ? TileConfigId.BentoBomb : (TileConfigId)(r[y][x] - '0'));
			if (r[y][x] == '*') { tiles[x, y].SetTileConfigId(TileConfigId.Coffee); tiles[x, y].tileLevel = TileLevel.Match4; }
		}
		return tiles;
	}

	/// <summary>
	/// A bare MatchItem carrying only a point, enough to tell FindMatch which pair was swapped.
	/// </summary>
	static MatchItem At(int x, int y)
	{
		MatchItem item = new GameObject("item").AddComponent<MatchItem>();
		item.point = new TilePoint(x, y);
		return item;
	}

	static MatchResult Find(string rows, MatchItem a = null, MatchItem b = null, bool special = true)
	{
		// A new manager on each call, initialised before use, so no state carries between finds; a
		// and b left null mean no swap, as in a cascade.
		MatchManager manager = new GameObject("matcher").AddComponent<MatchManager>();
		manager.Init();
		return manager.FindMatch(Set(rows), a, b, special);
	}

	/// <summary>
	/// Sorted by row then column and written as x,y pairs, so the comparison doesn't depend on the
	/// order the matches come back in.
	/// </summary>
	static string Points(IEnumerable<TilePoint> points) { return string.Join(" ", points.OrderBy(p => p.y).ThenBy(p => p.x).Select(p => p.x + "," + p.y)); }

	[Fact]
	public void RunsOfThreeToFiveMatchAndMakeALineTileOrABomb()
	{
		// The middle tile of a plain three keeps the Normal level.
		MatchResult three = Find("111234/234512/512345/234512/451234/123451");
		Assert.Equal("0,0 1,0 2,0", Points(three.matches.Values.Single()));
		Assert.Equal(TileLevel.Normal, three.matchResultTiles[1, 0].newTileLevel);

		// a four in a column: the swapped tile becomes the line tile; in a cascade the third does
		string column = "223451/245123/212345/214512/451234/123451";
		// Column 0 holds 2s in rows 0 to 3; with the swap at (0,1) the line tile goes there and
		// keeps the run's food, Onigiri (2).
		MatchResult swapped = Find(column, At(0, 1), At(1, 1));
		Assert.Equal(TileLevel.Match4, swapped.matchResultTiles[0, 1].newTileLevel);
		Assert.Equal(TileConfigId.Onigiri, swapped.matchResultTiles[0, 1].newTileConfigId);
		Assert.Equal(TileLevel.Match4, Find(column).matchResultTiles[0, 2].newTileLevel);

		// five in a row: a bomb where the swap was, else the fourth
		string five = "333331/245123/512345/234512/451234/123451";
		// Five 3s across x 0 to 4 of the top row.
		Assert.Equal(TileType.Bomb, Find(five, At(1, 0), At(1, 1)).matchResultTiles[1, 0].newTileType);
		Assert.Equal(TileType.Bomb, Find(five).matchResultTiles[3, 0].newTileType);

		// a bomb stands in for any tile after the first; a moving tile breaks the run
		Assert.Single(Find("44b512/231234/512345/234512/451234/123451", special: false).matches);
		// Marking (1,0) as Moving splits 444 into runs too short to match.
		Tile[,] moving = Set("444512/231234/512345/234512/451234/123451");
		moving[1, 0].tileStatus = TileStatus.Moving;
		MatchManager manager = new GameObject("matcher").AddComponent<MatchManager>();
		manager.Init();
		Assert.Empty(manager.FindMatch(moving, null, null, false).matches);
	}

	[Fact]
	public void AnLOrTShapeMatchesBothLinesWithABombWhereTheyCross()
	{
		// Row 0 has 1s at x 1 to 3 and column 1 has 1s in rows 0 to 2; they share (1,0), which
		// becomes the bomb.
		MatchResult l = Find("511145/413123/512345/234512/451234/123451");
		Assert.Equal("1,0 2,0 3,0 1,1 1,2", Points(l.matches.Values.SelectMany(m => m)));
		Assert.Equal(TileType.Bomb, l.matchResultTiles[1, 0].newTileType);

		// The T has 3s at x 1 to 3 in row 0 and down column 2 to row 2, crossing at (2,0).
		MatchResult t = Find("533345/243123/513345/234512/451234/123451");
		Assert.Equal("1,0 2,0 3,0 2,1 2,2", Points(t.matches.Values.SelectMany(m => m)));
		Assert.Equal(TileType.Bomb, t.matchResultTiles[2, 0].newTileType);
	}

	[Fact]
	public void LineTilesClearTheirLineAndBombsTheirAreaAndSetEachOtherOff()
	{
		// a line tile matched in a row clears its row, matched in a column its column
		Assert.Equal("0,0 1,0 2,0 3,0 4,0 5,0", Points(Find("5*1145/242123/512345/234512/451234/123451").matches.Values.SelectMany(m => m)));
		// The '*' at (0,1) over 1s at (0,2) and (0,3) makes a column run, so all of column 0 is
		// cleared.
		Assert.Equal("0,0 0,1 0,2 0,3 0,4 0,5", Points(Find("523145/*42123/142345/134512/451234/123451").matches.Values.SelectMany(m => m)));

		// a matched bomb clears the 3x3 around it; set off by a line it clears 5x5
		MatchResult bomb = Find("532145/4b4123/512345/234512/451234/123451");
		// Row 1 reads 4 b 4, the bomb standing in after the first 4; the 3x3 around (1,1) is the
		// nine cells x 0 to 2, y 0 to 2.
		Assert.Equal(9, bomb.matches.Values.SelectMany(m => m).Distinct().Count());
		// The line clears column 0 and reaches the bomb at (0,5); its 5x5 spans x -2 to 2 and y 3
		// to 7, so (2,3) is cleared and (3,3) is not.
		MatchResult chain = Find("523145/*42123/142345/134512/451234/b23451");
		Assert.Contains(new TilePoint(2, 3), chain.matches.Values.SelectMany(m => m));
		Assert.DoesNotContain(new TilePoint(3, 3), chain.matches.Values.SelectMany(m => m));
	}

	[Fact]
	public void MatchedTilesGoAndTheTilesAboveFallIntoTheGap()
	{
		OnMap();
		StartStage(0);
		// three 3s in the first column's bottom rows after the swap
		SetBoard("123451/345123/512345/334512/351231/133451");
		// The three tiles above the match are kept by reference to check that these very tiles
		// fall.
		Tile[] above = { Board.FindTile(new TilePoint(0, 0)).tile, Board.FindTile(new TilePoint(0, 1)).tile, Board.FindTile(new TilePoint(0, 2)).tile };
		// Swapping (0,5)=1 and (1,5)=3 gives 3s in column 0, rows 3 to 5; each tile above falls
		// three rows, row 0 to row 3 and so on.
		Play.Do(Swipe(0, 5, 1, 5), "wait 2");
		Assert.Same(above[0], Board.FindTile(new TilePoint(0, 3)).tile);
		Assert.Same(above[1], Board.FindTile(new TilePoint(0, 4)).tile);
		Assert.Same(above[2], Board.FindTile(new TilePoint(0, 5)).tile);
		for (int y = 0; y < 6; y++)
		{
			MatchItem item = Board.FindTile(new TilePoint(0, y));
			Assert.False(item.tile.IsEmpty);
			// Every cell of the column is filled and each tile has come to rest at its cell's
			// local point.
			Assert.Equal(new Vector3(0, -y * 116, 0), item.transform.localPosition);
		}
	}

	[Fact]
	public void ScoreMultipliesByCustomerComboAndOutfitAndStarsFollowTheThresholds()
	{
		OnMap();
		// Juice at level 2 adds 1 to its base 10, the +1 in the third score line below.
		GameState.Instance.me.SetTileLevel(TileConfigId.Juice, 2);
		StartStage(0);
		ScoreManager score = Board.scoreManager;
		score.InitTileScores(new[] { TileConfigId.Coffee, TileConfigId.Onigiri, TileConfigId.CupRamen, TileConfigId.Juice, TileConfigId.Sandwich });
		// An outfit bonus of 0.5 is the x1.5 on every score line below.
		score.SetOutfitZenyBonus(0.5f);
		// A customer with multiplier 3, for the third score line; First throws if none has it.
		CustomerConfigId mayor = CustomerCollection.customerConfigs.First(c => c.Value.multiplier == 3).Key;
		score.currentScore = 0;
		score.CalculateScore(new List<ScoreData> {
			new ScoreData(Vector3.zero, TileConfigId.Coffee, TileLevel.Normal, CustomerConfigId.Empty, 1),   // 10 * 1.5 = 15
			new ScoreData(Vector3.zero, TileConfigId.Coffee, TileLevel.Match4, CustomerConfigId.Empty, 1),   // 15 * 1.5 = 22.5 -> 23
			new ScoreData(Vector3.zero, TileConfigId.Juice, TileLevel.Normal, mayor, 3),                     // (10 + 1) * 3 * 1.4 * 1.5 = 69.3 -> 70
			new ScoreData(Vector3.zero, TileConfigId.Onigiri, TileLevel.Normal, CustomerConfigId.Empty, 20), // 10 * (1 + 2) * 1.5 = 45
		});
		// Each line rounds up on its own before the sum: 15 + 23 + 70 + 45 = 153.
		Assert.Equal(15 + 23 + 70 + 45, score.GetCurrentScore());

		// Stage 0's star scores are 350, 580 and 800, each reached at equality, so 349 gives none.
		Assert.Equal(0, DayCollection.GetDayStarRating(0, 349));
		Assert.Equal(1, DayCollection.GetDayStarRating(0, 350));
		Assert.Equal(2, DayCollection.GetDayStarRating(0, 580));
		Assert.Equal(3, DayCollection.GetDayStarRating(0, 800));
		// a score goal is the stage's one-star score
		Assert.All(DayCollection.dayConfigs.Values.Where(c => c.goalConfig.goalConfigId == GoalConfigId.Score), c => Assert.Equal(c.starScores[0], c.goalConfig.amount));
	}

	[Fact]
	public void GoalsCountTheirOwnKindAndAreMetOnlyWhenAllAreReached()
	{
		OnMap();
		StartStage(0);
		GoalManager goals = Board.goalManager;

		// Tile goal for Coffee (1) with 2 to reach: the plain coffee counts, the Match4 one and
		// the juice don't, so the second plain coffee completes it.
		goals.SetGoal(new GoalConfig(GoalConfigId.Tile, 1, 1, 2));
		goals.CheckTileGoal(TileConfigId.Coffee, TileLevel.Normal, TileLevel.Normal, TileType.Normal);
		goals.CheckTileGoal(TileConfigId.Coffee, TileLevel.Match4, TileLevel.Normal, TileType.Normal);
		goals.CheckTileGoal(TileConfigId.Juice, TileLevel.Normal, TileLevel.Normal, TileType.Normal);
		Assert.False(goals.CheckCompletedGoals());
		goals.CheckTileGoal(TileConfigId.Coffee, TileLevel.Normal, TileLevel.Normal, TileType.Normal);
		Assert.True(goals.CheckCompletedGoals());

		// With 2 in the third place, only the coffee whose last level argument is Match4 counts.
		goals.SetGoal(new GoalConfig(GoalConfigId.Tile, 1, 2, 1));
		goals.CheckTileGoal(TileConfigId.Coffee, TileLevel.Normal, TileLevel.Normal, TileType.Normal);
		Assert.Equal(0, goals.GetGoalProgress(GoalConfigId.Tile, 1));
		goals.CheckTileGoal(TileConfigId.Coffee, TileLevel.Normal, TileLevel.Match4, TileType.Normal);
		Assert.Equal(1, goals.GetGoalProgress(GoalConfigId.Tile, 1));

		// Of the two juice calls, which differ only in tile type, just one counts.
		goals.SetGoal(new GoalConfig(GoalConfigId.Tile, 16, 1, 1));
		goals.CheckTileGoal(TileConfigId.Juice, TileLevel.Normal, TileLevel.Normal, TileType.Normal);
		goals.CheckTileGoal(TileConfigId.Juice, TileLevel.Normal, TileLevel.Normal, TileType.Bomb);
		Assert.Equal(1, goals.GetGoalProgress(GoalConfigId.Tile, 16));

		// With -1, both the first and the last customer kinds count, reaching 2/2 on the label.
		goals.SetGoal(new GoalConfig(GoalConfigId.Customer, -1, 2));
		goals.CheckCustomerGoal(CustomerCollection.customerConfigs.Keys.First());
		goals.CheckCustomerGoal(CustomerCollection.customerConfigs.Keys.Last());
		Assert.True(goals.CheckCompletedGoals());
		Assert.Equal("2/2", goals.goalAmountLabel.text);

		// A score goal is met at equality: 99 of 100 is not, 100 is.
		goals.SetGoal(new GoalConfig(GoalConfigId.Score, 100));
		goals.CheckScoreGoal(99);
		Assert.False(goals.CheckCompletedGoals());
		goals.CheckScoreGoal(100);
		Assert.True(goals.CheckCompletedGoals());
	}
}
