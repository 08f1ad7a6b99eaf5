// Stand-in for the Unity engine (UnityEngine.dll): MonoBehaviour, coroutines, Invoke and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_EnabledNow;
        internal bool m_Started;

        public bool useGUILayout { get; set; }

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine_Auto(IEnumerator routine) { return Host.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Host.FindMethod(GetType(), methodName, value, value != null);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object r = Host.CallMethod(this, m, value);
            IEnumerator e = r as IEnumerator;
            if (e == null) return null;
            return Host.StartCoroutine(this, e, methodName);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in Host.s_Coroutines)
                if (c.m_Owner == this && c.m_MethodName == methodName) c.m_Done = true;
        }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in Host.s_Coroutines)
                if (c.m_Owner == this && c.m_Routine == routine) c.m_Done = true;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.m_Done = true; }
        public void StopAllCoroutines() { Host.StopCoroutines(this); }

        public void Invoke(string methodName, float time) { Host.s_Invokes.Add(new Invocation(this, methodName, Time.time + time, -1f)); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Host.s_Invokes.Add(new Invocation(this, methodName, Time.time + time, repeatRate)); }
        public void CancelInvoke() { Host.s_Invokes.RemoveAll(delegate(Invocation i) { return i.m_Owner == this; }); }
        public void CancelInvoke(string methodName) { Host.s_Invokes.RemoveAll(delegate(Invocation i) { return i.m_Owner == this && i.m_Method == methodName; }); }
        public bool IsInvoking() { return Host.s_Invokes.Exists(delegate(Invocation i) { return i.m_Owner == this; }); }
        public bool IsInvoking(string methodName) { return Host.s_Invokes.Exists(delegate(Invocation i) { return i.m_Owner == this && i.m_Method == methodName; }); }
    }

    internal sealed class Invocation
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly string m_Method;
        internal float m_Time;
        internal readonly float m_Rate;

        internal Invocation(MonoBehaviour owner, string method, float time, float rate)
        {
            m_Owner = owner; m_Method = method; m_Time = time; m_Rate = rate;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_Done;
        public bool isDone { get { return m_Done; } }
        /// <summary>
        /// This stub reports progress as only 0 or 1, depending on whether the operation is done,
        /// unlike Unity, which reports fractional progress between 0 and 1 while the operation
        /// runs.
        /// </summary>
        public float progress { get { return m_Done ? 1f : 0f; } }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; }
        public AsyncOperation() { allowSceneActivation = true; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Phase { Fixed, Normal, EndOfFrame }

        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal string m_MethodName;
        internal bool m_Done;
        internal object m_Wait;
        internal int m_Frame;
        internal float m_Until;
        internal Coroutine m_Child;
        internal Coroutine m_Parent;

        internal Coroutine() { }

        internal bool Ready(Phase phase)
        {
            object y = m_Wait;
            if (y is WaitForEndOfFrame) return phase == Phase.EndOfFrame;
            if (y is WaitForFixedUpdate) return phase == Phase.Fixed && Time.frameCount > m_Frame;
            if (phase != Phase.Normal || Time.frameCount <= m_Frame) return false;
            if (y is WaitForSeconds) return Time.time >= m_Until;
            if (y is WWW) return ((WWW)y).isDone;
            if (y is AsyncOperation) return ((AsyncOperation)y).isDone;
            if (m_Child != null) return m_Child.m_Done;
            return true;
        }

        internal void Step()
        {
            if (m_Done) return;
            bool more;
            try
            {
                more = m_Routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (m_Done) return;
            if (!more || m_Owner.m_Destroyed)
            {
                m_Done = true;
                Coroutine p = m_Parent;
                if (p != null && !p.m_Done && p.m_Child == this) p.Step();
                return;
            }
            object y = m_Routine.Current;
            m_Wait = y;
            m_Frame = Time.frameCount;
            m_Child = null;
            if (y is WaitForSeconds) m_Until = Time.time + ((WaitForSeconds)y).m_Seconds;
            else if (y is IEnumerator)
            {
                m_Child = Host.StartCoroutine(m_Owner, (IEnumerator)y, null);
                if (m_Child != null) m_Child.m_Parent = this;
            }
            else if (y is Coroutine)
            {
                m_Child = (Coroutine)y;
                if (m_Child.m_Parent == null) m_Child.m_Parent = this;
            }
        }
    }
}
