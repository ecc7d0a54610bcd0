/*
 * Plain serializable payload classes giving each item category its data, such as an effect type
 * with current and original value, medicine, potion, color and toy settings.
 */
using UnityEngine;

[System.Serializable]
public class ItemEffect
{
    public EffectType EffectType;
    public int EffectValue;

    /// <summary>
    /// Set by Item.SetEffectValueForType to the first nonzero value written.
    /// </summary>
    public int OriginalEffectValue;

    public ItemEffect()
    {
    }
}


[System.Serializable]
public class MedicineItem
{
    public Illness Medicine;
    public int DurationMinutes;
}

public class PotionItem
{
    public PotionEffect PotionEffect;
    public int PotionEffectDuration;
    public int PotionValue;
}

[System.Serializable]
public class ColorItem
{
    public Color Color;
    public Color BellyColor = new Color(0.6549f, 0.63922f, 0.32549f, 1); 

    public bool IsMatCap;
    public string MatCapTextureName;
}


[System.Serializable]
public class SpongeItem
{
    public SpongeItem()
    {
    }
}

[System.Serializable]
public class ToyItem
{
    public Enums.ToyType Type;
    public MiniGame MiniGame;
    public float FunPerMinute;
    public float DurationInMinutes;
    public int SkipValue;

    public int Fun;
}
