// Stand-in for Unity's MonoBehaviour: messages found by reflection (private and base-class ones
// too), coroutines and Invoke timers, all run by EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal float m_WaitUntil;
        internal int m_WaitFrame;
        internal bool m_EndOfFrame;
        internal Coroutine m_WaitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
        }

        /// <summary>Runs until the next yield; a yielded IEnumerator runs nested at once.</summary>
        internal void Advance()
        {
            m_EndOfFrame = false;
            m_WaitFor = null;
            m_WaitUntil = 0f;
            while (!m_Done)
            {
                IEnumerator top = m_Stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    m_Done = true;
                    return;
                }
                if (!more)
                {
                    m_Stack.Pop();
                    m_Done = m_Stack.Count == 0;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    m_Stack.Push(nested);
                    continue;
                }
                m_WaitFrame = Time.frameCount;
                if (y is WaitForSeconds w)
                {
                    m_WaitUntil = Time.time + w.m_Seconds;
                }
                else if (y is WaitForEndOfFrame)
                {
                    m_EndOfFrame = true;
                }
                else if (y is Coroutine c)
                {
                    m_WaitFor = c;
                }
                return;
            }
        }

        internal bool Ready(bool endOfFrame)
        {
            if (m_Done || m_EndOfFrame != endOfFrame)
            {
                return false;
            }
            if (endOfFrame)
            {
                return true;
            }
            if (m_WaitFor != null)
            {
                return m_WaitFor.m_Done;
            }
            return Time.frameCount > m_WaitFrame && Time.time >= m_WaitUntil;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;
        internal bool m_EnableSent;

        private static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (s_Methods.TryGetValue((type, name), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1)
                    {
                        found = m;
                        break;
                    }
                }
                if (found != null)
                {
                    break;
                }
            }
            s_Methods[(type, name)] = found;
            return found;
        }

        /// <summary>Sends a message; an exception is logged and the frame goes on, as in Unity.</summary>
        internal object SendMessageInternal(string name, object arg = null)
        {
            MethodInfo m = FindMethod(GetType(), name);
            if (m == null)
            {
                return null;
            }
            try
            {
                object[] args = m.GetParameters().Length == 1 ? new[] { arg } : null;
                object result = m.Invoke(this, args);
                if (result is IEnumerator routine)
                {
                    StartCoroutine(routine);
                }
                return result;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return null;
        }

        internal void SendAwake()
        {
            if (m_Awoken)
            {
                return;
            }
            m_Awoken = true;
            EngineLoop.s_Behaviours.Add(this);
            SendMessageInternal("Awake");
        }

        internal void SendEnable()
        {
            if (m_EnableSent)
            {
                return;
            }
            m_EnableSent = true;
            SendMessageInternal("OnEnable");
        }

        internal void SendDisable()
        {
            if (!m_EnableSent)
            {
                return;
            }
            m_EnableSent = false;
            SendMessageInternal("OnDisable");
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine(this, routine);
            EngineLoop.s_Coroutines.Add(c);
            c.Advance();
            return c;
        }

        /// <summary>Starts the named method (private or inherited too) as a coroutine.</summary>
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            MethodInfo m = FindMethod(GetType(), methodName);
            if (m == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object[] args = m.GetParameters().Length == 1 ? new[] { value } : null;
            return StartCoroutine((IEnumerator)m.Invoke(this, args));
        }

        /// <summary>
        /// Only the Coroutine overload exists here; Unity can also stop a coroutine by its
        /// IEnumerator or by method name.
        /// </summary>
        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.m_Done = true;
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in EngineLoop.s_Coroutines)
            {
                if (c.m_Owner == this)
                {
                    c.m_Done = true;
                }
            }
        }

        /// <summary>Calls the named method after time seconds of scaled time.</summary>
        public void Invoke(string methodName, float time)
        {
            // This stub has no InvokeRepeating or IsInvoking, which Unity provides beside Invoke.
            EngineLoop.s_Invokes.Add(new EngineLoop.PendingInvoke(this, methodName, Time.time + time));
        }

        public void CancelInvoke()
        {
            EngineLoop.s_Invokes.RemoveAll(i => i.m_Owner == this);
        }

        public void CancelInvoke(string methodName)
        {
            EngineLoop.s_Invokes.RemoveAll(i => i.m_Owner == this && i.m_Method == methodName);
        }
    }
}
