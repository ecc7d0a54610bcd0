/*
 * Serializable record tying a character type to its per-evolution collider settings.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CharacterColliderSettings
{
    public string Name;
    public Enums.CharacterTyp CharacterTyp;
    public List<ColliderSettings> EvolutionSettings = new List<ColliderSettings>();
}
