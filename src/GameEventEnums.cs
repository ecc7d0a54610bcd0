/*
 * Names the game events by value and lists the states a game event can be in.
 */
using UnityEngine;

/// <summary>
/// Values of individual game events
/// </summary>
public enum GameEventType
{
	/// <summary>
	/// None is 0, so a default GameEventType names no event.
	/// </summary>
	None,
    MW2014,
    Promo_Coins,
    Promo_Karma,
    Promo_Halloween_2014,
    Promo_Nicholas_2014,
    Promo_Christmas_2014,
    Promo_Local_Minigames,
    Promo_Local_Freshman
}

public enum GameEventState
{
    NotStarted,
    Started,
    Questing,
    Finished,
    NotFinished
}
