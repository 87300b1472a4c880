using System.Collections.Generic;
using UnityEngine;

namespace FSG.Log
{
	/// <summary>
	/// The game's log calls. Each message goes to Unity's console and is also kept, with its level,
	/// among the most recent lines, which FSGDebugManager sends with a logs submission.
	/// </summary>
	public static class FSGDebug
	{
		#region Constants
		/// <summary>
		/// Older lines are dropped once this many are kept.
		/// </summary>
		private const int MAX_RECENT_LINES = 1000;
		#endregion

		#region Member Variables
		/// <summary>
		/// Also locked on, since logs may come from any thread.
		/// </summary>
		private static readonly Queue<string> _recentLines = new Queue<string>();
		#endregion

		#region Public Functions
		public static void Log(object message)
		{
			Keep("Log", message);
			Debug.Log(message);
		}

		public static void LogWarning(object message)
		{
			Keep("Warning", message);
			Debug.LogWarning(message);
		}

		public static void LogError(object message)
		{
			Keep("Error", message);
			Debug.LogError(message);
		}

		public static void LogFormat(string format, params object[] args)
		{
			Log(string.Format(format, args));
		}

		public static void LogWarningFormat(string format, params object[] args)
		{
			LogWarning(string.Format(format, args));
		}

		public static void LogErrorFormat(string format, params object[] args)
		{
			LogError(string.Format(format, args));
		}

		/// <summary>
		/// A copy of the kept lines, oldest first.
		/// </summary>
		public static string[] GetRecentLines()
		{
			lock (_recentLines)
			{
				return _recentLines.ToArray();
			}
		}
		#endregion

		#region Private Functions
		private static void Keep(string level, object message)
		{
			string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} [{1}] {2}", System.DateTime.UtcNow, level, message);

			lock (_recentLines)
			{
				_recentLines.Enqueue(line);
				while (_recentLines.Count > MAX_RECENT_LINES)
				{
					_recentLines.Dequeue();
				}
			}
		}
		#endregion
	}
}
