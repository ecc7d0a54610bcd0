using UnityEngine;
using System;

/// <summary>
/// Saves the Collider Settings as list so that prefabs can be set static & not depend on a final build
/// </summary>
[Serializable]
public class CapsuleColliderSettings
{
    public Vector3 Center;
    public float Radius;
    public float Height;
    public Enums.Axis AxisDirection;
    public string TransformTag;

    /// <summary>
    /// Saves the main properties of the unity collider-component
    /// </summary>
    /// <param name="theCollider"></param>
    /// <param name="tag"></param>
    public void Save(CapsuleCollider theCollider, string tag)
    {
        this.Center = theCollider.center;
        this.Height = theCollider.height;
        this.Radius = theCollider.radius;
        // The value is stored as an enum, so the enum's order must match Unity's direction index.
        this.AxisDirection = (Enums.Axis) theCollider.direction;
        this.TransformTag = tag;
    }
}
