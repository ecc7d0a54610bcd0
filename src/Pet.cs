/*
 * Moves a sponge under the mouse or first touch and lets it wash the frog's body. Each frame
 * Update reads input, which starts, moves or ends a drag. While dragging it casts a forward ray
 * from the sponge collider and places the sponge just in front of the hit point. It turns the
 * sponge mesh toward the surface normal, scales bubble emission by how far the sponge moved, and
 * pushes or rotates the IK effector of the touched body part. A timed direction check turns finger
 * motion into CurrentMoveDirection, which sets the force direction. On release the sponge glides
 * back to its spawn point and a wash-animation stop timer starts.
 */
using UnityEngine;

public class Pet : MonoBehaviour
{
    /// <summary>
    /// Start sets this to Touch; CheckSpongeInput runs only the branch matching this value.
    /// </summary>
    private Enums.InputMode iMode;

    public CleaningReaction CleanMode = CleaningReaction.ApplyForceToMovedirection;

    public GUIText GuiMoveDelta;

    public GUIText GuiMoveDeltaMax;

    public bool AutoDestroyAfterDrag = false;

    public bool DragOnAwakeOn = false;

    /// <summary>
    /// Distance in x and y between the sponge positions of this frame and the previous one, updated
    /// only while dragging. It drives the bubble emission rate, the effector forces and the hip
    /// rotation.
    /// </summary>
    private float moveDelta = 0;

    /// <summary>
    /// Largest moveDelta seen so far; Mathf.Max means it can only grow.
    /// </summary>
    private float moveDeltaMax = 0;

    /// <summary>
    /// Upper end of the moveDelta range that SetParticleEmission maps onto
    /// minEmissionRate..maxEmissionRate.
    /// </summary>
    public float maxDeltaMovement = 0.05f;

    public float minEmissionRate = 0;

    public float maxEmissionRate = 50;

    public Enums.Direction CurrentMoveDirection;

    public Enums.Direction LastMoveDirection = Enums.Direction.Center;

    /// <summary>
    /// Collects Time.deltaTime until it reaches moveDirectionDetectionIntervall;
    /// DetectMoveDirection then runs and the timer returns to zero.
    /// </summary>
    private float moveDirectionDetectionTimer = 0;

    public float moveDirectionDetectionIntervall = 0.05f;

    private LineRenderer lineRenderer = null;

    /// <summary>
    /// Count of points in the move-direction trail; each direction check while the arrow is shown
    /// adds one, and hiding resets it to zero.
    /// </summary>
    private int lineRendererVertex = 0;

    /// <summary>
    /// Sponge position at the end of the last DetectMoveDirection pass. The next pass is skipped
    /// unless the sponge has moved at least 0.01 away from it.
    /// </summary>
    private Vector3 lastLineRendererVertexPos = new Vector3(10, 10, 10);

    private ParticleSystem bubbleSystem;

    /// <summary>
    /// Enum for better tracking of the cycling stone effect.
    /// </summary>
    public enum DecState
    {
        None,
        Inc,
        Dec
    }

    /// <summary>
    /// Whether the last offset step grew (Inc) or shrank (Dec) curDistanceOffset. Together with
    /// lastFrameDecState it detects back-and-forth flipping.
    /// </summary>
    private DecState curFrameDecState = DecState.None;

    private DecState lastFrameDecState = DecState.None;

    /// <summary>
    /// Holds only x and y, because assigning transform.position to a Vector2 drops z. Movement
    /// along z therefore never counts as movement here.
    /// </summary>
    private Vector2 currentFramePosition;

    private Vector2 lastFramePosition;

    /// <summary>
    /// Once set, curDistanceOffset stops changing until the sponge moves in x or y again.
    /// </summary>
    private bool cycleDetected = false;

    /// <summary>
    /// Touchpoint.
    /// </summary>
    private Vector2 touchPoint = Vector2.zero;

    /// <summary>
    /// Touchpoint on position checked.
    /// </summary>
    private Vector2 lastPosCheckTouchPoint = Vector2.zero;

    /// <summary>
    /// True if the sponge collider should be checked in the current frame.
    /// </summary>
    private bool RayCastingActive = true;

    #region Debug
    public bool DisplayHitGizmos = false;

    public bool DisplayMoveDeltaDebug = false;

    public GameObject hitGizmoPre;

    public GameObject gizmoOrangePre;

    public GameObject gizmoGreenPre;

    public GameObject gizmoCyanPre;
    #endregion

    /// <summary>
    /// Kept across frames. When RayCastingActive is false, Update reuses the last results instead
    /// of casting again.
    /// </summary>
    private RayCastReturn forwardHit, upHit;

    private Collider spongeCollider;

    private GameObject spongeMesh;

    /// <summary>
    /// Surface normal of the last forward hit; RotateToSurface eases the mesh toward it.
    /// </summary>
    private Vector3 targetNormal;

    #region Visual Debug

    private GameObject forwardHitGizmo;

    private GameObject upHitGizmo;

    private bool createdBoundGizmos = false;

    /// <summary>
    /// World position of the sponge when Start ran; ReplaceSponge moves the sponge back here.
    /// </summary>
    private Vector3 spongeSpawnPoint;


    #endregion

    public bool modifyZPosition = true;

    public bool rotateToSurface = true;

    public float distanceChangePerFrame = 0.01f;

    public float minDistanceOffset = 0.1f;

    public float maxDistanceOffset = 1f;
    /// <summary>
    /// Gap kept between the front of the sponge collider and the frog surface. The start value 0.05
    /// lies below minDistanceOffset, so the first step clamps it: for example, Inc gives 0.06,
    /// which clamps to 0.1.
    /// </summary>
    private float curDistanceOffset = 0.05f;

    /// <summary>
    /// Given here as an offset from the frog; Start turns it into an absolute z. With the frog at z
    /// = 0 the result is -0.75, the depth BounceBack returns to.
    /// </summary>
    private float maxZValue = -0.75f;

    /// <summary>
    /// Length of the forward ray only; the up ray uses minDistanceOffset as its length.
    /// </summary>
    private float rayLenght = 2f;

    public float hitGizmoLocalScale = 0.3f;

    public float spongeRotationSpeed = 4f;

    public float spongeBounceBackSpeed = 5f;

    /// <summary>
    /// Timeout to return the current animation to Idle
    /// </summary>
    public float WashAnimationTimeout = 2;

    /// <summary>
    /// While cleaning was active, this is the maximum hip rotation that can be applied at this point.
    /// Warning: Has to be greater than the values at the BodyIK rotator prefab!
    /// </summary>
    public float MaxHipRotationWhileCleaning = 40f;

    public bool DebugBounceParameters = true;

    #region Const Value Member

    /// <summary>
    /// moveDelta at which the effector forces and the hip rotation reach their upper values.
    /// </summary>
    private float maxMoveDelta = 0.25f;

    // In Units per second
    private float effectorDragHead = 2f;

    private float minEffectorForceHead = 1f;

    private float maxEffectorForceHead = 100f;

    private float effectorDragBody = 7.5f;

    private float minEffectorForceBody = 20f;

    private float maxEffectorForceBody = 31f;
    #endregion

    /// <summary>
    /// Update looks this up by object name on every frame while it is still unset.
    /// </summary>
    private IKEffectorRigidbodyBounce ikEffBounceHead;

    private IKEffectorRigidbodyBounce ikEffBounceBody;

    /// <summary>
    /// Last computed push strength for the head effector; forceBody below plays the same role for
    /// the body.
    /// </summary>
    private float forceHead;

    private float forceBody;

    // Debugging information
    private bool showDebugDetails = false;

    #region Show Move Direction
    public GUITexture GuiArrow;

    public Texture2D[] arrows;

    /// <summary>
    /// Parent of all spawned direction arrows, so they can be hidden and destroyed together.
    /// </summary>
    private GameObject arrowBatch;

    public GameObject arrowPrefab;

    public bool showDirectionArrow = true;
    #endregion

    /// <summary>
    /// True from a tap on a collider tagged "Sponge" until release. If DragOnAwakeOn is set, each
    /// direction check also sets it.
    /// </summary>
    private bool dragSponge = false;

    /// <summary>
    /// False while the sponge has been moved away and has not yet finished gliding back to
    /// spawnPoint.
    /// </summary>
    private bool spongeAtSpawn = true;

    /// <summary>
    /// Time.time at release. With spongeReTransformTime it bounds the glide window in
    /// ReplaceSponge.
    /// </summary>
    private float spongeReTransformStartTime = 0;

    public float spongeReTransformTime = 0.25f;

    private Vector3 spongeReTransformStartPos;

    public bool ApplyForceToMovedirection = false;

    public bool RotationDependingOnTouchPosition = false;

    // Use this for initialization
    void Start()
    {
        // Touch is the only input mode set here.
        iMode = Enums.InputMode.Touch;

        // Takes the first ParticleSystem among the children, so at least one must exist.
        bubbleSystem = gameObject.GetComponentsInChildren<ParticleSystem>()[0];

        // Turns the relative offset into an absolute depth based on the frog's current z.
        maxZValue = FrogIk.Instance.gameObject.transform.position.z + maxZValue;

        // Get the perfect sponge collider.
        spongeCollider = GetComponentInChildren<Collider>();

        spongeMesh = GameObject.Find("Sponge-Mesh");

        // Create and parent the hit markers.
        forwardHitGizmo = MakeHitGizmo("hitGizmo Forward", Color.blue);

        upHitGizmo = MakeHitGizmo("hitGizmo Up", Color.green);

        // Recorded before any drag can move the sponge.
        spongeSpawnPoint = transform.position;

        // Set line for showing the move direction
        lineRenderer = GetComponent<LineRenderer>();

        // Static empty container for the arrows that DetectMoveDirection spawns.
        arrowBatch = new GameObject("Arrow Batch");
        arrowBatch.isStatic = true;
    }

    /// <summary>
    /// Creates a hit gizmo. A colored indicator for the hit on the frog object.
    /// </summary>
    /// <param name="name">The gizmos name.</param>
    /// <param name="matColor">The color.</param>
    /// <returns>The hit gizmo GameObject</returns>
    private GameObject MakeHitGizmo(string name, Color matColor)
    {
        // The gizmo starts hidden at the origin, scaled by hitGizmoLocalScale. Update shows and
        // moves it only when DisplayHitGizmos is set.
        GameObject hitGizmo = (GameObject)Instantiate(hitGizmoPre, Vector3.zero, Quaternion.identity);
        hitGizmo.name = name;
        hitGizmo.renderer.material.color = matColor;
        hitGizmo.renderer.enabled = false;

        hitGizmo.transform.localScale = Vector3.one * hitGizmoLocalScale;

        return hitGizmo;
    }

    /// <summary>
    /// Shows or hides the particle system and calc the emission floating based on the min and max emission rate from the inspector.
    /// </summary>
    /// <param name="doEmit">If True, the Particle System emits.</param>
    private void SetParticleEmission(bool doEmit)
    {
        // Emission is switched on or off first; the rate is computed only when emitting.
        bubbleSystem.enableEmission = doEmit;

        if (!doEmit) return;

        // Helpers.FXLinear gets moveDelta with the input range 0..maxDeltaMovement and the output
        // range minEmissionRate..maxEmissionRate.
        bubbleSystem.emissionRate = Helpers.FXLinear(moveDelta, 0, maxDeltaMovement, minEmissionRate, maxEmissionRate, true);
    }

    /// <summary>
    /// Create gizmos for the bounds of the given collider.
    /// </summary>
    /// <param name="col">The collider.</param>
    private void CreateBoundGizmos(Collider col)
    {
        // Places markers at the max, min and center corners of the collider's world bounding box.
        // Each marker is parented to the collider's parent so it follows that object, which means
        // the collider must have a parent.
        Vector3 posMax = col.bounds.max;
        GameObject cubeBoundaryGreen = (GameObject)Instantiate(gizmoGreenPre, posMax, Quaternion.identity);
        cubeBoundaryGreen.name = col.transform.parent.name + ".bounds.max";
        cubeBoundaryGreen.transform.parent = col.transform.parent;

        Vector3 posMin = col.bounds.min;
        GameObject cubeBoundaryOrange = (GameObject)Instantiate(gizmoOrangePre, posMin, Quaternion.identity);
        cubeBoundaryOrange.name = col.transform.parent.name + ".bounds.min";
        cubeBoundaryOrange.transform.parent = col.transform.parent;

        Vector3 posCenter = col.bounds.center;
        GameObject cubeBoundaryCyan = (GameObject)Instantiate(gizmoCyanPre, posCenter, Quaternion.identity);
        cubeBoundaryCyan.name = col.transform.parent.name + ".bounds.center";
        cubeBoundaryCyan.transform.parent = col.transform.parent;
    }

    /// <summary>
    /// Moves the mesh back into his positive zMax.
    /// </summary>
    private void BounceBack()
    {
        // Keeps x and y and eases z toward maxZValue. Each frame covers the fraction deltaTime *
        // spongeBounceBackSpeed of the remaining gap; at 60 fps that is about 0.083, or roughly 8%
        // per frame.
        transform.position = Vector3.Lerp(transform.position, new Vector3(transform.position.x, transform.position.y, this.maxZValue), Time.deltaTime * this.spongeBounceBackSpeed);
    }

    private void CalcMoveDelta()
    {
        // Both positions are Vector2, so this is the x and y distance only.
        this.moveDelta = Vector2.Distance(this.lastFramePosition, this.currentFramePosition);
        this.moveDeltaMax = Mathf.Max(moveDeltaMax, this.moveDelta);
    }

    /// <summary>
    /// Return the MoveDirection.
    /// </summary>
    private void DetectMoveDirection()
    {
        // Runs only while dragging and after the sponge has moved at least 0.01 since the last
        // pass.
        if (!this.dragSponge) return;

        if (Helpers.VectorDistance(this.transform.position, this.lastLineRendererVertexPos) < 0.01f) return;
        // A zero touch point is treated as no input.
        if (this.touchPoint != Vector2.zero)
        {
            bool doShowDirArrow = false;

            if (this.lastPosCheckTouchPoint == Vector2.zero)
            {
                this.lastPosCheckTouchPoint = this.touchPoint;
            }
            else
            {
                Enums.Direction newDirection;

                // The delta is old minus new, and the larger absolute axis wins. Ties go to the
                // horizontal axis. Example: reference (100,200) and touch (130,190) give deltaX
                // -30 and deltaY 10, so x wins and 130 > 100 gives Right.
                float deltaX = lastPosCheckTouchPoint.x - touchPoint.x;
                float deltaY = lastPosCheckTouchPoint.y - touchPoint.y;

                if (Mathf.Abs(deltaX) >= Mathf.Abs(deltaY))
                {
                    newDirection = (touchPoint.x > lastPosCheckTouchPoint.x) ? Enums.Direction.Right : Enums.Direction.Left;
                }
                else
                {
                    newDirection = (touchPoint.y > lastPosCheckTouchPoint.y) ? Enums.Direction.Up : Enums.Direction.Down;
                }

                // Set Last Move direction
                if (newDirection != this.CurrentMoveDirection)
                {
                    LastMoveDirection = CurrentMoveDirection;
                    this.CurrentMoveDirection = newDirection;

                    doShowDirArrow = true;
                }

                // The reference moves on after every comparison, so each pass measures only the
                // motion since the last pass.
                this.lastPosCheckTouchPoint = this.touchPoint;
            }

            if (doShowDirArrow && this.showDirectionArrow)
            {
                // The arrow is created at the sponge with the prefab's rotation and then parented
                // under arrowBatch. The batch is reactivated if an earlier hide turned it off.
                GameObject go = (GameObject)GameObject.Instantiate(arrowPrefab, this.transform.position, arrowPrefab.transform.rotation);
                go.isStatic = true;
                if (!arrowBatch.activeSelf)
                {
                    arrowBatch.SetActive(true);
                }
                go.transform.parent = arrowBatch.transform;

                float arrowRotation = 0;

                // Turns the arrow about its local y axis: Up 0, Right 90, Down 180, Left 270. The
                // GUI texture uses arrows entries 1 to 4, so the array needs at least five
                // elements. Center and other values leave the arrow unrotated.
                switch (CurrentMoveDirection)
                {
                    case Enums.Direction.Up:
                        arrowRotation = 0;
                        if (GuiArrow)
                            GuiArrow.texture = arrows[1];
                        break;
                    case Enums.Direction.Right:
                        arrowRotation = 90;
                        if (GuiArrow)
                            GuiArrow.texture = arrows[2];
                        break;
                    case Enums.Direction.Down:
                        arrowRotation = 180;
                        if (GuiArrow)
                            GuiArrow.texture = arrows[3];
                        break;
                    case Enums.Direction.Left:
                        arrowRotation = 270;
                        if (GuiArrow)
                            GuiArrow.texture = arrows[4];
                        break;
                    default:
                        break;
                }

                go.transform.Rotate(0, arrowRotation, 0, Space.Self);
                // Lifts the arrow 0.1 along its own y axis after the turn.
                go.transform.Translate(0, 0.1f, 0);
            }

            // The trail and its cleanup run only when GuiArrow is assigned. A point is added at
            // the sponge position on every pass, not only when the direction changes.
            if (this.GuiArrow != null)
            {
                if (this.showDirectionArrow)
                {
                    // Activate
                    this.GuiArrow.enabled = true;
                    this.lineRenderer.enabled = true;

                    // Add new vertex to the line.
                    lineRendererVertex++;
                    lineRenderer.SetVertexCount(lineRendererVertex);
                    lineRenderer.SetPosition(lineRendererVertex - 1, transform.position);
                }
                else
                {
                    // Deactivate
                    this.GuiArrow.enabled = false;
                    this.lineRenderer.enabled = false;

                    // Hiding empties the trail and destroys every spawned arrow, then turns the
                    // batch off so this cleanup runs only once.
                    lineRendererVertex = 0;
                    lineRenderer.SetVertexCount(lineRendererVertex);

                    if (arrowBatch.activeSelf)
                    {
                        foreach (Transform child in arrowBatch.transform)
                        {
                            GameObject.Destroy(child.gameObject);
                        }
                        arrowBatch.SetActive(false);
                    }
                }
            }
        }
        // Updated even when no touch point was available, so the 0.01 movement gate always
        // compares against the latest pass.
        this.lastLineRendererVertexPos = this.transform.position;
    }

    /// <summary>
    /// Update
    /// </summary>
    void Update()
    {
        this.moveDirectionDetectionTimer += Time.deltaTime;

        if (!this.ikEffBounceHead) this.ikEffBounceHead = GameObject.Find("Head_Effector").GetComponent<IKEffectorRigidbodyBounce>();
        if (!this.ikEffBounceBody) this.ikEffBounceBody = GameObject.Find("Body_Effector").GetComponent<IKEffectorRigidbodyBounce>();

        // Direction detection runs at a fixed interval instead of every frame, so small movements
        // between checks add up into one comparison.
        if (this.moveDirectionDetectionTimer >= moveDirectionDetectionIntervall)
        {
            this.DetectMoveDirection();
            this.moveDirectionDetectionTimer = 0;

            // With DragOnAwakeOn, dragging is turned back on at each check, even after a release.
            if (DragOnAwakeOn)
                dragSponge = true;
        }

        // Runs on the first Update only. It marks the bounds of the collider on the frog body's
        // end bone.
        if (!createdBoundGizmos)
        {
            this.CreateBoundGizmos(FrogIk.Instance.IkBodyparts.Body.EndBone.GetComponent<Collider>());
            createdBoundGizmos = true;
        }

        // While not dragging, the sponge keeps gliding toward spawnPoint.
        if (!this.dragSponge)
            this.ReplaceSponge();

        // Input runs before the positions are sampled, so currentFramePosition already includes
        // this frame's drag move.
        this.CheckSpongeInput();

        this.lastFramePosition = this.currentFramePosition;
        this.currentFramePosition = transform.position;

        #region Repositionierung nach Rotation berechnen

        if (this.dragSponge)
        {
            this.CalcMoveDelta();


        }
        #endregion

        #region Detect cyling (Stone move between full retracted and fully accessed)

        // Any x or y movement clears the cycle state, so flip detection only builds up while the
        // sponge stays still under the finger.
        if (this.currentFramePosition != this.lastFramePosition)
        {
            cycleDetected = false;
            this.curFrameDecState = DecState.None;
            this.lastFrameDecState = DecState.None;
        }

        // A cycle is a flip between Inc and Dec on consecutive frames. Example: the up ray hits
        // (Inc), then misses next frame (Dec); the following frame sees last Inc and current Dec
        // and freezes the offset, which stops the sponge from shaking at an edge.
        if (!cycleDetected &&
            lastFrameDecState != DecState.None &&
            curFrameDecState != DecState.None &&
            lastFrameDecState != curFrameDecState)
        {
            cycleDetected = true;
        }
        #endregion

        if (this.dragSponge)
        {
            // The forward ray looks for the frog in front of the sponge. The up ray checks whether
            // something lies above within minDistanceOffset.
            if (RayCastingActive)
            {
                forwardHit = RayCastToDirection(Enums.Direction.Forward, rayLenght, Color.blue);
                upHit = RayCastToDirection(Enums.Direction.Up, minDistanceOffset, Color.green);
            }
            // Only z of this copy may change; x and y come from the drag.
            Vector3 nPosition = transform.position;

            // Calculate the position and rotation of the sponge.
            if (forwardHit.HasHit)
            {
                // Disable while cleaning eyes.
                if (forwardHit.Hit.collider.gameObject.layer != LayerMask.NameToLayer("Frog"))
                    return;

                // Stop the washing timeout
                if (AnimationController.Instance.IsInvoking("StopWashAnimation"))
                {
                    AnimationController.Instance.CancelInvoke("StopWashAnimation");
                    
                }

                SetParticleEmission(true);

                // Get variance bodypart and effect it.
                IkBodyPart curHitBodyPart = FrogIk.Instance.IkBodyparts.GetIkBodyPartFromBodyTag(forwardHit.Hit.collider.tag);

                if (curHitBodyPart != null)
                    this.EffectBodyPartOfHit(curHitBodyPart);

                if (this.DisplayHitGizmos)
                {
                    forwardHitGizmo.renderer.enabled = true;
                    forwardHitGizmo.transform.position = forwardHit.Hit.point;
                }
                else
                {
                    forwardHitGizmo.renderer.enabled = false;
                }

                // Puts the sponge's front face curDistanceOffset before the hit. Example: hit z
                // 1.0, collider half-depth 0.2 and offset 0.1 give a center at z 0.7, with the
                // front face at 0.9.
                if (modifyZPosition)
                    nPosition.z = (forwardHit.Hit.point.z - spongeCollider.bounds.extents.z - this.curDistanceOffset);

                this.targetNormal = forwardHit.Hit.normal;
            }
            else
            {
                // With no forward hit the sponge drifts back toward maxZValue and the bubbles
                // stop. Returning here skips the offset step and the rotation.
                BounceBack();
                SetParticleEmission(false);
                this.forwardHitGizmo.renderer.enabled = false;
                return;
            }

            // Edge detection
            if (upHit.HasHit && !cycleDetected)
            {
                this.lastFrameDecState = this.curFrameDecState;
                this.curFrameDecState = DecState.Inc;
                this.IncCurDistOffset();

                if (this.DisplayHitGizmos)
                {
                    upHitGizmo.renderer.enabled = true;
                    upHitGizmo.transform.position = upHit.Hit.point;
                }
                else
                {
                    upHitGizmo.renderer.enabled = false;
                }
            }
            else if(!cycleDetected)
            {
                this.lastFrameDecState = this.curFrameDecState;
                this.curFrameDecState = DecState.Dec;
                this.DecCurDistOffset();
                this.upHitGizmo.renderer.enabled = false;
            }

            // The new z is applied only after every check has passed, and the rotation follows it.
            this.transform.position = nPosition;
            if (this.rotateToSurface)
                this.RotateToSurface(this.targetNormal);
        }
        else
        {
            SetParticleEmission(false);
        }
        // Update sets lastFramePosition again from currentFramePosition at the start of the next
        // frame.
        this.lastFramePosition = transform.position;
    }

    /// <summary>
    /// Apply forces or rotation to the hit framePosition.
    /// New Version: Rotation depending on touch position, nearly without rotation depending on moveDirection
    /// Old Version with Forces only:
    /// Apply forces depending on the framePositions on the x and y axes.
    /// The z position will be changed with global scaled fixed values per frame.
    /// The forces depending on the distance to the frog.
    /// Also, the forces will be not always applied.
    /// If the dragging direction changed of above a specific value, the effector does a spring jump.
    /// </summary>
    /// <param name="ikBodyPart">The hit Bodypart.</param>
    private void EffectBodyPartOfHit(IkBodyPart ikBodyPart)
    {
        // The IK timeout is held off during contact; EndSpongeDrag calls ResetIkTimeOut when the
        // drag ends.
        FrogInputHandler.Instance.enableIkTimeOut = false;

        IKEffectorRigidbodyBounce ikEffBounce;
        // The push direction follows the last detected finger direction, not the surface normal.
        Vector3 moveVec = Helpers.MoveDirectionToVector3(this.CurrentMoveDirection);

        // Activate IK.
        if (!FrogIk.Instance.IkBodyparts.IkActive)
        {
            FrogIk.Instance.ToggleBlendIk();
        }

        switch (ikBodyPart.BodyType)
        {
            case Enums.BodyType.Head:
                ikEffBounce = ikBodyPart.Effector.GetComponent<IKEffectorRigidbodyBounce>();
                // Head force comes from moveDelta over 0..maxMoveDelta mapped onto
                // minEffectorForceHead..maxEffectorForceHead, applied with effectorDragHead.
                this.forceHead = Helpers.FXLinear(this.moveDelta, 0f, maxMoveDelta, minEffectorForceHead, maxEffectorForceHead, true);
                ikEffBounce.AddForceToRigidbody(moveVec, this.forceHead, this.effectorDragHead);
                break;
            case Enums.BodyType.Body:
                ikEffBounce = ikBodyPart.Effector.GetComponent<IKEffectorRigidbodyBounce>();

                // The body gets a push only for Left or Right, and only when
                // ApplyForceToMovedirection is set.
                if(this.ApplyForceToMovedirection && CurrentMoveDirection != Enums.Direction.Up && CurrentMoveDirection != Enums.Direction.Down
                   && CurrentMoveDirection != Enums.Direction.Center)
                {
                    this.forceBody = Helpers.FXLinear(this.moveDelta, 0f, maxMoveDelta, minEffectorForceBody, maxEffectorForceBody, true);
                    ikEffBounce.AddForceToRigidbody(moveVec, this.forceBody, this.effectorDragBody);
                }

                // Now rotate body through the hip.
                if(RotationDependingOnTouchPosition)
                {
                     // Rotation around the right axis.
                    float maxRot;
                    // Moving Left gives a positive upper bound; every other direction gives a
                    // negative one. The actual angle grows with moveDelta up to that bound.
                    if (CurrentMoveDirection == Enums.Direction.Left)
                    {
                        maxRot = MaxHipRotationWhileCleaning;
                    }
                    else
                        maxRot = -MaxHipRotationWhileCleaning;

                    float curRot = Helpers.FXLinear(moveDelta, 0, maxMoveDelta, 0, maxRot, true);

                    // New approch, rotation of the hip depending on touch position. So the Sponge will be always under the touch position.
                    ikBodyPart.Effector.GetComponent<IKEffectorRotator>().AddRotation(curRot, MaxHipRotationWhileCleaning);
                }


                break;
        }
    }

    /// <summary>
    /// Rotates the sponge mesh from his forward direction to the given normal.
    /// </summary>
    /// <param name="normal"></param>
    private void RotateToSurface(Vector3 normal)
    {
        // Builds the rotation that turns world back (-z) onto the surface normal. The mesh eases
        // toward it by deltaTime * spongeRotationSpeed each frame.
        Quaternion rot = Quaternion.FromToRotation(Vector3.back, normal);
        spongeMesh.transform.rotation = Quaternion.Lerp(spongeMesh.transform.rotation, rot, Time.deltaTime * this.spongeRotationSpeed);
    }

    private void ReplaceSponge()
    {
        if (!this.spongeAtSpawn)
        {
            // Inside the glide window the sponge moves linearly from its release position to
            // spawnPoint. Example: released at t = 10 with a 0.25 s window, at t = 10.125 nTime is
            // 0.5, so the sponge is halfway.
            if (Time.time < this.spongeReTransformStartTime + this.spongeReTransformTime)
            {
                // Replacement of the Sponge
                float nTime = Helpers.FXLinear(Time.time, this.spongeReTransformStartTime,
                    this.spongeReTransformStartTime + this.spongeReTransformTime, 0, 1);

                transform.position = Vector3.Lerp(this.spongeReTransformStartPos, this.spongeSpawnPoint,
                    nTime);
            }
            else
            {
                // After the window ends, this flag stops any further gliding until the next drag.
                this.spongeAtSpawn = true;
            }
        }
    }

    /// <summary>
    /// Checks different InputModes for sponge input
    /// </summary>
    private void CheckSpongeInput()
    {
        if (this.iMode == Enums.InputMode.Mouse)
        {
            // In mouse mode the cursor is read as the touch point on every frame, even with no
            // button held.
            this.touchPoint = Input.mousePosition;
            if (Input.GetMouseButtonDown(0))
            {
                this.CheckSpongeTap(this.touchPoint);
                // Returning on press keeps the tap and the drag move from both running in the same
                // frame.
                return;
            }
            if (Input.GetMouseButton(0))
            {
                CheckSpongeStay(this.touchPoint);
            }
            if (Input.GetMouseButtonUp(0))
            {
                EndSpongeDrag();
            }
        }

        if (this.iMode == Enums.InputMode.Touch)
        {
            // Only the first touch is read; any other fingers are ignored.
            if (Input.touchCount > 0)
            {
                this.touchPoint = Input.touches[0].position;
                if (Input.touches[0].phase == TouchPhase.Began)
                {
                    this.CheckSpongeTap(Input.touches[0].position);
                }
                if (Input.touches[0].phase == TouchPhase.Moved
                    || Input.touches[0].phase == TouchPhase.Stationary)
                {
                    CheckSpongeStay(Input.touches[0].position);
                }
                if (Input.touches[0].phase == TouchPhase.Ended)
                {
                    EndSpongeDrag();
                }
            }
            else
            {
                // End dragging when releasing all fingers at once.
                if (this.dragSponge)
                    this.EndSpongeDrag();
            }
        }
    }

    /// <summary>
    /// Activates when an touch input began
    /// </summary>
    /// <param name="tPoint">The touch point</param>
    private void CheckSpongeTap(Vector2 tPoint)
    {
        // Pixel coordinates are divided by the screen size to get viewport coordinates. The cast
        // from the main camera reaches 3 units; this local length hides the field of the same
        // name.
        Ray checkSpongeTapRay = Camera.main.ViewportPointToRay(new Vector3(tPoint.x / Screen.width, tPoint.y / Screen.height, 0));

        float rayLenght = 3f;
        RaycastHit hit;
        if (Physics.Raycast(checkSpongeTapRay, out hit, rayLenght) && hit.collider.CompareTag("Sponge"))
        {
            this.dragSponge = true;
        }
    }

    /// <summary>
    /// Activates while a touch STAYS on the screen
    /// </summary>
    /// <param name="tPoint">The touch point.</param>
    private void CheckSpongeStay(Vector2 tPoint)
    {
        if (this.dragSponge)
        {
            this.RayCastingActive = true;

            // Place the sponge at the cursor position and force him through the scene.
            float camdistance = Helpers.VectorDistance(Camera.main.transform.position, transform.position);
            Vector3 newPosition = Camera.main.ViewportToWorldPoint(new Vector3(tPoint.x / Screen.width, tPoint.y / Screen.height, camdistance));

            newPosition.z = transform.position.z;
            transform.position = newPosition;
            // Marks the sponge as moved, so ReplaceSponge glides it home after release.
            this.spongeAtSpawn = false;

        }

    }

    /// <summary>
    /// Activates when touch input ended
    /// </summary>
    private void EndSpongeDrag()
    {
        // The guard makes repeated calls do nothing while no drag is active.
        if (this.dragSponge)
        {
            this.dragSponge = false;
            // Stops new raycasts, so the last forwardHit and upHit are kept as they were.
            this.RayCastingActive = false;

            // Release position and time give ReplaceSponge the start of its glide.
            this.spongeReTransformStartPos = transform.position;
            this.spongeReTransformStartTime = Time.time;

            bubbleSystem.emissionRate = 0;

            if (this.AutoDestroyAfterDrag)
            {
                // Detaching lets the bubbles outlive the sponge. They are destroyed after one
                // particle lifetime.
                bubbleSystem.transform.parent = null;
                GameObject.Destroy(bubbleSystem.gameObject, bubbleSystem.startLifetime);
            }

            // Starts the wash-animation stop timer, which Update cancels again on the next
            // contact.
            AnimationController.Instance.SetStopTimerForWashAnimation(WashAnimationTimeout,0);
            FrogInputHandler.Instance.ResetIkTimeOut();

            if(AutoDestroyAfterDrag)
            {
                GameObject.Destroy(gameObject);
            }
        }

    }

    private void IncCurDistOffset()
    {
        // One step of distanceChangePerFrame, clamped to minDistanceOffset..maxDistanceOffset.
        // DecCurDistOffset below is the same step in the other direction.
        curDistanceOffset = Mathf.Clamp(this.curDistanceOffset + this.distanceChangePerFrame, this.minDistanceOffset, this.maxDistanceOffset);
    }

    private void DecCurDistOffset()
    {
        curDistanceOffset = Mathf.Clamp(this.curDistanceOffset - this.distanceChangePerFrame, this.minDistanceOffset, this.maxDistanceOffset);
    }

    /// <summary>
    /// Performs a RayCast on the Sponge surface in the given direction.
    /// </summary>
    /// <param name="dir">The direction to RayCast.</param>
    /// <param name="rayLenght">Lenght of the ray.</param>
    /// <param name="debugLineColor">Draws a line for displaying the ray in the editor.</param>
    /// <returns>A new calss containing the hit or not and the RayCastHit.</returns>
    private RayCastReturn RayCastToDirection(Enums.Direction dir, float rayLenght, Color debugLineColor)
    {
        // The origin starts at the sponge center and moves to the face of the collider's bounds on
        // the side of the ray. For example, Forward puts z at bounds.max.z. Center and other
        // values keep the center and a zero direction.
        Vector3 rcRayDir = this.transform.position;
        Vector3 rayDir = Vector3.zero;

        switch (dir)
        {
            case Enums.Direction.Forward:
                rcRayDir.z = spongeCollider.bounds.max.z;
                rayDir = Vector3.forward;
                break;
            case Enums.Direction.Right:
                rcRayDir.x = spongeCollider.bounds.max.x;
                rayDir = Vector3.right;
                break;
            case Enums.Direction.Left:
                rayDir = Vector3.left;
                rcRayDir.x = spongeCollider.bounds.min.x;
                break;
            case Enums.Direction.Down:
                rcRayDir.y = spongeCollider.bounds.min.y;
                rayDir = Vector3.down;
                break;
            case Enums.Direction.Back:
                rcRayDir.z = spongeCollider.bounds.min.z;
                rayDir = Vector3.back;
                break;
            case Enums.Direction.Up:
                rcRayDir.y = spongeCollider.bounds.max.y;
                rayDir = Vector3.up;
                break;
            default:
                break;
        }

        // The debug line uses the transform's local direction, while the physics cast below uses
        // the world axis.
        var destination = rcRayDir + transform.TransformDirection(rayDir) * rayLenght;
        Debug.DrawLine(rcRayDir, destination, debugLineColor);

        RayCastReturn ret = new RayCastReturn();
        RaycastHit hit;
        // The ray only hits objects on the Frog layer.
        ret.HasHit = Physics.Raycast(rcRayDir, rayDir, out hit, rayLenght, Helpers.MaskEverythingExceptTheLayer("Frog"));
        ret.Hit = hit;

        return ret;
    }

    /// <summary>
    /// Small helper class for clean RayCast returning.
    /// </summary>
    public class RayCastReturn
    {
        /// <summary>
        /// Hit holds meaningful data only when HasHit is true.
        /// </summary>
        public bool HasHit;

        public RaycastHit Hit;
    }

    /// <summary>
    /// Enum for the Type of Cleaning.
    /// </summary>
    public enum CleaningReaction
    {
        ApplyForceToMovedirection,
        ApplyRotationToMovedirection,
        AbsoluteRotationDependingOnTouchPosition
    }
}
