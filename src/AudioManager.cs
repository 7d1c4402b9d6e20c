/*
 * Plays sound effects on throwaway AudioSources and background music on one reused AudioSource,
 * from a single instance that persists across scenes. Music loudness is always the product of the
 * music setting, a per-track volume and a fade factor, so each setter writes that product to the
 * live source. FadeInBgm starts a track silent and a coroutine raises the fade factor. FadeOutBgm
 * lowers it, and each fade coroutine stops the other by name.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class AudioManager : MonoBehaviour {

	private static AudioManager _instance;

	/// <summary>
	/// The first instance to wake becomes the shared one and survives scene loads.
	/// </summary>
	void Awake(){
		if (_instance == null) {
			_instance = this;
			DontDestroyOnLoad (this);
		}
	}

	/// <summary>
	/// Searches the scene when read before any Awake has run, and returns null if no AudioManager
	/// exists.
	/// </summary>
	public static AudioManager Instance{
		get{
			if (_instance == null){
				_instance = FindObjectOfType<AudioManager>();
				if (_instance != null){
					DontDestroyOnLoad(_instance.gameObject);
				}
			}
			return _instance;
		}
	}
	private string currentBgm;
	private float currentBgmVolume;//how loud they wanna make this particular bgm (multiple bgm dif volume needed)

	private AudioSource currentBgmSource;
	private GameObject currentBgmGameObject;

	public float bgmVolume;
	public float sfxVolume;
	public float fadeVolume;

	/// <summary>
	/// Zero volumes silence everything: PlaySfx returns early at zero, and music volume multiplies
	/// out to zero.
	/// </summary>
	public void Init(){
		bgmVolume = 0.0f;
		sfxVolume = 0.0f;
		fadeVolume = 0.0f;
	}

	public void SetSfxVolume(float newVolume){
		if (newVolume > 1) {
			newVolume = 1;
		} else if (newVolume < 0) {
			newVolume = 0;
		}
		sfxVolume = newVolume;
	}

	/// <summary>
	/// Clamps to 0..1 and applies the product to the playing music, e.g. 0.8 setting × 0.5 track ×
	/// 0.5 fade gives 0.2.
	/// </summary>
	public void SetBgmVolume(float newVolume){
		if (newVolume > 1) {
			newVolume = 1;
		}
		if (newVolume < 0) {
			newVolume = 0;
		}
		bgmVolume = newVolume;
		if (currentBgmSource != null) {
			currentBgmSource.volume = newVolume * currentBgmVolume * fadeVolume;
		}
	}

	public void SetFadeVolume(float newFadeVolume){
		if (newFadeVolume > 1) {
			newFadeVolume = 1;
		}
		if (newFadeVolume < 0) {
			newFadeVolume = 0;
		}
		fadeVolume = newFadeVolume;
		if (currentBgmSource != null) {
			currentBgmSource.volume = bgmVolume * currentBgmVolume * newFadeVolume;
		}
	}

	public void PlaySfx(string sfx, bool loop = false){
		if (sfx == null || sfx == String.Empty) {
			Debug.Log ("Warning: Tried to load empty sfx file");
			return;
		}

		if(sfxVolume <= 0){
			return;
		}
		
		GameObject gameObj = new GameObject ("Audio");
		AudioSource audioSource = gameObj.AddComponent<AudioSource>();
		try
		{
			audioSource.clip = GameState.Instance.loadAudioClip("Sounds/" + sfx);
		}
		catch(System.NullReferenceException e)
		{
			Debug.LogError("Asset not loaded" + e.ToString());
		}
		catch(System.Exception e)
		{
			Debug.LogError(e.ToString());
		}
		
		// Effects play a little under the setting: a setting of 1 gives 0.9.
		audioSource.volume = sfxVolume * 0.9F;
		
		
		// One-shot objects are destroyed after the clip's length; looping ones keep playing.
		if (!loop) {
			audioSource.PlayOneShot (audioSource.clip);
			Destroy (gameObj, audioSource.clip != null ? audioSource.clip.length : 0f);
		}else {
			audioSource.Play ();
		}

	}


	private void PlayBgm(string bgm, float currentBgmVolume, bool loop = false){
		if (bgm == null || bgm == String.Empty) {
			Debug.Log ("Warning: Tried to load empty bgm file");
			return;
		}
		//bgm already playing
		if (currentBgm == bgm) {
			return;
		}

		currentBgm = bgm;
		this.currentBgmVolume = currentBgmVolume;

		// The music source is created once and reused; switching tracks stops the old clip first.
		if (currentBgmSource == null) {
			currentBgmGameObject = new GameObject ("Audio");
			currentBgmSource = currentBgmGameObject.AddComponent<AudioSource> ();
		} else {
			currentBgmSource.Stop();
		} 
		//stop any original song

		try
		{
			currentBgmSource.clip = GameState.Instance.loadAudioClip("Sounds/" + bgm);
		}
		catch(System.NullReferenceException e)
		{
			Debug.LogError("Asset not loaded" + e.ToString());
		}
		catch(System.Exception e)
		{
			Debug.LogError(e.ToString());
		}
		
		currentBgmSource.volume = bgmVolume * currentBgmVolume * fadeVolume;

		if (!loop) {
			currentBgmSource.PlayOneShot (currentBgmSource.clip);
			Destroy (currentBgmGameObject, currentBgmSource.clip.length);
		}else {
			currentBgmSource.loop = true;
			currentBgmSource.Play ();
		}
		
	}

	public void FadeInBgm(string bgm, float currentBgmVolume){
		if(currentBgm == bgm){
			//bgm already playing
			StartCoroutine ("fadeInBgm");
			return;
		}
		// Starting the fade at zero makes the new track begin silent.
		fadeVolume = 0f;
		SetBgmVolume(GameState.Instance.me.musicVolume);
		PlayBgm(bgm, currentBgmVolume, true);
		// Started by name so fadeOutBgm can stop it with StopCoroutine(string).
		StartCoroutine ("fadeInBgm");
	}
	private IEnumerator fadeInBgm(){
		StopCoroutine ("fadeOutBgm");
		while (fadeVolume < 1f) {
			// Rises 0.02 every 0.1 s, so a full fade-in takes about 5 s; SetFadeVolume caps the
			// value at 1, which ends the loop.
			SetFadeVolume(fadeVolume + 2e-2f);
			yield return new WaitForSeconds(0.1f);
		}
	}
	public void FadeOutBgm(){
		StartCoroutine ("fadeOutBgm");
	}
	private IEnumerator fadeOutBgm(){
		StopCoroutine ("fadeInBgm");
		while (fadeVolume > 0f) {
			// Falls 0.15 every 0.1 s and reaches the 0 clamp after 7 steps; the source is not
			// stopped.
			SetFadeVolume(fadeVolume - 15e-2f);
			yield return new WaitForSeconds(0.1f);
		}
	}
}
