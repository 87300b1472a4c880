/*
 * Rotates a transform in discrete jumps: after a random wait it applies a random angle about
 * RotationAxis.
 */
using UnityEngine;

public class SimpleSpriteRotateStep : MonoBehaviour {

    public Transform TransformToRotate;

    /// <summary>
    /// With both defaults at 5, the wait is a fixed 5 seconds.
    /// </summary>
    public float MinStepTime = 5f;
    public float MaxStepTime = 5f;

    public float MinRotationAngle = -5f;
    public float MaxRotationAngle = -10f;

    public Vector3 RotationAxis = new Vector3(0f, 0f, 1f);

    private float _elapsedTime;
    private float _nextWaitTime;
    private float _nextRotationAngle;

    private void Awake() {
        GetNextValues();
    }

    private void LateUpdate() {
        _elapsedTime += Time.deltaTime;
        if (_elapsedTime > _nextWaitTime) {
            _elapsedTime = 0f;
            // New values are drawn before rotating, so the angle applied is the fresh one, and the
            // fresh wait times the next step.
            GetNextValues();

            TransformToRotate.Rotate(RotationAxis, _nextRotationAngle);
        }
    }

    private void GetNextValues() {
        _nextWaitTime = Random.Range(MinStepTime, MaxStepTime);
        _nextRotationAngle = Random.Range(MinRotationAngle, MaxRotationAngle);
    }
}
