using System;

namespace FSG.Util.Helpers
{
	public static class TimeHelpers
	{
		/// <summary>
		/// Formats a duration with the template that fits its size: days (with hours when there are
		/// any), else hours (with minutes), else minutes (with seconds), else seconds. Each template
		/// takes the larger unit as {0} and the smaller as {1}, e.g. "{0}d {1}h". Part seconds count
		/// as a whole second, so a countdown shows 0 only when it is done; a negative duration counts
		/// as 0.
		/// </summary>
		public static string FormatSecondsToShortTimeFormat(string dayHourFormat, string dayFormat,
			string hourMinuteFormat, string hourFormat, string minuteSecondFormat, string minuteFormat,
			string secondFormat, double seconds)
		{
			var time = TimeSpan.FromSeconds(Math.Ceiling(Math.Max(0d, seconds)));

			if (time.TotalDays >= 1d)
			{
				return time.Hours > 0
					? string.Format(dayHourFormat, (int)time.TotalDays, time.Hours)
					: string.Format(dayFormat, (int)time.TotalDays);
			}

			if (time.TotalHours >= 1d)
			{
				return time.Minutes > 0
					? string.Format(hourMinuteFormat, time.Hours, time.Minutes)
					: string.Format(hourFormat, time.Hours);
			}

			if (time.TotalMinutes >= 1d)
			{
				return time.Seconds > 0
					? string.Format(minuteSecondFormat, time.Minutes, time.Seconds)
					: string.Format(minuteFormat, time.Minutes);
			}

			return string.Format(secondFormat, time.Seconds);
		}
	}
}
