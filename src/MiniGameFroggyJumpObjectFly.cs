/*
 * Controls a fly pickup that reacts to the Player-tagged object. When the frog comes within 2
 * units, the fly tweens sideways for 5 seconds and is then destroyed. If the frog gets within 0.8
 * units first, the fly asks the controller to start special fly mode at its height and is
 * destroyed at once. Play-state events pause, resume or remove it, and each removal path here
 * unsubscribes from that event.
 */
using System.Collections;
using UnityEngine;

public class MiniGameFroggyJumpObjectFly : MonoBehaviour
{
    public int FlyDirection = 1;

    private GameObject frog = null;
    private bool canCheckDistanceToFrog = false;
    private bool flyIsMoving = false;
    private float timeForFlyTweening = 5f;

    #region monobehaviour

    private void OnEnable()
    {
        frog = GameObject.FindGameObjectWithTag("Player");
        canCheckDistanceToFrog = true;

        // Flies placed left of x = 0 head left; otherwise the field keeps its value, 1 by default,
        // and the y rotation of 90 or -90 turns the fly to face its direction.
        if(transform.position.x < 0)
        {
            FlyDirection = -1;
        }

        MiniGameFroggyJumpController.OnChangePlayState += SetFlyDependingOnPlayState;

        transform.localScale = Vector3.one;

        transform.localEulerAngles = new Vector3(0f, 90 * FlyDirection, 0f);
        canCheckDistanceToFrog = true;
    }

    private void Update()
    {
        if (canCheckDistanceToFrog)
        {
            CheckDistanceToFrog();
        }
    }

    #endregion

    private void CheckDistanceToFrog()
    {
        if (frog == null)
        {
            return;
        }

        float distance = Mathf.Abs((frog.transform.position - transform.position).magnitude);
        if (distance < 0.8f)
        {
            HideFlyAndStartSpecialFlyMode();
        }
        else if (!flyIsMoving && distance < 2f)
        {
            StartCoroutine(StartFlyMovement());
        }
    }

    private IEnumerator StartFlyMovement()
    {
        // Guards against a second start; the Update check also requires flyIsMoving to be false.
        if (flyIsMoving) yield break;
        flyIsMoving = true;
        // Moves only x, to 3 on the fly's own side of x = 0 (-3 when FlyDirection is -1), over
        // timeForFlyTweening seconds.
        iTween.MoveTo(gameObject, iTween.Hash("x", 3f * FlyDirection, "easetype", iTween.EaseType.easeInOutSine, "time", timeForFlyTweening));
        yield return new WaitForSeconds(timeForFlyTweening);

        canCheckDistanceToFrog = false;

        StopMovementAndDestroyFly();
    }

    private void HideFlyAndStartSpecialFlyMode()
    {
        MiniGameFroggyJumpController.Instance.InitObjectsForSpecialFlyMode(transform.position.y);
        canCheckDistanceToFrog = false;

        // Shrunk to near zero so it vanishes in the same frame it is caught.
        transform.localScale = Vector3.one * 0.001f;
        StopMovementAndDestroyFly();
    }

    private void SetFlyDependingOnPlayState(MiniGameFroggyJumpController.PlayState playState)
    {
        switch(playState)
        {
            case MiniGameFroggyJumpController.PlayState.Pause:
            case MiniGameFroggyJumpController.PlayState.Miss:
            case MiniGameFroggyJumpController.PlayState.SecondChance:
                canCheckDistanceToFrog = false;
                break;
            case MiniGameFroggyJumpController.PlayState.Init:
            case MiniGameFroggyJumpController.PlayState.Stop:
            case MiniGameFroggyJumpController.PlayState.Exit:
                canCheckDistanceToFrog = false;
                StopMovementAndDestroyFly();
                break;
            case MiniGameFroggyJumpController.PlayState.Play:
                canCheckDistanceToFrog = true;
                break;
        }
    }

    private void StopMovementAndDestroyFly()
    {
        // Unsubscribes here because this class has no OnDisable or OnDestroy to do it.
        MiniGameFroggyJumpController.OnChangePlayState -= SetFlyDependingOnPlayState;
        iTween.Stop(gameObject);
        Destroy(gameObject);
    }
}
