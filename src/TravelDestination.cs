using System;

/// <summary>
/// Destinations to which toym can go
/// </summary>
[Serializable]
public enum TravelDestination
{
    /// <summary>
    /// Serializable with implicit numbers; reordering changes which destination a stored number
    /// means.
    /// </summary>
    Theiceberg,
    Bigapple,
    Rio,
    WaterfallHills,
    Wildeast,
    Thedune
}
