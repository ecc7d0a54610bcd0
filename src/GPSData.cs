using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

// A place on earth, with the language and country the game reports along with it.
[System.Serializable]
public class GPSData
{
    public float latitude;
    public float longitude;

    public string nameLanguage;
    public string shortNameLanguage;
    public string countryName;
    public string countryShortName;

    static readonly Dictionary<string, string> languageCodes = new Dictionary<string, string>
    {
        { "English", "en" }, { "German", "de" }, { "French", "fr" }, { "Italian", "it" },
        { "Spanish", "es" }, { "Portuguese", "pt" }, { "Russian", "ru" }, { "Dutch", "nl" },
        { "Polish", "pl" }, { "Turkish", "tr" }, { "Swedish", "sv" }, { "Danish", "da" },
        { "Norwegian", "no" }, { "Finnish", "fi" }, { "Japanese", "ja" }, { "Korean", "ko" },
        { "Chinese", "zh" }
    };

    public GPSData(float latitude, float longitude)
    {
        this.latitude = latitude;
        this.longitude = longitude;
    }

    // The language is the one the game shows; the country is the one the phone is set to.
    public void SetLanguageAndCountry()
    {
        nameLanguage = string.IsNullOrEmpty(Localization.language) ? "English" : Localization.language;

        string code;
        shortNameLanguage = languageCodes.TryGetValue(nameLanguage, out code) ? code : "en";

        RegionInfo region = RegionInfo.CurrentRegion;
        countryName = region.EnglishName;
        countryShortName = region.TwoLetterISORegionName;
    }

    // A random inhabited place, for the frogs the player visits.
    public static GPSData RandomGPSData()
    {
        return new GPSData(Random.Range(-55f, 70f), Random.Range(-180f, 180f));
    }
}
