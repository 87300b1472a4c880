// Stand-in for DarkTonic's MasterAudio PlaylistController: the music player the game starts, stops and restarts.
// It plays no clip; it keeps the playlist and whether it is playing.
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class PlaylistController : MonoBehaviour
    {
        /// <summary>
        /// The playlist last started.
        /// </summary>
        public string PlaylistName { get; private set; }

        public bool IsPlaying { get; private set; }

        /// <summary>
        /// The clip playing; no clip ever plays, so it stays null.
        /// </summary>
        public AudioClip CurrentPlaylistClip { get; private set; }

        public void StartPlaylist(string playlistName)
        {
            PlaylistName = playlistName;
            IsPlaying = true;
        }

        public void RestartPlaylist()
        {
            IsPlaying = true;
        }

        public void StopPlaylist()
        {
            IsPlaying = false;
        }

        public bool IsSongPlaying(string songName)
        {
            return IsPlaying && CurrentPlaylistClip != null && CurrentPlaylistClip.name == songName;
        }
    }
}
