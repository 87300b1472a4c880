// Stand-in for MEC (More Effective Coroutines, free edition): Timing and CoroutineHandle. Coroutines are
// IEnumerator<float> whose yielded value is the LocalTime to resume at; the player loop (Engine.Frame) runs
// the update segment after Update.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

namespace MEC
{
    /// <summary>
    /// Runs coroutines. RunCoroutine runs the first step at once. A yielded time at or before LocalTime
    /// (WaitForOneFrame, 0) resumes on the next frame; a later one once LocalTime reaches it. Coroutines belong
    /// to no object: deactivating or destroying one does not stop them; KillCoroutines does.
    /// </summary>
    public static class Timing
    {
        /// <summary>Yield this to wait for the next frame.</summary>
        public const float WaitForOneFrame = float.NegativeInfinity;

        private static readonly List<Routine> Running = new List<Routine>();
        private static Routine _current;
        private static int _nextId;

        private class Routine
        {
            public int Id;
            public IEnumerator<float> Steps;
            public float ResumeAt;
            public Func<bool> WaitUntil;
            public int LastFrame;
            public bool Done;
        }

        /// <summary>The time of the update segment: the game time, Time.time.</summary>
        public static float LocalTime
        {
            get { return Time.time; }
        }

        public static CoroutineHandle RunCoroutine(IEnumerator<float> coroutine)
        {
            var routine = new Routine { Id = ++_nextId, Steps = coroutine };
            Running.Add(routine);
            Step(routine);
            return new CoroutineHandle(routine.Id);
        }

        /// <summary>The time to yield to wait the given seconds: LocalTime + waitTime.</summary>
        public static float WaitForSeconds(float waitTime)
        {
            return LocalTime + waitTime;
        }

        /// <summary>Yield this from a coroutine to hold it until the download is done.</summary>
        public static float WaitUntilDone(WWW wwwObject)
        {
            if (_current != null)
            {
                _current.WaitUntil = () => wwwObject.isDone;
            }
            return float.NaN;
        }

        /// <summary>Runs the action after the delay (seconds of LocalTime).</summary>
        public static CoroutineHandle CallDelayed(float delay, Action action)
        {
            return RunCoroutine(DelayedCall(delay, action));
        }

        private static IEnumerator<float> DelayedCall(float delay, Action action)
        {
            yield return WaitForSeconds(delay);
            action();
        }

        /// <summary>Stops the coroutine; 1 if it was running, 0 for a finished or default handle.</summary>
        public static int KillCoroutines(CoroutineHandle handle)
        {
            var routine = Running.Find(r => r.Id == handle.Id);
            if (routine == null)
            {
                return 0;
            }
            routine.Done = true;
            Running.Remove(routine);
            return 1;
        }

        /// <summary>The update segment: steps every coroutine that is due and has not run this frame.</summary>
        internal static void UpdateSegment()
        {
            foreach (var routine in Running.ToArray())
            {
                if (routine.Done || routine.LastFrame == Engine.FrameCount)
                {
                    continue;
                }
                if (routine.WaitUntil != null)
                {
                    if (!routine.WaitUntil())
                    {
                        continue;
                    }
                    routine.WaitUntil = null;
                }
                else if (routine.ResumeAt > LocalTime)
                {
                    continue;
                }
                Step(routine);
            }
        }

        private static void Step(Routine routine)
        {
            var previous = _current;
            _current = routine;
            routine.LastFrame = Engine.FrameCount;
            try
            {
                if (routine.Steps.MoveNext())
                {
                    routine.ResumeAt = routine.Steps.Current;
                }
                else
                {
                    routine.Done = true;
                }
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
                routine.Done = true;
            }
            finally
            {
                _current = previous;
            }
            if (routine.Done)
            {
                Running.Remove(routine);
            }
        }

        /// <summary>Drops every coroutine (Engine.Reset).</summary>
        internal static void ResetAll()
        {
            Running.Clear();
            _current = null;
        }
    }

    /// <summary>Names a coroutine started with Timing.RunCoroutine; the default handle names none.</summary>
    public struct CoroutineHandle
    {
        internal readonly int Id;

        internal CoroutineHandle(int id)
        {
            Id = id;
        }
    }
}
