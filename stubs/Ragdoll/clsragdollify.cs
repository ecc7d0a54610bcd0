// Stand-in for the ragdoll kit's clsragdollify (swaps an object for its ragdoll copy), written for this project's scripts; physics is inert, the copy, its pose and velocities are kept.
using System.Collections.Generic;
using UnityEngine;

public class clsragdollify : MonoBehaviour
{
    public Transform ragdoll;

    // Makes the ragdoll copy in this object's pose, gives its bodies the velocity and returns it (null without a ragdoll).
    public Transform metgoragdoll(Vector3 velocity)
    {
        if (ragdoll == null) return null;
        var copy = (Transform)Instantiate(ragdoll, transform.position, transform.rotation);
        var byName = new Dictionary<string, Transform>();
        foreach (var t in copy.GetComponentsInChildren<Transform>())
            if (!byName.ContainsKey(t.name)) byName[t.name] = t;
        foreach (var source in GetComponentsInChildren<Transform>())
        {
            if (source == transform || !byName.TryGetValue(source.name, out var target) || target == copy) continue;
            target.localPosition = source.localPosition;
            target.localRotation = source.localRotation;
        }
        foreach (var body in copy.GetComponentsInChildren<Rigidbody>()) body.velocity = velocity;
        return copy;
    }
}
