// Stand-in for Unity's player loop. Not a Unity API: the host and the tests drive the engine stand-in
// through this class (frames, posting work to the main thread, pause, quit, reset).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using MEC;
using UnityEngine.EventSystems;

namespace UnityEngine.StandIn
{
    /// <summary>
    /// The player loop. One <see cref="Frame"/> runs: actions posted before it; Start of behaviours not yet
    /// started; FixedUpdate; Update; Unity coroutines; the MEC update segment; LateUpdate; destroys requested
    /// with Object.Destroy; then Time.time += DeltaTime. Messages go to behaviours that are active in the
    /// hierarchy and enabled, in the order they were added. An exception in a message or coroutine is logged
    /// (Debug.LogException) and the loop goes on, as in Unity.
    /// </summary>
    public static class Engine
    {
        /// <summary>The fixed frame step, Time.deltaTime: 1/30 s.</summary>
        public const float DeltaTime = 1f / 30f;

        private static readonly ConcurrentQueue<Action> Posted = new ConcurrentQueue<Action>();

        internal static readonly List<GameObject> GameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<GameObject> PendingDestroy = new List<GameObject>();

        /// <summary>Frames run so far (since the last Reset).</summary>
        internal static int FrameCount;

        /// <summary>Scenes asked for through SceneManager.LoadScene, in order.</summary>
        public static List<string> LoadedScenes { get; } = new List<string>();

        /// <summary>Runs one frame of the player loop.</summary>
        public static void Frame()
        {
            int posted = Posted.Count;
            Action action;
            while (posted-- > 0 && Posted.TryDequeue(out action))
            {
                Run(action);
            }
            InputState.BeginFrame();
            var behaviours = Behaviours.ToArray();
            foreach (var behaviour in behaviours)
            {
                if (!behaviour.IsDestroyed && behaviour.isActiveAndEnabled)
                {
                    behaviour.StartIfNeeded();
                }
            }
            SendToActive(behaviours, "FixedUpdate");
            SendToActive(behaviours, "Update");
            Coroutine.UpdateAll();
            Timing.UpdateSegment();
            SendToActive(behaviours, "LateUpdate");
            foreach (var gameObject in PendingDestroy.ToArray())
            {
                gameObject.DestroyNow();
            }
            PendingDestroy.Clear();
            InputState.EndFrame();
            Time.time += DeltaTime;
            FrameCount++;
        }

        public static void Frames(int n)
        {
            for (int i = 0; i < n; i++)
            {
                Frame();
            }
        }

        /// <summary>Thread-safe: runs the action on the main thread at the start of the next Frame().</summary>
        public static void Post(Action a)
        {
            Posted.Enqueue(a);
        }

        /// <summary>Sends OnApplicationPause(paused) to every active, enabled behaviour.</summary>
        public static void Pause(bool paused)
        {
            foreach (var behaviour in Behaviours.ToArray())
            {
                if (!behaviour.IsDestroyed && behaviour.isActiveAndEnabled)
                {
                    behaviour.Send("OnApplicationPause", paused);
                }
            }
        }

        /// <summary>
        /// Sends OnApplicationQuit to every active, enabled behaviour, then destroys every object (OnDisable and
        /// OnDestroy), root by root in creation order.
        /// </summary>
        public static void Quit()
        {
            foreach (var behaviour in Behaviours.ToArray())
            {
                if (!behaviour.IsDestroyed && behaviour.isActiveAndEnabled)
                {
                    behaviour.Send("OnApplicationQuit");
                }
            }
            DestroyAll();
        }

        /// <summary>
        /// Destroys every object (OnDisable, OnDestroy) and clears the engine's static state: time, frames,
        /// posted actions, MEC and Unity coroutines, input, EventSystem.current, the scene list,
        /// cached assets and the PlayerPrefs/device id read from the persistent data path.
        /// </summary>
        public static void Reset()
        {
            DestroyAll();
            Action ignored;
            while (Posted.TryDequeue(out ignored))
            {
            }
            PendingDestroy.Clear();
            Coroutine.Running.Clear();
            Timing.ResetAll();
            InputState.Reset();
            EventSystem.current = null;
            LoadedScenes.Clear();
            Resources.Clear();
            PlayerPrefs.Unload();
            SystemInfo.Unload();
            Time.time = 0f;
            FrameCount = 0;
            // A new start is a new process: the outside services' client state starts over too.
            PlayFab.PlayFabClientAPI.ForgetAllCredentials();
            UnityEngine.Purchasing.StandIn.StoreStandIn.SetPaying(false);
            UnityEngine.Monetization.Monetization.Unload();
        }

        private static void SendToActive(MonoBehaviour[] behaviours, string message)
        {
            foreach (var behaviour in behaviours)
            {
                if (!behaviour.IsDestroyed && behaviour.isActiveAndEnabled)
                {
                    behaviour.StartIfNeeded();
                    behaviour.Send(message);
                }
            }
        }

        private static void DestroyAll()
        {
            foreach (var gameObject in GameObjects.ToArray())
            {
                if (!gameObject.IsDestroyed && gameObject.transform.parent == null)
                {
                    gameObject.DestroyNow();
                }
            }
            // Objects made during the teardown go without messages.
            foreach (var gameObject in GameObjects.ToArray())
            {
                foreach (var component in gameObject.Components)
                {
                    component.IsDestroyed = true;
                }
                gameObject.IsDestroyed = true;
            }
            GameObjects.Clear();
            Behaviours.Clear();
        }

        /// <summary>Runs an action, logging an exception as the engine does.</summary>
        internal static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
            }
        }
    }
}
