/*
 * Serializable wrapper holding one TravelDestination, in a field named Levelname.
 */
using UnityEngine;

[System.Serializable]
public class TravelItem
{
    public TravelDestination Levelname;
}
