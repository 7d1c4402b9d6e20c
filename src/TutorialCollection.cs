/*
 * Builds the static table that maps a tutorial phase id to its TutorialConfig, which sets the
 * overlay kind, picture, colours, candy picture, pointer arrow, text keys and any board setup
 * for that step. The table is a static field filled in Awake, so readers see null before Awake
 * runs, and a second TutorialCollection replaces the table with a new one. Base phases use ids 0
 * to 24 and 28. Three seasonal events each add four more phases under ids taken from
 * TutorialManager constants. Every entry is added with Dictionary.Add, so the order of the blocks
 * only matters for spotting a repeated id.
 */
using System.Collections.Generic;

using UnityEngine;

public class TutorialCollection : MonoBehaviour {
	/// <summary>
	/// Keyed by phase id. Dictionary.Add throws on a repeated key, so every id below, including the
	/// TutorialManager event constants, must differ from the others.
	/// </summary>
	public static Dictionary<int, TutorialConfig> tutorialConfigs;

	public TutorialCollection() {
	}

	void Awake() {
		// Fills the texture slot of steps that pair it with blockerOpacity and bgColor. Steps with a
		// picture pair their path with 1 and pictureBgColor instead.
		string blankTextureUrl = "BLANK_TEXTURE";
		float blockerOpacity = 154f;
		// Color takes channels from 0 to 1, and converting to Color32 clamps each channel, so 255
		// stays 255 and the colour comes out as opaque white.
		Color32 pictureBgColor = new Color(255, 255, 255, 255);
		// Reuses blockerOpacity as the alpha: 154 / 255 is about 0.60, which gives black at about 60%
		// opacity and converts back to a Color32 alpha of 154.
		Color32 bgColor = new Color(0, 0, 0, blockerOpacity / 255f);
		string candyTexture1 = "Materials/Tutorial/candy_1";
		string candyTexture2 = "Materials/Tutorial/candy_2";
		string candyTexture3 = "Materials/Tutorial/candy_3";
		// One zero-length array shared by every step that passes it. Steps 14 through 24 pass null
		// in that slot instead.
		TilePoint[] noClickableTiles = new TilePoint[]{};
		int tutorialPhaseId;
		// These two constants fill the first constructor argument: modal steps pass true and frame
		// steps pass false.
		const bool isModalCanvas = true;
		const bool isFrameCanvas = false;

		// A new dictionary is assigned rather than the old one cleared, so code still holding the
		// previous instance keeps its entries.
		tutorialConfigs = new Dictionary<int, TutorialConfig>();

		// tutorial 0: Game Start
		tutorialPhaseId = 0;
		string key0 = "TUTORIAL_DESC_1";
		// A 6 by 6 preset board. Only phases 0 and 8 pass a board; every other step passes null in
		// that slot.
		int[,] defaultTile = new int[,]{
			{2,4,1,3,3,1}, {5,1,5,5,4,2}, {2,3,1,2,4,3}, 
			{3,5,4,3,2,2}, {4,5,5,4,3,5}, {1,3,2,4,4,1}
		};
		// The only entry with a trailing TileConfigId list (Coffee, Onigiri, Juice); all other
		// entries leave it out.
		tutorialConfigs.Add(tutorialPhaseId, new TutorialConfig (
			isModalCanvas, blankTextureUrl, blockerOpacity, bgColor,
			candyTexture1, 
			ArrowPointType.NoShow, ArrowPointDirection.Left, null, 1, key0, null, 
			defaultTile, noClickableTiles, null, 
			new TileConfigId[] {TileConfigId.Coffee, TileConfigId.Onigiri, TileConfigId.Juice})
		);

		// tutorial 1: Match 3 Tutorial
		tutorialPhaseId = 1;
		string key1 = "TUTORIAL_DESC_2";
		string tip1 = "TUTORIAL_TIP_2";
		// Phases 1, 3, 5, 9 and 11 each combine a tile arrow, two clickable points and a map of
		// forced tiles. Here the arrow target (2,1) is clickable and also forced to Coffee, between
		// Coffee at (2,0) and Sandwich at (2,2).
		TilePoint[] clickableTiles1 = new TilePoint[2] {
			new TilePoint(1,1), new TilePoint(2,1),
		};
		Dictionary<TilePoint, TileConfigId> setTile1 = new Dictionary<TilePoint, TileConfigId>(); 
		setTile1.Add(new TilePoint(2, 0), TileConfigId.Coffee);
		setTile1.Add(new TilePoint(2, 1), TileConfigId.Coffee);
		setTile1.Add(new TilePoint(2, 2), TileConfigId.Sandwich);
		// A frame step: the picture path is followed by 1 and pictureBgColor, and the arrow slot takes
		// the TilePoint (2,1).
		tutorialConfigs.Add(tutorialPhaseId, new TutorialConfig (
			isFrameCanvas, "Materials/Tutorial/tutorial_3gem", 1, pictureBgColor,
			candyTexture1, 
			ArrowPointType.PointTile, ArrowPointDirection.Left, new TilePoint(2, 1), 1, 
			key1, tip1,
			null, clickableTiles1, setTile1)
		);


		// tutorial 2: Game Tips
		tutorialPhaseId = 2;
		string key2 = "TUTORIAL_DESC_3";
		string tip2 = "TUTORIAL_TIP_3";
		tutorialConfigs.Add(tutorialPhaseId, new TutorialConfig (
			isModalCanvas, blankTextureUrl, blockerOpacity, bgColor,
			candyTexture3, 
			ArrowPointType.NoShow, ArrowPointDirection.Left, null, 1, 
			key2, tip2,
			null, noClickableTiles, null)
		);


		// tutorial 3: Match 3 Tutorial
		tutorialPhaseId = 3;
		string key3 = "TUTORIAL_DESC_4";
		string tip3 = "TUTORIAL_TIP_4";
		// Here the arrow target (2,2) is clickable, but no forced tile sits on it.
		TilePoint[] clickableTiles3 = new TilePoint[2] {
			new TilePoint(2,1), new TilePoint(2,2),
		};
		Dictionary<TilePoint, TileConfigId> setTile3 = new Dictionary<TilePoint, TileConfigId>(); 
		// The forced tiles all have second coordinate 0, at first coordinates 0, 1 and 3; 2 is
		// skipped.
		setTile3.Add(new TilePoint(0, 0), TileConfigId.Coffee);
		setTile3.Add(new TilePoint(1, 0), TileConfigId.Sandwich);
		setTile3.Add(new TilePoint(3, 0), TileConfigId.Sandwich);
		tutorialConfigs.Add(tutorialPhaseId, new TutorialConfig (
			isFrameCanvas, "Materials/Tutorial/tutorial_4gem", 1, pictureBgColor,
			candyTexture1, 
			ArrowPointType.PointTile, ArrowPointDirection.Left, new TilePoint(2, 2), 1, 
			key3, tip3,
			null, clickableTiles3, setTile3)
		);


		// tutorial 4: Game Tips
		tutorialPhaseId = 4;
		string key4 = "TUTORIAL_DESC_5";
		// A modal step that still has a picture and a tile arrow, so it uses pictureBgColor and 1
		// rather than the blank-texture pairing.
		tutorialConfigs.Add(tutorialPhaseId, new TutorialConfig (
			isModalCanvas, "Materials/Tutorial/tutorial_match4_2", 1, pictureBgColor,
			candyTexture3, 
			ArrowPointType.PointTile, ArrowPointDirection.Left, new TilePoint(2, 1), 1, 
			key4, null,
			null, noClickableTiles, null)
		);


		// tutorial 5: Match 3 Tutorial
		tutorialPhaseId = 5;
		string key5 = "TUTORIAL_DESC_6";
		TilePoint[] clickableTiles5 = new TilePoint[2] {
			new TilePoint(2,0), new TilePoint(2,1),
		};
		// Collection-initializer form of the same kind of map: six tiles cover first coordinates 0
		// to 5 at second coordinate 0. (2,0) is both clickable and forced to Onigiri.
		Dictionary<TilePoint, TileConfigId> setTile5 = new Dictionary<TilePoint, TileConfigId>{
			{new TilePoint(0, 0), TileConfigId.Coffee},
			{new TilePoint(1, 0), TileConfigId.CupRamen},
			{new TilePoint(2, 0), TileConfigId.Onigiri},
			{new TilePoint(3, 0), TileConfigId.Juice},
			{new TilePoint(4, 0), TileConfigId.CupRamen},
			{new TilePoint(5, 0), TileConfigId.Coffee},
		};
		tutorialConfigs.Add(tutorialPhaseId, new TutorialConfig (
			isFrameCanvas, "Materials/Tutorial/tutorial_match4", 1, pictureBgColor,
			candyTexture2, 
			ArrowPointType.PointTile, ArrowPointDirection.Left, new TilePoint(2, 1), 1, 
			key5, null,
			null, clickableTiles5, setTile5)
		);


		// tutorial 6: Game Tips
		tutorialPhaseId = 6;
		string key6 = "TUTORIAL_DESC_7";
		tutorialConfigs.Add(tutorialPhaseId, new TutorialConfig (
			isModalCanvas, blankTextureUrl, blockerOpacity, bgColor,
			candyTexture1, 
			ArrowPointType.NoShow, ArrowPointDirection.Left, null, 1, 
			key6, null,
			null, noClickableTiles, null)
		);


		// tutorial 7: Game Tips
		tutorialPhaseId = 7;
		// Phase 7 uses the parameterless constructor, as do 13, 18, 23, 28 and the fourth id of
		// each event, so these ids still have an entry in the table.
		tutorialConfigs.Add(tutorialPhaseId, new TutorialConfig () );


		// tutorial 8: Game Goal
		tutorialPhaseId = 8;
		// Up to phase 12, TUTORIAL_DESC_n equals the phase id rather than the id
		// plus one, because phase 7 has no text key.
		string key8 = "TUTORIAL_DESC_8";
		int[,] tile8 = new int[,]{
			{2,4,3,2,3,1}, {1,1,5,1,1,2}, {2,3,1,3,4,3}, 
			{3,5,4,2,5,2}, {4,5,5,4,3,5}, {1,3,2,5,4,1}
		};
		// In PointTransform steps the arrow-target slot holds a name string. PointTile steps put a
		// TilePoint there and NoShow steps put null. This step also passes the second preset
		// board.
		tutorialConfigs.Add(tutorialPhaseId, new TutorialConfig (
			isModalCanvas, "Materials/Tutorial/tutorial_goal", 1, pictureBgColor,
			candyTexture1, 
			ArrowPointType.PointTransform, ArrowPointDirection.Top, "GameGoal", 1, key8, null,
			tile8, noClickableTiles, null)
		);


		// tutorial 9: Match 4 Skill Tutorial
		tutorialPhaseId = 9;
		string key9 = "TUTORIAL_DESC_9";
		// Coffee is forced at (0,0) and (1,0) and Juice at (3,0) and (4,0), leaving (2,0) unset.
		// The arrow and one clickable point are at (2,2).
		TilePoint[] clickableTiles9= new TilePoint[2] {
			new TilePoint(2,1), new TilePoint(2,2),
		};
		Dictionary<TilePoint, TileConfigId> setTile9 = new Dictionary<TilePoint, TileConfigId>(); 
		setTile9.Add(new TilePoint(0, 0), TileConfigId.Coffee);
		setTile9.Add(new TilePoint(1, 0), TileConfigId.Coffee);
		setTile9.Add(new TilePoint(3, 0), TileConfigId.Juice);
		setTile9.Add(new TilePoint(4, 0), TileConfigId.Juice);
		tutorialConfigs.Add(tutorialPhaseId, new TutorialConfig (
			isFrameCanvas, "Materials/Tutorial/tutorial_match5", 1, pictureBgColor,
			candyTexture2, 
			ArrowPointType.PointTile, ArrowPointDirection.Left, new TilePoint(2, 2), 1, 
			key9, null,
			null, clickableTiles9, setTile9)
		);


		// tutorial 10: Game Tips
		tutorialPhaseId = 10;
		string key10 = "TUTORIAL_DESC_10";
		tutorialConfigs.Add(tutorialPhaseId, new TutorialConfig (
			isModalCanvas, "Materials/Tutorial/tutorial_match5_2", 1, pictureBgColor,
			candyTexture3, 
			ArrowPointType.PointTile, ArrowPointDirection.Left, new TilePoint(2, 1), 1, 
			key10, null,
			null, noClickableTiles, null)
		);


		// tutorial 11: Trigger LevelUp Tutorial
		tutorialPhaseId = 11;
		string key11 = "TUTORIAL_DESC_11";
		string tip11 = "TUTORIAL_TIP_11";
		TilePoint[] clickableTiles11 = new TilePoint[2] {
			new TilePoint(2,1), new TilePoint(2,2),
		};
		// Ten forced tiles fill the 3 by 3 block from (1,0) to (3,2), plus (4,0). The arrow points
		// at (2,1), which is clickable and forced to Coffee.
		Dictionary<TilePoint, TileConfigId> setTile11 = new Dictionary<TilePoint, TileConfigId>();
		setTile11.Add(new TilePoint(1, 0), TileConfigId.Coffee);
		setTile11.Add(new TilePoint(2, 0), TileConfigId.CupRamen);
		setTile11.Add(new TilePoint(3, 0), TileConfigId.Onigiri);
		setTile11.Add(new TilePoint(4, 0), TileConfigId.Juice);
		setTile11.Add(new TilePoint(1, 1), TileConfigId.CupRamen);
		setTile11.Add(new TilePoint(2, 1), TileConfigId.Coffee);
		setTile11.Add(new TilePoint(3, 1), TileConfigId.Onigiri);
		setTile11.Add(new TilePoint(1, 2), TileConfigId.CupRamen);
		setTile11.Add(new TilePoint(2, 2), TileConfigId.Juice);
		setTile11.Add(new TilePoint(3, 2), TileConfigId.Coffee);
		tutorialConfigs.Add(tutorialPhaseId, new TutorialConfig (
			isFrameCanvas, "Materials/Tutorial/tutorial_trigger_5", 1f, pictureBgColor,
			candyTexture1, 
			ArrowPointType.PointTile, ArrowPointDirection.Left, new TilePoint(2, 1), 1, 
			key11, tip11,
			null, clickableTiles11, setTile11)
		);

		// tutorial 12: level up time
		tutorialPhaseId = 12;
		string key12 = "TUTORIAL_DESC_12";
		tutorialConfigs.Add(tutorialPhaseId, new TutorialConfig (
			isModalCanvas, blankTextureUrl, blockerOpacity, bgColor,
			candyTexture1, 
			ArrowPointType.NoShow, ArrowPointDirection.Left, null, 1, 
			key12, null,
			null, noClickableTiles, null)
		);

		// tutorial 13: Game Tips
		tutorialPhaseId = 13;
		tutorialConfigs.Add(tutorialPhaseId, new TutorialConfig () );

		// tutorial 14: Upgrade Tutorial(up arrow)
		tutorialPhaseId = 14;
		string key14 = "TUTORIAL_DESC_13";
		// Phases 14, 15 and 16 share the text key TUTORIAL_DESC_13. They differ in picture, arrow
		// direction, target name and the integer after the target (2 here, 1 in the next two). All
		// three pass null for board, clickable tiles and forced tiles.
		tutorialConfigs.Add(tutorialPhaseId, new TutorialConfig (
			isFrameCanvas, "Materials/Tutorial/tutorial_upgrade", 1, pictureBgColor,
			candyTexture1, 
			ArrowPointType.PointTransform, ArrowPointDirection.Bottom, "UpgradeButtonNav", 2, 
			key14, null,
			null, null, null)
		);

		// tutorial 15: Upgrade Tutorial(down arrow)
		tutorialPhaseId = 15;
		string key15 = "TUTORIAL_DESC_13";
		tutorialConfigs.Add(tutorialPhaseId, new TutorialConfig (
			isFrameCanvas, "Materials/Tutorial/tutorial_upgrade_coffee", 1, pictureBgColor,
			candyTexture2, 
			ArrowPointType.PointTransform, ArrowPointDirection.Top, "UpgradeButton1", 1, 
			key15, null,
			null, null, null)
		);

		// tutorial 16: Confirm Upgrade Tutorial(down arrow)
		tutorialPhaseId = 16;
		string key16 = "TUTORIAL_DESC_13";
		tutorialConfigs.Add(tutorialPhaseId, new TutorialConfig (
			isFrameCanvas, "Materials/Tutorial/tutorial_confirm_upgrade", 1, pictureBgColor,
			candyTexture2, 
			ArrowPointType.PointTransform, ArrowPointDirection.Top, "ConfirmUpgradeButton", 1, 
			key16, null,
			null, null, null)
		);

		// tutorial 17: Game Tips
		tutorialPhaseId = 17;
		string key17 = "TUTORIAL_DESC_14";
		tutorialConfigs.Add(tutorialPhaseId, new TutorialConfig (
			isModalCanvas, blankTextureUrl, blockerOpacity, bgColor,
			candyTexture3, 
			ArrowPointType.NoShow, ArrowPointDirection.Left, null, 1, 
			key17, null,
			null, null, null)
		);

		// tutorial 18: Game Tips
		tutorialPhaseId = 18;
		tutorialConfigs.Add(tutorialPhaseId, new TutorialConfig () );

		// tutorial 19: Outfit Tutorial(up arrow)
		tutorialPhaseId = 19;
		string key19 = "TUTORIAL_DESC_15";
		// Phases 19, 20 and 21 likewise share TUTORIAL_DESC_15. Phase 20 is the only step that
		// passes 3 in the integer slot.
		tutorialConfigs.Add(tutorialPhaseId, new TutorialConfig (
			isFrameCanvas, "Materials/Tutorial/tutorial_outfit", 1, pictureBgColor,
			candyTexture1, 
			ArrowPointType.PointTransform, ArrowPointDirection.Bottom, "OutfitButtonNav", 2, 
			key19, null,
			null, null, null)
		);

		// tutorial 20: Outfit Tutorial(up arrow)
		tutorialPhaseId = 20;
		string key20 = "TUTORIAL_DESC_15";
		tutorialConfigs.Add(tutorialPhaseId, new TutorialConfig (
			isFrameCanvas, "Materials/Tutorial/tutorial_outfit_2", 1, pictureBgColor,
			candyTexture2, 
			ArrowPointType.PointTransform, ArrowPointDirection.Bottom, "RegularHireButton", 3, 
			key20, null,
			null, null, null)
		);


		// tutorial 21: Outfit Tutorial
		tutorialPhaseId = 21;
		string key21 = "TUTORIAL_DESC_15";
		// A NoShow step with direction Top. All other NoShow steps pass Left.
		tutorialConfigs.Add(tutorialPhaseId, new TutorialConfig (
			isFrameCanvas, "Materials/Tutorial/tutorial_outfit_3", 1, pictureBgColor,
			candyTexture2, 
			ArrowPointType.NoShow, ArrowPointDirection.Top, null, 1, 
			key21, null,
			null, null, null)
		);


		// tutorial 22: Game Tips
		tutorialPhaseId = 22;
		string key22 = "TUTORIAL_DESC_16";
		tutorialConfigs.Add(tutorialPhaseId, new TutorialConfig (
			isModalCanvas, "Materials/Tutorial/tutorial_outfit_4", 1, pictureBgColor,
			candyTexture3, 
			ArrowPointType.NoShow, ArrowPointDirection.Left, null, 1, 
			key22, null,
			null, null, null)
		);


		// tutorial 23: Game Tips
		tutorialPhaseId = 23;
		tutorialConfigs.Add(tutorialPhaseId, new TutorialConfig () );

		// tutorial 24: Upgrade Tutorial (Up arrow)
		tutorialPhaseId = 24;
		string key24 = "TUTORIAL_DESC_17";
		// Same picture, arrow and target as phase 14, but with its own text key. No entries are
		// added for ids 25 through 27.
		tutorialConfigs.Add(tutorialPhaseId, new TutorialConfig (
			isFrameCanvas, "Materials/Tutorial/tutorial_upgrade", 1, pictureBgColor,
			candyTexture1, 
			ArrowPointType.PointTransform, ArrowPointDirection.Bottom, "UpgradeButtonNav", 2, 
			key24, null,
			null, null, null)
		);


		// tutorial 28: Game Tips
		tutorialPhaseId = 28;
		tutorialConfigs.Add(tutorialPhaseId, new TutorialConfig () );

		// Pumpkin Event Tutorial
		tutorialPhaseId = TutorialManager.PUMPKIN_TUTORIAL_ID_1;
		string pumpkinKey1 = "HALLOWEEN_TUTORIAL_1";
		tutorialConfigs.Add(tutorialPhaseId, new TutorialConfig (
			isModalCanvas, "Materials/Tutorial/tutorial_match4_2", 1, pictureBgColor,
			candyTexture1, 
			ArrowPointType.PointTile, ArrowPointDirection.Left, new TilePoint(2, 1), 1, 
			pumpkinKey1, null,
			null, noClickableTiles, null)
		);
		tutorialPhaseId = TutorialManager.PUMPKIN_TUTORIAL_ID_2;
		string pumpkinKey2 = "HALLOWEEN_TUTORIAL_2";
		tutorialConfigs.Add(tutorialPhaseId, new TutorialConfig (
			isModalCanvas, "Materials/Tutorial/tutorial_match4_2", 1, pictureBgColor,
			candyTexture2, 
			ArrowPointType.PointTile, ArrowPointDirection.Left, new TilePoint(2, 1), 1, 
			pumpkinKey2, null,
			null, noClickableTiles, null)
		);
		tutorialPhaseId = TutorialManager.PUMPKIN_TUTORIAL_ID_3;
		string pumpkinKey3 = "HALLOWEEN_TUTORIAL_3";
		tutorialConfigs.Add(tutorialPhaseId, new TutorialConfig (
			isModalCanvas, "Materials/Tutorial/tutorial_match4_2", 1, pictureBgColor,
			candyTexture3, 
			ArrowPointType.PointTile, ArrowPointDirection.Left, new TilePoint(2, 1), 1, 
			pumpkinKey3, null,
			null, noClickableTiles, null)
		);
		tutorialPhaseId = TutorialManager.PUMPKIN_TUTORIAL_ID_4;
		tutorialConfigs.Add(tutorialPhaseId, new TutorialConfig () );

		// Candy Cane Event Tutorial
		tutorialPhaseId = TutorialManager.CANDY_CANE_TUTORIAL_ID_1;
		string candyCaneKey1 = "XMAS_TUTORIAL_1";
		tutorialConfigs.Add(tutorialPhaseId, new TutorialConfig (
			isModalCanvas, "Materials/Tutorial/tutorial_match4_2", 1, pictureBgColor,
			candyTexture1, 
			ArrowPointType.PointTile, ArrowPointDirection.Left, new TilePoint(2, 1), 1, 
			candyCaneKey1, null,
			null, noClickableTiles, null)
		);
		tutorialPhaseId = TutorialManager.CANDY_CANE_TUTORIAL_ID_2;
		string candyCaneKey2 = "XMAS_TUTORIAL_2";
		tutorialConfigs.Add(tutorialPhaseId, new TutorialConfig (
			isModalCanvas, "Materials/Tutorial/tutorial_match4_2", 1, pictureBgColor,
			candyTexture2, 
			ArrowPointType.PointTile, ArrowPointDirection.Left, new TilePoint(2, 1), 1, 
			candyCaneKey2, null,
			null, noClickableTiles, null)
		);
		tutorialPhaseId = TutorialManager.CANDY_CANE_TUTORIAL_ID_3;
		string candyCaneKey3 = "XMAS_TUTORIAL_3";
		tutorialConfigs.Add(tutorialPhaseId, new TutorialConfig (
			isModalCanvas, "Materials/Tutorial/tutorial_match4_2", 1, pictureBgColor,
			candyTexture3, 
			ArrowPointType.PointTile, ArrowPointDirection.Left, new TilePoint(2, 1), 1, 
			candyCaneKey3, null,
			null, noClickableTiles, null)
		);
		tutorialPhaseId = TutorialManager.CANDY_CANE_TUTORIAL_ID_4;
		tutorialConfigs.Add(tutorialPhaseId, new TutorialConfig () );

		// Easter Event Tutorial
		tutorialPhaseId = TutorialManager.EASTER_TUTORIAL_ID_1;
		string easterKey1 = "EASTER_TUTORIAL_1";
		tutorialConfigs.Add(tutorialPhaseId, new TutorialConfig (
			isModalCanvas, "Materials/Tutorial/tutorial_match4_2", 1, pictureBgColor,
			candyTexture1, 
			ArrowPointType.PointTile, ArrowPointDirection.Left, new TilePoint(2, 1), 1, 
			easterKey1, null,
			null, noClickableTiles, null)
		);
		tutorialPhaseId = TutorialManager.EASTER_TUTORIAL_ID_2;
		string easterKey2 = "EASTER_TUTORIAL_2";
		tutorialConfigs.Add(tutorialPhaseId, new TutorialConfig (
			isModalCanvas, "Materials/Tutorial/tutorial_match4_2", 1, pictureBgColor,
			candyTexture2, 
			ArrowPointType.PointTile, ArrowPointDirection.Left, new TilePoint(2, 1), 1, 
			easterKey2, null,
			null, noClickableTiles, null)
		);
		tutorialPhaseId = TutorialManager.EASTER_TUTORIAL_ID_3;
		string easterKey3 = "EASTER_TUTORIAL_3";
		tutorialConfigs.Add(tutorialPhaseId, new TutorialConfig (
			isModalCanvas, "Materials/Tutorial/tutorial_match4_2", 1, pictureBgColor,
			candyTexture3, 
			ArrowPointType.PointTile, ArrowPointDirection.Left, new TilePoint(2, 1), 1, 
			easterKey3, null,
			null, noClickableTiles, null)
		);
		tutorialPhaseId = TutorialManager.EASTER_TUTORIAL_ID_4;
		tutorialConfigs.Add(tutorialPhaseId, new TutorialConfig () );
	}
}
