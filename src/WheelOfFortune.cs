/*
 * Runs a swipe-driven prize wheel: enabling the component scales the wheel in, locks stage changes
 * and the frog's behaviour, and may start a looping finger tutorial. A mouse press and release
 * form a swipe, and if it is long enough StartWheelRotation applies a random torque, starts
 * looping sounds and schedules camera, drag and nail-phase changes with Invoke. While IsRotating
 * is set, Update polls CheckRotation until the rigidbody stops; CheckField then picks the field
 * nearest the stopper and SetWin grants its rewards. SetWin restores GUI and camera and, two
 * seconds later, HideWheel scales the wheel out so DestroyWheel can release the locks and destroy
 * the wheel object.
 */
using System.Collections.Generic;
using UnityEngine;

public class WheelOfFortune : MonoBehaviour
{

    /// <summary>
    /// Raised by ActivateWheel when swiping is allowed again.
    /// </summary>
    public delegate void OnStartWheelRotationHandler();
    public static event OnStartWheelRotationHandler OnStartWheelRotation;

    /// <summary>
    /// Raised as soon as a swipe passes the distance check and the spin begins.
    /// </summary>
    public delegate void OnStopWheelRotationHandler();
    public static event OnStopWheelRotationHandler OnStopWheelRotation;

    /// <summary>
    /// Raised at the end of SetWin with the chosen field index, after the reward message has been
    /// created.
    /// </summary>
    public delegate void OnStartWinAnimationHandler(int index);
    public static event OnStartWinAnimationHandler OnStartWinAnimation;

    /// <summary>
    /// Order matters: a field's position in this list is the index CheckField hands to SetWin, so 0
    /// gives the 10 coin value, 1 gives 50, 2 gives 25, 3 gives 5 karma, 4 gives XP only and 5 a
    /// random one of the first four.
    /// </summary>
    public List<GameObject> Fields;

    public GameObject WheelComplete;
    public GameObject Tree;
    public GameObject Wheel;

    /// <summary>
    /// Scratch value for random spin strength; StartWheelRotation adds it to MaxRotationForce,
    /// RotateWheel scales a negative value from it.
    /// </summary>
    private float rotationFactor;

    /// <summary>
    /// Transform of the Stopper.
    /// </summary>
    public Transform StopperTransform;

    /// <summary>
    /// Rigidbody of the wheel.
    /// </summary>
    private Rigidbody rigidbodyOfTheWheel;

    /// <summary>
    /// Reference to the NoseController
    /// </summary>
    public WheelOfFortuneNoseController NoseController;

    /// <summary>
    /// Center of the Wheel.
    /// </summary>
    public Transform WheelCenter;

    /// <summary>
    /// Fx Particle System.
    /// </summary>
    public GameObject AppearDisapperFx;

    /// <summary>
    /// Scale of the wheel (hidden).
    /// </summary>
    private readonly Vector3 smallScale = new Vector3(0.0001f, 0.0001f, 0.0001f);

    /// <summary>
    /// Scale of the wheel (shown).
    /// </summary>
    private readonly Vector3 normalScale = new Vector3(1f, 1f, 1f);

    /// <summary>
    /// Timer for scaling animation.
    /// </summary>
    private float scaleTimer = 0.5f;

    /// <summary>
    /// Timer to start the animation of the wheel.
    /// </summary>
    private float rotationTimer = 2.0f;

    /// <summary>
    /// Minimal swipe time.
    /// </summary>
    public float MinSwipeTime = 0.1f;

    /// <summary>
    /// Maximum swipe time.
    /// </summary>
    public float MaxSwipeTime = 2.1f;

    /// <summary>
    /// The maximum rotation force.
    /// </summary>
    public float MaxRotationForce = 30000.0f;

    /// <summary>
    /// Position of the finger, when mouse button is pressed.
    /// </summary>
    private Vector2 fingerDownPosition;

    /// <summary>
    /// Position of the finger, when mouse button is released.
    /// </summary>
    private Vector2 fingerUpPosition;

    /// <summary>
    /// Distance of the swip.
    /// </summary>
    private float fingerSwipeDistance;

    /// <summary>
    /// Minimum swipe for rotating wheel..
    /// </summary>
    public float MinFingerSwipeDistance = 50;

    /// <summary>
    /// Time of the fingerDown interaction.
    /// </summary>
    private float fingerDownTime;

    /// <summary>
    /// Time of the fingerUp interaction.
    /// </summary>
    private float fingerUpTime;

    /// <summary>
    /// The time of the rotation.
    /// </summary>
    private float rotationTime;

    /// <summary>
    /// The rotation force of the wheel.
    /// </summary>
    private float rotationForce;

    /// <summary>
    /// Is the wheel currently rotating?
    /// </summary>
    private bool isRotating;

    /// <summary>
    /// Is the wheel currently rotating with nails?
    /// </summary>
    private bool rotationWithNails;

    /// <summary>
    /// Is the wheel currently initializing rotation with nails?
    /// </summary>
    private bool initRotationWithNails;

    /// <summary>
    /// Is the wheel currently initializing rotation with nails?
    /// </summary>
    public bool InitRotationWithNails
    {
        get { return initRotationWithNails; }
        set { initRotationWithNails = value; }
    }

    /// <summary>
    /// Is the wheel currently rotating with nails?
    /// </summary>
    public bool RotationWithNails
    {
        get { return rotationWithNails; }
        set { rotationWithNails = value; }
    }

    /// <summary>
    /// Is the wheel currently rotating?
    /// </summary>
    public bool IsRotating
    {
        get { return isRotating; }
        set { isRotating = value; }
    }

    /// <summary>
    /// Menu Camera Controller.
    /// </summary>
    private MenuCamera menuCamera;

    /// <summary>
    /// Check player position.
    /// </summary>
    private bool checkPlayerPosition = false;

    /// <summary>
    /// Audioclip nail.
    /// </summary>
    public string AudioNail;

    /// <summary>
    /// Audioclip tree.
    /// </summary>
    public string AudioTree;

    /// <summary>
    /// Audioclip wheel.
    /// </summary>
    public string AudioWheel;

    //If the user can swipe the wheel
    public bool canRotate = true;

    //FingerAnimation
    private GameObject FingerAnimationInstance = null;
    public GameObject FingerAnimationPrefab;

    /// <summary>
    /// A press records where and when the swipe began; a release ends it and hands both points to
    /// StartWheelRotation.
    /// </summary>
    private void Update()
    {
        if (canRotate)
        {
            if (Input.GetMouseButtonDown(0))
            {
                fingerDownPosition = Input.mousePosition;
                fingerDownTime = Time.time;
            }

            // canRotate is cleared before the spin starts so later releases are ignored;
            // StartWheelRotation sets it back when the swipe is too short.
            if (Input.GetMouseButtonUp(0))
            {
                canRotate = false;
                fingerUpPosition = Input.mousePosition;
                fingerUpTime = Time.time;

                StartWheelRotation();
            }
        }

        // The IsInvoking check keeps at most one CheckRotation pending, so the stop test runs
        // about every 0.1 s instead of being queued every frame.
        if (IsRotating)
        {
            if (!IsInvoking("CheckRotation"))
            {
                Invoke("CheckRotation", 0.1f);
            }
        }
    }

    private void OnEnable()
    {
        GUIController.Instance.HideCompleteGui(false);
        GUIController.Instance.WheelOfFortuneIsActive = true;
        // A missing or zero key shows the tutorial; StartWheelRotation stores 1 once the finger
        // has been removed, so it appears only until the first release.
        if (PlayerPrefs.GetInt("WheelOfFortuneTutorialSeen", 0) == 0)
        {
            ShowFingerWheelOfFortuneTutorialAnimation();
        }

        // Stays locked for the whole spin and is released in DestroyWheel.
        StageController.Instance.IsStageChangeLocked = true;

        //instantiate particle prefabs
        Instantiate(AppearDisapperFx, transform.position - new Vector3(0.0f, 1.5f, 0.0f), Quaternion.identity);

        // Both parts start almost invisible so ShowWheel can tween them up to normalScale.
        Wheel.transform.localScale = smallScale;
        WheelComplete.transform.localScale = smallScale;

        ShowWheel();

        menuCamera = MenuCamera.Instance;

        // The first Rigidbody below this object keeps a drag of 3 while idle; StartWheelRotation
        // lowers it for the spin.
        rigidbodyOfTheWheel = GetComponentInChildren<Rigidbody>();
        rigidbodyOfTheWheel.angularDrag = 3f;

        // DestroyWheel restores the collider, the behaviour animations and the gestures, and jumps
        // the walker back to 0.
        FrogIk.Instance.SetFrogCollider(false);
        AnimationController.Instance.BehaviourAnimationSettings.EnableBehaviourAnimations = false;
        AnimationController.Instance.BehaviourAnimationSettings.EnableGestures = false;
        Walker.Instance.JumpTo(0.5f);
    }

    //SHOW THE TUTORIAL
    public void ShowFingerWheelOfFortuneTutorialAnimation()
    {
        // The finger is created under the object tagged "GUI Camera" with its sprite hidden and
        // its sprite animation off, so the coroutine alone controls what is shown.
        FingerAnimationInstance = NGUITools.AddChild(GameObject.FindGameObjectWithTag("GUI Camera"), FingerAnimationPrefab);
        FingerAnimationInstance.GetComponent<UISpriteAnimation>().enabled = false;
        FingerAnimationInstance.GetComponent<UISprite>().spriteName = "iconPointer01";
        FingerAnimationInstance.GetComponent<UISprite>().MakePixelPerfect();
        FingerAnimationInstance.GetComponent<UISprite>().enabled = false;
        StartCoroutine("StartFingerWheelOfFortuneTutorialAnimation");
    }

    /// <summary>
    /// One cycle waits 1 s, shows the pressed pointer at (-150, 70), slides it 150 to the right
    /// over 0.4 s, switches the sprite after 0.5 s, hides it after another 0.5 s and restarts after
    /// 0.2 s. Each step checks FingerAnimationInstance because a swipe can destroy it during a
    /// wait, and once it is gone the loop ends.
    /// </summary>
    System.Collections.IEnumerator StartFingerWheelOfFortuneTutorialAnimation()
    {
        yield return new WaitForSeconds(1f);

        if (FingerAnimationInstance)
        {
            FingerAnimationInstance.GetComponent<UISprite>().enabled = true;
            FingerAnimationInstance.GetComponent<UISprite>().spriteName = "iconPointer02";
            FingerAnimationInstance.transform.localPosition = new Vector3(-150f, 70f);
        }

        if (FingerAnimationInstance)
        {
            iTween.MoveTo(
                FingerAnimationInstance,
                iTween.Hash(
                    "x",
                    FingerAnimationInstance.transform.localPosition.x + 150,
                    "isLocal",
                    true,
                    "easetype",
                    iTween.EaseType.easeInSine,
                    "looptype",
                    iTween.LoopType.none,
                    "time",
                    0.4f
                )
            );
        }
        yield return new WaitForSeconds(0.5f);
        if (FingerAnimationInstance)
        {
            FingerAnimationInstance.GetComponent<UISprite>().spriteName = "iconPointer01";
        }
        yield return new WaitForSeconds(0.5f);
        if (FingerAnimationInstance)
        {
            FingerAnimationInstance.GetComponent<UISprite>().enabled = false;
        }
        yield return new WaitForSeconds(0.2f);
        if (FingerAnimationInstance)
        {
            StartCoroutine("StartFingerWheelOfFortuneTutorialAnimation");
        }
    }

    private void DeleteTutorialFinger()
    {
        Destroy(FingerAnimationInstance);
    }

    private void StartWheelRotation()
    {
        // Any release, even one too short to spin, removes the tutorial finger and marks it as
        // seen.
        if (FingerAnimationInstance)
        {
            DeleteTutorialFinger();
            PlayerPrefs.SetInt("WheelOfFortuneTutorialSeen", 1);
        }

        // Example: pressed at (100, 200) and released at (130, 240) gives a distance of 50, which
        // is not below the default minimum of 50, so the spin starts.
        fingerSwipeDistance = Mathf.Abs((fingerUpPosition - fingerDownPosition).magnitude);

        if (fingerSwipeDistance < MinFingerSwipeDistance)
        {
            canRotate = true;
            return;
        }

        canRotate = false;

        if (OnStopWheelRotation != null)
        {
            OnStopWheelRotation();
        }

        rotationTime = fingerUpTime - fingerDownTime;

        if (rotationTime > 4)
        {
            rotationTime = 4;
        }

        // Nearly no drag for the first 3 s keeps most of the spin speed until
        // SetAngularDragOfTheWheel raises it.
        rigidbodyOfTheWheel.angularDrag = 0.001f;


        // Torque magnitude is 30000 plus a random 10000 to 30000, so between 40000 and 60000 with
        // the defaults, applied negative around the local x axis.
        rotationFactor = Random.Range(10000f, 30000f);
        rotationForce = MaxRotationForce + rotationFactor;
        rigidbody.AddRelativeTorque(-rotationForce, 0, 0);
        // With manual false the nose starts a ping-pong tween in direction -1 that runs until a
        // nail hit stops it.
        NoseController.StartRotation(false, -1, 1f, string.Empty);

        SoundController.Instance.PlayLoop(AudioNail, SoundController.SoundLayer.Fx, 1);
        SoundController.Instance.PlayLoop(AudioWheel, SoundController.SoundLayer.Fx, 1);

        IsRotating = true;

        // Timeline after release: camera moves at 1 s, a random drag is set at 3 s, and nail hits
        // start driving the nose at 3.5 s.
        Invoke("SetCameraToWheelPosition", 1.0f);
        Invoke("SetAngularDragOfTheWheel", 3f);
        Invoke("StartRotationByNails", 3.5f);
    }

    private void SetCameraToWheelPosition()
    {
        menuCamera.SetCameraToWheelOfFortune(true);
    }

    private void SetAngularDragOfTheWheel()
    {
        // A random drag between 1 and 2.5 decides how quickly the wheel slows, so the stopping
        // field varies between spins.
        float dragFactor = Random.Range(1f, 2.5f);
        rigidbodyOfTheWheel.angularDrag = dragFactor;
    }

    private void StartRotationByNails()
    {
        // From here the nail triggers pass the wheel's angular speed to the nose controller on
        // each hit.
        RotationWithNails = true;
    }

    private void CheckRotation()
    {
        // The spin counts as finished only when angular speed drops below 0.000001.
        if (Mathf.Abs(rigidbody.angularVelocity.magnitude) < 0.000001f)
        {
            // The looping wheel sound is found by its object name and destroyed to silence it.
            if (GameObject.Find("Audio: fx_wheel_02"))
            {
                Destroy(GameObject.Find("Audio: fx_wheel_02"));
            }
            // Velocity and flags are cleared before CheckField so Update stops polling and nails
            // stop driving the nose.
            rigidbody.angularVelocity = new Vector3();
            IsRotating = false;
            RotationWithNails = false;

            CheckField();
        }
    }

    private void CheckField()
    {
        // Starting at 100 means a field 100 units or more from the stopper is never chosen; if
        // none is closer, or Fields is empty, index 0 wins.
        float shortestDistance = 100;
        int shortestIndex = 0;
        int index = 0;

        foreach (GameObject field in Fields)
        {
            Vector3 difference = field.transform.position - StopperTransform.position;

            float distance = Mathf.Abs(difference.magnitude);

            if (distance < shortestDistance)
            {
                shortestDistance = distance;
                shortestIndex = index;
            }

            index++;
        }

        SetWin(shortestIndex);
    }

    private void RotateWheel()
    {
        Random.seed = System.DateTime.Now.Millisecond;
        Wheel.transform.Rotate(Random.Range(1f, 100f), 0, 0);
        Random.seed = System.DateTime.Now.Millisecond;
        rotationFactor = Random.Range(-1, -0.1f);
        rigidbody.AddRelativeTorque(rotationFactor * 5500, 0, 0);
        Invoke("ActivateWheel", rotationTimer);
        InitRotationWithNails = true;
    }

    private void ActivateWheel()
    {
        InitRotationWithNails = false;
        canRotate = true;
        OnStartWheelRotation();
    }

    private void SetWin(int index)
    {
        DebugController.Log("WinIndex: " + index);

        // Every outcome includes 10 XP, whatever else is added.
        List<Reward> rewards = new List<Reward>();
        rewards.Add(new Reward(RewardType.XP, 10));

        switch (index)
        {
            case (0):
                rewards.Add(new Reward(RewardType.Coins, Player.Instance.GetCoinValue(10)));
                break;

            case (1):
                rewards.Add(new Reward(RewardType.Coins, Player.Instance.GetCoinValue(50)));
                break;

            case (2):
                rewards.Add(new Reward(RewardType.Coins, Player.Instance.GetCoinValue(25)));
                break;

            case (3):
                rewards.Add(new Reward(RewardType.Karma, 5));
                break;

            case (4):
                break;

            case (5):
                // The integer Random.Range excludes its upper bound, so this picks 0 to 3 with
                // equal chance.
                switch (Random.Range(0, 4))
                {
                    case (0):
                        rewards.Add(new Reward(RewardType.Coins, Player.Instance.GetCoinValue(10)));
                        break;

                    case (1):
                        rewards.Add(new Reward(RewardType.Coins, Player.Instance.GetCoinValue(50)));
                        break;

                    case (2):
                        rewards.Add(new Reward(RewardType.Coins, Player.Instance.GetCoinValue(25)));
                        break;

                    case (3):
                        rewards.Add(new Reward(RewardType.Karma, 5));
                        break;
                }
                break;
        }

        // Only index 4 makes the frog angry; any other index, including those above 5 which add
        // only XP, triggers the happy jump. Both branches show the same reward message.
        if (index != 4)
        {
            FrogIk.Instance.Animator.SetTrigger(AnimatorParams.StartHappyJumpHash);
            MessageController.Instance.NewDailyBonusMessage(rewards);
        }
        else
        {
            FrogIk.Instance.Animator.SetTrigger(AnimatorParams.StartBeeingAngryHash);
            MessageController.Instance.NewDailyBonusMessage(rewards);
        }

        // GUI and camera are restored at once, while the wheel stays visible for 2 s before
        // HideWheel shrinks it.
        GUIController.Instance.WheelOfFortuneIsActive = false;
        GUIController.Instance.ShowCompleteGui();
        ResetFrogAndCamera();
        Invoke("HideWheel", 2);

        if (OnStartWinAnimation != null)
        {
            OnStartWinAnimation(index);
        }
    }

    private void ShowWheel()
    {
        // WheelComplete grows over 0.5 s; Wheel starts 0.25 s later and finishes at about 0.75 s.
        iTween.ScaleTo(WheelComplete, iTween.Hash("scale", normalScale, "easetype", iTween.EaseType.easeOutBack, "looptype", iTween.LoopType.none, "time", scaleTimer));
        iTween.ScaleTo(Wheel, iTween.Hash("delay", scaleTimer / 2f, "scale", normalScale, "easetype", iTween.EaseType.easeOutBack, "looptype", iTween.LoopType.none, "time", scaleTimer));
    }

    public void HideWheel()
    {
        //instantiate particle prefabs
        Instantiate(AppearDisapperFx, transform.position - new Vector3(0.0f, 1.5f, 0.0f), Quaternion.identity);

        iTween.ScaleTo(Wheel, iTween.Hash("scale", smallScale, "easetype", iTween.EaseType.easeInBack, "looptype", iTween.LoopType.none, "time", scaleTimer));
        // Shrinks in the reverse order of ShowWheel; the second tween calls DestroyWheel on this
        // object when it ends, about 0.75 s later, so cleanup waits for the shrink.
        iTween.ScaleTo(WheelComplete, iTween.Hash("delay", scaleTimer / 2f, "scale", smallScale, "easetype", iTween.EaseType.easeInBack, "looptype", iTween.LoopType.none, "time", scaleTimer, "onComplete", "DestroyWheel", "onCompleteTarget", gameObject));
    }

    public void ResetFrogAndCamera()
    {
        // Sets back the idle drag that OnEnable used and moves the camera away from the wheel.
        rigidbodyOfTheWheel.angularDrag = 3f;
        menuCamera.SetCameraToWheelOfFortune(false);
    }

    /// <summary>
    /// Reverses what OnEnable locked, then destroys the wheel GameObject that DailyBonusController
    /// holds.
    /// </summary>
    private void DestroyWheel()
    {
        StageController.Instance.IsStageChangeLocked = false;

        Walker.Instance.JumpTo(0f);
        FrogIk.Instance.SetFrogCollider(true);

        AnimationController.Instance.IsPlayingWheelOfFortune = false;
        AnimationController.Instance.BehaviourAnimationSettings.EnableBehaviourAnimations = true;
        AnimationController.Instance.BehaviourAnimationSettings.EnableGestures = true;

        Destroy(DailyBonusController.Instance.WheelOfFortuneGO);
    }
}
