// Stand-in for Unity's UnityEngine.Time: a fixed step (Engine.DeltaTime) and the game time it adds up to.
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>The fixed frame step, Engine.DeltaTime.</summary>
        public static float deltaTime
        {
            get { return Engine.DeltaTime; }
        }

        /// <summary>Game time in seconds: the frame steps run so far (since Engine.Reset).</summary>
        public static float time { get; internal set; }

        public static float timeScale
        {
            get { return 1f; }
        }
    }
}
