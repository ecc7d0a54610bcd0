/*
 * Each frame, after animation has run, copies the target's pose, then applies the rotation
 * correction and position offset locally.
 */
using UnityEngine;

public class BindToAnimatedObject : MonoBehaviour
{
    public Transform Target;
    public Vector3 RotationCorrection;
    public Vector3 PositionOffset;

    Transform thisTransform;

    void Awake()
    {
        thisTransform = transform;
    }

    void LateUpdate()
    {
        if (Target)
        {
            thisTransform.position = Target.transform.position;
            thisTransform.rotation = Target.transform.rotation;
            // Rotating before translating makes the offset follow the corrected axes.
            thisTransform.Rotate(RotationCorrection, Space.Self);
            thisTransform.Translate(PositionOffset, Space.Self);
        }
    }
}
