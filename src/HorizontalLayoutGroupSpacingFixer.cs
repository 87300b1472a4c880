/*
 * Sets a layout group's spacing every frame from the camera's aspect ratio, so the spacing follows
 * resolution changes without any other hook.
 */
using UnityEngine;
using UnityEngine.UI;

public class HorizontalLayoutGroupSpacingFixer : MonoBehaviour {

    public HorizontalLayoutGroup ContentLayoutGroup;

    private const float IPHONE_X_SPACING = -90f;
    private const float EIGHTEEN_POINT_FIVE_BY_NINE_SPACING = -73.5f;
    private const float EIGHTEEN_BY_NINE_SPACING = -65f;
    private const float SIXTEEN_BY_NINE_SPACING = -23f;
    private const float DEFAULT_SPACING = 0f;

    private void Update() {
        FixContentSpacing();
    }

    private void FixContentSpacing() {
        float aspect = FSGSingleton<CameraManager>.Instance.CameraInstance.aspect;

        // Thresholds are tested from the widest down, so each aspect lands in the first band it
        // reaches: 2.07 gives -73.5, 1.78 gives -23 and 1.5 gives 0.
        if (aspect >= 2.1f) {
            // iPhone X & iPhone XS
            ContentLayoutGroup.spacing = IPHONE_X_SPACING;
        } else if (aspect >= 2.05f) {
            ContentLayoutGroup.spacing = EIGHTEEN_POINT_FIVE_BY_NINE_SPACING;
        } else if (aspect >= 2f) {
            ContentLayoutGroup.spacing = EIGHTEEN_BY_NINE_SPACING;
        } else if (aspect >= 1.7f) {
            ContentLayoutGroup.spacing = SIXTEEN_BY_NINE_SPACING;
        } else {
            // Normal aspect ratio
            ContentLayoutGroup.spacing = DEFAULT_SPACING;
        }
    }
}
