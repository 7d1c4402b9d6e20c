/*
 * Drives the scripted tutorial. CheckHasTutorial decides on scene entry whether a stage starts.
 * ShowStageTutorial applies one TutorialConfig to the overlay and publishes which tiles are
 * clickable, spawned or used as customers. OnNextClick and OnSkipClick advance by showing id + 1,
 * so steps in a sequence use consecutive ids, and event tutorials use the 1000, 2000 and 3000
 * ranges. Init sets the starting values and the dictionaries that the step fields hold.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class TutorialManager : MonoBehaviour {
	//Define singleton pattern
	private static TutorialManager _instance;
	void Awake() {
		// The first instance to wake becomes the singleton and survives scene loads. A later
		// duplicate is not registered but is also not destroyed.
		if (_instance == null) {
			_instance=this;
			DontDestroyOnLoad(this);
		}
	}
	public static TutorialManager Instance {
		get {
			if (_instance == null) {
				// Falls back to a scene search when the property is read before any Awake has run.
				_instance=FindObjectOfType(typeof(TutorialManager)) as TutorialManager;
				if (_instance!=null)
					DontDestroyOnLoad(_instance.gameObject);
			}
			
			return _instance;
		}
	}

	public bool isShowTutorial;
	/// <summary>
	/// -1 means no step is active. Any other value is an id in TutorialCollection.
	/// </summary>
	public int currentTutorial;
	public bool canShowHint;
	public int[,] currentTiles;
	/// <summary>
	/// This is null when the current step sets no tile restriction. Otherwise it maps each allowed
	/// tile to true.
	/// </summary>
	public Dictionary<TilePoint, bool> clickableTiles;
	public Dictionary<TilePoint, TileConfigId> spawnTiles;
	public TileConfigId[] customerTiles;

	public Button nextButton;
	public Button skipButton;
	public Text nextButtonText;
	public Text skipButtonText;

	public GameObject tutorialPanel;
	public Image dialogueBg;
	public Text dialogueText;
	public Text tipText;
	public Image tutorialBlocker;
	public Image candySprite;
	public RectTransform arrowSprite;

	public RectTransform dialogueBgPosition1;
	public RectTransform dialogueBgPosition2;
	public RectTransform dialogueBgPosition3;

	/// <summary>
	/// Each event group has four consecutive ids. Skipping jumps to the third id so that
	/// OnNextClick runs the event's finishing code and then shows the fourth.
	/// </summary>
	public static int PUMPKIN_TUTORIAL_ID_1 = 1000;
	public static int PUMPKIN_TUTORIAL_ID_2 = 1001;
	public static int PUMPKIN_TUTORIAL_ID_3 = 1002;
	public static int PUMPKIN_TUTORIAL_ID_4	= 1003;

	public static int CANDY_CANE_TUTORIAL_ID_1 = 2000;
	public static int CANDY_CANE_TUTORIAL_ID_2 = 2001;
	public static int CANDY_CANE_TUTORIAL_ID_3 = 2002;
	public static int CANDY_CANE_TUTORIAL_ID_4	= 2003;
	
	public static int EASTER_TUTORIAL_ID_1 = 3000;
	public static int EASTER_TUTORIAL_ID_2 = 3001;
	public static int EASTER_TUTORIAL_ID_3 = 3002;
	public static int EASTER_TUTORIAL_ID_4	= 3003;
	
	public void Init(){
		isShowTutorial = false;
		currentTutorial = -1;
		canShowHint = true;
		clickableTiles = new Dictionary<TilePoint, bool>();
		spawnTiles = new Dictionary<TilePoint, TileConfigId>();
		tutorialPanel.gameObject.SetActive(false);
	}

	public void CheckHasTutorial(){
		isShowTutorial = false;

		if(GameState.Instance.currentScene.sceneName == "Days") {
			// Stage 14 on day 2 is shown only while coffee is still level 1, and only the upgrade
			// button stays usable. If coffee was already upgraded, the saved stage jumps straight
			// to 19 without showing anything.
			if(GameState.Instance.me.tutorialStage == 14 && GameState.Instance.me.unlockedDay == 2) {
				if(GameState.Instance.me.GetTileLevel(TileConfigId.Coffee) == 1) {
					ShowStageTutorial(14);
					GameState.Instance.daysScene.EnableButtons(false);
					GameState.Instance.daysScene.upgradeButton.interactable = true;
				} else {
					currentTutorial = -1;
					GameState.Instance.me.SetTutorialStage(19);
					GameState.Instance.SaveDataToServer(SaveDataType.USER);
				}
			} else if(GameState.Instance.me.tutorialStage == 19 && GameState.Instance.me.unlockedDay == 4) {
				// This is the same pattern for stage 19 on day 4: the step runs only if no
				// TempStaff has been obtained, otherwise the stage moves on to 24.
				if(GameState.Instance.me.GetGachaCount(GachaConfigId.TempStaff) == 0) {
					ShowStageTutorial(19);
					GameState.Instance.daysScene.EnableButtons(false);
					GameState.Instance.daysScene.outfitButton.interactable = true;
				} else {
					currentTutorial = -1;
					GameState.Instance.me.SetTutorialStage(24);
					GameState.Instance.SaveDataToServer(SaveDataType.USER);
				}
			} else if(GameState.Instance.me.tutorialStage == 24 && GameState.Instance.me.unlockedDay == 9) {
				if(GameState.Instance.me.GetTileLevel(TileConfigId.SteamedBun) == -1) {
					ShowStageTutorial(24);
					GameState.Instance.daysScene.EnableButtons(false);
					GameState.Instance.daysScene.upgradeButton.interactable = true;
				} else {
					// Reaching this branch sets the saved stage to -1, so none of the Days checks
					// match on later visits.
					currentTutorial = -1;
					GameState.Instance.me.SetTutorialStage(-1);
					GameState.Instance.SaveDataToServer(SaveDataType.USER);
				}
			}
		} else if(GameState.Instance.currentScene.sceneName == "Match3") {
			// In Match3, only days 0 and 1 can start a tutorial, at stages 0 and 8.
			switch(GameState.Instance.currentDay) {
			case 0:
				if(GameState.Instance.me.tutorialStage == 0) {
					ShowStageTutorial(0);
					GameState.Instance.match3Scene.EnableButtons(false);
				}
				break;
			case 1:
				if(GameState.Instance.me.tutorialStage == 8) {
					ShowStageTutorial(8);
					GameState.Instance.match3Scene.EnableButtons(false);
				}
				break;
			}
		}
		
		// currentTutorial is not reset at the top of this method, so when no branch starts a step
		// the panel is hidden only if no step was active already.
		if(currentTutorial == -1) {
			tutorialPanel.gameObject.SetActive(false);
		}
	}

	public void ShowStageTutorial(int tutorialId, bool isSaveTutorial = true) {
		currentTutorial = tutorialId;
		TutorialConfig tutorialConfig = TutorialCollection.tutorialConfigs[tutorialId];

		// A step with isShowTutorial false hides the panel and re-enables hints, and in Match3 it
		// starts a hint search right away.
		if(tutorialConfig.isShowTutorial) {
			canShowHint = false;
			//Prepare UI
			tutorialPanel.gameObject.SetActive(true);
			nextButton.gameObject.SetActive(tutorialConfig.showNextButton);

			tutorialBlocker.sprite = GameState.Instance.loadSprite(tutorialConfig.blockerTextureName);
			tutorialBlocker.color = tutorialConfig.blockerColor;
			candySprite.sprite = GameState.Instance.loadSprite(tutorialConfig.candyTextureName);

			//Find the tile for point arrow sprite
			Vector3 arrowPosition = Vector3.zero;
			switch(tutorialConfig.arrowPointType) {
			case ArrowPointType.NoShow:
				arrowSprite.gameObject.SetActive(false);
				break;
			case ArrowPointType.PointTile:
				arrowSprite.gameObject.SetActive(true);
				MatchItem matchItem = GameState.Instance.match3Scene.FindTile((TilePoint)tutorialConfig.pointData);
				// Tile positions are in world space and are converted to canvas space, while
				// PointTransform uses the found object's position without conversion.
				arrowPosition = GameState.Instance.ConvertWorldToCanvas((Vector2)matchItem.transform.position);
				break;
			case ArrowPointType.PointTransform:
				arrowSprite.gameObject.SetActive(true);
				GameObject root = GameObject.Find((string)tutorialConfig.pointData);
				if(root != null) {
					arrowPosition = (Vector2)root.transform.position;
				}
				
				break;
			}

			//Set arrow direction
			if(arrowPosition != Vector3.zero) {
				switch(tutorialConfig.arrowPointDirection) {
				case ArrowPointDirection.Left:
					// Left: the arrow is shifted right by half its width and mirrored on x. It
					// then bobs between 5 and 35 units to the right of that point.
					arrowPosition.x += arrowSprite.GetComponent<RectTransform>().sizeDelta.x / 2;
					arrowSprite.transform.localEulerAngles = Vector3.zero;
					arrowSprite.localScale = new Vector3(-1f, 1f, 1f);
					arrowSprite.anchoredPosition = arrowPosition;

					Vector3[] path = new Vector3[]{
						new Vector3(arrowPosition.x + 5f, arrowPosition.y, 0f),
						new Vector3(arrowPosition.x + 35f, arrowPosition.y, 0f),
					};

					//Kill the existing animation first
					HOTween.Kill(arrowSprite);

					//Play the pointing animation
					HOTween.To(arrowSprite, 0.5f,
					           new TweenParms()
					           .Prop("anchoredPosition3D", new PlugVector3Path(
						path, EaseType.EaseOutQuad, true, PathType.Curved))
					           .Loops(-1, LoopType.Yoyo)
					           );
					break;
				case ArrowPointDirection.Bottom:
					// Bottom: the arrow is raised by 20% of its height and rotated 270 degrees.
					// For example, a 100-unit-tall arrow starts 20 units above the target and bobs
					// 5 to 35 units higher.
					arrowPosition.y += arrowSprite.sizeDelta.y * 0.2f;
					arrowSprite.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
					arrowSprite.anchoredPosition = arrowPosition;
					arrowSprite.transform.localEulerAngles = new Vector3(0f, 0f, 270f);
					
					Vector3[] bottomPath = new Vector3[]{
						new Vector3(arrowPosition.x, arrowPosition.y + 5f, 0f),
						new Vector3(arrowPosition.x, arrowPosition.y + 35f, 0f),
					};
					
					//Kill the existing animation first
					HOTween.Kill(arrowSprite);
					
					//Play the pointing animation
					HOTween.To(arrowSprite, 0.5f,
					           new TweenParms()
					           .Prop("anchoredPosition3D", new PlugVector3Path(
						bottomPath, EaseType.EaseOutQuad, true, PathType.Curved))
					           .Loops(-1, LoopType.Yoyo)
					           );
					break;
				case ArrowPointDirection.Top:
					// Top: the arrow is lowered by half its height and rotated 90 degrees, then
					// bobs 5 to 35 units below that point.
					arrowPosition.y -= arrowSprite.sizeDelta.y * 0.5f;
					arrowSprite.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
					arrowSprite.localScale = new Vector3(1f, 1f, 1f);
					arrowSprite.anchoredPosition = arrowPosition;

					Vector3[] topPath = new Vector3[]{
						new Vector3(arrowPosition.x, arrowPosition.y - 5f, 0f),
						new Vector3(arrowPosition.x, arrowPosition.y - 35f, 0f),
					};
					
					//Kill the existing animation first
					HOTween.Kill(arrowSprite);
					
					//Play the pointing animation
					HOTween.To(arrowSprite, 0.5f,
					           new TweenParms()
					           .Prop("anchoredPosition3D", new PlugVector3Path(
						topPath, EaseType.EaseOutQuad, true, PathType.Curved))
					           .Loops(-1, LoopType.Yoyo)
					           );
					break;
				}
			}

			dialogueText.text = tutorialConfig.dialogueText;
			// The tip's active state must be set before UpdateDialogueHeight, which reads it to
			// decide the layout.
			if(tutorialConfig.tipText != null) {
				tipText.text = tutorialConfig.tipText;
				tipText.gameObject.SetActive(true);
			} else {
				tipText.gameObject.SetActive(false);
			}

			// This runs after both texts are assigned because the height is measured from their
			// preferred heights.
			UpdateDialogueHeight(tutorialConfig.dialogueBgPosition);
		} else {
			tutorialPanel.gameObject.SetActive(false);
			canShowHint = true;

			//So far only match3 scene has hint
			if(GameState.Instance.currentScene.sceneName == "Match3") {
				GameState.Instance.match3Scene.FindHint();
			}
		}

		// These step fields are refreshed whether or not the overlay is shown.
		isShowTutorial = tutorialConfig.isShowTutorial;
		currentTiles = tutorialConfig.currentTiles;

		if(tutorialConfig.clickableTiles == null) {
			clickableTiles = null;
		} else {
			// A new dictionary is built for each step. A tile listed twice in the config would
			// make Add throw.
			clickableTiles = new Dictionary<TilePoint, bool>();
			for(int ix = 0; ix < tutorialConfig.clickableTiles.Length; ix++) {
				TilePoint tp = tutorialConfig.clickableTiles[ix];
				clickableTiles.Add(tp, true);
			}
		}
		// These fields share the config's dictionary and array, so changes made through them also
		// change the config.
		spawnTiles = tutorialConfig.spawnTiles;
		customerTiles = tutorialConfig.customerTiles;
	}

	/// <summary>
	/// Skip jumps to the last id of the current block (6, 12, 17, 22, 27, or an event's third id)
	/// and then calls OnNextClick, which unlocks the UI and shows the following id. For example,
	/// skipping at step 15 saves stage 19, sets currentTutorial to 17, and OnNextClick then shows
	/// step 18.
	/// </summary>
	public void OnSkipClick(){
		bool isSaveData = false;
		bool isSaveServer = true;
		// A value of -1 also falls into this first range.
		if(currentTutorial < 7){
			currentTutorial = 6;
			isSaveData = true;
		} else if(currentTutorial < 13){
			currentTutorial = 12;
			isSaveData = true;
		} else if(currentTutorial < 18){
			GameState.Instance.me.SetTutorialStage(19);  
			currentTutorial = 17;
			isSaveData = true;
		} else if(currentTutorial < 23){
			GameState.Instance.me.SetTutorialStage(24);  
			currentTutorial = 22;
			isSaveData = true;
		} else if(currentTutorial < 28){
			GameState.Instance.me.SetTutorialStage(-1);  
			currentTutorial = 27;
			// Event skips save only locally here, because OnNextClick already sends a server save
			// when it marks the event as shown.
			isSaveData = true;
		} else if(currentTutorial >= PUMPKIN_TUTORIAL_ID_1 && currentTutorial <= PUMPKIN_TUTORIAL_ID_4) {
			currentTutorial = PUMPKIN_TUTORIAL_ID_3;
			isSaveData = true;
			isSaveServer = false;
		} else if(currentTutorial >= CANDY_CANE_TUTORIAL_ID_1 && currentTutorial <= CANDY_CANE_TUTORIAL_ID_4) {
			currentTutorial = CANDY_CANE_TUTORIAL_ID_3;
			isSaveData = true;
			isSaveServer = false;
		} else if(currentTutorial >= EASTER_TUTORIAL_ID_1 && currentTutorial <= EASTER_TUTORIAL_ID_4) {
			currentTutorial = EASTER_TUTORIAL_ID_3;
			isSaveData = true;
			isSaveServer = false;
		}
		
		// Ids from 28 up that fall outside the event ranges leave everything unchanged.
		if(isSaveData){
			OnNextClick();
			GameState.Instance.SaveDataToServer(SaveDataType.USER, isSaveServer);  
		}
	}

	public void OnNextClick(){
		// Ids 6, 12, 17, 22, 24, 27 and each event's third id end a block. Before the next id is
		// shown, each of these re-enables the scene and menu controls the block had locked.
		if(currentTutorial == 6 ||
		   currentTutorial == 12) {
			GameState.Instance.match3Scene.EnableButtons(true);
		} else if(currentTutorial == 17) {
			GameState.Instance.daysScene.EnableButtons(true);
			
			MenuManager.Instance.confirmUpgradeMenu.closeButton.interactable = true;
			MenuManager.Instance.confirmUpgradeMenu.upgradeButton.interactable = true;
			MenuManager.Instance.upgradeMenu.closeButton.interactable = true;
			MenuManager.Instance.upgradeMenu.scrollRect.vertical = true;
			
			//Enable all the button inside the upgradePanels
			foreach(KeyValuePair<TileConfigId, UpgradePanel> upgradePanel in MenuManager.Instance.upgradeMenu.upgradePanels) {
				upgradePanel.Value.upgradeButton.interactable = true;
				upgradePanel.Value.unlockButton.interactable = true;
			}
		} else if(currentTutorial == 22) {
			currentTutorial = 22;
			GameState.Instance.daysScene.EnableButtons(true);
			
			MenuManager.Instance.gachaMenu.closeButton.interactable = true;
			MenuManager.Instance.gachaMenu.specialHireButton.interactable = true;
			MenuManager.Instance.gachaMenu.sellButton.interactable = true;
			MenuManager.Instance.gachaMenu.equipButton.interactable = true;
			MenuManager.Instance.gachaMenu.scrollRect.vertical = true;
			
			//Enable all the button inside the gachaPanels
			foreach(KeyValuePair<GachaConfigId, GachaPanel> gachaPanel in MenuManager.Instance.gachaMenu.gachaPanels) {
				gachaPanel.Value.GetComponent<Button>().interactable = true;
			}
			
			MenuManager.Instance.confirmMenu.noButton.interactable = true;
		} else if(currentTutorial == 24 || currentTutorial == 27) {
			GameState.Instance.daysScene.EnableButtons(true);

			MenuManager.Instance.upgradeMenu.closeButton.interactable = true;
			MenuManager.Instance.confirmUpgradeMenu.closeButton.interactable = true;
			MenuManager.Instance.upgradeMenu.scrollRect.vertical = true;
			
			//Enable all the button inside the upgradePanels
			foreach(KeyValuePair<TileConfigId, UpgradePanel> upgradePanel in MenuManager.Instance.upgradeMenu.upgradePanels) {
				upgradePanel.Value.upgradeButton.interactable = true;
				upgradePanel.Value.unlockButton.interactable = true;
			}
		} else if(currentTutorial == PUMPKIN_TUTORIAL_ID_3) {
			GameState.Instance.match3Scene.EnableButtons(true);
			GameState.Instance.me.SetHasShownPumpkin2016(true);
			GameState.Instance.SaveDataToServer(SaveDataType.USER, true);
		} else if(currentTutorial == CANDY_CANE_TUTORIAL_ID_3) {
			GameState.Instance.match3Scene.EnableButtons(true);
			GameState.Instance.me.SetHasShownCandyCane2016(true);
			GameState.Instance.SaveDataToServer(SaveDataType.USER, true);
		} else if(currentTutorial == EASTER_TUTORIAL_ID_3) {
			GameState.Instance.match3Scene.EnableButtons(true);
			GameState.Instance.me.SetHasShownEaster2017(true);
			GameState.Instance.SaveDataToServer(SaveDataType.USER, true);
		}

		// Every call then shows currentTutorial + 1, so that id is looked up in TutorialCollection
		// even after a block ends.
		ShowStageTutorial(currentTutorial + 1);
		if(GameState.Instance.currentScene.sceneName == "Days") {
			GameState.Instance.daysScene.CheckShowBannerAd();
		}
	}

	private void UpdateDialogueHeight(int dialogueBgPosition) {
		// Resets the background to 799 by 380 and the text's bottom inset to 150, which leaves
		// room for a tip, before measuring.
		dialogueBg.GetComponent<RectTransform>().sizeDelta = new Vector2(799, 380);
		dialogueText.rectTransform.offsetMin = new Vector2(30f, 150f);

		float bgHeight = dialogueText.preferredHeight;
		if (tipText.gameObject.activeSelf) {
			// The height is the text height, plus the tip height and 35 when a tip shows, plus 75
			// padding below. For example, text 200 and tip 60 give 200 + 60 + 35 + 75 = 370.
			bgHeight += tipText.preferredHeight + 35;
		} else {
			// With no tip shown, the text may extend down to a 30-unit inset.
			dialogueText.rectTransform.offsetMin = new Vector2(30f, 30f);
		}
		float bufferedBgHeight = bgHeight + 75;
		dialogueBg.GetComponent<RectTransform>().sizeDelta = new Vector2(dialogueBg.GetComponent<RectTransform>().sizeDelta.x, bufferedBgHeight);

		if(dialogueBgPosition == 1) {
			// Position 1 uses the marker's y plus the new height, so a taller dialogue sits
			// higher. Any value other than 1 or 2 uses the third marker.
			dialogueBg.GetComponent<RectTransform>().anchoredPosition = new Vector3(dialogueBg.GetComponent<RectTransform>().anchoredPosition.x, dialogueBgPosition1.GetComponent<RectTransform>().anchoredPosition.y + bufferedBgHeight, 0f);
		} else if(dialogueBgPosition == 2) {
			dialogueBg.GetComponent<RectTransform>().anchoredPosition = dialogueBgPosition2.GetComponent<RectTransform>().anchoredPosition;
		} else {
			dialogueBg.GetComponent<RectTransform>().anchoredPosition = dialogueBgPosition3.GetComponent<RectTransform>().anchoredPosition;
		}
	}

	public void UpdateLocale(){
		skipButtonText.text = Language.Get("SKIP");
		nextButtonText.text = Language.Get("NEXT");
	}
}
