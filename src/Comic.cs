/*
 * Plays a scripted intro comic made of eighteen numbered stages that Update dispatches one at a
 * time, starting two seconds after the object wakes. Most stages start their tweens once, clear
 * sequenceIsRunning so Update stops dispatching, and use Invoke to schedule ContinueSequence,
 * which raises the stage number and resumes dispatch. Stages 1 and 16 instead run every frame
 * until about a second has passed. Stage 15 halts until a tap reaches OnClick. The final stage
 * saves, switches sound to in-game, clears the dark overlay and destroys the comic, and SkipComic
 * jumps straight to that ending.
 */
using UnityEngine;

public class Comic : MonoBehaviour
{
    public UISprite Picture1;
    public GameObject Picture1Storch;
    /// <summary>
    /// Waypoints for the picture 1 storch, rebuilt from its current local position each time stage
    /// 2 runs.
    /// </summary>
    private Vector3[] pathPositions;
    public GameObject Picture2;
    public GameObject Picture3;
    public GameObject Picture4;
    public GameObject Picture5;
    public GameObject Picture5StorchA;
    public GameObject Picture5StorchB;
    public GameObject Picture5Bundle;
    public GameObject Picture6;
    public GameObject Picture6Grass1;
    public GameObject Picture6Grass2;
    public GameObject Picture6Bundle;
    public GameObject ButtonSkip;
    public GameObject Finger;
    /// <summary>
    /// True only while the finger prompt waits for a tap; OnClick ignores clicks otherwise, and
    /// SkipComic clears it so a late tap cannot advance the sequence.
    /// </summary>
    private bool checkFingerHit;
    public UISprite DarkOverlay;
    public GameObject Background;
    public GameObject BorderBottom;
    public GameObject BorderLeft;
    public GameObject BorderRight;
    /// <summary>
    /// Gate for Update: while it is false no stage runs, so a stage that starts tweens must clear
    /// it or it would restart them every frame.
    /// </summary>
    private bool sequenceIsRunning;
    /// <summary>
    /// Start time of the current stage, reset by ContinueSequence; only the per-frame stages 1 and
    /// 16 read it.
    /// </summary>
    private System.DateTime sequenceTime;
    /// <summary>
    /// Current stage number: 0 until StartSequence sets it to 1, then raised by one on each
    /// ContinueSequence.
    /// </summary>
    private int sequence;
    private Vector3 targetStorch1Scale = Vector3.one;
    private Vector3 targetStorch2Scale = Vector3.one;
    private Vector3 targetStorch2Scale2 = new Vector3(1.026f,1.0322f,0f);
    private Vector3 targetStorch5APosition = new Vector3(196.0f, 46.0f, 0f);
    private Vector3 targetStorch5APosition2 = new Vector3(295.0f, 100.0f, 0f);
    private Vector3 targetBundle5Position = new Vector3(171.0f, 3.0f, 0f);
    private Vector3 targetBundle6Scale = Vector3.one;
    /// <summary>
    /// Base duration in seconds; every stage's tween time and delay is a multiple or fraction of
    /// it, so changing it rescales the whole comic.
    /// </summary>
    private float timeForTweening = 1f;

    private void Awake()
    {
        // Picture 1 starts invisible so that stage 1 can fade it in from zero.
        Picture1.alpha = 0f;
        SoundController.Instance.PlayComicIntroMusic();
        // Nothing animates for the first two seconds; SkipComic cancels this call if it runs
        // before then.
        Invoke("StartSequence", 2f);
    }

    private void StartSequence()
    {
        sequenceTime = System.DateTime.Now;
        sequence = 1;
        sequenceIsRunning = true;
    }

    private void Update()
    {
        if (sequenceIsRunning)
        {
            switch (sequence)
            {
                case 1:
                    //[Very short] Fade in picture 1(distant big storch rocks on beach
                    AnimatePicture1();
                    break;
                case 2:
                    //[Very fast] Move and scale the storch of picture 1
                    AnimateStorch1Fast();
                    // Cleared so the tweens start only once; the Invoke inside the call resumes
                    // the sequence later.
                    sequenceIsRunning = false;
                    break;
                case 3:
                    //[Fast] Global scale picture 2
                    this.ScaleGlobalPicture2();
                    sequenceIsRunning = false;
                    break;
                case 4:
                    //[Short] Local scale picture 2(another big storch)
                    this.ScaleLocalPicture2();
                    sequenceIsRunning = false;
                    break;
                case 5:
                    //[Short] Global scale picture  3 (people running)
                    this.ScalePicture3();
                    sequenceIsRunning = false;
                    break;
                case 6:
                    //[Short] Global scale picture  4 (fishermen)
                    this.ScalePicture4();
                    sequenceIsRunning = false;
                    break;
                case 7:
                    //[Short] Global scale picture  5 (storch A eating girl)
                    this.ScalePicture5();
                    sequenceIsRunning = false;
                    break;
                case 8:
                    //[Short] Local move storch A and bundle
                    this.MoveStorch5AndBundle5();
                    sequenceIsRunning = false;
                    break;
                case 9:
                    //[Short] Local roatate storch B (big picture)
                    this.RotateStorch();
                    sequenceIsRunning = false;
                    break;
                case 10:
                    //[Short] Local move storch out of scene
                    this.MoveStorch5OutOfScene();
                    sequenceIsRunning = false;
                    break;
                case 11:
                    //[Short] Global scale picture 6 (2 grasses)
                    this.ScalePicture6();
                    sequenceIsRunning = false;
                    break;
                case 12:
                    //[Show] the last two grasses on top of storch and creature (big picture only)
                    this.ShowGrasses6();
                    sequenceIsRunning = false;
                    break;
                case 13:
                    //[Short] Scale bundle to front (big picture)
                    this.ScaleBundle6();
                    sequenceIsRunning = false;
                    break;
                case 14:
                    //[Loop] Animate bundle (jumping)
                    this.AnimateBundle6();
                    sequenceIsRunning = false;
                    break;
                case 15:
                    //[Show finger] and waiting for hit
                    this.ShowFinger();
                    sequenceIsRunning = false;
                    break;
                case 16:
                    //Remove finger and fade in overlay
                    if (Finger)
                    {
                        Destroy(Finger);
                    }
                    // The flag stays set, so the fade runs each frame until FadeInDarkOverlay
                    // clears it.
                    this.FadeInDarkOverlay();
                    break;
                case 17:
                    //Hide all gameobjects and move camera 
                    this.HideGameObjects(false);
                    sequenceIsRunning = false;
                    break;
                case 18:
                    //[Long] Remove overlay
                    StartCoroutine(SaveController.Instance.SaveInBackground(Enums.AppExitMode.None));
                    SoundController.Instance.SetInGame(true);
                    StartCoroutine(this.FadeOutDarkOverlay(true));
                    sequenceIsRunning = false;
                    break;
            }
        }
    }

    public void SkipComic()
    {
        // Cancelling both pending invokes keeps any scheduled stage from restarting the sequence
        // after the skip.
        CancelInvoke("StartSequence");
        CancelInvoke("ContinueSequence");
        sequenceIsRunning = false;
        checkFingerHit = false;
        // Passing true hides everything without scheduling a next stage, unlike stage 17.
        this.HideGameObjects(true);
        StartCoroutine(SaveController.Instance.SaveInBackground(Enums.AppExitMode.None));
        SoundController.Instance.SetInGame(true);
        SoundController.Instance.StartSoundController(true);
        StartCoroutine(this.FadeOutDarkOverlay(false));  
    }

    private void AnimatePicture1()
    {
        // TimeSpan.Seconds is the whole-second part of the elapsed time, so this branch holds for
        // roughly the first second of the stage.
        if ((System.DateTime.Now - sequenceTime).Seconds < this.timeForTweening) // 1f
        {
            // The Lerp factor deltaTime*2 closes a share of the remaining gap each frame, about 3%
            // at 60 fps, so alpha rises fast at first and slows as it nears 1.
            Picture1.alpha = Mathf.Lerp(Picture1.alpha, 1f, Time.deltaTime * 2f);
        }
        else
        {
            // Advances at once, so stage 2 starts on the next frame.
            this.ContinueSequence();
        }

    }

    private void AnimateStorch1Fast()
    {

        // Example: a start of (0,0,0) gives the path (0,0,0), (70,-100,0), (220,-150,0), a swoop
        // right and down.
        this.pathPositions = new Vector3[3];
        this.pathPositions[0] = Picture1Storch.transform.localPosition;
        this.pathPositions[1] = pathPositions[0] + new Vector3(70f, -100f, 0f);
        this.pathPositions[2] = pathPositions[0] + new Vector3(220f, -150f, 0f);

        Picture1Storch.SetActive(true);
        // The path begins at the storch's current position, so it moves along it from where it
        // stands; the two-second move matches the Invoke below.
        iTween.MoveTo(Picture1Storch, iTween.Hash("position", Picture1Storch.transform.localPosition, "islocal", true, "looptype", iTween.LoopType.none, "easetype", iTween.EaseType.easeOutExpo, "time", this.timeForTweening * 2f, "path", pathPositions, "movetopath", false));
        iTween.ScaleTo(Picture1Storch, iTween.Hash("scale", targetStorch1Scale, "isLocal", true, "easetype", iTween.EaseType.easeOutExpo, "looptype", iTween.LoopType.none, "time", this.timeForTweening * 2f));
        this.Invoke("ContinueSequence", this.timeForTweening * 2f); 
    }

    private void ScaleGlobalPicture2()
    {
        Picture2.SetActive(true);
        iTween.ScaleTo(Picture2, iTween.Hash("scale", targetStorch2Scale, "isLocal", true, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.none, "time", this.timeForTweening / 5f));
        // Resumes after 0.2 s, exactly when the scale tween ends.
        this.Invoke("ContinueSequence", this.timeForTweening / 5);
    }

    private void ScaleLocalPicture2()
    {
        iTween.ScaleTo(Picture2, iTween.Hash("scale", targetStorch2Scale2, "isLocal", true, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.none, "time", this.timeForTweening));
        // Waits two seconds although the tween takes one, so the stretched picture holds for a
        // further second.
        this.Invoke("ContinueSequence", this.timeForTweening*2);
    }

    private void ScalePicture3()
    {
        Picture3.SetActive(true);
        // Only x is tweened, and easeOutBack overshoots slightly before settling; the next stage
        // waits the full second, leaving 0.8 s at rest.
        iTween.ScaleTo(Picture3, iTween.Hash("x", 1f, "isLocal", true, "easetype", iTween.EaseType.easeOutBack, "looptype", iTween.LoopType.none, "time", this.timeForTweening / 5));
        this.Invoke("ContinueSequence", this.timeForTweening);
    }

    private void ScalePicture4()
    {
        Picture4.SetActive(true);
        iTween.ScaleTo(Picture4, iTween.Hash("x", 1f, "isLocal", true, "easetype", iTween.EaseType.easeOutBack, "looptype", iTween.LoopType.none, "time", this.timeForTweening / 5));
        this.Invoke("ContinueSequence", this.timeForTweening);
    }

    private void ScalePicture5()
    {
        Picture5.SetActive(true);
        iTween.ScaleTo(Picture5, iTween.Hash("x", 1f, "isLocal", true, "easetype", iTween.EaseType.easeOutBack, "looptype", iTween.LoopType.none, "time", this.timeForTweening / 5));
        this.Invoke("ContinueSequence", this.timeForTweening);
    }

    private void MoveStorch5AndBundle5()
    {
        Picture5StorchA.SetActive(true);
        Picture5Bundle.SetActive(true);
        // Storch and bundle move together over 0.5 s toward fixed local targets, and the next
        // stage starts as both arrive.
        iTween.MoveTo(Picture5StorchA, iTween.Hash("position", targetStorch5APosition, "isLocal", true, "easetype", iTween.EaseType.easeOutSine, "looptype", iTween.LoopType.none, "time", this.timeForTweening / 2f));
        iTween.MoveTo(Picture5Bundle, iTween.Hash("position", targetBundle5Position, "isLocal", true, "easetype", iTween.EaseType.easeOutSine, "looptype", iTween.LoopType.none, "time", this.timeForTweening / 2f));
        this.Invoke("ContinueSequence", this.timeForTweening / 2f);
    }

    private void RotateStorch()
    {
        // RotateTo sets an absolute angle of 14 degrees about z rather than turning by that
        // amount.
        iTween.RotateTo(Picture5StorchB, iTween.Hash("z", 14f, "isLocal", true, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.none, "time", this.timeForTweening / 2f));
        this.Invoke("ContinueSequence", this.timeForTweening/2f); 
    }

    private void MoveStorch5OutOfScene()
    {
        // The move takes 0.5 s but the next stage waits 1 s.
        iTween.MoveTo(Picture5StorchA, iTween.Hash("position", targetStorch5APosition2, "isLocal", true, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.none, "time", this.timeForTweening / 2f)); 
        this.Invoke("ContinueSequence", this.timeForTweening);
    }

    private void ScalePicture6()
    {
        Picture6.SetActive(true);
        // Picture 6 grows along y only, where pictures 3 to 5 grow along x.
        iTween.ScaleTo(Picture6, iTween.Hash("y", 1f, "isLocal", true, "easetype", iTween.EaseType.easeOutBack, "looptype", iTween.LoopType.none, "time", this.timeForTweening / 5));
        this.Invoke("ContinueSequence", this.timeForTweening / 5);
    }

    private void ShowGrasses6()
    {
        Picture6Grass1.SetActive(true);
        Picture6Grass2.SetActive(true);
        this.Invoke("ContinueSequence", this.timeForTweening);
    }

    private void ScaleBundle6()
    {
        Picture6Bundle.SetActive(true);
        iTween.ScaleTo(Picture6Bundle, iTween.Hash("scale", targetBundle6Scale, "isLocal", true, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.none, "time", this.timeForTweening / 5f));
        this.Invoke("ContinueSequence", this.timeForTweening / 5);
    }

    private void AnimateBundle6()
    {
        // pingPong repeats without end, each leg taking 0.5 s, so the bundle keeps pulsing through
        // the finger prompt; the sequence moves on after 2 s, two full back-and-forth cycles.
        iTween.ScaleTo(Picture6Bundle, iTween.Hash("scale", new Vector3(0.889f,1.042f,1f), "isLocal", true, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.pingPong, "time", this.timeForTweening / 2f));
        this.Invoke("ContinueSequence", this.timeForTweening*2);
    }

    private void ShowFinger()
    {
        // There is no Invoke here, so the sequence stays halted until OnClick sees the tap.
        Finger.SetActive(true);
        checkFingerHit = true;
        // NGUI delivers OnClick only to objects with a collider; OnClick switches it off again
        // after the tap.
        GetComponent<BoxCollider>().enabled = true;
    }

    private System.Collections.IEnumerator StartAutomaticHideTimer()
    {
        yield return new WaitForSeconds(10f);
        if (checkFingerHit)
        {
            checkFingerHit = false;
            GetComponent<BoxCollider>().enabled = false;
            Invoke("ContinueSequence", 0.01f);
        }
    }

    private void FadeInDarkOverlay()
    {
        // Uses the same whole-second test as stage 1; the factor deltaTime*6 makes this fade about
        // three times faster than picture 1's.
        if ((System.DateTime.Now - sequenceTime).Seconds < this.timeForTweening) 
        {
            DarkOverlay.alpha = Mathf.Lerp(DarkOverlay.alpha, 1f, Time.deltaTime * 6f);
        }
        else
        {
            // Cleared so the fade stops being called during the 0.1 s before stage 17.
            this.sequenceIsRunning = false;
            Invoke("ContinueSequence", 0.1f);
        }

    }

    private void HideGameObjects(bool instant)
    {
        // The pictures, skip button, background and borders are switched off while the dark
        // overlay is left as it is, and the camera is then moved to the tutorial start position.
        Picture1.gameObject.SetActive(false);
        Picture1Storch.SetActive(false);
        Picture2.SetActive(false);
        Picture3.SetActive(false);
        Picture4.SetActive(false);
        Picture5.SetActive(false);
        Picture5StorchA.SetActive(false);
        Picture5Bundle.SetActive(false);
        Picture6.SetActive(false);
        Picture6Grass1.SetActive(false);
        Picture6Grass2.SetActive(false);
        Picture6Bundle.SetActive(false);
        ButtonSkip.SetActive(false);
        Background.SetActive(false);
        BorderBottom.SetActive(false);
        BorderLeft.SetActive(false);
        BorderRight.SetActive(false);
        MenuCamera.Instance.SetCameraToTutorialStartPosition();
        // Only stage 17 advances from here; the skip path ends with this call.
        if(!instant){
            Invoke("ContinueSequence", 1f);
        }
    }

    private System.Collections.IEnumerator FadeOutDarkOverlay(bool withCameraMovement)
    {
        for (var counter = 30; counter < 30; counter++)
        {
            DarkOverlay.alpha = Mathf.Lerp(DarkOverlay.alpha, 0f, 0.1f);
            yield return new WaitForSeconds(0.033f);
        }
        // Alpha is forced to zero so the overlay is fully clear before the three-second wait that
        // precedes destroying the comic.
        DarkOverlay.alpha = 0f;
        yield return new WaitForSeconds(3f);
        this.DestroyComicAndShowStartScene();

    }

    private void DestroyComicAndShowStartScene()
    {
        // Removes the comic together with all of its child objects.
        Destroy(this.gameObject);
    }

    private void ContinueSequence()
    {
        // Also resets sequenceTime, which stages 1 and 16 need for their elapsed-time tests.
        sequence++;
        sequenceTime = System.DateTime.Now;
        sequenceIsRunning = true;
    }

    private void OnClick()
    {
        // The flag makes repeated clicks, and clicks outside stage 15, do nothing.
        if (checkFingerHit)
        {
            checkFingerHit = false;
            Destroy(Finger);
            GetComponent<BoxCollider>().enabled = false;
            Invoke("ContinueSequence", 0.01f);
        }
    }
    
}
