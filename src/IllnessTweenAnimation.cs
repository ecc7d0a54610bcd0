/*
 * Plays a one-shot illness icon animation, starting each time the object is enabled. The sprite is
 * shrunk almost to nothing, a centre effect is spawned as a child, and the coroutine then scales
 * the sprite up to 2x, back to 1x, and into a looping 1x to 1.3x pulse. Next it switches on the
 * following effect and moves the whole object along a four-point curve toward the bottom-left of
 * the screen while shrinking it, then destroys itself. Every wait is a multiple of
 * timeForTweening, so the steps play in a fixed order, about 4 s in total.
 */
using System.Collections;
using UnityEngine;

public class IllnessTweenAnimation : MonoBehaviour
{
    public UISprite ProtectionTypeSprite;
    public GameObject FollowingFx;
    public GameObject CenterPositionFx;

    /// <summary>
    /// Base length in seconds of each tween step; every wait in PlayAnimation is a multiple of it,
    /// so changing it rescales the whole sequence (0.5 gives about 4 s before Destroy).
    /// </summary>
    float timeForTweening = 0.5f;
    Vector3[] pathPositions;

    /// <summary>
    /// Runs on every activation, so re-enabling the object starts the sequence again.
    /// </summary>
    private void OnEnable()
    {
        InitIllnessTweenObjectAndStartAnimations();
    }

    public void InitIllnessTweenObjectAndStartAnimations()
    {
        // A thousandth of full size keeps the sprite effectively invisible until the scale-up
        // tween grows it.
        ProtectionTypeSprite.transform.localScale = Vector3.one * 0.001f;
        StartCoroutine(PlayAnimation());
    }

    IEnumerator PlayAnimation()
    {
        ProtectionTypeSprite.transform.localScale = Vector3.one * 0.001f;
        // The centre effect is a child, so the Destroy at the end removes it too.
        NGUITools.AddChild(gameObject, CenterPositionFx);
        yield return new WaitForSeconds(timeForTweening);
        // scale up animation
        iTween.ScaleTo(ProtectionTypeSprite.gameObject, iTween.Hash("scale", Vector3.one * 2.0f, "islocal", true, "easetype", iTween.EaseType.easeOutBack, "time", timeForTweening));
        yield return new WaitForSeconds(timeForTweening);
        // scale down animation
        iTween.ScaleTo(ProtectionTypeSprite.gameObject, iTween.Hash("scale", Vector3.one, "islocal", true, "easetype", iTween.EaseType.easeInOutSine, "time", timeForTweening));
        yield return new WaitForSeconds(timeForTweening);
        // pulsar animation
        iTween.Stop(gameObject);
        // Ping-pongs between the current scale of 1 and 1.3, one leg per 0.5 s; the one-second
        // wait below covers one full swing out and back.
        iTween.ScaleTo(ProtectionTypeSprite.gameObject, iTween.Hash("scale", Vector3.one * 1.3f, "islocal", true, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeInOutSine, "time", timeForTweening));
        yield return new WaitForSeconds(timeForTweening * 2);
        // stop animation
        iTween.Stop(gameObject);
        yield return new WaitForSeconds(timeForTweening);

        // flying animation to pre inventory
        FollowingFx.SetActive(true);
        pathPositions = new Vector3[4];
        pathPositions[0] = transform.localPosition; // start position 
        // y lies one seventh of the screen height below centre; for a height of 768 that is about
        // -109.7.
        pathPositions[1] = new Vector3(pathPositions[0].x - 10f, -UIHelper.Instance.GetHeight() / 7.0f, 0); // start with -10 x offset
        pathPositions[2] = new Vector3(50f, -UIHelper.Instance.GetHeight() / 7.0f, 0); // set starting direction
        // 240 units right of the left edge and 47 above the bottom edge; for a 1024x768 UI this is
        // (-272, -337).
        pathPositions[3] = new Vector3(-UIHelper.Instance.GetWidth() / 2f + 240f, -(UIHelper.Instance.GetHeight() / 2f) + 47f, 0);     // end on hygiene button

        // With a path given, iTween follows pathPositions; movetopath false skips a separate move
        // to the first point, which is the current position anyway.
        iTween.MoveTo(gameObject, iTween.Hash("position", transform.localPosition, "islocal", true, "easetype", iTween.EaseType.easeInSine, "time", timeForTweening * 2, "path", pathPositions, "movetopath", false));
        // The shrink to a tenth uses the same 1 s as the flight, so both finish before the final
        // wait ends.
        iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one * 0.1f, "islocal", true, "easetype", iTween.EaseType.easeInSine, "time", timeForTweening * 2));
        yield return new WaitForSeconds(timeForTweening * 2);

        // remove innstance
        Destroy(gameObject);
    }

}
