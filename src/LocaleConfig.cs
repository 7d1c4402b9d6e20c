/*
 * Pairs a game locale code string with its GnLanguageId, both set once by the constructor.
 */
using UnityEngine;

public class LocaleConfig {
    public string gameLocaleId;
    public GnLanguageId gnLanguageId;

    public LocaleConfig(string gameLocaleId, GnLanguageId gnLanguageId) {
        this.gameLocaleId = gameLocaleId;
        this.gnLanguageId = gnLanguageId;
    }
}
