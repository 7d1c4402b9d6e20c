using UnityEngine;

/// <summary>
/// Base class for each scene. GameState.DoGoToScene activates a scene and calls StartScene, which shows
/// its panels and, once the game is initialised, runs OnSceneReady (at start-up GameState calls
/// OnSceneReady itself after the Facebook init). EndScene hides the panels again.
/// </summary>
public abstract class Scene : MonoBehaviour
{
	public string sceneName;
	public float musicVolume;

	public GameObject uiPanel;
	public GameObject scenePanel;

	public virtual void StartScene()
	{
		uiPanel.SetActive(true);
		scenePanel.SetActive(true);

		if (GameState.Instance.isInit)
		{
			OnSceneReady();
		}
	}

	public virtual void OnSceneReady()
	{

	}

	public virtual void EndScene()
	{
		uiPanel.SetActive(false);
		scenePanel.SetActive(false);
	}

	public virtual void UpdateLocale()
	{

	}
}
