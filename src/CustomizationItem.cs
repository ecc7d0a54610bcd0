/*
 * Serializable record linking a style element to a skin texture and its name.
 */
using UnityEngine;

[System.Serializable]
public class CustomizationItem
{
    public CustomizationStyleElement StyleElement;
    public Texture SkinTexture;
    public string TextureName;
}
