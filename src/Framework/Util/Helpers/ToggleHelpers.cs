using UnityEngine.UI;

namespace FSG.Util.Helpers
{
	public static class ToggleHelpers
	{
		/// <summary>
		/// Sets the toggle without firing onValueChanged, so showing a screen does not run its
		/// handlers.
		/// </summary>
		public static void SilentValueChange(Toggle toggle, bool isOn)
		{
			toggle.SetIsOnWithoutNotify(isOn);
		}
	}
}
