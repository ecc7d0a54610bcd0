// Stand-in for the FingerGestures input library's gestures and gesture recognizers, written for this project's scripts.
using System.Collections.Generic;
using UnityEngine;

public class Gesture
{
    public List<FingerGestures.Finger> Fingers { get; internal set; }
    public Vector2 Position { get; internal set; }
    public Vector2 StartPosition { get; internal set; }
    public GameObject Selection { get; internal set; }
    public GestureRecognitionState State { get; internal set; }
    public float StartTime { get; internal set; }
    public float ElapsedTime { get; internal set; }
}

public class ContinuousGesture : Gesture
{
    public ContinuousGesturePhase Phase { get; internal set; }
}

public class TapGesture : Gesture { }

public class LongPressGesture : Gesture { }

public class SwipeGesture : Gesture
{
    public Vector2 Move { get; internal set; }
    public float Velocity { get; internal set; }
    public FingerGestures.SwipeDirection Direction { get; internal set; }
}

public class DragGesture : ContinuousGesture
{
    public Vector2 DeltaMove { get; internal set; }
    public Vector2 TotalMove { get; internal set; }
}

public class PinchGesture : ContinuousGesture
{
    public float Delta { get; internal set; }
    public float Gap { get; internal set; }
}

public abstract class GestureRecognizer : FingerInputComponent
{
    // The unit of the recognizer's distances (MinDistance, MaxDistance ...) and of the swipe velocity.
    public DistanceUnit DistanceUnit = DistanceUnit.Pixels;

    protected float ToPixels(float distance) { return distance.Convert(DistanceUnit, DistanceUnit.Pixels); }
}

public abstract class GestureRecognizerTS<T> : GestureRecognizer where T : Gesture, new()
{
    public delegate void GestureEventHandler(T gesture);
    public event GestureEventHandler OnGesture;

    /// <summary>
    /// Every gesture made here holds one finger, since no recognizer here has the library's
    /// RequiredFingerCount for gestures of several fingers; only the pinch adds a second finger
    /// itself.
    /// </summary>
    protected T Make(FingerGestures.Finger finger, Vector2 position, GestureRecognitionState state, GameObject selection)
    {
        return new T
        {
            Fingers = new List<FingerGestures.Finger> { finger },
            Position = position,
            StartPosition = finger.StartPosition,
            Selection = selection,
            State = state,
            StartTime = finger.StartTime,
            ElapsedTime = Time.time - finger.StartTime
        };
    }

    protected void Raise(T gesture, string message)
    {
        OnGesture?.Invoke(gesture);
        Message(message, gesture);
    }
}

// A finger that goes down and up within MaxDuration seconds without moving more than MaxDistance.
public class TapRecognizer : GestureRecognizerTS<TapGesture>
{
    public float MaxDuration = 0.5f;
    public float MaxDistance = 20f;
    readonly bool[] tracking = new bool[FingerGestures.MaxFingers];
    internal override int Order { get { return 13; } }
    protected override void ResetState() { System.Array.Clear(tracking, 0, tracking.Length); }

    /// <summary>
    /// Only single taps are recognised here: the library's RequiredTaps, for double taps and more,
    /// has no counterpart, so each qualifying release raises OnTap at once.
    /// </summary>
    internal override void Process(FingerGestures.Finger[] fingers)
    {
        foreach (var f in fingers)
        {
            if (f.Down) tracking[f.Index] = true;
            if (!tracking[f.Index]) continue;
            if ((f.Position - f.StartPosition).magnitude > ToPixels(MaxDistance) || Time.time - f.StartTime > MaxDuration)
            {
                tracking[f.Index] = false;
                continue;
            }
            if (!f.Up) continue;
            tracking[f.Index] = false;
            Raise(Make(f, f.Position, GestureRecognitionState.Ended, FingerGestures.Raycast(f.Position).GameObject), "OnTap");
        }
    }
}

// A finger released after moving at least MinDistance within MaxDuration seconds, ending near the farthest point
// it reached (a fairly straight stroke; curves are fine, back-and-forth is not).
public class SwipeRecognizer : GestureRecognizerTS<SwipeGesture>
{
    public float MinDistance = 50f;
    public float MaxDuration = 1f;
    readonly bool[] tracking = new bool[FingerGestures.MaxFingers];
    readonly float[] farthest = new float[FingerGestures.MaxFingers];
    internal override int Order { get { return 14; } }
    protected override void ResetState() { System.Array.Clear(tracking, 0, tracking.Length); }

    internal override void Process(FingerGestures.Finger[] fingers)
    {
        foreach (var f in fingers)
        {
            int i = f.Index;
            if (f.Down) { tracking[i] = true; farthest[i] = 0f; }
            if (!tracking[i]) continue;
            Vector2 move = f.Position - f.StartPosition;
            float distance = move.magnitude;
            farthest[i] = Mathf.Max(farthest[i], distance);
            if (!f.Up) continue;
            tracking[i] = false;
            float elapsed = Mathf.Max(Time.time - f.StartTime, 0.001f);
            // The library bounds a swipe by an angle off its direction (MaxDeviation) and by a
            // minimum speed (MinVelocity); neither exists here. Instead a release nearer than half
            // the farthest reach fails: out 200 px and back to 80 px is rejected, since 80 < 100.
            if (distance < ToPixels(MinDistance) || elapsed > MaxDuration || distance < 0.5f * farthest[i]) continue;
            var gesture = Make(f, f.Position, GestureRecognitionState.Ended, FingerGestures.Raycast(f.StartPosition).GameObject);
            gesture.ElapsedTime = elapsed;
            gesture.Move = move;
            gesture.Velocity = distance.Convert(DistanceUnit.Pixels, DistanceUnit) / elapsed;
            gesture.Direction = Mathf.Abs(move.x) >= Mathf.Abs(move.y)
                ? (move.x >= 0f ? FingerGestures.SwipeDirection.Right : FingerGestures.SwipeDirection.Left)
                : (move.y >= 0f ? FingerGestures.SwipeDirection.Up : FingerGestures.SwipeDirection.Down);
            Raise(gesture, "OnSwipe");
        }
    }
}

// Started once a finger has moved a few pixels, Updated while it moves, Ended when it lifts.
public class DragRecognizer : GestureRecognizerTS<DragGesture>
{
    /// <summary>
    /// The start distance is fixed at 5 pixels and ignores DistanceUnit, whereas the library's drag
    /// recognizer has a MoveTolerance setting.
    /// </summary>
    const float StartDistance = 5f;
    readonly bool[] tracking = new bool[FingerGestures.MaxFingers];
    readonly bool[] active = new bool[FingerGestures.MaxFingers];
    readonly Vector2[] last = new Vector2[FingerGestures.MaxFingers];
    readonly GameObject[] selection = new GameObject[FingerGestures.MaxFingers];
    internal override int Order { get { return 10; } }
    protected override void ResetState() { System.Array.Clear(tracking, 0, tracking.Length); System.Array.Clear(active, 0, active.Length); }

    internal override void Process(FingerGestures.Finger[] fingers)
    {
        foreach (var f in fingers)
        {
            int i = f.Index;
            if (f.Down) { tracking[i] = true; active[i] = false; last[i] = f.StartPosition; }
            if (!tracking[i]) continue;
            if (!active[i] && (f.Position - f.StartPosition).magnitude >= StartDistance)
            {
                active[i] = true;
                selection[i] = FingerGestures.Raycast(f.StartPosition).GameObject;
                Fire(f, ContinuousGesturePhase.Started);
            }
            else if (active[i] && !f.Up && f.Position != last[i]) Fire(f, ContinuousGesturePhase.Updated);
            if (!f.Up) continue;
            if (active[i]) Fire(f, ContinuousGesturePhase.Ended);
            tracking[i] = active[i] = false;
            selection[i] = null;
        }
    }

    void Fire(FingerGestures.Finger f, ContinuousGesturePhase phase)
    {
        var state = phase == ContinuousGesturePhase.Started ? GestureRecognitionState.Started
            : phase == ContinuousGesturePhase.Updated ? GestureRecognitionState.InProgress : GestureRecognitionState.Ended;
        var gesture = Make(f, f.Position, state, selection[f.Index]);
        gesture.Phase = phase;
        gesture.DeltaMove = f.Position - last[f.Index];
        gesture.TotalMove = f.Position - f.StartPosition;
        last[f.Index] = f.Position;
        Raise(gesture, "OnDrag");
    }
}

// A finger held down for Duration seconds without moving more than a few pixels.
public class LongPressRecognizer : GestureRecognizerTS<LongPressGesture>
{
    /// <summary>
    /// The tolerance is fixed at 20 pixels whatever DistanceUnit is, whereas the library's
    /// long-press recognizer has a MoveTolerance setting in that unit.
    /// </summary>
    const float MoveTolerance = 20f;
    public float Duration = 1f;
    readonly bool[] tracking = new bool[FingerGestures.MaxFingers];
    internal override int Order { get { return 12; } }
    protected override void ResetState() { System.Array.Clear(tracking, 0, tracking.Length); }

    internal override void Process(FingerGestures.Finger[] fingers)
    {
        foreach (var f in fingers)
        {
            if (f.Down) tracking[f.Index] = true;
            if (!tracking[f.Index]) continue;
            if (!f.IsDown || (f.Position - f.StartPosition).magnitude > MoveTolerance) { tracking[f.Index] = false; continue; }
            if (Time.time - f.StartTime < Duration) continue;
            tracking[f.Index] = false;
            Raise(Make(f, f.Position, GestureRecognitionState.Ended, FingerGestures.Raycast(f.Position).GameObject), "OnLongPress");
        }
    }
}

// Two fingers down: Started once their gap changed by MinDistance, Updated while it changes, Ended when one lifts.
public class PinchRecognizer : GestureRecognizerTS<PinchGesture>
{
    public float MinDistance = 5f;
    FingerGestures.Finger first, second;
    bool active;
    float startGap, lastGap;
    GameObject selection;
    internal override int Order { get { return 11; } }
    protected override void ResetState() { first = second = null; active = false; }

    internal override void Process(FingerGestures.Finger[] fingers)
    {
        if (first != null && (!first.IsDown || !second.IsDown))
        {
            if (active) Fire(ContinuousGesturePhase.Ended, 0f);
            ResetState();
        }
        if (first == null)
        {
            foreach (var f in fingers)
            {
                if (!f.IsDown) continue;
                if (first == null) first = f;
                else { second = f; break; }
            }
            if (second == null) { first = null; return; }
            startGap = lastGap = Gap();
            selection = FingerGestures.Raycast((first.StartPosition + second.StartPosition) * 0.5f).GameObject;
        }
        float gap = Gap();
        if (!active)
        {
            if (Mathf.Abs(gap - startGap) < ToPixels(MinDistance)) return;
            active = true;
            Fire(ContinuousGesturePhase.Started, gap - startGap);
        }
        else if (gap != lastGap) Fire(ContinuousGesturePhase.Updated, gap - lastGap);
    }

    float Gap() { return (first.Position - second.Position).magnitude; }

    void Fire(ContinuousGesturePhase phase, float delta)
    {
        var state = phase == ContinuousGesturePhase.Started ? GestureRecognitionState.Started
            : phase == ContinuousGesturePhase.Updated ? GestureRecognitionState.InProgress : GestureRecognitionState.Ended;
        var gesture = Make(first, (first.Position + second.Position) * 0.5f, state, selection);
        gesture.Fingers.Add(second);
        gesture.StartPosition = (first.StartPosition + second.StartPosition) * 0.5f;
        gesture.Phase = phase;
        gesture.Delta = delta;
        gesture.Gap = Gap();
        lastGap = gesture.Gap;
        Raise(gesture, "OnPinch");
    }
}
