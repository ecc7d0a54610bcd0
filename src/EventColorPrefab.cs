/*
 * Holds the type and color of the dragged copy spawned by EventColor, tints its sprite with that
 * color and exposes both values read-only. Target fields recognize the copy by this component.
 */
using UnityEngine;

public class EventColorPrefab : MonoBehaviour {

    public UISprite Sprite;

    private CollectableEventItemType collectableEventItemType;
    private Color collectableColor;

    //Getter
    //=======================================================

    public void InitEventColorPrefab(CollectableEventItemType type, Color color){
        collectableEventItemType = type;
        collectableColor = color;
        Sprite.color = color;
        DebugController.Log("### Sprite: " + Sprite.name);
    }

    public Color CollectableColor{
        get { return collectableColor;}
    }

    public CollectableEventItemType CollectableEventItemType{
        get { return collectableEventItemType;}
    }
}
