/*
 * One tile on the event overview that shows a collect target: its icon, its localized color name,
 * a done checkmark and the minigame ID it stands for, which GetMiniGameID hands back.
 */
using UnityEngine;
using System.Collections;

public class EventOverviewTarget : MonoBehaviour {

    public UISprite EventTargetSprite;
    public UILabel EventTargetLabel;
    public GameObject EventTargetCheckmark;

    private int miniGameID;

    public void InitTargetField(int id, CollectableEventItemType type,UIAtlas atlas, string spriteName, bool taskIsDone){
        miniGameID = id;
        EventTargetSprite.atlas = atlas;
        EventTargetSprite.spriteName = spriteName;
        // The key is built from the enum name, for example Event.Holi.Collectable.Pink, which
        // matches the keys EventColor uses.
        EventTargetLabel.text = Localization.Get("Event.Holi.Collectable." + type);
        EventTargetCheckmark.SetActive(taskIsDone);
        StartCoroutine(SetButtonDependingOnTaskState(taskIsDone));
    }

    private IEnumerator SetButtonDependingOnTaskState(bool taskIsDone){
        yield return new WaitForSeconds(0.1f);
        // A finished task's tile loses its collider and button behaviours a tenth of a second
        // later, so it no longer reacts as a button.
        if (taskIsDone){
            //Remove Button functionality
            Destroy(GetComponent<BoxCollider>());
            Destroy(GetComponent<TweenButtonBackground>());
            Destroy(GetComponent<UIButtonScaleWithITween>());
            Destroy(GetComponent<UIButtonSoundWithSoundController>());
        }
    }

    public int GetMiniGameID(){
        return miniGameID;
    }
}
