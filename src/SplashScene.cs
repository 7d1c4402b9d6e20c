using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;

/// <summary>
/// The first scene: the logo grows in while the game initialises. Once the logo tween has completed
/// and GameState has called OnSceneReady, and no menu (the language choice, asked for when the phone's
/// language is none of the game's, or the update prompt) is up, a player with no gender yet goes to
/// character creation and any other player to the days map.
/// </summary>
public class SplashScene : Scene
{
	public const string SCENE_NAME = "Splash";

	private const float TWEEN_LOGO_TIME = 1.0f;

	public Transform logo;
	public Text loadingLabel;

	public bool tweenCompleted;

	private bool isSceneReady;
	private bool isLeaving;

	private void Awake()
	{
		sceneName = SCENE_NAME;
		uiPanel.SetActive(false);
		scenePanel.SetActive(false);
	}

	public override void StartScene()
	{
		tweenCompleted = false;
		isSceneReady = false;
		isLeaving = false;

		base.StartScene();

		logo.localScale = Vector3.zero;
		HOTween.To(logo, TWEEN_LOGO_TIME, new TweenParms().Prop("localScale", Vector3.one).OnComplete(OnLogoTweenComplete));
	}

	public override void OnSceneReady()
	{
		base.OnSceneReady();

		isSceneReady = true;
	}

	private void OnLogoTweenComplete(TweenEvent data)
	{
		tweenCompleted = true;
		if (GameState.Instance.askForLanguage)
		{
			MenuManager.Instance.languageMenu.ShowMenu();
		}
		GameState.Instance.CheckShowAskUpdateMenu();
	}

	private void Update()
	{
		if (isSceneReady && tweenCompleted && !isLeaving && !MenuManager.Instance.GetIsShowingMenu())
		{
			isLeaving = true;
			if (GameState.Instance.me.gender == GameState.NO_GENDER)
			{
				GameState.Instance.GoToScene(GameState.Instance.creationScene);
			}
			else
			{
				GameState.Instance.GoToScene(GameState.Instance.daysScene);
			}
		}
	}

	public override void UpdateLocale()
	{
		loadingLabel.text = Language.Get("LOADING") + "...";
	}
}
