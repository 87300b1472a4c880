namespace FSG.Util.Helpers
{
	public static class VersioningHelpers
	{
		/// <summary>
		/// Parses a dotted version such as "1.2.3" into its numbers. False, with numbers null, when
		/// the text is empty or any part is not a non-negative whole number.
		/// </summary>
		public static bool GetVersionNumbers(string version, out int[] numbers)
		{
			numbers = null;
			if (string.IsNullOrEmpty(version))
			{
				return false;
			}

			string[] parts = version.Split('.');
			var parsed = new int[parts.Length];
			for (int i = 0; i < parts.Length; i++)
			{
				if (!int.TryParse(parts[i], System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out parsed[i]))
				{
					return false;
				}
			}

			numbers = parsed;
			return true;
		}

		/// <summary>
		/// True when version is newer than other, comparing number by number from the left. A
		/// missing number counts as 0, so "1.2" and "1.2.0" are equal.
		/// </summary>
		public static bool IsANewerVersionNumber(int[] version, int[] other)
		{
			int length = System.Math.Max(version.Length, other.Length);
			for (int i = 0; i < length; i++)
			{
				int a = i < version.Length ? version[i] : 0;
				int b = i < other.Length ? other[i] : 0;
				if (a != b)
				{
					return a > b;
				}
			}

			return false;
		}
	}
}
