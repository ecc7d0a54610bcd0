/*
 * Serializable colours and outline toggle styling one minigame UI effect.
 */
using UnityEngine;

[System.Serializable]

public class MinigameUiEffectStyle
{
    public Color32 BackgroundColor;
    public Color32 TextEffectColor;
    public Color32 TextColor;
    public bool ShowTextEffect = true;
}
