using UnityEngine;

/// <summary>
/// The idle sound and effect are already triggered by the animation event on Bundle, so this method
/// is left empty.
/// </summary>
public class BundleIdleSound : MonoBehaviour {

    //this class plays the sound each time the idle animation starts
    //because we added the event call onto the animation, we do not have to use this class at all, but still available just in case we find a better solution.

    void StartIdleSound() 
    {

    }

}
