using MEC;

public static class TimingHelpers
{
	/// <summary>
	/// Kills the coroutine if the handle holds one, then clears the handle, so a second call finds
	/// nothing to kill.
	/// </summary>
	public static void CleanlyKillCoroutine(ref CoroutineHandle? handle)
	{
		if (handle.HasValue)
		{
			Timing.KillCoroutines(handle.Value);
		}

		handle = null;
	}
}
