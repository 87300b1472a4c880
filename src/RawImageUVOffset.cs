/*
 * Scrolls RawImageToOffset's texture by moving a full-size uvRect against AnimationSpeed at a rate
 * independent of frame time. It restores the default rect when destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Manages Raw Image uvRect property to scroll the texture.
/// </summary>
public class RawImageUVOffset : MonoBehaviour
{
    public RawImage RawImageToOffset;
    public Vector2 AnimationSpeed;
    private Rect _currentAnimationValue;
	
    private void Awake ()
    {
        _currentAnimationValue = new Rect(Vector2.zero, Vector2.one);
    }
    
    public void Update()
    {
        _currentAnimationValue.x -= AnimationSpeed.x * Time.deltaTime;
        _currentAnimationValue.y -= AnimationSpeed.y * Time.deltaTime;

        // Wraps each coordinate back into 0..1 so the offset never grows without bound. For
        // example, a step of -0.05 from 0.02 gives -0.03, which wraps to 0.97.
        if (_currentAnimationValue.x < 0) _currentAnimationValue.x++;
        if (_currentAnimationValue.y < 0) _currentAnimationValue.y++;
        if (_currentAnimationValue.x > 1) _currentAnimationValue.x--;
        if (_currentAnimationValue.y > 1) _currentAnimationValue.y--;

        RawImageToOffset.uvRect = _currentAnimationValue;
    }

    private void OnDestroy()
    {
        _currentAnimationValue = new Rect(Vector2.zero, Vector2.one);
        RawImageToOffset.uvRect = _currentAnimationValue;
    }
}
