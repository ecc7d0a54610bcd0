/*
 * Drives a draggable cleaning tool. Drag gestures from a shared DragRecognizer are routed by phase
 * to start, move and end a drag. While dragging, each touch point is projected onto a
 * camera-facing plane built in Start, and the sponge eases toward that point. A forward raycast
 * from the sponge's collider then checks whether the surface ahead is on the Frog layer; if it is
 * and the sponge moves far enough, hygiene rises, wash animator flags are set and bubble and foam
 * emission is scaled by speed. A static event tells listeners when emission turns on or off, and
 * ending the drag stops emission and can destroy the tool.
 */
using UnityEngine;

/// <summary>
/// Behaviours for the cleaning tool
/// </summary>
public class Sponge : MonoBehaviour {
    public bool RotateToSurface = true;
    public bool AutoDestroyAfterDrag;
    public bool DragOnAwakeOn;
    /// <summary>
    /// Distance the sponge must move between two MoveSponge calls to count as washing; at or below
    /// it, emission is switched off even while touching the frog.
    /// </summary>
    public float MinDeltaMoveToWash = 0.01f;
    /// <summary>
    /// Upper end of the moveDelta input range given to Helpers.FXLinear when choosing emission
    /// rates.
    /// </summary>
    public float maxDeltaMovement = 0.1f;
    public float minEmissionRateBubbles;
    public float maxEmissionRateBubbles = 50;
    public float minEmissionRateFoam;
    public float maxEmissionRateFoam = 50;
    public float spongeRotationSpeed = 4;
    public float spongeBounceBackSpeed = 8;
    public delegate void OnSpongeIsActiveHandler(bool isActive);
    /// <summary>
    /// Raised only when the emission state actually changes, not on every update.
    /// </summary>
    public static event OnSpongeIsActiveHandler OnSpongeIsActive;
    /// <summary>
    /// Seconds passed to the wash animation stop timer when the sponge leaves the frog; a quarter
    /// of it is used when the drag ends.
    /// </summary>
    public float WashAnimationTimeout = 2f;

    private bool rayCastingActive = true;
    private bool isDeactivated;
    private bool isCleaningStart = true;
    private float moveDelta;
    private float moveDeltaMax;
    /// <summary>
    /// Length of the forward raycast; the debug ray in RayCastToDirection is also drawn with this
    /// field.
    /// </summary>
    private float rayLenght = 2f;
    private ParticleSystem bubbleSystem;
    private ParticleSystem foamSystem;
    private UnityEngine.Vector2 currentFramePosition;
    private UnityEngine.Vector2 lastFramePosition;
    /// <summary>
    /// Kept between calls, so when raycasting is inactive the previous hit result is reused.
    /// </summary>
    private RayCastReturn forwardHit;
    private RayCastReturn upHit;
    private Collider spongeCollider;
    private UnityEngine.Vector3 targetNormal;
    private bool dragSponge;
    private bool hitTheFrog;
    /// <summary>
    /// Counts wash-contact time and is handed to the wash animation stop timer; it restarts at 0
    /// whenever the DoWash flag gets set.
    /// </summary>
    private float cleaningTimer;
    /// <summary>
    /// Last emission state, compared in SetParticleEmission so OnSpongeIsActive fires only on a
    /// change.
    /// </summary>
    private bool lastEmitState;
    private int hygieneIncrease;
    private Plane interactionPlane;
    private DragRecognizer dragRecognizer;

    /// <summary>
    /// dragRecognizer is already assigned here, because Unity runs Awake before OnEnable on the
    /// same object.
    /// </summary>
    private void OnEnable() {
        dragRecognizer.OnGesture += OnDrag;
    }

    private void OnDisable() {
        dragRecognizer.OnGesture -= OnDrag;
    }

    private void Awake() {
        dragRecognizer = GestureController.Instance.GetComponent<DragRecognizer>();
        if (SpongeParticleHandler.Instance != null) {
            // The shower animation and sound start as soon as the sponge exists, and EndSpongeDrag
            // stops them.
            SpongeParticleHandler.Instance.SetShowerAnimation(true);
        }
    }

    private void Start() {
        // Child particle systems are matched by exact name; any other child system is ignored.
        foreach (ParticleSystem toyPart in gameObject.GetComponentsInChildren<ParticleSystem>()) {
            if (toyPart.name.Equals("Bubble Effect")) {
                bubbleSystem = toyPart;
            }
            else if (toyPart.name.Equals("Foam Effect")) {
                foamSystem = toyPart;
            }
        }

        Item actualItem = Inventory.Instance.ActualItem;
        if (actualItem != null) {
            // Hygiene gained per second of washing; it stays 0 when no item is selected, so
            // washing then adds nothing.
            hygieneIncrease = actualItem.GetEffectValueForType(EffectType.Hygiene);
        }

        spongeCollider = GetComponentInChildren<Collider>();

        // Place the sponge based on the distance to the frog
        float distance = Helpers.VectorDistance(Camera.main.transform.position, FrogIk.Instance.transform.position);
        // Moves the sponge along its own forward axis by half the camera-to-frog distance; for a
        // distance of 3 that is 1.5 units.
        transform.Translate(0f, 0f, distance/2);

        cleaningTimer = 0;

        // The plane point lies distance/1.3 in front of the camera; for a distance of 2.6 it is 2
        // units ahead, and the plane normal is the camera forward.
        UnityEngine.Vector3 planePoint = Camera.main.transform.TransformDirection(UnityEngine.Vector3.forward) * distance / 1.3f;
        planePoint += Camera.main.transform.position;
        interactionPlane = new UnityEngine.Plane(Camera.main.transform.forward, planePoint);


    }

    private void SetParticleEmission(bool doEmit) {
        // Starts as false, so a first call with false raises nothing.
        if (OnSpongeIsActive != null && lastEmitState != doEmit) {
            OnSpongeIsActive(doEmit);
        }
        lastEmitState = doEmit;

        bubbleSystem.enableEmission = doEmit;
        foamSystem.enableEmission = doEmit;

        // Rates are only recomputed while emitting.
        if (!doEmit) return;

        // Maps the current moveDelta from the range 0..maxDeltaMovement onto the configured
        // min..max bubble rate.
        bubbleSystem.emissionRate = Helpers.FXLinear(moveDelta, 0, maxDeltaMovement, minEmissionRateBubbles, maxEmissionRateBubbles);
        foamSystem.emissionRate = Helpers.FXLinear(moveDelta, 0, maxDeltaMovement, minEmissionRateFoam, maxEmissionRateFoam);
    }

    private void CalcMoveDelta() {
        // The positions are Vector2 copies of 3D positions, so only x and y movement counts and
        // depth changes are ignored.
        moveDelta = UnityEngine.Vector2.Distance(this.lastFramePosition, this.currentFramePosition);
        moveDeltaMax = Mathf.Max(moveDeltaMax, moveDelta);
    }

    private void Update() {
        // Re-arms dragging every frame, so drag updates move the sponge without a first tap on it,
        // even after EndSpongeDrag cleared the flag.
        if (DragOnAwakeOn) {
            dragSponge = true;
        }
    }

    private void RotateSpongeToSurface(UnityEngine.Vector3 normal) {
        // Rotates the sponge's back axis onto the surface normal, so its front faces into the
        // surface.
        UnityEngine.Quaternion spongeRotation = UnityEngine.Quaternion.FromToRotation(UnityEngine.Vector3.back, normal);
        // Partial lerp for smoothing; at 60 fps with speed 4 it covers about 6.7% of the remaining
        // rotation per call.
        transform.rotation = UnityEngine.Quaternion.Lerp(transform.rotation, spongeRotation, Time.deltaTime * spongeRotationSpeed);
    }

    private void OnDrag(DragGesture gesture) {
        switch (gesture.Phase) {
            case ContinuousGesturePhase.Started:
                CheckSpongeTap(gesture.Position);
                break;

            case ContinuousGesturePhase.Updated:
                CheckSpongeStay(gesture.Position);
                break;

            case ContinuousGesturePhase.Ended:
                EndSpongeDrag();
                break;
        }
    }

    private void CheckSpongeTap(UnityEngine.Vector2 tPoint) {
		// Converts pixel coordinates to 0..1 viewport coordinates; on a 1080x1920 screen, (540,
		// 960) becomes (0.5, 0.5).
		UnityEngine.Ray ray = Camera.main.ViewportPointToRay (new UnityEngine.Vector3(tPoint.x / UnityEngine.Screen.width, tPoint.y / UnityEngine.Screen.height, 0));

		UnityEngine.RaycastHit hit;
        // Only a hit on a Sponge-tagged collider within 3 units starts a drag; otherwise later
        // drag updates are ignored.
        if (UnityEngine.Physics.Raycast(ray, out hit, 3)) {
            if (hit.collider.CompareTag("Sponge")) {
                dragSponge = true;
            }
        }
    }

    private void CheckSpongeStay(UnityEngine.Vector2 tPoint) {
        if (dragSponge) {
            // Turns raycasting back on after EndSpongeDrag switched it off.
            rayCastingActive = true;

            float enter;
            UnityEngine.Vector3 posInViewport = new UnityEngine.Vector3(tPoint.x / UnityEngine.Screen.width, tPoint.y / UnityEngine.Screen.height, 0);
            UnityEngine.Ray ray = Camera.main.ViewportPointToRay(posInViewport);

            // enter receives the distance along the ray to the plane; the bool result is not
            // checked, and pos is built from enter as returned.
            this.interactionPlane.Raycast(ray, out enter);
            UnityEngine.Vector3 pos = ray.origin + ray.direction * enter;
            MoveSponge(pos);
        }
    }
    
    private void LerpSpongePosition(UnityEngine.Vector3 position) {
        // Eases toward the touch point instead of snapping; with speed 8 at 60 fps it closes about
        // 13% of the gap per call.
        transform.position = UnityEngine.Vector3.Lerp(transform.position, position, Time.deltaTime * spongeBounceBackSpeed);
    }

    private void MoveSponge(UnityEngine.Vector3 position) {
        LerpSpongePosition(position);

        lastFramePosition = currentFramePosition;
        // Uses the eased sponge position rather than the finger position, so moveDelta measures
        // actual sponge motion.
        currentFramePosition = transform.position;

        if (dragSponge) {
            CalcMoveDelta();
        }

        if (dragSponge) {
            if (rayCastingActive) {
                forwardHit = RayCastToDirection(Enums.Direction.Forward, rayLenght, UnityEngine.Color.blue);
            }

            if (forwardHit.HasHit) {
                // A hit on any other layer returns early, leaving emission, rotation and
                // targetNormal unchanged.
                if (forwardHit.Hit.collider.gameObject.layer != LayerMask.NameToLayer("Frog")) {
                    return;
                }

                // Contact with the frog cancels any pending stop of the wash animation.
                AnimationController.Instance.StopStopTimerForWashAnimation();
                isCleaningStart = false;

                // With the defaults, a move of 0.02 washes, while 0.005 turns emission off.
                if (moveDelta > MinDeltaMoveToWash) {
                    if (!isDeactivated) {
                        if (dragSponge) {
                            cleaningTimer += Time.deltaTime;
                            // On the first washing frame the DoWash flag is set and the timer
                            // restarts, so cleaningTimer counts from the start of the wash
                            // animation.
                            if (!FrogIk.Instance.Animator.GetBool(AnimatorParams.DoWashHash)) {
                                cleaningTimer = 0;
                                FrogIk.Instance.Animator.SetBool(AnimatorParams.DoWashHash, true);
                            }

                            if (dragSponge) {
                                SetParticleEmission(true);
                            }
                            hitTheFrog = true;
                            // Adds hygieneIncrease per second, scaled by this frame's duration.
                            NeedController.Instance.ChangeNeed(EffectType.Hygiene, hygieneIncrease * Time.deltaTime, true);
                            // IsCleaned turns true once the hygiene percentage reaches 100.
                            FrogIk.Instance.Animator.SetBool(AnimatorParams.IsCleanedHash, (NeedController.Instance.GetHygienePercentage() >= 100));
                        }
                    }
                    else {
                        // While deactivated, moving on the frog triggers a refusal instead of
                        // washing.
                        FrogIk.Instance.Animator.SetTrigger(AnimatorParams.StartRefuseHash);
                    }
                }
                else {
                    SetParticleEmission(false);
                }

                targetNormal = forwardHit.Hit.normal;
            }
            else {
                // Losing contact schedules the wash animation to stop after WashAnimationTimeout,
                // given the time washed so far.
                AnimationController.Instance.SetStopTimerForWashAnimation(WashAnimationTimeout, cleaningTimer);
                SetParticleEmission(false);
                //mentally refers to a negative forward
                targetNormal = Camera.main.transform.TransformDirection(UnityEngine.Vector3.back);
                if (RotateToSurface) {
                    RotateSpongeToSurface(targetNormal);
                }
                // Returns before the rotation and position bookkeeping that follow.
                return;
            }

            if (RotateToSurface) {
                RotateSpongeToSurface(targetNormal);
            }
        } else {
            SetParticleEmission(false);
        }

        lastFramePosition = transform.position;
    }

    private void EndSpongeDrag() {
        if (SpongeParticleHandler.Instance != null) {
            SpongeParticleHandler.Instance.SetShowerAnimation(false);
        }

        if (dragSponge) {
            dragSponge = false;
            rayCastingActive = false;
            bubbleSystem.emissionRate = 0;
            SetParticleEmission(false);
            // With the default of 2 seconds, the wash animation stops after 0.5 seconds.
            AnimationController.Instance.SetStopTimerForWashAnimation(WashAnimationTimeout/4, cleaningTimer);
        }

        if (AutoDestroyAfterDrag) {
            // Detaching the particle systems keeps their live particles visible after the sponge
            // is destroyed; each system is removed after its start lifetime.
            bubbleSystem.transform.parent = null;
            Destroy(bubbleSystem.gameObject, bubbleSystem.startLifetime);

            foamSystem.transform.parent = null;
            Destroy(foamSystem.gameObject, foamSystem.startLifetime);
        }

        if (AutoDestroyAfterDrag) {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Moves the origin to the collider's world-space bounds face on the chosen axis and turns the
    /// axis into a camera-relative world direction. It then raycasts with a mask built by
    /// MaskEverythingExceptTheLayer("Frog").
    /// </summary>
    private RayCastReturn RayCastToDirection(Enums.Direction direction, float rayLength, UnityEngine.Color debugLineColor) {
        UnityEngine.Vector3 spongeOrigin = transform.position;
        UnityEngine.Vector3 offsettedDirection = UnityEngine.Vector3.zero;
        switch (direction) {
            case Enums.Direction.Forward:
                spongeOrigin.z = spongeCollider.bounds.max.z;
                offsettedDirection = UnityEngine.Vector3.forward;
                break;
            case Enums.Direction.Right:
                spongeOrigin.x = spongeCollider.bounds.max.x;
                offsettedDirection = UnityEngine.Vector3.right;
                break;
            case Enums.Direction.Left:
                offsettedDirection = UnityEngine.Vector3.left;
                spongeOrigin.x = spongeCollider.bounds.min.x;
                break;
            case Enums.Direction.Down:
                spongeOrigin.y = spongeCollider.bounds.min.y;
                offsettedDirection = UnityEngine.Vector3.down;
                break;
            case Enums.Direction.Back:
                spongeOrigin.z = spongeCollider.bounds.min.z;
                offsettedDirection = UnityEngine.Vector3.back;
                break;
            case Enums.Direction.Up:
                spongeOrigin.y = spongeCollider.bounds.max.y;
                offsettedDirection = UnityEngine.Vector3.up;
                break;
        }
        // The direction is treated as camera-local, so Forward means away from the camera whatever
        // the sponge's rotation.
        UnityEngine.Vector3 rayDirection = Camera.main.transform.TransformDirection(offsettedDirection);

        Debug.DrawRay(spongeOrigin, rayDirection * rayLenght, debugLineColor);
        RaycastHit hitInfo;

        RayCastReturn rayCastReturn = new RayCastReturn
        {
            HasHit = Physics.Raycast(spongeOrigin, rayDirection, out hitInfo, rayLength, Helpers.MaskEverythingExceptTheLayer("Frog")),
            Hit = hitInfo
        };
        return rayCastReturn;
    }
}
/// <summary>
/// Pairs a raycast's hit flag with its hit data; Hit carries meaningful data only when HasHit is
/// true.
/// </summary>
public class RayCastReturn
{
    public bool HasHit;
    public RaycastHit Hit;
}
