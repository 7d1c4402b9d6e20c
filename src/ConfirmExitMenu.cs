/*
 * Exit dialog: yes quits the application, close dismisses the menu, and UpdateLocale fills the
 * question and both button labels.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfirmExitMenu : Menu {
	public Text descLabel, yesButtonText, noButtonText;

	public void OnYesClick () {
		Application.Quit();
	}

	public void OnCloseClick () {
		CloseMenu();
	}

	public void UpdateLocale () {
		descLabel.text = Language.Get("DO_YOU_WANT_TO_EXIT_GAME") + "?";
		yesButtonText.text = Language.Get("EXIT_GAME");
		noButtonText.text = Language.Get("CANCEL");
	}
}
