/*
 * Animates a Filled Image's fillAmount toward a target. AnimateTo records the start, target and
 * direction and resets the clock, and Update moves fillAmount each frame until it matches the
 * target.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ImageFillHelper : MonoBehaviour {

    public float TimeToFill;

    private Image _image;

    private bool _isAnimating;
    private bool _isFilling;
    private float _fillValueTo;
    private float _elapsedTimeFilling;
    private float _fillDepartingFrom;

    void Awake () {
        _image = GetComponent<Image>();
        if (_image.type != Image.Type.Filled) {
            FSG.Log.FSGDebug.LogErrorFormat("Image on {0} is not of type filled.", gameObject.name);
        }
	}

    void Update () {
        if (!_isAnimating) return;

        _elapsedTimeFilling += Time.deltaTime;
        // Example: filling to 0.5 with TimeToFill 2 divides by 1 and reaches 0.5 after 0.5 s;
        // emptying from 0.8 to 0.2 divides by 0.4 and clamps at 0.6, so fillAmount ends at 0.8 -
        // 0.6 = 0.2.
        float ratio = _elapsedTimeFilling / (TimeToFill * _fillValueTo);
        // Filling rises to the target; emptying falls by the distance from its start to the target.
        ratio = Mathf.Clamp(ratio, 0f, _isFilling ? _fillValueTo : _fillDepartingFrom - _fillValueTo);

        if (_isFilling) {
            _image.fillAmount = ratio;
        } else {
            _image.fillAmount = _fillDepartingFrom - ratio;
        }

        if (Mathf.Approximately(_image.fillAmount, _fillValueTo)) {
            _isAnimating = false;
        }
    }

    /// <summary>
    /// Does not stop a running animation, which overwrites this value on its next frame.
    /// </summary>
    public void SetFillAmount(float value) {
        _image.fillAmount = value;
    }

    public void AnimateTo(float value) {
        if (value == _image.fillAmount) return;

        _isAnimating = true;
        _fillDepartingFrom = _image.fillAmount;
        _isFilling = value > _image.fillAmount;

        _elapsedTimeFilling = 0f;
        _fillValueTo = value;
    }
}
