// Stand-in for the game engine's Animator (parameters, states, IK targets) (UnityEngine), written for this project's scripts.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }
    public enum AvatarTarget { Root, Body, LeftFoot, RightFoot, LeftHand, RightHand }

    public struct MatchTargetWeightMask
    {
        public Vector3 positionXYZWeight { get; set; }
        public float rotationWeight { get; set; }
        public MatchTargetWeightMask(Vector3 positionXYZWeight, float rotationWeight) { this.positionXYZWeight = positionXYZWeight; this.rotationWeight = rotationWeight; }
    }

    public struct AnimatorStateInfo
    {
        internal int m_nameHash, m_shortNameHash, m_tagHash;
        internal float m_normalizedTime, m_length, m_speed;
        internal bool m_loop;

        public int nameHash { get { return m_nameHash; } }
        public int fullPathHash { get { return m_nameHash; } }
        public int shortNameHash { get { return m_shortNameHash; } }
        public int tagHash { get { return m_tagHash; } }
        public float normalizedTime { get { return m_normalizedTime; } }
        public float length { get { return m_length; } }
        public float speed { get { return m_speed; } }
        public bool loop { get { return m_loop; } }

        public bool IsName(string name)
        {
            int h = Animator.StringToHash(name);
            return h == m_nameHash || (m_shortNameHash != 0 && h == m_shortNameHash);
        }
        public bool IsTag(string tag) { return Animator.StringToHash(tag) == m_tagHash; }
    }

    // Not an engine type: how a declared transition's condition reads a parameter (the controller asset's
    // AnimatorCondition): a trigger (consumed when the transition is taken), a bool, or an int or float compared
    // with the threshold.
    public enum AnimatorConditionMode { Trigger, If, IfNot, Greater, Less, Equals, NotEqual }

    // Not an engine type: one condition of a declared transition (Animator.AddTransition), on a parameter's name hash.
    [Serializable]
    public class AnimatorCondition
    {
        public AnimatorConditionMode mode;
        public int parameter;
        public float threshold;

        AnimatorCondition() { }
        public AnimatorCondition(AnimatorConditionMode mode, int parameter, float threshold = 0f) { this.mode = mode; this.parameter = parameter; this.threshold = threshold; }

        public static AnimatorCondition Trigger(int parameter) { return new AnimatorCondition(AnimatorConditionMode.Trigger, parameter); }
        public static AnimatorCondition Trigger(string parameter) { return Trigger(Animator.StringToHash(parameter)); }
        public static AnimatorCondition If(int parameter) { return new AnimatorCondition(AnimatorConditionMode.If, parameter); }
        public static AnimatorCondition If(string parameter) { return If(Animator.StringToHash(parameter)); }
        public static AnimatorCondition IfNot(int parameter) { return new AnimatorCondition(AnimatorConditionMode.IfNot, parameter); }
        public static AnimatorCondition IfNot(string parameter) { return IfNot(Animator.StringToHash(parameter)); }
        public static AnimatorCondition Greater(int parameter, float threshold) { return new AnimatorCondition(AnimatorConditionMode.Greater, parameter, threshold); }
        public static AnimatorCondition Less(int parameter, float threshold) { return new AnimatorCondition(AnimatorConditionMode.Less, parameter, threshold); }
        public static AnimatorCondition Equal(int parameter, float threshold) { return new AnimatorCondition(AnimatorConditionMode.Equals, parameter, threshold); }
        public static AnimatorCondition NotEqual(int parameter, float threshold) { return new AnimatorCondition(AnimatorConditionMode.NotEqual, parameter, threshold); }
    }

    // Parameters are kept by name hash. The states, transitions and animation events that the engine reads from
    // the animator controller asset are declared on the Animator (AddState, AddTransition, AddStateEvent; the
    // host's prefabs declare them, and Instantiate copies them). With declared states, a small state machine runs
    // once a frame (Engine.RunFrame): each layer starts in its first declared state; a transition is taken at the
    // state's exit time and/or when its conditions hold (a trigger is consumed), instantly or over a duration in
    // seconds (IsInTransition, GetNextAnimatorStateInfo); a state's events are sent to the GameObject's scripts
    // when its time passes theirs, and its clip's root motion (SetStateRootMotion) moves the GameObject. Play jumps
    // to a state, CrossFade blends to a declared one. Without declared states nothing runs: Play/CrossFade set a
    // layer's current state, whose normalizedTime then grows with Time.time (times speed, over a length of one second).
    public class Animator : Behaviour
    {
        static readonly ConcurrentDictionary<int, string> s_names = new ConcurrentDictionary<int, string>();

        // A stable FNV-1a hash of the UTF-8 bytes: the same string always gives the same number.
        public static int StringToHash(string name)
        {
            if (name == null) return 0;
            uint h = 2166136261;
            foreach (byte b in Encoding.UTF8.GetBytes(name)) { h ^= b; h *= 16777619; }
            int hash = unchecked((int)h);
            s_names.TryAdd(hash, name);
            return hash;
        }

        [Serializable]
        class DeclaredEvent
        {
            public float time;
            public string function;
            public object argument;
        }

        [Serializable]
        class DeclaredState
        {
            public string path;
            public int hash, shortHash, tagHash, layer;
            public float length;
            public bool loop;
            public Vector3 rootMotion;
            public List<DeclaredEvent> events = new List<DeclaredEvent>();
        }

        [Serializable]
        class DeclaredTransition
        {
            public int from, to; // from: 0 for any state
            public float exitTime, duration; // exitTime: normalized, below 0 for none; duration: seconds
            public List<AnimatorCondition> conditions = new List<AnimatorCondition>();
        }

        struct LayerState
        {
            public int hash, shortHash;
            public int state; // the declared state's index, -1 for one not declared
            public float startNormalized, startTime, lastNormalized;
            public int next; // the transition's target state, -1 when not in transition
            public float nextStartNormalized, nextStartTime, transitionEnd;
        }

        public const float StateLength = 1f;

        List<DeclaredState> m_states = new List<DeclaredState>();
        List<DeclaredTransition> m_transitions = new List<DeclaredTransition>();
        Dictionary<int, float> m_floats = new Dictionary<int, float>();
        Dictionary<int, int> m_ints = new Dictionary<int, int>();
        Dictionary<int, bool> m_bools = new Dictionary<int, bool>();
        Dictionary<int, bool> m_triggers = new Dictionary<int, bool>();
        Dictionary<int, float> m_layerWeights = new Dictionary<int, float>();
        Dictionary<int, LayerState> m_layers = new Dictionary<int, LayerState>();
        Dictionary<AvatarIKGoal, Vector3> m_ikPositions = new Dictionary<AvatarIKGoal, Vector3>();
        Dictionary<AvatarIKGoal, Quaternion> m_ikRotations = new Dictionary<AvatarIKGoal, Quaternion>();
        Dictionary<AvatarIKGoal, float> m_ikPositionWeights = new Dictionary<AvatarIKGoal, float>();
        Dictionary<AvatarIKGoal, float> m_ikRotationWeights = new Dictionary<AvatarIKGoal, float>();
        float m_speed = 1f;
        bool m_hasBodyPosition, m_hasBodyRotation;
        Vector3 m_bodyPosition, m_lookAtPosition;
        Quaternion m_bodyRotation = Quaternion.identity;
        bool m_playback;

        public float lookAtWeight, lookAtBodyWeight, lookAtHeadWeight = 1f, lookAtEyesWeight, lookAtClampWeight = 0.5f;
        public bool stabilizeFeet;
        public bool applyRootMotion;
        public int layerCount = 1;

        public float speed
        {
            get { return m_speed; }
            set
            {
                foreach (var layer in new List<int>(m_layers.Keys))
                {
                    var s = m_layers[layer];
                    s.startNormalized = StateTime(s);
                    s.startTime = Time.time;
                    if (s.next >= 0)
                    {
                        s.nextStartNormalized = NextTime(s);
                        s.nextStartTime = Time.time;
                    }
                    m_layers[layer] = s;
                }
                m_speed = value;
            }
        }
        // Not an engine member: the humanoid avatar's body bone (its hips), which the IK pass places at bodyPosition and
        // bodyRotation (the controller's IK Pass); null for an animator without one.
        public Transform bodyBone;
        Vector3 m_bodyRestPosition;
        Quaternion m_bodyRestRotation;
        bool m_hasBodyRest;

        public Vector3 bodyPosition
        {
            get
            {
                if (m_hasBodyPosition || transform == null) return m_bodyPosition;
                // Outside the IK pass: where the pose puts the body (the body bone's own place).
                return m_hasBodyRest ? bodyBone.parent.TransformPoint(m_bodyRestPosition) : transform.position;
            }
            set { m_bodyPosition = value; m_hasBodyPosition = true; }
        }
        public Quaternion bodyRotation
        {
            get
            {
                if (m_hasBodyRotation || transform == null) return m_bodyRotation;
                return m_hasBodyRest ? bodyBone.parent.rotation * m_bodyRestRotation : transform.rotation;
            }
            set { m_bodyRotation = value; m_hasBodyRotation = true; }
        }

        // ---- Parameters ----
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { return m_floats.TryGetValue(id, out var v) ? v : 0f; }
        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public void SetFloat(int id, float value) { m_floats[id] = value; }
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }
        public void SetFloat(int id, float value, float dampTime, float deltaTime) { SetFloat(id, value); }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { return m_bools.TryGetValue(id, out var v) && v; }
        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { m_bools[id] = value; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { return m_ints.TryGetValue(id, out var v) ? v : 0; }
        public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
        public void SetInteger(int id, int value) { m_ints[id] = value; }
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { m_triggers[id] = true; }
        public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { m_triggers[id] = false; }
        // Not an engine call: whether a trigger is set and not yet reset or consumed by a declared transition.
        public bool IsTriggerSet(string name) { return IsTriggerSet(StringToHash(name)); }
        public bool IsTriggerSet(int id) { return m_triggers.TryGetValue(id, out var v) && v; }

        // ---- Layers ----
        public float GetLayerWeight(int layerIndex) { return m_layerWeights.TryGetValue(layerIndex, out var w) ? w : (layerIndex == 0 ? 1f : 0f); }
        public void SetLayerWeight(int layerIndex, float weight) { m_layerWeights[layerIndex] = weight; if (layerIndex >= layerCount) layerCount = layerIndex + 1; }
        public string GetLayerName(int layerIndex) { return layerIndex == 0 ? "Base Layer" : "Layer " + layerIndex; }

        // ---- Declared states (not engine calls: what the engine reads from the animator controller asset) ----
        // A state by the hash of its full path "Layer.State" (Animator.StringToHash of it, as the scripts hash it: the
        // name before the last dot is the layer or sub-state machine) on the animator layer given; the first state
        // declared on a layer is its default state. Its length in seconds, whether it loops, and its tag (IsTag).
        public void AddState(int fullPathHash, float length, bool loop = false, int layer = 0, string tag = null)
        {
            if (!s_names.TryGetValue(fullPathHash, out string fullPath)) throw new ArgumentException("No name hashed to " + fullPathHash);
            int dot = fullPath.LastIndexOf('.');
            m_states.Add(new DeclaredState
            {
                path = fullPath, hash = fullPathHash, shortHash = StringToHash(fullPath.Substring(dot + 1)),
                tagHash = tag == null ? 0 : StringToHash(tag), layer = layer, length = length > 0f ? length : StateLength, loop = loop
            });
            if (layer >= layerCount) layerCount = layer + 1;
        }

        // An animation event of a declared state's clip: at that time (seconds) into the state, the function is sent
        // to the scripts of this GameObject, with the argument if one is given (each loop of a looping state).
        public void AddStateEvent(int fullPathHash, float time, string functionName, object argument = null)
        {
            int index = FindState(fullPathHash);
            if (index < 0) throw new ArgumentException("No state declared: " + fullPathHash);
            m_states[index].events.Add(new DeclaredEvent { time = time, function = functionName, argument = argument });
        }

        // The root motion of a declared state's clip: while the state plays and applyRootMotion is set, it moves the
        // GameObject at this velocity (units a second, in the GameObject's own axes).
        public void SetStateRootMotion(int fullPathHash, Vector3 velocity)
        {
            int index = FindState(fullPathHash);
            if (index < 0) throw new ArgumentException("No state declared: " + fullPathHash);
            m_states[index].rootMotion = velocity;
        }

        // A transition from a declared state (0: from any state, but never to the state that plays) to another,
        // taken once its conditions hold and, with an exit time (normalized, 0 or more), once the state has played
        // that far; it blends over duration seconds (0: at once).
        public void AddTransition(int from, int to, float exitTime, float duration, params AnimatorCondition[] conditions)
        {
            if (FindState(to) < 0) throw new ArgumentException("No state declared: " + to);
            if (from != 0 && FindState(from) < 0) throw new ArgumentException("No state declared: " + from);
            var transition = new DeclaredTransition { from = from, to = to, exitTime = exitTime, duration = duration };
            transition.conditions.AddRange(conditions);
            m_transitions.Add(transition);
        }

        int FindState(int hash)
        {
            for (int i = 0; i < m_states.Count; i++) if (m_states[i].hash == hash) return i;
            return -1;
        }

        float Length(int state) { return state >= 0 ? m_states[state].length : StateLength; }

        // A layer entering a state at the given normalized time.
        LayerState Enter(int stateHash, int state, float normalizedTime)
        {
            int shortHash = 0;
            if (state >= 0) shortHash = m_states[state].shortHash;
            else if (s_names.TryGetValue(stateHash, out string name))
            {
                int dot = name.LastIndexOf('.');
                shortHash = dot >= 0 ? StringToHash(name.Substring(dot + 1)) : stateHash;
            }
            return new LayerState { hash = stateHash, shortHash = shortHash, state = state, startNormalized = normalizedTime, startTime = Time.time, lastNormalized = normalizedTime, next = -1 };
        }

        // Once a frame from Engine.RunFrame, after the scripts' Update: every active Animator with declared states.
        internal static void UpdateAll()
        {
            foreach (var go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.m_components.ToArray())
                    if (c is Animator animator && animator.enabled && !animator.m_destroyed)
                    {
                        if (animator.m_states.Count > 0) animator.Tick();
                        if (animator.bodyBone != null) animator.IkPass();
                    }
            }
        }

        // The IK pass: the body bone starts from its pose (its own place under its parent, as no clip moves it), the
        // scripts' OnAnimatorIK set bodyPosition/bodyRotation, and the body bone (with the bones under it) goes there.
        void IkPass()
        {
            if (!m_hasBodyRest)
            {
                m_bodyRestPosition = bodyBone.localPosition;
                m_bodyRestRotation = bodyBone.localRotation;
                m_hasBodyRest = true;
            }
            bodyBone.localPosition = m_bodyRestPosition;
            bodyBone.localRotation = m_bodyRestRotation;
            m_hasBodyPosition = m_hasBodyRotation = false;
            gameObject.SendMessage("OnAnimatorIK", 0, SendMessageOptions.DontRequireReceiver);
            if (m_hasBodyPosition) bodyBone.position = m_bodyPosition;
            if (m_hasBodyRotation) bodyBone.rotation = m_bodyRotation;
            m_hasBodyPosition = m_hasBodyRotation = false;
        }

        void Tick()
        {
            var layers = new List<int>();
            foreach (var state in m_states) if (!layers.Contains(state.layer)) layers.Add(state.layer);
            foreach (int layer in layers)
            {
                if (!m_layers.TryGetValue(layer, out var s))
                {
                    int first = m_states.FindIndex(d => d.layer == layer);
                    s = Enter(m_states[first].hash, first, 0f);
                }
                if (s.next >= 0 && Time.time >= s.transitionEnd)
                {
                    var next = m_states[s.next];
                    s = new LayerState { hash = next.hash, shortHash = next.shortHash, state = s.next, startNormalized = s.nextStartNormalized, startTime = s.nextStartTime, lastNormalized = s.nextStartNormalized, next = -1 };
                }
                float now = StateTime(s);
                DeclaredTransition taken = null;
                if (s.next < 0)
                {
                    foreach (var t in m_transitions) if (t.from == 0 && Ready(t, s, now)) { taken = t; break; }
                    if (taken == null) foreach (var t in m_transitions) if (t.from != 0 && Ready(t, s, now)) { taken = t; break; }
                }
                int played = s.state;
                float from = s.lastNormalized;
                s.lastNormalized = now;
                if (taken != null)
                {
                    foreach (var c in taken.conditions) if (c.mode == AnimatorConditionMode.Trigger) m_triggers[c.parameter] = false;
                    int target = FindState(taken.to);
                    if (taken.duration <= 0f) s = Enter(taken.to, target, 0f);
                    else
                    {
                        s.next = target;
                        s.nextStartNormalized = 0f;
                        s.nextStartTime = Time.time;
                        s.transitionEnd = Time.time + taken.duration;
                    }
                }
                m_layers[layer] = s;
                if (applyRootMotion && played >= 0) transform.position += transform.rotation * m_states[played].rootMotion * (Time.deltaTime * m_speed);
                SendEvents(played, from, now);
            }
        }

        bool Ready(DeclaredTransition t, LayerState s, float now)
        {
            if (t.from == 0 ? t.to == s.hash : t.from != s.hash) return false;
            if (t.exitTime >= 0f)
            {
                bool loop = s.state >= 0 && m_states[s.state].loop;
                // A looping state reaches its exit time once a loop: the time has passed exitTime + a whole number.
                if (loop ? Mathf.Floor(now - t.exitTime) <= Mathf.Floor(s.lastNormalized - t.exitTime) || now < t.exitTime : now < t.exitTime) return false;
            }
            else if (t.conditions.Count == 0) return false;
            foreach (var c in t.conditions)
            {
                int id = c.parameter;
                float value = m_ints.TryGetValue(id, out int i) ? i : GetFloat(id);
                bool holds;
                switch (c.mode)
                {
                    case AnimatorConditionMode.Trigger: holds = IsTriggerSet(id); break;
                    case AnimatorConditionMode.If: holds = GetBool(id); break;
                    case AnimatorConditionMode.IfNot: holds = !GetBool(id); break;
                    case AnimatorConditionMode.Greater: holds = value > c.threshold; break;
                    case AnimatorConditionMode.Less: holds = value < c.threshold; break;
                    case AnimatorConditionMode.Equals: holds = value == c.threshold; break;
                    default: holds = value != c.threshold; break;
                }
                if (!holds) return false;
            }
            return true;
        }

        // The events of a declared state whose time lies in [from, to) of its normalized time (each loop of a looping state).
        void SendEvents(int state, float from, float to)
        {
            if (state < 0 || to <= from) return;
            var declared = m_states[state];
            foreach (var e in declared.events.ToArray())
            {
                float at = e.time / declared.length;
                int last = declared.loop ? (int)Math.Floor(to - at) : 0;
                for (int k = Math.Max(0, (int)Math.Ceiling(from - at)); k <= last; k++)
                {
                    if (at + k < from || at + k >= to) continue;
                    if (!gameObject.Deliver(e.function, e.argument))
                        Debug.LogError("AnimationEvent '" + e.function + "' on state '" + declared.path + "' has no receiver!");
                }
            }
        }

        // ---- States ----
        float StateTime(LayerState s) { return s.startNormalized + (Time.time - s.startTime) * m_speed / Length(s.state); }
        float NextTime(LayerState s) { return s.nextStartNormalized + (Time.time - s.nextStartTime) * m_speed / Length(s.next); }

        AnimatorStateInfo Info(int hash, int shortHash, int state, float normalizedTime)
        {
            var info = new AnimatorStateInfo { m_nameHash = hash, m_shortNameHash = shortHash, m_normalizedTime = normalizedTime, m_length = Length(state), m_speed = 1f };
            if (state >= 0)
            {
                info.m_tagHash = m_states[state].tagHash;
                info.m_loop = m_states[state].loop;
            }
            return info;
        }

        // The name that was hashed to a state's hash (for the host's console), or the number when none was.
        public static string NameOf(int hash) { return s_names.TryGetValue(hash, out string name) ? name : hash.ToString(); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (m_layers.TryGetValue(layerIndex, out var s)) return Info(s.hash, s.shortHash, s.state, StateTime(s));
            return new AnimatorStateInfo { m_length = StateLength, m_speed = 1f };
        }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            if (m_layers.TryGetValue(layerIndex, out var s) && s.next >= 0) return Info(m_states[s.next].hash, m_states[s.next].shortHash, s.next, NextTime(s));
            return new AnimatorStateInfo();
        }
        public bool IsInTransition(int layerIndex) { return m_layers.TryGetValue(layerIndex, out var s) && s.next >= 0; }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { Play(StringToHash(stateName), layer, normalizedTime); }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            int state = FindState(stateNameHash);
            int l = layer >= 0 ? layer : state >= 0 ? m_states[state].layer : 0;
            float start = float.IsNegativeInfinity(normalizedTime) || float.IsNaN(normalizedTime) ? 0f : normalizedTime;
            m_layers[l] = Enter(stateNameHash, state, start);
        }
        // A declared state is blended to over transitionDuration (normalized to the current state's length); any
        // other state is jumped to as Play does.
        public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity) { CrossFade(StringToHash(stateName), transitionDuration, layer, normalizedTime); }
        public void CrossFade(int stateNameHash, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            int state = FindState(stateNameHash);
            int l = layer >= 0 ? layer : state >= 0 ? m_states[state].layer : 0;
            if (state < 0 || transitionDuration <= 0f || !m_layers.TryGetValue(l, out var s)) { Play(stateNameHash, layer, normalizedTime); return; }
            s.next = state;
            s.nextStartNormalized = float.IsNegativeInfinity(normalizedTime) || float.IsNaN(normalizedTime) ? 0f : normalizedTime;
            s.nextStartTime = Time.time;
            s.transitionEnd = Time.time + transitionDuration * Length(s.state) / (m_speed > 0f ? m_speed : 1f);
            m_layers[l] = s;
        }

        public void MatchTarget(Vector3 matchPosition, Quaternion matchRotation, AvatarTarget targetBodyPart, MatchTargetWeightMask weightMask, float startNormalizedTime, float targetNormalizedTime = 1f) { }
        public void StartPlayback() { m_playback = true; }
        public void StopPlayback() { m_playback = false; }
        public void Update(float deltaTime) { }

        // ---- IK ----
        public Vector3 GetIKPosition(AvatarIKGoal goal) { return m_ikPositions.TryGetValue(goal, out var p) ? p : (transform == null ? Vector3.zero : transform.position); }
        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { m_ikPositions[goal] = goalPosition; }
        public Quaternion GetIKRotation(AvatarIKGoal goal) { return m_ikRotations.TryGetValue(goal, out var r) ? r : (transform == null ? Quaternion.identity : transform.rotation); }
        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation) { m_ikRotations[goal] = goalRotation; }
        public float GetIKPositionWeight(AvatarIKGoal goal) { return m_ikPositionWeights.TryGetValue(goal, out var w) ? w : 0f; }
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { m_ikPositionWeights[goal] = value; }
        public float GetIKRotationWeight(AvatarIKGoal goal) { return m_ikRotationWeights.TryGetValue(goal, out var w) ? w : 0f; }
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) { m_ikRotationWeights[goal] = value; }
        public void SetLookAtPosition(Vector3 lookAtPosition) { m_lookAtPosition = lookAtPosition; }
        // Not an engine call: the position last given to SetLookAtPosition.
        public Vector3 GetLookAtPosition() { return m_lookAtPosition; }
        public void SetLookAtWeight(float weight, float bodyWeight = 0f, float headWeight = 1f, float eyesWeight = 0f, float clampWeight = 0.5f)
        {
            lookAtWeight = weight; lookAtBodyWeight = bodyWeight; lookAtHeadWeight = headWeight; lookAtEyesWeight = eyesWeight; lookAtClampWeight = clampWeight;
        }
    }
}
