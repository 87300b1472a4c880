using FSG.Util.Helpers;
using UnityEngine;

//	========================================================================
/// <summary>
/// Description:
/// Rotates the object in a loop direction.
/// You can specify:
///  * The rotation axis and the speed of the rotation
///  * The type of rotation, loop or pingpong
/// </summary>
//	========================================================================
public class SimpleRotate : MonoBehaviour
{
    public enum AnimType
    {
        Loop,
        PingPong
    }

	// Specify float value to adjust the rotation speed
	public float RotateSpeed = 5;

	// Specify individual axis to rotate
	public Vector3 AxisVector3 = Vector3.up;

    public AnimType AnimationType = AnimType.Loop;

	// Whenever animate between to angles, specify a delay time to do it
	public float Delay;

	// Each angle used to animated from/to
	public float MinYAngle;
	public float MaxYAngle;

	// Speed
	public float TimeToAnimate;

	// True rotate to max, false to go back to min.
	private bool _isRotatingToMax = true;

	// Times
	private float _elapsedTimeWaiting;
	private float _elapsedTimeAnimating;

	private void Awake()
	{
		// The object starts at MinYAngle and keeps its starting x and z.
		transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, MinYAngle, transform.rotation.eulerAngles.z);
	}

	// FixedUpdate for physics
	public void FixedUpdate()
	{
		// Handle delays if the developer wants it
		if(Delay > 0)
        {
            // The wait happens once. Time.deltaTime inside FixedUpdate is the fixed step.
            if (_elapsedTimeWaiting < Delay)
			{
				_elapsedTimeWaiting += Time.deltaTime;
				
				// The step that completes the wait falls through and already animates.
				if(_elapsedTimeWaiting < Delay)
				{
					return;
				}
			}
        }
		
        // Handle rotation types
		switch(AnimationType)
		{
			case AnimType.Loop:
				// RotateSpeed is in degrees per fixed step. For example, 5 at the default 0.02 s
				// step gives 250 degrees per second.
				transform.Rotate(AxisVector3, RotateSpeed);
				break;
			case AnimType.PingPong:
				_elapsedTimeAnimating += Time.deltaTime;
				
				// Mathf.Lerp clamps t, so the step past TimeToAnimate lands exactly on the end
				// angle.
				var newAngle = _isRotatingToMax ?
                    Mathf.Lerp(MinYAngle, MaxYAngle, _elapsedTimeAnimating/TimeToAnimate) :
                    Mathf.Lerp(MaxYAngle, MinYAngle, _elapsedTimeAnimating/TimeToAnimate);

				// X and z are forced to 0 here, dropping the values kept in Awake.
				transform.rotation = Quaternion.Euler(0, newAngle, 0);
				
				if(_elapsedTimeAnimating > TimeToAnimate)
				{
					_isRotatingToMax = !_isRotatingToMax;
					_elapsedTimeAnimating = 0;
				}
				break;
		}
	}
}
