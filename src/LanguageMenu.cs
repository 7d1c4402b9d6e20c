/*
 * Picks a language: it stores the clicked button's locale, calls GameState.UpdateLocale, re-inits
 * the settings menu and closes.
 */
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
		// The locale is stored before UpdateLocale runs, so the refresh uses the new language.
		GameState.Instance.me.SetLocale(languageButton.localeConfigId);
		GameState.Instance.UpdateLocale();
		MenuManager.Instance.settingsMenu.Init();
		CloseMenu();
	}
}
