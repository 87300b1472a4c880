/*
 * Slides the RectTransform back and forth between FromPos and ToPos by setting anchorMin and
 * anchorMax to the same point, so the element moves as a single anchored point. Awake places it at
 * FromPos, and each Update moves it toward the current destination and swaps the destination on
 * arrival.
 */
using FSG.Util.Helpers;
using UnityEngine;

// http://forum.unity3d.com/threads/how-do-i-set-the-anchors-of-a-rect-transform-from-code.360910/
[RequireComponent(typeof(RectTransform))]
public class AnimateRectTransformPingPong : MonoBehaviour
{
    public Vector2 FromPos;
    public Vector2 ToPos;
    public float AnimationTime;

    private Vector2 _currentPos;
    private Vector2 _destinationPos;
    private RectTransform _rectTransform;
    private float _elapsedTime;


    // Use this for initialization
    private void Awake()
    {
        MonobehaviourHelpers.CheckComponentExists(this, ref _rectTransform);

        _currentPos = FromPos;
        _destinationPos = ToPos;

        _rectTransform.anchorMin = _currentPos;
        _rectTransform.anchorMax = _currentPos;

        _elapsedTime = 0;
    }

    /// <summary>
    /// http://forum.unity3d.com/threads/animate-from-anchormin-to-anchormax.371112/#post-2472548
    /// </summary>
    private void Update()
    {
        _elapsedTime += Time.deltaTime;

        float progress = Mathf.Clamp01(_elapsedTime / AnimationTime);
        // Lerps from the position already reached, not from the start, so the motion eases out.
        // Moving from 0 toward 1, progress 0.5 gives 0.5, then progress 0.6 gives 0.5 + 0.5 × 0.6
        // = 0.8.
        _currentPos = new Vector2(Mathf.Lerp(_currentPos.x, _destinationPos.x, progress), Mathf.Lerp(_currentPos.y, _destinationPos.y, progress));

        _rectTransform.anchorMin = _currentPos;
        _rectTransform.anchorMax = _currentPos;

        // Clamp01 makes progress exactly 1 once the elapsed time reaches AnimationTime. The lerp
        // then lands on the destination, so the reverse leg starts from the exact endpoint.
        if (progress == 1)
        {
            // Time to iterate again
            _elapsedTime = 0;

            // Invert directions
            _destinationPos = _destinationPos == ToPos ? FromPos : ToPos;
        }
    }
}
