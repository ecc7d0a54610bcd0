// Stand-in for the iTween tweening library, written for this project's scripts.
using System;
using System.Collections;
using UnityEngine;

// One running tween: the static calls add it to the target GameObject; Update moves the value over "time" seconds
// with the ease curve, sends "onupdate" / "oncomplete" as messages and then removes itself.
public class iTween : MonoBehaviour
{
    /// <summary>
    /// This stub has fewer ease types than iTween, which also offers the quart and circ curves,
    /// easeInBounce, easeInOutBounce, easeInOutElastic and punch.
    /// </summary>
    public enum EaseType
    {
        linear, spring,
        easeInQuad, easeOutQuad, easeInOutQuad,
        easeInCubic, easeOutCubic, easeInOutCubic,
        easeInQuint, easeOutQuint, easeInOutQuint,
        easeInSine, easeOutSine, easeInOutSine,
        easeInExpo, easeOutExpo, easeInOutExpo,
        easeInBack, easeOutBack, easeInOutBack,
        easeOutBounce, easeInElastic, easeOutElastic
    }

    public enum LoopType { none, loop, pingPong }

    Hashtable args;
    string method;
    float time = 1f, delay, runTime;
    EaseType easeType = EaseType.easeOutExpo;
    LoopType loopType = LoopType.none;
    bool isLocal, ignoreTimeScale, isRunning, isPaused, isStopped, reverse;
    Vector3 from, to;
    Vector3[] path;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "moveto"); }
    public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, "moveby"); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scaleto"); }
    public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }
    public static void ScaleBy(GameObject target, Hashtable args) { Launch(target, args, "scaleby"); }
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "rotateto"); }
    public static void RotateTo(GameObject target, Vector3 rotation, float time) { RotateTo(target, Hash("rotation", rotation, "time", time)); }
    public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, "rotateby"); }
    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "valueto"); }
    public static void PunchScale(GameObject target, Hashtable args) { Launch(target, args, "punchscale"); }
    public static void PunchScale(GameObject target, Vector3 amount, float time) { PunchScale(target, Hash("amount", amount, "time", time)); }
    public static void PunchRotation(GameObject target, Hashtable args) { Launch(target, args, "punchrotation"); }
    public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, "shakeposition"); }
    public static void ShakeRotation(GameObject target, Hashtable args) { Launch(target, args, "shakerotation"); }

    public static void Stop(GameObject target)
    {
        if (target == null) return;
        foreach (var tween in target.GetComponents<iTween>()) tween.Kill();
    }

    public static void Pause(GameObject target)
    {
        if (target == null) return;
        foreach (var tween in target.GetComponents<iTween>()) tween.isPaused = true;
    }

    public static void Resume(GameObject target)
    {
        if (target == null) return;
        foreach (var tween in target.GetComponents<iTween>()) tween.isPaused = false;
    }

    static void Launch(GameObject target, Hashtable args, string method)
    {
        if (target == null) return;
        var tween = target.AddComponent<iTween>();
        tween.method = method;
        tween.args = new Hashtable();
        foreach (DictionaryEntry e in args) tween.args[e.Key.ToString().ToLowerInvariant()] = e.Value;
        tween.Configure();
    }

    void Configure()
    {
        if (args.Contains("time")) time = ToFloat(args["time"]);
        if (args.Contains("delay")) delay = ToFloat(args["delay"]);
        if (args.Contains("islocal")) isLocal = ToBool(args["islocal"]);
        if (args.Contains("ignoretimescale")) ignoreTimeScale = ToBool(args["ignoretimescale"]);
        object ease = args["easetype"];
        if (ease is EaseType e) easeType = e;
        else if (ease is string s && Enum.TryParse(s, true, out EaseType parsed)) easeType = parsed;
        object loop = args["looptype"];
        if (loop is LoopType l) loopType = l;
        else if (loop is string ls && Enum.TryParse(ls, true, out LoopType lparsed)) loopType = lparsed;
    }

    void Update()
    {
        if (isStopped || isPaused) return;
        float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        if (delay > 0f)
        {
            delay -= dt;
            if (delay > 0f) return;
        }
        // This stub never sends an "onstart" message when the tween begins, unlike iTween, which
        // sends it with its "onstartparams" to "onstarttarget".
        if (!isRunning) Begin();
        runTime += dt;
        float percent = time <= 0f ? 1f : Mathf.Clamp01(runTime / time);
        object value = Apply(reverse ? 1f - percent : percent);
        Send("onupdate", method == "valueto" ? value : args["onupdateparams"]);
        if (percent < 1f || isStopped) return;
        Send("oncomplete", args["oncompleteparams"]);
        if (isStopped) return;
        if (loopType == LoopType.none) { Kill(); return; }
        runTime = 0f;
        if (loopType == LoopType.pingPong) reverse = !reverse;
    }

    // Ends every other running tween of the same kind on this object, then takes the start values.
    void Begin()
    {
        isRunning = true;
        string group = Group(method);
        if (group != "value")
            foreach (var other in GetComponents<iTween>())
                if (other != this && other.isRunning && !other.isStopped && Group(other.method) == group) other.Kill();

        switch (method)
        {
            case "moveto":
                from = GetPosition();
                if (args["path"] != null)
                {
                    path = PathPoints(args["path"]);
                    bool moveToPath = !args.Contains("movetopath") || ToBool(args["movetopath"]);
                    if (moveToPath && path.Length > 0 && (path[0] - from).sqrMagnitude > 1e-8f)
                    {
                        var withStart = new Vector3[path.Length + 1];
                        withStart[0] = from;
                        Array.Copy(path, 0, withStart, 1, path.Length);
                        path = withStart;
                    }
                    to = path.Length > 0 ? path[path.Length - 1] : from;
                }
                else to = Axes(args.Contains("position") ? ToVector(args["position"], 0) : from);
                break;
            case "moveby": from = GetPosition(); to = from + Axes(Amount(Vector3.zero)); break;
            case "scaleto": from = transform.localScale; to = Axes(args.Contains("scale") ? ToVector(args["scale"], 1) : from); break;
            case "scaleby": from = transform.localScale; to = Vector3.Scale(from, Axes(Amount(Vector3.one))); break;
            case "rotateto":
                from = GetRotation();
                Vector3 target = Axes(args.Contains("rotation") ? ToVector(args["rotation"], 2) : from);
                to = new Vector3(from.x + Mathf.DeltaAngle(from.x, target.x), from.y + Mathf.DeltaAngle(from.y, target.y), from.z + Mathf.DeltaAngle(from.z, target.z));
                break;
            case "rotateby": from = GetRotation(); to = from + Axes(Amount(Vector3.zero)) * 360f; break;
            case "punchscale": from = transform.localScale; to = Axes(Amount(Vector3.zero)); break;
            case "punchrotation": case "shakerotation": from = GetRotation(); to = Axes(Amount(Vector3.zero)); break;
            case "shakeposition": from = GetPosition(); to = Axes(Amount(Vector3.zero)); break;
        }

        if (args.Contains("speed") && !args.Contains("time") && method != "valueto")
        {
            float length = 0f;
            if (path != null) for (int i = 1; i < path.Length; i++) length += (path[i] - path[i - 1]).magnitude;
            else length = (to - from).magnitude;
            float speed = ToFloat(args["speed"]);
            time = speed > 0f ? length / speed : 0f;
        }
    }

    object Apply(float percent)
    {
        float e = Ease(easeType, percent);
        switch (method)
        {
            case "moveto":
            case "moveby": SetPosition(path != null ? PathPoint(path, e) : from + (to - from) * e); break;
            case "scaleto":
            case "scaleby": transform.localScale = from + (to - from) * e; break;
            case "rotateto":
            case "rotateby": SetRotation(from + (to - from) * e); break;
            case "valueto": return LerpValue(args["from"], args["to"], e);
            case "punchscale": transform.localScale = from + to * Punch(percent); break;
            case "punchrotation": SetRotation(from + to * Punch(percent)); break;
            case "shakeposition": SetPosition(from + Shake(percent)); break;
            case "shakerotation": SetRotation(from + Shake(percent)); break;
        }
        return null;
    }

    void Send(string key, object parameter)
    {
        if (!(args[key] is string message) || message.Length == 0) return;
        GameObject target = args[key + "target"] as GameObject;
        if ((object)target == null) target = gameObject;
        if (target == null) return;
        target.SendMessage(message, parameter, SendMessageOptions.DontRequireReceiver);
    }

    void Kill()
    {
        if (isStopped) return;
        isStopped = true;
        Destroy(this);
    }

    static string Group(string method)
    {
        if (method.StartsWith("move")) return "move";
        if (method.StartsWith("scale")) return "scale";
        if (method.StartsWith("rotate")) return "rotate";
        if (method == "valueto") return "value";
        return method;
    }

    Vector3 GetPosition() { return isLocal ? transform.localPosition : transform.position; }
    // A body's position moves through its Rigidbody (MovePosition), as the library does for an object with physics.
    void SetPosition(Vector3 p) { if (isLocal) transform.localPosition = p; else if (rigidbody != null) rigidbody.MovePosition(p); else transform.position = p; }
    Vector3 GetRotation() { return isLocal ? transform.localEulerAngles : transform.eulerAngles; }
    void SetRotation(Vector3 r) { if (isLocal) transform.localEulerAngles = r; else transform.eulerAngles = r; }

    Vector3 Amount(Vector3 fallback) { return args.Contains("amount") ? ToVector(args["amount"], 0) : fallback; }

    // "x", "y" and "z" replace single axes of the value.
    Vector3 Axes(Vector3 v)
    {
        if (args.Contains("x")) v.x = ToFloat(args["x"]);
        if (args.Contains("y")) v.y = ToFloat(args["y"]);
        if (args.Contains("z")) v.z = ToFloat(args["z"]);
        return v;
    }

    // kind: 0 position, 1 scale, 2 rotation (what a Transform value stands for).
    Vector3 ToVector(object o, int kind)
    {
        if (o is Vector3 v) return v;
        if (o is Vector2 v2) return v2;
        if (o is Quaternion q) return q.eulerAngles;
        if (o is Transform t)
        {
            if (kind == 1) return t.localScale;
            if (kind == 2) return isLocal ? t.localEulerAngles : t.eulerAngles;
            return isLocal ? t.localPosition : t.position;
        }
        if (o is GameObject go) return ToVector(go.transform, kind);
        return Vector3.zero;
    }

    Vector3[] PathPoints(object o)
    {
        if (o is Vector3[] points) return (Vector3[])points.Clone();
        if (o is Transform[] nodes)
        {
            var result = new Vector3[nodes.Length];
            for (int i = 0; i < nodes.Length; i++) result[i] = isLocal ? nodes[i].localPosition : nodes[i].position;
            return result;
        }
        return new Vector3[0];
    }

    // A Catmull-Rom curve through the points, each segment taking an equal share of the time.
    static Vector3 PathPoint(Vector3[] pts, float t)
    {
        int n = pts.Length - 1;
        if (n < 0) return Vector3.zero;
        if (n == 0) return pts[0];
        float u = Mathf.Clamp01(t) * n;
        int i = Mathf.Min((int)u, n - 1);
        float s = u - i;
        Vector3 p0 = pts[Mathf.Max(i - 1, 0)], p1 = pts[i], p2 = pts[i + 1], p3 = pts[Mathf.Min(i + 2, n)];
        return 0.5f * (2f * p1 + (p2 - p0) * s + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (s * s) + (3f * p1 - p0 - 3f * p2 + p3) * (s * s * s));
    }

    static object LerpValue(object a, object b, float t)
    {
        if (a is Color ca && b is Color cb) return Color.LerpUnclamped(ca, cb, t);
        if (a is Vector2 a2 && b is Vector2 b2) return Vector2.LerpUnclamped(a2, b2, t);
        if (a is Vector3 || b is Vector3 || a is Vector2 || b is Vector2)
        {
            Vector3 va = a is Vector2 x2 ? (Vector3)x2 : a is Vector3 x3 ? x3 : Vector3.zero;
            Vector3 vb = b is Vector2 y2 ? (Vector3)y2 : b is Vector3 y3 ? y3 : Vector3.zero;
            return Vector3.LerpUnclamped(va, vb, t);
        }
        float fa = ToFloat(a), fb = ToFloat(b);
        return fa + (fb - fa) * t;
    }

    // Punches swing around the start value and settle back on it.
    static float Punch(float t) { return t <= 0f || t >= 1f ? 0f : Mathf.Sin(t * Mathf.PI * 3f) * (1f - t); }

    Vector3 Shake(float t)
    {
        if (t >= 1f) return Vector3.zero;
        float fade = 1f - t;
        return new Vector3(to.x * UnityEngine.Random.Range(-1f, 1f), to.y * UnityEngine.Random.Range(-1f, 1f), to.z * UnityEngine.Random.Range(-1f, 1f)) * fade;
    }

    static float ToFloat(object o) { return o == null ? 0f : Convert.ToSingle(o); }
    static bool ToBool(object o) { return o is bool b ? b : o != null && Convert.ToBoolean(o); }

    static float Ease(EaseType type, float t)
    {
        const float c1 = 1.70158f, c2 = c1 * 1.525f, c3 = c1 + 1f, c4 = 2f * Mathf.PI / 3f;
        switch (type)
        {
            case EaseType.easeInQuad: return t * t;
            case EaseType.easeOutQuad: return 1f - (1f - t) * (1f - t);
            case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - Mathf.Pow(-2f * t + 2f, 2f) / 2f;
            case EaseType.easeInCubic: return t * t * t;
            case EaseType.easeOutCubic: return 1f - Mathf.Pow(1f - t, 3f);
            case EaseType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - Mathf.Pow(-2f * t + 2f, 3f) / 2f;
            case EaseType.easeInQuint: return Mathf.Pow(t, 5f);
            case EaseType.easeOutQuint: return 1f - Mathf.Pow(1f - t, 5f);
            case EaseType.easeInOutQuint: return t < 0.5f ? 16f * Mathf.Pow(t, 5f) : 1f - Mathf.Pow(-2f * t + 2f, 5f) / 2f;
            case EaseType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
            case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
            case EaseType.easeInOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1f) / 2f;
            case EaseType.easeInExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * t - 10f);
            case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            case EaseType.easeInOutExpo:
                if (t <= 0f || t >= 1f) return t;
                return t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : (2f - Mathf.Pow(2f, -20f * t + 10f)) / 2f;
            case EaseType.easeInBack: return c3 * t * t * t - c1 * t * t;
            case EaseType.easeOutBack: return 1f + c3 * Mathf.Pow(t - 1f, 3f) + c1 * Mathf.Pow(t - 1f, 2f);
            case EaseType.easeInOutBack:
                return t < 0.5f
                    ? Mathf.Pow(2f * t, 2f) * ((c2 + 1f) * 2f * t - c2) / 2f
                    : (Mathf.Pow(2f * t - 2f, 2f) * ((c2 + 1f) * (t * 2f - 2f) + c2) + 2f) / 2f;
            case EaseType.easeOutBounce:
                const float n1 = 7.5625f, d1 = 2.75f;
                if (t < 1f / d1) return n1 * t * t;
                if (t < 2f / d1) { t -= 1.5f / d1; return n1 * t * t + 0.75f; }
                if (t < 2.5f / d1) { t -= 2.25f / d1; return n1 * t * t + 0.9375f; }
                t -= 2.625f / d1; return n1 * t * t + 0.984375f;
            case EaseType.easeInElastic:
                if (t <= 0f || t >= 1f) return t;
                return -Mathf.Pow(2f, 10f * t - 10f) * Mathf.Sin((t * 10f - 10.75f) * c4);
            case EaseType.easeOutElastic:
                if (t <= 0f || t >= 1f) return t;
                return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t * 10f - 0.75f) * c4) + 1f;
            case EaseType.spring: return 1f - Mathf.Cos(t * Mathf.PI * 3f) * (1f - t) * (1f - t);
            default: return t;
        }
    }
}
