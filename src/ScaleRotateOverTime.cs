/*
 * Loops an element through a scale-and-spin cycle of AnimationCycleDuration seconds, with the
 * phase wrapping from 1 back to 0.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class ScaleRotateOverTime : MonoBehaviour {

    public AnimationCurve ScaleCurve;
    public AnimationCurve RotationCurve;
    public float RotationSpeed;
    public float AnimationCycleDuration;

    private float _timer;
    private float _delta;
    private Vector3 _startLocalScale;

    private void Awake() {
        _startLocalScale = transform.localScale;
    }

    private void Update() {
        _timer += Time.deltaTime;
        _delta = (_timer / AnimationCycleDuration) % 1f;

        // The angle is applied per frame without scaling by frame time, so the spin rate follows
        // the frame rate.
        transform.Rotate(Vector3.forward, RotationCurve.Evaluate(_delta) * RotationSpeed);
        // Scale runs from zero up to the scale found at Awake as the curve goes from 0 to 1.
        transform.localScale = Vector3.Lerp(Vector3.zero, _startLocalScale, ScaleCurve.Evaluate(_delta));
    }
}
