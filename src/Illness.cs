/*
 * Illness kinds, with None as 0, marked Serializable for serialization.
 */
using System;

[Serializable]
public enum Illness
{
    None,
    Cold,
    Cough,
    Headache,
    Stomach
}
