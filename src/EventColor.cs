/*
 * Turns a color source on the puzzle into a drag handle. Pressing it spawns a tinted copy from
 * ColorPrefab under PanelParent, FixedUpdate keeps that copy under the pointer, and releasing asks
 * the EventPuzzle stored in InitEventColor to fill the fields the copy is over, then destroys the
 * copy. InitEventColor must run before the first press, since the drop relies on the stored
 * manager, type and color.
 */
using UnityEngine;

public class EventColor : MonoBehaviour {

    public UISprite EventColorSprite;
    public GameObject PanelParent;
    public GameObject ColorPrefab;

    private GameObject colorPrefab;

    //Managers
    private EventPuzzle eventPuzzle;

    private CollectableEventItemType collectableEventItemType;
    private Color collectableColor;
    private bool onDrag;
    private bool initPrefab;
    private Vector3 initPosition;
    private string spriteColor;

    private UILabel labelColor;

    /// <summary>
    /// NGUI calls this on press and on release. The initPrefab flag stops a second press from
    /// spawning another copy, and a release with no copy does nothing.
    /// </summary>
    void OnPress(bool pressed){
        if (pressed){
            if (!initPrefab){
                InitPrefab();
            }
        }
        else{
            if (initPrefab){
                OnDrop();
            }
        }
    }

    void FixedUpdate(){
        if (onDrag){
            Vector3 mousePos = Input.mousePosition;
            // Screen pixels are scaled into the panel's local space. With both factors at 0.5, a
            // pointer at (800, 400) places the copy at (400, 200).
            mousePos.x *= UIHelper.Instance.GetWidthOffsetFactor();
            mousePos.y *= UIHelper.Instance.GetHeightOffsetFactor();
            colorPrefab.transform.localPosition = mousePos;
        }
    }

    //Init Methods
    //========================================================
    public void InitEventColor(CollectableEventItemType type, string sprite, Color color, EventPuzzle manager){
        eventPuzzle = manager;
        collectableEventItemType = type;
        collectableColor = color;
        spriteColor = sprite;
        EventColorSprite.spriteName = spriteColor;
        labelColor = GetComponentInChildren<UILabel>();

        // Only the six listed types get a localized caption. Any other value leaves the label text
        // as it was.
        switch (type){
            case CollectableEventItemType.Blue:
                labelColor.text = Localization.Get("Event.Holi.Collectable.Blue");
                break;
            case CollectableEventItemType.Green:
                labelColor.text = Localization.Get("Event.Holi.Collectable.Green");
                break;
            case CollectableEventItemType.Orange:
                labelColor.text = Localization.Get("Event.Holi.Collectable.Orange");
                break;
            case CollectableEventItemType.Violet:
                labelColor.text = Localization.Get("Event.Holi.Collectable.Violet");
                break;
            case CollectableEventItemType.Pink:
                labelColor.text = Localization.Get("Event.Holi.Collectable.Pink");
                break;
            case CollectableEventItemType.Yellow:
                labelColor.text = Localization.Get("Event.Holi.Collectable.Yellow");
                break;
        }
    }

    //Help Methods
    //======================================================
    private void InitPrefab(){
        initPrefab = true;
        colorPrefab = NGUITools.AddChild(PanelParent, ColorPrefab);
        colorPrefab.GetComponent<EventColorPrefab>().InitEventColorPrefab(collectableEventItemType, collectableColor);
        onDrag = true;
    }

    private void OnDrop(){
        onDrag = false;
        initPrefab = false;
        DebugController.Log("eventPuzzle: " + eventPuzzle);
        // The fill check runs before the copy is destroyed, while the hover flags that the copy's
        // trigger contacts set on the fields are still in place.
        eventPuzzle.CheckFieldsAfterOnDrop(collectableColor);
        Destroy(colorPrefab);
    }
}
