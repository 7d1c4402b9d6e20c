/*
 * Settings screen for music and sound volume, language and push notifications. The sliders and
 * checkbox write straight into GameState.Instance.me as they change, so audio takes effect
 * immediately. ShowMenu snapshots these values, and CloseMenu compares against the snapshot,
 * commits changed values through the setters and saves user data once. A language choice is saved
 * immediately instead and triggers a locale refresh across the game.
 */
using UnityEngine.UI;
using UnityEngine;

public class SettingsMenu : Menu {
	public Text titleLabel;
	public Text musicLabel;
	public Text soundLabel;
	public Text languageLabel;
	public Text enableNotificationsLabel;

	public Slider musicSlider;
	public Slider soundSlider;

	public LocaleButton ENLocaleButton;
	public LocaleButton JALocaleButton;
	public LocaleButton TWLocaleButton;
	public LocaleButton CNLocaleButton;
	public LocaleButton IDLocaleButton;
	public LocaleButton ESLocaleButton;

	public Toggle notificationsCheckbox;

	/// <summary>
	/// Values captured in ShowMenu; CloseMenu compares against them to decide whether anything
	/// needs saving.
	/// </summary>
	float oldMusicVolume;
	float oldSoundVolume;
	bool oldEnableNotifications;

	/// <summary>
	/// Loads the current settings into the controls; assigning slider values or isOn can fire their
	/// change handlers, which write back the same values.
	/// </summary>
	public override void Init() {
		musicSlider.value = GameState.Instance.me.musicVolume;
		soundSlider.value = GameState.Instance.me.soundVolume;
		UpdateLocaleButtons ();

		notificationsCheckbox.isOn = GameState.Instance.me.enableNotifications;

		base.Init ();
	}

	public override void ShowMenu() {
		oldMusicVolume = GameState.Instance.me.musicVolume;
		oldSoundVolume = GameState.Instance.me.soundVolume;
		oldEnableNotifications = GameState.Instance.me.enableNotifications;

		base.ShowMenu ();
	}

	public void OnCloseClick() {
		CloseMenu ();
	}

	public override void CloseMenu() {
		// When canClose is false, nothing is saved and the menu stays open.
		if (!canClose)
			return;

		bool changedData = false;

		if (oldMusicVolume != GameState.Instance.me.musicVolume) {
            // The slider handlers write the field directly, so here the current value is passed
            // through the setter to commit it.
            GameState.Instance.me.SetMusicVolume(GameState.Instance.me.musicVolume);
            changedData = true;
		}

		if (oldSoundVolume != GameState.Instance.me.soundVolume) {
			GameState.Instance.me.SetSoundVolume (GameState.Instance.me.soundVolume);
			changedData = true;
		}

        Debug.Log(oldEnableNotifications + " " + GameState.Instance.me.enableNotifications);
		if (oldEnableNotifications != GameState.Instance.me.enableNotifications) {
			GameState.Instance.me.SetEnableNotifications (notificationsCheckbox.isOn);
			changedData = true;
		}

		// Any number of changed settings still produces a single server save.
		if (changedData) {
			GameState.Instance.SaveDataToServer (SaveDataType.USER, true);
		}

		base.CloseMenu ();
	}

	public void UpdateLocale() {
		titleLabel.text = Language.Get ("SETTINGS");
		musicLabel.text = Language.Get ("MUSIC");
		soundLabel.text = Language.Get ("SOUND");
		languageLabel.text = Language.Get ("LANGUAGE");

        enableNotificationsLabel.text = Language.Get("PUSH_NOTIFICATIONS");
	}

    public void OnCheckboxClicked() {
        GameState.Instance.me.enableNotifications = notificationsCheckbox.isOn;
    }

	public void OnSoundValueChanged() {
		GameState.Instance.me.soundVolume = soundSlider.value;
		AudioManager.Instance.SetSfxVolume (GameState.Instance.me.soundVolume);
	}

	public void OnMusicValueChanged() {
		GameState.Instance.me.musicVolume = musicSlider.value;

		// BGM volume is applied only once a scene exists; the stored value is updated either way.
		if (GameState.Instance.currentScene != null) {
			AudioManager.Instance.SetBgmVolume (GameState.Instance.me.musicVolume);
		}
	}

	public void OnLanguageSelected(LocaleButton localeButton) {
		LocaleConfigId localeConfigId = localeButton.localeConfigId;

		// Choosing the language that is already active does nothing, so it causes neither a save
		// nor a locale refresh.
		if (GameState.Instance.me.localeConfigId != localeConfigId) {
			GameState.Instance.me.SetLocale (localeConfigId);
			GameState.Instance.SaveDataToServer (SaveDataType.USER, true);
			UpdateLocaleButtons ();

			GameState.Instance.UpdateLocale ();
		}
	}

	/// <summary>
	/// Clears every tick, then sets the one matching the current locale; a locale without a case
	/// here leaves all ticks off.
	/// </summary>
	public void UpdateLocaleButtons() {
		ENLocaleButton.SetSelected (false);
		JALocaleButton.SetSelected (false);
		TWLocaleButton.SetSelected (false);
		CNLocaleButton.SetSelected (false);
		IDLocaleButton.SetSelected (false);
        ESLocaleButton.SetSelected(false);

		switch (GameState.Instance.me.localeConfigId) {
			case LocaleConfigId.English:
				ENLocaleButton.SetSelected (true);
				break;
			case LocaleConfigId.ChineseTraditional:
				TWLocaleButton.SetSelected (true);
				break;
			case LocaleConfigId.ChineseSimplified:
				CNLocaleButton.SetSelected (true);
				break;
			case LocaleConfigId.Japanese:
				JALocaleButton.SetSelected (true);
				break;
			case LocaleConfigId.Indonesian:
				IDLocaleButton.SetSelected (true);
				break;
            case LocaleConfigId.Spanish:
                ESLocaleButton.SetSelected(true);
                break;
		}
	}
}
