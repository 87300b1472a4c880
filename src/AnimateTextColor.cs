using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// To animate fading in/out the text provided.
/// </summary>
public class AnimateTextColor : MonoBehaviour
{
    public enum FadeType
    {
        None,
        FadeIn,
        FadeOut
    }

    public Text TextToFade;
    public Outline OutlineToFade;

    public FadeType FadeTypeMode;
    public bool Loop = true;

    public Color StartColor;
    public Color EndColor;

    public float TimeToFadeIn = 1.0f;
    public float TimeToFadeOut = 1.0f;

    private FadeType _currentFadeType;
    private float _elapsedTimeFadingIn;
    private float _elapsedTimeFadingOut;
    private Selectable _selectableComponent;

    // Use this for initialization
    private void Start()
    {
        // The mode is copied once. Changing FadeTypeMode after Start has no effect.
        _currentFadeType = FadeTypeMode;
    }

    // Update is called once per frame
    private void Update()
    {
        // Either target may be missing, but at least one is needed for any work.
        if (TextToFade == null && OutlineToFade == null)
        {
            return;
        }

        var fadedColor = Color.white;

        switch (_currentFadeType)
        {
            case FadeType.FadeIn:
                _elapsedTimeFadingIn += Time.deltaTime;
                // Color.Lerp clamps t, so the frame that overshoots still yields EndColor.
                fadedColor = Color.Lerp(StartColor, EndColor, _elapsedTimeFadingIn / TimeToFadeIn);

                // The check is strictly greater, so the end colour is drawn before the switch. The
                // next phase starts from zero.
                if (_elapsedTimeFadingIn > TimeToFadeIn)
                {
                    // Without Loop, None stops further colour changes and keeps the last colour.
                    ResetState(Loop ? FadeType.FadeOut : FadeType.None);
                }
                break;
            case FadeType.FadeOut:
                _elapsedTimeFadingOut += Time.deltaTime;
                fadedColor = Color.Lerp(EndColor, StartColor, _elapsedTimeFadingOut / TimeToFadeOut);

                if (_elapsedTimeFadingOut > TimeToFadeOut)
                {
                    ResetState(Loop ? FadeType.FadeIn : FadeType.None);
                }
                break;
            default:
                // No fade runs: the text keeps the colour the last fade ended on.
                return;
        }

        // Apply it only if not null
        if (TextToFade != null)
        {
            TextToFade.color = fadedColor;
        }

        // Apply the effect from color provided.
        if (OutlineToFade != null)
        {
            OutlineToFade.effectColor = fadedColor;
        }
    }

    private void ResetState(FadeType fadeType)
    {
        _currentFadeType = fadeType;
        // Both timers are cleared, so whichever phase follows starts from its own beginning.
        _elapsedTimeFadingIn = 0;
        _elapsedTimeFadingOut = 0;
    }
}
