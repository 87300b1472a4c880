/*
 * Makes a UI element wander around its starting point. Each leg eases along MovementCurve over
 * AnimationCycleDuration, from the current position to a random point within MovementRadiusScale
 * of the original position, and the next leg begins as soon as one ends.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class MoveSlightlyOnSpotOverTime : MonoBehaviour {

    public AnimationCurve MovementCurve;
    public float AnimationCycleDuration;
    public float MovementRadiusScale;

    private float _timer;
    private float _delta;
    private Vector3 _originalPosition;

    private Vector3 _startPosition;
    private Vector3 _destinationPosition;

    private bool _isMoving;

    void Awake() {
        _isMoving = false;
    }

    void OnEnable() {
        // Taken on each enable, so the anchor point is wherever the element sits at that moment.
        _originalPosition = transform.position;
    }

    void Update() {
        if (!_isMoving) return;

        _timer += Time.deltaTime;
        _delta = Mathf.Clamp01(_timer / AnimationCycleDuration);

        transform.position = Vector3.Lerp(_startPosition, _destinationPosition, MovementCurve.Evaluate(_delta));

        // Clamp01 returns exactly 1 once the timer passes the duration, so the exact comparison
        // ends the leg.
        if (_delta == 1f) {
            SetDestination();
        }
    }

    public void SetMovingState(bool state) {
        if (state) {
            SetDestination();
        } else {
            // Stopping snaps the element back to its anchor.
            transform.position = _originalPosition;
        }

        _isMoving = state;
    }

    private void SetDestination() {
        _timer = 0f;

        Vector2 random = Random.insideUnitCircle * MovementRadiusScale;

        _startPosition = transform.position;
        // Each leg starts from where the element is, so the legs chain without jumps.
        _destinationPosition = _originalPosition + new Vector3(random.x, random.y, 0f);
    }
}
