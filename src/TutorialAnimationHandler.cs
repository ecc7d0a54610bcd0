/*
 * Loops a finger pointer through one of five demonstration gestures chosen by
 * FingerTutorialNumber; any other value starts nothing. Each pattern is a chain of iTween moves in
 * which every onComplete names the next method on this object and the last step names the first,
 * so the chain repeats until something outside this class stops it. Patterns 1–3 move between the
 * finger's local start position, captured in Start, and fixed offsets from it. Pattern 0 uses
 * relative moves, and pattern 4 first places the finger on the Food_01 object and shows a bee
 * during each stroke.
 */
using UnityEngine;

public class TutorialAnimationHandler : MonoBehaviour
{
    public GameObject Finger;
    public GameObject Bee;
    /// <summary>
    /// Selects the pattern from 0 to 4. It is read in Start and whenever StartFingerAnimation is
    /// called.
    /// </summary>
    public int FingerTutorialNumber;

    /// <summary>
    /// Local-space home position; every pattern returns here at the end of each loop.
    /// </summary>
    private Vector3 startPosition;
    private Vector3 endPosition1;
    private Vector3 endPosition2;
    private Vector3 endPosition3;
    private Vector3 endPosition4;
    private Vector3 endPosition5;
    private Vector3 endPosition6;
    private Vector3 endPosition7;
    private Vector3 endPosition8;

    private void Start()
    {
	    // Pattern 4 sets its start position only after moving the finger onto the food, so reading
	    // it here would be stale. The offsets below are then computed from zero, but pattern 4
	    // does not use them.
	    if (FingerTutorialNumber != 4)
            startPosition = Finger.transform.localPosition;

        // Offsets are in the finger's local units, so a start of (10, 0, 0) gives an endPosition1
        // of (170, 20, 0). Pattern 1 uses endPosition1–3, pattern 2 uses 4 and 5, and pattern 3
        // uses 6 and 7.
        endPosition1 = startPosition + new Vector3(160.0f, 20.0f, 0.0f);
        endPosition2 = startPosition + new Vector3(-50.0f, 50.0f, 0.0f);
        endPosition3 = startPosition + new Vector3(-180.0f, 15.0f, 0.0f);
        endPosition4 = startPosition + new Vector3(80.0f, 50.0f, 0.0f);
        endPosition5 = startPosition + new Vector3(-80.0f, 50.0f, 0.0f);
        endPosition6 = startPosition + new Vector3(280.0f, 300.0f, 0.0f);
        endPosition7 = startPosition + new Vector3(160.0f, 240.0f, 0.0f);

        StartFingerAnimation();
    }

    private void Update()
    {
	
    }

    public void StartFingerAnimation()
    {
        // iTween calls onComplete methods by name through SendMessage on the onCompleteTarget.
        // Renaming any step method in this class therefore breaks its chain without a compile
        // error.
        switch (FingerTutorialNumber)
        {
            case 0:
                StartFingerAnimation0();
                break;
            case 1:
                StartFingerAnimation1();
                break;
            case 2:
                StartFingerAnimation2();
                break;
            case 3:
                StartFingerAnimation3();
                break;
            case 4:
				// GameObject.Find only sees active objects with this exact name; if none is found,
				// this line throws.
				Finger.transform.position = GameObject.Find("Food_01").transform.position;
				// The finger is pulled back 10 local units on z from the food, and that spot
				// becomes its home.
				Finger.transform.localPosition -= new Vector3(0.0f, 0.0f, 10.0f);
				startPosition = Finger.transform.localPosition;
                Finger.SetActive(true);
                // The stroke target is the parent's local origin at the finger's own depth.
                endPosition8 = new Vector3(0.0f, 0.0f, Finger.transform.localPosition.z);
                StartFingerAnimation4();
                break;
        }
    }

    private void StartFingerAnimation0()
    {
        // Pattern 0 uses relative moves: +0.3 x, then -0.4 x, then -0.2 y, each from wherever the
        // finger is. The net drift of -0.1 x and -0.2 y is undone by the absolute return to
        // startPosition, so errors don't build up over loops. One loop takes 1.2 + 1.2 + 2.0 + 0.5
        // = 4.9 s.
        iTween.MoveBy(Finger, iTween.Hash("x", 0.3f, "islocal", true, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.none, "time", 1.2f, "onComplete", "MoveFingerToLeft0", "onCompleteTarget", this.gameObject));
    }

    private void MoveFingerToLeft0()
    {
        iTween.MoveBy(Finger, iTween.Hash("x", -0.4f, "islocal", true, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.none, "time", 1.2f, "onComplete", "MoveFingerDown0", "onCompleteTarget", this.gameObject));    
    }

    private void MoveFingerDown0()
    {
         iTween.MoveBy(Finger, iTween.Hash("y", -0.2f, "islocal", true, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.none, "time", 2.0f, "onComplete", "MoveToStartPosition0", "onCompleteTarget", this.gameObject));    
    }

    private void MoveToStartPosition0()
    {
        iTween.MoveTo(Finger, iTween.Hash("position", startPosition, "islocal", true, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.none, "time", 0.5f, "onComplete", "StartFingerAnimation0", "onCompleteTarget", this.gameObject));
    }

    private void StartFingerAnimation1()
    {
        // Pattern 1 goes out to endPosition1, 2, 1 and 3 in turn, taking 0.5 s out and 1.0 s back
        // each time, for a 6 s loop.
        iTween.MoveTo(Finger, iTween.Hash("position", endPosition1, "isLocal", true, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.none, "time", 0.5f, "onComplete", "MoveToStartPosition1", "onCompleteTarget", this.gameObject));    
    }

    private void MoveToStartPosition1()
    {
        iTween.MoveTo(Finger, iTween.Hash("position", startPosition, "islocal", true, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.none, "time", 1.0f, "onComplete", "MoveFingerDownRight1", "onCompleteTarget", this.gameObject));
    }

    private void MoveFingerDownRight1()
    {
        iTween.MoveTo(Finger, iTween.Hash("position", endPosition2, "islocal", true, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.none, "time", 0.5f, "onComplete", "MoveToStartPosition1_1", "onCompleteTarget", this.gameObject));    
    }

    private void MoveToStartPosition1_1()
    {
        iTween.MoveTo(Finger, iTween.Hash("position", startPosition, "islocal", true, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.none, "time", 1.0f, "onComplete", "MoveFingerUpRight1", "onCompleteTarget", this.gameObject));
    }

    private void MoveFingerUpRight1()
    {
        iTween.MoveTo(Finger, iTween.Hash("position", endPosition1, "islocal", true, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.none, "time", 0.5f, "onComplete", "MoveToStartPosition1_2", "onCompleteTarget", this.gameObject));
    }

    private void MoveToStartPosition1_2()
    {
        iTween.MoveTo(Finger, iTween.Hash("position", startPosition, "islocal", true, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.none, "time", 1.0f, "onComplete", "MoveFingerDownLeft1", "onCompleteTarget", this.gameObject));
    }

    private void MoveFingerDownLeft1()
    {
        iTween.MoveTo(Finger, iTween.Hash("position", endPosition3, "islocal", true, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.none, "time", 0.5f, "onComplete", "MoveToStartPosition1_3", "onCompleteTarget", this.gameObject));    
    }

    private void MoveToStartPosition1_3()
    {
        iTween.MoveTo(Finger, iTween.Hash("position", startPosition, "islocal", true, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.none, "time", 1.0f, "onComplete", "StartFingerAnimation1", "onCompleteTarget", this.gameObject));
    }

    private void StartFingerAnimation2()
    {
        // Pattern 2 swipes once to endPosition4 (+80 x) and twice to endPosition5 (-80 x),
        // returning home after each swipe. The loop takes 4.5 s.
        iTween.MoveTo(Finger, iTween.Hash("position", endPosition4, "isLocal", true, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.none, "time", 0.5f, "onComplete", "MoveFingerToStart2", "onCompleteTarget", this.gameObject));    
    }

    private void MoveFingerToStart2()
    {
        iTween.MoveTo(Finger, iTween.Hash("position", startPosition, "isLocal", true, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.none, "time", 1.0f, "onComplete", "MoveFingerToLeft2", "onCompleteTarget", this.gameObject));
    }

    private void MoveFingerToLeft2()
    {
        iTween.MoveTo(Finger, iTween.Hash("position", endPosition5, "isLocal", true, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.none, "time", 0.5f, "onComplete", "MoveFingerToStart2_2", "onCompleteTarget", this.gameObject));    
    }


    private void MoveFingerToStart2_2()
    {
        iTween.MoveTo(Finger, iTween.Hash("position", startPosition, "isLocal", true, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.none, "time", 1.0f, "onComplete", "MoveFingerToLeft2_2", "onCompleteTarget", this.gameObject));
    }

    private void MoveFingerToLeft2_2()
    {
        iTween.MoveTo(Finger, iTween.Hash("position", endPosition5, "isLocal", true, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.none, "time", 0.5f, "onComplete", "MoveFingerToStart2_3", "onCompleteTarget", this.gameObject));    
    }

    private void MoveFingerToStart2_3()
    {
        iTween.MoveTo(Finger, iTween.Hash("position", startPosition, "isLocal", true, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.none, "time", 1.0f, "onComplete", "StartFingerAnimation2", "onCompleteTarget", this.gameObject));
    }

    private void StartFingerAnimation3()
    {
        // Pattern 3 travels to endPosition6 in 1 s. It then makes five 0.5 s moves alternating
        // between endPosition7 and endPosition6, which lies 120 right and 60 up of endPosition7.
        // It ends on endPosition7 before a 1 s return, so the loop takes 4.5 s.
        iTween.MoveTo(Finger, iTween.Hash("position", endPosition6, "isLocal", true, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.none, "time", 1.0f, "onComplete", "MoveFingerToRightUp3", "onCompleteTarget", this.gameObject));    
    }

    private void MoveFingerToRightUp3()
    {
        iTween.MoveTo(Finger, iTween.Hash("position", endPosition7, "isLocal", true, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.none, "time", 0.5f, "onComplete", "MoveFingerToLeftDown3", "onCompleteTarget", this.gameObject));
    }

    private void MoveFingerToLeftDown3()
    {
        iTween.MoveTo(Finger, iTween.Hash("position", endPosition6, "isLocal", true, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.none, "time", 0.5f, "onComplete", "MoveFingerToRightUp3_1", "onCompleteTarget", this.gameObject));    
    }

    private void MoveFingerToRightUp3_1()
    {
        iTween.MoveTo(Finger, iTween.Hash("position", endPosition7, "isLocal", true, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.none, "time", 0.5f, "onComplete", "MoveFingerToLeftDown3_1", "onCompleteTarget", this.gameObject));
    }

    private void MoveFingerToLeftDown3_1()
    {
        iTween.MoveTo(Finger, iTween.Hash("position", endPosition6, "isLocal", true, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.none, "time", 0.5f, "onComplete", "MoveFingerToRightUp3_2", "onCompleteTarget", this.gameObject));    
    }

    private void MoveFingerToRightUp3_2()
    {
        iTween.MoveTo(Finger, iTween.Hash("position", endPosition7, "isLocal", true, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.none, "time", 0.5f, "onComplete", "MoveFingerToStart3", "onCompleteTarget", this.gameObject));
    }

    private void MoveFingerToStart3()
    {
        iTween.MoveTo(Finger, iTween.Hash("position", startPosition, "isLocal", true, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.none, "time", 1.0f, "onComplete", "StartFingerAnimation3", "onCompleteTarget", this.gameObject));
    }

    private void StartFingerAnimation4()
    {
        // The bee is shown for the 1.5 s stroke and hidden on arrival. After a 0.5 s pause the
        // finger returns in 0.5 s, so the loop takes 2.5 s.
        Bee.SetActive(true);
        iTween.MoveTo(Finger, iTween.Hash("position", endPosition8, "isLocal", true, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.none, "time", 1.5f, "onComplete", "HideBee4", "onCompleteTarget", this.gameObject));    
    }

    private void HideBee4()
    {
        Bee.SetActive(false);
        // This pause is timed by Invoke rather than by a tween, so its method name must match
        // MoveFingerToStart4 as well.
        Invoke("MoveFingerToStart4", 0.5f);
    }

    private void MoveFingerToStart4()
    {
        iTween.MoveTo(Finger, iTween.Hash("position", startPosition, "isLocal", true, "easetype", iTween.EaseType.easeInOutSine, "looptype", iTween.LoopType.none, "time", 0.5f, "onComplete", "StartFingerAnimation4", "onCompleteTarget", this.gameObject));
    }
}
