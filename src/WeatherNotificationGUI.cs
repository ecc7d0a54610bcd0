using UnityEngine;

// Tells the player for a few seconds that the weather has turned, when a new weather comes in
// gradually (not on loading or travel) with another condition than before, outside the tutorial;
// the tutorial shows it itself.
public class WeatherNotificationGUI : MonoBehaviour
{
    public GameObject NotificationPanel;
    public float ShowSeconds = 5f;

    private bool hasCondition;
    private WeatherEnums.WeatherCondition lastCondition;

    public bool IsWeatherNotificationPanelActive
    {
        get { return NotificationPanel != null && NotificationPanel.activeSelf; }
    }

    private void OnEnable()
    {
        WeatherSystem.OnWeatherChanged += OnWeatherChanged;
    }

    private void OnDisable()
    {
        WeatherSystem.OnWeatherChanged -= OnWeatherChanged;
    }

    private void OnWeatherChanged(Weather weather, bool isInstantChange)
    {
        if (weather == null || weather.CurrentWeather == null)
        {
            return;
        }

        bool isNewCondition = hasCondition && weather.CurrentWeather.Condition != lastCondition;
        hasCondition = true;
        lastCondition = weather.CurrentWeather.Condition;

        if (!isNewCondition || isInstantChange || NotificationPanel == null || FirstThreeMinutesController.Instance.IsInTutorial())
        {
            return;
        }

        ForceShowNotification();
    }

    public void ForceShowNotification()
    {
        if (NotificationPanel == null)
        {
            return;
        }
        NotificationPanel.SetActive(true);
        CancelInvoke("HideNotification");
        Invoke("HideNotification", ShowSeconds);
    }

    private void HideNotification()
    {
        NotificationPanel.SetActive(false);
    }
}
