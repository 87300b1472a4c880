// Stand-in for the PlayFab SDK's PlayFabError and PlayFabErrorCode: what a failed request hands to its error callback.
using System.Collections.Generic;

namespace PlayFab
{
    /// <summary>
    /// The error codes the title server stand-in answers with, plus the ones the game tests for.
    /// </summary>
    public enum PlayFabErrorCode
    {
        InvalidParams = 1000,
        AccountNotFound = 1001,
        AccountBanned = 1002,
        FileNotFound = 1038,
        NameNotAvailable = 1049,
        NotAuthenticated = 1074
    }

    /// <summary>
    /// A failed request: the HTTP answer, the PlayFab error code and its message, and details per field.
    /// </summary>
    public class PlayFabError
    {
        public int HttpCode;
        public string HttpStatus;
        public PlayFabErrorCode Error;
        public string ErrorMessage;
        public Dictionary<string, List<string>> ErrorDetails;
    }
}
