using System;
using System.ComponentModel;

namespace FSG.Util.Helpers
{
	public static class EnumHelpers
	{
		/// <summary>
		/// The member's [Description] text, or its name when it has none (also for a value that is
		/// not a declared member). The game uses the text as a localisation term.
		/// </summary>
		public static string Description(Enum value)
		{
			string name = value.ToString();
			var field = value.GetType().GetField(name);
			if (field == null)
			{
				return name;
			}

			var attribute = (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
			return attribute == null ? name : attribute.Description;
		}

		/// <summary>
		/// Parses a member name, matching case. Throws on a name T does not declare.
		/// </summary>
		public static T FromString<T>(string value)
		{
			return (T)Enum.Parse(typeof(T), value);
		}
	}
}
