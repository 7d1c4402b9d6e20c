/*
 * Confirmation for restarting or leaving a match: yes loads the match3 scene or goes to the days
 * scene, and no closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfirmationMenu : Menu {
	public Text confirmationLabel, yesButtonText, noButtonText;
	private ConfirmType confirmType;

	public void ShowMenu (ConfirmType confirmType) {
		switch (confirmType) {
		case ConfirmType.Restart:
			confirmationLabel.text = Language.Get("RESTART") + "?";
			break;
		case ConfirmType.Exit:
			confirmationLabel.text = Language.Get("EXIT") + "?";
			break;
		}
		this.confirmType = confirmType;
		base.ShowMenu();
	}

	public void OnConfirmationYesClick () {
		// Time.timeScale is global, so it is restored to 1 before either scene change.
		Time.timeScale = 1;
		switch (confirmType) {
		case ConfirmType.Restart:
			GameState.Instance.GoToScene(GameState.Instance.match3Scene);
			break;
		case ConfirmType.Exit:
			GameState.Instance.GoToScene(GameState.Instance.daysScene);
			break;
		}
	}

	public void OnConfirmationNoClick () {
		CloseMenu();
	}

	public void UpdateLocale () {
		yesButtonText.text = Language.Get("OK");
		noButtonText.text = Language.Get("CANCEL");
	}
}
