using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Represents a CharacterSlot which might has Settings for several characters (Frog&Lizard) which in turn have certain settings for different stages
/// </summary>
[Serializable]
public class CharacterSlot
{
    public string Name;
    public string Tag;
    public string ParentBoneName;
    /// <summary>
    /// This list is not created by default. Code that builds new entries has to assign it.
    /// </summary>
    public List<CharacterSlotSettings> CharacterList;

    public CharacterSlotTransforms GetSlotTransformsForCharacter(Enums.CharacterTyp characterTyp, Evolution evolution)
    {
        foreach (CharacterSlotSettings charSettings in this.CharacterList)
        {
            if (charSettings.CharacterTyp == characterTyp)
            {
                // correct character

                // search for right evolution
                foreach (CharacterSlotTransforms evoTransforms in charSettings.Evolutions)
                {
                    if (evoTransforms.Evolution == evolution)
                    {
                        return evoTransforms;
                    }
                }
                // The search stops at the first entry for the type, and a later duplicate entry
                // for the same type is never checked.
                return null;
            }
        }
        return null;
    }
}

/// <summary>
/// Represents a CharacterSlot for a certain Character
/// </summary>
[Serializable]
public class CharacterSlotSettings
{
    public string Name;
    public Enums.CharacterTyp CharacterTyp;
    public List<CharacterSlotTransforms> Evolutions;
}

/// <summary>
/// Represents a CharacterSlot-Settings for a certain Character & Stage
/// </summary>
[Serializable]
public class CharacterSlotTransforms
{
    public string Name;
    public Evolution Evolution;
    /// <summary>
    /// These values are local to the parent bone. The rotation is stored as Euler angles.
    /// </summary>
    public Vector3 RelativePosition;
    public Vector3 RelativeRotation;
    public Vector3 Scale;
}
