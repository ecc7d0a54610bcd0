#region Namespaces
using System;
using UnityEngine;
#endregion

	/// <summary>
	/// This class specifies a condition that needs to be checked before some evnet may be triggered.
	/// Conditions are for example: 'If the current Hunger Needs < 20%, then trigger some emote.
	/// For specifying the correct animation series to be triggered, the conditions must match a certain order.
	/// The RootAnimation must have a Condition, the next animation (if any), must check this condition, too - but with 
	/// a condition that is more strict, as the first one.
	/// For example, Animation 1 checks: "If Need Hunger in [10,50]%, then play animation". The next animation now 
    /// must check the condition:  "If Need Hunger in [5,15]%, then play animation" and not a condition that is
    /// again in the range 10-50%, because then the first condition would be triggered again. 
	/// </summary>    
	[Serializable]
	public class MyAnimationCondition 
	{
		public string Description;
		public Enums.ConditionTyp ConditionTyp;
		public Enums.ConditionComparator Comparator;
		public float ValueToCheck;

		/// <summary>
		/// Checks this condition using the specified ConditionTyp, Comparator, and Value to check.
		/// </summary>
		/// <returns> Wether the condition applies or not. </returns>
		public bool CheckCondition()
		{
			// First get the value to compare
			float value;
			switch (ConditionTyp)
			{
			case Enums.ConditionTyp.Hygene:
				value = NeedController.Instance.GetHygienePercentage();
				break;
			case Enums.ConditionTyp.Fun:
				value = NeedController.Instance.GetFunPercentage();
				break;
			case Enums.ConditionTyp.Hunger:
				value = NeedController.Instance.GetHungerPercentage();
				break;
			case Enums.ConditionTyp.Evolution:
				value = LevelController.Instance.GetEvolutionStateIndex();
				break;
			case Enums.ConditionTyp.Level:
				value = LevelController.Instance.GetCurrentLevel();
				break;
			default:
				DebugController.Log("Not supported ConditionTyp '" + ConditionTyp + "'");
				return false;
			}
            
			switch (Comparator)
			{
			case Enums.ConditionComparator.Equal:
				// Equality uses float.Epsilon, so in practice only exact matches count. This suits
				// the integer level and evolution values.
				return Math.Abs(value - ValueToCheck) < float.Epsilon;
			case Enums.ConditionComparator.NotEqual:
				return Math.Abs(value - ValueToCheck) > float.Epsilon;
			case Enums.ConditionComparator.Less:
				return value < ValueToCheck;
			case Enums.ConditionComparator.LessEqual:
				return value <= ValueToCheck;
			case Enums.ConditionComparator.Greater:
				return value > ValueToCheck;
			case Enums.ConditionComparator.GreaterEqual:
				return value >= ValueToCheck;
			default:
				DebugController.LogWarning("Unknown Comparator ''" + Comparator + "'' not defined for ConditionTyp ''" + ConditionTyp + "''");
                return false;
			}
		}
	}
