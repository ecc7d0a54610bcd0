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

    // Inert: no state machine runs. Parameters are kept by name hash; Play/CrossFade set a layer's current
    // state, whose normalizedTime then grows with Time.time (times speed, over a length of one second).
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

        struct LayerState
        {
            public int hash, shortHash;
            public float startNormalized, startTime;
        }

        public const float StateLength = 1f;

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
                    m_layers[layer] = s;
                }
                m_speed = value;
            }
        }

        public Vector3 bodyPosition
        {
            get { return m_hasBodyPosition || transform == null ? m_bodyPosition : transform.position; }
            set { m_bodyPosition = value; m_hasBodyPosition = true; }
        }
        public Quaternion bodyRotation
        {
            get { return m_hasBodyRotation || transform == null ? m_bodyRotation : transform.rotation; }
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
        // Not an engine call: whether a trigger is set and not yet reset (nothing consumes triggers here).
        public bool IsTriggerSet(string name) { return IsTriggerSet(StringToHash(name)); }
        public bool IsTriggerSet(int id) { return m_triggers.TryGetValue(id, out var v) && v; }

        // ---- Layers ----
        public float GetLayerWeight(int layerIndex) { return m_layerWeights.TryGetValue(layerIndex, out var w) ? w : (layerIndex == 0 ? 1f : 0f); }
        public void SetLayerWeight(int layerIndex, float weight) { m_layerWeights[layerIndex] = weight; if (layerIndex >= layerCount) layerCount = layerIndex + 1; }
        public string GetLayerName(int layerIndex) { return layerIndex == 0 ? "Base Layer" : "Layer " + layerIndex; }

        // ---- States ----
        float StateTime(LayerState s) { return s.startNormalized + (Time.time - s.startTime) * m_speed / StateLength; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var info = new AnimatorStateInfo { m_length = StateLength, m_speed = 1f };
            if (m_layers.TryGetValue(layerIndex, out var s))
            {
                info.m_nameHash = s.hash;
                info.m_shortNameHash = s.shortHash;
                info.m_normalizedTime = StateTime(s);
            }
            return info;
        }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
        public bool IsInTransition(int layerIndex) { return false; }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { Play(StringToHash(stateName), layer, normalizedTime); }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            int l = layer < 0 ? 0 : layer;
            string name;
            int shortHash = 0;
            if (s_names.TryGetValue(stateNameHash, out name))
            {
                int dot = name.LastIndexOf('.');
                shortHash = dot >= 0 ? StringToHash(name.Substring(dot + 1)) : stateNameHash;
            }
            float start = float.IsNegativeInfinity(normalizedTime) || float.IsNaN(normalizedTime) ? 0f : normalizedTime;
            m_layers[l] = new LayerState { hash = stateNameHash, shortHash = shortHash, startNormalized = start, startTime = Time.time };
        }
        public void CrossFade(string stateName, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity) { Play(stateName, layer, normalizedTime); }
        public void CrossFade(int stateNameHash, float transitionDuration, int layer = -1, float normalizedTime = float.NegativeInfinity) { Play(stateNameHash, layer, normalizedTime); }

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
