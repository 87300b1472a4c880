// Stand-in for the PlayFab SDK's PlayFabClientAPI: the client calls the game makes, sent to the in-process title
// server (PlayFab.StandIn.TitleServer) and answered on a later frame, as a web request is.
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;
using PlayFab.StandIn;
using UnityEngine.StandIn;

namespace PlayFab
{
    /// <summary>
    /// Each call hands its request to the title server at once and calls back on the next frame: the result
    /// callback on success, the error callback otherwise. Every call but a login needs a logged-in client.
    /// </summary>
    public static class PlayFabClientAPI
    {
        /// <summary>
        /// True once a login has answered successfully, until the credentials are forgotten or the title server
        /// changes with Application.persistentDataPath.
        /// </summary>
        public static bool IsClientLoggedIn()
        {
            return TitleServer.IsLoggedIn;
        }

        /// <summary>
        /// Logs the client out: the next start of the game logs in again.
        /// </summary>
        public static void ForgetAllCredentials()
        {
            TitleServer.EndSession();
        }

        public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            LoginResult result;
            PlayFabError error = TitleServer.LoginWithDevice(request.AndroidDeviceId, request.CreateAccount, request.InfoRequestParameters, out result);
            AnswerLogin(error, result, resultCallback, errorCallback);
        }

        public static void LoginWithIOSDeviceID(LoginWithIOSDeviceIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            LoginResult result;
            PlayFabError error = TitleServer.LoginWithDevice(request.DeviceId, request.CreateAccount, request.InfoRequestParameters, out result);
            AnswerLogin(error, result, resultCallback, errorCallback);
        }

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            UpdateUserTitleDisplayNameResult result;
            PlayFabError error = TitleServer.UpdateUserTitleDisplayName(request.DisplayName, out result);
            Answer(error, result, resultCallback, errorCallback);
        }

        public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            UpdatePlayerStatisticsResult result;
            PlayFabError error = TitleServer.UpdatePlayerStatistics(request.Statistics, out result);
            Answer(error, result, resultCallback, errorCallback);
        }

        public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            GetLeaderboardResult result;
            PlayFabError error = TitleServer.GetLeaderboard(request.StatisticName, request.MaxResultsCount, out result);
            Answer(error, result, resultCallback, errorCallback);
        }

        public static void GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest request, Action<GetLeaderboardAroundPlayerResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            GetLeaderboardAroundPlayerResult result;
            PlayFabError error = TitleServer.GetLeaderboardAroundPlayer(request.StatisticName, request.MaxResultsCount, out result);
            Answer(error, result, resultCallback, errorCallback);
        }

        public static void GetTime(GetTimeRequest request, Action<GetTimeResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            GetTimeResult result;
            PlayFabError error = TitleServer.GetTime(out result);
            Answer(error, result, resultCallback, errorCallback);
        }

        /// <summary>
        /// The request's Data is read now, so the caller may change it while the answer is on its way.
        /// </summary>
        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            UpdateUserDataResult result;
            PlayFabError error = TitleServer.UpdateUserData(request.Data, out result);
            Answer(error, result, resultCallback, errorCallback);
        }

        public static void GetContentDownloadUrl(GetContentDownloadUrlRequest request, Action<GetContentDownloadUrlResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            GetContentDownloadUrlResult result;
            PlayFabError error = TitleServer.GetContentDownloadUrl(request.Key, out result);
            Answer(error, result, resultCallback, errorCallback);
        }

        public static void WritePlayerEvent(WriteClientPlayerEventRequest request, Action<WriteEventResponse> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            WriteEventResponse result;
            PlayFabError error = TitleServer.WritePlayerEvent(request, out result);
            Answer(error, result, resultCallback, errorCallback);
        }

        private static void AnswerLogin(PlayFabError error, LoginResult result, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Engine.Post(() =>
            {
                // The client holds the session from the moment the login answer arrives.
                if (error == null)
                {
                    TitleServer.StartSession(result.PlayFabId);
                }

                Deliver(error, result, resultCallback, errorCallback);
            });
        }

        private static void Answer<TResult>(PlayFabError error, TResult result, Action<TResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Engine.Post(() => Deliver(error, result, resultCallback, errorCallback));
        }

        private static void Deliver<TResult>(PlayFabError error, TResult result, Action<TResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            if (error != null)
            {
                if (errorCallback != null)
                {
                    errorCallback(error);
                }
            }
            else if (resultCallback != null)
            {
                resultCallback(result);
            }
        }
    }
}
