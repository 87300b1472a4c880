using FSG.Util.Helpers;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Description:
/// Handles animate the swapping between specified images.
///
/// How to define:
/// This is a process that could become handy for some era games and double buffering.
///
/// Setting:
/// Attach this component to the image to animate images with and specify the delay of time between replacements.
/// </summary>
[RequireComponent(typeof(Image))]
public class AnimateImageReplacement : MonoBehaviour
{
    public Sprite[] Sprites;
    public float DelayToReplace;
    
    private Image _image;

    private int _activeSpriteIndex;
    private float _countdownTimer;

    private void Awake()
    {
        MonobehaviourHelpers.CheckComponentExists(this, ref _image);
        // Sprites must not be empty, because UpdateImage reads element 0 at once.
        MonobehaviourHelpers.CheckReferenceSet(this, Sprites);

        // The first sprite shows for a full DelayToReplace before the first swap.
        _activeSpriteIndex = 0;
        UpdateImage();
    }

    private void Update()
    {
        _countdownTimer -= Time.deltaTime;

        // At most one swap happens per frame, even if DelayToReplace is shorter than a frame.
        // After the last sprite it wraps to 0.
        if (_countdownTimer <= 0)
        {
            // Iterate again
            _activeSpriteIndex = _activeSpriteIndex + 1 < Sprites.Length ? _activeSpriteIndex + 1 : 0;
            UpdateImage();
        }
    }

    private void UpdateImage()
    {
        // Reset timer
        _countdownTimer = DelayToReplace;

        // Set actual image sprite
        _image.sprite = Sprites[_activeSpriteIndex];
    }
}
