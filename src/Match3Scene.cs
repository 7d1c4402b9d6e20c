/*
 * Runs one match-3 level on a grid of Tile data mirrored by MatchItem game objects. Each MatchItem
 * is found by its grid point through FindTile. A player swap goes through PlayerSwapTile,
 * CheckMatch3Tile, WaitDestroyMatchingTiles, DestroyMatchingTiles and FillEmpty. FillEmpty calls
 * CheckMatch3Tile again for cascades until nothing moves, then ReadyGameTurn opens the next turn
 * or ends the level. isDoingCount, tileStatus and currentMode together decide when input is
 * accepted. When moves or frenzy time run out, the mode becomes DestroySpecial, remaining special
 * tiles are fired one by one, and CheckWinOrLose settles rewards and progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

/// <summary>
/// Scene subclass that owns the board state, the turn loop, the hint and reshuffle logic, and the
/// win or lose bookkeeping for a single day.
/// </summary>
public class Match3Scene : Scene {	
	public const string SCENE_NAME = "Match3";
	/// <summary>
	/// Seconds of play after the last turn or resume during which the screen is kept awake; Update
	/// counts idleTimeoutTime down from this value.
	/// </summary>
	public const float SCREEN_TIMEOUT_TIME = 300f;
	public const int TILE_SCALE = 74;
	/// <summary>
	/// Pixel spacing between tile centres in grid-local space, so tile (x, y) sits at (x * 116, -y
	/// * 116). This is unrelated to GameState.TILE_WIDTH and TILE_HEIGHT, which give the grid size
	/// in cells.
	/// </summary>
	public const int TILE_WIDTH = 116;
	public const int TILE_HEIGHT = 116;
	/// <summary>
	/// Duration of the swap tween used by DoSwapMotion.
	/// </summary>
	const float SWIPE_TIME_DELAY = 0.18f;
	/// <summary>
	/// Delay in CheckMatch3Tile between finding matches and acting on them, slightly longer than
	/// the swap tween so the swap finishes first.
	/// </summary>
	const float CHECK_MATCH_TIME_DELAY = 0.19f;
	const float FILL_EMPTY_TIME_DELAY = 0.2f;
	/// <summary>
	/// Delay before matched tiles are removed after a normal match; the long value is used for
	/// special tiles fired at level end.
	/// </summary>
	const float WAIT_DESTROY_MATCHING_TILES_SHORT = 0.05f;
	const float WAIT_DESTROY_MATCHING_TILES_LONG = 0.2f;
	const float FALL_TIME = 0.15f;
	const float RESHUFFLE_WAIT_TIME = 0.2f;
	public const float IDLE_TIME_SHOW_HINT = 3f;
	public const float SUBSEQUENT_IDLE_TIME_SHOW_HINT = 2f;
	public const float HINT_DISPLAY_TIME = 2f;
	/// <summary>
	/// Upper bounds on how many event tiles of each kind RandomTile lets onto the board at once.
	/// </summary>
	const int PUMPKIN_MAX_COUNT = 3;
	const int CANDY_CANE_MAX_COUNT = 3;
	const int EASTER_EGG_MAX_COUNT = 3;
		
	public ScoreManager scoreManager;
	public CustomerManager customerManager;
	public MatchManager matchManager;
	public GoalManager goalManager;
	public LayerMask matchItemLayerMask;
	public GameObject grid;
	public GameObject puzzle;
	public GameObject matchItemPrefab;
	public GameObject explosionPrefab;
	public Transform effectArea;
	public GameObject scoreArea;
	public ResourcePanel resourcePanel;
	public GameObject[] starEffectPrefabs;
	public GameObject servedItemPrefab;
	public Image[] powerupIcons;
	public Text movesTitle;
	public Text movesAmount;
	public Button pauseButton;
	public Text frenzyCountdownLabel;
	public GameObject frenzyTimePanel;
	public Text frenzyTimeLabel;
	public RectTransform frenzyTimeBar;
	public float initialFrenzyTime;
	/// <summary>
	/// Seconds left in Frenzy mode; only UpdateFrenzyTimeLeft writes a non-zero value, and it
	/// clamps the value at zero.
	/// </summary>
	float frenzyTimeLeft;
	public NotifyPanel notifyPanel;
	/// <summary>
	/// Idle delay before the next hint appears. ReadyGameTurn resets it to IDLE_TIME_SHOW_HINT, and
	/// HideHint shortens it to SUBSEQUENT_IDLE_TIME_SHOW_HINT for repeat hints.
	/// </summary>
	public float idleTimeHint = IDLE_TIME_SHOW_HINT;
	/// <summary>
	/// Selection marker placed over curTile; Update keeps it on the tile while the tile tweens.
	/// </summary>
	public SpriteRenderer choice;
	public SpriteRenderer hint;
	public AvatarSprite cashier;
	
	/// <summary>
	/// Ease used when tiles fall in FillEmpty; swaps use EaseOutQuad.
	/// </summary>
	EaseType easeType = EaseType.EaseOutBounce;
	/// <summary>
	/// Parallel arrays: the track at index i in bgms plays at the volume at index i in
	/// soundVolumes.
	/// </summary>
	string[] bgms = new string[]{"game_bgm", "game_bgm3"};
	float[] soundVolumes = new float[]{0.7f, 0.2f};
	/// <summary>
	/// Logical board indexed [x, y], with y = 0 the top row. DoSwapTile swaps Tile references in
	/// place, so a Tile object travels with its MatchItem, while MatchItem.point records its
	/// current cell.
	/// </summary>
	Tile[,] tiles = new Tile[GameState.TILE_WIDTH, GameState.TILE_HEIGHT];
	/// <summary>
	/// The tile kinds allowed today, filled by InitCurrentDayTileConfigIds; RandomTile draws from
	/// it whenever no event tile is chosen.
	/// </summary>
	TileConfigId[] currentDayTileConfigIds;
	/// <summary>
	/// Every MatchItem on the board, one per cell, created in DisplayTileGrid. They are reused
	/// rather than destroyed when tiles clear, and FindTile searches this list linearly.
	/// </summary>
	List<MatchItem> matchItems;
	/// <summary>
	/// The tile chosen by the first tap, or null; a second tap on an orthogonal neighbour swaps the
	/// two.
	/// </summary>
	MatchItem curTile;
	MatchItem hintTile;
	int movesLeft = 15;
	
	public Text pumpkinGoalTitle;
	public GameObject pumpkinSprite;
	public Text pumpkinAmountText;
	public bool isPlaying = false;
	bool isPauseGame;
	bool hasStarted;
	/// <summary>
	/// Count of player swaps still being resolved. PlayerSwapTile raises it and ReadyGameTurn
	/// lowers it, clamped at zero. In Normal mode it blocks input while non-zero, and it gates
	/// end-of-level checks.
	/// </summary>
	int isDoingCount;
	bool isTutorialStage;
	public GameModeId currentMode = GameModeId.Normal;
	/// <summary>
	/// Set when a new touch lands on the already selected tile, so OnMouseUpAt deselects it on
	/// release instead of dropping the selection on press.
	/// </summary>
	bool curTileReselected;
	int maxCombo = 0;
	/// <summary>
	/// Match groups destroyed since the last ReadyGameTurn, cascades included; maxCombo keeps the
	/// best value over the level.
	/// </summary>
	int combo = 0;
	/// <summary>
	/// Counts every destroyed Pumpkin, CandyCane or EasterEgg tile, despite the name, and is added
	/// to the active event's saved total on a win.
	/// </summary>
	int pumpkinMatchCount = 0;
	/// <summary>
	/// Seconds of play left before the screen may sleep again; zero or less hands sleep control
	/// back to the system.
	/// </summary>
	float idleTimeoutTime = 0f;
	
	/// <summary>
	/// Continues still allowed after a loss. It starts at GameState.LOSE_CONTINUE_TIMES and
	/// ClaimVideoAdContinueGame lowers it; ShowGameOverMenu offers a continue only while it is
	/// above zero.
	/// </summary>
	public int continueMovesCount;

	/// <summary>
	/// Initialises goalManager while uiPanel is active, then hides the UI and scene panels until
	/// the scene is started.
	/// </summary>
	void Awake() {
		sceneName = SCENE_NAME;
		uiPanel.gameObject.SetActive (true);
		goalManager.Init ();
		uiPanel.gameObject.SetActive (false);
		scenePanel.SetActive (false);
		matchItems = new List<MatchItem>();
	}

	/// <summary>
	/// Points the shared Facebook, powerup-purchase and in-app-purchase callbacks at this scene
	/// before the base class starts it.
	/// </summary>
	public override void StartScene() {
		GameState.Instance.OnRetrieveFBFriendsFunc = RetrieveFBFriendsCB;
		MenuManager.Instance.confirmMenu.OnPurchasePowerupFunc = OnPurchasePowerup;
		IAPManager.Instance.OnPurchasedFunc = OnPurchased;
		base.StartScene();
	}

	/// <summary>
	/// Resets all level state, decides whether a tutorial or event introduction applies, builds and
	/// shows the board, and sets up either a move count or a frenzy timer from the day config.
	/// Input is enabled at once only for tutorials; otherwise it waits for the goal briefing to
	/// end, which reaches OnBriefingEnded.
	/// </summary>
	public override void OnSceneReady() {
		base.OnSceneReady();

		movesLeft = 0;
		frenzyTimeLeft = 0f;
		
		{
			// An event tutorial is forced only when no regular tutorial applies. It is tried in
			// the order Halloween, Christmas, Easter, and only if the player has not seen that
			// event's tile and the event's time left is not negative.
			TutorialManager.Instance.CheckHasTutorial();
			isTutorialStage = TutorialManager.Instance.isShowTutorial;

			if (isTutorialStage == false) {
				if (GameState.Instance.me.hasShownPumpkin2016 == false && GameState.HALLOWEEN_EVENT && GameState.Instance.tempPumpkinTimeLeft >= 0) {
					TutorialManager.Instance.currentTutorial = TutorialManager.PUMPKIN_TUTORIAL_ID_1;
					TutorialManager.Instance.isShowTutorial = true;
					TutorialManager.Instance.customerTiles = null;
				}
				else if (GameState.Instance.me.hasShownCandyCane2016 == false && GameState.XMAS_EVENT && GameState.Instance.tempCandyCaneTimeLeft >= 0) {
					TutorialManager.Instance.currentTutorial = TutorialManager.CANDY_CANE_TUTORIAL_ID_1;
					TutorialManager.Instance.isShowTutorial = true;
					TutorialManager.Instance.customerTiles = null;
				}
				else if (GameState.Instance.me.hasShownEaster2017 == false && GameState.EASTER_EVENT && GameState.Instance.tempEasterTimeLeft >= 0) {
					TutorialManager.Instance.currentTutorial = TutorialManager.EASTER_TUTORIAL_ID_1;
					TutorialManager.Instance.isShowTutorial = true;
					TutorialManager.Instance.customerTiles = null;
				}
			}
		}
		
		scoreManager.Init();
		matchManager.Init();
		resourcePanel.Init();

		// Interstitial ads are requested only for players who have not removed ads and have
		// unlocked day 5 or later.
		if (GameState.Instance.me.hasRemovedAds == false && GameState.Instance.me.unlockedDay >= 5) {
			GameState.Instance.RequestInterstitialAd();
		}
		
		currentDayTileConfigIds = new TileConfigId[GameState.TILE_TYPE_PER_DAY];
		cashier.Equip(GameState.Instance.me.GetCurrentGacha());
		
		continueMovesCount = GameState.LOSE_CONTINUE_TIMES;

		// INIT ALL ITEMS
		idleTimeoutTime = 0.0f;

		isDoingCount = 0;
		isPlaying = false;
		hasStarted = false;
		maxCombo = 0;

		pumpkinMatchCount = 0;

		// The event goal counter is shown if an event is running outside a tutorial, or if that
		// event's own tutorial is running, and in either case the event time left is not negative.
		// All three events share the pumpkin widgets.
		if (GameState.Instance.tempPumpkinTimeLeft >= 0 && ((TutorialManager.Instance.isShowTutorial == false && GameState.HALLOWEEN_EVENT) || (TutorialManager.Instance.isShowTutorial == true && TutorialManager.Instance.currentTutorial == TutorialManager.PUMPKIN_TUTORIAL_ID_1))) {
			pumpkinGoalTitle.gameObject.SetActive(true);
			pumpkinAmountText.gameObject.SetActive(true);
			pumpkinSprite.SetActive(true);
			pumpkinAmountText.text = "x" + GameUtil.FormatInteger(pumpkinMatchCount);
		}
		else if (GameState.Instance.tempCandyCaneTimeLeft >= 0 && ((TutorialManager.Instance.isShowTutorial == false && GameState.XMAS_EVENT) || (TutorialManager.Instance.isShowTutorial == true && TutorialManager.Instance.currentTutorial == TutorialManager.CANDY_CANE_TUTORIAL_ID_1))) {
			pumpkinGoalTitle.gameObject.SetActive(true);
			pumpkinAmountText.gameObject.SetActive(true);
			pumpkinSprite.SetActive(true);
			pumpkinAmountText.text = "x" + GameUtil.FormatInteger(pumpkinMatchCount);
		}
		else if (GameState.Instance.tempEasterTimeLeft >= 0 && ((TutorialManager.Instance.isShowTutorial == false && GameState.EASTER_EVENT) || (TutorialManager.Instance.isShowTutorial == true && TutorialManager.Instance.currentTutorial == TutorialManager.EASTER_TUTORIAL_ID_1))) {
			pumpkinGoalTitle.gameObject.SetActive(true);
			pumpkinAmountText.gameObject.SetActive(true);
			pumpkinSprite.SetActive(true);
			pumpkinAmountText.text = "x" + GameUtil.FormatInteger(pumpkinMatchCount);
		}
		else {
			pumpkinGoalTitle.gameObject.SetActive(false);
			pumpkinAmountText.gameObject.SetActive(false);
			pumpkinSprite.SetActive(false);
		}

		choice.gameObject.SetActive(false);
		hint.gameObject.SetActive(false);
		frenzyCountdownLabel.gameObject.SetActive(false);
		frenzyTimePanel.gameObject.SetActive(false);
		
		GachaConfig gachaConfig = GachaCollection.gachaConfigs[GameState.Instance.me.GetCurrentGacha()];
		
		// A currentDay of -1 is treated as day 0 before it is used as an index into
		// DayCollection.dayConfigs.
		if (GameState.Instance.currentDay == -1) {
			GameState.Instance.currentDay = 0;
		}

		DayConfig dayConfig = DayCollection.dayConfigs[GameState.Instance.currentDay];
		GoalConfig goalConfig = dayConfig.goalConfig;

		// Must run before any grid generation, because RandomTile draws from
		// currentDayTileConfigIds.
		InitCurrentDayTileConfigIds(goalConfig);
		
		customerManager.SetGoalsAndDayCustomers(goalConfig);
		goalManager.SetGoal(goalConfig);
		
		// Normal days count moves, and the outfit's moveBonus adds to the day's limit. Frenzy and
		// Roadblock days reuse moveLimit as seconds plus the outfit's timeBonus, so a limit of 60
		// with a bonus of 5 starts a 65 second timer with a full bar.
		if (dayConfig.dayMode == DayMode.Normal) {
			currentMode = GameModeId.Normal;
			UpdateMovesLeft(dayConfig.moveLimit + gachaConfig.moveBonus);
			
		}
		else if (dayConfig.dayMode == DayMode.Frenzy || dayConfig.dayMode == DayMode.Roadblock) {
			currentMode = GameModeId.Frenzy;
			
			int initialTime = dayConfig.moveLimit + gachaConfig.timeBonus;
			initialFrenzyTime = initialTime;
			UpdateFrenzyTimeLeft(initialTime);
			frenzyTimePanel.gameObject.SetActive(true);
			movesAmount.text = "-";
			
		}
		
		// Outside tutorials play waits for the goal briefing. Tutorials skip it and hook touch
		// input immediately.
		if (TutorialManager.Instance.isShowTutorial == false) {
			goalManager.ShowGoalBriefing(dayConfig);
		}
		else {
			hasStarted = true;
			isPlaying = true;
			ControlManager.Instance.OnMouseDownFunc = OnMouseDownAt;
			ControlManager.Instance.OnMouseUpFunc = OnMouseUpAt;
		}

		// INIT TILE GRID
		if ((GameState.Instance.currentDay == 0 && TutorialManager.Instance.currentTutorial == 0)
			|| (GameState.Instance.currentDay == 1 && TutorialManager.Instance.currentTutorial == 8))
		{
			// Tutorial layouts come from TutorialManager.currentTiles, which is indexed [y, x] and
			// transposed into tiles[x, y].
			InitTileGridForTutorial();
		}
		else {
			MatchResult matchResult = null;
			// Rerolls the whole board until FindMatch reports no match, so the opening position
			// never has a ready-made match. There is no limit on attempts.
			while (true) {
				InitTileGrid();
				matchResult = matchManager.FindMatch(tiles, null, null, false);
				if (HasMatch(matchResult.matches) == true) {
					matchResult = null;
				}
				else {
					break;
				}
			}
		}

		DisplayTileGrid();

		resourcePanel.panel.gameObject.SetActive(false);

		// INIT SCORE
		scoreManager.SetOutfitZenyBonus(gachaConfig.zenyBonus);
		scoreManager.InitTileScores(currentDayTileConfigIds);

		if (TutorialManager.Instance.currentTutorial == TutorialManager.PUMPKIN_TUTORIAL_ID_1) {
			TutorialManager.Instance.ShowStageTutorial(TutorialManager.PUMPKIN_TUTORIAL_ID_1, true);
			// The event tutorial puts its event tile at cell (2, 1) after the board is built, so
			// the tile can be placed next to the tutorial's planned match.
			ChangeMatchItemToPumpkin(FindTile(new TilePoint(2, 1)));
		}
		else if (TutorialManager.Instance.currentTutorial == TutorialManager.CANDY_CANE_TUTORIAL_ID_1) {
			TutorialManager.Instance.ShowStageTutorial(TutorialManager.CANDY_CANE_TUTORIAL_ID_1, true);
			ChangeMatchItemToCandyCane(FindTile(new TilePoint(2, 1)));
		}
		else if (TutorialManager.Instance.currentTutorial == TutorialManager.EASTER_TUTORIAL_ID_1) {
			TutorialManager.Instance.ShowStageTutorial(TutorialManager.EASTER_TUTORIAL_ID_1, true);
			ChangeMatchItemToEasterEgg(FindTile(new TilePoint(2, 1)));
		}

		InitPowerups();
		EnableButtons(false);
		
		// BGM
		int randomBGM = Random.Range(0, bgms.Length);
		
		musicVolume = soundVolumes[randomBGM];
		AudioManager.Instance.FadeInBgm(bgms[randomBGM], soundVolumes[randomBGM]);
	}
	
	/// <summary>
	/// Destroys every MatchItem object and empties the list, so the next OnSceneReady can build a
	/// fresh board.
	/// </summary>
	public override void EndScene() {
		base.EndScene();
		
		for (int i = 0; i < matchItems.Count; i++) {
			Destroy(matchItems[i].gameObject);
			matchItems[i] = null;
		}
		
		matchItems.Clear();
		
		resourcePanel.gameObject.SetActive(false);
	}

	/// <summary>
	/// Gives every cell a random tile of today's kinds, reusing existing Tile objects. Repeated
	/// calls from the OnSceneReady reroll loop therefore keep the same Tile instances.
	/// </summary>
	public void InitTileGrid() {
		for (int x = 0; x < GameState.TILE_WIDTH; x++) {
			for (int y = 0; y < GameState.TILE_HEIGHT; y++) {
				if (tiles[x, y] == null) {
					tiles[x, y] = new Tile();
				}
				tiles[x, y].SetTileConfigId(RandomTile(false));
			}
		}
	}

	/// <summary>
	/// Copies the tutorial's fixed layout into the grid; currentTiles is read as [row, column].
	/// </summary>
	public void InitTileGridForTutorial() {
		for(int x = 0; x < GameState.TILE_WIDTH; x++) {
			for(int y = 0; y < GameState.TILE_HEIGHT; y++) {
				if(tiles[x, y] == null) {
					tiles[x, y] = new Tile();
				}
				tiles[x, y].SetTileConfigId((TileConfigId)TutorialManager.Instance.currentTiles[y, x]);
			}
		}
	}

	/// <summary>
	/// Creates one MatchItem per cell at (x * TILE_WIDTH, -y * TILE_HEIGHT), so cell (2, 3) sits at
	/// (232, -348). Each item is bound to its Tile and point. Called once per level after the grid
	/// is final.
	/// </summary>
	public void DisplayTileGrid() {
		// Create tile item
		for (int x = 0; x < GameState.TILE_WIDTH; x++) {
			for (int y = 0; y < GameState.TILE_HEIGHT; y++) {
				TileConfigId tileConfigId = tiles[x, y].tileConfigId;
				Sprite tileSprite = TileCollection.tileConfigs[tileConfigId].sprite;
				GameObject clone = GameObject.Instantiate(matchItemPrefab);
				clone.transform.SetParent(grid.transform);
				clone.GetComponent<SpriteRenderer>().sprite = tileSprite;
				clone.transform.localScale = Vector3.one * TILE_SCALE;
				clone.transform.localPosition = new Vector3(x * TILE_WIDTH, y * -TILE_HEIGHT, 0f);
				MatchItem matchItem = clone.GetComponent<MatchItem>();
				matchItem.tile = tiles[x, y];
				matchItem.point = new TilePoint(x, y);
				matchItems.Add(matchItem);
			
				// Pumpkin-type tiles flash. CandyCane and EasterEgg tiles also use
				// TileType.Pumpkin, so they flash as well.
				if (matchItem.tile.tileType == TileType.Pumpkin) {
					matchItem.ShowFlashEffect();
				}
			}
		}
	}

	/// <summary>
	/// Finds swaps that would make a match by trying every horizontal and then every vertical
	/// neighbour swap on a copy of the grid, running FindMatch and undoing the swap. With
	/// findAllTiles false it returns the first pair found; an empty result means no move exists.
	/// </summary>
	Dictionary<TilePoint, TileConfigId> FindHint(bool findAllTiles) {
		Dictionary<TilePoint, TileConfigId> hintTiles = new Dictionary<TilePoint, TileConfigId>();
		Tile[,] swapTiles = new Tile[GameState.TILE_WIDTH, GameState.TILE_HEIGHT];
		// The copy holds the same Tile references, so swapping slots in swapTiles never disturbs
		// the live grid. The 36 elements and the loop bounds of 5 assume a 6 by 6 board.
		System.Array.Copy(tiles, swapTiles, 36);
		for (int x = 0; x < 5; x++) {
			for (int y = 0; y < GameState.TILE_HEIGHT; y++) {
				Tile temp = swapTiles[x, y];
				swapTiles[x, y] = swapTiles[x + 1, y];
				swapTiles[x + 1, y] = temp;
				MatchResult matchResult = matchManager.FindMatch(swapTiles, null, null, false);
				if (HasMatch(matchResult.matches)) {
					matchResult = null;
					TilePoint tilePoint = new TilePoint(x, y);
					if (!hintTiles.ContainsKey(tilePoint)) {
						hintTiles.Add(tilePoint, swapTiles[x, y].tileConfigId);
					}
					tilePoint = new TilePoint(x + 1, y);
					if (!hintTiles.ContainsKey(tilePoint)) {
						hintTiles.Add(tilePoint, swapTiles[x + 1, y].tileConfigId);
					}
					if (findAllTiles == false && hintTiles.Count > 0) {
						return hintTiles;
					}
				}
				temp = swapTiles[x, y];
				swapTiles[x, y] = swapTiles[x + 1, y];
				swapTiles[x + 1, y] = temp;
			}
		}
		for (int x = 0; x < GameState.TILE_WIDTH; x++) {
			for (int y = 0; y < 5; y++) {
				Tile temp = swapTiles[x, y];
				swapTiles[x, y] = swapTiles[x, y + 1];
				swapTiles[x, y + 1] = temp;
				MatchResult matchResult = matchManager.FindMatch(swapTiles, null, null, false);
				if (HasMatch(matchResult.matches)) {
					matchResult = null;
					TilePoint tilePoint = new TilePoint(x, y);
					if (!hintTiles.ContainsKey(tilePoint)) {
						hintTiles.Add(tilePoint, swapTiles[x, y].tileConfigId);
					}
					tilePoint = new TilePoint(x, y + 1);
					if (!hintTiles.ContainsKey(tilePoint)) {
						hintTiles.Add(tilePoint, swapTiles[x, y + 1].tileConfigId);
					}
					if (findAllTiles == false && hintTiles.Count > 0) {
						return hintTiles;
					}
				}
				temp = swapTiles[x, y];
				swapTiles[x, y] = swapTiles[x, y + 1];
				swapTiles[x, y + 1] = temp;
			}
		}
		return hintTiles;
	}

	/// <summary>
	/// Waits FILL_EMPTY_TIME_DELAY, lets tiles fall into empty cells, refills the tops of columns
	/// with new random tiles, and tweens every moved item to its slot. If anything moved it starts
	/// a cascade check; otherwise the turn is handed to ReadyGameTurn.
	/// </summary>
	IEnumerator FillEmpty() {
		yield return new WaitForSeconds(FILL_EMPTY_TIME_DELAY);

		Dictionary<MatchItem, bool> swappedTiles = new Dictionary<MatchItem, bool>();

		for (int x = 0; x < GameState.TILE_WIDTH; x++) {
			// Scans each column bottom-up. When a cell is empty, the nearest non-empty tile above
			// it falls only if that tile is Idle; a busy tile stops the search. Swapping the empty
			// Tile upward lets the same scan carry a gap to the top, for example a gap at y = 5
			// under a tile at y = 4 moves to y = 4 and is filled again from above.
			for (int y = 5; y >= 0; y--) {
				Tile tile = tiles[x, y];
				if (tile.IsEmpty) {
					int fallingTileYIndex = -1;
					for (int y1 = y - 1; y1 >= 0; y1--) {
						if (tiles[x, y1].IsEmpty == false) {
							if (tiles[x, y1].tileStatus == TileStatus.Idle) {
								fallingTileYIndex = y1;
							}
							break;
						}
					}
					if (fallingTileYIndex != -1) {
						MatchItem matchItemA = FindTile(new TilePoint(x, y));
						MatchItem matchItemB = FindTile(new TilePoint(x, fallingTileYIndex));

						DoSwapTile(matchItemA, matchItemB);

						if (swappedTiles.ContainsKey(matchItemA) == false) {
							swappedTiles.Add(matchItemA, true);
						}
						if (swappedTiles.ContainsKey(matchItemB) == false) {
							swappedTiles.Add(matchItemB, true);
						}
					}
				}
			}
		}

		for (int x = 0; x < GameState.TILE_WIDTH; x++) {
			// A column needs refilling only if its top cell is empty after the fall pass.
			if (tiles[x, 0].IsEmpty) {
				int y;
				// Looks upward from the bottom for the lowest empty cell; every cell from row 0
				// down to it gets a new tile.
				for (y = 5; y >= 0; y--) {
					Tile tile = tiles[x, y];
					if (tile.IsEmpty == true) {
						break;
					}
				}
				if (y >= 0) {
					int bottomEmptySpace = y;
					for (y = 0; y <= bottomEmptySpace; y++) {
						TilePoint tilePoint = new TilePoint(x, y);
						MatchItem matchItem = FindTile(tilePoint);
						// New tiles start half a tile above their slot: row 0 starts at +58 and
						// row 2 at -174 instead of -232, then fall into place.
						float ySpawnPos = (y - 0.5f) * -TILE_HEIGHT;
						matchItem.transform.localPosition = new Vector3(x * TILE_WIDTH, ySpawnPos, 0f);

						// During tutorials that define spawnTiles, refills take the scripted tile
						// for that cell instead of a random one.
						if (TutorialManager.Instance.currentTutorial != -1 && TutorialManager.Instance.spawnTiles != null) {
							matchItem.tile.SetTileConfigId(TutorialManager.Instance.spawnTiles[tilePoint]);
						} else {
							matchItem.tile.SetTileConfigId(RandomTile(false));
						}

						Sprite tileSprite = TileCollection.tileConfigs[matchItem.tile.tileConfigId].sprite;
						SpriteRenderer renderer = matchItem.GetComponent<SpriteRenderer>();
						renderer.sprite = tileSprite;
						renderer.gameObject.SetActive(true);

						if (matchItem.tile.tileConfigId == TileConfigId.Pumpkin || matchItem.tile.tileConfigId == TileConfigId.CandyCane || matchItem.tile.tileConfigId == TileConfigId.EasterEgg) {
							matchItem.ShowFlashEffect();
						}

						if (swappedTiles.ContainsKey(matchItem) == false) {
							swappedTiles.Add(matchItem, true);
						}
					}
				}
			}
		}

		// Each moved item is marked Matching until its fall tween ends and OnTileMoveComplete sets
		// it Idle. This keeps it from being picked as a falling tile or swapped by the player in
		// the meantime.
		foreach (var matchItem in swappedTiles) {
			matchItem.Key.tile.tileStatus = TileStatus.Matching;
			Vector3 pos = new Vector3(matchItem.Key.point.x * TILE_WIDTH, matchItem.Key.point.y * -TILE_HEIGHT);
			TweenParms parms = new TweenParms().Prop("localPosition", pos).Ease(easeType).OnComplete(OnTileMoveComplete, matchItem.Key);
			HOTween.To(matchItem.Key.transform, FALL_TIME, parms);
		}

		if (swappedTiles.Count > 0) {
			StartCoroutine(CheckMatch3Tile(null, null));
		}
		else if (currentMode == GameModeId.Normal || currentMode == GameModeId.Frenzy) {
			ReadyGameTurn(true);
		}
	}

	/// <summary>
	/// Linear search over matchItems by grid point. It returns null for points outside the board,
	/// which InitBentoBombPowerup relies on when it probes neighbours.
	/// </summary>
	public MatchItem FindTile(TilePoint point) {
		for (int i = 0, l = matchItems.Count; i < l; i++) {
			MatchItem matchItem = matchItems[i];
			if (matchItem.point.Equals(point)) {
				return matchItem;
			}
		}
		return null;
	}

	/// <summary>
	/// Tweens the two items to each other's current positions over SWIPE_TIME_DELAY and hides any
	/// hint. With swapToIdle the items are set Idle when their tweens end; otherwise the caller
	/// owns their status.
	/// </summary>
	void DoSwapMotion(MatchItem matchItemA, MatchItem matchItemB, bool swapToIdle)
	{
		if (hint.gameObject.activeSelf == true) {
			hint.gameObject.SetActive(false);
		}
		Vector3 posA = matchItemB.transform.localPosition;
		TweenParms paramsA = new TweenParms().Prop("localPosition", posA).Ease(EaseType.EaseOutQuad);
		if (swapToIdle) {
			paramsA.OnComplete(OnTileMoveComplete, matchItemA);
		}
		Vector3 posB = matchItemA.transform.localPosition;
		TweenParms paramsB = new TweenParms().Prop("localPosition", posB).Ease(EaseType.EaseOutQuad);
		if (swapToIdle) {
			paramsB.OnComplete(OnTileMoveComplete, matchItemB);
		}
		HOTween.To(matchItemA.transform, SWIPE_TIME_DELAY, paramsA);
		HOTween.To(matchItemB.transform, SWIPE_TIME_DELAY, paramsB);
	}

	/// <summary>
	/// Swaps the two Tiles in the grid and exchanges the items' points, without moving any
	/// transform. Callers pair it with DoSwapMotion or a fall tween so the visuals follow.
	/// </summary>
	void DoSwapTile(MatchItem a, MatchItem b)
	{
		TilePoint aPoint = a.point;
		TilePoint bPoint = b.point;

		Tile temp = tiles[aPoint.x, aPoint.y];
		tiles[aPoint.x, aPoint.y] = tiles[bPoint.x, bPoint.y];
		tiles[bPoint.x, bPoint.y] = temp;

		a.point = bPoint;
		b.point = aPoint;
	}

	/// <summary>
	/// Tween completion callback that sets the MatchItem passed as the first tween parameter back
	/// to Idle.
	/// </summary>
	void OnTileMoveComplete(TweenEvent data) {
		(data.parms[0] as MatchItem).tile.tileStatus = TileStatus.Idle;
	}

	/// <summary>
	/// Flies a star effect from the tile along a curve to (0, 150) in scene-panel space. Adding the
	/// grid and puzzle offsets moves a grid-local position into that space. Tile config ids whose
	/// integer value is below 1 get no star.
	/// </summary>
	void DoStarEffect(Vector3 pos, int type) {
		if (type < 1) {
			return;
		}
		pos += grid.transform.localPosition + puzzle.transform.localPosition;
		Transform effectTransform = GameObject.Instantiate(starEffectPrefabs[0]).transform;
		effectTransform.SetParent(scenePanel.transform);
		Vector3[] pathPoints1 = new Vector3[]{pos, new Vector3(0f, 150f, 0f)};
		effectTransform.localPosition = pos;
		HOTween.To(effectTransform, 0.8f, new TweenParms().Prop("localPosition", new PlugVector3Path(pathPoints1, EaseType.Linear, true, PathType.Curved)));
	}

	/// <summary>
	/// Waits the given delay before destroying the matched tiles; the delay is short for player
	/// matches and long for special tiles fired at level end.
	/// </summary>
	IEnumerator WaitDestroyMatchingTiles(MatchResult matchResult, float waitTime) {
		yield return new WaitForSeconds(waitTime);
		DestroyMatchingTiles(matchResult);
	}

	/// <summary>
	/// Resolves one match result tile by tile: it updates combo, event counts, customer and tile
	/// goals, gathers score data, and turns each cell into empty, bomb or upgraded. It then scores,
	/// checks the score goal and starts FillEmpty, even when there were no matches.
	/// </summary>
	void DestroyMatchingTiles(MatchResult matchResult) {
		List<ScoreData> scoreDatas = new List<ScoreData>();
		bool hasCustomerMatched = false;

		foreach (var match in matchResult.matches) {
			// combo rises once per match group, so two groups in one result followed by one
			// cascade group gives combo values 1, 2 and 3.
			combo++;
			maxCombo = Mathf.Max(maxCombo, combo);
			int matchTileAmount = match.Value.Count;
			for (int i = 0; i < matchTileAmount; i++) {
				TilePoint matchTilePoint = match.Value[i];
				MatchItem matchTile = FindTile(matchTilePoint);
				MatchResultTile matchResultTile = matchResult.matchResultTiles[matchTilePoint.x, matchTilePoint.y];
				CustomerConfigId customer = customerManager.CheckCustomers(matchTile.tile.tileConfigId);

				if (matchTile.tile.tileConfigId == TileConfigId.Pumpkin || matchTile.tile.tileConfigId == TileConfigId.CandyCane || matchTile.tile.tileConfigId == TileConfigId.EasterEgg) {
					pumpkinMatchCount++;
					pumpkinAmountText.text = "x" + GameUtil.FormatInteger(pumpkinMatchCount);
				}

				// At most one customer is served per call: the first matched tile that
				// CheckCustomers maps to a customer.
				if ((hasCustomerMatched == false) && (customer != CustomerConfigId.Empty)) {
					hasCustomerMatched = true;
					goalManager.CheckCustomerGoal(customer);
					SpawnServedItem(matchTile.transform.position, matchTile.tile.tileConfigId);
				}
				goalManager.CheckTileGoal(matchTile.tile.tileConfigId, matchTile.tile.tileLevel, matchResultTile.newTileLevel, matchResultTile.newTileType);

				// Score data uses the tile's level before SpawnDestroyEffect can upgrade it.
				scoreDatas.Add(new ScoreData(matchTile.transform.position, matchTile.tile.tileConfigId, matchTile.tile.tileLevel, customer, combo));

				// Instantiate explosion effect
				SpawnDestroyEffect(matchTile, matchResultTile.newTileLevel, matchResultTile.newTileType, matchResultTile.newTileConfigId);

				matchTile.tile.tileStatus = TileStatus.Idle;
			}
		}

		customerManager.ChangeServedCustomers(currentMode);
		scoreManager.CalculateScore(scoreDatas);
		AudioManager.Instance.PlaySfx("cash", false);
		goalManager.CheckScoreGoal(scoreManager.GetCurrentScore());
		
		StartCoroutine(FillEmpty());
	}

	/// <summary>
	/// Changes a matched cell according to its MatchResultTile. A Bomb result becomes a bento bomb,
	/// a Normal result empties and hides the cell, and a Match4 result upgrades it, optionally to a
	/// new kind. An explosion appears at the cell's grid position.
	/// </summary>
	void SpawnDestroyEffect(MatchItem matchItem, TileLevel newTileLevel, TileType newTileType, TileConfigId newTileConfigId) {
		// Captured first because the branches below overwrite tileConfigId, and the star effect
		// needs the original kind.
		TileConfigId orgTileConfigId = matchItem.tile.tileConfigId;
		matchItem.StopFlashEffect();

		if (newTileType == TileType.Bomb) {
			ChangeMatchItemToBentoBomb(matchItem);
		} else if (newTileLevel == TileLevel.Normal) {
			matchItem.tile.tileConfigId = TileConfigId.Empty;
			matchItem.GetComponent<SpriteRenderer>().gameObject.SetActive(false);
		} else if (newTileLevel == TileLevel.Match4) {
			if (newTileConfigId != TileConfigId.Empty) {
				matchItem.tile.tileConfigId = newTileConfigId;
			}
			UpgradeMatchItem(matchItem);
		}
		
		GameObject destroyEffect = GameObject.Instantiate(explosionPrefab);
		destroyEffect.transform.SetParent(effectArea);
		destroyEffect.transform.localPosition = new Vector3(matchItem.point.x * TILE_WIDTH, matchItem.point.y * -TILE_HEIGHT, -5f);
		DoStarEffect(destroyEffect.transform.localPosition, (int)orgTileConfigId);
	}

	/// <summary>
	/// Returns the first Match4 or Bomb tile found column by column, or (-1, -1) when none is left;
	/// ReadyGameTurn uses it to fire specials at level end.
	/// </summary>
	public TilePoint FindSpecialTilePoint() {
		TilePoint tilePoint = new TilePoint(-1, -1);
		for (int x = 0; x < GameState.TILE_WIDTH; x++) {
			for (int y = 0; y < GameState.TILE_HEIGHT; y++) {
				if (tiles[x, y].tileLevel == TileLevel.Match4 || tiles[x, y].tileType == TileType.Bomb) {
					tilePoint = new TilePoint(x, y);
					return tilePoint;
				}
			}
		}
		return tilePoint;
	}
	
	/// <summary>
	/// Started by name so StopCoroutine("DebugFindHint") can cancel pending hints; Unity stops
	/// string-started coroutines only by name.
	/// </summary>
	public void FindHint() {
		StartCoroutine("DebugFindHint");
	}
	
	/// <summary>
	/// After idleTimeHint seconds, puts the hint marker on the first tile of one possible swap. It
	/// does so only outside tutorials or when the tutorial allows hints.
	/// </summary>
	IEnumerator DebugFindHint() {
		yield return new WaitForSeconds(idleTimeHint);
		if (TutorialManager.Instance.currentTutorial == -1 || TutorialManager.Instance.canShowHint) {
			Dictionary<TilePoint, TileConfigId> hintTiles = FindHint(false);
			foreach (var matchTile in hintTiles) {
				hintTile = FindTile(matchTile.Key);
				hint.transform.localPosition = hintTile.transform.localPosition;
				hint.gameObject.SetActive(true);
				StartCoroutine(HideHint());
				break;
			}
		}
	}

	 /// <summary>
	 /// Hides the hint after idleTimeHint seconds, not HINT_DISPLAY_TIME. It then restarts the hint
	 /// timer with the shorter repeat delay, so hints recur every few seconds until a swap stops
	 /// them.
	 /// </summary>
	 IEnumerator HideHint() {
		yield return new WaitForSeconds(idleTimeHint);
		hint.gameObject.SetActive(false);
		idleTimeHint = SUBSEQUENT_IDLE_TIME_SHOW_HINT;
		StopCoroutine("DebugFindHint");
		StartCoroutine("DebugFindHint");
	}
	
	/// <summary>
	/// Runs after each turn settles. If moves or time are spent, it switches to DestroySpecial; in
	/// that mode it fires one remaining special tile per call, and when none remain it decides win
	/// or loss. Otherwise it checks for a possible move, asking for a reshuffle if there is none,
	/// and restarts the hint timer. Listed tutorial steps are advanced afterwards.
	/// </summary>
	public void ReadyGameTurn(bool hadMovedPreviously) {
		combo = 0;
		
		// Check end game due to moveslimit, show end game UI
		if ((currentMode == GameModeId.Normal && movesLeft == 0) ||
			(frenzyTimeLeft <= 0 && currentMode == GameModeId.Frenzy && (isDoingCount == 0 || isDoingCount == 1)) ||
		    (currentMode == GameModeId.DestroySpecial && isDoingCount == 0)) {
			curTile = null;
			choice.gameObject.SetActive(false);
			
			if (currentMode == GameModeId.DestroySpecial) {
				TilePoint specialTilePoint = FindSpecialTilePoint();
				// Each fired special tile goes through destroy, fill and cascade and comes back
				// here, so remaining specials are fired one per pass until FindSpecialTilePoint
				// returns (-1, -1).
				if (specialTilePoint.x != -1 && specialTilePoint.y != -1) {
					// Trigger Special Tile
					MatchResult specialMatchResult = matchManager.ManualTriggerSpecialTile(tiles, specialTilePoint);
					StartCoroutine(WaitDestroyMatchingTiles(specialMatchResult, WAIT_DESTROY_MATCHING_TILES_LONG));
				}
				else {
					isPlaying = false;
					// Check Goal and customer served goal
					
					GoalConfig achieveGoalConfig;
					int scoreWithCombo;
					// A day that misses its goals can still pass on a Score goal when score plus
					// maxCombo times HIGHEST_COMBO_SCORE_MULTIPLIER reaches the goal amount; any
					// other goal type loses at once.
					if (goalManager.CheckCompletedGoals() == false) {
						achieveGoalConfig = DayCollection.dayConfigs[GameState.Instance.currentDay].goalConfig;
						if (achieveGoalConfig.goalConfigId == GoalConfigId.Score) {
							scoreWithCombo = scoreManager.GetCurrentScore() + maxCombo * GameState.HIGHEST_COMBO_SCORE_MULTIPLIER;
							if (scoreWithCombo < achieveGoalConfig.amount) {
								ShowGameOverMenu();
								currentMode = GameModeId.Normal;
								return;
							}
						}
						else {
							ShowGameOverMenu();
							currentMode = GameModeId.Normal;
							return;
						}
					}				
					float delayTime = 0f;
					// The max combo bonus is granted only for combos above 1 and delays the result
					// check by one second.
					if (maxCombo > 1) {
						scoreManager.AddMaxComboBonus(delayTime);
						delayTime++;
					}

					Screen.sleepTimeout = SleepTimeout.SystemSetting;
					StartCoroutine(CheckWinOrLose(delayTime));
					StopCoroutine("DebugFindHint");
				}
			}
			else {
				if (currentMode == GameModeId.Frenzy) {
					notifyPanel.ShowPanel(NotifyType.TimesUp);
				}
				else if (currentMode == GameModeId.Normal) {
					notifyPanel.ShowPanel(NotifyType.NoMovesLeft);
				}
				
				// Resets the swap count and enters DestroySpecial after showing the times-up or
				// no-moves notice; the next ReadyGameTurn call starts firing specials.
				isDoingCount = 0;
				currentMode = GameModeId.DestroySpecial;
				hint.gameObject.SetActive(false);
				StopCoroutine("DebugFindHint");
			}
		}
		else if (currentMode == GameModeId.Normal || currentMode == GameModeId.Frenzy) {
			Dictionary<TilePoint, TileConfigId> hintTiles = null;
			// The no-move check runs only when at most one swap is unresolved, so it is skipped
			// while further swaps are still pending.
			if (isDoingCount == 1 || isDoingCount == 0) {
				// Check shuffle
				hintTiles = FindHint(false);
			}
			// An empty hint set means no swap can make a match, so the reshuffle notice is shown
			// and the swap count and hint timer are left as they are.
			if (hintTiles != null && hintTiles.Count == 0) {
				notifyPanel.ShowPanel(NotifyType.Reshuffle);
			}
			else {
				isDoingCount--;
				if (isDoingCount < 0) {
					isDoingCount = 0;
				}
				// SHOW HINT
				idleTimeHint = IDLE_TIME_SHOW_HINT;
				StopCoroutine("DebugFindHint");
				StartCoroutine("DebugFindHint");
				
				// set update
				Screen.sleepTimeout = SleepTimeout.NeverSleep;
				// Keeps the screen awake for SCREEN_TIMEOUT_TIME seconds of play after each
				// settled turn.
				idleTimeoutTime = SCREEN_TIMEOUT_TIME;
			}
		}

		// auto show next tutorial
		if (hadMovedPreviously && TutorialManager.Instance.currentTutorial != -1) {
			// Tutorial steps 1, 3, 5, 9 and 11 advance to the next step automatically after a
			// move, but not on the first ReadyGameTurn after the briefing.
			if (TutorialManager.Instance.currentTutorial == 1
				|| TutorialManager.Instance.currentTutorial == 3
				|| TutorialManager.Instance.currentTutorial == 5
				|| TutorialManager.Instance.currentTutorial == 9
				|| TutorialManager.Instance.currentTutorial == 11) {
				TutorialManager.Instance.ShowStageTutorial(TutorialManager.Instance.currentTutorial + 1, true);
			}
		}
	}
	
	/// <summary>
	/// Stores the new time, clamped at 0, and redraws the label and bar. Reaching 0 stops play and,
	/// if no swap is in flight, ends the turn at once; Update stops calling this once isPlaying is
	/// false. The label rounds up, so 3.2 seconds shows 4, and 30 of 60 seconds scales the bar to
	/// 0.5.
	/// </summary>
	public void UpdateFrenzyTimeLeft(float newFrenzyTimeLeft) {
		frenzyTimeLeft = newFrenzyTimeLeft;
		if (frenzyTimeLeft <= 0f) {
			frenzyTimeLeft = 0f;
			isPlaying = false;

			if(isDoingCount == 0) {
				ReadyGameTurn(true);
			}
		}
		frenzyTimeLabel.text = Mathf.CeilToInt(frenzyTimeLeft).ToString();
		frenzyTimeBar.localScale = new Vector3(frenzyTimeLeft / initialFrenzyTime, 1, 1);
	}

	public int GetMovesLeft() {
		return movesLeft;
	}
	
	public int GetMaxCombo() {
		return maxCombo;
	}
	
	/// <summary>
	/// After the combo-bonus delay, applies a win or shows the game over menu. A win shows the win
	/// menu, records score and ranking, unlocks the next day or fills roadblock passes, grants
	/// score as zeny and event tiles to the event total, then saves to the server.
	/// </summary>
	IEnumerator CheckWinOrLose(float delayTime) {
		yield return new WaitForSeconds(delayTime);
		
		if (goalManager.CheckCompletedGoals()) {
			int currentScore = scoreManager.GetCurrentScore();
			
			// MENU
			float showStarTime = 0f;

			showStarTime = MenuManager.Instance.winMenu.ShowMenu (currentScore, customerManager.customerServed, pumpkinMatchCount);
			GameState.Instance.UpdateRankingScore(currentScore);
			GameState.Instance.me.SortRanking();
			GameState.Instance.me.SetDayScore(GameState.Instance.currentDay, currentScore);

			StartCoroutine("OnWinMenuFinishShowStarRating", showStarTime);
			
			// Check actual picked gacha config
			DayConfig dayConfig = DayCollection.dayConfigs[GameState.Instance.currentDay];
			
			// Unlock next day if necessary
			if (dayConfig.dayMode == DayMode.Normal || dayConfig.dayMode == DayMode.Frenzy) {
				int oldUnlocked = GameState.Instance.me.unlockedDay;
				// The next day is unlocked only when the day just won is the furthest unlocked
				// day, so replays of earlier days never move progress.
				if (oldUnlocked == GameState.Instance.currentDay) {
					int nextDay = GameState.Instance.currentDay + 1;
					GameState.Instance.me.SetUnlockedDay(nextDay);
					if (nextDay < GameState.DAY_COUNT) {
						GameState.Instance.me.SetTravelToLevel(1);
						// Reaching day 100 or 200 re-initialises the upgrade menu.
						if (nextDay == 100 || nextDay == 200) {
							MenuManager.Instance.upgradeMenu.Init();
						}
					}

					// GOOGLE ANALYTICS
					SA_Singleton<AndroidGoogleAnalytics>.instance.SendEvent("progression", "completed_stage", "stage", GameState.Instance.currentDay);
				}

				if (TutorialManager.Instance.currentTutorial != -1) {
					// Winning inside the first tutorial block (steps up to 7) saves stage 8, and
					// inside the second (up to 13) saves stage 14, so the tutorial resumes at the
					// next block.
					if (TutorialManager.Instance.currentTutorial <= 7) {
						GameState.Instance.me.SetTutorialStage(8);
					}
					else if (TutorialManager.Instance.currentTutorial <= 13) {
						GameState.Instance.me.SetTutorialStage(14);
					}
				}

				SetAchievement();
			}
			else if (dayConfig.dayMode == DayMode.Roadblock) {
				List<string> roadBlockData = GameState.Instance.me.GetRoadBlockData(dayConfig.roadblockId);
				// A won roadblock day tops its stored entries up to three "pass" entries; with one
				// stored entry, two are added.
				int fakeFriendCount = 3;
				if (roadBlockData != null) {
					fakeFriendCount -= roadBlockData.Count;
				}
				for (int i = 0; i < fakeFriendCount; i++) {
					GameState.Instance.me.SetRoadBlockData(dayConfig.roadblockId, "pass");
				}
			}

			GameState.Instance.me.SetZeny(GameState.Instance.me.zeny + currentScore);

			if(GameState.HALLOWEEN_EVENT) {
				GameState.Instance.me.SetPumpkin2016Count(GameState.Instance.me.pumpkin2016Count + pumpkinMatchCount);
			}
			else if (GameState.XMAS_EVENT) {
				GameState.Instance.me.SetCandyCane2016Count(GameState.Instance.me.candyCane2016Count + pumpkinMatchCount);
			}
			else if (GameState.EASTER_EVENT) {
				GameState.Instance.me.SetEasterEgg2017Count(GameState.Instance.me.easterEgg2017Count + pumpkinMatchCount);
			}
			
			// Marks the player as due for a rating prompt once they pass DAY_ASK_RATING, only if
			// they were never asked (-1) and gender is 0.
			if (GameState.Instance.currentDay >= GameState.DAY_ASK_RATING && GameState.Instance.me.isAskRating == -1 && GameState.Instance.me.gender == 0) {
				GameState.Instance.me.SetIsAskRating(0);
			}

			GameState.Instance.SaveDataToServer(SaveDataType.USER, true);

			currentMode = GameModeId.Normal;
		}
		else {
			ShowGameOverMenu();
			currentMode = GameModeId.Normal;
		}
	}

	/// <summary>
	/// Offers a continue only while continueMovesCount is above zero.
	/// </summary>
	void ShowGameOverMenu() {
		bool allowContinue;
		if (continueMovesCount > 0) {
			allowContinue = true;
		}
		else {
			allowContinue = false;
		}
		MenuManager.Instance.gameOverMenu.ShowMenu(allowContinue);
	}
	
	/// <summary>
	/// On the first 3-star result for a Normal or Frenzy day, grants the diamond reward and saves
	/// it at once. After the star animation time it shows the reward menu if one was granted and
	/// re-enables the win menu's buttons.
	/// </summary>
	IEnumerator OnWinMenuFinishShowStarRating(float showStarTime) {
		bool hasReward = false;
		DayConfig dayConfig = DayCollection.dayConfigs[GameState.Instance.currentDay];
		if (dayConfig.dayMode == DayMode.Normal || dayConfig.dayMode == DayMode.Frenzy) {
			if (DayCollection.GetDayStarRating(GameState.Instance.currentDay, scoreManager.GetCurrentScore()) == 3) {
				if (GameState.Instance.me.HasThreeStarReward(GameState.Instance.currentDay) == false) {
					GameState.Instance.me.SetDiamond(GameState.Instance.me.diamond + GameState.THREE_STAR_DIAMOND_REWARD);
					GameState.Instance.me.AddThreeStarReward(GameState.Instance.currentDay);
					
					GameState.Instance.askedToOverwriteData = false;
					GameState.Instance.SaveDataToServer(SaveDataType.IRREPLACEABLE, true);
					hasReward = true;
				}
			}
		}
		yield return new WaitForSeconds(showStarTime);
		if (hasReward) {
			MenuManager.Instance.dayCompletedRewardMenu.ShowMenu(GameState.Instance.currentDay);
		}
		MenuManager.Instance.winMenu.EnableButtons();
	}

	/// <summary>
	/// Checks the board after a player swap (a and b set) or a fall (both null). Matched tiles are
	/// locked as Moving; after a short delay the matches are destroyed, or a failed player swap is
	/// reversed. A check that finds nothing and moved nothing ends the turn.
	/// </summary>
	IEnumerator CheckMatch3Tile(MatchItem a, MatchItem b) {
		MatchResult matchResult = matchManager.FindMatch(tiles, a, b, true);
		foreach (var match in matchResult.matches) {
			int matchTileAmount = match.Value.Count;
			for (int i = 0; i < matchTileAmount; i++) {
				MatchItem matchTile = FindTile(match.Value[i]);
				matchTile.tile.tileStatus = TileStatus.Moving;
			}
		}

		if (HasMatch(matchResult.matches) == true) {
			// On a successful swap, a swapped tile that is not part of the match is freed
			// immediately; matched tiles stay Moving until destroyed.
			if (a != null && a.tile.tileStatus != TileStatus.Moving) {
				a.tile.tileStatus = TileStatus.Idle;
			}
			if (b != null && b.tile.tileStatus != TileStatus.Moving) {
				b.tile.tileStatus = TileStatus.Idle;
			}
		}
		else {
			if (a != null) {
				a.tile.tileStatus = TileStatus.Moving;
			}
			if (b != null) {
				b.tile.tileStatus = TileStatus.Moving;
			}
		}

		yield return new WaitForSeconds(CHECK_MATCH_TIME_DELAY);

		if (HasMatch(matchResult.matches) == true) {
			// Decrease moves by 1
			if(a && b){
				if(currentMode == GameModeId.Normal) { 
					UpdateMovesLeft(movesLeft - 1);
				}
			}
			
			StartCoroutine(WaitDestroyMatchingTiles(matchResult, WAIT_DESTROY_MATCHING_TILES_SHORT));
		}
		else if (a != null && b != null) {
			// A swap that made no match is reversed, and the swap-back tween returns both tiles to
			// Idle. FillEmpty then finds nothing to fill, so it reaches ReadyGameTurn, which
			// releases the swap count.
			a.tile.tileStatus = TileStatus.Moving;
			b.tile.tileStatus = TileStatus.Moving;
			DoSwapTile(a, b);
			DoSwapMotion(a, b, true);
			
			StartCoroutine(FillEmpty());
			
			// AFTER SWAP BACK, SHOW HINT
			idleTimeHint = IDLE_TIME_SHOW_HINT;
			StopCoroutine("DebugFindHint");
			StartCoroutine("DebugFindHint");

		}
		else {
			ReadyGameTurn(true);
		}
	}

	/// <summary>
	/// True when FindMatch reported at least one match group.
	/// </summary>
	bool HasMatch(Dictionary<int, List<TilePoint>> matches) {
		if (matches.Count > 0) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Records every achievement whose required value equals the day just won and that can be
	/// claimed on this platform but is not yet held. Google achievements are also unlocked when the
	/// player is signed in and connected. Data is saved once if anything changed.
	/// </summary>
	public void SetAchievement()
	{
		bool hasUpdateAchievement = false;

		int passedDay = GameState.Instance.currentDay;
		foreach (var data in AchievementCollection.achievementConfigs) {
			if (passedDay == data.Value.requireValue
			    	&& AchievementCollection.CanClaimOnThisPlatform(data.Key)
				    && GameState.Instance.me.HasAchievement(data.Key) == false) {
				GameState.Instance.me.SetAchievement(data.Key, false);
				if (data.Value.achievementRewardType == AchievementRewardType.GoogleReward) {
					if (GameState.Instance.me.hasLoginToGoogle && GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
						SA_Singleton<GooglePlayManager>.instance.UnlockAchievementById(data.Value.achievementKey);
					}
				}
				hasUpdateAchievement = true;
			}
		}
		
		if (hasUpdateAchievement == true) {
			GameState.Instance.SaveDataToServer(SaveDataType.USER, true);
		}
	}

	/// <summary>
	/// Handles a touch press or drag over the board. In Normal mode it acts only when no swap is
	/// pending; in Frenzy mode it allows swaps during cascades; it never acts in DestroySpecial or
	/// while play is stopped. A tap selects, a second tap on an orthogonal neighbour swaps, and a
	/// drag onto a neighbour swaps.
	/// </summary>
	public void OnMouseDownAt(Vector3 position, bool isNewInteraction, int touchId) {
		if ((isDoingCount == 0 || currentMode != GameModeId.Normal) && (currentMode != GameModeId.DestroySpecial) && (isPlaying == true)) {
			RaycastHit[] hits;
			hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(position), Mathf.Infinity, matchItemLayerMask);
			if (hits.Length > 0) {
				MatchItem item = hits[0].collider.gameObject.GetComponent<MatchItem>();
				// Outside tutorials the tile must be Idle and non-empty. The second clause passes
				// whenever clickableTiles is null or lists this tile's point.
				if ((item.tile.tileStatus == TileStatus.Idle && item.tile.IsEmpty == false && TutorialManager.Instance.currentTutorial == -1)
					|| (TutorialManager.Instance.clickableTiles == null
						|| TutorialManager.Instance.clickableTiles.ContainsKey(item.point))) {
					if (isNewInteraction) {
						curTileReselected = false;
						if (curTile == null) {
							// curTile is Empty
							SelectFirstTile(item);
						}
						else {
							// Grid distance as |dx| + |dy|, so (2,3) to (3,3) is 1 and can swap,
							// while a diagonal such as (2,3) to (3,4) is 2 and counts as a new
							// selection.
							int pointDistance = Mathf.Abs(curTile.point.x - item.point.x) + Mathf.Abs(curTile.point.y - item.point.y);
							if (pointDistance > 1) {
								SelectFirstTile(item);
							}
							else if (pointDistance == 1) {
								if (curTile.tile.tileStatus == TileStatus.Idle) {
									// Swap Idle
									PlayerSwapTile(item);
								}
							}
							else {
								// pointDistance == 0
								curTileReselected = true;
							}
						}
					}
					else {
						// While dragging, moving more than one cell away drops the selection, and
						// reaching a neighbour swaps, which allows swipe swaps.
						if (curTile != null) {
							int pointDistance = Mathf.Abs(curTile.point.x - item.point.x) + Mathf.Abs(curTile.point.y - item.point.y);
							if (pointDistance > 1) {
								curTile = null;
								choice.gameObject.SetActive(false);
							}
							else if (pointDistance == 1) {
								if (curTile.tile.tileStatus == TileStatus.Idle) {
									// Swap Idle
									PlayerSwapTile(item);
								}
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Deselects on release only when the same tile was pressed again, as flagged by
	/// curTileReselected.
	/// </summary>
	public void OnMouseUpAt(Vector3 position) {
		RaycastHit[] hits;
		hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(position), Mathf.Infinity, matchItemLayerMask);
		if (hits.Length > 0) {
			MatchItem item = hits[0].collider.gameObject.GetComponent<MatchItem>();
			if (curTile && item == curTile && curTileReselected == true) {
				curTile = null;
				choice.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Stops the frenzy clock and hint-free play and freezes FrenzyModeCountdown until ResumeGame.
	/// </summary>
	public void PauseGame() {
		isPlaying = false;
		isPauseGame = true;
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
	}
	
	/// <summary>
	/// Play resumes only if the level had started; resuming during the briefing or countdown leaves
	/// input off.
	/// </summary>
	public void ResumeGame() {
		Time.timeScale = 1f;
		isPauseGame = false;
		
		if (hasStarted) {
			isPlaying = true;
		}
		
		// set update
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		idleTimeoutTime = SCREEN_TIMEOUT_TIME;
	}
	
	/// <summary>
	/// Fills currentDayTileConfigIds. Tutorial steps 0 and 8 use a fixed set of five kinds.
	/// Otherwise a tile-collection goal puts its kind in slot 0, and the remaining slots are drawn
	/// at random without repeats from the normal kinds the player has unlocked (level above 0).
	/// </summary>
	private void InitCurrentDayTileConfigIds(GoalConfig goalConfig) {
		List<TileConfigId> normalTileConfigIds = new List<TileConfigId>();

		// special tutorial for first time playing the game
		// always use same tiles
		// coffee, onigiri, noodle, juice, sandwich
		if (TutorialManager.Instance.currentTutorial == 0 || TutorialManager.Instance.currentTutorial == 8) {
			currentDayTileConfigIds[0] = TileConfigId.Coffee;
			currentDayTileConfigIds[1] = TileConfigId.Onigiri;
			currentDayTileConfigIds[2] = TileConfigId.CupRamen;
			currentDayTileConfigIds[3] = TileConfigId.Juice;
			currentDayTileConfigIds[4] = TileConfigId.Sandwich;
		}
		else {
			int listCount = TileCollection.normalTileConfigIds.Count;
			
			for (int i = 0; i < listCount; i++) {
				TileConfigId tileConfigId = TileCollection.normalTileConfigIds[i];
				if (GameState.Instance.me.GetTileLevel(tileConfigId) > 0) {
					normalTileConfigIds.Add(tileConfigId);
				}
			}

			TileConfigId collectTileConfigId = TileConfigId.Empty;
			// The goal's kind is forced into the day only for Tile goals whose item is not 16.
			if (goalConfig != null && goalConfig.goalConfigId == GoalConfigId.Tile && goalConfig.item != 16) {
				collectTileConfigId = (TileConfigId)goalConfig.item;
			}
			
			int startIndex = 0;
			if (collectTileConfigId != TileConfigId.Empty) {
				currentDayTileConfigIds[0] = collectTileConfigId;
				startIndex = 1;
				
				for (int i = 0; i < normalTileConfigIds.Count; i++) {
					if (normalTileConfigIds[i] == collectTileConfigId) {
						// Removes the goal kind from the pool so the draw below cannot place it
						// twice.
						normalTileConfigIds.RemoveAt(i);
						break;
					}
				}
			}
			
			// Drawing without replacement requires the pool to hold at least as many unlocked
			// kinds as slots remain.
			for (int i = startIndex; i < currentDayTileConfigIds.Length; i++) {
				int randomIndex = Random.Range(0, normalTileConfigIds.Count);
				currentDayTileConfigIds[i] = normalTileConfigIds[randomIndex];
				normalTileConfigIds.RemoveAt(randomIndex);
			}
		}
	}
	
	/// <summary>
	/// Stores the selection and moves the marker onto it.
	/// </summary>
	void SelectFirstTile(MatchItem selectedTile) {
		curTile = selectedTile;
		choice.transform.localPosition = curTile.transform.localPosition;
		choice.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Starts a player swap. Both tiles are locked as Matching, the swap count rises, and the grid
	/// and positions are swapped without idle callbacks because CheckMatch3Tile takes over their
	/// status. The selection and any pending hint are cleared.
	/// </summary>
	void PlayerSwapTile(MatchItem selectedTile) {
		curTile.tile.tileStatus = TileStatus.Matching;
		selectedTile.tile.tileStatus = TileStatus.Matching;
		isDoingCount++;
		DoSwapTile(curTile, selectedTile);
		DoSwapMotion(curTile, selectedTile, false);
		StartCoroutine(CheckMatch3Tile(curTile, selectedTile));
		curTile = null;
		choice.gameObject.SetActive(false);
		StopCoroutine("DebugFindHint");
	}
	
	/// <summary>
	/// Sets, rather than adds to, the moves left and updates the label.
	/// </summary>
	public void UpdateMovesLeft(int newMovesLeft) {
		movesLeft = newMovesLeft;
		movesAmount.text = movesLeft.ToString();
	}

	/// <summary>
	/// Spawns a served-item icon at the tile's canvas position and tweens it to (-40, 640) in the
	/// score area over 0.4 seconds.
	/// </summary>
	private void SpawnServedItem(Vector3 tilePosition, TileConfigId tileConfigId) {
		GameObject clone = GameObject.Instantiate(servedItemPrefab);
		clone.transform.SetParent(scoreArea.transform);
		
		RectTransform cloneRectTransform = clone.GetComponent<RectTransform>();
		cloneRectTransform.localScale = Vector3.one;
		
		TileConfig tileConfig = TileCollection.tileConfigs[tileConfigId];
		
		clone.GetComponent<Image>().sprite = GameState.Instance.loadSprite("Materials/tiles/" + tileConfig.spriteName);
		cloneRectTransform.anchoredPosition = GameState.Instance.ConvertWorldToCanvas(tilePosition);
		HOTween.To(cloneRectTransform, 0.4f, new TweenParms().Prop("anchoredPosition", new Vector2(-40f, 640f)).Ease(EaseType.EaseOutCirc));
	}
	
	/// <summary>
	/// Hides every powerup slot, then fills one slot per active level powerup in dictionary order
	/// and applies its board effect. Slots stay hidden during seasonal events, but the effects
	/// still apply. The number of active powerups must not exceed powerupIcons.Length.
	/// </summary>
	void InitPowerups() {
		for (int i = 0; i < powerupIcons.Length; i++) {
			powerupIcons[i].transform.parent.gameObject.SetActive(false);
		}
		
		int powerupIndex = 0;
		foreach (var levelPowerup in GameState.Instance.levelPowerups) {
			if (levelPowerup.Value == true) {
				powerupIcons[powerupIndex].sprite = GameState.Instance.loadSprite("Materials/Icons/" + PowerupCollection.powerupConfigs[levelPowerup.Key].spriteName);
				powerupIcons[powerupIndex].transform.parent.gameObject.SetActive(true);

				if (GameState.HALLOWEEN_EVENT || GameState.XMAS_EVENT || GameState.EASTER_EVENT) {
					powerupIcons[powerupIndex].transform.parent.gameObject.SetActive(false);
				}

				powerupIndex++;
			
				switch (levelPowerup.Key) {
					case PowerupConfigId.BentoBomb: {
						InitBentoBombPowerup();
						break;
					}
					case PowerupConfigId.ThreePowerup: {
						InitThreePowerup();
						break;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Turns one random Normal, non-bomb, non-pumpkin-type tile into a bento bomb. A cell is
	/// rejected if any of six neighbour pairs (two left, two right, two up, two down, left with
	/// right, up with down) share a kind; pairs that run off the board return null from FindTile
	/// and pass. Random cells are drawn until one qualifies.
	/// </summary>
	void InitBentoBombPowerup() {
		while (true) {
			int x = Random.Range(0, GameState.TILE_WIDTH);
			int y = Random.Range(0, GameState.TILE_HEIGHT);
			
			MatchItem matchItem = FindTile(new TilePoint(x, y));
			if (matchItem.tile.tileLevel == TileLevel.Normal && 
				matchItem.tile.tileType != TileType.Bomb &&
				matchItem.tile.tileType != TileType.Pumpkin) {
				MatchItem compareItemA = FindTile(new TilePoint(x - 1, y));
				MatchItem compareItemB = FindTile(new TilePoint(x - 2, y));
				if (compareItemA == null || compareItemB == null || (compareItemA != null && compareItemB != null && compareItemA.tile.tileConfigId != compareItemB.tile.tileConfigId)) {
					compareItemA = FindTile(new TilePoint(x + 1, y));
					compareItemB = FindTile(new TilePoint(x + 2, y));
					if (compareItemA == null || compareItemB == null || (compareItemA != null && compareItemB != null && compareItemA.tile.tileConfigId != compareItemB.tile.tileConfigId)) {
						compareItemA = FindTile(new TilePoint(x, y - 1));
						compareItemB = FindTile(new TilePoint(x, y - 2));
						if (compareItemA == null || compareItemB == null || (compareItemA != null && compareItemB != null && compareItemA.tile.tileConfigId != compareItemB.tile.tileConfigId)) {
							compareItemA = FindTile(new TilePoint(x, y + 1));
							compareItemB = FindTile(new TilePoint(x, y + 2));
							if (compareItemA == null || compareItemB == null || (compareItemA != null && compareItemB != null && compareItemA.tile.tileConfigId != compareItemB.tile.tileConfigId)) {
								compareItemA = FindTile(new TilePoint(x - 1, y));
								compareItemB = FindTile(new TilePoint(x + 1, y));
								if (compareItemA == null || compareItemB == null || (compareItemA != null && compareItemB != null && compareItemA.tile.tileConfigId != compareItemB.tile.tileConfigId)) {
									compareItemA = FindTile(new TilePoint(x, y - 1));
									compareItemB = FindTile(new TilePoint(x, y + 1));
									if (compareItemA == null || compareItemB == null || (compareItemA != null && compareItemB != null && compareItemA.tile.tileConfigId != compareItemB.tile.tileConfigId)) {
										goalManager.CheckTileGoal(matchItem.tile.tileConfigId, matchItem.tile.tileLevel, TileLevel.Normal, TileType.Bomb);
										ChangeMatchItemToBentoBomb(matchItem);
										break;
									}
								}
							}
						}
					}
				}
			}
			
		}
	}
	
	/// <summary>
	/// Upgrades three random eligible tiles to Match4. Upgraded cells are no longer Normal, so the
	/// three cells are always distinct. Each upgrade is reported to goalManager.
	/// </summary>
	void InitThreePowerup() {
		int spawnMatch4 = 0;
		while (true) {
			int x = Random.Range(0, GameState.TILE_WIDTH);
			int y = Random.Range(0, GameState.TILE_HEIGHT);
			
			MatchItem matchItem = FindTile(new TilePoint(x, y));
			if (matchItem.tile.tileLevel == TileLevel.Normal && 
				matchItem.tile.tileType != TileType.Bomb &&
				matchItem.tile.tileType != TileType.Pumpkin) {
				goalManager.CheckTileGoal(matchItem.tile.tileConfigId, matchItem.tile.tileLevel, TileLevel.Match4, matchItem.tile.tileType);
				UpgradeMatchItem(matchItem);
				spawnMatch4++;
				if (spawnMatch4 == 3) {
					break;
				}
			}
			
		}
	}
	
	/// <summary>
	/// Resets the tile to a Normal-level bomb with the bento sprite and leaves it Idle so it can be
	/// swapped.
	/// </summary>
	void ChangeMatchItemToBentoBomb(MatchItem matchItem) {
		matchItem.tile.tileLevel = TileLevel.Normal;
		matchItem.tile.tileType = TileType.Bomb;
		matchItem.tile.tileConfigId = TileConfigId.BentoBomb;
		matchItem.GetComponent<SpriteRenderer>().sprite = TileCollection.tileConfigs[matchItem.tile.tileConfigId].sprite;
		matchItem.ShowFlashEffect();
		matchItem.tile.tileStatus = TileStatus.Idle;
	}

	void ChangeMatchItemToPumpkin(MatchItem matchItem) {
		matchItem.tile.tileLevel = TileLevel.Normal;
		matchItem.tile.tileType = TileType.Pumpkin;
		matchItem.tile.tileConfigId = TileConfigId.Pumpkin;
		matchItem.GetComponent<SpriteRenderer>().sprite = TileCollection.tileConfigs[matchItem.tile.tileConfigId].sprite;
		matchItem.ShowFlashEffect();
		matchItem.tile.tileStatus = TileStatus.Idle;
	}

	/// <summary>
	/// Candy canes, like Easter eggs, use TileType.Pumpkin, so any check on that type also covers
	/// them; only tileConfigId tells them apart.
	/// </summary>
	void ChangeMatchItemToCandyCane(MatchItem matchItem) {
		matchItem.tile.tileLevel = TileLevel.Normal;
		matchItem.tile.tileType = TileType.Pumpkin;
		matchItem.tile.tileConfigId = TileConfigId.CandyCane;
		matchItem.GetComponent<SpriteRenderer>().sprite = TileCollection.tileConfigs[matchItem.tile.tileConfigId].sprite;
		matchItem.ShowFlashEffect();
		matchItem.tile.tileStatus = TileStatus.Idle;
	}

	void ChangeMatchItemToEasterEgg(MatchItem matchItem) {
		matchItem.tile.tileLevel = TileLevel.Normal;
		matchItem.tile.tileType = TileType.Pumpkin;
		matchItem.tile.tileConfigId = TileConfigId.EasterEgg;
		matchItem.GetComponent<SpriteRenderer>().sprite = TileCollection.tileConfigs[matchItem.tile.tileConfigId].sprite;
		matchItem.ShowFlashEffect();
		matchItem.tile.tileStatus = TileStatus.Idle;
	}
	
	/// <summary>
	/// Marks the tile Match4 and shows its kind's Match4 sprite; the kind itself does not change.
	/// </summary>
	void UpgradeMatchItem(MatchItem matchItem) {
		matchItem.tile.tileLevel = TileLevel.Match4;
		matchItem.GetComponent<SpriteRenderer>().sprite = TileCollection.tileConfigs[matchItem.tile.tileConfigId].spriteMatch4;
		matchItem.ShowFlashEffect();
	}
	
	public void ReshuffleTiles() {
		StartCoroutine("DoReshuffleTiles");
	}
	
	/// <summary>
	/// Stops input, then makes up to 12 random swaps. Each swap pairs the first remaining point
	/// with a random one, and both are removed from the pool. Afterwards any matches go through the
	/// normal destroy path, and FillEmpty returns the turn to ReadyGameTurn even when nothing
	/// matched.
	/// </summary>
	IEnumerator DoReshuffleTiles() {
		isPlaying = false;
		yield return new WaitForSeconds(RESHUFFLE_WAIT_TIME);
		
		List<TilePoint> tilePoints = new List<TilePoint>();
		for(int x = 0; x < GameState.TILE_WIDTH; x++) {
			for(int y = 0; y < GameState.TILE_HEIGHT; y++) {
				tilePoints.Add(new TilePoint(x, y));
			}
		}
		
		for(int i = 0; i < 12; i++) {
			int startIndex = 0;
			int endIndex = Random.Range(0, tilePoints.Count);
			if (startIndex != endIndex) {
				MatchItem matchItemA = FindTile(tilePoints[startIndex]);
				MatchItem matchItemB = FindTile(tilePoints[endIndex]);

				matchItemA.tile.tileStatus = TileStatus.Matching;
				matchItemB.tile.tileStatus = TileStatus.Matching;
				DoSwapTile(matchItemA, matchItemB);
				DoSwapMotion(matchItemA, matchItemB, true);
			}
			
			// Removing index 0 shifts the list, so the partner is then at endIndex - 1. With
			// endIndex 7, p0 and p7 swap, p0 is removed, and p7 is removed from index 6. When
			// endIndex is 0 nothing swapped and only one point goes.
			tilePoints.RemoveAt(startIndex);
			if ((endIndex - 1) >= 0) {
				tilePoints.RemoveAt(endIndex - 1);
			}
			if (tilePoints.Count == 0) {
				break;
			}
		}

		isPlaying = true;
		MatchResult matchResult = matchManager.FindMatch(tiles, null, null, true);
		StartCoroutine(WaitDestroyMatchingTiles(matchResult, RESHUFFLE_WAIT_TIME));
	}
	
	/// <summary>
	/// Returns an active event's tile with that event's appear chance, but only when no tutorial
	/// runs, isCustomer is false, the player has seen the event, and fewer than three of that
	/// event's tiles are on the board. Otherwise it returns a random kind from today's set. Only
	/// the first active event in the order Halloween, Christmas, Easter is considered.
	/// </summary>
	public TileConfigId RandomTile(bool isCustomer) {
		TileConfigId tileConfigId = TileConfigId.Coffee;
		bool hasSpecialTile = false;;

		if(isTutorialStage == false && isCustomer == false) {
			if (GameState.Instance.tempPumpkinTimeLeft >= 0 && GameState.HALLOWEEN_EVENT && GameState.Instance.me.hasShownPumpkin2016) {
				
				float pumpkinRandom = Random.Range(0f, 1f);
				if (pumpkinRandom < GameState.PUMPKIN_APPEAR_CHANCE) {
					int pumpkinCount = 0;
					for (int x = 0; x < GameState.TILE_WIDTH; x++) {
						for (int y = 0; y < GameState.TILE_HEIGHT; y++) {
							if (tiles[x, y] != null && tiles[x, y].tileConfigId == TileConfigId.Pumpkin) {
								pumpkinCount++;
							}
							
							// This break leaves only the inner loop, but the count only grows, so
							// the limit check below is still correct.
							if (pumpkinCount >= PUMPKIN_MAX_COUNT) {
								break;
							}
						}
					}
					
					if (pumpkinCount < PUMPKIN_MAX_COUNT) {
						tileConfigId = TileConfigId.Pumpkin;
						hasSpecialTile = true;
					}
				}
			}
			else if (GameState.Instance.tempCandyCaneTimeLeft >= 0 && GameState.XMAS_EVENT && GameState.Instance.me.hasShownCandyCane2016) {
				
				float candyCaneRandom = Random.Range(0f, 1f);
				if (candyCaneRandom < GameState.CANDY_CANE_APPEAR_CHANCE) {
					int candyCaneCount = 0;
					for (int x = 0; x < GameState.TILE_WIDTH; x++) {
						for (int y = 0; y < GameState.TILE_HEIGHT; y++) {
							if (tiles[x, y] != null && tiles[x, y].tileConfigId == TileConfigId.CandyCane) {
								candyCaneCount++;
							}
							
							if (candyCaneCount >= CANDY_CANE_MAX_COUNT) {
								break;
							}
						}
					}
					
					if (candyCaneCount < CANDY_CANE_MAX_COUNT) {
						tileConfigId = TileConfigId.CandyCane;
						hasSpecialTile = true;
					}
				}
			}
			else if (GameState.Instance.tempEasterTimeLeft >= 0 && GameState.EASTER_EVENT && GameState.Instance.me.hasShownEaster2017) {
				
				float easterEggRandom = Random.Range(0f, 1f);
				if (easterEggRandom < GameState.EASTER_EGG_APPEAR_CHANCE) {
					int easterEggCount = 0;
					for (int x = 0; x < GameState.TILE_WIDTH; x++) {
						for (int y = 0; y < GameState.TILE_HEIGHT; y++) {
							if (tiles[x, y] != null && tiles[x, y].tileConfigId == TileConfigId.EasterEgg) {
								easterEggCount++;
							}
							
							if (easterEggCount >= EASTER_EGG_MAX_COUNT) {
								break;
							}
						}
					}
					
					if (easterEggCount < EASTER_EGG_MAX_COUNT) {
						tileConfigId = TileConfigId.EasterEgg;
						hasSpecialTile = true;
					}
				}
			}
		}
		if (hasSpecialTile == false) {
			tileConfigId = currentDayTileConfigIds[Random.Range(0, currentDayTileConfigIds.Length)];
		}
		return tileConfigId;
	}
	
	/// <summary>
	/// Keeps the selection and hint markers on their tiles while those tiles tween. While playing,
	/// it counts down the screen-awake timer and the frenzy clock every frame.
	/// </summary>
	void Update() {
		if (choice.gameObject.activeSelf && curTile) {
			choice.transform.localPosition = curTile.transform.localPosition;
		}
		
		if (hint.gameObject.activeSelf && hintTile) {
			hint.transform.localPosition = hintTile.transform.localPosition;
		}
		
		if (isPlaying == true) {
			if (idleTimeoutTime <= 0f) {
				Screen.sleepTimeout = SleepTimeout.SystemSetting;
			}
			else {
				idleTimeoutTime -= Time.deltaTime;
			}
			
			if (currentMode == GameModeId.Frenzy) {
				UpdateFrenzyTimeLeft(frenzyTimeLeft - Time.deltaTime);
			}
		}
	}
	
	/// <summary>
	/// Restores the mode for the day after a continue is granted. Non-Normal days return to Frenzy.
	/// </summary>
	public void OnGameOverContinue() {
		if (DayCollection.dayConfigs[GameState.Instance.currentDay].dayMode == DayMode.Normal) {
			currentMode = GameModeId.Normal;
			customerManager.OnGameOverContinue();
		}
		else {
			currentMode = GameModeId.Frenzy;
			customerManager.OnGameOverContinue();
		}
	}
	
	/// <summary>
	/// Starts play after the goal briefing. Frenzy days first run the countdown. Normal and
	/// Roadblock days, which also play in Frenzy mode, start at once, hook input and open the first
	/// turn.
	/// </summary>
	public void OnBriefingEnded() {
		if (TutorialManager.Instance.currentTutorial != -1) {
			TutorialManager.Instance.ShowStageTutorial(TutorialManager.Instance.currentTutorial, true);
		}
		if (DayCollection.dayConfigs[GameState.Instance.currentDay].dayMode == DayMode.Frenzy) {
			frenzyCountdownLabel.gameObject.SetActive(true);
			StartCoroutine(FrenzyModeCountdown());
		}
		else {
			hasStarted = true;
			isPlaying = true;
			EnableButtons(true);
			ControlManager.Instance.OnMouseDownFunc = OnMouseDownAt;
			ControlManager.Instance.OnMouseUpFunc = OnMouseUpAt;
			ReadyGameTurn(false);
		}
	}
	
	public void EnableButtons(bool isEnable) {
		pauseButton.interactable = isEnable;
	}
	
	/// <summary>
	/// Shows 3, 2, 1 and GO, then starts play when the floor of timeLeft goes negative. timeLeft
	/// falls four units per second of Time.deltaTime, and the decrement is skipped while paused.
	/// The label changes only when the floored value changes.
	/// </summary>
	IEnumerator FrenzyModeCountdown() {
		float timeLeft = 4f;
		float timeScale = 4f;
		int currentTime = -1;
		bool changeTime = false;

		Debug.Log("start countdown: "+ isPauseGame);
		while (true) {
			if (isPauseGame == false) {
				timeLeft -= Time.deltaTime * timeScale;
				int tempTime = Mathf.FloorToInt(timeLeft);
				if (tempTime != currentTime) {
					currentTime = tempTime;
					changeTime = true;
				}
			}
			
			if (changeTime == true) {
				if (currentTime > 0) {
					frenzyCountdownLabel.text = currentTime.ToString();
				}
				else if (currentTime == 0) {
					frenzyCountdownLabel.text = Language.Get("GO") + "!";
					frenzyCountdownLabel.color = new Color32(134, 255, 0, 255);
				}
				else {
					frenzyCountdownLabel.gameObject.SetActive(false);
					hasStarted = true;
					isPlaying = true;
					EnableButtons(true);
					ControlManager.Instance.OnMouseDownFunc = OnMouseDownAt;
					ControlManager.Instance.OnMouseUpFunc = OnMouseUpAt;
					ReadyGameTurn(false);
					break;
				}
				changeTime = false;
			}
			
			yield return new WaitForSeconds(0.02f);
		}
	}
	
	/// <summary>
	/// After a powerup purchase, refreshes the day menu for pre-level powerups or the continue
	/// button for continue powerups.
	/// </summary>
	public void OnPurchasePowerup(PowerupConfigId powerupConfigId) {
		MenuManager.Instance.purchasePowerupMenu.OnPurchased();
		if (powerupConfigId == PowerupConfigId.BentoBomb || powerupConfigId == PowerupConfigId.ThreePowerup) {
			MenuManager.Instance.dayMenu.SetupPowerups(powerupConfigId);
		}
		else if (powerupConfigId == PowerupConfigId.FiveMoves || powerupConfigId == PowerupConfigId.FifteenSeconds) {
			MenuManager.Instance.gameOverMenu.UpdateContinueButton();
		}
	}
	
	public void ShowVideoAdToContinueGame() {
		MenuManager.Instance.BlockerHideAll(true, true);
		VideoAdManager.Instance.PlayVideoAd(string.Empty, null, FinishShowVideoAdToContinueGame);
	}
	
	/// <summary>
	/// Offers the continue that fits the day: five moves on Normal days, fifteen seconds otherwise.
	/// </summary>
	private void FinishShowVideoAdToContinueGame() {
		PowerupConfigId contributeToContinue;
		if (DayCollection.dayConfigs[GameState.Instance.currentDay].dayMode == DayMode.Normal) {
			contributeToContinue = PowerupConfigId.FiveMoves;
		}
		else {
			contributeToContinue = PowerupConfigId.FifteenSeconds;
		}
		
		MenuManager.Instance.videoRewardMenu.ShowMenu(VideoRewardType.ContinuePowerupReward, (int)contributeToContinue);
	}
	
	/// <summary>
	/// Applies a claimed continue. Five moves sets moves to exactly 5; any other id resets the
	/// frenzy clock to a full 15 seconds and enters Frenzy. It uses up one continue, hides the
	/// menus, restores the mode, and requests an interstitial ad under the same rule as at level
	/// start.
	/// </summary>
	public void ClaimVideoAdContinueGame(int itemId) {
		PowerupConfigId powerupConfigId = (PowerupConfigId)itemId;
		if (powerupConfigId == PowerupConfigId.FiveMoves) {
			UpdateMovesLeft(5);
		}
		else {
			initialFrenzyTime = 15f;
			UpdateFrenzyTimeLeft(15f);
			currentMode = GameModeId.Frenzy;
		}

		continueMovesCount--;

		GameState.Instance.match3Scene.resourcePanel.gameObject.SetActive(false);
		MenuManager.Instance.gameOverMenu.HideMenu();
		GameState.Instance.match3Scene.OnGameOverContinue();
		if (GameState.Instance.me.hasRemovedAds == false && GameState.Instance.me.unlockedDay >= 5) {
			GameState.Instance.RequestInterstitialAd();
		}
	}
	
	/// <summary>
	/// If the win menu is open when Facebook friends arrive, continues the high-score share from
	/// there.
	/// </summary>
	public void RetrieveFBFriendsCB(){
		if (MenuManager.Instance.winMenu.gameObject.activeSelf) {
			MenuManager.Instance.winMenu.ShareHighScoreClick();
		}
	}
	
	/// <summary>
	/// Credits the purchased pack's diamonds, updates the ads label, thanks the player, and saves
	/// to the server.
	/// </summary>
	public void OnPurchased(string itemId) {
		IAPConfigId iapConfigId = IAPCollection.GetIAPConfigId(itemId);
		GameState.Instance.me.SetDiamond(GameState.Instance.me.diamond + IAPCollection.iapConfigs[iapConfigId].diamondValue);
		MenuManager.Instance.purchaseDiamondMenu.UpdateAdsLabel();
		MenuManager.Instance.thanksMenu.ShowMenu(ThanksEnum.PurchaseDiamonds, IAPCollection.iapConfigs[iapConfigId].diamondValue);
		GameState.Instance.askedToOverwriteData = false;
		GameState.Instance.SaveDataToServer(SaveDataType.IRREPLACEABLE, true);
	}
	
	/// <summary>
	/// Opens the options menu only while moves or frenzy time remain.
	/// </summary>
	public void OnOptionsClick() {
		if (movesLeft > 0 || frenzyTimeLeft > 0) {
			MenuManager.Instance.optionsMenu.ShowMenu();				
		}
	}
	
	/// <summary>
	/// The event goal title uses the EASTER_EGGS text for every event.
	/// </summary>
	public override void UpdateLocale() {
		movesTitle.text = Language.Get("MOVES");
		pumpkinGoalTitle.text = Language.Get("EASTER_EGGS");
		
		goalManager.UpdateLocale();
	}
}
