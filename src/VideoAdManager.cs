/*
 * Keeps one ad manager for the game's lifetime and plays rewarded videos. Each play stores its two
 * callbacks. Unity Ads reports back through its result callback and Vungle through its finished
 * event, and both end in OnVideoAdDone. When no ad is ready, the skip callback runs at once.
 */
using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Plays rewarded video ads through Unity Ads, or through Vungle when Unity Ads has none ready.
/// PlayVideoAd calls onFinished when the video was watched to the end, else onSkipped.
/// </summary>
public class VideoAdManager : MonoBehaviour
{
	private static VideoAdManager _instance;

	private const string UNITY_ADS_GAME_ID = "YOUR_UNITY_ADS_GAME_ID";
	private const string VUNGLE_ANDROID_APP_ID = "YOUR_VUNGLE_ANDROID_APP_ID";
	private const string VUNGLE_IOS_APP_ID = "YOUR_VUNGLE_IOS_APP_ID";

	public delegate void OnVideoAdSkipped();
	public delegate void OnVideoAdFinished();

	private OnVideoAdSkipped onSkippedFunc;
	private OnVideoAdFinished onFinishedFunc;

	void Awake()
	{
		// The first instance becomes the shared one and is kept across scene loads; later ones do
		// not replace it.
		if (_instance == null)
		{
			_instance = this;
			DontDestroyOnLoad(this);
		}
	}

	public static VideoAdManager Instance
	{
		get
		{
			// Finds the manager in the scene when it is asked for before its Awake has run.
			if (_instance == null)
			{
				_instance = GameObject.FindObjectOfType<VideoAdManager> ();

				if (_instance != null)
				{
					DontDestroyOnLoad(_instance.gameObject);
				}
			}

			return _instance;
		}
	}

	public void Init()
	{
		Advertisement.Initialize(UNITY_ADS_GAME_ID);
		Vungle.init(VUNGLE_ANDROID_APP_ID, VUNGLE_IOS_APP_ID);
		// Only Init hooks the event that reports the end of a Vungle video, so it has to run
		// before Vungle ads can report back.
		Vungle.onAdFinishedEvent += OnVungleAdFinished;
	}

	public bool IsUnityAdAvailable()
	{
		return Advertisement.IsReady(null);
	}

	public bool IsVungleAdAvailable()
	{
		return Vungle.isAdvertAvailable();
	}

	// an empty zone plays the default zone
	public void PlayVideoAd(string zone, OnVideoAdSkipped onSkipped, OnVideoAdFinished onFinished)
	{
		onSkippedFunc = onSkipped;
		onFinishedFunc = onFinished;

		string zoneId = string.IsNullOrEmpty(zone) ? null : zone;
		if (Advertisement.IsReady(zoneId))
		{
			ShowOptions options = new ShowOptions();
			options.resultCallback = OnUnityAdResult;
			Advertisement.Show(zoneId, options);
		}
		else if (Vungle.isAdvertAvailable())
		{
			Vungle.playAd();
		}
		else
		{
			OnVideoAdDone(false);
		}
	}

	private void OnUnityAdResult(ShowResult result)
	{
		OnVideoAdDone(result == ShowResult.Finished);
	}

	private void OnVungleAdFinished(AdFinishedEventArgs args)
	{
		OnVideoAdDone(args.IsCompletedView);
	}

	private void OnVideoAdDone(bool isCompleted)
	{
		// Both callbacks are cleared before either runs. Each video therefore reports once, and a
		// callback that starts a new video keeps that video's callbacks.
		OnVideoAdSkipped onSkipped = onSkippedFunc;
		OnVideoAdFinished onFinished = onFinishedFunc;
		onSkippedFunc = null;
		onFinishedFunc = null;

		if (isCompleted)
		{
			if (onFinished != null)
			{
				onFinished();
			}
		}
		else if (onSkipped != null)
		{
			onSkipped();
		}
	}
}
