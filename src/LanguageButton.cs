/*
 * Holds the locale id that LanguageMenu.OnLanguageSelected reads from the clicked button.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageButton : MonoBehaviour {

    public LocaleConfigId localeConfigId;
}
