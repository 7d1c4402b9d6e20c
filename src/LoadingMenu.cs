/*
 * Shows a loading screen, then switches scenes. Init builds lists of tip keys and emoji sprite
 * paths. ShowMenu picks one of each at random and shows the menu. The scene switch waits until the
 * show animation completes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingMenu : Menu
{
	private List<string> loadingTips;
	private List<string> emojiImagePaths;

	public Image emojiImage;
	public Text tipLabel;
	public Text loadingLabel;
	
	private Scene sceneToLoad;

	public override void Init()
	{
		base.Init();
		// This menu is not moved above the screen before it is shown.
		isAppearFromTop = false;
		// Eleven tip keys and five emoji paths; ShowMenu indexes these lists, so Init must run
		// first.
		loadingTips = new List<string>();
		loadingTips.Add("LOADING_TIP_1");
		loadingTips.Add("LOADING_TIP_2");
		loadingTips.Add("LOADING_TIP_3");
		loadingTips.Add("LOADING_TIP_4");
		loadingTips.Add("LOADING_TIP_5");
		loadingTips.Add("LOADING_TIP_6");
		loadingTips.Add("LOADING_TIP_7");
		loadingTips.Add("LOADING_TIP_8");
		loadingTips.Add("LOADING_TIP_9");
		loadingTips.Add("LOADING_TIP_10");
		loadingTips.Add("LOADING_TIP_11");

		emojiImagePaths = new List<string>();
		emojiImagePaths.Add("Materials/Loading/emoji1");
		emojiImagePaths.Add("Materials/Loading/emoji2");
		emojiImagePaths.Add("Materials/Loading/emoji3");
		emojiImagePaths.Add("Materials/Loading/emoji4");
		emojiImagePaths.Add("Materials/Loading/emoji5");
	}

	public void ShowMenu(Scene sceneToLoad)
	{
		this.sceneToLoad = sceneToLoad;
		// Select emoji image
		int index = Random.Range(0, emojiImagePaths.Count);
		emojiImage.sprite = GameState.Instance.loadSprite(emojiImagePaths[index]);

		// Select loading tip
		index = Random.Range(0, loadingTips.Count);
		// Turns the HTML apostrophe entity in the translated tip back into a plain apostrophe.
		tipLabel.text = Language.Get(loadingTips[index]).Replace("&#39;", "'");
		loadingLabel.text = Language.Get("LOADING") + "...";

		base.ShowMenu();
	}

	protected override void onShowMenuAnimationComplete()
	{
		base.onShowMenuAnimationComplete();
		// The switch happens only behind a fully shown loading screen. With a null scene, nothing
		// loads and the menu stays up.
		if (sceneToLoad != null)
		{
			GameState.Instance.DoGoToScene(sceneToLoad);
			// Unused assets are unloaded after DoGoToScene is called; then the loading menu hides
			// itself.
			Resources.UnloadUnusedAssets();

			HideMenu();
		}
	}
}
