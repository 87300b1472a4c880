using System;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using FSG.Log.Requests;
using FSG.Log.Responses;
using UnityEngine.StandIn;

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

			Task.Run(async () =>
			{
				LogsServiceSubmissionResponse response;
				bool succeeded;
				try
				{
					using (var content = new StringContent(json, Encoding.UTF8, "application/json"))
					using (HttpResponseMessage httpResponse = await _httpClient.PostAsync(request.serviceURL, content))
					{
						string responseText = await httpResponse.Content.ReadAsStringAsync();
						response = ParseResponse(responseText);
						succeeded = httpResponse.IsSuccessStatusCode;
						if (!succeeded && string.IsNullOrEmpty(response.errorMessage))
						{
							response.errorMessage = string.Format("{0} {1}", (int)httpResponse.StatusCode, httpResponse.ReasonPhrase);
						}
					}
				}
				catch (Exception e)
				{
					response = new LogsServiceSubmissionResponse { errorMessage = e.Message };
					succeeded = false;
				}

				Action<LogsServiceSubmissionResponse> callback = succeeded ? onSuccess : onFail;
				if (callback != null)
				{
					Engine.Post(() => callback(response));
				}
			});
		}
		#endregion

		#region Private Functions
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
