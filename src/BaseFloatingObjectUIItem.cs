/*
 * Base for pooled UI items that animate from one position to another. Awake checks the
 * RectTransform reference through a helper. StartAnimating stops any running animation before it
 * starts the subclass's DoAnimationCoroutine, so one item never runs two flights at once.
 * OnDestroy stops the stored coroutine as well.
 */
using System;
using System.Collections.Generic;
using FSG.Util.Helpers;
using MEC;
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public abstract class BaseFloatingObjectUIItem : MonoBehaviour
{
    protected RectTransform rectTransformComponent;
    protected CoroutineHandle? animationCoroutine;

    protected virtual void Awake()
    {
        MonobehaviourHelpers.CheckComponentExists(this, ref rectTransformComponent);
    }

    protected virtual void OnDestroy()
    {
        TimingHelpers.CleanlyKillCoroutine(ref animationCoroutine);
    }

    public void StartAnimating(Vector3 fromPosition, Vector3 toPosition, Action onFinished)
    {
        TimingHelpers.CleanlyKillCoroutine(ref animationCoroutine);
        animationCoroutine = Timing.RunCoroutine(DoAnimationCoroutine(fromPosition, toPosition, onFinished));
    }

    #region Virtual Methods
    protected virtual void Setup()
    {
    }

    protected virtual void ReturnItem()
    {
    }

    #endregion

    #region Abstract Methods
    /// <summary>
    /// Subclasses must call onFinished themselves; the base never invokes it.
    /// </summary>
    protected abstract IEnumerator<float> DoAnimationCoroutine(Vector3 fromPosition, Vector3 toPosition, Action onFinished);
    #endregion
}
