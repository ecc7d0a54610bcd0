#region

    using System;

    using UnityEngine;

#endregion

	/// <summary>
	/// Data for the animation of frog based on input gestures.
	/// </summary>
	[Serializable]
	public class MyUiInputAnimationData
	{
		public string Description = string.Empty;
        public Enums.AnimationType AnimationType = Enums.AnimationType.None;
        public Enums.AnimationCategory AnimationCategory = Enums.AnimationCategory.Other;
		public bool ApplyRootmotion;
		public bool IsLooping;
        public bool IsInterruptible;
        public bool LookAtAllowed;
		public AnimationClip AnimationClip;
        
        public Gestures AllowedGestures = new Gestures();

        /// <summary>
        /// ex: LookState
        /// </summary>
		public string StateMachine = string.Empty;
        /// <summary>
        /// ex: LookState.Tv_Look
        /// </summary>
		public string StateName = string.Empty;
        /// <summary>
        /// Starts the animation
        /// </summary>
        public string AnimatorStartFlag = string.Empty;
        /// <summary>
        /// Goes from the preview animation to this one
        /// </summary>
        public string AnimatorGoToFlag = string.Empty;

        /// <summary>
        /// Leaves AnimationClip as it is.
        /// </summary>
        public void Clear()
        {
            Description = string.Empty;
            AnimationType = Enums.AnimationType.None;
            AnimationCategory = Enums.AnimationCategory.Other;

            ApplyRootmotion = false;
            IsLooping = false;
            LookAtAllowed = false;
            IsInterruptible = false;

            AllowedGestures = new Gestures();

            StateMachine = string.Empty;
            StateName = string.Empty;
            AnimatorStartFlag = string.Empty;
            AnimatorGoToFlag = string.Empty;
        }
	}
