/*
 * Shows or hides the tick sprite that marks whether this button's locale is the one currently
 * selected in settings.
 */
using Mathos.Parser;
using UnityEngine;
using UnityEngine.UI;
using System.Numerics;
using Facebook;
using SimpleJSON;

public class LocaleButton : MonoBehaviour {

	public LocaleConfigId localeConfigId;
	public GameObject tickSprite;

	public void SetSelected(bool isSelected) {
		if (isSelected) {
			tickSprite.SetActive (true);
		} else {
			tickSprite.SetActive (false);
		}
	}
}
