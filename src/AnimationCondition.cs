/*
 * Serializable data pairing an animation type with conditions and how multiple conditions are
 * linked.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AnimationCondition
{
	public string Description;

	public Enums.AnimationType AnimationType;

	public List<Condition> Conditions;

	public Enums.MultipleConditionLink ConditionLink;
}
