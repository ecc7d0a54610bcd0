/*
 * Shows a floating percentage label and a random motivational label that grow, rise and fade, and
 * then destroys its own object. Enabling the object starts the sequence after a random 0.05–0.25 s
 * delay. The motivation label scales and moves over three seconds, and this object moves up on a
 * tween whose completion destroys it. Fading starts two seconds in, which leaves one second of
 * fade. InitLabel sets the percentage text.
 */
using System;
using UnityEngine;

using Random = UnityEngine.Random;

public class FullNeedsAnimationTween : MonoBehaviour {
	
	public UILabel Label;
	public UILabel MotivationLabel;

	// Update is called once per frame
	void Update () {

	    if (startAlphaTween)
	    {
            // Lerping toward 0 by 2.5 × deltaTime removes a fixed share of the remaining alpha
            // each frame, about 4% at 60 fps. The label therefore approaches 0 but does not reach
            // it before the object is destroyed.
            Label.alpha = Mathf.Lerp(Label.alpha, 0f, Time.deltaTime*2.5f);
            if (MotivationLabel.gameObject.activeInHierarchy)
            {
                MotivationLabel.alpha = Mathf.Lerp(MotivationLabel.alpha, 0f, Time.deltaTime * 2.5f);
            }
	    }
	
	}

	public void InitLabel(string needValue)
	{
		Label.text = needValue + "%";
	}

    private float timeForTweening = 3.0f;
    private bool startAlphaTween = false;

    private void OnEnable()
    {
        Invoke("StartLabelAnimation", Random.Range(.05f, .25f));
    }

    
    private void StartLabelAnimation()
    {
        float height = Random.Range(250f, 300);

        // The int overload excludes the upper bound, so the key ends in 1, 2, 3 or 4.
        MotivationLabel.text = Localization.Get("Minigame.Motivation." + Random.Range(1, 5));
        MotivationLabel.gameObject.SetActive(true);
        MotivationLabel.gameObject.transform.localScale = new Vector3(.01f, .01f, 1);
        iTween.ScaleTo(MotivationLabel.gameObject, iTween.Hash("scale", Vector3.one*2f, "time", timeForTweening, "isLocal", true, "easetype", iTween.EaseType.easeOutSine)); 
        iTween.MoveTo(MotivationLabel.gameObject, iTween.Hash("y", -height + 10f, "time", timeForTweening, "isLocal", true, "easetype", iTween.EaseType.linear));
        
        Label.gameObject.SetActive(true);
        iTween.MoveTo(this.gameObject, iTween.Hash("y", height, "time", timeForTweening, "isLocal", true, "easetype", iTween.EaseType.linear, "onComplete", "DestroyGameObject", "onCompleteTarget", this.gameObject));

        Invoke("StartAlphaAnimation", 2.0f);
    }

    private void StartAlphaAnimation()
    {
        startAlphaTween = true;
    }

    private void DestroyGameObject()
    {
        iTween.Stop(this.gameObject);
        Destroy(this.gameObject);
    }

}
