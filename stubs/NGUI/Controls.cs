// Stand-in for the NGUI kit's input parts (UICamera, UIToggle, UIProgressBar, UISlider, UIInput, UIDragDropItem/Container/Root), written for this project's scripts.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Delivers the kit's events. Nothing is ray cast: the host or a test names the GameObject a tap lands on,
// and the static helpers set the event state and send the message to it as a tap would. An object whose
// collider is switched off, or that is inactive, gets nothing (a tap could not hit it); the helpers say
// whether the message went out.
public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 pos;
        public Vector2 lastPos;
        public Vector2 delta;
        public Vector2 totalDelta;
        public GameObject current;
        public GameObject pressed;
        public GameObject dragged;
        public bool dragStarted;
    }

    public bool allowMultiTouch = true;

    public static MouseOrTouch currentTouch = new MouseOrTouch();
    public static int currentTouchID = -1;
    public static RaycastHit lastHit;
    public static Vector2 lastTouchPosition = Vector2.zero;
    public static GameObject hoveredObject;
    public static GameObject selectedObject;
    public static bool isDragging;

    /// <summary>
    /// With no UICamera in the scene, this stub falls back to Camera.main. NGUI instead takes the
    /// camera of its own event-handling UICamera and gives null when there is none.
    /// </summary>
    public static Camera mainCamera
    {
        get
        {
            foreach (UICamera c in FindObjectsOfType<UICamera>())
                if (c.camera != null) return c.camera;
            return Camera.main;
        }
    }

    public static bool CanReceive(GameObject go)
    {
        if (go == null || !go.activeInHierarchy) return false;
        Collider c = go.collider;
        return c == null || c.enabled;
    }

    static void Hit(GameObject go)
    {
        RaycastHit hit = new RaycastHit();
        if (go != null)
        {
            hit.collider = go.collider;
            hit.point = go.transform.position;
        }
        lastHit = hit;
        hoveredObject = go;
        currentTouch.current = go;
    }

    // Sends a message to the object as the kit does (no receiver needed).
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go != null && go.activeInHierarchy) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }

    public static bool Press(GameObject go, bool pressed)
    {
        if (pressed)
        {
            if (!CanReceive(go)) return false;
            Hit(go);
            currentTouch.pressed = go;
            currentTouch.dragged = go;
            currentTouch.dragStarted = false;
            currentTouch.totalDelta = Vector2.zero;
            if (selectedObject != go) Select(go);
            Notify(go, "OnPress", true);
            return true;
        }
        if (go == null) return false;
        currentTouch.pressed = null;
        currentTouch.dragged = null;
        isDragging = false;
        Notify(go, "OnPress", false);
        return true;
    }

    // Lets go of a pressed (dragged) object over another: OnPress(false) to the pressed one, then OnDrop to the one below.
    public static bool Release(GameObject go, GameObject over)
    {
        if (go == null) return false;
        Hit(over);
        Press(go, false);
        if (over != null && over != go && CanReceive(over)) Notify(over, "OnDrop", go);
        return true;
    }

    public static bool Click(GameObject go)
    {
        if (!CanReceive(go)) return false;
        Hit(go);
        Notify(go, "OnClick", null);
        return true;
    }

    // A whole tap: press, release and click.
    public static bool Tap(GameObject go)
    {
        if (!Press(go, true)) return false;
        Press(go, false);
        if (CanReceive(go)) Notify(go, "OnClick", null);
        return true;
    }

    public static bool Drag(GameObject go, Vector2 delta)
    {
        if (go == null || !go.activeInHierarchy) return false;
        isDragging = true;
        currentTouch.dragged = go;
        currentTouch.dragStarted = true;
        currentTouch.lastPos = currentTouch.pos;
        currentTouch.pos += delta;
        currentTouch.delta = delta;
        currentTouch.totalDelta += delta;
        lastTouchPosition = currentTouch.pos;
        Notify(go, "OnDrag", delta);
        return true;
    }

    public static bool Drop(GameObject go, GameObject dragged)
    {
        if (!CanReceive(go)) return false;
        Hit(go);
        Notify(go, "OnDrop", dragged);
        return true;
    }

    public static bool Hover(GameObject go, bool isOver)
    {
        if (!CanReceive(go)) return false;
        if (isOver) Hit(go); else if (hoveredObject == go) hoveredObject = null;
        Notify(go, "OnHover", isOver);
        return true;
    }

    public static bool Select(GameObject go)
    {
        if (selectedObject == go) return go != null;
        if (selectedObject != null) Notify(selectedObject, "OnSelect", false);
        selectedObject = go;
        if (go != null) Notify(go, "OnSelect", true);
        return go != null;
    }
}

public class UIToggle : MonoBehaviour
{
    static readonly List<UIToggle> s_list = new List<UIToggle>();
    public static UIToggle current;

    public int group;
    public UIWidget activeSprite;
    public bool startsActive;
    public bool optionCanBeNone;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    bool mIsActive;
    bool mStarted;

    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        // This stub calls Set for any value once started, so setting false turns off a grouped
        // toggle even without optionCanBeNone. NGUI's setter ignores false for a grouped toggle
        // unless optionCanBeNone is set.
        set { if (!mStarted) startsActive = value; else Set(value, true); }
    }

    void OnEnable() { if (!s_list.Contains(this)) s_list.Add(this); }
    void OnDisable() { s_list.Remove(this); }

    protected void Start()
    {
        if (mStarted) return;
        mStarted = true;
        Set(startsActive, false);
    }

    void OnClick()
    {
        if (!enabled) return;
        Start();
        value = group == 0 || optionCanBeNone ? !mIsActive : true;
    }

    void Set(bool state, bool notify)
    {
        if (state && group != 0)
            foreach (UIToggle other in s_list.ToArray())
                if (other != this && other.group == group && other.mIsActive) other.Set(false, true);
        bool changed = mIsActive != state;
        mIsActive = state;
        // The check sprite's alpha changes at once in this stub. NGUI fades it with a TweenAlpha
        // unless instantTween is set or the toggle is inactive.
        if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
        if (!changed || !notify) return;
        UIToggle prev = current;
        current = this;
        EventDelegate.Execute(onChange);
        current = prev;
    }
}

public class UIProgressBar : MonoBehaviour
{
    public static UIProgressBar current;

    public UIWidget foregroundWidget;
    public UIWidget backgroundWidget;
    public int numberOfSteps;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] protected float mValue = 1f;

    public float value
    {
        get { return numberOfSteps > 1 ? Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1) : mValue; }
        set
        {
            float before = this.value;
            mValue = Mathf.Clamp01(value);
            if (Mathf.Approximately(before, this.value)) { ForceUpdate(); return; }
            ForceUpdate();
            UIProgressBar prev = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = prev;
        }
    }

    // A filled foreground sprite shows the value as its fill amount.
    public void ForceUpdate()
    {
        UIBasicSprite sprite = foregroundWidget as UIBasicSprite;
        if (sprite != null && sprite.type == UIBasicSprite.Type.Filled) sprite.fillAmount = value;
    }

    protected void Start() { ForceUpdate(); }
}

/// <summary>
/// Unlike NGUI, this stub's slider has no thumb or input handling of its own: pressing, dragging or
/// keys on it do not change the value, and only setting value does.
/// </summary>
public class UISlider : UIProgressBar
{
}

public class UIInput : MonoBehaviour
{
    public static UIInput current;

    public UILabel label;
    public int characterLimit;
    public string defaultText;
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] protected string mValue = "";

    /// <summary>
    /// This is a plain flag in this stub. In NGUI, reading it tells whether this input is the one
    /// selected, and setting it selects or deselects the input through UICamera.selectedObject.
    /// </summary>
    public bool isSelected { get; set; }

    public string value
    {
        get { return mValue; }
        set
        {
            string v = value ?? "";
            if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
            if (mValue == v) return;
            mValue = v;
            UpdateLabel();
            UIInput prev = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = prev;
        }
    }

    protected void Start()
    {
        if (defaultText == null && label != null) defaultText = label.text;
        if (!string.IsNullOrEmpty(mValue)) UpdateLabel();
    }

    public void UpdateLabel()
    {
        if (label == null) return;
        label.text = string.IsNullOrEmpty(mValue) && defaultText != null ? defaultText : mValue;
    }

    // What pressing the keyboard's return does.
    public void Submit()
    {
        UIInput prev = current;
        current = this;
        EventDelegate.Execute(onSubmit);
        current = prev;
    }

    void OnSelect(bool selected) { if (enabled) isSelected = selected; }
}

// The drag-drop root: dragged items are moved under it while they are dragged.
public class UIDragDropRoot : MonoBehaviour
{
    public static Transform root;

    void OnEnable() { root = transform; }
    void OnDisable() { if (root == transform) root = null; }
}

public class UIDragDropContainer : MonoBehaviour
{
    public Transform reparentTarget;
}

// Pressing and dragging the object drags it (under UIDragDropRoot); letting go drops it into the container
// below (UICamera.hoveredObject) or puts it back where it was.
public class UIDragDropItem : MonoBehaviour
{
    /// <summary>
    /// This stub has no PressAndHold choice, which NGUI's Restriction has; it makes dragging wait
    /// for a press held for a while.
    /// </summary>
    public enum Restriction { None, Horizontal, Vertical }

    public Restriction restriction = Restriction.None;
    public bool cloneOnDrag;

    protected Transform mTrans;
    protected Transform mParent;
    protected Collider mCollider;
    protected Collider mCollider2D; // the engine stand-in has no 2D physics; stays null
    protected UIButton mButton;
    protected UIRoot mRoot;
    protected UIGrid mGrid;
    protected UITable mTable;
    protected UIDragScrollView mDragScrollView;
    protected bool mPressed;
    protected bool mDragging;
    protected UIDragDropItem mClone;

    protected void Init()
    {
        if (mTrans != null) return;
        mTrans = transform;
        mCollider = collider;
        mButton = GetComponent<UIButton>();
        mDragScrollView = GetComponent<UIDragScrollView>();
    }

    protected void Start() { Init(); }

    protected virtual void OnPress(bool isPressed)
    {
        Init();
        if (isPressed) { mPressed = true; return; }
        mPressed = false;
        if (mClone != null) { UIDragDropItem clone = mClone; mClone = null; clone.mDragging = false; clone.OnDragDropRelease(UICamera.hoveredObject); return; }
        if (!mDragging) return;
        mDragging = false;
        OnDragDropRelease(UICamera.hoveredObject);
    }

    protected void OnDrag(Vector2 delta)
    {
        Init();
        if (!enabled) return;
        if (!mDragging && mClone == null)
        {
            if (restriction == Restriction.Horizontal && Mathf.Abs(delta.x) < Mathf.Abs(delta.y)) return;
            if (restriction == Restriction.Vertical && Mathf.Abs(delta.y) < Mathf.Abs(delta.x)) return;
            StartDragging();
        }
        UIDragDropItem item = mClone != null ? mClone : this;
        if (!item.mDragging) return;
        UIRoot root = item.mRoot != null ? item.mRoot : NGUITools.FindInParents<UIRoot>(gameObject);
        item.OnDragDropMove(delta * (root != null ? root.pixelSizeAdjustment : 1f));
    }

    void StartDragging()
    {
        if (cloneOnDrag)
        {
            GameObject copy = NGUITools.AddChild(transform.parent.gameObject, gameObject);
            copy.transform.localPosition = transform.localPosition;
            mClone = copy.GetComponent<UIDragDropItem>();
            mClone.cloneOnDrag = false;
            mClone.Init();
            mClone.mDragging = true;
            mClone.OnDragDropStart();
            mClone.cloneOnDrag = true;
            return;
        }
        mDragging = true;
        OnDragDropStart();
    }

    protected virtual void OnDragDropStart()
    {
        if (mDragScrollView != null) mDragScrollView.enabled = false;
        if (mButton != null) mButton.isEnabled = false;
        else if (mCollider != null) mCollider.enabled = false;
        mParent = mTrans.parent;
        mRoot = NGUITools.FindInParents<UIRoot>(mParent);
        mGrid = NGUITools.FindInParents<UIGrid>(mParent);
        mTable = NGUITools.FindInParents<UITable>(mParent);
        if (UIDragDropRoot.root != null) mTrans.parent = UIDragDropRoot.root;
        Vector3 pos = mTrans.localPosition;
        pos.z = 0f;
        mTrans.localPosition = pos;
        TweenPosition tp = GetComponent<TweenPosition>();
        if (tp != null) tp.enabled = false;
        SpringPosition sp = GetComponent<SpringPosition>();
        if (sp != null) sp.enabled = false;
        NGUITools.MarkParentAsChanged(gameObject);
        if (mTable != null) mTable.repositionNow = true;
        if (mGrid != null) mGrid.repositionNow = true;
    }

    protected virtual void OnDragDropMove(Vector2 delta)
    {
        mTrans.localPosition += (Vector3)delta;
    }

    protected virtual void OnDragDropRelease(GameObject surface)
    {
        if (cloneOnDrag) { NGUITools.Destroy(gameObject); return; }
        if (mButton != null) mButton.isEnabled = true;
        else if (mCollider != null) mCollider.enabled = true;
        UIDragDropContainer container = surface != null ? NGUITools.FindInParents<UIDragDropContainer>(surface) : null;
        if (container != null)
        {
            mTrans.parent = container.reparentTarget != null ? container.reparentTarget : container.transform;
            Vector3 pos = mTrans.localPosition;
            pos.z = 0f;
            mTrans.localPosition = pos;
        }
        else mTrans.parent = mParent;
        mGrid = NGUITools.FindInParents<UIGrid>(mTrans.parent);
        mTable = NGUITools.FindInParents<UITable>(mTrans.parent);
        if (mDragScrollView != null) StartCoroutine(EnableDragScrollView());
        NGUITools.MarkParentAsChanged(gameObject);
        if (mTable != null) mTable.repositionNow = true;
        if (mGrid != null) mGrid.repositionNow = true;
        OnDragDropEnd();
    }

    protected void OnDragDropEnd() { }

    protected IEnumerator EnableDragScrollView()
    {
        yield return new WaitForEndOfFrame();
        if (mDragScrollView != null) mDragScrollView.enabled = true;
    }
}
