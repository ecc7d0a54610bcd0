/*
 * Declares raycast state and a layer mask; its Update is empty.
 */
using UnityEngine;

public class Hedgehog : MonoBehaviour {

    public LayerMask HedgeHogLayer;
    private bool isHit;
    private Vector3 mousePositionInWorld;
    private Ray ray;
    private RaycastHit hit;

	void Update () 
    {
	}
}
