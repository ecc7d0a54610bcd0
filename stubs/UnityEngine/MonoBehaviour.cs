// Stand-in for the game engine's MonoBehaviour: the lifecycle messages, coroutines and Invoke, driven by Engine's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_owner;
        internal readonly IEnumerator m_routine;
        internal readonly string m_methodName;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal object m_waitFor;
        internal float m_resumeAt;
        internal bool m_done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            m_owner = owner; m_routine = routine; m_methodName = methodName;
            m_stack.Push(routine);
        }

        // Whether what the routine waits for has come, in the given phase of the frame.
        internal bool Ready(Engine.Phase phase)
        {
            object w = m_waitFor;
            if (w is WaitForEndOfFrame) return phase == Engine.Phase.EndOfFrame;
            if (w is WaitForFixedUpdate) return phase == Engine.Phase.Fixed;
            if (phase != Engine.Phase.Update) return false;
            if (w is WaitForSeconds) return Time.time >= m_resumeAt;
            if (w is Coroutine c) return c.m_done;
            if (w is AsyncOperation ao) return ao.isDone;
            if (w is WWW www) return www.isDone;
            return true;
        }

        // Runs the routine up to its next yield; nested IEnumerators run as part of it.
        internal void Step()
        {
            while (!m_done)
            {
                IEnumerator top = m_stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); m_done = true; return; }
                if (!moved)
                {
                    m_stack.Pop();
                    if (m_stack.Count == 0) m_done = true;
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested) { m_stack.Push(nested); continue; }
                m_waitFor = current;
                if (current is WaitForSeconds ws) m_resumeAt = Time.time + ws.m_Seconds;
                return;
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_awoken, m_started, m_onEnableCalled;
        [NonSerialized] internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();

        public bool useGUILayout { get; set; }

        public static void print(object message) { Debug.Log(message); }

        internal void BecomeLive()
        {
            if (!m_awoken)
            {
                m_awoken = true;
                Engine.CallMessage(this, "Awake", null, false);
                if (m_destroyed || !gameObject.IsLive) return;
            }
            if (enabled && !m_onEnableCalled)
            {
                m_onEnableCalled = true;
                Engine.CallMessage(this, "OnEnable", null, false);
            }
        }

        internal void BecomeDead()
        {
            if (m_onEnableCalled)
            {
                m_onEnableCalled = false;
                Engine.CallMessage(this, "OnDisable", null, false);
            }
            StopAllCoroutines();
        }

        internal override void EnabledChanged()
        {
            if (gameObject == null || !gameObject.IsLive || !m_awoken) return;
            if (enabled && !m_onEnableCalled) { m_onEnableCalled = true; Engine.CallMessage(this, "OnEnable", null, false); }
            else if (!enabled && m_onEnableCalled) { m_onEnableCalled = false; Engine.CallMessage(this, "OnDisable", null, false); }
        }

        internal override void DestroyNow()
        {
            if (m_destroyed) return;
            if (m_onEnableCalled) { m_onEnableCalled = false; Engine.CallMessage(this, "OnDisable", null, false); }
            if (m_awoken) Engine.CallMessage(this, "OnDestroy", null, false);
            StopAllCoroutines();
            CancelInvoke();
            base.DestroyNow();
        }

        public Coroutine StartCoroutine(IEnumerator routine) { return Start(routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var routine = Engine.CallMethod(this, methodName, value, true) as IEnumerator;
            if (routine == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return Start(routine, methodName);
        }
        public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }

        Coroutine Start(IEnumerator routine, string methodName)
        {
            // A null routine quietly gives null here, whereas Unity's StartCoroutine throws a
            // NullReferenceException for a null routine.
            if (routine == null) return null;
            if (gameObject == null || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine, methodName);
            m_coroutines.Add(co);
            co.Step();
            if (co.m_done) m_coroutines.Remove(co);
            return co;
        }

        public void StopCoroutine(IEnumerator routine) { Stop(c => c.m_routine == routine); }
        public void StopCoroutine(string methodName) { Stop(c => c.m_methodName == methodName); }
        public void StopCoroutine(Coroutine routine) { Stop(c => c == routine); }
        public void StopAllCoroutines() { Stop(c => true); }
        void Stop(Func<Coroutine, bool> which)
        {
            foreach (var c in m_coroutines.Where(which).ToList()) { c.m_done = true; m_coroutines.Remove(c); }
        }

        internal void ResumeCoroutines(Engine.Phase phase)
        {
            foreach (var c in m_coroutines.ToList())
            {
                if (c.m_done || !c.Ready(phase)) continue;
                c.Step();
                if (c.m_done) m_coroutines.Remove(c);
            }
        }

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Engine.CancelInvokes(this, null); }
        public void CancelInvoke(string methodName) { Engine.CancelInvokes(this, methodName); }
        public bool IsInvoking() { return Engine.IsInvoking(this, null); }
        public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }
    }
}
