/*
 * Holds the IK data of a character's six limbs: the bones and effector transforms each one uses,
 * its position and rotation weights, and poses saved before an interaction. IkBodyParts.Init fills
 * each IkBodyPart by name, taking bones from the cached hierarchy under FrogIk.Instance and
 * effectors from the whole scene, then sets each part's side and type from its Description. The
 * bind methods reparent hand or foot effectors under the body effector and remember their old
 * parents for the unbind methods. IkModesSettings holds one IkMode per mode and keeps one of them
 * current.
 */
using System;
using System.Security.Principal;
using UnityEngine;

/// <summary>
/// Holds the bones, the effector and the IK weights of one limb, plus state saved before an
/// interaction and for moving the effector back.
/// </summary>
[Serializable]
public class IkBodyPart
{
    /// <summary>
    /// Text such as "Right Arm"; SetBodyIdentifier derives side and type from it and the body-tag
    /// lookups match it exactly, so changing it changes both.
    /// </summary>
    public string Description;
    /// <summary>
    /// Init sets StartBone and MiddleBone only for arms and legs; Head and Body get just EndBone
    /// and Effector.
    /// </summary>
    public Transform StartBone;
    public Transform MiddleBone;
    public Transform EndBone;
    public Transform Effector;
    /// <summary>
    /// The parent the effector had before a bind call moved it under the body effector; the unbind
    /// calls put it back there.
    /// </summary>
    internal Transform EffectorParent;

    /// <summary>
    /// Written by SetIkWeight and copied into the blend-from fields by SaveIkWeightsBeforeBlend.
    /// </summary>
    public float IkWeightPosition = 1;
    public float IkWeightRotation = 1;

    /// <summary>
    /// Starting weights of a blend, written only by SaveIkWeightsBeforeBlend.
    /// </summary>
    [HideInInspector]
    public float IkWeightBlendFromPosition;
    [HideInInspector]
    public float IkWeightBlendFromRotation;

    private bool isDragged;
    private GameObject rotationHelper;
    /// <summary>
    /// Clear writes these fields directly; BodySide and BodyType below only read them.
    /// </summary>
    public Enums.Side bodySide;
    public Enums.BodyType bodyType;

    private bool lockPositionX;
    private bool lockPositionY;
    private bool lockPositionZ;

    /// <summary>
    /// Start pose and time window for moving the effector back; this class only stores them through
    /// its properties.
    /// </summary>
    private bool doTransformEffectorBack;
    private Vector3 transformBackStartPosition;
    private Quaternion transformBackStartRotation;
    private float transformEffectorBackStartTime;
    private float transformEffectorBackEndTime;

    //Interaction:
    private Vector3 preInteractionPosition;
    private Quaternion preInteractionRotation;
    private Quaternion preInteractionRotationDefault;
    private Quaternion lastFrameEffectorRotation;
    private bool isAffectingBody;
    private bool isStretched;
    /// <summary>
    /// Both are recomputed by CheckStretchStatus and read back through DistEndBoneToEffector and
    /// Length.
    /// </summary>
    private float distEndBoneToEffector;
    private float length;
    public bool ikActive = true;

    /// <summary>
    /// Movement of the effector since the last SaveTransforms; before the first save the stored
    /// position is zero, so the result equals the effector's world position.
    /// </summary>
    public Vector3 GetDeltaPosition()
    {
        return Effector.position - LastFrameEffectorPosition;
    }

    /// <summary>
    /// Rotation alone sets only the rotation weight, so SetIkWeight(Rotation, 0.5f) leaves position
    /// untouched; any value other than 0, Rotation and Bouth changes nothing.
    /// </summary>
    internal void SetIkWeight(Enums.IkSetWeights weights, float newIkWeight)
    {
        // A weights value of 0 picks position alone; Bouth sets both position and rotation.
        if (Enums.IkSetWeights.Bouth == weights || 0 == weights)
        {
            this.IkWeightPosition = newIkWeight;
        }

        if (Enums.IkSetWeights.Bouth == weights || Enums.IkSetWeights.Rotation == weights)
        {
            this.IkWeightRotation = newIkWeight;
        }
    }

    /// <summary>
    /// A zero position together with an identity rotation is the state ClearPreInteractionTransform
    /// leaves, and counts as nothing saved.
    /// </summary>
    public bool GetPreInteractionTransformsAreZero()
    {
        // A pose actually saved at the world origin with identity rotation also reads as nothing
        // saved.
        return this.preInteractionPosition == Vector3.zero && this.preInteractionRotation == Quaternion.identity;
    }

    /// <summary>
    /// Left is checked before Right and Head before Arm, Leg and Body, so the first keyword found
    /// wins. A Description with no keyword, such as the empty one Clear leaves, gives Center and
    /// keeps the previous bodyType.
    /// </summary>
    public void SetBodyIdentifier()
    {
        // Side and type come from Description, which Init sets to text such as "Right Arm" before
        // this call.
        if (Description.Contains("Left"))
        {
            bodySide = Enums.Side.Left;
        }
        else if (Description.Contains("Right"))
        {
            bodySide = Enums.Side.Right;
        }
        else
        {
            bodySide = Enums.Side.Center;
        }

        if (Description.Contains("Head"))
        {
            bodyType = Enums.BodyType.Head;
        }
        else if (Description.Contains("Arm"))
        {
            bodyType = Enums.BodyType.Arm;
        }
        else if (Description.Contains("Leg"))
        {
            bodyType = Enums.BodyType.Leg;
        }
        else if (Description.Contains("Body"))
        {
            bodyType = Enums.BodyType.Body;
        }
    }

    /// <summary>
    /// The limb counts as stretched, and so as pulling on the body, when its effector is more than
    /// StretchThreshold away from the end bone.
    /// </summary>
    public void CheckStretchStatus()
    {
        // Head and Body never get a StartBone from Init, so for them this takes the else branch
        // and they never count as stretched.
        if (this.EndBone != null && this.StartBone != null && this.Effector != null)
        {
            // Length spans StartBone to EndBone directly, skipping MiddleBone.
            this.length = Helpers.VectorDistance(this.StartBone.transform.position, this.EndBone.transform.position);
            if (this.Effector != null)
            {
                Debug.DrawLine(this.EndBone.transform.position, this.Effector.position,
                    Color.blue);

                // Written through the property, which sets the same field.
                this.DistEndBoneToEffector = Helpers.VectorDistance(this.EndBone.transform.position,
                    this.Effector.position);

                // Example: an effector 0.03 from the end bone counts as stretched; at exactly 0.02
                // it does not, since the test is strictly greater.
                this.isStretched = this.DistEndBoneToEffector > IkBodyParts.StretchThreshold;

                isAffectingBody = isStretched;
            }
            else
            {
                throw new IdentityNotMappedException("Effector of " + Description +
                                                     " not set! Can't calculate DistEndBoneToEffector!");
            }
        }
        else
        {
            // This branch zeroes length and distance and clears isStretched but leaves
            // isAffectingBody at its last value.
            length = 0;

            this.distEndBoneToEffector = 0;
            this.isStretched = false;
        }
    }

    /// <summary>
    /// Written by SaveTransforms and read by GetDeltaPosition.
    /// </summary>
    public Vector3 LastFrameEffectorPosition { get; set; }

    public Quaternion LastFrameEffectorRotation {
        get { return lastFrameEffectorRotation; }
        set { lastFrameEffectorRotation = value; }
    }

    public bool IsAffectingBody
    {
        get { return isAffectingBody; }
        set { isAffectingBody = value; }
    }

    public bool IsStretched {
        get { return isStretched; }
        set { isStretched = value; }
    }
    public float DistEndBoneToEffector
    {
        get { return distEndBoneToEffector; }
        set { distEndBoneToEffector = value; }
    }
    public float Length
    {
        get { return length; }
        set { length = value; }
    }
    public bool IkActive
    {
        get { return ikActive; }
        set { ikActive = value; }
    }
    /// <summary>
    /// Restores the sentinel pair tested by GetPreInteractionTransformsAreZero.
    /// </summary>
    public void ClearPreInteractionTransform()
    {
        this.preInteractionPosition = Vector3.zero;
        this.preInteractionRotation = Quaternion.identity;
    }

    public Vector3 PreInteractionPosition
    {
        get { return this.preInteractionPosition; }
        set { this.preInteractionPosition = value; }
    }

    public Quaternion PreInteractionRotation
    {
        get { return this.preInteractionRotation; }
        set { this.preInteractionRotation = value; }
    }

    /// <summary>
    /// Unlike SavePreInteractionTransform, a missing effector only logs here instead of throwing.
    /// The result goes to preInteractionRotationDefault, not to the rotation that
    /// GetPreInteractionTransformsAreZero tests.
    /// </summary>
    public void SavePreInteractionRotationDefault()
    {
        if (this.Effector != null)
        {
            Quaternion q = this.Effector.rotation;

            // The body's yaw is rounded to a quarter turn, so a body at rest faces along an axis.
            if (this.bodyType == Enums.BodyType.Body)
            {
                Vector3 v = q.eulerAngles;

                Vector3 old = v;
                // Only the yaw changes; pitch and roll of the body effector are kept.
                v.y = Helpers.RoundAngleToNextQuarter(v.y);
                DebugController.Log("Set Body Effector PreIntRot from " + old.y + " to " + v.y);

                q.eulerAngles = v;
            }

            this.preInteractionRotationDefault = q;
        }
        else
        {
            DebugController.Log(Time.time + " | Can't save PreInteractionRotationDefault, of " +
                                Description +
                                " because Effector is not Set!");
        }
    }

    /// <summary>
    /// overrideRotation is accepted but does not change the result; the body yaw is rounded either
    /// way.
    /// </summary>
    public void SavePreInteractionTransform(bool overrideRotation = false)
    {
        if (this.Effector == null)
        {
            throw new IdentityNotMappedException("Could not save PreInteractionTransforms of " + Description +
                                                 " because Effector is not set!");
        }

        // Effector.position is in world space, so the saved pose is in world space too.
        preInteractionPosition = this.Effector.position;

        Quaternion tempRotation = this.Effector.rotation;

        if (BodyType == Enums.BodyType.Body)
        {
            Vector3 v = tempRotation.eulerAngles;
            v.y = Helpers.RoundAngleToNextQuarter(v.y);
            tempRotation.eulerAngles = v;
        }

        preInteractionRotation = tempRotation;
    }

    public bool DoTransformEffectorBack 
    { 
        get { return doTransformEffectorBack; }
        set { doTransformEffectorBack = value; }
    }
    public float TransformEffectorBackStartTime 
    {
        get { return transformEffectorBackStartTime; }
        set { transformEffectorBackStartTime = value; } 
    }
    public float TransformEffectorBackEndTime
    {
        get { return transformEffectorBackEndTime; }
        set { transformEffectorBackEndTime = value; }
    }
    public Vector3 TransformBackStartPosition
    {
        get { return transformBackStartPosition; }
        set { transformBackStartPosition = value; }
    }
    public Quaternion TransformBackStartRotation
    {
        get { return transformBackStartRotation; }
        set { transformBackStartRotation = value; }
    }
    public GameObject RotationHelper
    {
        get { return rotationHelper; }
        set { rotationHelper = value; }
    }

    public bool IsDragged
    {
        get { return isDragged; }
        set { isDragged = value; }
    }

    public bool LockPositionX
    {
        get { return lockPositionX; }
        set { lockPositionX = value; }
    }

    public bool LockPositionY
    {
        get { return lockPositionY; }
        set { lockPositionY = value; }
    }

    public bool LockPositionZ
    {
        get { return lockPositionZ; }
        set { lockPositionZ = value; }
    }

    public Enums.Side BodySide
    {
        get { return bodySide; }
    }

    public Enums.BodyType BodyType
    {
        get { return bodyType; }
    }

    /// <summary>
    /// Throws if Effector is null; GetDeltaPosition measures against what this stores.
    /// </summary>
    internal void SaveTransforms()
    {
        LastFrameEffectorPosition = Effector.position;
        lastFrameEffectorRotation = Effector.rotation;
    }

    public void SaveIkWeightsBeforeBlend()
    {
        IkWeightBlendFromPosition = IkWeightPosition;
        IkWeightBlendFromRotation = IkWeightRotation;
    }
}

/// <summary>
/// Per-limb settings inside an IkMode; both weights default to 1 and AllowIk to false.
/// </summary>
[Serializable]
public class IkBodyPartSettings
{
    public bool AllowIk;
    public float PositionWeight = 1;
    public float RotationWeight = 1;
}

/// <summary>
/// Six limbs, enumerated always in the order Head, Body, ArmLeft, ArmRight, LegLeft, LegRight.
/// </summary>
[Serializable]
public class IkBodyParts : System.Collections.IEnumerable
{
    /// <summary>
    /// Static, so one value applies to every limb of every IkBodyParts instance.
    /// </summary>
    public static float StretchThreshold = 0.02f;

    public IkBodyPart Head;
    public IkBodyPart Body;
    public IkBodyPart ArmLeft;
    public IkBodyPart ArmRight;
    public IkBodyPart LegLeft;
    public IkBodyPart LegRight;
    public bool IkActive;
    public bool AllowIkInteraction;
    public float IkBlendInTime = 0.01f;
    public float IkBlendOutTime = 1;
    public Enums.TransformMode ReTransformMode;
    /// <summary>
    /// CheckBodyDragDirection doubles this before comparing.
    /// </summary>
    public float BodyCenterThreshold = 0.01f;
    public Enums.Side BodyDragDirection;

    private bool bodyEffectorWasMoved;
    /// <summary>
    /// Set by SavePreInteractionTransforms only after all six parts were saved, and cleared by
    /// ResetPreInteractionTransforms.
    /// </summary>
    private bool savedPreInteractionTransforms;
    private float armStrechedLength;
    private float legStrechedLength;

    /// <summary>
    /// The cache is static and shared by every instance. Init clears it at the end, so the next
    /// Init reads the hierarchy again.
    /// </summary>
    private static Transform[] cachedChilds;

    /// <summary>
    /// Guards for the bind methods: set by a bind, cleared by the matching unbind, and left
    /// unchanged by Clear.
    /// </summary>
    private bool handsAreBoundToBody;
    private bool feetsAreBoundToBody;

    /// <summary>
    /// bodyCenterPosition changes only through the BodyCenterPosition setter;
    /// CheckBodyDragDirection recomputes bodyCenterDistance.
    /// </summary>
    Vector3 bodyCenterPosition;
    float bodyCenterDistance;

    /// <summary>
    /// Returns null when there are no children, and a foreach over that result would then throw.
    /// </summary>
    private static Transform[] GetCachedChilds()
    {
        if (cachedChilds != null)
        {
            return cachedChilds;
        }

        // The array is cached before the length check, so after an empty first result later calls
        // get the empty array instead of null until Init clears the cache. GetComponentsInChildren
        // also returns the root's own Transform.
        cachedChilds = FrogIk.Instance.gameObject.GetComponentsInChildren<Transform>();

        if (cachedChilds.Length == 0)
        {
            Debug.LogError("Could not cache transform childs of character");

            return null;
        }

        return cachedChilds;
    }

    /// <summary>
    /// Only the first transform with an exact name match is returned.
    /// </summary>
    private static GameObject GetGameObjectInHirarchieByName(string name)
    {
        // Names compare case-sensitively, so "Head_bone" would not find "head_bone".
        foreach (Transform t in GetCachedChilds())
        {
            if (t.name.Equals(name))
            {
                return t.gameObject;
            }
        }

        return null;
    }

    /// <summary>
    /// Each part gets its Description before SetBodyIdentifier reads it. A missing bone or effector
    /// only logs and leaves the reference null, and later calls such as SaveTransforms or the bind
    /// methods then throw on it.
    /// </summary>
    public void Init()
    {
        
        Enums.Side sideType = Enums.Side.Center;

		Head.Description = "Head";
		// Bones are looked up by lower-case side names, for example "upper_arm_right_bone", and
		// only under the FrogIk object. Effectors use capital side names, for example
		// "HandRight_Effector", and are searched in the whole scene.
		Head.EndBone = GetBone("head", sideType, "bone");
        // Center names have no side: this looks for "Head_Effector", and the line above looks for
        // "head_bone".
        Head.Effector = GetEffector("Head", sideType, "Effector");
	    Head.SetBodyIdentifier();

        Body.Description = "Body";
        // The body's end bone is the hips bone, found as "hips_bone".
        Body.EndBone = GetBone("hips", Enums.Side.Center, "bone");
        Body.Effector = GetEffector("Body", sideType, "Effector");
        Body.SetBodyIdentifier();

        sideType = Enums.Side.Right;
		ArmRight.Description = "Right Arm";
		ArmRight.StartBone = GetBone("upper_arm", sideType, "bone");
		ArmRight.MiddleBone = GetBone("lower_arm", sideType, "bone");
		ArmRight.EndBone = GetBone("hand", sideType, "bone");
		ArmRight.Effector = GetEffector("Hand", sideType, "Effector");
        ArmRight.SetBodyIdentifier();

        sideType = Enums.Side.Left;
		ArmLeft.Description = "Left Arm";
		ArmLeft.StartBone = GetBone("upper_arm", sideType, "bone");
		ArmLeft.MiddleBone = GetBone("lower_arm", sideType, "bone");
		ArmLeft.EndBone = GetBone("hand", sideType, "bone");
		ArmLeft.Effector = GetEffector("Hand", sideType, "Effector");
        ArmLeft.SetBodyIdentifier();

        sideType = Enums.Side.Right;
		LegRight.Description = "Right Leg";
		LegRight.StartBone = GetBone("upper_leg", sideType, "bone");
		LegRight.MiddleBone = GetBone("lower_leg", sideType, "bone");
		LegRight.EndBone = GetBone("foot", sideType, "bone");
		LegRight.Effector = GetEffector("Foot", sideType, "Effector");
        LegRight.SetBodyIdentifier();

        sideType = Enums.Side.Left;
		LegLeft.Description = "Left Leg";
		LegLeft.StartBone = GetBone("upper_leg", sideType, "bone");
		LegLeft.MiddleBone = GetBone("lower_leg", sideType, "bone");
		LegLeft.EndBone = GetBone("foot", sideType, "bone");
		LegLeft.Effector = GetEffector("Foot", sideType, "Effector");
        LegLeft.SetBodyIdentifier();

        cachedChilds = null;
    }

    /// <summary>
    /// Keeps each limb's side and type, so enumeration and type checks still work while all bone
    /// and effector references are null.
    /// </summary>
    public void Clear()
    {

        // Clear does not touch the bind flags, the saved parents or any saved poses, so a part
        // still marked bound stays marked bound.
        Head.Description = string.Empty;
        Head.EndBone = null;
        Head.Effector = null;
        Head.bodySide = Enums.Side.Center;
        Head.bodyType = Enums.BodyType.Head;

        this.Body.Description = string.Empty;
        this.Body.EndBone = null;
        this.Body.Effector = null;
        this.Body.bodySide = Enums.Side.Center;
        this.Body.bodyType = Enums.BodyType.Body;

        this.ArmRight.Description = string.Empty;
        this.ArmRight.StartBone = null;
        this.ArmRight.MiddleBone = null;
        this.ArmRight.EndBone = null;
        this.ArmRight.Effector = null;
        this.ArmRight.bodySide = Enums.Side.Right;
        this.ArmRight.bodyType = Enums.BodyType.Arm;

        this.ArmLeft.Description = string.Empty;
        this.ArmLeft.StartBone = null;
        this.ArmLeft.MiddleBone = null;
        this.ArmLeft.EndBone = null;
        this.ArmLeft.Effector = null;
        this.ArmLeft.bodySide = Enums.Side.Left;
        this.ArmLeft.bodyType = Enums.BodyType.Arm;

        this.LegRight.Description = string.Empty;
        this.LegRight.StartBone = null;
        this.LegRight.MiddleBone = null;
        this.LegRight.EndBone = null;
        this.LegRight.Effector = null;
        this.LegRight.bodySide = Enums.Side.Right;
        this.LegRight.bodyType = Enums.BodyType.Leg;

        this.LegLeft.Description = string.Empty;
        this.LegLeft.StartBone = null;
        this.LegLeft.MiddleBone = null;
        this.LegLeft.EndBone = null;
        this.LegLeft.Effector = null;
        this.LegLeft.bodySide = Enums.Side.Left;
        this.LegLeft.bodyType = Enums.BodyType.Leg;
    }

    /// <summary>
    /// Parts are saved in enumeration order, Head first; if any effector is missing the save throws
    /// and SavedPreInteractionTransforms stays as it was.
    /// </summary>
    public void SavePreInteractionTransforms(bool overrideBodyRotation = false)
    {
        foreach (IkBodyPart bodyPart in this)
        {
            // Both branches end up with the same result, because SavePreInteractionTransform does
            // not use its flag.
            if (bodyPart.BodyType == Enums.BodyType.Body && overrideBodyRotation)
            {
                bodyPart.SavePreInteractionTransform(true);
            }
            else
            {
                bodyPart.SavePreInteractionTransform();
            }
        }

        SavedPreInteractionTransforms = true;
    }

    /// <summary>
    /// Only lowers the flag; the saved poses remain, so GetPreInteractionTransformsAreZero can
    /// still be false.
    /// </summary>
    public void ResetPreInteractionTransforms()
    {
        SavedPreInteractionTransforms = false;
    }

    /// <summary>
    /// Looks at the body alone: the body's saved state stands for the whole set.
    /// </summary>
    public bool GetPreInteractionTransformsAreZero()
    {
        return this.Body.PreInteractionPosition == Vector3.zero &&
               this.Body.PreInteractionRotation == Quaternion.identity;
    }

    /// <summary>
    /// For a side the name is joined without a separator, so ("Foot", Left, "Effector") gives
    /// "FootLeft_Effector".
    /// </summary>
    private static Transform GetEffector(string name, Enums.Side sideType, string postfix)
    {
        string side = string.Empty;

        switch (sideType)
        {
            case Enums.Side.Left:
                side = "Left";
                break;
            case Enums.Side.Right:
                side = "Right";
                break;
            default:
                side = string.Empty;
                break;
        }

        string tempName;

        if (sideType == Enums.Side.Center)
        {
            tempName = name + "_" + postfix;
        }
        else
        {
            tempName = name + side + "_" + postfix;
        }

        // GameObject.Find only returns active objects, so an inactive effector comes back as null
        // here.
        GameObject go = GameObject.Find(tempName);
        if (go == null)
        {
            DebugController.Log("Unable to find " + tempName);

            return null;
        }
        return go.transform;
    }

    /// <summary>
    /// With the default empty postfix the name ends in an underscore, so a centre bone "head" is
    /// looked up as "head_".
    /// </summary>
    private static Transform GetBone(string name, Enums.Side sideType = Enums.Side.Center, string postfix = "")
    {
        string side = string.Empty;

        switch (sideType)
        {
            case Enums.Side.Left:
                side = "left";
                break;
            case Enums.Side.Right:
                side = "right";
                break;
            default:
                side = string.Empty;
                break;
        }

        string tempName;

        if (sideType == Enums.Side.Center)
        {
            tempName = name + "_" + postfix;
        }
        else
        {
            tempName = name + "_" + side + "_" + postfix;
        }

        GameObject go = GetGameObjectInHirarchieByName(tempName);
        if (go == null)
        {
            DebugController.Log("Unable to find " + tempName);
            return null;
        }
        return go.transform;
    }

    /// <summary>
    /// Also stores the offset in BodyCenterDistance, and throws if the body effector is null.
    /// Example with BodyCenterX 0 and the default threshold: x = 0.015 gives Center, x = -0.05
    /// gives Left and x = 0.05 gives Right.
    /// </summary>
    public void CheckBodyDragDirection()
    {
        float effectorPosX = this.Body.Effector.position.x;

        BodyCenterDistance = Mathf.Abs(effectorPosX - FrogIk.Instance.bodyConstraints.BodyCenterX);

        // The dead zone is twice BodyCenterThreshold on each side. With the default 0.01, an
        // offset of less than 0.02 from the body centre counts as Center.
        if (BodyCenterDistance < (BodyCenterThreshold * 2))
        {
            BodyDragDirection = Enums.Side.Center;
        }
        else
        {
            // An x exactly on the centre line reaches this branch only when the threshold is zero
            // or below, and then it counts as Left.
            BodyDragDirection = effectorPosX <= FrogIk.Instance.bodyConstraints.BodyCenterX
                ? Enums.Side.Left
                : Enums.Side.Right;
        }
    }

    public Vector3 BodyCenterPosition
    {
        get { return bodyCenterPosition; }
        // Writes are only kept while the drag direction is Center, so the stored centre is not
        // moved while the body is pulled to one side.
        set {
            // Whichever direction CheckBodyDragDirection stored last decides, so calling it before
            // this setter in a frame lets the current offset govern the write.
            if (BodyDragDirection == Enums.Side.Center)
                bodyCenterPosition = value;
        }
    }
    public float BodyCenterDistance
    {
        get { return bodyCenterDistance; }
        set { bodyCenterDistance = value; }
    }

    public bool BodyEffectorWasMoved
    {
        get { return bodyEffectorWasMoved; }
        set { bodyEffectorWasMoved = value; }
    }

    public bool SavedPreInteractionTransforms
    {
        get { return savedPreInteractionTransforms; }
        set { savedPreInteractionTransforms = value; }
    }

    public float ArmStrechedLength
    {
        get { return armStrechedLength; }
        set { armStrechedLength = value; }
    }

    public float LegStrechedLength
    {
        get { return legStrechedLength; }
        set { legStrechedLength = value; }
    }

    /// <summary>
    /// Read-only; the feet flag has no public getter.
    /// </summary>
    public bool HandsAreBoundToBody
    {
        get { return handsAreBoundToBody; }
    }

    /// <summary>
    /// Applies the same SetIkWeight rule to each of the six parts; a null part throws before the
    /// parts after it are set.
    /// </summary>
    internal void SetAllIkWeights(Enums.IkSetWeights weights, float newIkWeight)
    {
        this.Head.SetIkWeight(weights, newIkWeight);
        this.Body.SetIkWeight(weights, newIkWeight);
        this.ArmLeft.SetIkWeight(weights, newIkWeight);
        this.ArmRight.SetIkWeight(weights, newIkWeight);
        this.LegLeft.SetIkWeight(weights, newIkWeight);
        this.LegRight.SetIkWeight(weights, newIkWeight);
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }

    /// <summary>
    /// Yields the fields as they stand, so a null limb comes out as null and callers that
    /// dereference it throw.
    /// </summary>
    public System.Collections.Generic.IEnumerator<IkBodyPart> GetEnumerator()
    {
        for (int i = 0; i < 6; i++)
        {
            switch (i)
            {
                case 0:
                    yield return this.Head;
                    break;
                case 1:
                    yield return this.Body;
                    break;
                case 2:
                    yield return this.ArmLeft;
                    break;
                case 3:
                    yield return this.ArmRight;
                    break;
                case 4:
                    yield return this.LegLeft;
                    break;
                case 5:
                    yield return this.LegRight;
                    break;
            }
        }
    }

    public GameObject GetEffectorFromBodyTag( string name ) 
    {
         
		foreach( IkBodyPart bodyPart in this) {
			// Matches the full Description, such as "Right Arm", not the field name. A matched
			// part without an effector throws.
			if(bodyPart.Description.Equals(name))
				return bodyPart.Effector.gameObject;
		}
   
		return null;
    }

    /// <summary>
    /// Uses the same exact match on Description. After Clear, an empty name finds Head, the first
    /// part enumerated; a null name matches nothing and returns null.
    /// </summary>
    public IkBodyPart GetIkBodyPartFromBodyTag(string name)
    {
        foreach (IkBodyPart bodyPart in this)
        {
            if (bodyPart.Description.Equals(name))
                return bodyPart;
        }

        return null;
    }

    /// <summary>
    /// Assigning Transform.parent keeps the effectors' world pose, so they do not jump and
    /// afterwards follow the body effector. Unlike the hands, no body-relative vectors are saved
    /// first.
    /// </summary>
    public void BindFeetsToBody()
    {

        if (this.Body.Effector == null) {
            throw new IdentityNotMappedException("Body-Effector not set!");
        }

        // The check comes after the null test, so binding twice does not overwrite the saved
        // parents with the body effector.
        if (feetsAreBoundToBody) return;

        // A missing leg effector throws here, after the body check has passed.
        LegLeft.EffectorParent = LegLeft.Effector.parent;
        LegLeft.Effector.parent = this.Body.Effector;

        LegRight.EffectorParent = LegRight.Effector.parent;
        LegRight.Effector.parent = this.Body.Effector;

        feetsAreBoundToBody = true;
    }

    /// <summary>
    /// There is no guard: calling this before any bind sets the parents to the EffectorParent
    /// fields, which may not have been set.
    /// </summary>
    public void UnbindFeets()
    {
        // Reparenting keeps the world pose, so the feet stay where the body carried them.
        LegLeft.Effector.parent = this.LegLeft.EffectorParent;
        LegRight.Effector.parent = this.LegRight.EffectorParent;


        feetsAreBoundToBody = false;
    }

    public void BindHandsToBody()
    {
        if (this.Body.Effector == null)
        {
            throw new IdentityNotMappedException("Body-Effector not set!");
        }

        // Returning early keeps EffectorParent from being overwritten with the body effector on a
        // second call.
        if (this.handsAreBoundToBody) return;

        // The body-relative effector vectors are saved before reparenting, while the hands still
        // sit under their own parents.
        SaveEffectorTransforms();

        this.ArmLeft.EffectorParent = this.ArmLeft.Effector.parent;
        this.ArmLeft.Effector.parent = this.Body.Effector;

        this.ArmRight.EffectorParent = this.ArmRight.Effector.parent;
        this.ArmRight.Effector.parent = this.Body.Effector;

        this.handsAreBoundToBody = true;
    }

    /// <summary>
    /// There is no guard, and the effectors keep their current world pose; nothing here moves them
    /// back to the vectors saved at bind time.
    /// </summary>
    public void UnbindHands()
    {
        this.ArmLeft.Effector.parent = this.ArmLeft.EffectorParent;
        this.ArmRight.Effector.parent = this.ArmRight.EffectorParent;

        this.handsAreBoundToBody = false;
    }

    private void SaveEffectorTransforms()
    {
        // Unity's bool test is false both for null and for a destroyed instance; the bind then
        // still goes ahead without saved vectors.
        if (!FrogIk.Instance)
        {
            Debug.LogError("Unable to find Frog IK!");
            return;
        }

        FrogIk.Instance.SaveRelativeBodyToEffectorVectors();
    }

    private void ResetEffectorTransforms()
    {

        if (!FrogIk.Instance)
        {
            Debug.LogError("Unable to find Frog IK!");
            return;
        }

        FrogIk.Instance.ResetBodyEffectorsToBodyRelativePositions();
    }

    /// <summary>
    /// Call before changing weights for a blend, so each part's blend-from fields hold the weights
    /// it blends away from.
    /// </summary>
    public void SaveCurrentIkWeightsBeforeBlend()
    {
        foreach (IkBodyPart part in this)
        {
            part.SaveIkWeightsBeforeBlend();
        }
    }

}

/// <summary>
/// Settings for one IK mode, selected through IkModesSettings; this file only stores them.
/// </summary>
[Serializable]
public class IkMode
{
    public IkBodyPartSettings Head;
    public IkBodyPartSettings ArmLeft;
    public IkBodyPartSettings ArmRight;
    public IkBodyPartSettings Body;
    public IkBodyPartSettings LegLeft;
    public IkBodyPartSettings LegRight;
    public LookAtWeights LookAtWeights;
    public LookAtWeights LookAtWeightsMenu;
    public LookAtWeights LookAtWeightsMenuDrag;
    public Enums.IkModes name;
    public Check check;
    public bool ForceIkOff;
    public bool IkTimeOut = true;
    public bool BindHandsToBody;
    public bool BindFeetsToBody;
}

[Serializable]
public class IkModesSettings
{

    public bool IkModeDebug;

    public IkMode Animation;

    public IkMode Interaction;

    public IkMode BodyDrag;

	public IkMode Lift;

	public IkMode Struggle;

	public IkMode Jump;

    public IkMode Clean;
    
    public IkMode Pet;

    public IkMode Tickle;

    public IkMode LookAt;

    /// <summary>
    /// Null until SetCurrentIkMode runs, so GetCurrentIkModeName throws before that.
    /// </summary>
    private IkMode current;

    public IkMode GetCurrentIkMode()
    {
        return this.current;
    }

    public Enums.IkModes GetCurrentIkModeName()
    {
        return this.current.name;
    }
    
    /// <summary>
    /// A mode missing from the switch throws ArgumentOutOfRangeException and leaves current
    /// unchanged; a mode whose field is unassigned makes current null.
    /// </summary>
    public void SetCurrentIkMode(Enums.IkModes ikModes)
    {
        switch (ikModes)
        {
            case Enums.IkModes.Animation:
                this.current = this.Animation;
                break;
            case Enums.IkModes.Interaction:
                this.current = this.Interaction;
                break;
            case Enums.IkModes.Jump:
                this.current = this.Jump;
                break;
            case Enums.IkModes.Clean:
                this.current = this.Clean;
                break;
			case Enums.IkModes.Lift:
				this.current = this.Lift;
				break;
			case Enums.IkModes.Struggle:
				this.current = this.Struggle;
				break;
            case Enums.IkModes.BodyDrag:
                this.current = this.BodyDrag;
                break;
            case Enums.IkModes.Pet:
                this.current = this.Pet;
                break;
            case Enums.IkModes.Tickle:
                this.current = this.Tickle;
                break;
            case Enums.IkModes.LookAt:
                this.current = this.LookAt;
                break;
            default:
                throw new ArgumentOutOfRangeException("ikModes");
        }
    }
}

[Serializable]
public class LookAtWeights
{
    public float Global = 1;
    public float Body = 0.3f;
    public float Head = 0.6f;
    public float Eyes = 1f;
    public float Clamp = 0.5f;

    /// <summary>
    /// These ints are widened to floats, so any value passed in is a whole number. A new
    /// LookAtWeights() sets every weight to 0, overriding the field defaults.
    /// </summary>
    public LookAtWeights(int global = 0, int body = 0, int head = 0, int eyes = 0, int clamp = 0)
    {
        // Example: new LookAtWeights(1, 0, 1) gives Global 1, Body 0, Head 1, Eyes 0 and Clamp 0.
        Global = global;
        Body = body;
        Head = head;
        Eyes = eyes;
        Clamp = clamp;
    }
}
