using UnityEngine;

/// <summary>
/// The tutorial's pointing hand. It is placed on a target with an offset and a rotation and follows
/// the target while it is shown; in drag mode it moves from an inventory item to a drop zone over
/// and over, to show the player what to drag where.
/// </summary>
public class TutorialUI : MonoBehaviour
{
	#region Inspector
	/// <summary>
	/// The pointing hand image.
	/// </summary>
	public RectTransform PointingHand;
	#endregion

	#region PrivateVariables
	/// <summary>
	/// Seconds the hand takes to move from the dragged item to the drop zone.
	/// </summary>
	private const float DRAG_ANIMATION_TIME = 1.5f;

	/// <summary>
	/// Added to the target's position, and to where a drag starts.
	/// </summary>
	private Vector2 _offset;

	/// <summary>
	/// Where the shown drag starts; null unless a drag (ShowDrag) is shown.
	/// </summary>
	private Transform _dragFrom;

	private float _dragElapsedTime;
	#endregion

	#region Public
	/// <summary>
	/// What the hand points at; in drag mode, where the drag ends. Null while hidden.
	/// </summary>
	public Transform CurrentTarget { get; private set; }

	/// <summary>
	/// Shows the hand pointing at a target, or hides it. Any drag being shown stops.
	/// </summary>
	/// <param name="show">True to show the hand, false to hide it.</param>
	/// <param name="offset">Added to the target's position.</param>
	/// <param name="target">What to point at.</param>
	/// <param name="rotation">The hand's euler angles; none means upright.</param>
	public void Show(bool show, Vector2 offset, Transform target = null, Vector3? rotation = null)
	{
		_offset = offset;
		_dragFrom = null;
		CurrentTarget = show ? target : null;
		PointingHand.gameObject.SetActive(show);

		if (show)
		{
			PointingHand.rotation = Quaternion.Euler(rotation ?? Vector3.zero);
			PlaceHand();
		}
	}

	/// <summary>
	/// Shows the hand moving from an inventory item to a drop zone, or hides it.
	/// </summary>
	/// <param name="show">True to show the drag, false to hide the hand.</param>
	/// <param name="offset">Added to both ends of the drag.</param>
	/// <param name="from">The inventory item to drag, as InventoryUI.GetFirstInventoryItemForTutorial returns it.</param>
	/// <param name="to">The drop zone.</param>
	public void ShowDrag(bool show, Vector2 offset, GameObject from, Transform to)
	{
		Show(show, offset, to);

		if (show)
		{
			_dragFrom = from.transform;
			_dragElapsedTime = 0f;
			PlaceHand();
		}
	}
	#endregion

	#region MonobehavioursMethods
	/// <summary>
	/// Runs after the screens' Update, so the hand follows targets that moved this frame.
	/// </summary>
	private void LateUpdate()
	{
		if (_dragFrom != null)
		{
			_dragElapsedTime += Time.deltaTime;
		}

		PlaceHand();
	}
	#endregion

	#region Private
	/// <summary>
	/// Puts the hand on the target plus the offset; in drag mode, on the way from the item to the
	/// target, starting again from the item after each DRAG_ANIMATION_TIME.
	/// </summary>
	private void PlaceHand()
	{
		if (CurrentTarget == null)
		{
			return;
		}

		Vector3 targetPosition = CurrentTarget.position + (Vector3)_offset;

		if (_dragFrom != null)
		{
			float progress = (_dragElapsedTime % DRAG_ANIMATION_TIME) / DRAG_ANIMATION_TIME;
			PointingHand.position = Vector3.Lerp(_dragFrom.position + (Vector3)_offset, targetPosition, progress);
		}
		else
		{
			PointingHand.position = targetPosition;
		}
	}
	#endregion
}
