/*
 * Flies a plane sprite along a quadratic Bezier arc from its starting position to the mirrored
 * point across x = 0, driven by a Progress value set from outside. Meanwhile its scale pulses and
 * clouds mark its path. StartLoadAnimation begins the flight and places the first cloud; Update
 * follows Progress until it reaches 1, then stops and removes the last cloud. Each grow-and-shrink
 * cycle records the plane's position when growing starts and places a new cloud there when it
 * ends, replacing the previous one.
 */
using UnityEngine;

public class LoadAnimationHandler : MonoBehaviour
{
    /// <summary>
    /// Starting tilt of 35 degrees, reduced in Update as Progress rises.
    /// </summary>
    private Vector3 planeStartRotation = new Vector3(0, 0, 35);

    /// <summary>
    /// The plane's scale alternates toward these two values in half-second phases.
    /// </summary>
    private Vector3 planeStartScale = new Vector3(121f, 60f, 1f);
    private Vector3 planeBigScale = new Vector3(141f, 80f, 1f);
    private float planeScaleTimer = 0.5f;

    private Vector3 scalePlaneCloud = new Vector3(44f, 30f, 1f);

    public Transform PlaneTransform;

    public GameObject PlaneCloudTransform;
    public GameObject PlaneCloudParent;


    private Vector3 planeStartPosition;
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

    private bool planeScaleToBig;

    private float planeScaleTime;

    private GameObject go;
    private Vector3 actualCloudPosition;
    private Vector3 actualCloudRotation;
    private bool isLoading;

    // Use this for initialization
    private void Start()
    {
        planeStartPosition = PlaneTransform.position;
        // The end mirrors the start across x = 0 at the same height; the control point sits at x =
        // 0 and 0.3 above the start, so the arc bulges upward.
        planeEndPosition = new Vector3(planeStartPosition.x * -1, planeStartPosition.y, planeStartPosition.z);
        planeControlPosition = new Vector3(0, planeStartPosition.y + 0.3f, 0f);

        PlaneTransform.position = planeStartPosition;
        PlaneTransform.localEulerAngles = planeStartRotation;
    }


    // Update is called once per frame
    private void Update()
    {
        if (isLoading)
        {
            if (bezierTime < 1)
            {
                bezierTime = Progress;
                // Quadratic Bezier (1-t)²·P0 + 2(1-t)t·P1 + t²·P2: with start x = -2 and y = 0, t
                // = 0.5 gives x = -0.5 + 0 + 0.5 = 0 and y = 0 + 0.15 + 0 = 0.15, the top of the
                // arc.
                curveX =
                    Mathf.Pow(1 - bezierTime, 2) * planeStartPosition.x +
                    2 * (1 - bezierTime) * bezierTime * planeControlPosition.x +
                    Mathf.Pow(bezierTime, 2) * planeEndPosition.x;

                curveY =
                    Mathf.Pow(1 - bezierTime, 2) * planeStartPosition.y +
                    2 * (1 - bezierTime) * bezierTime * planeControlPosition.y +
                    Mathf.Pow(bezierTime, 2) * planeEndPosition.y;


                PlaneTransform.position = new Vector3(curveX, curveY, PlaneTransform.position.z);
                // The tilt is 35 degrees minus a Helpers.FXLinear value computed from Progress
                // with the ranges 0–1 and 0–70.
                float actualZAngle = Helpers.FXLinear(Progress, 0f, 1f, 0, 70, false);
                PlaneTransform.localEulerAngles = new Vector3(0, 0, 35 - actualZAngle);
            }

            else
            {
                // Once a frame has used a Progress of 1 or more, the next frame ends loading and
                // removes the cloud; the scale block below still runs in that frame, but
                // InitNewCloud no longer acts.
                isLoading = false;
                if (go)
                {
                    // stop old cloud animation
                    iTween.Stop(go);
                    Destroy(go);
                }
            }

            // Each phase lasts half a second and eases the scale by Time.deltaTime * 2 per frame
            // toward the big or the start scale.
            if ((Time.time - planeScaleTime) < planeScaleTimer)
            {
                if (planeScaleToBig)
                {
                    PlaneTransform.transform.localScale = Vector3.Lerp(PlaneTransform.transform.localScale, planeBigScale, Time.deltaTime * 2);
                }
                else
                {
                    PlaneTransform.transform.localScale = Vector3.Lerp(PlaneTransform.transform.localScale, planeStartScale, Time.deltaTime * 2);
                }
            }

            else
            {
                if (planeScaleToBig)
                {
                    // End of the big phase: place the cloud where the phase began, then shrink.
                    this.InitNewCloud();
                    // reset normale scale
                    planeScaleToBig = false;
                    planeScaleTimer = 0.5f;
                }

                else
                {

                    // End of the small phase: record where the plane is now, so the next cloud
                    // appears there.
                    actualCloudPosition = PlaneTransform.position;
                    actualCloudRotation = PlaneTransform.localEulerAngles;
                    // set big scale
                    planeScaleToBig = true;
                    planeScaleTimer = 0.5f;

                }
                // planeScaleTime starts at 0, so once more than half a second of game time has
                // passed, the first loading frame switches phase at once.
                planeScaleTime = Time.time;
            }


        }
    }

    public void StartLoadAnimation()
    {
        isLoading = true;
        actualCloudPosition = PlaneTransform.position;
        actualCloudRotation = PlaneTransform.localEulerAngles;
        // The first cloud appears at the plane's starting point.
        InitNewCloud();
    }

    private void InitNewCloud()
    {
        if (isLoading)
        {
            // Only one cloud exists at a time: the previous cloud's tween is stopped and the cloud
            // destroyed before a new one is made.
            if (go)
            {
                // stop old cloud animation
                iTween.Stop(go);
                Destroy(go);
            }

            // init new cloud
            go = NGUITools.AddChild(PlaneCloudParent, PlaneCloudTransform);
            // set position
            go.transform.position = actualCloudPosition;

            // set rotation
            go.transform.localEulerAngles = actualCloudRotation;


            // scale up clouds from small to big 
            iTween.ScaleTo(go, iTween.Hash(
                "scale", scalePlaneCloud,
                "easetype", iTween.EaseType.easeOutBack,
                "looptype", iTween.LoopType.none,
                "time", 0.5f));
        }
    }

    /// <summary>
    /// Set from outside; the flight treats 0 as the start and 1 or more as finished.
    /// </summary>
    public float Progress
    {
        get { return progress; }
        set { progress = value; }
    }
}
