using System;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using FSG.Log.Requests;
using FSG.Log.Responses;
using System.Collections.Generic;
using MEC;

namespace FSG.Log
{
	/// <summary>
	/// Sends the recent log lines to the logs service. A plain object rather than a scene
	/// component, so it is there without anything in the scene.
	/// </summary>
	public class FSGDebugManager
	{
		#region Member Variables
		private static readonly HttpClient _httpClient = new HttpClient();

		/// <summary>
		/// Fields, not properties, carry the request and response, and their names are the JSON
		/// names.
		/// </summary>
		private static readonly JsonSerializerOptions _jsonOptions = new JsonSerializerOptions { IncludeFields = true };
		#endregion

		#region Properties
		public static FSGDebugManager Instance { get; } = new FSGDebugManager();
		#endregion

		#region Public Functions
		/// <summary>
		/// Posts the request's fields and the recent log lines as JSON to request.serviceURL. Exactly
		/// one callback runs, on the main thread: onSuccess for a success status, onFail with the
		/// reason for any other status or a failed send.
		/// </summary>
		public void SendLogs(LogsServiceSubmissionRequest request,
			Action<LogsServiceSubmissionResponse> onSuccess,
			Action<LogsServiceSubmissionResponse> onFail)
		{
			var submission = new Submission
			{
				projectCode = request.projectCode,
				serviceURL = request.serviceURL,
				playerId = request.playerId,
				playerDisplayName = request.playerDisplayName,
				body = request.body,
				subject = request.subject,
				logs = FSGDebug.GetRecentLines()
			};
			string json = JsonSerializer.Serialize(submission, _jsonOptions);

			Timing.RunCoroutine(SendLogsCoroutine(Post(request.serviceURL, json), onSuccess, onFail));
		}
		#endregion

		#region Private Functions
		/// <summary>
		/// Waits on the main thread for the post to finish, then calls back.
		/// </summary>
		private static IEnumerator<float> SendLogsCoroutine(Task<(bool, LogsServiceSubmissionResponse)> post,
			Action<LogsServiceSubmissionResponse> onSuccess,
			Action<LogsServiceSubmissionResponse> onFail)
		{
			while (!post.IsCompleted)
			{
				yield return Timing.WaitForOneFrame;
			}

			var (succeeded, response) = post.Result;
			(succeeded ? onSuccess : onFail)?.Invoke(response);
		}

		/// <summary>
		/// Posts the JSON; a non-success status or a failed send is not a success, with the reason.
		/// </summary>
		private static async Task<(bool, LogsServiceSubmissionResponse)> Post(string url, string json)
		{
			try
			{
				using (var content = new StringContent(json, Encoding.UTF8, "application/json"))
				using (HttpResponseMessage httpResponse = await _httpClient.PostAsync(url, content))
				{
					string responseText = await httpResponse.Content.ReadAsStringAsync();
					LogsServiceSubmissionResponse response = ParseResponse(responseText);
					if (!httpResponse.IsSuccessStatusCode && string.IsNullOrEmpty(response.errorMessage))
					{
						response.errorMessage = string.Format("{0} {1}", (int)httpResponse.StatusCode, httpResponse.ReasonPhrase);
					}
					return (httpResponse.IsSuccessStatusCode, response);
				}
			}
			catch (Exception e)
			{
				return (false, new LogsServiceSubmissionResponse { errorMessage = e.Message });
			}
		}

		/// <summary>
		/// The service's JSON answer, or an empty response when it sent none or something else.
		/// </summary>
		private static LogsServiceSubmissionResponse ParseResponse(string responseText)
		{
			try
			{
				return JsonSerializer.Deserialize<LogsServiceSubmissionResponse>(responseText, _jsonOptions)
					?? new LogsServiceSubmissionResponse();
			}
			catch (JsonException)
			{
				return new LogsServiceSubmissionResponse();
			}
		}
		#endregion

		#region Nested Classes
		/// <summary>
		/// The JSON posted: the request's fields and the log lines, oldest first.
		/// </summary>
		private class Submission : LogsServiceSubmissionRequest
		{
			public string[] logs;
		}
		#endregion
	}
}
