/*
 * Fades a CanvasGroup in and out over TimeToFade and hides it on its own after it has been fully
 * shown for TimeToFade seconds. ToggleFading starts a fade and Update drives it, counting down the
 * hide timer while the group is shown.
 */
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class FadeCanvasGroupWEvent : MonoBehaviour {

    public float TimeToFade;
    public float AutoHideTime;
    private CanvasGroup canvasGroup;

    private float _elapsedTimeFading;
    private bool _isFading;
    private float _autoHideInternalTimer;

    /// <summary>
    /// Starts true, so the countdown runs from the first frame and hides the group unless
    /// ToggleFading(true) refreshes it.
    /// </summary>
    private bool _isShowing = true;

    void Awake() {
        canvasGroup = GetComponent<CanvasGroup>();

        _autoHideInternalTimer = TimeToFade;
    }

    void Update() {
        if (!_isFading) {
            if (_isShowing) {
                _autoHideInternalTimer -= Time.deltaTime;
                if (_autoHideInternalTimer <= 0f) {
                    ToggleFading(false);
                }
            }
            return;
        }

        _elapsedTimeFading += Time.deltaTime;
        // Example: with TimeToFade 0.5, a fade-in that is 0.25 seconds along gives alpha 0.5.
        float ratio = _elapsedTimeFading / TimeToFade;
        ratio = Mathf.Clamp(ratio, 0f, 1f);

        if (_isShowing) {
            canvasGroup.alpha = ratio;
        } else {
            canvasGroup.alpha = 1 - ratio;
        }

        if (Mathf.Approximately(ratio, 1f)) {
            _isFading = false;

            if (_isShowing) {
                _autoHideInternalTimer = TimeToFade;
            }
        }
    }

    public void ToggleFading(bool state) {
        // A request that arrives mid-fade starts no new fade; only a request to show while showing
        // or fading in refreshes the timer.
        if (!_isFading && _isShowing != state) {
            _isShowing = state;

            _isFading = true;
            _elapsedTimeFading = 0f;
        }

        // Reset AutoHide timer
        else if (_isShowing && state) {
            _autoHideInternalTimer = TimeToFade;
        }
    }
}
