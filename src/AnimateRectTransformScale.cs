/*
 * Pulses the RectTransform's localScale between two values. It starts from the scale it had in
 * Awake and lerps to MaxValue over TimeToLerp seconds. It then treats the scale it reached as the
 * new start and heads to MinValue, alternating without end.
 */
using FSG.Util.Helpers;
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class AnimateRectTransformScale : MonoBehaviour
{
    public float TimeToLerp = 1f;
    public Vector3 MinValue = Vector3.one;
    public Vector3 MaxValue = Vector3.one;

    private float _time;
    private Vector3 _initialValue;
    private Vector3 _targetValue;
    private RectTransform _rectTransform;

    // Use this for initialization
    private void Awake()
    {
        MonobehaviourHelpers.CheckComponentExists(this, ref _rectTransform);
        
        _initialValue = _rectTransform.localScale;
        _targetValue = MaxValue;
        _time = 0;
    }

    // Update is called once per frame
    private void LateUpdate()
    {
        if (_rectTransform == null)
        {
            return;
        }

        _time += Time.deltaTime;
        // Vector3.Lerp clamps t to 0..1, so a frame that overshoots TimeToLerp still lands exactly
        // on the target before the swap below.
        _rectTransform.localScale = Vector3.Lerp(_initialValue, _targetValue, _time / TimeToLerp);

        if (_time >= TimeToLerp)
        {
            _time = 0;
            _initialValue = _rectTransform.localScale;
            _targetValue = _targetValue == MaxValue ? MinValue : MaxValue;
        }
    }
}
