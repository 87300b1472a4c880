using FSG.Util.Helpers;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Automatically scrolls a scrollview that needs to read and scroll by itself
/// only when it's enabled. i.e. credit screen.
/// </summary>
[RequireComponent(typeof(ScrollRect))]
public class AutoScroller : MonoBehaviour
{
    public float AutoScrollSpeed = 0.001f;

    private ScrollRect _scrollRectInstance;
    private bool _stopAnimating;

    private void Awake()
    {
        MonobehaviourHelpers.CheckComponentExists(this, ref _scrollRectInstance);
    }

    private void OnEnable()
    {
        _stopAnimating = false;
        // Each enable restarts from the top; 1 is the top for verticalNormalizedPosition.
        _scrollRectInstance.verticalNormalizedPosition = 1.0f;
    }

    // Update is called once per frame
    private void Update()
    {
        // Any touch pauses scrolling so the user can drag. Scrolling resumes when the touch is
        // released.
        if (Input.touchCount == 0 && !_stopAnimating)
        {
            _scrollRectInstance.verticalNormalizedPosition = Mathf.Clamp01(_scrollRectInstance.verticalNormalizedPosition - AutoScrollSpeed);

            // Clamp01 gives exactly 0 at the bottom. Scrolling then stays stopped until the next
            // enable.
            if (_scrollRectInstance.verticalNormalizedPosition == 0.0f)
            {
                _stopAnimating = true;
            }
        }
    }
}
