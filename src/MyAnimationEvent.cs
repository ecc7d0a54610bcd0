#region Namespaces
using System;
using System.Collections.Generic;
using UnityEngine;
#endregion

	/// <summary>
	/// This class specifies an Animation Event that plays a certain animation only if all its Conditions
	/// apply. For example a frog must be hungry to look at its stomach and demand for food.
	/// </summary>
	[Serializable]
	public class MyAnimationEvent
	{
		public Enums.MyAnimationEventTime EventTime;
		public Enums.MultipleConditionLink ConditionLink;
		public List<MyAnimationCondition> AnimationConditions = new List<MyAnimationCondition> ();
		public List<MyAnimationCallback> AnimationCallbacks = new List<MyAnimationCallback>();

		/// <summary>
		/// Callbacks run in list order. Conditions and EventTime are not checked here.
		/// </summary>
		public void TriggerAllAnimationCallbacks()
		{
			foreach (var animationCallback in AnimationCallbacks)
			{
				animationCallback.TriggerAnimationCallback();
			}
		}
	}
