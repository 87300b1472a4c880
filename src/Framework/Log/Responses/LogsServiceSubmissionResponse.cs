namespace FSG.Log.Responses
{
	/// <summary>
	/// The logs service's answer. errorMessage is the service's own text, or on a failed send the
	/// reason it failed.
	/// </summary>
	public class LogsServiceSubmissionResponse
	{
		public string errorMessage;
	}
}
