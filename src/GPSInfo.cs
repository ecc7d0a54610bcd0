/*
 * Keeps the device's current coordinates. They start from the place saved under the "gps"
 * preference or a fixed default, and a fresh location reading replaces them when the player has
 * turned the location service on. EnableGps starts at most one ReadLocation coroutine, which waits
 * for the service and swaps in a new GPSData on success. It always ends by asking
 * StartLoadCachedWeather for the forecast.
 */
using System.Collections;
using Unity.Core.HelperScripts;
using UnityEngine;

// Knows where the phone is: the last saved place, updated from the phone's location service
// while the player allows it. Each new reading loads the forecast for that place.
public class GPSInfo : MonoBehaviour
{
    public static GPSInfo Instance;

    public float LocationTimeoutSeconds = 20f;

    private GPSData gpsData;
    private GPSDatabase lastReading;
    /// <summary>
    /// Guards against overlapping reads; it stays true for the whole run of ReadLocation.
    /// </summary>
    private bool isReading;

    private void Awake()
    {
        Instance = this;

        string gpsString = PlayerPrefs.GetString("gps", string.Empty);
        if (!string.IsNullOrEmpty(gpsString))
        {
            gpsData = WeatherSystem.LoadJsonGpsData(gpsString);
        }
        else
        {
            // Used when nothing is saved yet, so GetGPSData does not return null after Awake.
            gpsData = new GPSData(51.05f, 13.733f);
        }
        gpsData.SetLanguageAndCountry();
    }

    private void Start()
    {
        if (PlayerPrefs.GetInt("LocationService", 0) == 1)
        {
            EnableGps();
        }
    }

    public GPSData GetGPSData()
    {
        return gpsData;
    }

    public void EnableGps()
    {
        if (!isReading)
        {
            StartCoroutine(ReadLocation());
        }
    }

    private IEnumerator ReadLocation()
    {
        isReading = true;

        if (Input.location.isEnabledByUser)
        {
            Input.location.Start();

            float startTime = Time.realtimeSinceStartup;
            // Checks once a second while the service is initializing; with the default 20 s
            // timeout, measured in real time, that is at most about twenty checks.
            while (Input.location.status == LocationServiceStatus.Initializing && Time.realtimeSinceStartup < startTime + LocationTimeoutSeconds)
            {
                yield return new WaitForSeconds(1f);
            }

            if (Input.location.status == LocationServiceStatus.Running)
            {
                LocationInfo info = Input.location.lastData;
                lastReading = new GPSDatabase
                {
                    GpsLatitude = info.latitude,
                    GpsLongitude = info.longitude,
                    GpsAltitude = info.altitude,
                    GpsHorizontalAccuracy = info.horizontalAccuracy,
                    GpsVerticalAccuracy0 = info.verticalAccuracy,
                    GpsTimestamp = info.timestamp
                };
                // Only latitude and longitude reach the new GPSData; altitude, accuracy and
                // timestamp stay in lastReading.
                gpsData = new GPSData(lastReading.GpsLatitude, lastReading.GpsLongitude);
                gpsData.SetLanguageAndCountry();
            }
            else
            {
                DebugController.LogWarning("GPSInfo: no location, status " + Input.location.status);
            }

            Input.location.Stop();
        }

        // Cleared before the weather request, so EnableGps can start another read from this point
        // on.
        isReading = false;

        // Without a new reading the forecast is loaded for the last known place.
        if (StartLoadCachedWeather.Instance != null)
        {
            StartLoadCachedWeather.Instance.LoadWeather(gpsData);
        }
    }
}
