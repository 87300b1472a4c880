/*
 * Shows a collected weapon and dismisses it on a tap. Init reactivates the object, resets the
 * timer and fade flag, and starts FadeIn, which slides the image from RHSPoint to the centre while
 * it scales up. LateUpdate counts the time since Init. A tap accepted after 0.9 seconds starts
 * FadeOut, which refreshes the bladesmith inventory and screen, shrinks the image toward LHSPoint,
 * fades it, and then deactivates the object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using MEC;

public class BladesmithWeaponCollect : MonoBehaviour, IPointerDownHandler
{
    #region Inspector
    public Image WeaponImage;

    public Transform LHSPoint;
    public Transform RHSPoint;
    public CanvasGroup CanvasGroupInstance;
    #endregion

    #region PrivateVariables    
    /// <summary>
    /// Set by the first accepted tap and cleared only by Init, so further taps during the fade out
    /// start no second coroutine.
    /// </summary>
    private bool _isFadingOut = false;

    private float _elapsedTimeSinceShown = 0;

    private const float MIN_TIME_BEFORE_HIDING = 0.9f;
    #endregion

    private void LateUpdate()
    {
        _elapsedTimeSinceShown += Time.deltaTime;
    }

    #region IPointerDownHandler
    public void OnPointerDown(PointerEventData eventData)
    {
        // Taps before 0.9 seconds have passed since Init are ignored; for example, a tap at 0.5
        // seconds does nothing.
        if (_elapsedTimeSinceShown < MIN_TIME_BEFORE_HIDING)
        {
            return;
        }

        if (_isFadingOut)
        {
            return;
        }

        _isFadingOut = true;
        Timing.RunCoroutine(FadeOut());
    }
    #endregion


    #region Private
    internal void Init(Sprite weaponSprite)
    {
        _isFadingOut = false;
        gameObject.SetActive(true);
        _elapsedTimeSinceShown = 0;
        Timing.RunCoroutine(FadeIn());

        WeaponImage.sprite = weaponSprite;
    }

    private IEnumerator<float> FadeIn()
    {
        var timeToFadeIn = 0.75f;
        CanvasGroupInstance.alpha = 0;
        float elapsedTimeFadingIn = 0;

        WeaponImage.transform.localPosition = RHSPoint.localPosition;
        WeaponImage.transform.localScale = new Vector3(0.5f, 0.5f, 1);

        while (elapsedTimeFadingIn < timeToFadeIn)
        {
            elapsedTimeFadingIn += Time.deltaTime;
            var delta = elapsedTimeFadingIn / timeToFadeIn;
            // Alpha is delta * 2, so full opacity arrives halfway: at 0.375 seconds delta is 0.5
            // and alpha is already 1.
            CanvasGroupInstance.alpha = delta * 2;

            // Each frame lerps from the current value rather than the start, which eases the
            // motion out; the last frame, with delta at or above 1, lands exactly on the target
            // because Lerp clamps t.
            WeaponImage.transform.localScale = Vector3.Lerp(WeaponImage.transform.localScale, Vector3.one, delta);
            WeaponImage.transform.localPosition = Vector3.Lerp(WeaponImage.transform.localPosition, Vector3.zero, delta);
            yield return Timing.WaitForOneFrame;
        }
    }

    private IEnumerator<float> FadeOut()
    {
        var timeToFadeOut = 0.75f;
        CanvasGroupInstance.alpha = 1;
        float elapsedTimeFadingOut = 0;
        // Both refreshes run once, as the fade out begins, before any frame of the animation.
        FSGSingleton<UIManager>.Instance.BladesmithScreenUIInstance.InventoryUIInstance.Refresh(false, true);
        FSGSingleton<UIManager>.Instance.BladesmithScreenUIInstance.RefreshBladesmith();

        while (elapsedTimeFadingOut < timeToFadeOut)
        {
            elapsedTimeFadingOut += Time.deltaTime;
            var delta = elapsedTimeFadingOut / timeToFadeOut;

            CanvasGroupInstance.alpha = 1f - delta;
            WeaponImage.transform.localScale = Vector3.Lerp(WeaponImage.transform.localScale, Vector3.zero, delta);
            WeaponImage.transform.localPosition = Vector3.Lerp(WeaponImage.transform.localPosition, LHSPoint.localPosition, delta);
            yield return Timing.WaitForOneFrame;
        }

        // Deactivation stops LateUpdate counting; the next Init reactivates the object and
        // restarts the timer at zero.
        gameObject.SetActive(false);
    }
    #endregion
}
