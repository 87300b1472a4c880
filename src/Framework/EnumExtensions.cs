using System;

/// <summary>
/// Global, so that e.Description() resolves the same way in every file, whichever helper
/// namespaces it imports.
/// </summary>
public static class EnumExtensions
{
	/// <summary>
	/// Same as FSG.Util.Helpers.EnumHelpers.Description.
	/// </summary>
	public static string Description(this Enum value)
	{
		return FSG.Util.Helpers.EnumHelpers.Description(value);
	}
}
