/*
 * Turns a transform by RotationSpeed degrees about RotationAxis each frame, so its speed follows
 * the frame rate.
 */
using UnityEngine;

public class SimpleSpriteRotate : MonoBehaviour {

    public Transform TransformToRotate;
    public float RotationSpeed = 0.5f;
    public Vector3 RotationAxis = new Vector3(0f, 0f, 1f);

    private void Update() {
        TransformToRotate.Rotate(RotationAxis, RotationSpeed);
    }
}
