/*
 * Writes a received integer temperature into the attached UILabel in degrees Celsius, for example
 * 21 becomes "21°C".
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class ChangeTemperatureLabel : MonoBehaviour
{
	UILabel temperatureLabel;
	
	void Awake()
	{
		temperatureLabel = GetComponent<UILabel>();
	}
	
	void OnWeatherDataChanged(int temperature)
	{
		temperatureLabel.text = temperature + (char.ConvertFromUtf32(176)) + "C"; // (char) degree = U00B0
	}
}
