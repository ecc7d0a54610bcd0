/*
 * Declares four private position and object fields and no methods.
 */
using UnityEngine;

public class TweenFingerAnimation : MonoBehaviour
{
    private Vector3 startPosition;
    private Vector3 targetPosition;
    private Vector3 cycleStartPosition;
    private GameObject cycleGO;
}
