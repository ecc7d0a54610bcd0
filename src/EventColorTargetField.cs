/*
 * One colorable field of the puzzle. Trigger contact with a dragged copy marks it hovered and
 * makes EventPuzzle highlight every field that shares its letter. On drop, FillTargetField colors
 * it and tweens it from a near-zero scale to full size, after which EventPuzzle rechecks
 * completion. InitField must run first, because the triggers and the animation call the stored
 * manager.
 */
using UnityEngine;
using System.Collections;

public class EventColorTargetField : MonoBehaviour {

    public CollectableEventItemType CollectableEventItemType;
    public UISprite FieldSprite;

    private bool mouseOver;
    private CollectableEventItemType targetCollectableEventItemType;
    private Color targetColor;
    private bool colorized;
    private string letter;
    private float timeForTweening = 0.4f;

    private EventPuzzle eventPuzzle;

    //Getter
    //=======================================================
    public bool Colorized{
        get { return colorized;}
    }

    public string Letter{
        get { return letter;}
    }

    public Color TargetColor{
        get { return targetColor;}
    }

    void OnTriggerEnter(Collider coll){
        if (coll.GetComponent<EventColorPrefab>() != null){
            mouseOver = true;
            eventPuzzle.HighlightFields(letter);
        }
    }

    void OnTriggerExit(Collider coll){
        mouseOver = false;
        eventPuzzle.DeHighlightFields(letter);
    }

    public void InitField(EventPuzzle manager, string sign){
        eventPuzzle = manager;
        letter = sign;
        colorized = false;
        FieldSprite.color = Color.white;
        // An uncolored field sits white at scale 0.01, so it is practically hidden until it is
        // highlighted or filled.
        FieldSprite.gameObject.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
    }

    public bool FillTargetField(Color collectableColor, bool forceColor = false){
        // Both branches clear the hover flag, so every later drop needs fresh trigger contact.
        // forceColor lets EventPuzzle fill same-letter fields that were not under the pointer.
        if (mouseOver || forceColor){
            StartFillAnimation(collectableColor);
            mouseOver = false;
            return true;
        }
        else{
            mouseOver = false;
            return false;
        }
    }

    public void HighlightField(){
        FieldSprite.color = new Color(0.8f, 0.8f, 0.8f);
        FieldSprite.gameObject.transform.localScale = Vector3.one;
    }

    public void DeHighlightField(){
        // Leaving restores either the filled look or the hidden blank look, undoing
        // HighlightField's gray full-size preview.
        if (Colorized){
            FieldSprite.color = TargetColor;
            FieldSprite.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        else{
            FieldSprite.color = Color.white;
            FieldSprite.gameObject.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        }
    }

    //Help methods
    //=========================================================

    private void StartFillAnimation(Color collectableColor){
        FieldSprite.gameObject.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        FieldSprite.color = collectableColor;
        targetColor = collectableColor;
        colorized = true;
        StartCoroutine(EndFillAnimation());
    }

    IEnumerator EndFillAnimation(){
        iTween.ScaleTo(FieldSprite.gameObject, iTween.Hash(
            "scale", Vector3.one,
            "easeType", iTween.EaseType.easeOutBack,
            "time", timeForTweening));

        // After the 0.4 s tween the scale is set to exactly one, and only then does EventPuzzle
        // check whether all fields are colorized.
        yield return new WaitForSeconds(timeForTweening);
        FieldSprite.gameObject.transform.localScale = Vector3.one;
        eventPuzzle.CheckFieldsAfterColorized();
    }
}
