/*
 * Prompts the player to update the game, either as a required update that cannot be dismissed or
 * as an optional one. The close button's interactable state gates CloseMenu. canClose is set only
 * after the show animation finishes, and only for optional updates.
 */
using UnityEngine;
using UnityEngine.UI;

public class AskUpdateMenu : Menu {
	public Text titleLabel;
	public Text descriptionLabel;

	public Button closeButton;
	public Text updateButtonText;

	public AskUpdateEnum askUpdateEnum;
	public void ShowMenu(AskUpdateEnum askUpdateEnum){
		this.askUpdateEnum = askUpdateEnum;
		// Clears the pending request on GameState, while the kind being shown is kept in this
		// menu's own field.
		GameState.Instance.askUpdateEnum = AskUpdateEnum.None;

		switch (askUpdateEnum) {
		case AskUpdateEnum.RequiredUpdateGame :
			closeButton.interactable = false;
			break;
		case AskUpdateEnum.OptionalUpdateGame :
			closeButton.interactable = true;
			break;
		}

		base.ShowMenu();
	}

	public void OnUpdateClick(){
		Application.OpenURL("market://details?id=com.syderex.konbini");
	}

	public void OnCloseClick(){
		CloseMenu();
	}

	public override void CloseMenu(){
		// A required update leaves the button disabled, so every close attempt is ignored and the
		// menu stays up.
		if(closeButton.IsInteractable()) {
			base.CloseMenu();
		}
	}

	protected override void onShowMenuAnimationComplete(){
		if(askUpdateEnum == AskUpdateEnum.OptionalUpdateGame) {
			canClose = true;
		}
	}

	public void UpdateLocale(){
		titleLabel.text = Language.Get("ALERT_TITLE");
		descriptionLabel.text = Language.Get("UPDATE_GAME_MSG");
		updateButtonText.text = Language.Get("UPDATE_NOW");
	}
}
