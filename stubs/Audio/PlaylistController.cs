// Stand-in for DarkTonic's MasterAudio PlaylistController: the music player the game starts, stops and restarts.
// It plays no clip; it keeps the playlist last started.
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public class PlaylistController : MonoBehaviour
    {
        /// <summary>
        /// The playlist last started.
        /// </summary>
        public string PlaylistName { get; private set; }

        /// <summary>
        /// The clip playing; no clip ever plays, so it stays null.
        /// </summary>
        public AudioClip CurrentPlaylistClip { get; private set; }

        public void StartPlaylist(string playlistName)
        {
            PlaylistName = playlistName;
        }

        public void RestartPlaylist()
        {
        }

        public void StopPlaylist()
        {
        }

        public bool IsSongPlaying(string songName)
        {
            return CurrentPlaylistClip != null && CurrentPlaylistClip.name == songName;
        }
    }
}
