// Stand-in for DarkTonic's MasterAudio (DarkTonic.MasterAudio.MasterAudio): the sound groups the game plays,
// stops and sets the volume of. It plays nothing; it keeps the calls.
using System.Collections.Generic;

namespace DarkTonic.MasterAudio
{
    /// <summary>
    /// Keeps the names of the sound groups played and stopped, in order, and each group's last volume.
    /// </summary>
    public static class MasterAudio
    {
        public static readonly List<string> PlayedSounds = new List<string>();

        public static readonly List<string> StoppedSounds = new List<string>();

        public static readonly Dictionary<string, float> GroupVolumes = new Dictionary<string, float>();

        public static void PlaySound(string sType)
        {
            PlayedSounds.Add(sType);
        }

        public static void StopAllOfSound(string sType)
        {
            StoppedSounds.Add(sType);
        }

        public static void SetGroupVolume(string sType, float volumeLevel)
        {
            GroupVolumes[sType] = volumeLevel;
        }
    }
}
