using UnityEngine;
using System;

/// <summary>
/// Saves the Collider Settings as list so that prefabs can be set static & not depend on a final build
/// </summary>
[Serializable]
public class BoxColliderSettings
{
    public Vector3 Center = Vector3.zero;
    public Vector3 Size = Vector3.zero;
    public string TransformTag = string.Empty;

    /// <summary>
    /// Saves the main properties of the unity collider-component
    /// </summary>
    /// <param name="theCollider"></param>
    /// <param name="tag"></param>
    public void Save(BoxCollider theCollider, string tag)
    {
        this.Center = theCollider.center;
        this.Size = theCollider.size;
        this.TransformTag = tag;
    }
}
