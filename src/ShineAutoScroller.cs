/*
 * Runs a Scrollbar's value from 0 upward over 1.2 seconds and restarts after a further 0.5
 * seconds, giving a repeating shine sweep.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Scrollbar))]
public class ShineAutoScroller : MonoBehaviour {

    public Scrollbar ScrollbarInstance;

    public bool AddCanvasGroup;
    public bool AddOnParent;
    public bool IsInterectable;

    private float _elapsedTime;

    private const float TIME_TO_WAIT = 0.5f;
    private const float TIME_TO_ANIMATE = 1.2f;

    private void Awake() {
        if (AddCanvasGroup) {
            GameObject gameObjectForCanvasGroup = gameObject;
            if (AddOnParent) {
                gameObjectForCanvasGroup = transform.parent.gameObject;
            }
            // The optional CanvasGroup lets raycasts pass through to what lies beneath it; it goes
            // on the parent when AddOnParent is set.
            var cg = gameObjectForCanvasGroup.AddComponent<CanvasGroup>();
            cg.blocksRaycasts = false;
            cg.interactable = IsInterectable;
        }
    }

    private void Update() {
        _elapsedTime += Time.deltaTime;

        float fillAmount = _elapsedTime / TIME_TO_ANIMATE;
        // During the wait the computed value goes past 1, reaching about 1.42 before the reset.
        ScrollbarInstance.value = fillAmount;

        if (_elapsedTime > (TIME_TO_ANIMATE + TIME_TO_WAIT)) {
            _elapsedTime = 0f;
        }
    }
}
