using UnityEngine;

/// <summary>
/// All slots of the toym, where it is possible to add item transforms
/// </summary>
public enum ItemSlot
{
    /// <summary>
    /// Numbers are explicit, so reordering lines keeps each slot's value.
    /// </summary>
    Hat = 0,
    Hip = 1,
    Glasses = 2,
    Spine = 3,
    FootLeft = 4,
    FootRight = 5,
    HandLeft = 6,
    HandRight = 7,
    Beard = 8,
    Nose = 9
}
