/*
 * Serializable condition: a condition type with minimum and maximum values.
 */
using System;
using UnityEngine;

[Serializable]
public class Condition
{
	public ConditionType ConditionType;

	public float MinVal;

	public float MaxVal;
}
