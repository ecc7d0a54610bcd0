/*
 * Moves the spawned object from where it sits to a point near the top-left of the screen while
 * shrinking it to a tenth of its size. The object then gives the level button a short punch scale
 * and destroys itself. The animation starts from Awake, so it begins as soon as the object exists.
 */
using UnityEngine;
using System.Collections;

public class EnvXpBoostTweenAnimation : MonoBehaviour
{
	/// Public variables.

	public GameObject FollowingFx;

	/// Private variables.
	private Vector3[] pathPositions;
	
	private float timeForTweening = 1f;
	private float timeForPunshTweening = 0.3f;
	private Vector3 punshScale = new Vector3(1.2f, 1.2f, 1f);

   	#region Unity's methods.

	private void Awake()
	{
		StartCoroutine(PlayAnimation());
	}

	#endregion
	/// Private methods.
	private IEnumerator PlayAnimation()
	{
		FollowingFx.SetActive(true);
		// Reads localPosition only after the end of the frame, so a position set right after
		// instantiation is the start point.
		yield return new WaitForEndOfFrame();

		pathPositions = new Vector3[2];
		pathPositions[0] = transform.localPosition;
        // With a width of 640 and a height of 360 from UIHelper, the target is (-515, 210).
        pathPositions[1] = new Vector3(-UIHelper.Instance.GetWidth() + 125f, UIHelper.Instance.GetHeight() - 150f, 0f);

		iTween.MoveTo(gameObject, iTween.Hash("position", transform.localPosition,
									 		  "islocal", true, 
									 		  "looptype", iTween.LoopType.none, 
									 		  "easetype", iTween.EaseType.easeInSine,
									 		  "time", timeForTweening, 
									 		  "path", pathPositions, 
									 		  "movetopath",false));
		
        iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one * 0.1f,
											   "islocal", true,
											   "looptype", iTween.LoopType.none,
											   "easetype", iTween.EaseType.easeInSine,
											   "time", timeForTweening));
		
		// Waits for both 1 s tweens to finish before the punch.
		yield return new WaitForSeconds(timeForTweening);
		
		iTween.PunchScale(GUIController.Instance.PanelLevelButton, iTween.Hash("amount", punshScale,
															"looptype", iTween.LoopType.none,
															"easetype", iTween.EaseType.linear,
															"time", timeForPunshTweening));
		// The punch runs on the level button, so destroying this object does not cut it short.
		Destroy(gameObject);
	}
}
