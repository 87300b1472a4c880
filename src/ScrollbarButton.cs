/*
 * Makes a button move a ScrollRect by a fixed fraction per click along one axis, and disables the
 * button once the view reaches the end it moves toward.
 */
using FSG.Util.Helpers;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ScrollbarButton : MonoBehaviour {

    public ScrollRect ScrollRect;

    private Button _currentButton;
    public float Step = 0.25f;
    public bool IncrementStep = true;
    public bool IsVertical = true;

    private void Awake() {
        this.CheckReferenceSet(ScrollRect);
        _currentButton = this.CheckComponentExists<Button>();
        // Inspector values outside 0.1 to 0.5 are pulled into that range once, at Awake.
        Step = Mathf.Clamp(Step, 0.1f, 0.5f);
    }

    private void Update() {
        if (IsVertical) {
            // An incrementing button goes dead at 1 and a decrementing one at 0; for a vertical
            // ScrollRect, 1 is the top.
            _currentButton.interactable = Mathf.Clamp01(ScrollRect.verticalNormalizedPosition) != (IncrementStep ? 1 : 0);
        } else {
            _currentButton.interactable = Mathf.Clamp01(ScrollRect.horizontalNormalizedPosition) != (IncrementStep ? 1 : 0);
        }

    }

    public void ApplyStep() {
        float computedStep = IncrementStep ? Step : -Step;

        if (IsVertical) {
            // Example: at 0.9 with Step 0.25, incrementing gives 1.15, which is clamped to 1.
            ScrollRect.verticalNormalizedPosition = Mathf.Clamp(ScrollRect.verticalNormalizedPosition + computedStep, 0f, 1f);
        } else {
            ScrollRect.horizontalNormalizedPosition = Mathf.Clamp(ScrollRect.horizontalNormalizedPosition + computedStep, 0f, 1f);
        }
    }
}
