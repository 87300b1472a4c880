// Stand-in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvent / UnityEvent<T0>,
// which keep the listeners added at run time and call them in order on Invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// The listener list shared by both event kinds. Runtime listeners are not copied: an
    /// instantiated object's events start without them.
    /// </summary>
    public abstract class UnityEventBase
    {
        private List<Delegate> m_Calls;

        protected void AddCall(Delegate call)
        {
            (m_Calls ??= new List<Delegate>()).Add(call);
        }

        /// <summary>
        /// Removes every listener with the same target and method.
        /// </summary>
        protected void RemoveCall(Delegate call)
        {
            m_Calls?.RemoveAll(d => d.Target == call.Target && d.Method == call.Method);
        }

        /// <summary>
        /// The listeners as they were when Invoke began; a listener whose target object has been
        /// destroyed is skipped.
        /// </summary>
        protected IEnumerable<Delegate> PrepareInvoke()
        {
            if (m_Calls == null)
            {
                yield break;
            }
            foreach (Delegate call in m_Calls.ToArray())
            {
                if (call.Target is UnityEngine.Object target && target == null)
                {
                    continue;
                }
                yield return call;
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveCall(call);
        }

        public void Invoke()
        {
            foreach (Delegate call in PrepareInvoke())
            {
                ((UnityAction)call)();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            RemoveCall(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate call in PrepareInvoke())
            {
                ((UnityAction<T0>)call)(arg0);
            }
        }
    }
}
