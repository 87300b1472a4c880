namespace FSG.Log.Requests
{
	/// <summary>
	/// What a logs submission says about itself. The field names are also the JSON names sent to the
	/// logs service.
	/// </summary>
	public class LogsServiceSubmissionRequest
	{
		public string projectCode;
		/// <summary>
		/// Where the submission is posted.
		/// </summary>
		public string serviceURL;
		public string playerId;
		public string playerDisplayName;
		public string body;
		public string subject;
	}
}
