/*
 * Plays the fly-in effect for a newly earned achievement, then hands off to the HUD button.
 * InitAchievementTweenObjectAndStartAnimations sets the sprites and places the object tiny at the
 * left edge. PlayAnimation then runs a timed sequence of iTween moves and scales: grow in, pulse,
 * fly along a path while shrinking, then punch AchievementButton.Instance and destroy this object.
 * Each stage stops the previous tweens first, so they do not fight over the transform.
 */
using System;
using UnityEngine;
using System.Collections;

public class AchievementTweenAnimation : MonoBehaviour {
	
	public UISprite AchievementBackgroundSpriteLeft;
	public UISprite AchievementBackgroundSpriteRight;
	public UISprite AchievementIconSprite;
    public GameObject FollowingFx;
    public GameObject CenterPositionFx;

    Vector3[] pathPositions;

    private float timeForTweening = 0.5f;
	
	public void InitAchievementTweenObjectAndStartAnimations(MyAchievement achievement){
		String spriteName = "bg" + achievement.GetAchievementType() + achievement.GetAchievementLevel();
		AchievementBackgroundSpriteLeft.spriteName = spriteName;
		AchievementBackgroundSpriteRight.spriteName = spriteName;
		AchievementIconSprite.spriteName = achievement.GetIconName();
		AchievementIconSprite.MakePixelPerfect();
		
		transform.localScale = Vector3.one * 0.001f;
		transform.localPosition = new Vector3 (-UIHelper.Instance.GetWidth () / 2f, 0, 0);
		
        StartCoroutine(PlayAnimation());
    }
	
	private IEnumerator PlayAnimation(){
        // With timeForTweening at 0.5, the stages last 0.25, 0.5, 1.75 and 0.5 seconds, about 3 s
        // in total.
        yield return new WaitForSeconds(timeForTweening/2);

        iTween.MoveTo (this.gameObject, iTween.Hash ("position", new Vector3(-UIHelper.Instance.GetWidth () / 2f, -UIHelper.Instance.GetHeight () / 2f, 0), "islocal",true, "looptype", iTween.LoopType.none, "easetype", iTween.EaseType.easeOutBack, "time", timeForTweening));
		iTween.ScaleTo (this.gameObject, iTween.Hash ("scale", Vector3.one * 1f, "islocal",true, "looptype", iTween.LoopType.none, "easetype", iTween.EaseType.easeOutBack, "time", timeForTweening));

        FollowingFx.SetActive(true);
        NGUITools.AddChild(this.gameObject, CenterPositionFx);

		yield return new WaitForSeconds (this.timeForTweening);
		
		iTween.Stop (this.gameObject);
		// Ping-pongs between the current scale of 1 and 0.9 for 3.5 tween periods.
		iTween.ScaleTo (this.gameObject, iTween.Hash ("scale", Vector3.one * 0.9f, "islocal",true, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeInOutSine, "time", timeForTweening));
		
		yield return new WaitForSeconds (this.timeForTweening * 3.5f);
		
		iTween.Stop (this.gameObject);

        // The path runs from the current position through a point offset by (100, 10) to the fixed
        // local point (45, -145).
        pathPositions = new Vector3[3];
        pathPositions[0] = transform.localPosition;
        pathPositions[1] = pathPositions[0] + new Vector3(100,10,0);
        
		pathPositions [2] = new Vector3 (45, -145, 0);

        iTween.MoveTo(this.gameObject, iTween.Hash("position", transform.localPosition, "islocal",true, "looptype", iTween.LoopType.none, "easetype", iTween.EaseType.easeInSine, "time", timeForTweening, "path", pathPositions,  "movetopath", false)); 


        iTween.ScaleTo (this.gameObject, iTween.Hash ("scale", Vector3.one * 0.1f, "islocal",true, "looptype", iTween.LoopType.none, "easetype", iTween.EaseType.easeInSine, "time", timeForTweening));

		yield return new WaitForSeconds (this.timeForTweening);

		// AchievementButton.Instance must be set by now, which requires the button's Awake to have
		// run.
		AchievementButton.Instance.PunshAchievementButton ();
		
		Destroy(this.gameObject);
	}
}
