/*
 * Compares save data found on the server with the data on this device, showing each side's stage
 * reached and last save time. It lets the player load the server copy or overwrite it with the
 * device data. Both choices go through the confirm menu, which carries out the action; Cancel just
 * closes this menu.
 */
using UnityEngine.UI;
using UnityEngine;
using SimpleJSON;

public class SaveDataMenu : Menu {
	public Text titleLabel;
	public Text descriptionLabel1;
	public Text descriptionLabel2;
	public Text yesButtonText;
	public Text noButtonText;
	public Text overwriteButtonText;
	public Text serverDataLabel;
	public Text serverStageAmtLabel;
	public Text serverSaveTimeLabel;
	public Text deviceDataLabel;
	public Text deviceStageAmtLabel;
	public Text deviceSaveTimeLabel;

	public void ShowMenu(JSONNode data) {
		int serverUnlockDay = 0;

		// A missing unlocked key counts as 0, so the server side then shows stage 1.
		if (data [SaveManager.KEY_UNLOCKED] != null) {
			serverUnlockDay = data [SaveManager.KEY_UNLOCKED].AsInt;
		}

		// The stored value is the last unlocked day, shown one-based and clamped to 1..DAY_COUNT.
		// For example, 4 becomes stage 5, and a value of DAY_COUNT or more shows DAY_COUNT.
		serverUnlockDay = Mathf.Clamp (serverUnlockDay + 1, 1, GameState.DAY_COUNT);
		serverStageAmtLabel.text = string.Format (Language.Get ("STAGE_NUMBER"), serverUnlockDay);

		string serverLastSave = "-";

		if (data [SaveManager.KEY_PLAYER_LAST_SAVE_TIMESTAMP] != null) {
			serverLastSave = GameUtil.ConvertTimestampToString (data [SaveManager.KEY_PLAYER_LAST_SAVE_TIMESTAMP].AsInt);
		}

		serverSaveTimeLabel.text = serverLastSave;

		int deviceUnlockDay = Mathf.Clamp (GameState.Instance.me.unlockedDay + 1, 1, GameState.DAY_COUNT);
		deviceStageAmtLabel.text = string.Format (Language.Get ("STAGE_NUMBER"), deviceUnlockDay);

		string deviceLastSave = "-";

		// A value of -1 means the device has never saved, so the current time is shown instead.
		if (GameState.Instance.me.lastSaveTimestamp == -1) {
			deviceLastSave = GameUtil.ConvertTimestampToString (GameUtil.CurrentTimestamp ());
		} else {
			deviceLastSave = GameUtil.ConvertTimestampToString (GameState.Instance.me.lastSaveTimestamp);
		}

		deviceSaveTimeLabel.text = deviceLastSave;

		base.ShowMenu ();
	}

	/// <summary>
	/// OK asks for confirmation before loading the server data over the local data.
	/// </summary>
	public void OnYesClick() {
		MenuManager.Instance.confirmMenu.ShowMenu (ConfirmMenuType.ConfirmOverwriteLocalData, -1, true);
	}

	public void OnNoClick() {
		CloseMenu ();
	}

	/// <summary>
	/// Overwrite asks for confirmation before pushing the local data to the server.
	/// </summary>
	public void OnOverwriteClick() {
		MenuManager.Instance.confirmMenu.ShowMenu (ConfirmMenuType.ConfirmOverwriteServerData, -1, true);
	}

	public void UpdateLocale() {
		titleLabel.text = Language.Get ("SAVE_DATA_FOUND");
		descriptionLabel1.text = Language.Get ("SAVE_DATA_FOUND_FOR_ACCOUNT");
        descriptionLabel2.text = Language.Get ("DO_YOU_WISH_TO_LOAD_THIS_SAVE_DATA");
		serverDataLabel.text = Language.Get ("SERVER");
		deviceDataLabel.text = Language.Get ("DEVICE");
		yesButtonText.text = Language.Get ("OK");
		noButtonText.text = Language.Get ("CANCEL");
		overwriteButtonText.text = Language.Get ("OVERWRITE_CALBEVIA_SAVE_DATA");
	}
}
