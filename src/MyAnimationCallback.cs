#region

    using System;
    using UnityEngine;

#endregion

    /// <summary>
    /// This class specifies a callback.
    /// The callback will be activated when a call to the Method OnAnimationCallback is issued by the animator state.
    /// The script to call is generically resolved by the AnimationController, so that for any class the specific call 
    /// can be on any other class so that the AnimatorEngine can trigger actions in scripts.
    /// </summary>
	[Serializable]
	public class MyAnimationCallback
	{
		public string Description; 				// Description of this class instance
		public string ClassName; 				// Class name for on which to call the callback
		public string FunctionName;				// The function to call on the specified class name
		public float Delay;						// Will be passed to the method

		/// <summary>
		/// Dispatches by class name to a fixed set of singletons using SendMessage. Only some
		/// targets receive Delay as an argument, and unknown names are logged as errors.
		/// </summary>
		public void TriggerAnimationCallback()
		{
			if (String.IsNullOrEmpty(ClassName) || String.IsNullOrEmpty(FunctionName))
			{
				DebugController.LogWarning("No ClassName or FunctionName defined for AnimationCallback ''" + Description + "''");
				return;
			}

			switch (ClassName)
			{
			    case "AnimationController":
			        AnimationController.Instance.SendMessage(FunctionName, Delay);
			        break;
			    case "NeedController":
			        NeedController.Instance.SendMessage(FunctionName, Delay);
			        break;
			    case "LevelController":
			        // StartLevelUpGui is ignored until the current animator state has passed 80%
			        // of its normalized time.
			        if (FunctionName.Equals("StartLevelUpGui"))
			        {
			            // We need a special case here, because LevelUp fires too early
			            var currentTime = AnimatorController.Instance.GetNormalizedTime();
			            if (currentTime < .8f)
			            {
			                DebugController.Log("StartLevelUpGui fired to early, ignoring!");
			                break;
			            }
			        }
			        LevelController.Instance.SendMessage(FunctionName);
			        break;
				case "SitLayerController":
					SitLayerController.Instance.SendMessage(FunctionName);
					break;
                case "AnimationEventHandler":
                    AnimationEventHandler.Instance.SendMessage(FunctionName, Delay);
                    break;
			    case "Player":
                    Player.Instance.SendMessage(FunctionName);
			        break;
			    default:
			        Debug.LogError("AnimationCallback ''" + Description + "'': Class " + ClassName + " not defined in class.MyAnimationCallback.TriggerAnimationCallback() defined!");
			        break;
			}
		}
	}
