/*
 * Lets an NGUI widget be dragged and dropped into containers. On the first drag call OnDrag
 * remembers the current parent and moves the item under UIDragDropRoot.root, and later calls move
 * it by the scaled delta. On release OnPress calls Drop, which parents the item to the
 * UIDragDropContainer under UICamera.lastHit, or back to the remembered parent. Awake caches the
 * transform and the UIRoot of the object tagged "GUI" that the other handlers rely on.
 */
using UnityEngine;

public class DragDropInventoryItem : MonoBehaviour
{
    public GameObject prefab;
    private UIRoot uiroot;
    private UISlider dragPanel;
    private Transform mTrans;
    private bool mIsDragging;
    private Transform mParent;
    private int guiheight = 1;

    private void UpdateTable()
    {
    }

    private void Drop()
    {
        // Is there a droppable container?
        Collider col = UICamera.lastHit.collider;
        // The container is null when nothing was hit or when the hit object has no
        // UIDragDropContainer.
        UIDragDropContainer container = col ? col.gameObject.GetComponent<UIDragDropContainer>() : null;

        if (container != null)
        {
            mTrans.parent = container.transform;
            Vector3 pos = mTrans.localPosition;
            // Inside a container the item keeps its x, sits at local y 10 and is flattened to z 0.
            pos.y = 10;
            pos.z = 0f;
            mTrans.localPosition = pos;
        }
        else
        {
            mTrans.parent = mParent;
        }
        UpdateTable();
        // CheckParent goes to this object and its children so they can react to the new parent.
        BroadcastMessage("CheckParent", SendMessageOptions.DontRequireReceiver);
    }

    private void Awake()
    {
        mTrans = transform;
        dragPanel = NGUITools.FindInParents<UISlider>(gameObject);
        GameObject root = GameObject.FindGameObjectWithTag("GUI");
        uiroot = root.GetComponent<UIRoot>();
    }

    // Custom handler for when the drag operation begins

    private void OnDrag(Vector2 delta)
    {
        // Touch ids of -2 and below are ignored, so only id -1 and touches from 0 up drag the
        // item.
        if (UICamera.currentTouchID > -2)
        {
            // The first call only reparents. Later calls scale the pixel delta by manualHeight /
            // Screen.height, which is cached once because guiheight starts at 1. For example, with
            // manualHeight 720 and a 1440 px screen, a 10 px move shifts the item by 5 units.
            if (!mIsDragging)
            {
                mIsDragging = true;
                // Drop restores this parent when the release is not over a container.
                mParent = mTrans.parent;
                mTrans.parent = UIDragDropRoot.root;

                Vector3 pos = mTrans.localPosition;
                pos.z = 0f;
                mTrans.localPosition = pos;

                BroadcastMessage("CheckParent", SendMessageOptions.DontRequireReceiver);
            }
            else { if (guiheight == 1) guiheight = uiroot.manualHeight; mTrans.localPosition += (Vector3)delta * guiheight / Screen.height; }
        }
    }

    // Custom handler for when the drag and drop operation finished
    private void OnPress(bool isPressed)
    {
        // The flag is captured before it is cleared, so Drop runs only after a real drag and a
        // plain tap changes nothing.
        bool wasDragging = mIsDragging;
        mIsDragging = false;

        // The item's own collider is off while it is pressed, so the collider that Drop reads from
        // UICamera.lastHit on release is not this item's.
        Collider col = collider;

        if (col != null)
            col.enabled = !isPressed;

        if (!isPressed)
        {
            if (wasDragging) Drop();
            if (dragPanel != null)
            {
                dragPanel.enabled = true;
            }
        }
    }
}
