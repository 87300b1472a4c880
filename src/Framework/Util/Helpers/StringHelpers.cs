namespace FSG.Util.Helpers
{
	public static class StringHelpers
	{
		/// <summary>
		/// Splits a CSV text into its rows. Rows are split at '\n' and every '\r' is dropped, so
		/// Windows and Unix line ends give the same rows and the last column carries no '\r'. Empty
		/// rows are kept, so row indexes match the file's lines; callers skip them and the header.
		/// isLocal (bundled file or download) needs no different handling.
		/// </summary>
		public static string[] SplitCSVString(this string csv, bool isLocal)
		{
			return csv.Replace("\r", string.Empty).Split('\n');
		}
	}
}
