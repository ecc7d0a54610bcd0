// Stand-in for the ragdoll kit's clskinetify (hands an animated body over to physics), written for this project's scripts; physics is inert, the bodies' state is kept.
using UnityEngine;

public class clskinetify : MonoBehaviour
{
    // Turns every body below this object from animation-driven (kinematic) to physics-driven.
    public void metgodriven()
    {
        foreach (var body in GetComponentsInChildren<Rigidbody>())
        {
            body.isKinematic = false;
            body.useGravity = true;
        }
    }
}
