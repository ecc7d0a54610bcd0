/*
 * Forwards Unity mouse events that this object's collider receives to the root of its hierarchy
 * through SendMessage, so that a parent object can react to clicks on its child parts. Each event
 * type can be switched off with its own flag.
 */
using UnityEngine;

public class KlickCallBack : MonoBehaviour {
    public bool OnMouseDownEvent = true;
    public bool OnMouseDragEvent = true;
    public bool OnMouseEnterEvent = true;
    public bool OnMouseExitEvent = true;
    public bool OnMouseUpEvent = true;

    void OnMouseDown() {
        // Skips forwarding when this object is itself the root, because otherwise it would send
        // OnMouseDown to itself and call this method again.
        if(gameObject.transform.root != null && gameObject.transform.root != gameObject.transform && OnMouseDownEvent) {
            // DontRequireReceiver stops Unity from logging an error when no component on the root
            // defines the method.
            gameObject.transform.root.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnMouseDrag() {
        if(gameObject.transform.root != null && gameObject.transform.root != gameObject.transform && OnMouseDragEvent) {
            gameObject.transform.root.SendMessage("OnMouseDrag", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnMouseEnter() {
        if(gameObject.transform.root != null && gameObject.transform.root != gameObject.transform && OnMouseEnterEvent) {
            gameObject.transform.root.SendMessage("OnMouseEnter", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnMouseExit() {
        if(gameObject.transform.root != null && gameObject.transform.root != gameObject.transform && OnMouseExitEvent) {
            gameObject.transform.root.SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnMouseUp() {
        if(gameObject.transform.root != null && gameObject.transform.root != gameObject.transform && OnMouseUpEvent) {
            gameObject.transform.root.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
        }
    }
}
