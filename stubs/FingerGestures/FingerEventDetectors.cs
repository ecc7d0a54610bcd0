// Stand-in for the FingerGestures input library's finger events and their detectors, written for this project's scripts.
using System;
using UnityEngine;

public class FingerEvent
{
    public FingerGestures.Finger Finger { get; internal set; }
    public Vector2 Position { get; internal set; }
    public ScreenRaycastData Raycast { get; internal set; }
    public GameObject Selection { get { return Raycast.GameObject; } }

    internal static T Create<T>(FingerGestures.Finger finger, Vector2 position) where T : FingerEvent, new()
    {
        return new T { Finger = finger, Position = position, Raycast = FingerGestures.Raycast(position) };
    }
}

public class FingerDownEvent : FingerEvent { }
/// <summary>
/// In this stub, FingerUpEvent has no TimeHeldDown, and FingerMotionEvent has no Phase or
/// ElapsedTime. In FingerGestures, the up event reports how long the finger was held, and the
/// motion events report a Started, Updated or Ended phase.
/// </summary>
public class FingerUpEvent : FingerEvent { }
public class FingerMotionEvent : FingerEvent { }

// Raised in the frame a finger touches down.
public class FingerDownDetector : FingerInputComponent
{
    public event Action<FingerDownEvent> OnFingerDown;
    internal override int Order { get { return 0; } }

    internal override void Process(FingerGestures.Finger[] fingers)
    {
        foreach (var finger in fingers)
        {
            if (!finger.Down) continue;
            var e = FingerEvent.Create<FingerDownEvent>(finger, finger.StartPosition);
            OnFingerDown?.Invoke(e);
            Message("OnFingerDown", e);
        }
    }
}

// Raised every frame for each finger that stays down: OnFingerMove when it moved since the last frame,
// OnFingerStationary when it did not.
public class FingerMotionDetector : FingerInputComponent
{
    public event Action<FingerMotionEvent> OnFingerMove;
    public event Action<FingerMotionEvent> OnFingerStationary;
    internal override int Order { get { return 1; } }

    internal override void Process(FingerGestures.Finger[] fingers)
    {
        foreach (var finger in fingers)
        {
            if (!finger.WasDown) continue;
            if (finger.DeltaPosition != Vector2.zero)
            {
                var e = FingerEvent.Create<FingerMotionEvent>(finger, finger.Position);
                OnFingerMove?.Invoke(e);
                Message("OnFingerMove", e);
            }
            else if (finger.IsDown)
            {
                var e = FingerEvent.Create<FingerMotionEvent>(finger, finger.Position);
                OnFingerStationary?.Invoke(e);
                Message("OnFingerStationary", e);
            }
        }
    }
}

// Raised in the frame a finger lifts.
public class FingerUpDetector : FingerInputComponent
{
    public event Action<FingerUpEvent> OnFingerUp;
    internal override int Order { get { return 2; } }

    internal override void Process(FingerGestures.Finger[] fingers)
    {
        foreach (var finger in fingers)
        {
            if (!finger.Up) continue;
            var e = FingerEvent.Create<FingerUpEvent>(finger, finger.Position);
            OnFingerUp?.Invoke(e);
            Message("OnFingerUp", e);
        }
    }
}
