using UnityEngine;

/// <summary>
/// Drives the pointer. It ping-pongs while the wheel spins freely, then tweens once per new nail
/// and eases back to its start angle.
/// </summary>
public class WheelOfFortuneNoseController : MonoBehaviour
{
    /// <summary>
    /// Reference to the WheelOfFortune object.
    /// </summary>
    public GameObject Wheel;
    private WheelOfFortune wheelOfFortune;

    /// <summary>
    /// Starting rotation of the Nose.
    /// </summary>
    private Vector3 startRotation;

    /// <summary>
    /// Rotation timer for the animation.
    /// </summary>
    private float rotationTimer = 0.04f;

    /// <summary>
    /// Rotation factor for calculating how far the nose will be rotated.
    /// </summary>
    private float rotationFactor = 0.2f;

    /// <summary>
    /// Is the nose hit?
    /// </summary>
    private bool hit;

    /// <summary>
    /// Should the nose rotate to its start rotation?
    /// </summary>
    private bool rotateToNormal;

    /// <summary>
    /// Has the nose the start rotation?
    /// </summary>
    private bool hasStartPosition;

    /// <summary>
    /// The rotation time.
    /// </summary>
    private float rotationTime;

    /// <summary>
    /// Rotation direction of the nose [1,-1].
    /// </summary>
    private int rotationDirection;

    /// <summary>
    /// Rotation timer. It depends on the speed of the wheel.
    /// </summary>
    private float newRotationTimer;

    /// <summary>
    /// Last hit nail.
    /// </summary>
    private string actualNail;

    /// <summary>
    /// Audioclip nose.
    /// </summary>
    public string AudioNail;

    void Start()
    {
        startRotation = transform.localEulerAngles;
        wheelOfFortune = Wheel.GetComponent<WheelOfFortune>();
    }

    void Update()
    {
        // Eases back only during the rotationTimer window (0.04 s) after ResetRotation. After that
        // the remaining offset is left as it is.
        if (rotateToNormal && !hasStartPosition)
        {
            if (Time.time - rotationTime < rotationTimer)
            {
                transform.localEulerAngles = Vector3.Lerp(transform.localEulerAngles, startRotation, Time.deltaTime * 100f);
            }
            else
            {
                hasStartPosition = true;
                rotateToNormal = false;
            }
        }
    }

    /// <summary>
    /// Start the Winning-Mode-Rotation.
    /// </summary>
    private void StartRotationTweening()
    {
        iTween.RotateBy(gameObject, iTween.Hash("z", rotationFactor * rotationDirection, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.pingPong, "time", rotationTimer));
    }

    /// <summary>
    /// Start the rotation of the nose.
    /// </summary>
    /// <param name="manual">Whether the rotation is triggered by a nail hit.</param>
    /// <param name="dir">Rotation direction.</param>
    /// <param name="rotationSpeed">The speed of the rotation.</param>
    /// <param name="nail">Name of the hitting nail.</param>
    public void StartRotation(bool manual, int dir = 1, float rotationSpeed = 1f, string nail = "")
    {
        if (!manual)
        {
            rotationDirection = dir;
            StartRotationTweening();
        }
        else
        {
            iTween.Stop(gameObject);
            
            // Repeated hits from the same nail are ignored, so one peg cannot flick the nose or
            // lower the pitch twice.
            if (actualNail != nail)
            {
                SoundController.Instance.PlayOneShot(AudioNail, SoundController.SoundLayer.Fx);
                if (GameObject.Find("Audio: fx_wheel_02"))
                {
                    // Each new nail lowers the wheel loop's pitch by 0.17. At 0.25 or below the
                    // loop is destroyed, which quiets the sound as the wheel slows.
                    if (GameObject.Find("Audio: fx_wheel_02").GetComponent<AudioSource>().pitch > 0.25f)
                    {
                        GameObject.Find("Audio: fx_wheel_02").GetComponent<AudioSource>().pitch -= 0.17f;
                    }
                    else
                    {
                        Destroy(GameObject.Find("Audio: fx_wheel_02"));
                    }
                }
                actualNail = nail;
                // Converts speed to a period. For example, a speed of 5 gives 0.2, so the nose
                // uses the fastest tween. A speed of 0.5 or less gives 2 or more, and no
                // speed-scaled tween runs.
                newRotationTimer = 1 / rotationSpeed;
                if (newRotationTimer < 2f)
                {
                    RotateNoseByTween();
                }
                else if(wheelOfFortune.IsRotating)
                {
                    iTween.RotateBy(gameObject, iTween.Hash("z", rotationFactor * rotationDirection, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.none, "time", 1f, "onComplete", "ResetRotation", "onCompleteTarget", gameObject));
                }
                else
                {
                    hasStartPosition = true;
                    rotateToNormal = false;
                }
            }
        }
    }

    /// <summary>
    /// Rotate the nose to its start rotation.
    /// </summary>
    public void ResetRotation()
    {
        iTween.Stop(gameObject);
        hasStartPosition = false;
        rotateToNormal = true;
        rotationTime = Time.time;
    }

    public void InitStartAnimation(float rotationSpeed = 1f, string nail = "")
    {
        if (actualNail != nail)
        {
            actualNail = nail;
            // A rotationSpeed of zero divides to infinity, which skips the tween.
            newRotationTimer = 1 / rotationSpeed;
            rotationDirection = -1;
            SoundController.Instance.PlayOneShot(AudioNail, SoundController.SoundLayer.Fx);
            if (newRotationTimer < 2f)
            {
                RotateNoseByTween();
            }
        }
        else
        {
            iTween.RotateBy(gameObject, iTween.Hash("z", rotationFactor * rotationDirection, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.none, "time", 1f, "onComplete", "ResetRotation", "onCompleteTarget", gameObject));
        }
    }

    /// <summary>
    /// Tween time is the period minus the lower edge of its band, so it stays below 0.2 s. For
    /// example, a period of 0.6 falls in the 0.5 to 0.7 band and gives 0.1 s. A period of 0.1 or
    /// less gives a zero or negative time.
    /// </summary>
    private void RotateNoseByTween()
    {
        if (newRotationTimer < 0.3f)
        {
            iTween.RotateBy(gameObject, iTween.Hash("z", rotationFactor * rotationDirection, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.none, "time", newRotationTimer - 0.1f, "onComplete", "ResetRotation", "onCompleteTarget", gameObject));
        }
        else if (newRotationTimer < 0.5f)
        {
            iTween.RotateBy(gameObject, iTween.Hash("z", rotationFactor * rotationDirection, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.none, "time", newRotationTimer - 0.3f, "onComplete", "ResetRotation", "onCompleteTarget", gameObject));
        }
        else if (newRotationTimer < 0.7f)
        {
            iTween.RotateBy(gameObject, iTween.Hash("z", rotationFactor * rotationDirection, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.none, "time", newRotationTimer - 0.5f, "onComplete", "ResetRotation", "onCompleteTarget", gameObject));
        }
        else if (newRotationTimer < 0.9f)
        {
            iTween.RotateBy(gameObject, iTween.Hash("z", rotationFactor * rotationDirection, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.none, "time", newRotationTimer - 0.7f, "onComplete", "ResetRotation", "onCompleteTarget", gameObject));
        }
        else if (newRotationTimer < 1.1f)
        {
            iTween.RotateBy(gameObject, iTween.Hash("z", rotationFactor * rotationDirection, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.none, "time", newRotationTimer - 0.9f, "onComplete", "ResetRotation", "onCompleteTarget", gameObject));
        }
        else
        {
            iTween.RotateBy(gameObject, iTween.Hash("z", rotationFactor * rotationDirection, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.none, "time", newRotationTimer - 1.1f, "onComplete", "ResetRotation", "onCompleteTarget", gameObject));
        }
    }
}
