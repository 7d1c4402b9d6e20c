/*
 * Builds, in Awake, a static table of six entries, pairing each supported LocaleConfigId with the
 * game's locale code string and the matching GnLanguageId. The table stays null until this
 * component's Awake runs, so readers must come after it.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocaleCollection : MonoBehaviour {
    public static Dictionary<LocaleConfigId, LocaleConfig> localeConfigs;

    private void Awake() {
        localeConfigs = new Dictionary<LocaleConfigId, LocaleConfig>();

        localeConfigs.Add(LocaleConfigId.English, new LocaleConfig("EN", GnLanguageId.EN));
        localeConfigs.Add(LocaleConfigId.Japanese, new LocaleConfig("JA", GnLanguageId.JA));
        localeConfigs.Add(LocaleConfigId.ChineseTraditional, new LocaleConfig("ZH_TW", GnLanguageId.ZH_TW));
        localeConfigs.Add(LocaleConfigId.ChineseSimplified, new LocaleConfig("ZH_CN", GnLanguageId.ZH_CN));
        localeConfigs.Add(LocaleConfigId.Spanish, new LocaleConfig("ES", GnLanguageId.ES));
        localeConfigs.Add(LocaleConfigId.Indonesian, new LocaleConfig("ID", GnLanguageId.ID));
    }
}
