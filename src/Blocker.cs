/*
 * Full-screen overlay that is moved around among its siblings. HideAll raises it above everything
 * and can animate a loading text, ShowMenu places it directly beneath one menu, and HideMenu
 * deactivates it. Each path that starts the text or ends the overlay stops any running coroutine
 * first, so at most one animation runs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Blocker : MonoBehaviour {
	public Text loadingText;
	public bool isHidingAll;

	private Coroutine loadingTextCoroutine;

	public void HideAll (bool showLoadingText) {
		isHidingAll = true;
		
		gameObject.SetActive(true);
		transform.SetAsLastSibling();

		if (loadingTextCoroutine != null) {
			StopCoroutine(loadingTextCoroutine);
			loadingTextCoroutine = null;
		}
		if (showLoadingText) {
			loadingText.gameObject.SetActive(true);
			loadingTextCoroutine = StartCoroutine(animateLoadingText());
		} else {
			loadingText.gameObject.SetActive(false);
		}
	}

	public void ShowMenu (Menu menu) {
		isHidingAll = false;
		gameObject.SetActive(true);

		menu.transform.SetAsLastSibling();
		// Once the menu is last, the blocker goes one index below it: with five children the menu
		// sits at 4 and the blocker at 3.
		transform.SetSiblingIndex(menu.transform.GetSiblingIndex()-1);

		StopLoadingText();
	}

	public void StopLoadingText () {
		if (loadingTextCoroutine != null) {
			StopCoroutine(loadingTextCoroutine);
			loadingTextCoroutine = null;
		}
		loadingText.gameObject.SetActive(false);
	}

	public void HideMenu () {
		isHidingAll = false;
		StopLoadingText();

		gameObject.SetActive(false);
	}
	private IEnumerator animateLoadingText () {
		int i = 0;
		while (true) {
			switch (i%3) {
			case 0:
				loadingText.text = Language.Get("LOADING") + " .\u00A0\u00A0";
				break;
			case 1:
				loadingText.text = Language.Get("LOADING") + " ..\u00A0";
				break;
			case 2:
				loadingText.text = Language.Get("LOADING") + " ...";
				break;
			}
			i++;
			yield return new WaitForSeconds(0.5f);
		}
	}
}
