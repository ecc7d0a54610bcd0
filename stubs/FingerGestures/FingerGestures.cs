// Stand-in for the FingerGestures input library's core (finger state, settings, shared types), written for this project's scripts.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum DistanceUnit { Pixels, Inches, Centimeters }

public enum GestureRecognitionState { Ready, Started, InProgress, Failed, Ended }

public enum ContinuousGesturePhase { None, Started, Updated, Ended }

public static class DistanceUnitExtensions
{
    public static float Convert(this float value, DistanceUnit from, DistanceUnit to)
    {
        return value / PerInch(from) * PerInch(to);
    }

    static float PerInch(DistanceUnit unit)
    {
        if (unit == DistanceUnit.Pixels) return FingerGestures.ScreenDpi;
        return unit == DistanceUnit.Centimeters ? 2.54f : 1f;
    }
}

// What lies under a screen point: the picked object and the 3D hit.
public struct ScreenRaycastData
{
    public GameObject GameObject;
    public RaycastHit Hit3D;
}

// Reads the engine's Input once a frame into fingers (touches, or mouse button 0 as finger 0 when there are none)
// and then lets every enabled detector and recognizer look at them, in a fixed order: finger down, motion and up
// events first, then drag, pinch, long press, tap and swipe.
public class FingerGestures : MonoBehaviour
{
    public enum SwipeDirection { Right, Left, Up, Down }

    public class Finger
    {
        public int Index { get; internal set; }
        public bool IsDown { get; internal set; }
        public Vector2 Position { get; internal set; }
        public Vector2 StartPosition { get; internal set; }
        public Vector2 PreviousPosition { get; internal set; }
        public Vector2 DeltaPosition { get; internal set; }
        public float StartTime { get; internal set; }
        internal bool WasDown, Down, Up;

        internal void Step(bool seen, bool ending, Vector2 position)
        {
            WasDown = IsDown;
            Down = Up = false;
            DeltaPosition = Vector2.zero;
            if (!seen) { IsDown = false; Up = WasDown; return; }
            if (!WasDown)
            {
                Down = true;
                StartPosition = PreviousPosition = Position = position;
                StartTime = Time.time;
            }
            else
            {
                PreviousPosition = Position;
                Position = position;
                DeltaPosition = position - PreviousPosition;
            }
            IsDown = !ending;
            Up = ending;
        }
    }

    // What the fingers touch: the host or a test may set it; by default the engine's raycast from Camera.main (Raycast below).
    public static Func<Vector2, GameObject> PickObject;
    // The scene's raycaster: the layers its raycast passes through (the host sets them).
    public static int IgnoreLayerMask;
    public static float ScreenDpi = 160f;

    internal const int MaxFingers = 10;
    static readonly Finger[] s_fingers = Enumerable.Range(0, MaxFingers).Select(i => new Finger { Index = i }).ToArray();
    static readonly List<FingerInputComponent> s_components = new List<FingerInputComponent>();
    static int s_fingerFrame = -1, s_processFrame = -1;

    public static IList<Finger> Touches
    {
        get { UpdateFingers(); return s_fingers.Where(f => f.IsDown).ToList(); }
    }

    static void UpdateFingers()
    {
        if (Time.frameCount == s_fingerFrame) return;
        if (Time.frameCount < s_fingerFrame)
        {
            for (int i = 0; i < MaxFingers; i++) s_fingers[i] = new Finger { Index = i };
            s_processFrame = -1;
        }
        s_fingerFrame = Time.frameCount;

        var seen = new bool[MaxFingers];
        var ending = new bool[MaxFingers];
        var position = new Vector2[MaxFingers];
        if (Input.touchCount > 0)
        {
            foreach (var touch in Input.touches)
            {
                int id = touch.fingerId;
                if (id < 0 || id >= MaxFingers) continue;
                seen[id] = true;
                ending[id] = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
                position[id] = touch.position;
            }
        }
        else if (Input.GetMouseButton(0) || Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0))
        {
            seen[0] = true;
            ending[0] = !Input.GetMouseButton(0);
            position[0] = Input.mousePosition;
        }
        for (int i = 0; i < MaxFingers; i++) s_fingers[i].Step(seen[i], ending[i], position[i]);
    }

    internal static void Register(FingerInputComponent component) { if (!s_components.Contains(component)) s_components.Add(component); }
    internal static void Unregister(FingerInputComponent component) { s_components.Remove(component); }

    internal static void Tick()
    {
        UpdateFingers();
        if (s_processFrame == Time.frameCount) return;
        s_processFrame = Time.frameCount;
        foreach (var component in s_components.OrderBy(c => c.Order).ToList())
            if (component != null && s_components.Contains(component) && component.isActiveAndEnabled)
                component.Process(s_fingers);
    }

    internal static ScreenRaycastData Raycast(Vector2 screenPosition)
    {
        var data = new ScreenRaycastData();
        if (PickObject != null)
        {
            data.GameObject = PickObject(screenPosition);
            if (data.GameObject != null)
                data.Hit3D = new RaycastHit { point = data.GameObject.transform.position, collider = data.GameObject.GetComponent<Collider>() };
            return data;
        }
        Camera camera = Camera.main;
        if (camera != null && Physics.Raycast(camera.ScreenPointToRay(screenPosition), out RaycastHit hit, Mathf.Infinity, Physics.DefaultRaycastLayers & ~IgnoreLayerMask) && hit.collider != null)
        {
            data.GameObject = hit.collider.gameObject;
            data.Hit3D = hit;
        }
        return data;
    }
}

// Common part of the detectors and recognizers: registration with the frame loop, and the optional message.
public abstract class FingerInputComponent : MonoBehaviour
{
    // Off by default: the scripts subscribe to the events, and some name their handlers OnTap, OnDrag ... on the
    // recognizer's own object, which would then run twice.
    public bool UseSendMessage;
    public string EventMessageName;
    public GameObject EventMessageTarget;

    internal abstract int Order { get; }
    internal abstract void Process(FingerGestures.Finger[] fingers);
    protected virtual void ResetState() { }

    void OnEnable() { ResetState(); FingerGestures.Register(this); }
    void OnDisable() { FingerGestures.Unregister(this); }
    void Update() { FingerGestures.Tick(); }

    protected void Message(string defaultName, object data)
    {
        if (!UseSendMessage) return;
        GameObject target = EventMessageTarget != null ? EventMessageTarget : gameObject;
        target.SendMessage(string.IsNullOrEmpty(EventMessageName) ? defaultName : EventMessageName, data, SendMessageOptions.DontRequireReceiver);
    }
}
