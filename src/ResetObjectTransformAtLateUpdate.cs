#region
using UnityEngine;
#endregion

/// <summary>
/// Resets position and rotation after the animator has done everything, then removes itself.
/// </summary>
public class ResetObjectTransformAtLateUpdate : MonoBehaviour
{
    private Vector3 resetPosition;
    private Quaternion resetRotation;
    private bool initialized;
    
    public void SetResetTransforms(Vector3 resetToPosition, Quaternion resetToRotation)
    {
        resetPosition = resetToPosition;
        resetRotation = resetToRotation;
        
        initialized = true;
    }
    
    /// <summary>
    /// Runs after the animator in the same frame, so these values override the animated transform
    /// once, and then the component destroys itself.
    /// </summary>
    void LateUpdate()
    {
        if (!initialized)
        {
            return;
        }
        
        Transform tr = GetComponent<Transform>();
        tr.position = resetPosition;
        tr.rotation = resetRotation;
        
        Destroy(this);
    }
}
