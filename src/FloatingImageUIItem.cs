/*
 * A pooled icon that flies in two phases once Setup has given it a sprite, curves, durations and a
 * sound group. First it scales in place along the intro curve; then it moves from start to target
 * while shrinking. At the end it returns to the pool, plays its sound group, and calls the
 * caller's callback.
 */
using System;
using System.Collections.Generic;
using MEC;
using UnityEngine;
using UnityEngine.UI;

public class FloatingImageUIItem : BaseFloatingObjectUIItem
{
    #region Inspector
    public Image IconImage;
    #endregion

    #region PrivateVariables
    /// <summary>
    /// Duration to get to the item to the point where it should be starting to move towards the target
    /// </summary>
    private float _introDuration;
    private float _movingDuration;

    private AnimationCurve _introAnimationCurve;
    private AnimationCurve _sizeAnimationCurve;
    private AnimationCurve _positionAnimationCurve;

    private string _currencySound;
    #endregion

    #region MonobehaviourMethods
    protected override void Awake()
    {
        base.Awake();
    }
    #endregion

    #region Public
    public void Setup(Sprite icon, AnimationCurve introCurve, AnimationCurve sizeCurve, AnimationCurve positionCurve, float introDuration, float movingDuration, string currencySound, Sprite background = null)
    {
        IconImage.sprite = icon;

        _introAnimationCurve = introCurve;
        _sizeAnimationCurve = sizeCurve;
        _positionAnimationCurve = positionCurve;

        _movingDuration = movingDuration;
        _introDuration = introDuration;

        _currencySound = currencySound;
    }
    #endregion

    protected override void ReturnItem()
    {
        FSGSingleton<UIManager>.Instance.FloatingAnimationsInstance.ReturnItem(this);
        AudioManager.Instance.PlaySFXGroup(_currencySound);
    }

    protected override IEnumerator<float> DoAnimationCoroutine(Vector3 fromPosition, Vector3 toPosition, Action onFinished)
    {
        var timer = 0f;
        var delta = 0f;

        transform.position = fromPosition;

        // Clamp01 yields exactly 1 once the timer reaches the duration, which ends the loop. A
        // zero duration divides to infinity, clamps to 1, and ends the phase after one frame.
        while(delta != 1)
        {
            timer += Time.deltaTime;
            delta = Mathf.Clamp01(timer / _introDuration);

            transform.localScale = Vector3.one * _introAnimationCurve.Evaluate(delta);

            yield return 0;
        }

        timer = 0f;
        delta = 0f;

        // The move phase shrinks from whatever scale the intro curve ended on.
        var startScale = transform.localScale;

        while(delta != 1)
        {
            timer += Time.deltaTime;
            delta = Mathf.Clamp01(timer / _movingDuration);

            // Slerp treats the positions as vectors from the origin, so the path arcs rather than
            // running straight; the position curve remaps time along it.
            transform.position = Vector3.Slerp(fromPosition, toPosition, _positionAnimationCurve.Evaluate(delta));
            // A size curve value of 0 keeps startScale and a value of 1 gives zero scale.
            transform.localScale = Vector3.Lerp(startScale, Vector3.zero, _sizeAnimationCurve.Evaluate(delta));

            yield return 0;
        }

        // The item is queued and hidden before onFinished runs, so the callback sees it already
        // back in the pool.
        ReturnItem();
        onFinished?.Invoke();
        animationCoroutine = null;
    }
}
