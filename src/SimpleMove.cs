using UnityEngine;

//	========================================================================
/// <summary>
/// Description:
/// Moves the object in steps towards a direction , you can specify:
///  * The speed of the movement
///  * The vector directions in which to move
///  * The type of animation
///
/// When to use it:
/// Used to move objects, animate them "cutscene animation" and create simple
/// effects for the interface.
///
/// Setting:
/// Attach this component to the object and set the move range.
/// </summary>
//	========================================================================
public class SimpleMove : MonoBehaviour
{
    //	=================================================================
    //	ENUMERATION
    //	=================================================================
    /// <summary>
    /// Defines the type of animation to move the object.
    /// </summary>
    public enum AnimType
    {
        None,
        Loop,
        PingPong
    }

	//* Moving on X axis if true
	public bool MoveXOnLoop = true;
	//* Moving on Y axis if true
	public bool MoveYOnLoop = false;
	//* Moving on Z axis if true
	public bool MoveZOnLoop = false;

    /// <summary>
    /// LateUpdate moves the object by SpeedDirection in local space every frame without deltaTime,
    /// so speed is in units per frame. Z is always 0.
    /// </summary>
    public AnimType AnimationType;

    // Transform to emulate an endless feeling, simply moves the object to the transform position when off camera
	public Transform LoopStartTransform;

    // Indicates the direction in which the object will move
	public Vector2 SpeedDirection = Vector2.one;

    #region UNITY CALLBACKS
    /// <summary>
    /// Required to update the position after other components like camera have been updated.
    /// </summary>
    private void LateUpdate()
    {
        // Just update the transform using the values provided.
        transform.Translate(SpeedDirection);
    }

    /// <summary>
    /// Handles OnBecameInvisible message sent add a fake endless scroller
    /// </summary>
    private void OnBecameInvisible()
    {
        // This needs a Renderer on this object. It fires when no camera sees the object any
        // longer, and in the editor the scene view counts as a camera.
        StartNewCycle();
    }
    #endregion // UNITY CALLBACKS

    #region UTILITY METHODS
    /// <summary>
    /// Handles internal logic for animations, use this method for each iteration that needed reset behavior
    /// </summary>
    private void StartNewCycle()
    {
        // Handle specified animation type
        switch (AnimationType)
        {
            // The object stops where it left view. Only re-enabling the component moves it again.
            case AnimType.None: // If not animation specified, then just "hide" the component.
                enabled = false;
                break;
            case AnimType.Loop: // Simple loop, just move the object off camera to a specific point to create the endless illusion

                // Only flagged axes jump to LoopStartTransform; the other axes keep their values.
                // LoopStartTransform must be set whenever an axis is flagged.
                Vector3 newPos = transform.position;

                if (MoveXOnLoop)
                {
                    newPos = new Vector3(LoopStartTransform.position.x, newPos.y, newPos.z);
                }

                if (MoveYOnLoop)
                {
                    newPos = new Vector3(newPos.x, LoopStartTransform.position.y, newPos.z);
                }

                if (MoveZOnLoop)
                {
                    newPos = new Vector3(newPos.x, newPos.y, LoopStartTransform.position.z);
                }
                transform.position = newPos;
                break;
            case AnimType.PingPong: // Invert the directions to animate the object in the opposite direction -like a door
                // OnBecameInvisible only fires again after the object has been seen, so it must
                // come back into view before it can reverse again.
                SpeedDirection *= -1;
                break;
        }
    }
    #endregion // UTILITY METHODS
}
