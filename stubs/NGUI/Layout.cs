// Stand-in for the NGUI kit's layout and scrolling parts (UIGrid, UITable, UIScrollView, UICenterOnChild, UICenterOnClick, UIWrapContent, SpringPanel, SpringPosition), written for this project's scripts.
using System.Collections.Generic;
using UnityEngine;

// Lays out the (active) children in cells of cellWidth x cellHeight, maxPerLine to a line (0: one line).
public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }
    public enum Sorting { None, Alphabetic, Horizontal, Vertical }

    public delegate void OnReposition();

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;
    public bool repositionNow;
    public OnReposition onReposition;

    protected void Start() { Reposition(); }

    protected void Update() { if (repositionNow) Reposition(); }

    // The children in their order, the inactive ones left out when hideInactive (UITable collects them the same way).
    internal static List<Transform> Children(Transform parent, bool hideInactive)
    {
        var list = new List<Transform>();
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform t = parent.GetChild(i);
            if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
        }
        return list;
    }

    public List<Transform> GetChildList()
    {
        List<Transform> list = Children(transform, hideInactive);
        if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        else if (sorting == Sorting.Horizontal) list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
        else if (sorting == Sorting.Vertical) list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
        return list;
    }

    public Transform GetChild(int index)
    {
        List<Transform> list = GetChildList();
        return index < list.Count ? list[index] : null;
    }

    public void Reposition()
    {
        repositionNow = false;
        List<Transform> list = GetChildList();
        for (int i = 0; i < list.Count; i++)
        {
            int line = maxPerLine > 0 ? i / maxPerLine : 0;
            int cell = maxPerLine > 0 ? i % maxPerLine : i;
            Vector3 pos = list[i].localPosition;
            pos = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * cell, -cellHeight * line, pos.z)
                : new Vector3(cellWidth * line, -cellHeight * cell, pos.z);
            list[i].localPosition = pos;
        }
        if (onReposition != null) onReposition();
    }
}

// Lays out the (active) children left to right by their widget sizes plus padding, columns to a row (0: one row).
public class UITable : MonoBehaviour
{
    public enum Direction { Down, Up }
    public enum Sorting { None, Alphabetic }

    public int columns;
    public Direction direction = Direction.Down;
    public Sorting sorting = Sorting.None;
    public Vector2 padding = Vector2.zero;
    public bool hideInactive = true;
    public bool repositionNow;

    protected void Start() { Reposition(); }

    protected void Update() { if (repositionNow) Reposition(); }

    public List<Transform> GetChildList()
    {
        List<Transform> list = UIGrid.Children(transform, hideInactive);
        if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        return list;
    }

    static Vector2 SizeOf(Transform t)
    {
        // Each child is measured by one UIWidget's localSize, its own or the first one found below
        // it, and counts as zero-sized without one; NGUI's table measures the combined bounds of
        // all the widgets under the child instead.
        UIWidget w = t.GetComponent<UIWidget>() ?? t.GetComponentInChildren<UIWidget>();
        return w != null ? w.localSize : Vector2.zero;
    }

    public void Reposition()
    {
        repositionNow = false;
        List<Transform> list = GetChildList();
        float x = 0f, y = 0f, rowHeight = 0f;
        for (int i = 0; i < list.Count; i++)
        {
            Vector2 size = SizeOf(list[i]);
            Vector3 pos = list[i].localPosition;
            pos.x = x + padding.x;
            pos.y = direction == Direction.Down ? -(y + padding.y) : y + padding.y;
            list[i].localPosition = pos;
            x += size.x + padding.x * 2f;
            rowHeight = Mathf.Max(rowHeight, size.y + padding.y * 2f);
            if (columns > 0 && (i + 1) % columns == 0) { x = 0f; y += rowHeight; rowHeight = 0f; }
        }
    }
}

// Scrolls its panel: Drag moves the panel (and its clip offset the other way), release stops and notifies.
public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted }
    public delegate void OnDragNotification();

    public Movement movement = Movement.Horizontal;
    public OnDragNotification onDragStarted;
    public OnDragNotification onDragFinished;
    public OnDragNotification onStoppedMoving;

    bool mPressed, mDragging, mStartSaved;
    Vector3 mStartPos;
    Vector2 mStartOffset;

    public UIPanel panel { get { return GetComponent<UIPanel>(); } }
    public bool isDragging { get { return mPressed && mDragging; } }

    void SaveStart()
    {
        if (mStartSaved) return;
        mStartSaved = true;
        mStartPos = transform.localPosition;
        UIPanel p = panel;
        if (p != null) mStartOffset = p.clipOffset;
    }

    protected void Start() { SaveStart(); }

    public void Press(bool pressed)
    {
        if (!enabled || !gameObject.activeInHierarchy) return;
        SaveStart();
        if (pressed) { mPressed = true; mDragging = false; return; }
        bool wasDragging = mDragging;
        mPressed = false;
        mDragging = false;
        if (!wasDragging) return;
        // Both callbacks fire together at the moment of release, whereas NGUI's scroll view raises
        // onStoppedMoving only after momentum and the spring back into bounds have run out.
        if (onDragFinished != null) onDragFinished();
        if (onStoppedMoving != null) onStoppedMoving();
    }

    public void Drag(Vector2 delta)
    {
        if (!enabled || !gameObject.activeInHierarchy) return;
        SaveStart();
        mPressed = true;
        if (!mDragging)
        {
            mDragging = true;
            if (onDragStarted != null) onDragStarted();
        }
        if (movement == Movement.Horizontal) delta.y = 0f;
        else if (movement == Movement.Vertical) delta.x = 0f;
        UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
        // The panel moves by exactly the scaled delta on every drag: no momentum builds up, and
        // nothing holds the content within the panel's bounds, unlike NGUI's scroll view.
        MoveRelative((Vector3)(delta * (root != null ? root.pixelSizeAdjustment : 1f)));
    }

    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        UIPanel p = panel;
        if (p != null) p.clipOffset -= new Vector2(relative.x, relative.y);
    }

    public void ResetPosition()
    {
        SaveStart();
        transform.localPosition = mStartPos;
        UIPanel p = panel;
        if (p != null) p.clipOffset = mStartOffset;
    }

    /// <summary>
    /// Empty in this stub, unlike NGUI's scroll view, which sets the attached scroll bars' values
    /// from where the content sits.
    /// </summary>
    public void UpdateScrollbars() { }

    void OnPress(bool pressed) { Press(pressed); }
    void OnDrag(Vector2 delta) { Drag(delta); }
}

// Passes presses and drags on an item to the scroll view above it.
public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    UIScrollView Find() { if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject); return scrollView; }

    void OnPress(bool pressed) { if (enabled && Find() != null) scrollView.Press(pressed); }
    void OnDrag(Vector2 delta) { if (enabled && Find() != null) scrollView.Drag(delta); }
}

// Centres the scroll view on the child nearest the panel's centre when a drag ends, or on the one asked for.
public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);

    public float springStrength = 8f;
    public OnCenterCallback onCenter;

    UIScrollView mScrollView;

    public GameObject centeredObject { get; private set; }

    void OnEnable()
    {
        mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
        if (mScrollView != null) mScrollView.onDragFinished += Recenter;
    }

    void OnDisable()
    {
        if (mScrollView != null) mScrollView.onDragFinished -= Recenter;
    }

    UIPanel FindPanel() { return mScrollView != null ? mScrollView.panel : NGUITools.FindInParents<UIPanel>(gameObject); }

    public void Recenter()
    {
        UIPanel panel = FindPanel();
        if (panel == null) return;
        Transform best = null;
        float bestDistance = float.MaxValue;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (!t.gameObject.activeInHierarchy) continue;
            float d = (panel.transform.InverseTransformPoint(t.position) - panel.viewCenter).sqrMagnitude;
            if (d < bestDistance) { bestDistance = d; best = t; }
        }
        if (best != null) CenterOn(best);
    }

    public void CenterOn(Transform target)
    {
        UIPanel panel = FindPanel();
        if (panel == null || target == null) return;
        Vector3 offset = panel.transform.InverseTransformPoint(target.position) - panel.viewCenter;
        if (mScrollView != null && mScrollView.movement == UIScrollView.Movement.Horizontal) offset.y = 0f;
        if (mScrollView != null && mScrollView.movement == UIScrollView.Movement.Vertical) offset.x = 0f;
        offset.z = 0f;
        // This jumps the panel by the whole offset at once and switches off any running
        // SpringPanel, so springStrength is never read; NGUI's CenterOn instead starts a
        // SpringPanel with springStrength so the view glides onto the child.
        SpringPanel spring = panel.GetComponent<SpringPanel>();
        if (spring != null) spring.enabled = false;
        panel.transform.localPosition -= offset;
        panel.clipOffset += new Vector2(offset.x, offset.y);
        centeredObject = target.gameObject;
        if (onCenter != null) onCenter(centeredObject);
    }
}

// A tap on the object centres the scroll view on it (through the UICenterOnChild above it).
public class UICenterOnClick : MonoBehaviour
{
    void OnClick()
    {
        UICenterOnChild center = NGUITools.FindInParents<UICenterOnChild>(gameObject);
        if (center != null && center.enabled) center.CenterOn(transform);
    }
}

// Keeps a row of children itemSize apart and wraps those that scroll off one end round to the other.
public class UIWrapContent : MonoBehaviour
{
    public int itemSize = 100;
    public bool cullContent = true; // kept; children are not switched off here

    UIScrollView mScroll;
    Vector2 mLastOffset;

    bool Horizontal
    {
        get
        {
            if (mScroll == null) mScroll = NGUITools.FindInParents<UIScrollView>(gameObject);
            return mScroll == null || mScroll.movement != UIScrollView.Movement.Vertical;
        }
    }

    public void SortAlphabetically()
    {
        List<Transform> list = UIGrid.Children(transform, false);
        list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        bool horizontal = Horizontal;
        for (int i = 0; i < list.Count; i++)
        {
            Vector3 p = list[i].localPosition;
            list[i].localPosition = horizontal ? new Vector3(i * itemSize, 0f, p.z) : new Vector3(0f, -i * itemSize, p.z);
        }
    }

    public void WrapContent()
    {
        UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
        List<Transform> list = UIGrid.Children(transform, false);
        if (panel == null || list.Count == 0) return;
        mLastOffset = panel.clipOffset;
        Vector3 center = transform.InverseTransformPoint(panel.transform.TransformPoint(panel.viewCenter));
        float extents = itemSize * list.Count * 0.5f;
        bool horizontal = Horizontal;
        foreach (Transform t in list)
        {
            Vector3 p = t.localPosition;
            float d = horizontal ? p.x - center.x : p.y - center.y;
            float shift = 0f;
            while (d + shift < -extents) shift += extents * 2f;
            while (d + shift > extents) shift -= extents * 2f;
            if (shift == 0f) continue;
            if (horizontal) p.x += shift; else p.y += shift;
            t.localPosition = p;
        }
    }

    protected void Update()
    {
        UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
        if (panel != null && panel.clipOffset != mLastOffset) WrapContent();
    }
}

// Moves a panel to a target position over frames, shifting its clip offset the other way.
public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public OnFinished onFinished;

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>() ?? go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }

    protected void Update()
    {
        Vector3 before = transform.localPosition;
        Vector3 after = Vector3.Lerp(before, target, 1f - Mathf.Exp(-strength * Time.deltaTime));
        bool done = (after - target).sqrMagnitude < 0.01f;
        if (done) after = target;
        transform.localPosition = after;
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null) panel.clipOffset -= new Vector2(after.x - before.x, after.y - before.y);
        if (!done) return;
        enabled = false;
        if (onFinished != null) onFinished();
    }
}

// Moves a transform to a target position over frames.
public class SpringPosition : MonoBehaviour
{
    public delegate void OnFinished();

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public bool worldSpace;
    public OnFinished onFinished;

    public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPosition sp = go.GetComponent<SpringPosition>() ?? go.AddComponent<SpringPosition>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }

    protected void Update()
    {
        Vector3 now = worldSpace ? transform.position : transform.localPosition;
        Vector3 next = Vector3.Lerp(now, target, 1f - Mathf.Exp(-strength * Time.deltaTime));
        bool done = (next - target).sqrMagnitude < 0.01f;
        if (done) next = target;
        if (worldSpace) transform.position = next; else transform.localPosition = next;
        if (!done) return;
        enabled = false;
        if (onFinished != null) onFinished();
    }
}
