/*
 * Turns a wind speed in km/h into a Beaufort value, plays a randomly chosen wind sound whose
 * volume depends on that value, and keeps the speed and direction for queries.
 */
using System;
using Unity.Core.HelperScripts;
using UnityEngine;
using Random = UnityEngine.Random;

public class Wind : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// Clip paths for the wind sound. An empty array means no sound is played.
    /// </summary>
    public string[] WindAudioClipPaths;

    int windSpeed;
    int windDirectionDegree;
    int beaufortValue;

    #endregion

    #region Public methods
       
    public void CreateWind(int windspeedKmph, int winddirDegree)
    {
        windSpeed = windspeedKmph;
        windDirectionDegree = winddirDegree;

        beaufortValue = GetBeaufortValue(windspeedKmph);
        float newWindStrength = beaufortValue;
        // The Beaufort value is passed to Helpers.FXLinear together with the range 3 to 12 and the
        // volume range 0.01 to 0.2.
        float windvolume = Helpers.FXLinear(newWindStrength, 3, 12, 0.01f, 0.2f);
        PlayWindSound(windvolume);
    }

    void PlayWindSound(float volume)
    {
        if (WindAudioClipPaths.Length > 0)
        {
            SoundController.Instance.PlayOneShot(WindAudioClipPaths[Random.Range(0, WindAudioClipPaths.Length)], SoundController.SoundLayer.MusicMinigame, 0f, volume);
        }
    }

	public int GetWindDirection()
	{
		return windDirectionDegree;
	}

	/// <summary>
	/// Geschwindigkeitstabelle nach Beaufort (seefaren):
	/// [url]http://www.windfinder.com/wind/windspeed.htm[/url]
	/// </summary>
	/// <returns>beaufortWindSpeed</returns>
	public int GetWindSpeedTyp()
	{
		return beaufortValue;
	}

    /// <summary>
    /// Maps Beaufort values 0 to 12 to descriptions. Any other value, such as the 13 returned for
    /// speeds of roughly 133 km/h and above, falls to the default.
    /// </summary>
    public string GetWindDescription()
    {
        string windDescription = string.Empty;

        switch (beaufortValue)
        {
            
            case 0:
                windDescription = "Windstill";
                break;
            case 1:
                windDescription = "leiser Zug";
                break;
            case 2:
                windDescription = "leichte Briese";
                break;
            case 3:
                windDescription = "schwache Briese";
                break;
            case 4:
                windDescription = "mäßige Briese";
                break;
            case 5:
                windDescription = "frische Briese";
                break;
            case 6:
                windDescription = "starker Wind";
                break;
            case 7:
                windDescription = " steifer Wind";
                break;
            case 8:
                windDescription = "stürmischer Wind";
                break;
            case 9:
                windDescription = "Sturm";
                break;
            case 10:
                windDescription = "schwerer Sturm";
                break;
            case 11:
                windDescription = "orkanartiger Sturm";
                break;
            case 12:
                windDescription = "Orkan";
                break;
            default:
                windDescription = "schwerer Orkan";
                break;
        }
        return windDescription;
    }

    /// <summary>
    /// Converts km/h to m/s, divides by 0.836 and raises the result to the power 2/3, which inverts
    /// the Beaufort relation v = 0.836 * B^(3/2). For example, 20 km/h gives 5.56 m/s, then 6.65,
    /// then about 3.54, which rounds to 4, while 0 km/h gives 0.
    /// </summary>
    public static int GetBeaufortValue(int windSpeed)
	{
		float windSpeedMS = windSpeed;
		float seemeilengrund = 0.836f;
		int beaufortam = Mathf.RoundToInt(Mathf.Pow((windSpeedMS / 3.6f / seemeilengrund), (2.0f / 3.0f)));
		return beaufortam;
	}

    #endregion
}
