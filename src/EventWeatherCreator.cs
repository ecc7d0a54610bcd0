/*
 * Builds CurrentWeather values for default, tutorial, potion and event cases, using Unity's
 * Random.Range, whose integer form excludes the upper bound. CreateDefaultWeather and
 * CreateTutorialWeather set a few fields and fill the rest through SetDefaultWeatherValues.
 * CreatePotionWeather and CreateEventWeather both rebuild the static eventWeather field and return
 * it. CreateEventWeather relies on the CheckConditionFor methods writing their picked condition
 * into that same field, so the field must be reset before they run. The event weather is built to
 * differ from the weather passed in, with another condition and a temperature on the other side of
 * zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventWeatherCreator : MonoBehaviour{
	/// <summary>
	/// Shared result, reassigned by each potion or event call and also written by the
	/// CheckConditionFor methods.
	/// </summary>
	private static CurrentWeather eventWeather;

	public static CurrentWeather CreateDefaultWeather(){
		// Cloudcover comes out 0 to 99 and WindDregrees 0 to 359, since the integer Random.Range
		// never returns its maximum.
		CurrentWeather currentWeather = new CurrentWeather{
			Cloudcover		= Random.Range(0, 100),
			Condition		= WeatherEnums.WeatherCondition.CONDITION_CLOUDY,
			WeatherStrength	= WeatherEnums.WeatherStrength.Light,
			WindDregrees	= Random.Range(0, 360)
		};
		// Runs after the initializer, so the six fields it sets replace any value given above,
		// while the initializer's own fields are kept.
		SetDefaultWeatherValues(ref currentWeather);
	
		return currentWeather;
	}


	public static CurrentWeather CreateTutorialWeather(){
		CurrentWeather currentWeather = new CurrentWeather{
			Condition		= WeatherEnums.WeatherCondition.CONDITION_SUNNY,
			WindDregrees	= Random.Range(0, 360)
		};
		SetDefaultWeatherValues(ref currentWeather);

		return currentWeather;
	}

	/// <summary>
	/// ref writes straight into the caller's variable, and only these six fields are touched.
	/// </summary>
	private static void SetDefaultWeatherValues(ref CurrentWeather currentWeather){
		currentWeather.PrecipitationAmount	= 0;
		currentWeather.Humidity				= 20;
		currentWeather.Pressure				= 1010;
		currentWeather.Temperature			= 15;
		currentWeather.Visibility			= 12;
		currentWeather.WindVelocity			= 15;
	}

	public static CurrentWeather CreatePotionWeather(WeatherEnums.WeatherPotionType weatherPotionType){
		eventWeather = new CurrentWeather();
		
		// A potion type that is not listed returns eventWeather as a new CurrentWeather with its
		// default field values.
		switch(weatherPotionType){
			case WeatherEnums.WeatherPotionType.FogPotion:
					eventWeather.Condition			= WeatherEnums.WeatherCondition.CONDITION_FOG;
					eventWeather.Precipitation		= WeatherEnums.Preciptation.None;
					eventWeather.WeatherStrength	= WeatherEnums.WeatherStrength.None;
					eventWeather.Cloudcover			= 100;
					eventWeather.Temperature		= Random.Range(15, 25);
					eventWeather.WindDregrees		= Random.Range(0, 360);
					eventWeather.WindVelocity		= Random.Range(15, 80);
					eventWeather.Visibility			= 0;
					break;
			
			case WeatherEnums.WeatherPotionType.HailPotion:
					// Condition is a flag combination here, so code reading it tests bits with &
					// rather than comparing for equality.
					eventWeather.Condition			= WeatherEnums.WeatherCondition.CONDITION_CLOUDY | WeatherEnums.WeatherCondition.CONDITION_HAIL;
					eventWeather.Precipitation		= WeatherEnums.Preciptation.Hail;
					eventWeather.WeatherStrength	= WeatherEnums.WeatherStrength.Heavy;
					eventWeather.Cloudcover			= 100;
					eventWeather.Temperature		= Random.Range(10, 25);
					eventWeather.WindDregrees		= Random.Range(0, 360);
					eventWeather.WindVelocity		= Random.Range(20, 80);
					eventWeather.Visibility			= 5;
					break;

			case WeatherEnums.WeatherPotionType.RainPotion:
					eventWeather.Condition			= WeatherEnums.WeatherCondition.CONDITION_CLOUDY | WeatherEnums.WeatherCondition.CONDITION_RAIN;
					eventWeather.Precipitation		= WeatherEnums.Preciptation.Rain;
					eventWeather.WeatherStrength	= WeatherEnums.WeatherStrength.Heavy;
					eventWeather.Cloudcover			= 100;
					eventWeather.Temperature		= Random.Range(15, 25);
					eventWeather.WindDregrees		= Random.Range(0, 360);
					eventWeather.WindVelocity		= Random.Range(15, 80);
					eventWeather.Visibility			= 5;
					break;

			case WeatherEnums.WeatherPotionType.SnowPotion:
					eventWeather.Condition			= WeatherEnums.WeatherCondition.CONDITION_CLOUDY | WeatherEnums.WeatherCondition.CONDITION_SNOW;
					eventWeather.Precipitation		= WeatherEnums.Preciptation.Snow;
					eventWeather.WeatherStrength	= WeatherEnums.WeatherStrength.Heavy;
					eventWeather.Cloudcover			= 100;
					// Integer range, so the snow temperature is -10 to -1.
					eventWeather.Temperature		= Random.Range(-10, 0);
					eventWeather.WindDregrees		= Random.Range(0, 360);
					eventWeather.WindVelocity		= Random.Range(15, 80);
					eventWeather.Visibility			= 5;
					break;

			case WeatherEnums.WeatherPotionType.ThunderPotion:
					eventWeather.Condition			= WeatherEnums.WeatherCondition.CONDITION_CLOUDY | WeatherEnums.WeatherCondition.CONDITION_THUNDER;
					eventWeather.Precipitation		= WeatherEnums.Preciptation.Rain;	
					eventWeather.WeatherStrength	= WeatherEnums.WeatherStrength.Moderate;
					eventWeather.Cloudcover			= 100;
					eventWeather.Temperature		= Random.Range(5, 15);
					eventWeather.WindDregrees		= Random.Range(0, 360);
					eventWeather.WindVelocity		= Random.Range(15, 80);
					eventWeather.Visibility			= 5;
					break;
			case WeatherEnums.WeatherPotionType.SunPotion:
					eventWeather.Condition			= WeatherEnums.WeatherCondition.CONDITION_SUNNY;			
					eventWeather.Precipitation		= WeatherEnums.Preciptation.None;
					eventWeather.WeatherStrength	= WeatherEnums.WeatherStrength.None;
					eventWeather.Cloudcover			= Random.Range(0, 25);
					eventWeather.Temperature		= Random.Range(20, 35);
					eventWeather.WindDregrees		= Random.Range(0, 360);
					eventWeather.WindVelocity		= Random.Range(0, 30);
					eventWeather.Visibility			= 5;
					break;
		}

		return eventWeather;
	}

	public static CurrentWeather CreateEventWeather(CurrentWeather currentWeather){
		eventWeather = new CurrentWeather();

		// The current precipitation selects which candidate list is drawn from, and the chosen
		// method stores a single condition in eventWeather.
		switch(currentWeather.Precipitation){
			case WeatherEnums.Preciptation.None:
					CheckConditionForNone(currentWeather.Condition);
					break;

			case WeatherEnums.Preciptation.Rain:
					CheckConditionForRain(currentWeather.Condition);
					break;

			case WeatherEnums.Preciptation.Snow:
					CheckConditionForSnow(currentWeather.Condition);
					break;
			
			case WeatherEnums.Preciptation.Sleet:
					CheckConditionForSleet(currentWeather.Condition);
					break;

			case WeatherEnums.Preciptation.Hail:
					CheckConditionForHail(currentWeather.Condition);
					break;

			
			// An unlisted precipitation only logs, leaving Condition as a new CurrentWeather has
			// it.
			default:
					DebugController.Log("No such precipitation ");
					break;
		}

		// Temperature flips to the other side of zero: below 0 gives 0 to 29, otherwise -20 to -1,
		// so a current 5 becomes some value from -20 to -1.
		if(currentWeather.Temperature < 0){
			eventWeather.Temperature = Random.Range(0, 30);
		} else {
			eventWeather.Temperature = Random.Range(-20, 0);
		}

		eventWeather.Cloudcover			= Random.Range(0, 100);

		// Visibility is set only for fog, and other picks keep the value of a new CurrentWeather.
		if((eventWeather.Condition & WeatherEnums.WeatherCondition.CONDITION_FOG) != 0){
			eventWeather.Visibility = 0;
		}

		// Precipitation follows the picked condition's bits. The checks run in order, so a later
		// match would override an earlier one, and a pick matching none of them keeps the default
		// precipitation.
		if((eventWeather.Condition & WeatherEnums.WeatherCondition.CONDITION_RAIN) != 0) {
			eventWeather.Precipitation = WeatherEnums.Preciptation.Rain;
		}

		if((eventWeather.Condition & WeatherEnums.WeatherCondition.CONDITION_SNOW) != 0) {
			eventWeather.Precipitation = WeatherEnums.Preciptation.Snow;
		}
		if((eventWeather.Condition & WeatherEnums.WeatherCondition.CONDITION_SLEET) != 0) {
			eventWeather.Precipitation = WeatherEnums.Preciptation.Sleet;
		}
		if((eventWeather.Condition & WeatherEnums.WeatherCondition.CONDITION_HAIL) != 0) {
			eventWeather.Precipitation = WeatherEnums.Preciptation.Hail;
		}

		eventWeather.WeatherStrength	= WeatherEnums.WeatherStrength.Moderate;
		eventWeather.WindDregrees		= Random.Range(0, 360);
		// Wind velocity is 10 to 74 whatever the current weather was.
		eventWeather.WindVelocity		= Random.Range(10, 75);

		return eventWeather;
	}

	/// <summary>
	/// The dry-weather list always holds the four precipitation conditions and adds cloudy, fog and
	/// thunder only when the current condition lacks that bit, so it has 4 to 7 entries. For
	/// example, CLOUDY | THUNDER leaves rain, hail, snow, sleet and fog, each picked with chance
	/// 1/5.
	/// </summary>
	private static void CheckConditionForNone(WeatherEnums.WeatherCondition currentCondition){
		List<WeatherEnums.WeatherCondition> conditionArray = new List<WeatherEnums.WeatherCondition>();
		conditionArray.Add(WeatherEnums.WeatherCondition.CONDITION_RAIN);
		conditionArray.Add (WeatherEnums.WeatherCondition.CONDITION_HAIL);
		conditionArray.Add (WeatherEnums.WeatherCondition.CONDITION_SNOW);
		conditionArray.Add (WeatherEnums.WeatherCondition.CONDITION_SLEET);
		if((currentCondition & WeatherEnums.WeatherCondition.CONDITION_CLOUDY) == 0) {
			conditionArray.Add(WeatherEnums.WeatherCondition.CONDITION_CLOUDY);
		}

		if((currentCondition & WeatherEnums.WeatherCondition.CONDITION_FOG) == 0) {
			conditionArray.Add(WeatherEnums.WeatherCondition.CONDITION_FOG);
		}

		if((currentCondition & WeatherEnums.WeatherCondition.CONDITION_THUNDER) == 0) {
			conditionArray.Add(WeatherEnums.WeatherCondition.CONDITION_THUNDER);
		}

		// The list is never empty, so Random.Range(0, Count) always yields a valid index.
		WeatherEnums.WeatherCondition condition = conditionArray[Random.Range(0, conditionArray.Count)];

		eventWeather.Condition = condition;
	}

	/// <summary>
	/// Rain uses the same scheme: sunny, cloudy, snow and hail always, plus fog and thunder when
	/// the current condition lacks them, giving 4 to 6 entries. Rain itself is never offered.
	/// </summary>
	private static void CheckConditionForRain(WeatherEnums.WeatherCondition currentCondition){
		List<WeatherEnums.WeatherCondition> conditionArray = new List<WeatherEnums.WeatherCondition>();
		conditionArray.Add(WeatherEnums.WeatherCondition.CONDITION_SUNNY);
		conditionArray.Add(WeatherEnums.WeatherCondition.CONDITION_CLOUDY);
		conditionArray.Add (WeatherEnums.WeatherCondition.CONDITION_SNOW);
		conditionArray.Add (WeatherEnums.WeatherCondition.CONDITION_HAIL);
		if((currentCondition & WeatherEnums.WeatherCondition.CONDITION_FOG) == 0) {
			conditionArray.Add(WeatherEnums.WeatherCondition.CONDITION_FOG);
		}
		
		if((currentCondition & WeatherEnums.WeatherCondition.CONDITION_THUNDER) == 0) {
			conditionArray.Add(WeatherEnums.WeatherCondition.CONDITION_THUNDER);
		}
		
		WeatherEnums.WeatherCondition condition = conditionArray[Random.Range(0, conditionArray.Count)];
		
		eventWeather.Condition = condition;
	}
	/// <summary>
	/// Snow swaps rain in for snow and also gives 4 to 6 entries.
	/// </summary>
	private static void CheckConditionForSnow(WeatherEnums.WeatherCondition currentCondition){
		List<WeatherEnums.WeatherCondition> conditionArray = new List<WeatherEnums.WeatherCondition>();
		conditionArray.Add(WeatherEnums.WeatherCondition.CONDITION_SUNNY);
		conditionArray.Add(WeatherEnums.WeatherCondition.CONDITION_CLOUDY);
		conditionArray.Add(WeatherEnums.WeatherCondition.CONDITION_RAIN);
		conditionArray.Add (WeatherEnums.WeatherCondition.CONDITION_HAIL);
		if((currentCondition & WeatherEnums.WeatherCondition.CONDITION_FOG) == 0) {
			conditionArray.Add(WeatherEnums.WeatherCondition.CONDITION_FOG);
		}
		
		if((currentCondition & WeatherEnums.WeatherCondition.CONDITION_THUNDER) == 0) {
			conditionArray.Add(WeatherEnums.WeatherCondition.CONDITION_THUNDER);
		}
		
		WeatherEnums.WeatherCondition condition = conditionArray[Random.Range(0, conditionArray.Count)];
		
		eventWeather.Condition = condition;
	}

	/// <summary>
	/// Sleet offers only sunny and cloudy plus whichever of fog and thunder is missing, 2 to 4
	/// entries, so no precipitation condition is drawn.
	/// </summary>
	private static void CheckConditionForSleet(WeatherEnums.WeatherCondition currentCondition){
		List<WeatherEnums.WeatherCondition> conditionArray = new List<WeatherEnums.WeatherCondition>();
		conditionArray.Add(WeatherEnums.WeatherCondition.CONDITION_SUNNY);
		conditionArray.Add(WeatherEnums.WeatherCondition.CONDITION_CLOUDY);
		if((currentCondition & WeatherEnums.WeatherCondition.CONDITION_FOG) == 0) {
			conditionArray.Add(WeatherEnums.WeatherCondition.CONDITION_FOG);
		}
		
		if((currentCondition & WeatherEnums.WeatherCondition.CONDITION_THUNDER) == 0) {
			conditionArray.Add(WeatherEnums.WeatherCondition.CONDITION_THUNDER);
		}
		
		WeatherEnums.WeatherCondition condition = conditionArray[Random.Range(0, conditionArray.Count)];
		
		eventWeather.Condition = condition;
	}

	/// <summary>
	/// Hail builds the same 2 to 4 entry list as sleet.
	/// </summary>
	private static void CheckConditionForHail(WeatherEnums.WeatherCondition currentCondition){
		List<WeatherEnums.WeatherCondition> conditionArray = new List<WeatherEnums.WeatherCondition>();
		conditionArray.Add(WeatherEnums.WeatherCondition.CONDITION_SUNNY);
		conditionArray.Add(WeatherEnums.WeatherCondition.CONDITION_CLOUDY);
		if((currentCondition & WeatherEnums.WeatherCondition.CONDITION_FOG) == 0) {
			conditionArray.Add(WeatherEnums.WeatherCondition.CONDITION_FOG);
		}
		
		if((currentCondition & WeatherEnums.WeatherCondition.CONDITION_THUNDER) == 0) {
			conditionArray.Add(WeatherEnums.WeatherCondition.CONDITION_THUNDER);
		}
		
		WeatherEnums.WeatherCondition condition = conditionArray[Random.Range(0, conditionArray.Count)];
		
		eventWeather.Condition = condition;
	}
}
