/*
 * Chooses the UI language from the TextAssets in LocalizationFiles, whose asset names must be
 * SystemLanguage enum names. Awake records the known languages, then applies the language stored
 * in the Options JSON or, if there is none, the device language. Languages without a file fall
 * back to English.
 */
using System;

using UnityEngine;

using Object = UnityEngine.Object;

public class SetLocalization : MonoBehaviour {

    public static SetLocalization Instance;
    public TextAsset[] LocalizationFiles;
    private SystemLanguage currentLanguage = SystemLanguage.English;
    private SystemLanguage[] knownLanguages;

    /// <summary>
    /// Codes exist for only five languages. Any other language reports en, even if a file exists
    /// for it.
    /// </summary>
    public string GetLanguageCode() {
        switch(currentLanguage) {
            case SystemLanguage.English:
                return "en";
            case SystemLanguage.German:
                return "de";
            case SystemLanguage.Russian:
                return "ru";
            case SystemLanguage.Spanish:
                return "es";
            case SystemLanguage.Portuguese:
                return "pt";
            default:
                return "en";
        }
    }

    private void Awake() {
        Instance = this;
        SetKnownLanguages();
        // Options holds a JSON object whose Language field must be a SystemLanguage name, or
        // Enum.Parse throws. Options without a Language field leaves the default English.
        string stringOptions = PlayerPrefs.GetString("Options", string.Empty);
        if (!string.IsNullOrEmpty(stringOptions)) {
            JSONObject jsonOptions = new JSONObject(stringOptions);
            JSONObject jsonLanguage = jsonOptions.GetField("Language");
            if (jsonLanguage != null) {
                SystemLanguage language = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), jsonLanguage.str);
                SetLanguageTo(language);
            }
        }
        else {
            SetLanguageTo(Application.systemLanguage);
        }
    }

    private void SetKnownLanguages() {
        knownLanguages = new SystemLanguage[LocalizationFiles.Length];
        for (int i = 0; i < LocalizationFiles.Length; i++) {
            // Enum.Parse is case-sensitive here and throws on any asset name that is not a
            // SystemLanguage member, such as "en".
            knownLanguages[i] = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), LocalizationFiles[i].name); 
        }
    }

    public SystemLanguage[] GetKnownLanguages() {
        return knownLanguages;
    }

    public void SetLanguageTo(SystemLanguage language) {
        // currentLanguage starts as English, so a first request for English returns before
        // Localization.language is set.
        if (currentLanguage == language) {
            return;   
        }
        currentLanguage = GetLocalizationForLanguage(language);
        Localization.language = currentLanguage.ToString();

        if (GPSInfo.Instance != null && GPSInfo.Instance.GetGPSData() != null) {
            GPSInfo.Instance.GetGPSData().SetLanguageAndCountry();
        }
    }

    public SystemLanguage GetCurrentLanguage() {
        return currentLanguage;
    }

    /// <summary>
    /// A language without a matching file falls back to English. For example, French with only
    /// English and German files yields English.
    /// </summary>
    private SystemLanguage GetLocalizationForLanguage(SystemLanguage language) {
        for (int i = 0; i < LocalizationFiles.Length; i++) {
            if (LocalizationFiles[i].name.Equals(language.ToString())) {
                return language;
            }
        }
        return SystemLanguage.English;
    }
	
}
