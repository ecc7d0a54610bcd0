/*
 * Drives Unity's Animator IK for a rig with six effector-driven parts (head, body, two arms, two
 * legs), all held in IkBodyparts. Awake measures limb lengths, builds helper objects, finds the
 * ground platform and applies the Interaction mode. Update then blends IK weights in or out over
 * time and eases effectors back to their saved rest poses. OnAnimatorIK hands the current weights
 * and effector transforms to the Animator, and LateUpdate applies posture corrections after
 * animation. These passes share flags on IkBodyparts (IkActive, AllowIkInteraction,
 * BodyEffectorWasMoved) plus the blend timing fields, and Update and LateUpdate do nothing until
 * the LaunchController.InitAwake event has fired.
 */
using UnityEngine;
using System;

/// <summary>
/// RequireComponent makes Unity add an Animator whenever this script is attached, so the
/// GetComponent call in Awake has a component to find.
/// </summary>
[RequireComponent(typeof (Animator))]
public class FrogIk : MonoBehaviour
{
    //---------------------------------------------------
    //---------------- public variables -----------------
    //---------------------------------------------------

    public static FrogIk Instance;

    /// <summary>
    /// Prefabs for the marker objects: the orange one is the default rotation helper, and the green
    /// one marks the body drag limits built in SetBodyConstraints.
    /// </summary>
    public GameObject GoOrangeGizmo;
    public GameObject GoGreenGizmo;

    /// <summary>
    /// Chooses how CheckBodyAffection merges the four limb drag deltas into one body movement:
    /// Mean, MinMax or Add.
    /// </summary>
    public Enums.DeltaPositionMode DeltaPosMode;

    /// <summary>
    /// When true, Awake tints the GUIText fields below and UpdateFrogIKDebugGUI rewrites them every
    /// frame, so each of them must then be assigned.
    /// </summary>
    public bool DisplayIkDebugGui = false;
    public GUIText GuiArmLength;
    public GUIText GuiLegLength;
    public GUIText GuiLeftArmStreched;
    public GUIText GuiRightArmStreched;
    public GUIText GuiLeftLegStreched;
    public GUIText GuiRightLegStreched;
    public GUIText GuiBodyDragDirection;
    public GUIText GuiIkMode;

    /// <summary>
    /// Holds the six body parts plus the shared flags and lengths that every pass in this class
    /// reads and writes.
    /// </summary>
    public IkBodyParts IkBodyparts;

    /// <summary>
    /// If false, Awake skips IkBodyparts.Init, and the parts must already be set up before the bone
    /// positions are read.
    /// </summary>
    public bool InitIkVarsAtStart = true;

    public bool helperArrows = false;

    public bool renderEffectors = false;

    /// <summary>
    /// Source of the current IkMode, whose weights, look-at settings and check switches steer
    /// almost every per-frame decision.
    /// </summary>
    public IkModesSettings IkModesSettings;
    public BodyConstraints bodyConstraints;

    /// <summary>
    /// HeightDiff compares foot bone heights with the platform's y position, while RayCast casts a
    /// ray down onto the platform's BoxCollider.
    /// </summary>
    public enum FtGCheckMode
    {
        HeightDiff,
        RayCast
    }

    /// <summary>
    /// Records which look-at weight set was used last, so BlendLookAtWeights can restart its blend
    /// when the source changes.
    /// </summary>
    private enum LookAtWeightTyp
    {
        Basic,
        Menu,
        MenuDrag,
        None
    }

    /// <summary>
    /// Read by InitPlatform, GetFeetToGroundDistance and IsGrounded, so changing it at runtime also
    /// changes which grounded baseline is valid.
    /// </summary>
    public FtGCheckMode FeetToGroundCheckMode = FtGCheckMode.HeightDiff;

    /// <summary>
    /// Scratch array for CheckBodyAffection, with slots in the fixed order left arm, right arm,
    /// left leg, right leg.
    /// </summary>
    private Vector3[] deltaPostions = new Vector3[4];

    //---------------------------------------------------
    //---------------- private variables ----------------
    //---------------------------------------------------

    private LookAtWeightTyp currentLookAtWeightTyp = LookAtWeightTyp.None;
    /// <summary>
    /// Progress of the look-at blend, reset to 0 whenever the look-at source changes and advanced
    /// each call until it reaches 1.
    /// </summary>
    private float t = 0.0f;
    /// <summary>
    /// ResetEffectorIfIkIsOff adds this to the left hand and subtracts it for the right, in world
    /// space, and only when asked to.
    /// </summary>
    public Vector3 HandEffectorIkOffset = new Vector3(0.15f, 0f, 0f); //for the hands the ik should be placed on the hand center
    /// <summary>
    /// currentFeetToGroundDistance is the raw measurement. realFeetToGroundDistance is that
    /// measurement minus the grounded baseline set in InitPlatform, and CheckFeetXRotation reads it
    /// right after IsGrounded refreshes it.
    /// </summary>
    private float currentFeetToGroundDistance, realFeetToGroundDistance, feetToGroundDistanceGrounded;
    public float LookAtCameraOffset = 1.5f;
    public float LookAtWeightBlendTime = 0.5f;

    /// <summary>
    /// Look-at weights the Animator actually receives; they move toward the target set one lerp
    /// step per IK pass.
    /// </summary>
    private LookAtWeights currentLookAtWeights = new LookAtWeights(0, 0, 0, 0, 0);

    /// <summary>
    /// Found by the "Platform" tag in InitPlatform. When it is missing, HeightDiff mode measures
    /// from y = 0 and RayCast mode reports an infinite distance.
    /// </summary>
    private GameObject groundPlane = null;
    private float groundZeroHeight = 0f;

    /// <summary>
    /// A foot counts as grounded while it is less than this far above its grounded baseline.
    /// </summary>
    private float feetToGroundThreshold = 0.015f;
    public float FeetToGroundDistForLiftUp = 0.25f;

    private Vector3 headLookTargetOffset = new Vector3();
    /// <summary>
    /// Flipped by the InitAwake event; until then Update and LateUpdate return at once.
    /// </summary>
    private bool isInitialized = false;

    public GameObject EffectorsFrogPrefab;

    //min and max position values for body dragging
    private GameObject YMaxGizmo, YMinGizmo, XMaxGizmo, XMinGizmo;

	/// <summary>
	/// Body end bone height recorded by the first SetBodyConstraints call that does not use it, so
	/// later calls can rebuild the Y limits from the same height.
	/// </summary>
	private float startHipHeight;
	private bool startHipHeightNotSet = true;

	/// <summary>
	/// Frame stamps written only by the RayCast branch of GetFeetToGroundDistance. IsGrounded uses
	/// them to skip a second raycast for the same side in the same frame.
	/// </summary>
	private int lastGroundedCheckFrameLeft;
    private int lastGroundedCheckFrameRight;
	private int lastGroundedCheckFrameCenter;

    /// <summary>
    /// Mirrors the last value passed to SetFrogCollider and starts out true.
    /// </summary>
    private bool frogColliderEnabled = true;
    /// <summary>
    /// Taken from the body end bone in Awake; CheckHandZPosition reads its bounds for the far Z
    /// limit.
    /// </summary>
    private Collider bodyCollider;

    // rotation helper
    public float rotationHelperDistance = 0.3f;
    public GameObject ArrowPrefab;

    /// <summary>
    /// Refreshed at the start of each IK pass while IK is active.
    /// </summary>
    private IkMode currentIkMode;

    /// <summary>
    /// Time.time stamps that bound the current weight blend; Update maps the time between them onto
    /// 0..1.
    /// </summary>
    private float ikBlendStart;
    private float ikBlendEnd;
    /// <summary>
    /// True while a blend started by ToggleBlendIk is running. Effectors are not eased back and
    /// gizmos are not created while it is set.
    /// </summary>
    private bool blendIk = false;
    private Enums.BlendMode blendMode;

    #region Gizmo To Show IkGoal PreInteraction Transforms
    /// <summary>
    /// Lets the six pre-interaction gizmos be instantiated once and then only moved.
    /// </summary>
    private bool preInteractionGizmosHasBeenInstantiated = false;
    /// <summary>
    /// Gizmo slots in fixed order: head, left arm, right arm, body, left leg, right leg.
    /// </summary>
    private GameObject[] preIntTransformGizmos = new GameObject[6];
    public GameObject preIntTransformPrefab;
    public bool createPreInteractionTransformGizmos = false;

    #endregion

    /// <summary>
    /// World-space offsets from the body effector to each limb effector, written by
    /// SaveRelativeBodyToEffectorVectors and applied by ResetBodyEffectorsToBodyRelativePositions.
    /// </summary>
    private Vector3 bodyToArmLeftRelative, bodyToArmRightRelative, bodyToLegLeftRelative, bodyToLegRightRelative;
    //---------------------------------------------------
    //-------------------------Awake---------------------
    //---------------------------------------------------

    private void Awake()
    {
        // The static Instance is simply overwritten, so with several FrogIk objects in the scene
        // the one whose Awake runs last is the one others reach.
        Instance = this;

        Animator = GetComponent<Animator>();

        // Update and LateUpdate stay idle until LaunchController raises this event.
        LaunchController.InitAwake += InitAwake;
        tag = "Player";
        GlobalLookAtWeight = 0f;

        // The effector container is instantiated only if no object with this exact name exists
        // yet, so a scene that already has one keeps it.
        if (GameObject.Find("Effectors_Frog") == null)
		{
			var effectorsFrogGo = Instantiate(EffectorsFrogPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			if(effectorsFrogGo)
				effectorsFrogGo.name = "Effectors_Frog";
		}

        if (InitIkVarsAtStart)
            IkBodyparts.Init();

        // Each part's pre-interaction transform is cleared, so nothing saved before this point is
        // used as a rest pose.
        foreach (var ikBodyPart in IkBodyparts)
        {
            ikBodyPart.ClearPreInteractionTransform();
        }

        // create rotation helpers
        CreateRotationHelper(IkBodyparts.ArmLeft);
        // One helper per limb; CreateRotationHelper builds them only for arm and leg parts, and
        // the head and body get none.
        CreateRotationHelper(IkBodyparts.ArmRight);
        CreateRotationHelper(IkBodyparts.LegLeft);
        CreateRotationHelper(IkBodyparts.LegRight);

        // Both stretched lengths are measured on the left side in the current pose, as the
        // straight-line distance from the start bone to the end bone, and then serve for both
        // sides.
        IkBodyparts.ArmStrechedLength = Helpers.VectorDistance(IkBodyparts.ArmLeft.EndBone.transform.position, IkBodyparts.ArmLeft.StartBone.transform.position);
        IkBodyparts.LegStrechedLength = Helpers.VectorDistance(IkBodyparts.LegLeft.StartBone.transform.position, IkBodyparts.LegLeft.EndBone.transform.position);

        if (DisplayIkDebugGui)
        {
            GuiLegLength.material.color = Color.black;
            GuiArmLength.material.color = Color.black;
            GuiLeftArmStreched.material.color = Color.black;
            GuiRightArmStreched.material.color = Color.black;
            GuiLeftLegStreched.material.color = Color.black;
            GuiRightLegStreched.material.color = Color.black;
            GuiBodyDragDirection.material.color = Color.black;
            GuiIkMode.material.color = Color.black;
        }

        // get the body collider (which is the endbone)
        bodyCollider = IkBodyparts.Body.EndBone.collider;
        // A missing body collider is only logged here, but CheckHandZPosition reads its bounds
        // later and needs it.
        if(!bodyCollider)
        {
            Debug.LogError("Unable to find bodyCollider!");
        }

        // The rigidbody stays dynamic for collisions but ignores gravity, so the rig does not fall
        // because of physics.
        if (rigidbody)
        {
            rigidbody.isKinematic = false;
            rigidbody.useGravity = false;
        }

        // Runs after IkBodyparts is initialised, because it reads foot bone positions to set the
        // grounded baseline.
        InitPlatform();

		// The mode is set in the settings first, and its weights are then applied directly.
		IkModesSettings.SetCurrentIkMode(Enums.IkModes.Interaction);
        // UpdateIkSettings is called directly because SetIkModeTo would return early if the
        // settings already report Interaction.
        UpdateIkSettings();

		if (DisplayIkDebugGui)
			GuiIkMode.text = "IkMode: " + IkModesSettings.GetCurrentIkMode().name;
    }

    /// <summary>
    /// Handler for LaunchController.InitAwake; it is the only place that turns on the per-frame
    /// logic.
    /// </summary>
    private void InitAwake()
    {
        isInitialized = true;
    }

    /// <summary>
    /// Sets the baseline that counts as grounded. In RayCast mode it is the raycast distance from
    /// the midpoint of the feet to the platform. Otherwise it is the left foot's height above the
    /// platform, for example 0.05 for a foot at y 0.05 over a platform at y 0. Later measurements
    /// subtract this baseline, so the pose at this moment counts as distance 0.
    /// </summary>
    public void InitPlatform()
    {
        groundPlane = GameObject.FindGameObjectWithTag("Platform");
        if (groundPlane == null)
            DebugController.LogWarning("Could not find Platform to set ''groundPlane''");
        else
            groundZeroHeight = groundPlane.transform.position.y;

        if (FeetToGroundCheckMode == FtGCheckMode.RayCast)
            feetToGroundDistanceGrounded = GetFeetToGroundDistance(Enums.Side.Center);
        else
            feetToGroundDistanceGrounded = Mathf.Abs(groundZeroHeight - IkBodyparts.LegLeft.EndBone.position.y);
    }

    /// <summary>
    /// GetComponentsInChildren also returns the root transform, so the root's layer is set twice;
    /// the result is the same.
    /// </summary>
    private void SetFrogLayerToAllChilds(Transform frogTransform)
    {
        frogTransform.gameObject.layer = LayerMask.NameToLayer("Frog");
        foreach(Transform t in frogTransform.GetComponentsInChildren<Transform>())
        {
            t.gameObject.layer = LayerMask.NameToLayer("Frog");
        }
    }

    /// <summary>
    /// Reports the last value requested through SetFrogCollider or ToggleFrogCollider.
    /// </summary>
    public bool IsFrogColliderEnabled
    {
        get { return frogColliderEnabled; }
    }

	public void ToggleFrogCollider()
	{
		SetFrogCollider(!frogColliderEnabled);
	}

    /// <summary>
    /// The flag is stored before the null checks, so it changes even when the method returns early.
    /// After the head checks, every start, middle and end bone of the four limbs, and the body end
    /// bone, must have a collider.
    /// </summary>
    public void SetFrogCollider(bool enableState)
    {
        frogColliderEnabled = enableState;

        if (IkBodyparts.Head.EndBone == null)
        {
            Debug.LogError("IkBodyParts.Head.Endbone is null!");
            return;
        }
        if (IkBodyparts.Head.EndBone.collider == null)
        {
            Debug.LogError("IkBodyParts.Head.Endbone.collider is null!");
            return;
        }
        IkBodyparts.Head.EndBone.collider.enabled = enableState;
        IkBodyparts.Body.EndBone.collider.enabled = enableState;

        IkBodyparts.ArmLeft.StartBone.collider.enabled = enableState;
        IkBodyparts.ArmLeft.MiddleBone.collider.enabled = enableState;
        IkBodyparts.ArmLeft.EndBone.collider.enabled = enableState;

        IkBodyparts.ArmRight.StartBone.collider.enabled = enableState;
        IkBodyparts.ArmRight.MiddleBone.collider.enabled = enableState;
        IkBodyparts.ArmRight.EndBone.collider.enabled = enableState;

        IkBodyparts.LegLeft.StartBone.collider.enabled = enableState;
        IkBodyparts.LegLeft.MiddleBone.collider.enabled = enableState;
        IkBodyparts.LegLeft.EndBone.collider.enabled = enableState;

        IkBodyparts.LegRight.StartBone.collider.enabled = enableState;
        IkBodyparts.LegRight.MiddleBone.collider.enabled = enableState;
        IkBodyparts.LegRight.EndBone.collider.enabled = enableState;
    }

    /// <summary>
    /// In RayCast mode a side is measured again only if it has not been raycast yet in this frame;
    /// HeightDiff mode always measures again. Either way the shared realFeetToGroundDistance is
    /// compared with the 0.015 threshold, so an infinite ray distance gives false. For example,
    /// with a baseline of 0.05 and a foot at 0.06 the real distance is 0.01, which counts as
    /// grounded.
    /// </summary>
    public bool IsGrounded(Enums.Side side = Enums.Side.Center)
    {
        if (((side == Enums.Side.Center && lastGroundedCheckFrameCenter != Time.frameCount ) ||
             (side == Enums.Side.Left && lastGroundedCheckFrameLeft != Time.frameCount) ||
             (side == Enums.Side.Right && lastGroundedCheckFrameRight != Time.frameCount))
            ||
            (FeetToGroundCheckMode == FtGCheckMode.HeightDiff))
        {
            currentFeetToGroundDistance = GetFeetToGroundDistance(side);
            realFeetToGroundDistance = currentFeetToGroundDistance - feetToGroundDistanceGrounded;
        }
        return realFeetToGroundDistance < feetToGroundThreshold;
    }

    /// <summary>
    /// Always measures again, skips the frame cache and does not change the shared distance fields.
    /// </summary>
    public float GetRealFeetToGroundDistance(Enums.Side side = Enums.Side.Center)
    {
        return GetFeetToGroundDistance(side) - feetToGroundDistanceGrounded;
    }

    /// <summary>
    /// HeightDiff returns the foot's height above the platform, or the average of both feet for
    /// Center, and can be negative if a foot drops below it. RayCast casts down at most 5 units
    /// from the chosen foot or the feet midpoint against the platform's BoxCollider only. It
    /// returns Mathf.Infinity when there is no platform, no BoxCollider or no hit.
    /// </summary>
    private float GetFeetToGroundDistance(Enums.Side side = Enums.Side.Center)
    {
        if (FeetToGroundCheckMode == FtGCheckMode.HeightDiff)
        {
            switch (side)
            {
                case Enums.Side.Left:
                    return IkBodyparts.LegLeft.EndBone.position.y - groundZeroHeight;
                case Enums.Side.Right:
                    return IkBodyparts.LegRight.EndBone.position.y - groundZeroHeight;
                case Enums.Side.Center:
                    return (IkBodyparts.LegLeft.EndBone.position.y + IkBodyparts.LegRight.EndBone.position.y) / 2f - groundZeroHeight;
                default:
                    throw new ArgumentOutOfRangeException("Side Out of Range in GetGeetToGroundDistance in HeightDiff-Mode");
            }
        }
        else
        {
            // Infinity is the result for every case that does not hit, so callers treat it as not
            // grounded.
            float distance = Mathf.Infinity;
            if (groundPlane != null)
            {
                Collider groundCollider = groundPlane.GetComponent<BoxCollider>();
                if (groundCollider != null)
                {

                    Vector3 rayOriginPos = Vector3.zero;
                    switch (side)
                    {
                        case Enums.Side.Left:
                            rayOriginPos = IkBodyparts.LegLeft.EndBone.position;
                            // The stamp is written even if the ray then misses, so IsGrounded does
                            // not cast again for this side in this frame.
                            lastGroundedCheckFrameLeft = Time.frameCount;
                            break;
                        case Enums.Side.Right:
                            rayOriginPos = IkBodyparts.LegRight.EndBone.position;
                            lastGroundedCheckFrameRight = Time.frameCount;
                            break;
                        case Enums.Side.Center:
                            var averagePos = IkBodyparts.LegLeft.EndBone.position + IkBodyparts.LegRight.EndBone.position;
                            averagePos *= 0.5f;
                            rayOriginPos = averagePos;
                            lastGroundedCheckFrameCenter = Time.frameCount;
                            break;
                    }

                    Vector3 rayDirection = Vector3.down;
                    Debug.DrawRay(rayOriginPos, rayDirection);

                    Ray ray = new Ray(rayOriginPos, rayDirection);
                    RaycastHit hit;


                    // Collider.Raycast tests only the platform collider, so other objects between
                    // the foot and the platform cannot block the ray.
                    if (groundCollider.Raycast(ray, out hit, 5f))
                    {
                        distance = hit.distance;
                    }
                }
                else
                {
					DebugController.Log("GroundPlane named Platform has no collider... Make one!");
                }
            }
            return distance;
        }
    }

    /// <summary>
    /// Arm helpers start at the elbow (middle bone) with the hand's rotation and move
    /// rotationHelperDistance along their own negative local x. Leg helpers start at the foot and
    /// move up their local y. Each helper is parented to that bone so it moves with the animation,
    /// and CheckBodyPartRotation aims the effector at it.
    /// </summary>
    private void CreateRotationHelper(IkBodyPart ikBodyPart)
    {
        GameObject rotHelper;

        // helperArrows swaps in the arrow prefab, which makes the helpers visible as arrows for
        // debugging.
        var rotHelperPrefab = helperArrows ? ArrowPrefab : GoOrangeGizmo;

        if (ikBodyPart.BodyType == Enums.BodyType.Arm)
        {
            rotHelper = (GameObject)Instantiate(rotHelperPrefab, ikBodyPart.MiddleBone.position, ikBodyPart.EndBone.rotation);
            rotHelper.transform.Translate(-rotationHelperDistance, 0, 0);
            rotHelper.transform.parent = ikBodyPart.MiddleBone;
            rotHelper.name = "RotationHelper " + ikBodyPart.Description;
            ikBodyPart.RotationHelper = rotHelper;
        }

        if (ikBodyPart.bodyType == Enums.BodyType.Leg)
        {
            rotHelper = (GameObject)Instantiate(rotHelperPrefab, ikBodyPart.EndBone.position, ikBodyPart.EndBone.rotation);
            rotHelper.transform.Translate(0, rotationHelperDistance, 0);
            rotHelper.transform.parent = ikBodyPart.EndBone;
            rotHelper.name = "RotationHelper " + ikBodyPart.Description;
            ikBodyPart.RotationHelper = rotHelper;
        }
    }

    /// <summary>
    /// Each limb refreshes its own stretch state, which UpdateFrogIKDebugGUI shows and LateUpdate
    /// refreshes before the other checks.
    /// </summary>
    private void CheckStretchStatus()
    {
        IkBodyparts.LegLeft.CheckStretchStatus();
        IkBodyparts.LegRight.CheckStretchStatus();

        IkBodyparts.ArmLeft.CheckStretchStatus();
        IkBodyparts.ArmRight.CheckStretchStatus();
    }

    /// <summary>
    /// Rebuilds the rectangle the body effector may move in. X spans the body end bone's x plus or
    /// minus the stretched arm length, so x 0 and a length 0.4 give -0.4 to 0.4. Y runs from the
    /// left knee's height plus yMinRealtiveOffset up to the hip height plus yMaxRealtiveOffset.
    /// Passing true swaps the live hip height for the one recorded on the first call without it, so
    /// that call has to happen first.
    /// </summary>
    internal void SetBodyConstraints(bool useStartHipHeight = false)
    {
        if (!useStartHipHeight && startHipHeightNotSet)
        {
            startHipHeight = IkBodyparts.Body.EndBone.position.y;
            startHipHeightNotSet = false;
        }

        // Only the y and z of the left leg start bone survive, because x is replaced by the body's
        // x just below.
        var middlePointInBody = IkBodyparts.LegLeft.StartBone.transform.position; //= body center; left and right lift point are on the same x coordinate, gets corrected for Y later
        if (useStartHipHeight)
            middlePointInBody.y = startHipHeight;
        middlePointInBody.x = IkBodyparts.Body.EndBone.position.x;

        bodyConstraints.BodyCenterX = middlePointInBody.x;

        var leftBorder = middlePointInBody.x - IkBodyparts.ArmStrechedLength;
        var rightBorder = middlePointInBody.x + IkBodyparts.ArmStrechedLength;
        bodyConstraints.SetNewXLimits(leftBorder, rightBorder);

        #region Y-Axis

        // The knee's height sets the lower bound, and its x and z are moved onto the body's axis
        // so that the left knee's y is the only value used.
        var liftPointLeftOrRight = IkBodyparts.LegLeft.MiddleBone.transform.position;
        liftPointLeftOrRight.x = middlePointInBody.x;
        liftPointLeftOrRight.z = middlePointInBody.z;

        var minYGlobal = liftPointLeftOrRight.y + bodyConstraints.yMinRealtiveOffset;
        var maxYGlobal = middlePointInBody.y + bodyConstraints.yMaxRealtiveOffset;

        bodyConstraints.SetNewYLimits(minYGlobal, maxYGlobal);

        #endregion

        #region create gizmo for walking range

        // Each of the four limit markers is instantiated once and only moved on later calls,
        // always at the frog's own z.
        var myPosition = new Vector3(middlePointInBody.x, bodyConstraints.YMax, base.transform.position.z);
        if (!YMaxGizmo)
        {
            YMaxGizmo = (GameObject)Instantiate(GoGreenGizmo, myPosition, Quaternion.identity);
            YMaxGizmo.name = "YMax";
        }
        else
            YMaxGizmo.transform.position = myPosition;

        myPosition = new Vector3(middlePointInBody.x, bodyConstraints.YMin, base.transform.position.z);
        if (!YMinGizmo)
        {
            YMinGizmo = (GameObject)Instantiate(GoGreenGizmo, myPosition, Quaternion.identity);
            YMinGizmo.name = "YMin";
        }
        else
            YMinGizmo.transform.position = myPosition;

        myPosition = new Vector3(bodyConstraints.XMax, middlePointInBody.y, base.transform.position.z);
        if (!XMaxGizmo)
        {
            XMaxGizmo = (GameObject)Instantiate(GoGreenGizmo, myPosition, Quaternion.identity);
            XMaxGizmo.name = "XMax";
        }
        else
            XMaxGizmo.transform.position = myPosition;

        myPosition = new Vector3(bodyConstraints.XMin, middlePointInBody.y, base.transform.position.z);
        if (!XMinGizmo)
        {
            XMinGizmo = (GameObject)Instantiate(GoGreenGizmo, myPosition, Quaternion.identity);
            XMinGizmo.name = "XMin";

        }
        else
            XMinGizmo.transform.position = myPosition;

        #endregion
    }

    /// <summary>
    /// Returns at once unless debug output is on. Otherwise it prints stretch state and drag
    /// direction from IkBodyparts, which CheckStretchStatus and CheckBodyRotation refresh in
    /// LateUpdate.
    /// </summary>
    private void UpdateFrogIKDebugGUI()
    {
        if (!DisplayIkDebugGui) return;

        GuiArmLength.text = "ArmLength Left:" + IkBodyparts.ArmLeft.Length + ", Right: " + IkBodyparts.ArmRight.Length;
        GuiLegLength.text = "LegLenght Left:" + IkBodyparts.LegLeft.Length + ", Right: " + IkBodyparts.LegRight.Length;
        GuiLeftArmStreched.text = " Left arm streched: " + IkBodyparts.ArmLeft.IsStretched + ", with distance " + IkBodyparts.ArmLeft.DistEndBoneToEffector;
        GuiRightArmStreched.text = "Right arm streched: " + IkBodyparts.ArmRight.IsStretched + ", with distance " + IkBodyparts.ArmRight.DistEndBoneToEffector;
        GuiLeftLegStreched.text = " Left leg streched: " + IkBodyparts.LegLeft.IsStretched + ", with distance " + IkBodyparts.LegLeft.DistEndBoneToEffector;
        GuiRightLegStreched.text = "Right leg streched: " + IkBodyparts.LegRight.IsStretched + ", with distance " + IkBodyparts.LegRight.DistEndBoneToEffector;
        GuiBodyDragDirection.text = "BodyDragDirection: " + IkBodyparts.BodyDragDirection + ", Distance to Center: " + IkBodyparts.BodyCenterDistance;
    }

    /// <summary>
    /// Runs at the end of LateUpdate, after every correction, so the saved transforms include this
    /// frame's changes.
    /// </summary>
    private void SaveAllEffectorTransforms()
    {
        IkBodyparts.LegLeft.SaveTransforms();
        IkBodyparts.LegRight.SaveTransforms();
        IkBodyparts.ArmLeft.SaveTransforms();
        IkBodyparts.ArmRight.SaveTransforms();
        IkBodyparts.Body.SaveTransforms();
    }

    //---------------------------------------------------
    //------ CHANGE IK_WEIGHTS VALUES AND POSITIONS -----
    //---------------------------------------------------

    public Animator Animator { get; private set; }

    /// <summary>
    /// Global look-at weight that BlendLookAtWeights blends toward. Awake sets it to 0, so the head
    /// does not look anywhere until something raises it.
    /// </summary>
    public float GlobalLookAtWeight { get; set; }

    /// <summary>
    /// Unity's IK callback, run during the animation pass. While IK is active it pushes the four
    /// limb weights every pass. The body does not use a weight: its position and rotation are
    /// written directly. The head uses only the look-at weights and position. Goals are set only
    /// for parts that have an effector and ikActive set. When IK is off, every limb weight and the
    /// look-at weight are set to zero, so the pure animation shows.
    /// </summary>
    private void OnAnimatorIK(int layerIndex)
    {
        if (Animator == null)
            return;

        if (IkBodyparts.IkActive)
        {
            currentIkMode = IkModesSettings.GetCurrentIkMode();

            #region Change Anmator IK_Weights

            Animator.SetIKPositionWeight(AvatarIKGoal.LeftFoot, IkBodyparts.LegLeft.IkWeightPosition);
            Animator.SetIKRotationWeight(AvatarIKGoal.LeftFoot, IkBodyparts.LegLeft.IkWeightRotation);

            Animator.SetIKPositionWeight(AvatarIKGoal.RightFoot, IkBodyparts.LegRight.IkWeightPosition);
            Animator.SetIKRotationWeight(AvatarIKGoal.RightFoot, IkBodyparts.LegRight.IkWeightRotation);

            Animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, IkBodyparts.ArmLeft.IkWeightPosition);
            Animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, IkBodyparts.ArmLeft.IkWeightRotation);

            Animator.SetIKPositionWeight(AvatarIKGoal.RightHand, IkBodyparts.ArmRight.IkWeightPosition);
            Animator.SetIKRotationWeight(AvatarIKGoal.RightHand, IkBodyparts.ArmRight.IkWeightRotation);

            // The look-at weight set depends on whether the menu state machine is active and
            // whether a GUI drag is in progress, and each source passes its own tag so a switch
            // restarts the blend.
            if (currentIkMode.Head.AllowIk)
            {
                if (AnimatorController.Instance.InMenuStateMachine())
                {
                    if (!GUIController.Instance.IsDraging)
                    {
                        BlendLookAtWeights(GlobalLookAtWeight, currentIkMode.LookAtWeightsMenu.Body, currentIkMode.LookAtWeightsMenu.Head, currentIkMode.LookAtWeightsMenu.Eyes, 
                            currentIkMode.LookAtWeightsMenu.Clamp, LookAtWeightTyp.Basic);
                    }
                    else
                    {
                        BlendLookAtWeights(GlobalLookAtWeight, currentIkMode.LookAtWeightsMenuDrag.Body, currentIkMode.LookAtWeightsMenuDrag.Head, currentIkMode.LookAtWeightsMenuDrag.Eyes, currentIkMode.LookAtWeightsMenuDrag.Clamp, 
                            LookAtWeightTyp.MenuDrag);
                    }
                }
                else
                {
                    BlendLookAtWeights(GlobalLookAtWeight, currentIkMode.LookAtWeights.Body, currentIkMode.LookAtWeights.Head, currentIkMode.LookAtWeights.Eyes, 
                        currentIkMode.LookAtWeights.Clamp, LookAtWeightTyp.Menu);
                }
            }
            #endregion

            #region Change Anmatior IK positions and rotations

            if (IkBodyparts.Body.Effector != null && IkBodyparts.Body.ikActive)
            {
                Animator.bodyPosition = IkBodyparts.Body.Effector.position;
                Animator.bodyRotation = IkBodyparts.Body.Effector.rotation;
            }

			if (IkBodyparts.LegLeft.Effector != null && IkBodyparts.LegLeft.ikActive)
			{
				Animator.SetIKPosition(AvatarIKGoal.LeftFoot, IkBodyparts.LegLeft.Effector.position);
				Animator.SetIKRotation(AvatarIKGoal.LeftFoot, IkBodyparts.LegLeft.Effector.rotation);
			}

			if (IkBodyparts.LegRight.Effector != null && IkBodyparts.LegRight.ikActive)
			{
				Animator.SetIKPosition(AvatarIKGoal.RightFoot, IkBodyparts.LegRight.Effector.position);
				Animator.SetIKRotation(AvatarIKGoal.RightFoot, IkBodyparts.LegRight.Effector.rotation);
			}

			if (IkBodyparts.ArmLeft.Effector != null && IkBodyparts.ArmLeft.ikActive)
			{
				Animator.SetIKPosition(AvatarIKGoal.LeftHand, IkBodyparts.ArmLeft.Effector.position);
				Animator.SetIKRotation(AvatarIKGoal.LeftHand, IkBodyparts.ArmLeft.Effector.rotation);
			}

			if (IkBodyparts.ArmRight.Effector != null && IkBodyparts.ArmRight.ikActive)
			{
				Animator.SetIKPosition(AvatarIKGoal.RightHand, IkBodyparts.ArmRight.Effector.position);
				Animator.SetIKRotation(AvatarIKGoal.RightHand, IkBodyparts.ArmRight.Effector.rotation);
			}

			// The head look-at target is sent whenever the effector exists, but it has an effect
			// only while the weights from the head branch above are above zero.
			if (IkBodyparts.Head.Effector != null)
			{
                Animator.SetLookAtPosition(IkBodyparts.Head.Effector.position);
            }
            #endregion
        }
        else
        {
            // clear IK
            Animator.SetIKPositionWeight(AvatarIKGoal.LeftFoot, 0.0f);
            Animator.SetIKRotationWeight(AvatarIKGoal.LeftFoot, 0.0f);
            Animator.SetIKPositionWeight(AvatarIKGoal.RightFoot, 0.0f);
            Animator.SetIKRotationWeight(AvatarIKGoal.RightFoot, 0.0f);
            Animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 0.0f);
            Animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, 0.0f);
            Animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 0.0f);
            Animator.SetIKRotationWeight(AvatarIKGoal.RightHand, 0.0f);

            Animator.SetLookAtWeight(0f);
        }
    }

    /// <summary>
    /// Moves each look-at weight part of the way toward its target on each call, and the Animator
    /// gets the result. t rises by deltaTime × LookAtWeightBlendTime, about 0.008 per frame at 60
    /// fps with 0.5, and reaches 1 after about 2 seconds. Because each lerp starts from the last
    /// blended value, the weights approach the target faster than t alone would suggest.
    /// </summary>
    private void BlendLookAtWeights(float global, float body, float head, float eyes, float clamp, LookAtWeightTyp lookAtWeightTyp)
    {
        if (currentLookAtWeightTyp != lookAtWeightTyp)
        {
            t = 0f;
            currentLookAtWeightTyp = lookAtWeightTyp;
        }
        if (t < 1f)
        {
            t += Time.deltaTime * LookAtWeightBlendTime;
        }
        currentLookAtWeights.Global = Mathf.Lerp(currentLookAtWeights.Global, global, t);
        currentLookAtWeights.Body = Mathf.Lerp(currentLookAtWeights.Body, body, t);
        currentLookAtWeights.Head = Mathf.Lerp(currentLookAtWeights.Head, head, t);
        currentLookAtWeights.Eyes = Mathf.Lerp(currentLookAtWeights.Eyes, eyes, t);
        currentLookAtWeights.Clamp = Mathf.Lerp(currentLookAtWeights.Clamp, clamp, t);

        Animator.SetLookAtWeight(currentLookAtWeights.Global, currentLookAtWeights.Body, currentLookAtWeights.Head, currentLookAtWeights.Eyes, currentLookAtWeights.Clamp);
    }

    /// <summary>
    /// Starts a timed weight blend: a blend in if IK is off, a blend out if it is on. Interaction
    /// is disabled for the blend. For a blend in at Time.time 10 with IkBlendInTime 0.5, the end is
    /// 10.5. All weights drop to 0 and IkActive turns on at once, so OnAnimatorIK applies the
    /// weights as Update raises them.
    /// </summary>
    public void ToggleBlendIk()
    {
        blendIk = true;

        // Runs before the blend-in code below sets every weight to zero.
        IkBodyparts.SaveCurrentIkWeightsBeforeBlend();

        // Foot stabilisation stays on for the whole blend and is turned off again in Update when
        // the blend ends.
        Animator.stabilizeFeet = true;

        ikBlendStart = Time.time;
        ikBlendEnd = IkBodyparts.IkActive ? ikBlendStart + IkBodyparts.IkBlendOutTime : ikBlendStart + IkBodyparts.IkBlendInTime;

        IkBodyparts.AllowIkInteraction = false;

        IkBodyparts.BodyEffectorWasMoved = false;

        if (!IkBodyparts.IkActive)
        {
            IkBodyparts.SetAllIkWeights(Enums.IkSetWeights.Bouth, 0);

            blendMode = Enums.BlendMode.BlendIn;

            IkBodyparts.IkActive = true;
        }
        else
        {
            blendMode = Enums.BlendMode.BlendOut;
        }
    }

    /// <summary>
    /// Per-frame pass. It shows or hides the effector renderers, steps a running weight blend,
    /// eases effectors back to their rest poses when no blend runs and look-at mode is off, then
    /// copies the animated pose onto effectors of parts whose IK is off. Every effector needs a
    /// renderer, because the renderer toggles run before any null check.
    /// </summary>
    private void Update()
    { 
        if (!isInitialized)
            return;

        IkBodyparts.Head.Effector.renderer.enabled = renderEffectors;
        IkBodyparts.Body.Effector.renderer.enabled = renderEffectors;
        IkBodyparts.ArmLeft.Effector.renderer.enabled = renderEffectors;
        IkBodyparts.ArmRight.Effector.renderer.enabled = renderEffectors;
        IkBodyparts.LegLeft.Effector.renderer.enabled = renderEffectors;
        IkBodyparts.LegRight.Effector.renderer.enabled = renderEffectors;

        if (Animator == null)
            return;

        if (blendIk)
        {
            // A blend in targets the weights of the mode current in this frame, so a mode change
            // during the blend changes where it ends.
            var newIkMode = IkModesSettings.GetCurrentIkMode();

            if (blendMode == Enums.BlendMode.BlendOut)
            {
                // FXLinear maps Time.time within [ikBlendStart, ikBlendEnd] onto 0..1 here.
                // Halfway through the blend it yields 0.5.
                var ikBlendLerpValue = Helpers.FXLinear(Time.time, ikBlendStart, ikBlendEnd, 0, 1);

                IkBodyparts.Head.SetIkWeight(Enums.IkSetWeights.Position, Mathf.Lerp(IkBodyparts.Head.IkWeightBlendFromPosition, 0, ikBlendLerpValue));
                IkBodyparts.Head.SetIkWeight(Enums.IkSetWeights.Rotation, Mathf.Lerp(IkBodyparts.Head.IkWeightBlendFromRotation, 0, ikBlendLerpValue));

                IkBodyparts.ArmLeft.SetIkWeight(Enums.IkSetWeights.Position, Mathf.Lerp(IkBodyparts.ArmLeft.IkWeightBlendFromPosition, 0, ikBlendLerpValue));
                IkBodyparts.ArmLeft.SetIkWeight(Enums.IkSetWeights.Rotation, Mathf.Lerp(IkBodyparts.ArmLeft.IkWeightBlendFromRotation, 0, ikBlendLerpValue));
                IkBodyparts.ArmRight.SetIkWeight(Enums.IkSetWeights.Position, Mathf.Lerp(IkBodyparts.ArmRight.IkWeightBlendFromPosition, 0, ikBlendLerpValue));
                IkBodyparts.ArmRight.SetIkWeight(Enums.IkSetWeights.Rotation, Mathf.Lerp(IkBodyparts.ArmRight.IkWeightBlendFromRotation, 0, ikBlendLerpValue));

                IkBodyparts.Body.SetIkWeight(Enums.IkSetWeights.Position, Mathf.Lerp(IkBodyparts.Body.IkWeightBlendFromPosition, 0, ikBlendLerpValue));
                IkBodyparts.Body.SetIkWeight(Enums.IkSetWeights.Rotation, Mathf.Lerp(IkBodyparts.Body.IkWeightBlendFromRotation, 0, ikBlendLerpValue));
                
                IkBodyparts.LegLeft.SetIkWeight(Enums.IkSetWeights.Position, Mathf.Lerp(IkBodyparts.LegLeft.IkWeightBlendFromPosition, 0, ikBlendLerpValue));
                IkBodyparts.LegLeft.SetIkWeight(Enums.IkSetWeights.Rotation, Mathf.Lerp(IkBodyparts.LegLeft.IkWeightBlendFromRotation, 0, ikBlendLerpValue));
                IkBodyparts.LegRight.SetIkWeight(Enums.IkSetWeights.Position, Mathf.Lerp(IkBodyparts.LegRight.IkWeightBlendFromPosition, 0, ikBlendLerpValue));
                IkBodyparts.LegRight.SetIkWeight(Enums.IkSetWeights.Rotation, Mathf.Lerp(IkBodyparts.LegRight.IkWeightBlendFromRotation, 0, ikBlendLerpValue));
            }
            else
            {
                // The same time mapping as the blend-out branch, but each weight rises from its
                // blend-from value to the mode's weight. With a from value of 0, a target of 1 and
                // a lerp value of 0.25, the weight is 0.25.
                var ikBlendLerpValue = Helpers.FXLinear(Time.time, ikBlendStart, ikBlendEnd, 0, 1);

                IkBodyparts.Head.SetIkWeight(Enums.IkSetWeights.Position, Mathf.Lerp(IkBodyparts.Head.IkWeightBlendFromPosition, newIkMode.Head.PositionWeight, ikBlendLerpValue));
                IkBodyparts.Head.SetIkWeight(Enums.IkSetWeights.Rotation, Mathf.Lerp(IkBodyparts.Head.IkWeightBlendFromRotation, newIkMode.Head.RotationWeight, ikBlendLerpValue));

                IkBodyparts.ArmLeft.SetIkWeight(Enums.IkSetWeights.Position, Mathf.Lerp(IkBodyparts.ArmLeft.IkWeightBlendFromPosition, newIkMode.ArmLeft.PositionWeight, ikBlendLerpValue));
                IkBodyparts.ArmLeft.SetIkWeight(Enums.IkSetWeights.Rotation, Mathf.Lerp(IkBodyparts.ArmLeft.IkWeightBlendFromRotation, newIkMode.ArmLeft.RotationWeight, ikBlendLerpValue));
                IkBodyparts.ArmRight.SetIkWeight(Enums.IkSetWeights.Position, Mathf.Lerp(IkBodyparts.ArmRight.IkWeightBlendFromPosition, newIkMode.ArmRight.PositionWeight, ikBlendLerpValue));
                IkBodyparts.ArmRight.SetIkWeight(Enums.IkSetWeights.Rotation, Mathf.Lerp(IkBodyparts.ArmRight.IkWeightBlendFromRotation, newIkMode.ArmRight.RotationWeight, ikBlendLerpValue));

                IkBodyparts.Body.SetIkWeight(Enums.IkSetWeights.Position, Mathf.Lerp(IkBodyparts.Body.IkWeightBlendFromPosition, newIkMode.Body.PositionWeight, ikBlendLerpValue));
                IkBodyparts.Body.SetIkWeight(Enums.IkSetWeights.Rotation, Mathf.Lerp(IkBodyparts.Body.IkWeightBlendFromRotation, newIkMode.Body.RotationWeight, ikBlendLerpValue));
                
                IkBodyparts.LegLeft.SetIkWeight(Enums.IkSetWeights.Position, Mathf.Lerp(IkBodyparts.LegLeft.IkWeightBlendFromPosition, newIkMode.LegLeft.PositionWeight, ikBlendLerpValue));
                IkBodyparts.LegLeft.SetIkWeight(Enums.IkSetWeights.Rotation, Mathf.Lerp(IkBodyparts.LegLeft.IkWeightBlendFromRotation, newIkMode.LegLeft.RotationWeight, ikBlendLerpValue));
                IkBodyparts.LegRight.SetIkWeight(Enums.IkSetWeights.Position, Mathf.Lerp(IkBodyparts.LegRight.IkWeightBlendFromPosition, newIkMode.LegRight.PositionWeight, ikBlendLerpValue));
                IkBodyparts.LegRight.SetIkWeight(Enums.IkSetWeights.Rotation, Mathf.Lerp(IkBodyparts.LegRight.IkWeightBlendFromRotation, newIkMode.LegRight.RotationWeight, ikBlendLerpValue));
            }

            // The weights are set for this frame before the end test, so the last blended frame
            // uses a lerp value of at least 1.
            if (Time.time >= ikBlendEnd)
            {
                blendIk = false;

                Animator.stabilizeFeet = false;

                // Only a finished blend in allows interaction again. A finished blend out turns IK
                // off, and OnAnimatorIK then zeroes every Animator weight.
                if (blendMode != Enums.BlendMode.BlendOut)
                {
                    IkBodyparts.AllowIkInteraction = true;
                }
                else
                {
                    IkBodyparts.IkActive = false;
                }
            }
        }

        // move efectors back to pre interaction pose after interaction
        if (!blendIk)
        {
            if (IkBodyparts.IkActive)
            {
                if (!LookController.Instance.IsInLookAtMode)
                {
                    MoveEffectorsBack();
                }
            }
        }

        // Runs every frame, even while blending, so parts whose IK is off keep their effectors on
        // the animated pose.
        ResetEffectorIfIkIsOff();

        UpdateFrogIKDebugGUI();
    }

    #region Move Effectors and EndBones

    /// <summary>
    /// Captures each limb effector's world offset from the body effector. It must run before
    /// ResetBodyEffectorsToBodyRelativePositions, or that method applies zero or outdated offsets.
    /// </summary>
    internal void SaveRelativeBodyToEffectorVectors()
    {
        bodyToArmLeftRelative = IkBodyparts.ArmLeft.Effector.position - IkBodyparts.Body.Effector.position;
        bodyToArmRightRelative = IkBodyparts.ArmRight.Effector.position - IkBodyparts.Body.Effector.position;
        bodyToLegLeftRelative = IkBodyparts.LegLeft.Effector.position - IkBodyparts.Body.Effector.position;
        bodyToLegRightRelative = IkBodyparts.LegRight.Effector.position - IkBodyparts.Body.Effector.position;
    }

    /// <summary>
    /// Puts the limbs back at their captured offsets from the body's current position. Only
    /// positions are restored, and the offsets are not rotated if the body has turned.
    /// </summary>
    internal void ResetBodyEffectorsToBodyRelativePositions()
    {
        IkBodyparts.ArmLeft.Effector.position = IkBodyparts.Body.Effector.position + bodyToArmLeftRelative;
        IkBodyparts.ArmRight.Effector.position = IkBodyparts.Body.Effector.position + bodyToArmRightRelative;
        IkBodyparts.LegLeft.Effector.position = IkBodyparts.Body.Effector.position + bodyToLegLeftRelative;
        IkBodyparts.LegRight.Effector.position = IkBodyparts.Body.Effector.position + bodyToLegRightRelative;
    }

    /// <summary>
    /// For each part whose IK is off, copies the Animator's current body or goal transform onto its
    /// effector, so turning IK on later starts from the animated pose and not from a stale
    /// position. Hand offsets apply only when handOffset is true. The left hand adds it and the
    /// right hand subtracts it.
    /// </summary>
    internal void ResetEffectorIfIkIsOff(bool handOffset = false)
    {
        Vector3 offSet = handOffset ? HandEffectorIkOffset : Vector3.zero;

        if (IkBodyparts.Body.Effector != null && !IkBodyparts.Body.IkActive)
        {
            IkBodyparts.Body.Effector.position = Animator.bodyPosition;
            IkBodyparts.Body.Effector.rotation = Animator.bodyRotation;
        }
        if (IkBodyparts.LegLeft.Effector != null && !IkBodyparts.LegLeft.IkActive)
        {
            IkBodyparts.LegLeft.Effector.position = Animator.GetIKPosition(AvatarIKGoal.LeftFoot);
            IkBodyparts.LegLeft.Effector.rotation = Animator.GetIKRotation(AvatarIKGoal.LeftFoot);
        }
        if (IkBodyparts.LegRight.Effector != null && !IkBodyparts.LegRight.IkActive)
        {
            IkBodyparts.LegRight.Effector.position = Animator.GetIKPosition(AvatarIKGoal.RightFoot);
            IkBodyparts.LegRight.Effector.rotation = Animator.GetIKRotation(AvatarIKGoal.RightFoot);
        }
        if (IkBodyparts.ArmLeft.Effector != null && !IkBodyparts.ArmLeft.IkActive)
        {
            IkBodyparts.ArmLeft.Effector.position = Animator.GetIKPosition(AvatarIKGoal.LeftHand) + offSet;
            IkBodyparts.ArmLeft.Effector.rotation = Animator.GetIKRotation(AvatarIKGoal.LeftHand);
        }
        if (IkBodyparts.ArmRight.Effector != null && !IkBodyparts.ArmRight.IkActive)
        {
            IkBodyparts.ArmRight.Effector.position = Animator.GetIKPosition(AvatarIKGoal.RightHand) - offSet;
            IkBodyparts.ArmRight.Effector.rotation = Animator.GetIKRotation(AvatarIKGoal.RightHand);
        }

        // The look target is built in the body's frame: x 0, y from the head's world height plus
        // half the head collider's x extent, z LookAtCameraOffset (1.5 by default). It is then
        // rotated by the body rotation and added to the body position, so it stays in front of the
        // body as it turns.
        if (IkBodyparts.Head.Effector != null && !IkBodyparts.Head.IkActive)
        {
            headLookTargetOffset.x = 0;
            headLookTargetOffset.y = IkBodyparts.Head.EndBone.transform.position.y + IkBodyparts.Head.EndBone.collider.bounds.extents.x / 2f;
            headLookTargetOffset.z = LookAtCameraOffset;

            IkBodyparts.Head.Effector.position = Animator.bodyPosition + Animator.bodyRotation * headLookTargetOffset;
        }
    }
    #endregion

    #region Save PreInteraction Transforms

    /// <summary>
    /// Instantiates one marker at a part's saved rest position and rotation, named after the part.
    /// </summary>
    private GameObject CreatePreIntTransformGizmo(IkBodyPart ikBodyPart)
    {
        var preIntTransGizmo = (GameObject)Instantiate(preIntTransformPrefab, ikBodyPart.PreInteractionPosition, ikBodyPart.PreInteractionRotation);
        preIntTransGizmo.name = "PreIntTransform " + ikBodyPart.Description;
        return preIntTransGizmo;
    }

    /// <summary>
    /// Creates the markers on first use and then copies all six rest transforms onto them in the
    /// fixed slot order.
    /// </summary>
    private void UpdatePreInteractionTransformGizmoPositions()
    {
        if (!preInteractionGizmosHasBeenInstantiated)
            InstantiatePreInteractionTransformGizmos();

        preIntTransformGizmos[0].transform.position = IkBodyparts.Head.PreInteractionPosition;
        preIntTransformGizmos[0].transform.rotation = IkBodyparts.Head.PreInteractionRotation;

        preIntTransformGizmos[1].transform.position = IkBodyparts.ArmLeft.PreInteractionPosition;
        preIntTransformGizmos[1].transform.rotation = IkBodyparts.ArmLeft.PreInteractionRotation;

        preIntTransformGizmos[2].transform.position = IkBodyparts.ArmRight.PreInteractionPosition;
        preIntTransformGizmos[2].transform.rotation = IkBodyparts.ArmRight.PreInteractionRotation;

        preIntTransformGizmos[3].transform.position = IkBodyparts.Body.PreInteractionPosition;
        preIntTransformGizmos[3].transform.rotation = IkBodyparts.Body.PreInteractionRotation;

        preIntTransformGizmos[4].transform.position = IkBodyparts.LegLeft.PreInteractionPosition;
        preIntTransformGizmos[4].transform.rotation = IkBodyparts.LegLeft.PreInteractionRotation;

        preIntTransformGizmos[5].transform.position = IkBodyparts.LegRight.PreInteractionPosition;
        preIntTransformGizmos[5].transform.rotation = IkBodyparts.LegRight.PreInteractionRotation;
    }

    /// <summary>
    /// Fills the six slots in the same order UpdatePreInteractionTransformGizmoPositions expects
    /// and sets the flag, so they are built only once.
    /// </summary>
    private void InstantiatePreInteractionTransformGizmos()
    {
        preIntTransformGizmos[0] = CreatePreIntTransformGizmo(IkBodyparts.Head);
        preIntTransformGizmos[1] = CreatePreIntTransformGizmo(IkBodyparts.ArmLeft);
        preIntTransformGizmos[2] = CreatePreIntTransformGizmo(IkBodyparts.ArmRight);
        preIntTransformGizmos[3] = CreatePreIntTransformGizmo(IkBodyparts.Body);
        preIntTransformGizmos[4] = CreatePreIntTransformGizmo(IkBodyparts.LegLeft);
        preIntTransformGizmos[5] = CreatePreIntTransformGizmo(IkBodyparts.LegRight);

        preInteractionGizmosHasBeenInstantiated = true;
    }

	/// <summary>
	/// Passes true to SavePreInteractionTransforms; its effect depends on IkBodyparts.
	/// </summary>
	public void SetupPreInteractionTransformsAfterTutorial()
	{
		IkBodyparts.SavePreInteractionTransforms(true);
	}
    #endregion

    /// <summary>
    /// Runs after animation and only while IK is active. Corrections need saved rest poses.
    /// Stretch, body movement, body tilt, hand X, hand Z and hip checks also need interaction to be
    /// allowed. Limb rotation and foot tilt run whenever rest poses exist, and each check runs only
    /// if the current mode enables it. The effector transforms are saved last, so they include this
    /// frame's corrections.
    /// </summary>
    private void LateUpdate()
    {
        if (!isInitialized)
            return;

        #region check and instantiate or update preInteractionTransformGizmos

        if (IkBodyparts.IkActive)
        {
            if (!blendIk)
            {
                // Markers are created here only before rest poses exist and outside a blend. Once
                // poses are saved, the update call below creates them if they are still missing.
                if (!IkBodyparts.SavedPreInteractionTransforms && createPreInteractionTransformGizmos)
                {
                    if (!preInteractionGizmosHasBeenInstantiated)
                        InstantiatePreInteractionTransformGizmos();
                }
            }

            if (IkBodyparts.SavedPreInteractionTransforms)
            {
                if (IkBodyparts.AllowIkInteraction)
                {
                    CheckStretchStatus();

                    if (IkModesSettings.GetCurrentIkMode().check.BodyAffection)
                        CheckBodyAffection();

                    if (IkModesSettings.GetCurrentIkMode().check.BodyRotation)
                        CheckBodyRotation();

                    if (IkModesSettings.GetCurrentIkMode().check.HandXMoveRestriction)
                    {
                        CheckHandXMoveRestriction(IkBodyparts.ArmLeft);
                        CheckHandXMoveRestriction(IkBodyparts.ArmRight);
                    }

                    if (IkModesSettings.GetCurrentIkMode().check.HandZPosition)
                    {
                        CheckHandZPosition(IkBodyparts.ArmLeft);
                        CheckHandZPosition(IkBodyparts.ArmRight);
                    }
                    if (IkModesSettings.GetCurrentIkMode().check.HipYRotation)
                    {
                        CheckHipRotation(IkBodyparts.ArmLeft);
                        CheckHipRotation(IkBodyparts.ArmRight);
                    }
                }

                if (IkModesSettings.GetCurrentIkMode().check.BodyPartRotation)
                {
                    CheckBodyPartRotation(IkBodyparts.ArmLeft);
                    CheckBodyPartRotation(IkBodyparts.ArmRight);
                }

                if (IkModesSettings.GetCurrentIkMode().check.FeetXRotation)
                {
                    CheckFeetXRotation(IkBodyparts.LegLeft);
                    CheckFeetXRotation(IkBodyparts.LegRight);
                }

                SaveAllEffectorTransforms();

                if (createPreInteractionTransformGizmos)
                {
                    UpdatePreInteractionTransformGizmoPositions();
                }
            }
        }
        #endregion // check and instantiate preInteractionTransformGizmos
    }

    //---------------------------------------------------
    //----------------- Check-Methods -------------------
    //---------------------------------------------------

    private void CheckFeetXRotation(IkBodyPart ikLeg)
    {
        // IsGrounded must run first, because it refreshes realFeetToGroundDistance, which the tilt
        // below reads.
        var isGrounded = ikLeg.BodySide == Enums.Side.Left
            ? IsGrounded(Enums.Side.Left)
            : (ikLeg.BodySide == Enums.Side.Right
                   ? IsGrounded(Enums.Side.Right)
                   : IsGrounded(Enums.Side.Center));


        // A grounded foot is flat. Otherwise the height above ground is mapped from
        // 0..MinDistToGroundForFullFeetRotation onto 0..MaxFootXRotation, so with 0.2 and 30
        // degrees a foot 0.1 up tilts 15 degrees. Only the local x angle is replaced.
        var xRotation = isGrounded
                       ? 0
                       : Helpers.FXLinear(realFeetToGroundDistance, 0, bodyConstraints.MinDistToGroundForFullFeetRotation,
                                          0, bodyConstraints.MaxFootXRotation, true);

        Vector3 rotation = ikLeg.Effector.localEulerAngles;
        rotation.x = xRotation;
        ikLeg.Effector.transform.localEulerAngles = rotation;
    }

    /// <summary>
    /// Only a dragged arm is checked; releasing it clears any lock. A dragged left hand may not
    /// pass to the left of the body effector's x, and a right hand may not pass to its right. A
    /// hand past the line is snapped back to the body's x and locked, and MoveEffectorRelative then
    /// drops x movement for it.
    /// </summary>
    private void CheckHandXMoveRestriction(IkBodyPart ikArm)
    {
        if (!ikArm.IsDragged)
        {
            if (ikArm.LockPositionX)
                ikArm.LockPositionX = false;
            return;
        }

        var lockXState = false;
        var ikArmPosition = ikArm.Effector.position;

        if (ikArm.BodySide == Enums.Side.Left)
        {
            if (ikArm.Effector.position.x < IkBodyparts.Body.Effector.position.x)
                lockXState = true;
        }
        if (ikArm.BodySide == Enums.Side.Right)
        {
            if (ikArm.Effector.position.x > IkBodyparts.Body.Effector.position.x)
                lockXState = true;
        }

        if (lockXState)
        {
            ikArmPosition.x = IkBodyparts.Body.Effector.position.x;
            ikArm.Effector.position = ikArmPosition;
        }

        ikArm.LockPositionX = lockXState;
    }

    /// <summary>
    /// X gives the plain horizontal gap: body x 1 and part x -0.5 give 1.5. XY ignores depth, XYZ
    /// uses the full 3D distance, and any other value throws.
    /// </summary>
    private float DistanceToBodyCenter(Vector3 bodyPartPosition, Enums.Dimension dimension)
    {
        switch (dimension)
        {
            case Enums.Dimension.X:
                return Vector2.Distance(new Vector2(IkBodyparts.Body.Effector.position.x, 0), new Vector2(bodyPartPosition.x, 0));
            case Enums.Dimension.XY:
                return Vector2.Distance(new Vector2(IkBodyparts.Body.Effector.position.x, IkBodyparts.Body.Effector.position.y), new Vector2(bodyPartPosition.x, bodyPartPosition.y));
            case Enums.Dimension.XYZ:
                return Helpers.VectorDistance(IkBodyparts.Body.Effector.position, bodyPartPosition);
            default:
                throw new ArgumentOutOfRangeException("dimension");
        }

    }
    /// <summary>
    /// Turns the body effector's local y angle when a dragged hand has crossed inward past its own
    /// start bone. The rotation comes from the XY distance between the two arms' end bones. At 0.3
    /// it is the full hip rotation, and at 0.5 it is the neutral 180. With MaxHipRotation 40 on the
    /// left side, a distance of 0.4 gives 200 degrees. Any angle other than 180 marks the body as
    /// moved.
    /// </summary>
    private void CheckHipRotation(IkBodyPart ikHand)
    {
        if (!ikHand.IsDragged)
            return;

        Enums.Side bodySide;
        IkBodyPart opositArm;
        float maxHipRotation;

        if (ikHand.BodySide == Enums.Side.Left)
        {
            bodySide = Enums.Side.Left;
            opositArm = IkBodyparts.ArmRight;
            maxHipRotation = 180 + bodyConstraints.MaxHipRotation;
        }
        else
        {
            bodySide = Enums.Side.Right;
            opositArm = IkBodyparts.ArmLeft;
            maxHipRotation = 180 - bodyConstraints.MaxHipRotation;
        }


        var ikHandDistToOpositShoulder = Vector2.Distance(new Vector2(ikHand.EndBone.position.x, ikHand.EndBone.position.y),
                                                          new Vector2(opositArm.EndBone.position.x, opositArm.EndBone.position.y));
        var rotationY = 180f;
        if (bodySide == Enums.Side.Left)
        {
            if (ikHand.EndBone.position.x < ikHand.StartBone.position.x)
                rotationY = Helpers.FXLinear(ikHandDistToOpositShoulder, 0.3f, 0.5f, maxHipRotation, 180, true);
        }
        else
        {
            if (ikHand.EndBone.position.x > ikHand.StartBone.position.x)
                rotationY = Helpers.FXLinear(ikHandDistToOpositShoulder, 0.3f, 0.5f, maxHipRotation, 180, true);
        }

        // The hand is locked in X only at exactly full rotation, and only when the constraint mode
        // and the current IK mode both ask for it.
        ikHand.LockPositionX = bodyConstraints.HandXMoveRestriction == Enums.HandXRestriction.StopAtFullHipRotation
                                && IkModesSettings.GetCurrentIkMode().check.HandXMoveRestriction 
                                && Math.Abs(rotationY - maxHipRotation) < float.Epsilon;

        if (Math.Abs(rotationY - 180f) > float.Epsilon)
            IkBodyparts.BodyEffectorWasMoved = true;

        Vector3 rotationVec = IkBodyparts.Body.Effector.localEulerAngles;
        rotationVec.y = rotationY;
        IkBodyparts.Body.Effector.localEulerAngles = rotationVec;
    }

    /// <summary>
    /// Sets a dragged hand's depth from how far it is from the body center in XY. At half the
    /// stretched arm length it sits at the front of the body collider (bounds min z). At the
    /// distance from shoulder to middle bone it sits at the shoulder's z. With an arm length of
    /// 0.6, the far point is at 0.3.
    /// </summary>
    private void CheckHandZPosition(IkBodyPart ikHand)
    {
        if (!ikHand.IsDragged)
            return;

        Vector3 ikHandGlobalPosition = ikHand.Effector.position;

        var zClose = ikHand.StartBone.position.z;
        var zFar = bodyCollider.bounds.min.z;
        float stretchedDist = IkBodyparts.ArmStrechedLength/2f;
        var distHandToShoulder = Helpers.Distance2D(ikHand.StartBone.position, ikHand.MiddleBone.position);
		var distHandToBodyCenter = DistanceToBodyCenter(ikHand.Effector.position, Enums.Dimension.XY);

        ikHandGlobalPosition.z = Helpers.FXLinear(distHandToBodyCenter, stretchedDist,
                                                  distHandToShoulder, zFar, zClose, true);
        ikHand.Effector.position = ikHandGlobalPosition;
    }

    /// <summary>
    /// Tilts the body effector around local z by how far the body has been dragged from its center
    /// toward the limit on the drag side. Left maps 0..(XMax − BodyCenterX) onto
    /// 0..MaxBodyRotation, and Right maps onto the negative range. With center 0, XMax 0.4,
    /// distance 0.2 and a maximum of 20, the tilt is 10 degrees.
    /// </summary>
    private void CheckBodyRotation()
    {
        IkBodyparts.CheckBodyDragDirection();

        float rotationEulerZ;

        switch (IkBodyparts.BodyDragDirection)
        {
            case Enums.Side.Left:
                rotationEulerZ = Helpers.FXLinear(IkBodyparts.BodyCenterDistance, 0, bodyConstraints.XMax - bodyConstraints.BodyCenterX,
                                                  0, bodyConstraints.MaxBodyRotation, true);
                break;
            case Enums.Side.Right:
                rotationEulerZ = Helpers.FXLinear(IkBodyparts.BodyCenterDistance, 0, -bodyConstraints.XMin + bodyConstraints.BodyCenterX,
                                                  0, -bodyConstraints.MaxBodyRotation, true);
                break;
            case Enums.Side.Center:
                rotationEulerZ = 0;
                break;
            default: 
                throw new ArgumentOutOfRangeException("Wrong argument of Side in CheckBodyRotation()");
        }

        Helpers.SetLocalEulerAngleAxis(ref IkBodyparts.Body.Effector, Enums.Axis.Z, rotationEulerZ);
    }

    /// <summary>
    /// Aims the effector from the limb's end bone toward its rotation helper, so the helper created
    /// in Awake sets the limb's facing.
    /// </summary>
    private static void CheckBodyPartRotation(IkBodyPart ikBodyPart)
    {
        var direction = ikBodyPart.RotationHelper.transform.position - ikBodyPart.EndBone.transform.position;

        Quaternion rotation = Quaternion.LookRotation(direction);

        ikBodyPart.Effector.rotation = rotation;
    }

    /// <summary>
    /// Merges the drag deltas of every limb that both affects the body and is being dragged, and
    /// moves the body effector by the result inside the limits. Slots of limbs that do not qualify
    /// stay zero because the array is cleared on each call. A zero result, which includes any mode
    /// not listed, leaves the body alone.
    /// </summary>
    private void CheckBodyAffection()
    {
        ResetVector3Array(ref deltaPostions);

        var newWantedBodyEffPos = Vector3.zero;

        if (IkBodyparts.ArmLeft.IsAffectingBody && IkBodyparts.ArmLeft.IsDragged)
            deltaPostions[0] = IkBodyparts.ArmLeft.GetDeltaPosition();

        if (IkBodyparts.ArmRight.IsAffectingBody && IkBodyparts.ArmRight.IsDragged)
            deltaPostions[1] = IkBodyparts.ArmRight.GetDeltaPosition();

        if (IkBodyparts.LegLeft.IsAffectingBody && IkBodyparts.LegLeft.IsDragged)
            deltaPostions[2] = IkBodyparts.LegLeft.GetDeltaPosition();

        if (IkBodyparts.LegRight.IsAffectingBody && IkBodyparts.LegRight.IsDragged)
            deltaPostions[3] = IkBodyparts.LegRight.GetDeltaPosition();

        switch (DeltaPosMode)
        {
            case Enums.DeltaPositionMode.Mean:
                newWantedBodyEffPos = CalcNewEffPos(deltaPostions, Enums.DeltaPositionMode.Mean);
                break;
            case Enums.DeltaPositionMode.MinMax:
                newWantedBodyEffPos = CalcNewEffPos(deltaPostions, Enums.DeltaPositionMode.MinMax);
                break;
            case Enums.DeltaPositionMode.Add:
                newWantedBodyEffPos = deltaPostions[0] + deltaPostions[1] + deltaPostions[2] + deltaPostions[3];
                break;
        }

        if (newWantedBodyEffPos == Vector3.zero)
            return;

        // Unity's Vector3 inequality uses an approximate comparison, so tiny float drift from the
        // rest pose does not mark the body as moved.
        if (IkBodyparts.Body.Effector.transform.position != IkBodyparts.Body.PreInteractionPosition)
        {
            IkBodyparts.BodyEffectorWasMoved = true;
        }

        IkBodyparts.Body.Effector.position = CheckBodyConstraints(newWantedBodyEffPos);
    }

    /// <summary>
    /// Adds the delta, clamps x and y to the drag limits from SetBodyConstraints, and keeps the
    /// current z, so body movement never changes depth.
    /// </summary>
    private Vector3 CheckBodyConstraints(Vector3 newBodyPartPositionDelta)
    {
        var tmpNewPos = IkBodyparts.Body.Effector.position + newBodyPartPositionDelta;

        tmpNewPos.x = Mathf.Clamp(tmpNewPos.x, bodyConstraints.XMin, bodyConstraints.XMax);
        tmpNewPos.y = Mathf.Clamp(tmpNewPos.y, bodyConstraints.YMin, bodyConstraints.YMax);
        tmpNewPos.z = IkBodyparts.Body.Effector.position.z;

        return tmpNewPos;
    }

    private static void ResetVector3Array(ref Vector3[] array)
    {
        for (var i = 0; i < array.Length; i++)
        {
            array[i] = Vector3.zero;
        }
    }

    /// <summary>
    /// Mean divides by the array length (4), including empty slots, so a single delta of (0.2, 0,
    /// 0) becomes (0.05, 0, 0). MinMax adds the smallest and largest value per axis. Deltas of x
    /// 0.2 and -0.1 give 0.1, while a single delta of 0.2 passes through unchanged because the
    /// empty slots add 0 as the minimum. The sums index slots 0 to 3, so the array needs at least
    /// four entries.
    /// </summary>
    private static Vector3 CalcNewEffPos(Vector3[] deltaPostions, Enums.DeltaPositionMode deltaPositionMode)
    {
        var deltaPosX = ExtractAxisFromVector3Array(deltaPostions, Enums.Axis.X);
        var deltaPosY = ExtractAxisFromVector3Array(deltaPostions, Enums.Axis.Y);
        var deltaPosZ = ExtractAxisFromVector3Array(deltaPostions, Enums.Axis.Z);

        var result = Vector3.zero;

        switch (deltaPositionMode)
        {
            case Enums.DeltaPositionMode.Mean:
                result.x = (deltaPosX[0] + deltaPosX[1] + deltaPosX[2] + deltaPosX[3]) / deltaPosX.Length;
                result.y = (deltaPosY[0] + deltaPosY[1] + deltaPosY[2] + deltaPosY[3]) / deltaPosY.Length;
                result.z = (deltaPosZ[0] + deltaPosZ[1] + deltaPosZ[2] + deltaPosZ[3]) / deltaPosZ.Length;
                break;
            case Enums.DeltaPositionMode.MinMax:
                var xMin = Mathf.Min(deltaPosX[0], deltaPosX[1], deltaPosX[2], deltaPosX[3]);
                var xMax = Mathf.Max(deltaPosX[0], deltaPosX[1], deltaPosX[2], deltaPosX[3]);
                result.x = xMin + xMax;

                var yMin = Mathf.Min(deltaPosY[0], deltaPosY[1], deltaPosY[2], deltaPosY[3]);
                var yMax = Mathf.Max(deltaPosY[0], deltaPosY[1], deltaPosY[2], deltaPosY[3]);
                result.y = yMin + yMax;

                var zMin = Mathf.Min(deltaPosZ[0], deltaPosZ[1], deltaPosZ[2], deltaPosZ[3]);
                var zMax = Mathf.Max(deltaPosZ[0], deltaPosZ[1], deltaPosZ[2], deltaPosZ[3]);
                result.z = zMin + zMax;
                break;
            default:
                throw new ArgumentOutOfRangeException("deltaPositionMode");
        }
        return result;
    }

    /// <summary>
    /// Returns one component of each vector in its original order, for example [x0, x1, x2, x3] for
    /// Axis.X.
    /// </summary>
    private static float[] ExtractAxisFromVector3Array(Vector3[] posVec, Enums.Axis axis)
    {
        var resarray = new float[posVec.Length];

        for (var i = 0; i < posVec.Length; i++)
        {
            if (axis == Enums.Axis.X) resarray[i] = posVec[i].x;
            if (axis == Enums.Axis.Y) resarray[i] = posVec[i].y;
            if (axis == Enums.Axis.Z) resarray[i] = posVec[i].z;
        }
        return resarray;
    }

    //---------------------------------------------------
    //------------------ Meta-Methods -------------------
    //---------------------------------------------------

    public IkBodyPart GetEffectorsIkBodyPart(Transform effector)
    {
        // Compares effector references; returns null and prints a message when no part uses the
        // given transform.
        foreach (IkBodyPart ikBodyPart in IkBodyparts)
        {
            if (ikBodyPart.Effector == effector)
                return ikBodyPart;
        }

        print("Found no BodyPart, that has the Effector " + effector.name);
        return null;
    }

    /// <summary>
    /// Places the effector under a screen point at the effector's straight-line distance from the
    /// main camera, changing only x and y. A locked left part may not move toward lower x or y, and
    /// a locked right part may not move toward higher x or y.
    /// </summary>
    [Obsolete("Use MoveEffectorRelative instead!")]
    public static void MoveEffectorToScreenPos(IkBodyPart ikBodyPart, Vector2 screenPos)
    {
        var newWantedPos = ikBodyPart.Effector.position;

        var distCamToEffector = Helpers.VectorDistance(Camera.main.transform.position, ikBodyPart.Effector.transform.position);
        Vector3 screenPosWorldPoint = Camera.main.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, distCamToEffector));
        newWantedPos.x = screenPosWorldPoint.x;
        newWantedPos.y = screenPosWorldPoint.y;

        if (ikBodyPart.LockPositionX)
        {
            if ((ikBodyPart.BodySide == Enums.Side.Left && newWantedPos.x < ikBodyPart.Effector.position.x) ||
                (ikBodyPart.BodySide == Enums.Side.Right && newWantedPos.x > ikBodyPart.Effector.position.x))
                newWantedPos.x = ikBodyPart.Effector.position.x;
        }

        if (ikBodyPart.LockPositionY)
        {
            if ((ikBodyPart.BodySide == Enums.Side.Left && newWantedPos.y < ikBodyPart.Effector.position.y) ||
                (ikBodyPart.BodySide == Enums.Side.Right && newWantedPos.y > ikBodyPart.Effector.position.y))
                newWantedPos.y = ikBodyPart.Effector.position.y;
        }

        ikBodyPart.Effector.position = newWantedPos;
    }

    /// <summary>
    /// Locks drop the whole locked component of the delta, not just movement in one direction. For
    /// the body, when the mode limits the drag area, x is clamped to both limits and y only from
    /// below, so the body can be lifted without an upper bound.
    /// </summary>
    public void MoveEffectorRelative(IkBodyPart ikBodyPart, Vector3 moveDelta)
    {
        if (ikBodyPart.LockPositionX)
            moveDelta.x = 0;
        if (ikBodyPart.LockPositionY)
            moveDelta.y = 0;

        var newPos = ikBodyPart.Effector.position + moveDelta;

        if (ikBodyPart.bodyType == Enums.BodyType.Body && IkModesSettings.GetCurrentIkMode().check.LimitBodyDragArea)
        {
            newPos.x = Mathf.Clamp(newPos.x, bodyConstraints.XMin, bodyConstraints.XMax);
            newPos.y = Mathf.Clamp(newPos.y, bodyConstraints.YMin, Mathf.Infinity);

            ikBodyPart.Effector.position = newPos;
        }
        else
            ikBodyPart.Effector.position = newPos;
    }

    /// <summary>
    /// Moves an effector from where it was released back toward its rest pose over a fixed time. At
    /// start 5, end 6 and Time.time 5.25, t is 0.25. Vector3.Slerp treats positions as vectors from
    /// the world origin, so in Slerp mode the path curves around the origin and does not run in a
    /// straight line.
    /// </summary>
    public void TransformEffectorBack(IkBodyPart ikBodyPart)
    {
        var startTime = ikBodyPart.TransformEffectorBackStartTime;
        var endTime = ikBodyPart.TransformEffectorBackEndTime;

        var t = Helpers.FXLinear(Time.time, startTime, endTime, 0, 1);

        // Once the time is up, the ease ends at its target and interaction is allowed again. For
        // the body this also clears the moved flag and notifies the animation controller.
        if (Time.time > endTime)
        {
            // Only the position is snapped to the rest pose; the rotation keeps the value from the
            // last interpolated frame.
            ikBodyPart.Effector.position = ikBodyPart.PreInteractionPosition;
            ikBodyPart.DoTransformEffectorBack = false;

            if (ikBodyPart.BodyType == Enums.BodyType.Body)
            {
                IkBodyparts.BodyEffectorWasMoved = false;
				AnimationController.Instance.BodyReTransformationOver();
            }

            // Interaction is allowed again as soon as any single part finishes easing back.
            IkBodyparts.AllowIkInteraction = true;

            return;
        }

        var currentPos2 = ikBodyPart.TransformBackStartPosition;
        var targetPos2 = ikBodyPart.PreInteractionPosition;

        switch (IkBodyparts.ReTransformMode)
        {
            case Enums.TransformMode.Lerp:
                ikBodyPart.Effector.transform.position = Vector3.Lerp(currentPos2, targetPos2, t);
                break;
            case Enums.TransformMode.Slerp:
                ikBodyPart.Effector.transform.position = Vector3.Slerp(currentPos2, targetPos2, t);
                break;

            default:
              throw new ArgumentOutOfRangeException();
        }

        var currentRot = ikBodyPart.TransformBackStartRotation;
        var targetRot = ikBodyPart.PreInteractionRotation;

        switch (IkBodyparts.ReTransformMode)
        {
            case Enums.TransformMode.Lerp:
                ikBodyPart.Effector.rotation = Quaternion.Lerp(currentRot, targetRot, t);
                break;
            case Enums.TransformMode.Slerp:
                ikBodyPart.Effector.rotation = Quaternion.Slerp(currentRot, targetRot, t);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Eases back every part whose DoTransformEffectorBack flag is set; TransformEffectorBack
    /// clears the flag when that part finishes.
    /// </summary>
    public void MoveEffectorsBack()
    {
        foreach (var ikbody in IkBodyparts)
        {
            if(ikbody.DoTransformEffectorBack)
                TransformEffectorBack(ikbody);
        }
    }

    /// <summary>
    /// Lets other code avoid starting work that a running weight blend would override.
    /// </summary>
    public bool IsBlendingIk()
    {
        return blendIk;
    }

    /// <summary>
    /// A request for Animation while in LookAt mode is ignored unless force is set. A request for
    /// the mode that is already current does nothing, so weights and bindings are applied again
    /// only on a real change.
    /// </summary>
    public void SetIkModeTo(Enums.IkModes newIkMode, bool force = false)
    {
        if (!force && newIkMode == Enums.IkModes.Animation && IkModesSettings.GetCurrentIkMode().name == Enums.IkModes.LookAt)
        {
            if (IkModesSettings.IkModeDebug)
                DebugController.Log("SetIkModeTo(" + newIkMode + " ) called, but LookAt equals Animation mode, so leave it that way!");
            return;

        }

        if (newIkMode == IkModesSettings.GetCurrentIkMode().name)
            return;

        if (IkModesSettings.IkModeDebug)
            DebugController.Log("SetIkMode form " + IkModesSettings.GetCurrentIkMode().name + " to " + newIkMode);
        
        if (DisplayIkDebugGui)
            GuiIkMode.text = "IkMode: " + newIkMode;

        IkModesSettings.SetCurrentIkMode(newIkMode);

        UpdateIkSettings();
    }

    /// <summary>
    /// Applies the current mode: the input timeout, each part's weights and allow flag, and hand
    /// and foot binding. It then counts the parts that allow IK. With none, IK is turned off and
    /// the rest poses are reset. With any, and IK off, ToggleBlendIk starts a blend in that zeroes
    /// the weights just set and raises them toward this mode's values over time.
    /// </summary>
    private void UpdateIkSettings()
    {
        var newIkMode = IkModesSettings.GetCurrentIkMode();

        FrogInputHandler.Instance.enableIkTimeOut = newIkMode.IkTimeOut;

        #region change IkWeights and StayWithin
		IkBodyparts.Head.SetIkWeight(Enums.IkSetWeights.Position, newIkMode.Head.PositionWeight);
		IkBodyparts.Head.SetIkWeight(Enums.IkSetWeights.Rotation, newIkMode.Head.RotationWeight);
        IkBodyparts.Head.IkActive = newIkMode.Head.AllowIk;

		IkBodyparts.ArmLeft.SetIkWeight(Enums.IkSetWeights.Position, newIkMode.ArmLeft.PositionWeight);
		IkBodyparts.ArmLeft.SetIkWeight(Enums.IkSetWeights.Rotation, newIkMode.ArmLeft.RotationWeight);
        IkBodyparts.ArmLeft.IkActive = newIkMode.ArmLeft.AllowIk;

		IkBodyparts.ArmRight.SetIkWeight(Enums.IkSetWeights.Position, newIkMode.ArmRight.PositionWeight);
		IkBodyparts.ArmRight.SetIkWeight(Enums.IkSetWeights.Rotation, newIkMode.ArmRight.RotationWeight);
        IkBodyparts.ArmRight.IkActive = newIkMode.ArmRight.AllowIk;

		IkBodyparts.Body.SetIkWeight(Enums.IkSetWeights.Position, newIkMode.Body.PositionWeight);
		IkBodyparts.Body.SetIkWeight(Enums.IkSetWeights.Rotation, newIkMode.Body.RotationWeight);
        IkBodyparts.Body.IkActive = newIkMode.Body.AllowIk;

		IkBodyparts.LegLeft.SetIkWeight(Enums.IkSetWeights.Position, newIkMode.LegLeft.PositionWeight);
		IkBodyparts.LegLeft.SetIkWeight(Enums.IkSetWeights.Rotation, newIkMode.LegLeft.RotationWeight);
        IkBodyparts.LegLeft.IkActive = newIkMode.LegLeft.AllowIk;

		IkBodyparts.LegRight.SetIkWeight(Enums.IkSetWeights.Position, newIkMode.LegRight.PositionWeight);
		IkBodyparts.LegRight.SetIkWeight(Enums.IkSetWeights.Rotation, newIkMode.LegRight.RotationWeight);
        IkBodyparts.LegRight.IkActive = newIkMode.LegRight.AllowIk;
        #endregion

        #region bind hands/feet
        if(newIkMode.BindHandsToBody)
            IkBodyparts.BindHandsToBody();
        else
            IkBodyparts.UnbindHands();

        if(newIkMode.BindFeetsToBody)
            IkBodyparts.BindFeetsToBody();
        else
            IkBodyparts.UnbindFeets();
        #endregion

        var ikCounter = 0;
        foreach (var ikBodyPart in IkBodyparts)
        {
            if (ikBodyPart.IkActive)
                ikCounter++;
        }

        if (ikCounter == 0)
        {
            if (IkBodyparts.IkActive)
            {
                IkBodyparts.IkActive = false;
            }
            IkBodyparts.ResetPreInteractionTransforms();
        }
        else
        {
            if (!IkBodyparts.IkActive)
                ToggleBlendIk();
        }
    }

    #region Methods called by animation controller
    /// <summary>
    /// Passes the flag straight to the input handler's SetInputActive.
    /// </summary>
    internal void SetFrogInputActive(bool val)
    {
        FrogInputHandler.Instance.SetInputActive(val);
    }

	// translate all preInteraction transforms and the frog gameObject itself
	internal void TranslatePreInteractionTransformsWhileDrag(Vector3 translationVector)
	{
		// All six rest positions move by the same vector as the frog, so easing back after a drag
		// returns the parts to poses next to the frog's new position.
		IkBodyparts.Head.PreInteractionPosition += translationVector;
		IkBodyparts.ArmLeft.PreInteractionPosition += translationVector;
		IkBodyparts.ArmRight.PreInteractionPosition += translationVector;
		IkBodyparts.Body.PreInteractionPosition += translationVector;
		IkBodyparts.LegLeft.PreInteractionPosition += translationVector;
		IkBodyparts.LegRight.PreInteractionPosition += translationVector;

        gameObject.transform.Translate(translationVector);
	}
    #endregion

}
