using FSG.Util.Helpers;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Animates the alpha from the curve attached.
/// </summary>
[RequireComponent(typeof(Image))]
public class AlphaOverTime : MonoBehaviour
{
    public bool Loop;
    public bool PlayOnAwake = true;

    public AnimationCurve AnimationCurve;

    public float AnimationTime = 1f; // Time to complete the full animation

    private float _timer;
    private Image _animationImage;

    private void Awake()
    {
        _animationImage = MonobehaviourHelpers.CheckComponentExists<Image>(this);
        // Start fully transparent so nothing shows before the first LateUpdate evaluates the
        // curve.
        _animationImage.color = new Color(_animationImage.color.r, _animationImage.color.g, _animationImage.color.b, 0);
    }

    /// <summary>
    /// Use instead of Awake to reset it from last coroutine
    /// </summary>
    private void OnEnable()
    {
        // If the animation should play on awake, then start the timer at 0,
        _timer = PlayOnAwake ? 0 : AnimationTime;
    }
	
    private void LateUpdate ()
    {
        // With PlayOnAwake off, OnEnable sets the timer to AnimationTime, so progress is 1 and the
        // curve's end value holds until Show runs.
        var progress = Mathf.Clamp01(_timer / AnimationTime);
        var alpha = AnimationCurve.Evaluate(progress);
        var imageColor = _animationImage.color;
        _animationImage.color = new Color(imageColor.r, imageColor.g, imageColor.b, alpha);

        // Clamp01 returns exactly 1 once the timer reaches AnimationTime, so this check matches.
        // Without Loop the timer then stops.
        if (progress == 1f)
        {
            if (Loop)
            {
                _timer = 0;
            }
        }
        else
        {
            _timer += Time.deltaTime;
        }
    }


    public void Show(bool interruptPrevious = false)
    {
        if (interruptPrevious)
        {            
            _timer = 0;
        }
        else
        {
            // A run in progress is left alone. Only a finished or unstarted run restarts.
            if (_timer <= 0 || _timer >= AnimationTime)
            {
                _timer = 0;
            }
        }
    }
}
