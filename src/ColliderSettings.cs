/*
 * Serializable snapshot of one character's collider shapes at one evolution. It holds capsule data
 * for the head, the body and each arm and leg segment, plus box data for the foot. A new instance
 * starts with empty shape objects, which the collider save code fills in.
 */
using System;
using UnityEngine;

/// <summary>
/// Helper to save the colliders & tags
/// </summary>
[Serializable]
public class ColliderSettings
{
    // internals
    public string Name;
    public Evolution Evolution;
    
    // data
    public CapsuleColliderSettings Head = new CapsuleColliderSettings();
    public CapsuleColliderSettings Body = new CapsuleColliderSettings();
    public CapsuleColliderSettings UpperArm = new CapsuleColliderSettings();
    public CapsuleColliderSettings LowerArm = new CapsuleColliderSettings();
    public CapsuleColliderSettings Hand = new CapsuleColliderSettings();
    public CapsuleColliderSettings UpperLeg = new CapsuleColliderSettings();
    public CapsuleColliderSettings LowerLeg = new CapsuleColliderSettings();
    public BoxColliderSettings Foot = new BoxColliderSettings();
}
