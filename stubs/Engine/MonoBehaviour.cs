// Stand-in for Unity's UnityEngine.MonoBehaviour (script messages found by reflection, StartCoroutine) and
// its coroutine types Coroutine and WaitForSeconds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Base class of scripts. The engine sends the messages a script declares (private ones too; the
    /// most-derived declaration is called): Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable,
    /// OnDestroy, OnApplicationPause(bool) and OnApplicationQuit. Other messages (OnGUI, gizmos, Reset) are not
    /// sent.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<(Type, string, int), MethodInfo> MessageCache = new Dictionary<(Type, string, int), MethodInfo>();
        private static readonly Type[] NoArguments = new Type[0];
        private static readonly Type[] BoolArgument = { typeof(bool) };

        internal bool Awoken;
        internal bool Started;
        private bool _onEnableSent;

        /// <summary>
        /// Starts a coroutine: the first step runs at once; `yield return new WaitForSeconds(t)` resumes once t
        /// seconds of game time have passed, anything else on the next frame. It stops when the object is
        /// deactivated or destroyed.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogErrorFormat("Coroutine couldn't be started because the game object '{0}' is inactive!", name);
                return coroutine;
            }
            coroutine.Step();
            if (!coroutine.Done)
            {
                Coroutine.Running.Add(coroutine);
            }
            return coroutine;
        }

        #region Lifecycle
        /// <summary>
        /// Brings the behaviour in line with its state: Awake the first time its object is active in the
        /// hierarchy, then OnEnable or OnDisable as active-and-enabled changes.
        /// </summary>
        internal void Refresh()
        {
            if (IsDestroyed)
            {
                return;
            }
            if (!Awoken && gameObject.activeInHierarchy)
            {
                Awoken = true;
                Send("Awake");
            }
            bool shouldBeEnabled = Awoken && isActiveAndEnabled;
            if (shouldBeEnabled && !_onEnableSent)
            {
                _onEnableSent = true;
                Send("OnEnable");
            }
            else if (!shouldBeEnabled && _onEnableSent)
            {
                Disable();
            }
        }

        internal void Disable()
        {
            if (_onEnableSent)
            {
                _onEnableSent = false;
                Send("OnDisable");
            }
        }

        internal void SendDestroy()
        {
            if (Awoken)
            {
                Send("OnDestroy");
            }
        }

        internal void StartIfNeeded()
        {
            if (!Started)
            {
                Started = true;
                Send("Start");
            }
        }

        /// <summary>Runs a parameterless message if the script declares it; an exception is logged.</summary>
        internal void Send(string message)
        {
            Invoke(FindMessage(GetType(), message, NoArguments), null);
        }

        internal void Send(string message, bool argument)
        {
            Invoke(FindMessage(GetType(), message, BoolArgument), new object[] { argument });
        }

        private void Invoke(MethodInfo method, object[] arguments)
        {
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, arguments, null);
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
            }
        }

        /// <summary>The most-derived declaration of the message in the class chain below MonoBehaviour.</summary>
        private static MethodInfo FindMessage(Type type, string message, Type[] arguments)
        {
            var key = (type, message, arguments.Length);
            MethodInfo method;
            if (MessageCache.TryGetValue(key, out method))
            {
                return method;
            }
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (var declaring = type; declaring != null && declaring != typeof(MonoBehaviour); declaring = declaring.BaseType)
            {
                method = declaring.GetMethod(message, flags, null, arguments, null);
                if (method != null)
                {
                    break;
                }
            }
            MessageCache[key] = method;
            return method;
        }
        #endregion
    }

    /// <summary>Suspends a Unity coroutine for the given seconds of game time.</summary>
    public sealed class WaitForSeconds
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    /// <summary>A running Unity coroutine (MonoBehaviour.StartCoroutine); the player loop steps it after Update.</summary>
    public sealed class Coroutine
    {
        internal static readonly List<Coroutine> Running = new List<Coroutine>();

        private readonly MonoBehaviour _owner;
        private readonly IEnumerator _routine;
        private float _resumeAt;
        private int _lastFrame;
        internal bool Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _routine = routine;
        }

        internal void Step()
        {
            _lastFrame = Engine.FrameCount;
            try
            {
                if (!_routine.MoveNext())
                {
                    Done = true;
                    return;
                }
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
                Done = true;
                return;
            }
            var wait = _routine.Current as WaitForSeconds;
            _resumeAt = wait != null ? Time.time + wait.Seconds : float.NegativeInfinity;
        }

        /// <summary>Steps every coroutine that is due; a deactivated or destroyed owner stops its coroutines.</summary>
        internal static void UpdateAll()
        {
            foreach (var coroutine in Running.ToArray())
            {
                if (coroutine.Done)
                {
                    continue;
                }
                if (!coroutine._owner || !coroutine._owner.gameObject.activeInHierarchy)
                {
                    coroutine.Done = true;
                }
                else if (coroutine._lastFrame < Engine.FrameCount && Time.time >= coroutine._resumeAt)
                {
                    coroutine.Step();
                }
            }
            Running.RemoveAll(c => c.Done);
        }
    }
}
