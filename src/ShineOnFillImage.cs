/*
 * Keeps a shine image pinned to the moving edge of a fill image and hides it below a set fill
 * amount.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShineOnFillImage : MonoBehaviour {

    public Vector2 OffsetVector;
    public Image FillImage;
    public RectTransform ShineImageRectTransform;

    public float HideShineUnderValue;

    private void Update() {
        float fillAmount = FillImage.fillAmount;

        if (fillAmount < HideShineUnderValue) {
            // activeSelf is checked first, so SetActive is called only when the state changes.
            if (ShineImageRectTransform.gameObject.activeSelf) {
                ShineImageRectTransform.gameObject.SetActive(false);
            }
            return;
        }
        if (!ShineImageRectTransform.gameObject.activeSelf) {
            ShineImageRectTransform.gameObject.SetActive(true);
        }

        // Anchoring both x values at fillAmount puts the shine at the fill edge, for example 0.6
        // of the way across; OffsetVector is then applied from there.
        ShineImageRectTransform.anchorMin = new Vector2(fillAmount, 0f);
        ShineImageRectTransform.anchorMax = new Vector2(fillAmount, 1f);
        ShineImageRectTransform.anchoredPosition = OffsetVector;
    }
}
