/*
 * When enabled, spawns visual effects for touch input: a tap effect at each tap and a swipe effect
 * that follows the first finger while it moves. Awake registers for LaunchController.InitAwake,
 * and only when that event fires are the sibling detectors, the GUI camera and the trail time
 * looked up and the handlers attached. Screen positions are turned into world points through the
 * GUI camera at depth 1.
 */
using System;
using UnityEngine;

public class GestureController : MonoBehaviour
{
    /// <summary>
    /// Last instance to run Awake.
    /// </summary>
    public static GestureController Instance;


    private Camera GuiCamera;
    private FingerUpDetector fingerUpDetector;
    private FingerMotionDetector fingerMotionDetector;
    private TapRecognizer tapRecognizer;

    public GameObject TapEffect;
    public GameObject SwipeEffect;

    public bool EnableSwipeEffect;
    public bool EnableTapEffect;

    private bool swipeStated = false;
    private GameObject theSwipeEffect;
    private Vector3 touchPosition;
    private float trailRendererTtl;
    
    private void Awake()
    {
        Instance = this;
        LaunchController.InitAwake += InitAwake;
    }

    private void InitAwake()
    {
        fingerUpDetector = this.GetComponent<FingerUpDetector>();
        fingerMotionDetector = this.GetComponent<FingerMotionDetector>();
        tapRecognizer = this.GetComponent<TapRecognizer>();
        GuiCamera = GameObject.FindGameObjectWithTag("GUI Camera").GetComponent<Camera>();

        if(SwipeEffect != null)
            trailRendererTtl = SwipeEffect.GetComponent<TrailRenderer>().time;

        fingerUpDetector.OnFingerUp += MyOnFingerUp;
        fingerMotionDetector.OnFingerMove += MyOnFingerMove;
        tapRecognizer.OnGesture += MyOnTap;
    }

    private void MyOnTap(TapGesture gesture)
    {
        if (!EnableTapEffect)
            return;

        touchPosition = gesture.Position;
        // ScreenToWorldPoint reads z as distance from the camera, so effects appear one unit in
        // front of it.
        touchPosition.z = 1;

        Instantiate(TapEffect, GuiCamera.ScreenToWorldPoint(touchPosition), TapEffect.transform.rotation);
    }

    private void MyOnFingerMove(FingerMotionEvent eventdata)
    {
        if (eventdata.Finger.Index != 0)
            return;

        if (!EnableSwipeEffect)
            return;

            touchPosition = eventdata.Finger.Position;
            touchPosition.z = 1;

            if (!swipeStated)
            {
                // A swipe starts only once a move's squared delta exceeds 5, e.g. a (2, 2) pixel
                // step gives 8.
                if (eventdata.Finger.DeltaPosition.sqrMagnitude > 5)
                {
                    swipeStated = true;
                    theSwipeEffect = CreateSwipeEffect(GuiCamera.ScreenToWorldPoint(touchPosition));
                }
            }

        // Recreates the effect if it is gone mid-swipe, under the same movement threshold.
        if (swipeStated && theSwipeEffect == null)
        {
            if (eventdata.Finger.DeltaPosition.sqrMagnitude > 5)
            {
                theSwipeEffect = CreateSwipeEffect(GuiCamera.ScreenToWorldPoint(touchPosition));
            }
        }


            if (theSwipeEffect != null)
            {
                theSwipeEffect.transform.position = GuiCamera.ScreenToWorldPoint(touchPosition);
            }
            
    }

    private void MyOnFingerUp(FingerUpEvent eventdata)
    {
        if (eventdata.Finger.Index != 0)
            return;

        swipeStated = false;
        if (theSwipeEffect)
        {
            // Delayed by the trail's time so its trail finishes before removal.
            Destroy(theSwipeEffect, trailRendererTtl);
        }
    }

    private GameObject CreateSwipeEffect(Vector3 pos)
    {
        return (GameObject)Instantiate(SwipeEffect, pos, SwipeEffect.transform.rotation);
    }

    private void SetGestures(bool enableStatus)
    {
        gameObject.GetComponent<SwipeRecognizer>().enabled = enableStatus;
        gameObject.GetComponent<FingerMotionDetector>().enabled = enableStatus;
    }

}
