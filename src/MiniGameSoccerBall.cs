/*
 * Drives the soccer ball for one shot at a time. MoveTo tweens it along a path while it stays
 * kinematic. When the pre-goal zone event arrives, EnablePhysics stops the tween and hands the
 * ball to rigidbody physics. A goal event marks the round so keeper contact stays silent. Reset
 * restores the kinematic state for the next round.
 */
using UnityEngine;

public class MiniGameSoccerBall : MonoBehaviour
{

    private Vector3 startPosition;
    /// <summary>
    /// Set on the first physics handoff so the crowd sound plays once per round; Reset clears it.
    /// </summary>
    private bool playerCroudMissSound = false;
    private bool isGoal = false;

    private bool blockSound = false;

    public AudioClip BallBounceSound;
    public float BallPitchDec = 0.05f;

    private void OnEnable()
    {

        // Paired with the unsubscribes in OnDisable so a disabled ball ignores goal and zone
        // events.
        MiniGameSoccerGoal.OnGoalShoot += OnGoalShoot;
        MiniGameSoccerPreGoalZone.OnPreGoalZoneEntered += EnablePhysics;


    }

    private void OnDisable()
    {

        MiniGameSoccerGoal.OnGoalShoot -= OnGoalShoot;
        MiniGameSoccerPreGoalZone.OnPreGoalZoneEntered -= EnablePhysics;
    }

    private void Awake()
    {

    }

    void OnGoalShoot(Vector3 ballPosition)
    {

        isGoal = true;
    }

    public void EnablePhysics(Vector3 currentPosition)
    {

        iTween.Stop(this.gameObject);
        this.gameObject.rigidbody.useGravity = true;
        this.gameObject.rigidbody.isKinematic = false;

        // Pushes the ball on in its direction of travel: moving from (0,0,0) to (0,0,10) gives an
        // acceleration of (0,0,15).
        this.gameObject.rigidbody.AddForce(-(startPosition - currentPosition) * 1.5f, ForceMode.Acceleration);

        if (!playerCroudMissSound)
        {
            SoundController.Instance.Play(MiniGameSoccerController.Instance.SoundsPath + MiniGameSoccerController.Instance.SoundPeopleOhhh, SoundController.SoundLayer.Environment);
            playerCroudMissSound = true;


        }

    }
    public void MoveTo(Vector3[] path, float time = 1.5f)
    {

        // EnablePhysics needs this value, so MoveTo must run first.
        startPosition = this.gameObject.transform.position;

        iTween.MoveTo(this.gameObject, iTween.Hash("path", path, "rotation", new Vector3(500, 0, 0), "easetype", "linear", "time", time));

        iTween.RotateTo(this.gameObject, new Vector3(750, 750, 0), 2);

        SoundController.Instance.Play(MiniGameSoccerController.Instance.SoundsPath + MiniGameSoccerController.Instance.SoundShot, SoundController.SoundLayer.Fx);



    }

    public void Reset(bool isFirstRound)
    {


        this.gameObject.rigidbody.useGravity = false;
        this.gameObject.rigidbody.isKinematic = true;

        isGoal = false;
        playerCroudMissSound = false;
        this.gameObject.transform.localPosition = MiniGameSoccerController.Instance.GetBallPosForCurrentSide();
        this.gameObject.transform.localEulerAngles = Vector3.zero;

        if (audio)
            audio.pitch = 1 + BallPitchDec;
    }

    void OnCollisionEnter(Collision collision)
    {

                

        switch (collision.collider.name)
        {
            // A collider named this counts as the keeper.
            case "root_bone":
                if (!isGoal)
                    SoundController.Instance.Play(MiniGameSoccerController.Instance.SoundsPath + MiniGameSoccerController.Instance.SoundKeeperContact, SoundController.SoundLayer.Fx);
                break;
            default:

                // Adds the AudioSource on the first bounce, and only when sound is not muted.
                if (!audio && !SoundController.Instance.isMuted)
                    gameObject.AddComponent<AudioSource>();

                if (audio && !blockSound && !SoundController.Instance.isMuted)
                {
                    audio.pitch -= BallPitchDec;
                    audio.PlayOneShot(BallBounceSound);
                }
                break;
        }
       
    }
    void OnCollisionExit(Collision collision)
    {

        
        blockSound = false;


    }
}
