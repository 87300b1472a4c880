// Stand-in for DarkTonic's MasterAudio (DarkTonic.MasterAudio.MasterAudio): the sound groups the game plays,
// stops and sets the volume of. It plays nothing.
namespace DarkTonic.MasterAudio
{
    public static class MasterAudio
    {
        public static void PlaySound(string sType)
        {
        }

        public static void StopAllOfSound(string sType)
        {
        }

        public static void SetGroupVolume(string sType, float volumeLevel)
        {
        }
    }
}
