/*
 * Pools floating icon items and flies coin and gem icons from a point to the HUD counters,
 * crediting the HUD as each icon arrives. Start creates the queue and pre-spawns 20 inactive
 * items. StartAnimatingCurrency dequeues items, growing the pool when it is empty, sets them up,
 * pairs each with its callback, and shuffles the list. A coroutine then launches the icons one
 * after another from randomly offset starts. Items come back through ReturnItem when their flight
 * ends. Only the latest run's coroutine handle is kept, and OnDestroy kills it.
 */
using System.Collections.Generic;
using FSG.Util.Helpers;
using MEC;
using UnityEngine;

public class FloatingAnimations : MonoBehaviour
{
    #region Inspector
    [Header("Destinations")]
    public RectTransform CoinHUDTarget;
    public RectTransform GemHUDTarget;
    public RectTransform CoinOtherScreenTarget;
    public RectTransform GemOtherScreenTarget;

    [Header("Sprites")]
    public Sprite CoinSprite;
    public Sprite GemSprite;

    [Header("Prefabs")]
    public FloatingImageUIItem FloatingImagePrefab;

    [Header("Settings - Currency")]
    [Tooltip("% of Screen Space")]
    public Vector2 CurrencyPositionVariance;
    [Tooltip("In Seconds")]
    public float CurrencyAnimationIntroDuration;
    [Tooltip("In Seconds")]
    public float CurrencyAnimationPositionDuration;
    public AnimationCurve CurrencyIntroCurve;
    public AnimationCurve CurrencySizeCurve;
    public AnimationCurve CurrencyPositionCurve;
    #endregion

    #region PrivateVariables
    /// <summary>
    /// Created in Init, so StartAnimatingCurrency must not be called before Start has run.
    /// </summary>
    private Queue<FloatingImageUIItem> _spawnedImageElements;

    private CoroutineHandle? _currencyAnimationCoroutine;

    /// <summary>
    /// Also the upper bound on credited icons per currency; each currency spawns one extra icon on
    /// top.
    /// </summary>
    private const int AMOUNT_TO_PRESPAWN = 20;
    private const float DELAY_BETWEEN_CURRENCY_SPAWN = 0.01f;

    private const string COIN_TO_HUD_SFX_GROUP_NAME = "CoinToHUD";
    private const string GEM_TO_HUD_SFX_GROUP_NAME = "GemToHUD";
    #endregion

    #region MonobehaviourMethods
    private void Start()
    {
        Init();
        Pregenerate();
    }

    private void OnDestroy()
    {
        TimingHelpers.CleanlyKillCoroutine(ref _currencyAnimationCoroutine);
    }
    #endregion

    #region Public
    public void StartAnimatingCurrency(int coinsToGrant, int gemsToGrant, Vector3 fromPosition, System.Action onFinished = null)
    {
        var animatedElements = new List<KeyValuePair<FloatingImageUIItem, System.Action>>();
        var totalCoinAnimationValue = 0;
        var totalGemAnimationValue = 0;

        if(coinsToGrant > 0)
        {
            // The icon count is half the amount, clamped to 1..20: 7 coins give 3 icons, 1 coin
            // gives 1, and 100 coins give 20.
            var amountOfCoinElements = Mathf.Clamp(Mathf.FloorToInt(coinsToGrant * 0.5f), 1, AMOUNT_TO_PRESPAWN);

            // Integer division: 7 coins over 3 icons give 2 each, 6 in total, which leaves 1 for
            // the final callback to add.
            var coinValueEach = coinsToGrant / amountOfCoinElements;
            totalCoinAnimationValue = coinValueEach * amountOfCoinElements;

            // Each credited icon adds its share to the HUD through RefreshCurrencyValues when it
            // lands.
            System.Action onItemFinished = () =>
            {
                FSGSingleton<UIManager>.Instance.HUDUIInstance.RefreshCurrencyValues(coinValueEach, 0);
            };

            // One icon more than the count is spawned, with no credit of its own; the shuffle means
            // any one of them becomes the last, which runs the final callback after its own credit.
            for(int i = 0; i < amountOfCoinElements + 1; i++)
            {
                // When the queue is empty, the pool grows by one, so requests larger than the pool
                // still get items; finished items rejoin this same queue.
                if(_spawnedImageElements.Count < 1)
                {
                    Generate(FloatingImagePrefab, ref _spawnedImageElements);
                }

                var coinItem = _spawnedImageElements.Dequeue();
                coinItem.Setup(CoinSprite,CurrencyIntroCurve, CurrencySizeCurve, CurrencyPositionCurve,
                                CurrencyAnimationIntroDuration, CurrencyAnimationPositionDuration, COIN_TO_HUD_SFX_GROUP_NAME);

                animatedElements.Add(new KeyValuePair<FloatingImageUIItem, System.Action>(coinItem, i < amountOfCoinElements ? onItemFinished : null));

            }
            // One reward sound per currency rather than per icon, played a frame later through
            // WaitFrameAndPlaySFX.
            Timing.RunCoroutine(WaitFrameAndPlaySFX(SoundNames.CoinReward));
        }

        if(gemsToGrant > 0)
        {
            var amountOfGemElements = Mathf.Clamp(Mathf.FloorToInt(gemsToGrant * 0.5f), 1, AMOUNT_TO_PRESPAWN);

            var gemValueEach = gemsToGrant / amountOfGemElements;
            totalGemAnimationValue = gemValueEach * amountOfGemElements;

            System.Action onItemFinished = () =>
            {
                FSGSingleton<UIManager>.Instance.HUDUIInstance.RefreshCurrencyValues(0, gemValueEach);
            };

            for (int i = 0; i < amountOfGemElements + 1; i++)
            {
                if (_spawnedImageElements.Count < 1)
                {
                    Generate(FloatingImagePrefab, ref _spawnedImageElements);
                }

                var gemItem = _spawnedImageElements.Dequeue();
                gemItem.Setup(GemSprite, CurrencyIntroCurve, CurrencySizeCurve, CurrencyPositionCurve,
                                CurrencyAnimationIntroDuration, CurrencyAnimationPositionDuration, GEM_TO_HUD_SFX_GROUP_NAME);

                animatedElements.Add(new KeyValuePair<FloatingImageUIItem, System.Action>(gemItem, i < amountOfGemElements ? onItemFinished : null));
            }
            Timing.RunCoroutine(WaitFrameAndPlaySFX(SoundNames.GemReward));
        }

        animatedElements.ShuffleList();

        // Runs the caller's onFinished, then writes the remainder that integer division left
        // uncredited straight into the HUD text. With 7 coins, 1 is added to the parsed CoinsText
        // value.
        System.Action onFinalItemFinished = () =>
        {
            onFinished?.Invoke();

            if(coinsToGrant > totalCoinAnimationValue)
            {
                var currentCoinValue = GameConstants.GetNumberForString(FSGSingleton<UIManager>.Instance.HUDUIInstance.CoinsText.text);
                FSGSingleton<UIManager>.Instance.HUDUIInstance.CoinsText.text = (currentCoinValue + (coinsToGrant - totalCoinAnimationValue)).ToString();
            }

            if(gemsToGrant > totalGemAnimationValue)
            {
                var currentGemValue = GameConstants.GetNumberForString(FSGSingleton<UIManager>.Instance.HUDUIInstance.GemsText.text);
                FSGSingleton<UIManager>.Instance.HUDUIInstance.GemsText.text = (currentGemValue + (gemsToGrant - totalGemAnimationValue)).ToString();
            }
        };

        // Overwriting the handle does not stop an earlier run that is still launching icons; that
        // run continues.
        _currencyAnimationCoroutine = Timing.RunCoroutine(StartAnimatingCurrenciesCoroutine(animatedElements, fromPosition, onFinalItemFinished));
    }

    /// <summary>
    /// Called by an item when its flight ends; the item is queued again and hidden.
    /// </summary>
    public void ReturnItem(FloatingImageUIItem item)
    {
        _spawnedImageElements.Enqueue(item);
        item.gameObject.SetActive(false);
    }
    #endregion

    #region Private
    private void Init()
    {
        _spawnedImageElements = new Queue<FloatingImageUIItem>();
    }

    private void Pregenerate()
    {
        for (int i = 0; i < AMOUNT_TO_PRESPAWN; i++)
        {
            Generate(FloatingImagePrefab, ref _spawnedImageElements);
        }
    }

    private void Generate<T>(T toSpawn, ref Queue<T> pool) where T : BaseFloatingObjectUIItem
    {
        // Each new item is parented under this object and kept inactive until
        // SetupAndStartAnimation activates it.
        var item = Instantiate<T>(toSpawn);
        item.transform.SetParent(transform);
        item.gameObject.SetActive(false);
        pool.Enqueue(item);
    }

    private void SetupAndStartAnimation(BaseFloatingObjectUIItem item, Vector3 fromPosition, Vector3 toPosition, System.Action onFinished)
    {
        item.gameObject.SetActive(true);
        // Scale is zeroed before the flight starts, so a reused item does not show its last scale.
        item.transform.localScale = Vector3.zero;
        item.StartAnimating(fromPosition, toPosition, onFinished);
    }
    #endregion

    #region Coroutines
    private IEnumerator<float> StartAnimatingCurrenciesCoroutine(List<KeyValuePair<FloatingImageUIItem, System.Action>> listOfItemsToAnimate, Vector3 fromPosition, System.Action onFinalFinished)
    {
        for (int i = 0; i < listOfItemsToAnimate.Count; i++)
        {
            var item = listOfItemsToAnimate[i];

            var variancedFromPosition = fromPosition;
            // The variance is a fraction of screen size: (0.1, 0.05) on a 1920x1080 screen offsets
            // the start by up to ±192 and ±54 pixels.
            variancedFromPosition.x += Random.Range(-CurrencyPositionVariance.x, CurrencyPositionVariance.x) * Screen.width;
            variancedFromPosition.y += Random.Range(-CurrencyPositionVariance.y, CurrencyPositionVariance.y) * Screen.height;

            // Each icon calls its per-unit HUD credit (none for a currency's extra icon); the last icon
            // in the list then calls the final callback.
            System.Action callback = (i == listOfItemsToAnimate.Count - 1) ? item.Value + onFinalFinished : item.Value;

            // Currency is told apart by the item's sprite. On the Bladesmith screen icons fly to
            // the other-screen targets, otherwise to the HUD ones; the target is read as each icon
            // launches.
            if(item.Key.IconImage.sprite == CoinSprite)
            {
                var targetPosition = (FSGSingleton<UIManager>.Instance.CurrentScreen == UIManager.Screen.Bladesmith) ? CoinOtherScreenTarget.position : CoinHUDTarget.position;
                SetupAndStartAnimation(item.Key, variancedFromPosition, targetPosition, callback);
            }
            else if(item.Key.IconImage.sprite == GemSprite)
            {
                var targetPosition = (FSGSingleton<UIManager>.Instance.CurrentScreen == UIManager.Screen.Bladesmith) ? GemOtherScreenTarget.position : GemHUDTarget.position;
                SetupAndStartAnimation(item.Key, variancedFromPosition, targetPosition, callback);
            }

            // Launches are staggered by a wait of at least 0.01 seconds each.
            yield return Timing.WaitForSeconds(DELAY_BETWEEN_CURRENCY_SPAWN);
        }
    }

    private IEnumerator<float> WaitFrameAndPlaySFX(SoundNames soundName)
    {
        yield return Timing.WaitForOneFrame;

        FSGSingleton<AudioManager>.Instance.PlaySFX(soundName);
    }
    #endregion

    #region Helpers
    /// <summary>
    /// Returns a wrapper that calls only onFinalItemFinish for the last index and only onItemFinish
    /// for every other index.
    /// </summary>
    private System.Action CheckIfCallFinalAnimationCallback(int totalNumberOfElements, System.Action onItemFinish, System.Action onFinalItemFinish, int currentElementIndex)
    {
        System.Action callCallback = null;

        if (currentElementIndex == totalNumberOfElements - 1)
        {
            callCallback = () =>
            {
                onFinalItemFinish?.Invoke();
            };
        }
        else
        {
            callCallback = () => { onItemFinish?.Invoke(); };
        }

        return callCallback;
    }
    #endregion
}
