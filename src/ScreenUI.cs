using UnityEngine;

/// <summary>
/// Base of every screen that UIManager switches. Showing or hiding a screen only changes its
/// visual root (ParentGameObject and CanvasGroup), never the screen's own GameObject, so the
/// screen's Update and LateUpdate keep running and check IsShown instead.
/// </summary>
public class ScreenUI : MonoBehaviour
{
	#region Inspector
	/// <summary>
	/// The root of the screen's visible content, activated and deactivated by Show.
	/// </summary>
	public GameObject ParentGameObject;

	/// <summary>
	/// Faded in and out by Show; a hidden screen also takes no input.
	/// </summary>
	public CanvasGroup CanvasGroup;
	#endregion

	#region Public
	/// <summary>
	/// True between Show(true) and the next Show(false).
	/// </summary>
	public bool IsShown { get; private set; }

	/// <summary>
	/// Shows or hides the screen. Subclasses override it to refresh their content and call this
	/// base first.
	/// </summary>
	/// <param name="state">True to show the screen, false to hide it.</param>
	public virtual void Show(bool state)
	{
		IsShown = state;
		ParentGameObject.SetActive(state);
		CanvasGroup.alpha = state ? 1f : 0f;
		CanvasGroup.blocksRaycasts = state;
		CanvasGroup.interactable = state;
	}
	#endregion
}
