// Stand-in for Unity's UnityEngine.Audio.AudioMixer: the exposed parameters the game writes and reads. It keeps the
// values; nothing is mixed.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _parameters = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            _parameters[name] = value;
            return true;
        }

        /// <summary>
        /// The value last set; false (and 0) for a parameter never set.
        /// </summary>
        public bool GetFloat(string name, out float value)
        {
            return _parameters.TryGetValue(name, out value);
        }
    }
}
