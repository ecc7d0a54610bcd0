/*
 * Serializable clothing records: a ClothItem groups type, name, texture and hat, glasses and beard
 * flags with ClothPart entries, each pairing an ItemSlot with a prefab.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

[System.Serializable]
public class ClothItem
{
    public ClothType ClothType;
    public string ClothName;
    public Texture ClothTexture;
    /// <summary>
    /// Starts as an empty list, so it is non-null after construction.
    /// </summary>
    public List<ClothPart> ClothParts = new List<ClothPart>();
    public bool HasHatPart;
    public bool HasGlassesPart;
    public bool HasBeardPart;
}

[System.Serializable]
public class ClothPart
{
    public ItemSlot ItemSlot;
    public GameObject ClothPrefab;
    public string ClothPartName;
}
