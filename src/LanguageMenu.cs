using UnityEngine;
using UnityEngine.UI;

public class LanguageMenu : Menu
{
	public Text titleLabel;

	public void OnCloseClick()
	{
		CloseMenu();
	}

	public void UpdateLocale()
	{
		titleLabel.text = Language.Get("SELECT_LANGUAGE");
	}

	public void OnLanguageSelected(LanguageButton languageButton)
	{
		LocaleConfigId localeConfigId = languageButton.localeConfigId;

		GameState.Instance.me.SetLocale(localeConfigId);
		GameState.Instance.UpdateLocale();
		MenuManager.Instance.settingsMenu.Init();
		CloseMenu();
	}
}
