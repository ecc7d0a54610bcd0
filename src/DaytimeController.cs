/*
 * Tracks which of five day periods the local clock falls in and notifies static subscribers.
 * InitAwake, hooked to LaunchController.InitAwake, sets the first time and period. After that,
 * FixedUpdate re-reads the clock once more than 60 seconds have passed. It raises OnDayTimeChanged
 * only when the period differs, and raises OnTimeChanged on every such check. The helper methods
 * compute time until the next period or notification and map int IDs to periods and localized
 * names. Because currentTime is refreshed only in these checks, values derived from it can trail
 * the clock by about a minute.
 */
using System;
using UnityEngine;

public class DaytimeController : MonoBehaviour {
	
	public delegate void OnTimeChangedHandler(DateTime dateTime);
	public static event OnTimeChangedHandler OnTimeChanged;
	
	public delegate void OnDaytimeChangedHandler(Enums.DayTime dayTime);
	public static event OnDaytimeChangedHandler OnDayTimeChanged;
	
	/// <summary>
	/// Seconds between clock checks in FixedUpdate.
	/// </summary>
	private const float TimerTillNextCheck = 60f;
	
	public static DaytimeController Instance;
	
	private DateTime currentTime;
	private Enums.DayTime currentDayTime;
	
	/// <summary>
	/// Keeps FixedUpdate idle until InitAwake has set currentTime.
	/// </summary>
	private bool isInitialized;
	
	private void Awake()
	{
		Instance = this;
        LaunchController.InitAwake += InitAwake;
	}
	
    private void InitAwake() 
    {
		currentTime = DateTime.Now;
		currentDayTime = GetCurrentDayTime();
		
		isInitialized = true;
	}
	
	private void FixedUpdate()
	{
		if(!isInitialized)
		{
			return;
		}
		
		if(DateTime.Now.Subtract(currentTime).TotalSeconds > TimerTillNextCheck)
		{
			currentTime = DateTime.Now;
			
			Enums.DayTime currentDayTimeCheck = GetCurrentDayTime();
			
			if(currentDayTimeCheck != currentDayTime)
			{
				currentDayTime = currentDayTimeCheck;
				
				if(OnDayTimeChanged != null)
				{
					OnDayTimeChanged(currentDayTime);
				}
			}
			
			if(OnTimeChanged != null)
			{
				OnTimeChanged(currentTime);
			}
		}
	}
	
	/// <summary>
	/// Reads the cached currentTime, not DateTime.Now. Hours 6–9 are Morning, 10–13 Noon, 14–17
	/// Afternoon and 18–21 Evening; hours 22–5 fall through to Night. For example, 13:59 gives
	/// Noon.
	/// </summary>
	private Enums.DayTime GetCurrentDayTime()
	{
		if(currentTime.Hour >= 6 && currentTime.Hour <= 9)
		{
			return Enums.DayTime.Morning;
		}
		else if(currentTime.Hour >= 10 && currentTime.Hour <= 13)
		{
			return Enums.DayTime.Noon;
		}
		else if(currentTime.Hour >= 14 && currentTime.Hour <= 17)
		{
			return Enums.DayTime.Afternoon;
		}
		else if(currentTime.Hour >= 18 && currentTime.Hour <= 21)
		{
			return Enums.DayTime.Evening;
		}
		else
		{
			return Enums.DayTime.Night;
		}
	}
	
	public void CheckDayTimeForTaskQuest()
	{
        // Reports the current period, cast to int, as the value of a Daytime task check.
        TaskQuestController.Instance.CheckTask(TaskType.Daytime, (int)CurrentDaytime(), 0, Enums.AnalyticsType.None, false);
	}
	
	public Enums.DayTime CurrentDaytime()
	{
		return currentDayTime;
	}
	
	/// <summary>
	/// Returns seconds from DateTime.Now to the start of the next period at 10, 14, 18, 22 or 6
	/// o'clock. For Night, hours 22 and 23 move the date to tomorrow: at 23:30 the target is 06:00
	/// the next day, 23400 seconds away. Hours 0–5 use 06:00 on the same day.
	/// </summary>
	public double GetSecondsTillNextDayTime()
	{
		DateTime nextDayTime = currentTime;
		
		switch(CurrentDaytime())
		{
			case Enums.DayTime.Morning:
				nextDayTime = new DateTime(currentTime.Year, currentTime.Month, currentTime.Day, 10, 0 , 0);
				break;
			case Enums.DayTime.Noon:
				nextDayTime = new DateTime(currentTime.Year, currentTime.Month, currentTime.Day, 14, 0 , 0);
				break;
			case Enums.DayTime.Afternoon:
				nextDayTime = new DateTime(currentTime.Year, currentTime.Month, currentTime.Day, 18, 0 , 0);
				break;
			case Enums.DayTime.Evening:
				nextDayTime = new DateTime(currentTime.Year, currentTime.Month, currentTime.Day, 22, 0 , 0);
				break;
			case Enums.DayTime.Night:
				if(currentTime.Hour >= 6)
				{
					nextDayTime = nextDayTime.AddDays(1);
				}
				nextDayTime = new DateTime(nextDayTime.Year, nextDayTime.Month, nextDayTime.Day, 6, 0 , 0);
				break;
		}
		
		return nextDayTime.Subtract(DateTime.Now).TotalSeconds;
	}
	
	/// <summary>
	/// Minutes until the target period's notification hour (8, 11, 15, 19 or 22), or 0 when already
	/// in that period. timeOffset moves the target to tomorrow when its enum value is below the
	/// current period's and the hour is 6 or later. At 03:00 with target Morning there is no
	/// offset, giving 08:00 today, which is 300 minutes away.
	/// </summary>
	public int GetTimeTillNotificationInMinutes(Enums.DayTime timeEnum)
	{
		if(GetCurrentDayTime() == timeEnum)
		{
			return 0;
		}
		
		int timeOffset = 0;
		
		if(timeEnum < GetCurrentDayTime() && currentTime.Hour >= 6)
		{
			timeOffset = 1;
		}
		
		switch(timeEnum)
		{
			case Enums.DayTime.Morning:
				return (int)new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 8, 0 , 0).AddDays(timeOffset).Subtract(DateTime.Now).TotalMinutes;
			case Enums.DayTime.Noon:
				return (int)new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 11, 0 , 0).AddDays(timeOffset).Subtract(DateTime.Now).TotalMinutes;
			case Enums.DayTime.Afternoon:
				return (int)new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 15, 0 , 0).AddDays(timeOffset).Subtract(DateTime.Now).TotalMinutes;
			case Enums.DayTime.Evening:
				return (int)new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 19, 0 , 0).AddDays(timeOffset).Subtract(DateTime.Now).TotalMinutes;
			case Enums.DayTime.Night:
				return (int)new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 22, 0 , 0).AddDays(timeOffset).Subtract(DateTime.Now).TotalMinutes;
			default:
				return 0;
		}
	}
	
	/// <summary>
	/// Checks if the given targetID is the same as the current day time
	/// </summary>
	/// <returns>
	/// True or False
	/// </returns>
	public bool IsCurrentDayTime(int targetID)
	{
		// Any int converts to the enum, and an ID that matches no period simply compares unequal.
		Enums.DayTime targetDayTime = (Enums.DayTime)targetID;
		return this.currentDayTime == targetDayTime;
	}
	
	/// <summary>
	/// Returns the localized text for the given daytimeID
	/// </summary>
	/// <returns>
	/// The localized day time for the given day time ID.
	/// </returns>
	/// <param name='targetID'>
	/// The day time ID.
	/// </param>
	public string GetLocalizedDayTimeForDaytimeID(int targetID)
	{
		// An ID that matches no case returns this initial string.Empty.
		string localizedDayTime = string.Empty;
		Enums.DayTime targetDayTime = (Enums.DayTime)targetID;
		
		switch(targetDayTime)
		{
			case(Enums.DayTime.Morning):
				localizedDayTime = Localization.Get("DayTime.TimeSpan.Morning");
				break;
			case(Enums.DayTime.Noon):
				localizedDayTime = Localization.Get("DayTime.TimeSpan.Noon");
				break;
			case(Enums.DayTime.Afternoon):
				localizedDayTime = Localization.Get("DayTime.TimeSpan.Afternoon");
				break;
			case(Enums.DayTime.Evening):
				localizedDayTime = Localization.Get("DayTime.TimeSpan.Evening");
				break;
			case(Enums.DayTime.Night):
				localizedDayTime = Localization.Get("DayTime.TimeSpan.Night");
				break;
		}
		
		return localizedDayTime;
	}
}
