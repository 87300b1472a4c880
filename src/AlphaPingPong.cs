using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Description:
/// Animates changes in an object alpha "material" from a max and min values.
///
/// When to use it:
/// Used to animate small effects such as menu choice selection, default values, etc in the interface.
///
/// How to define:
/// This can be easily attached to either a game object animation through animation clip, or using key frames
/// to mark points in time in which the object presents that alpha. The second option is the same but instead
/// being done dynamically will be done with the specified speed.
///
/// Setting:
/// You need to specify an image to pulse/ping pong and te min and max color values. You can also setup an init delay
/// and also specify the desired speed.
/// </summary>
public class AlphaPingPong : MonoBehaviour
{
    public MaskableGraphic ImageToPingPong;

    // Determines the minimum and maximum values to animate
    [Range(0.0f, 1.0f)]
    public float MinAlpha = 0.4f;
    [Range(0.0f, 1.0f)]
    public float MaxAlpha = 1.0f;

    // Setup the speed in which to repeat the animation in the range [minAlpha - maxAlpha]
    public float GlowSpeed = 1.5f;
    public float InitDelay = 0.0f;
    private Color _originalColor;
    private float _elapsedTime;
	
    private void Awake ()
    {
        // If nothing is assigned, a MaskableGraphic must be on this object, because its color is
        // read next.
        if (ImageToPingPong == null)
            ImageToPingPong = GetComponent<MaskableGraphic>();
        // Red, green and blue stay as they were at Awake; only alpha animates.
        _originalColor = ImageToPingPong.color;
    }

    private void LateUpdate ()
    {
        // Add a delay
        if(InitDelay > 0 && _elapsedTime < InitDelay)
        {
            // The delay runs once. After it passes, this branch never runs again.
            _elapsedTime += Time.deltaTime;
            return;
        }

        //http://answers.unity3D.com/questions/237771/make-an-object-pulse-or-flash-or-glow-c.html
        var newAlpha = Mathf.PingPong(Time.time/GlowSpeed, MaxAlpha - MinAlpha);
        // PingPong follows Time.time, not the time since the delay, so it can start mid-cycle.
        // Alpha stays between MinAlpha and MaxAlpha. With 0.4, 1 and GlowSpeed 1.5, one rise takes
        // 0.6 × 1.5 = 0.9 s.
        ImageToPingPong.color = new Color(_originalColor.r, _originalColor.g, _originalColor.b, newAlpha + MinAlpha);
    }
}
