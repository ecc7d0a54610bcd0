/*
 * Plays the travel loading screen. A plane flies along a quadratic Bezier arc from its scene
 * position to the x-mirrored point over five seconds, tilting as it goes, while its scale pulses
 * and it leaves clouds behind along the path. StartLoadAnimation resets the plane and starts the
 * flight, and Update drives it each frame. When the curve parameter reaches 1, all clouds are
 * destroyed and loading stops. A counter label shows the curve parameter as a percentage.
 */
using UnityEngine;
using System.Collections;

public class TravelAnimationHandler : MonoBehaviour
{
    public Transform PlaneTransform;
    public GameObject PlaneCloudTransform;
    public GameObject PlaneCloudParent;

    /// <summary>
    /// Start overwrites this with the plane's actual position.
    /// </summary>
    private Vector3 planeStartPosition = new Vector3(-110.0f, -87.15754f, -1.0f);
    private Vector3 planeEndPosition;
    private Vector3 planeControlPosition;
    private float progress;
    private float bezierTime;
    private float curveX;
    private float controlPointX;
    private float endPointX;
    private float curveY;
    private float controlPointY;
    private float endPointY;
    private Vector3 planeStartRotation = new Vector3(0.0f, 0.0f, 35.0f);

    // For the cloud effect
    private Vector3 planeStartScale = new Vector3(121.0f, 60.0f, 1.0f);
    private Vector3 planeBigScale = new Vector3(141.0f, 80.0f, 1.0f);
    private float planeScaleTimer = 0.5f;
    private bool planeScaleToBig;
    private float planeScaleTime;
    private Vector3 scalePlaneCloud = new Vector3(30.0f, 20.0f, 1.0f);
    private ArrayList clouds;
    private GameObject cloud;
    private Vector3 actualCloudPosition;
    private Vector3 actualCloudRotation;


    public UILabel Counter;
    private bool isLoading;

    private void Start()
    {
        planeStartPosition = PlaneTransform.position;
        // The end point mirrors x across 0, so a start x of -110 gives an end x of 110. The
        // control point sits at x 0 and 0.3 above the start's height, which makes the arc shallow.
        planeEndPosition = new Vector3(planeStartPosition.x * -1.0f, planeStartPosition.y, planeStartPosition.z);
        planeControlPosition = new Vector3(0.0f, planeStartPosition.y + 0.3f, 0.0f);

        PlaneTransform.position = planeStartPosition;
        PlaneTransform.localEulerAngles = planeStartRotation;

        clouds = new ArrayList();
    }

    private void Update()
    {
        if (isLoading)
        {
            if (bezierTime < 1.0f)
            {
                // Adding 0.2 per second makes the flight last five seconds.
                bezierTime += Time.deltaTime * 0.2f;
                // Quadratic Bezier (1-t)²P0 + 2(1-t)tP1 + t²P2. At t 0.5 with x values -110, 0 and
                // 110 this gives x 0, and y rises to the start y plus 0.15.
                curveX = Mathf.Pow((1.0f - bezierTime), 2) * planeStartPosition.x + 2 * (1.0f - bezierTime) * bezierTime * planeControlPosition.x + Mathf.Pow(bezierTime, 2) * planeEndPosition.x;
                curveY = Mathf.Pow((1.0f - bezierTime), 2) * planeStartPosition.y + 2 * (1.0f - bezierTime) * bezierTime * planeControlPosition.y + Mathf.Pow(bezierTime, 2) * planeEndPosition.y;
                PlaneTransform.position = new Vector3(curveX, curveY, PlaneTransform.position.z);

                // star rotation
                float rotationZ = Helpers.FXLinear(bezierTime, 0.0f, 1.0f, 0.0f, 70.0f);
                PlaneTransform.localEulerAngles = new Vector3(0.0f, 0.0f, 35.0f - rotationZ);
            }
            else
            {
                isLoading = false;// remove all clouds
                for (int i = 0; i < clouds.Count; i++)
                {
                    if (clouds[i] != null)
                    {
                        iTween.Stop(clouds[i] as GameObject);
                        Destroy(clouds[i] as GameObject);
                    }
                }
                clouds = new ArrayList();
            }

            // Scale pulse state: each 0.5 s phase eases the scale toward the big scale or back to
            // the start scale. Leaving a grow phase spawns a cloud where the plane was when that
            // phase began. Leaving a shrink phase records the current position for the next cloud,
            // so a cloud appears every second, half a second behind the plane.
            if (Time.time - planeScaleTime < planeScaleTimer)
            {
                if (planeScaleToBig)
                {
                    // At 60 fps this Lerp covers roughly two thirds of the gap in one 0.5 s phase,
                    // so the scale never fully reaches either target.
                    PlaneTransform.transform.localScale = Vector3.Lerp(PlaneTransform.transform.localScale, planeBigScale, Time.deltaTime * 2.0f);
                }
                else
                {
                    PlaneTransform.transform.localScale = Vector3.Lerp(PlaneTransform.transform.localScale, planeStartScale, Time.deltaTime * 2.0f);
                }
            }
            // switch scale
            else
            {
                if (planeScaleToBig)
                {
                    InitNewCloud();
                    planeScaleToBig = false;
                    planeScaleTimer = 0.5f;
                }
                else
                {
                    actualCloudPosition = PlaneTransform.position;
                    actualCloudRotation = PlaneTransform.localEulerAngles;
                    planeScaleToBig = true;
                    planeScaleTimer = 0.5f;
                }
                planeScaleTime = Time.time;
            }

            if (Counter)
            {
                // The cast truncates, so a bezierTime of 0.427 shows Loading 42 %.
                Counter.text = "Loading " + ((int)(bezierTime * 100f)).ToString() + " %";
            }
        }
    }

    public float Progress
    {
        get
        {
            return progress;
        }
        set
        {
            progress = value;
        }
    }

    public void StartLoadAnimation()
    {
        PlaneTransform.position = planeStartPosition;
        PlaneTransform.localEulerAngles = planeStartRotation;
        Counter.text = "0 %";
        // Initiate bezier time
        bezierTime = 0;
        isLoading = true;
        // Recording the start pose here lets the first cloud appear at the plane's starting point.
        actualCloudPosition = PlaneTransform.position;
        actualCloudRotation = PlaneTransform.localEulerAngles;
    }

    private void InitNewCloud()
    {
        if (isLoading)
        {
            cloud = NGUITools.AddChild(PlaneCloudParent, PlaneCloudTransform);
            clouds.Add(cloud);
            cloud.transform.position = actualCloudPosition;
            cloud.transform.localEulerAngles = actualCloudRotation;
            // Each cloud grows to scalePlaneCloud over 0.5 s with an overshooting ease.
            iTween.ScaleTo(cloud, iTween.Hash("scale", scalePlaneCloud, "easetype", iTween.EaseType.easeOutBack, "looptype", iTween.LoopType.none, "time", planeScaleTimer));
        }
    }
}
