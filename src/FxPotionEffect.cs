/*
 * Maps a potion effect to the prefab that replaces the TakeMedicine cartoon effect.
 */
using System;
using UnityEngine;

[Serializable]
public class FxPotionEffect
{
	public string Description;
	public PotionEffect EffectTyp;
	public GameObject FxPrefab;
}
