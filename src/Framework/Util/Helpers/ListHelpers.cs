using System.Collections.Generic;

namespace FSG.Util.Helpers
{
	public static class ListHelpers
	{
		/// <summary>
		/// Shuffles the list in place, the same way as GameConstants.ShuffleList.
		/// </summary>
		public static void ShuffleList<T>(this IList<T> list)
		{
			GameConstants.ShuffleList(list);
		}
	}
}
