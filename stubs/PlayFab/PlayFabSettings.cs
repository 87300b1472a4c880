// Stand-in for the PlayFab SDK's PlayFabSettings: the title settings a client request carries.
namespace PlayFab
{
    /// <summary>
    /// The title id the game puts on its login requests. In Unity it comes from the SDK's settings asset; the
    /// in-process title server serves a single title and does not check it.
    /// </summary>
    public static class PlayFabSettings
    {
        public static string TitleId { get; }
    }
}
