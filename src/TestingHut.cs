/*
 * Runs the result screen of the blade-testing hut for the weapon being crafted at the current
 * bladesmith building. Show(true) resets every stat label, odds label and test bar, then starts a
 * MEC coroutine that counts each base stat up from zero, shows the durability odds and fills the
 * durability bar, and if that test passes, shows the sharpness odds and fills the sharpness bar.
 * Pass, fail and damage outcomes are not computed here: they are read from flags on the cached
 * crafting mini-game manager. Each path through the coroutine ends in SetWeaponJudgmentProperties,
 * which picks a judge message, sets the weapon's CoinReward from its resale value and a configured
 * multiplier, and only then shows the collect button. Clicking collect hands the weapon to the
 * player's inventory; when that succeeds, the weapon leaves the crafting list, the screen changes
 * and the coins are paid out.
 */
using System.Collections.Generic;
using MEC;
using static PlayerData;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Controls the blade testing at the hut.
/// </summary>
public class TestingHut : ScreenUI
{
    //WEAPON INFO..........................
    [Header("Weapon Info")]
    public Image             WeaponImage;
    public TextMeshProUGUI   WeaponName;
    /// <summary>
    /// Turned off on every Show call, whether showing or hiding, and turned back on only in the two
    /// judgment branches where the sharpness test passed.
    /// </summary>
    public GameObject        WeaponGodRays;

    [Header("Weapon stats text")]
    public TextMeshProUGUI QualityText;
    public TextMeshProUGUI DurabilityText;
    public TextMeshProUGUI WeightText;
    public TextMeshProUGUI SharpnessText;
    public TextMeshProUGUI AccuracyText;


    //WEAPON TEST RESULTS..........................    
    [Header("Results text")]
    public GameObject ResultsAreaSection;

    /// <summary>
    /// These fill images act as progress bars: their width is driven through sizeDelta between
    /// EMPTY_TESTING_BAR_SIZE and FILLED_TESTING_BAR_SIZE, and their colour is swapped among the
    /// three test colours below.
    /// </summary>
    public Image DamageDuringDurabilityTestFillImage;
    public Image PassedSharpnessTestFillImage;

    /// <summary>
    /// Show puts both bars in the in-progress colour, and each bar takes the success or failed
    /// colour only after its fill animation ends.
    /// </summary>
    public Color TestInProgressColor;
    public Color TestSuccessfulColor;
    public Color TestFailedColor;

    //Odds
    public TextMeshProUGUI OddsPassingDurabilityText;
    /// <summary>
    /// Holds the durability verdict: "Testing" while the bar fills, then the fail, damaged or pass
    /// term.
    /// </summary>
    public TextMeshProUGUI DamagedDuringDurabilityTestText;

    public TextMeshProUGUI PassSharpnessOdds;
    /// <summary>
    /// Holds the sharpness verdict, or the not-tested term when the durability test failed and
    /// sharpness never ran.
    /// </summary>
    public TextMeshProUGUI PassedSharpnessTestText;

    //Buttons
    [Header("Collect options")]
    public TextMeshProUGUI CoinRewardText;
    /// <summary>
    /// Hidden by Show and made visible only when a judgment is written.
    /// </summary>
    public TextMeshProUGUI JudgeMessageText;

    [Header("Action Buttons")]
    public Button CollectWeaponButton;


    // PRIVATE            
    Vector2 _activeScale = new Vector2(1.15f, 1.15f);

    /// <summary>
    /// Bars grow in width only, from 0 to 250 at a fixed height of 30; halfway through the 2.8
    /// second fill, Vector2.Lerp gives a width of 125.
    /// </summary>
    static readonly Vector2 EMPTY_TESTING_BAR_SIZE  = new Vector2(0, 30f);
    static readonly Vector2 FILLED_TESTING_BAR_SIZE = new Vector2(250, 30f);

    /// <summary>
    /// Set in Show(true) from UIManager. The coroutine, the judgment method and the collect
    /// callback all read it, so they would hit a null reference if they ran before the first
    /// Show(true).
    /// </summary>
    CraftingMiniGameManager _craftingMiniGameManagerRef;

    const float FADE_TIME = 0.5f;

    // Sound-effect groups played during the tests
    private const string DURABILITY_TEST_SFX_GROUP_NAME = "DurabilityTest";
    /// <summary>
    /// Each group is started just before its bar fill and stopped right after it, so both calls
    /// must use the same name.
    /// </summary>
    private const string SHARPNESS_TEST_SLICE_SFX_GROUP_NAME = "SharpnessTestSlice";
    //---------------------------------------------------------
    void OnEnable()
    {
        // Registered on enable and removed on disable, so turning the object on and off again does
        // not stack duplicate click handlers.
        CollectWeaponButton.onClick.AddListener(OnCollectButtonClicked);
    }
    void OnDisable()
    {
        // Must remove the same method reference that OnEnable added, or the handler would stay
        // attached.
        CollectWeaponButton.onClick.RemoveListener(OnCollectButtonClicked);
    }    

    //PUBLIC---------------------------------------------------------
    public override void Show(bool state)
    {
        // The base call runs first. The god rays are hidden for both true and false, so closing
        // the screen also clears them.
        base.Show(state);
        this.WeaponGodRays.SetActive(false);
        if (state)
        {
            // The building's crafting weapon is given to the manager as CurrentCraftedWeapon. The
            // stat animation reads from it, and the judgment writes CoinReward through it.
            _craftingMiniGameManagerRef = UIManager.Instance.CraftingMiniGameManagerInstance;
            var currentCraftedWeapon = FSGSingleton<PlayerDataManager>.Instance.GetCraftingWeaponForCurrentBladesmithBuilding();
            _craftingMiniGameManagerRef.CurrentCraftedWeapon = currentCraftedWeapon;

            QualityText.text = currentCraftedWeapon.WeaponData.Quality.ToString();
            WeaponName.text = I2.Loc.LocalizationManager.GetTermTranslation(currentCraftedWeapon.WeaponData.WeaponId);
            WeaponImage.sprite = ResourceLoadingManager.Instance.LoadWeaponSprite(currentCraftedWeapon.WeaponData);

            // All stats and odds go back to placeholders, so values from an earlier weapon are not
            // shown while the new animation counts up.
            WeightText.text     = " - ";
            AccuracyText.text   = " - ";
            SharpnessText.text  = " - ";
            DurabilityText.text = " - ";

            JudgeMessageText.text = string.Empty;

            OddsPassingDurabilityText.text   = " - ";
            PassSharpnessOdds.text           = " - ";
            PassedSharpnessTestText.text     = " - ";
            DamagedDuringDurabilityTestText.text = " - ";

            // Both bars go back to the in-progress colour and zero width before the coroutine
            // fills them again.
            PassedSharpnessTestFillImage.color = TestInProgressColor;
            DamageDuringDurabilityTestFillImage.color = TestInProgressColor;

            PassedSharpnessTestFillImage.rectTransform.sizeDelta = EMPTY_TESTING_BAR_SIZE;
            DamageDuringDurabilityTestFillImage.rectTransform.sizeDelta = EMPTY_TESTING_BAR_SIZE;

            // The results area, judge message and collect button stay hidden until the coroutine
            // reaches them. The button appears only after CoinReward has been set.
            ResultsAreaSection.SetActive(false);            
            
            JudgeMessageText.gameObject.SetActive(false);            
            CollectWeaponButton.gameObject.SetActive(false);

            // SellRewardKey is a format string whose {0} gets " - " here and the real coin reward
            // at the end of the judgment.
            CoinRewardText.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("SellRewardKey"), " - ");

            // MUSIC
            FSGSingleton<AudioManager>.Instance.PlayMusic("TestingHutPlaylist");

            //Start animation
            Timing.RunCoroutine(AnimateTestHutResults());
        }
    }
    //---------------------------------------------------------
    IEnumerator<float> AnimateTestHutResults()
    {
        // Flags are compared with == true. When a flag is a plain bool this is the same as testing
        // it directly, so removing it changes nothing.
        const float INIT_WAIT = 0.5f;
        // The stat phase takes about 0.5 s of waiting plus four 0.5 s count-ups, with pauses of
        // 0.8, 0.4, 0.4 and 1.2 s after them, before the odds appear.
        const float STAT_ANIM_TIME = 0.5f;
        const float TEST_ODDS_ANIM_TIME = 0.8f;
        const float TEST_FILL_BAR_ANIM_TIME = 2.8f;

        const float PAUSE_TIME_BETWEEN_ACTIONS = 0.4f;
        const float PAUSE_TIME_BETWEEN_JUDGMENTS = 1.2f;

        // Each loop below adds the frame's deltaTime until elapsedTime reaches its duration. At 30
        // fps a 0.5 s count-up takes about 15 frames.
        yield return Timing.WaitForSeconds(INIT_WAIT);        
        
        float elapsedTime = 0;

        FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.TestingCounter);

        // DURABILITY
        while (elapsedTime < STAT_ANIM_TIME)
        {
            elapsedTime += Time.deltaTime;

            DurabilityText.transform.localScale = _activeScale;

            // Only durability is floored at zero, so a negative base durability displays as 0.0
            // while the other stats are lerped to their raw values.
            float targetDurability = Mathf.Max(_craftingMiniGameManagerRef.CurrentCraftedWeapon.WeaponData.BaseDurability, 0);

            // Mathf.Lerp clamps t to 0..1. With BaseDurability 40, elapsed 0.25 shows "20.0", and
            // the last frame, whose elapsed time overshoots 0.5, shows exactly "40.0".
            DurabilityText.text = string.Format("{0:0.0}", Mathf.Lerp(0, targetDurability, elapsedTime / STAT_ANIM_TIME));

            yield return Timing.WaitForOneFrame;
        }

        // The counter sound is stopped after every stat and started again for the next one.
        // Durability alone has two 0.4 s pauses before accuracy begins.
        FSGSingleton<AudioManager>.Instance.StopSFX(SoundNames.TestingCounter);
        yield return Timing.WaitForSeconds(PAUSE_TIME_BETWEEN_ACTIONS);
        DurabilityText.transform.localScale = Vector2.one;
        // Every timing loop assumes elapsedTime starts at 0, so it is reset after each loop.
        // Dropping a reset would make the next loop end at once.
        elapsedTime = 0;

        yield return Timing.WaitForSeconds(PAUSE_TIME_BETWEEN_ACTIONS);

        // ACCURACY
        FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.TestingCounter);
        while (elapsedTime < STAT_ANIM_TIME)
        {
            elapsedTime += Time.deltaTime;

            AccuracyText.transform.localScale = _activeScale;
            AccuracyText.text = string.Format("{0:0.0}", Mathf.Lerp(0, _craftingMiniGameManagerRef.CurrentCraftedWeapon.WeaponData.BaseAccuracy, elapsedTime / STAT_ANIM_TIME));


            yield return Timing.WaitForOneFrame;
        }

        elapsedTime = 0;
        FSGSingleton<AudioManager>.Instance.StopSFX(SoundNames.TestingCounter);
        yield return Timing.WaitForSeconds(PAUSE_TIME_BETWEEN_ACTIONS);
        AccuracyText.transform.localScale = Vector2.one;

        // WEIGHT
        FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.TestingCounter);
        while (elapsedTime < STAT_ANIM_TIME)
        {
            elapsedTime += Time.deltaTime;

            WeightText.transform.localScale = _activeScale;
            WeightText.text = string.Format("{0:0.0}", Mathf.Lerp(0, _craftingMiniGameManagerRef.CurrentCraftedWeapon.WeaponData.BaseFixedWeight, elapsedTime / STAT_ANIM_TIME));

            yield return Timing.WaitForOneFrame;
        }

        elapsedTime = 0;
        FSGSingleton<AudioManager>.Instance.StopSFX(SoundNames.TestingCounter);
        yield return Timing.WaitForSeconds(PAUSE_TIME_BETWEEN_ACTIONS);
        WeightText.transform.localScale = Vector2.one;

        // SHARPNESS
        FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.TestingCounter);
        while (elapsedTime < STAT_ANIM_TIME)
        {
            elapsedTime += Time.deltaTime;

            SharpnessText.transform.localScale = _activeScale;
            SharpnessText.text = string.Format("{0:0.0}", Mathf.Lerp(0, _craftingMiniGameManagerRef.CurrentCraftedWeapon.WeaponData.BaseSharpness, elapsedTime / STAT_ANIM_TIME));

            yield return Timing.WaitForOneFrame;
        }

        elapsedTime = 0;
        FSGSingleton<AudioManager>.Instance.StopSFX(SoundNames.TestingCounter);
        // A longer 1.2 s pause separates the stat count-ups from the test results.
        yield return Timing.WaitForSeconds(PAUSE_TIME_BETWEEN_JUDGMENTS);
        SharpnessText.transform.localScale = Vector2.one;

        // Pass Durability Testing odds
        ResultsAreaSection.SetActive(true);
        // The "Testing" term is overwritten by the first percentage frame, so it shows only if the
        // loop's first frame is delayed.
        OddsPassingDurabilityText.text = I2.Loc.LocalizationManager.GetTermTranslation("TestingKey");

        // Odds are shown as a percentage, so the manager's value is clamped to 0..100 first.
        float durabilityTarget = Mathf.Clamp(_craftingMiniGameManagerRef.WeaponDurability, 0f, 100f);

        if (OrderboardManager.Instance.IsInFTUE)
        {
            // During the FTUE the displayed odds come from RandomNum.Next(65, 100) instead. This
            // changes only the text: the outcome flags read later are untouched.
            durabilityTarget = FSGSingleton<ApplicationManager>.Instance.RandomNum.Next(65, 100);
        }

        while (elapsedTime < TEST_ODDS_ANIM_TIME)
        {
            elapsedTime += Time.deltaTime;

            OddsPassingDurabilityText.text = string.Format("{0:0.0}%", Mathf.Lerp(0, durabilityTarget, elapsedTime / TEST_ODDS_ANIM_TIME));

            yield return Timing.WaitForOneFrame;
        }

        // After the loop the exact target is written again, so the label ends on the true value
        // with one decimal.
        OddsPassingDurabilityText.text = string.Format("{0:0.0}%", durabilityTarget);

        OddsPassingDurabilityText.transform.localScale = _activeScale;
        elapsedTime = 0;
        yield return Timing.WaitForSeconds(PAUSE_TIME_BETWEEN_JUDGMENTS);
        OddsPassingDurabilityText.transform.localScale = Vector2.one;        

        // A blade broken during crafting skips both bars. They stay empty with " - " labels, and
        // the judgment goes straight to the failed-crafting reward.
        if (_craftingMiniGameManagerRef.IsBroken)
        {
            SetWeaponJudgmentProperties();
            yield break; //blade broke from mistakes while crafting
        }
        else
        {
            // The durability sound group and the suspense sound run only while the bar fills, and
            // both are stopped together afterwards.
            FSGSingleton<AudioManager>.Instance.PlaySFXGroup(DURABILITY_TEST_SFX_GROUP_NAME);
            FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.TestingSuspense);
            DamagedDuringDurabilityTestText.text = I2.Loc.LocalizationManager.GetTermTranslation("TestingKey");
            // Fill Durability bar
            while (elapsedTime < TEST_FILL_BAR_ANIM_TIME)
            {
                elapsedTime += Time.deltaTime;

                DamageDuringDurabilityTestFillImage.rectTransform.sizeDelta = Vector2.Lerp(EMPTY_TESTING_BAR_SIZE, FILLED_TESTING_BAR_SIZE, elapsedTime / TEST_FILL_BAR_ANIM_TIME);

                yield return Timing.WaitForOneFrame;
            }

            FSGSingleton<AudioManager>.Instance.StopSFXGroup(DURABILITY_TEST_SFX_GROUP_NAME);
            FSGSingleton<AudioManager>.Instance.StopSFX(SoundNames.TestingSuspense);

            // The verdict is read from the manager's flags only after the fill ends. A damaged
            // blade still counts as a pass here: it gets the success colour and the PassedTesting
            // sound, with only the label changed to the damaged term.
            DamageDuringDurabilityTestFillImage.color = _craftingMiniGameManagerRef.FailedDurabilityTest == true ? TestFailedColor : TestSuccessfulColor;
            if (_craftingMiniGameManagerRef.FailedDurabilityTest == true)
            {
                DamagedDuringDurabilityTestText.text = I2.Loc.LocalizationManager.GetTermTranslation("FailKey");
                FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.FailedTesting);
            }
            else
            {
                DamagedDuringDurabilityTestText.text = I2.Loc.LocalizationManager.GetTermTranslation(_craftingMiniGameManagerRef.WasBladeDamagedDuringDurabilityTesting == true ? "DamagedKey" : "PassKey");
                FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.PassedTesting);
            }


            DamagedDuringDurabilityTestText.transform.localScale = _activeScale;
            elapsedTime = 0;
            yield return Timing.WaitForSeconds(PAUSE_TIME_BETWEEN_JUDGMENTS);
            DamagedDuringDurabilityTestText.transform.localScale = Vector2.one;

            // Durability failed, no sharpness test
            if (_craftingMiniGameManagerRef.FailedDurabilityTest == true)
            {
                // Sharpness is labelled not tested while its odds keep " - ", and the coroutine
                // ends through the same judgment method.
                PassedSharpnessTestText.text = I2.Loc.LocalizationManager.GetTermTranslation("NotTestedKey");

                SetWeaponJudgmentProperties();
                yield break; // Weapon broke from failed durability.
            }
        }

        // Pass Sharpness Testing

        float sharpnessTarget = Mathf.Clamp(_craftingMiniGameManagerRef.OddPassingSharpness, 0f, 100f);

        // Same FTUE rule as for durability: only the displayed sharpness odds are replaced by the
        // random value.
        if (OrderboardManager.Instance.IsInFTUE)
        {
            sharpnessTarget = FSGSingleton<ApplicationManager>.Instance.RandomNum.Next(65, 100);
        }

        // Shown briefly, then overwritten by the counting percentage on the first loop frame.
        PassSharpnessOdds.text = I2.Loc.LocalizationManager.GetTermTranslation("PendingKey");

        while (elapsedTime < TEST_ODDS_ANIM_TIME)
        {
            elapsedTime += Time.deltaTime;
            PassSharpnessOdds.text = string.Format("{0:0.0}%", Mathf.Lerp(0, sharpnessTarget, elapsedTime / TEST_ODDS_ANIM_TIME));

            yield return Timing.WaitForOneFrame;
        }

        PassSharpnessOdds.text = string.Format("{0:0.0}%", sharpnessTarget);
        PassSharpnessOdds.transform.localScale = _activeScale;
        elapsedTime = 0;
        // The pause here uses TEST_ODDS_ANIM_TIME instead of PAUSE_TIME_BETWEEN_JUDGMENTS.
        yield return Timing.WaitForSeconds(TEST_ODDS_ANIM_TIME);
        // Here the highlight lasts TEST_ODDS_ANIM_TIME, 0.8 s, instead of the 1.2 s judgment pause
        // used for durability.
        PassSharpnessOdds.transform.localScale = Vector2.one;

        // Fill sharpness bar

        FSGSingleton<AudioManager>.Instance.PlaySFXGroup(SHARPNESS_TEST_SLICE_SFX_GROUP_NAME);
        FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.TestingSuspense);
        PassedSharpnessTestText.text = I2.Loc.LocalizationManager.GetTermTranslation("TestingKey");

        while (elapsedTime < TEST_FILL_BAR_ANIM_TIME)
        {
            elapsedTime += Time.deltaTime;

            PassedSharpnessTestFillImage.rectTransform.sizeDelta = Vector2.Lerp(EMPTY_TESTING_BAR_SIZE, FILLED_TESTING_BAR_SIZE, elapsedTime / TEST_FILL_BAR_ANIM_TIME);

            yield return Timing.WaitForOneFrame;
        }

        // The slice group and suspense sound are stopped as soon as the fill completes, before the
        // verdict sound plays.
        FSGSingleton<AudioManager>.Instance.StopSFXGroup(SHARPNESS_TEST_SLICE_SFX_GROUP_NAME);
        FSGSingleton<AudioManager>.Instance.StopSFX(SoundNames.TestingSuspense);

        // Unlike durability, sharpness has only two outcomes, pass or fail, chosen by one flag for
        // the colour, text and sound.
        PassedSharpnessTestFillImage.color       = _craftingMiniGameManagerRef.FailedSharpnessTest == true ? TestFailedColor : TestSuccessfulColor;
        PassedSharpnessTestText.text = I2.Loc.LocalizationManager.GetTermTranslation(_craftingMiniGameManagerRef.FailedSharpnessTest == true ? "FailKey" : "PassKey");
        FSGSingleton<AudioManager>.Instance.PlaySFX(_craftingMiniGameManagerRef.FailedSharpnessTest == true ? SoundNames.FailedTesting : SoundNames.PassedTesting);
        PassedSharpnessTestText.transform.localScale = _activeScale;
        elapsedTime = 0;
        yield return Timing.WaitForSeconds(PAUSE_TIME_BETWEEN_JUDGMENTS);
        PassedSharpnessTestText.transform.localScale = Vector2.one;

        // The broken, failed-durability and full-run paths each end here, so a completed animation
        // writes the judgment once.
        SetWeaponJudgmentProperties();
    }
    //---------------------------------------------------------
    void SetWeaponJudgmentProperties()
    {
        // Read now only for the collect-tutorial check at the end.
        PlayerData.GameData gameData = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.GameDatas;
        // Reward multipliers are looked up by fixed keys. A key missing from the settings
        // dictionary makes the indexer throw KeyNotFoundException before CoinReward or the button
        // is set.
        Dictionary<string, float> miniGameValues = FSGSingleton<SettingsManager>.Instance.CraftingMiniGameDataInstance.MiniGameDataValues;

        JudgeMessageText.gameObject.SetActive(true);

        //set judgement message and rewards!
        if (_craftingMiniGameManagerRef.IsBroken)
        {
            JudgeMessageText.text = I2.Loc.LocalizationManager.GetTermTranslation("CraftingGameJudgeFailedCrafting");
            // Reward is CeilToInt(ResaleValueCoins × multiplier), always rounded up; for example,
            // a resale value of 45 with multiplier 0.5 gives 22.5, which becomes 23 coins. Every
            // branch below uses the same formula with its own key.
            _craftingMiniGameManagerRef.CurrentCraftedWeapon.WeaponData.CoinReward = Mathf.CeilToInt(_craftingMiniGameManagerRef.CurrentCraftedWeapon.WeaponData.ResaleValueCoins * miniGameValues["RewardFailedCraftingMultiplier"]);            
        }
        else 
        {
            // Outcomes are checked in order: a broken blade first, then a failed durability test,
            // then the four combinations of durability damage and sharpness result.
            if (_craftingMiniGameManagerRef.FailedDurabilityTest == true)
            {
                JudgeMessageText.text = I2.Loc.LocalizationManager.GetTermTranslation("CraftingGameJudgeFailedDurabilityTest");
                _craftingMiniGameManagerRef.CurrentCraftedWeapon.WeaponData.CoinReward = Mathf.CeilToInt(_craftingMiniGameManagerRef.CurrentCraftedWeapon.WeaponData.ResaleValueCoins * miniGameValues["RewardFailedDurabilityTest"]);
            }
            else
            {
                if (_craftingMiniGameManagerRef.WasBladeDamagedDuringDurabilityTesting == true)
                {
                    if(_craftingMiniGameManagerRef.FailedSharpnessTest == true)
                    {
                        //Passed durability test but also damaged.
                        JudgeMessageText.text = I2.Loc.LocalizationManager.GetTermTranslation("CraftingGameJudgePassedDurabilityWithDamageFailedSharpness");
                        _craftingMiniGameManagerRef.CurrentCraftedWeapon.WeaponData.CoinReward = Mathf.CeilToInt(_craftingMiniGameManagerRef.CurrentCraftedWeapon.WeaponData.ResaleValueCoins * miniGameValues["RewardDamageDurabilityFailedSharpness"]);
                    }
                    else
                    {
                        //Passed everything but had durability damage
                        JudgeMessageText.text = I2.Loc.LocalizationManager.GetTermTranslation("CraftingGameJudgeWeaponWillCut");
                        // The god rays are shown for every passed sharpness test.
                        _craftingMiniGameManagerRef.CurrentCraftedWeapon.WeaponData.CoinReward = Mathf.CeilToInt(_craftingMiniGameManagerRef.CurrentCraftedWeapon.WeaponData.ResaleValueCoins * miniGameValues["RewardDamageDurabilityPassedSharpness"]);

                        // One of the two sharpness-passed branches, where the god rays are turned
                        // on.
                        this.WeaponGodRays.SetActive(true);
                    }
                }
                else
                {
                    if (_craftingMiniGameManagerRef.FailedSharpnessTest == true)
                    {
                        //Passed durability without damage but failed sharpness
                        JudgeMessageText.text = I2.Loc.LocalizationManager.GetTermTranslation("CraftingGameJudgePassedDurabilityFailedSharpness");
                        _craftingMiniGameManagerRef.CurrentCraftedWeapon.WeaponData.CoinReward = Mathf.CeilToInt(_craftingMiniGameManagerRef.CurrentCraftedWeapon.WeaponData.ResaleValueCoins * miniGameValues["RewardNoDamageDurabilityFailedSharpness"]);
                    }
                    else
                    {
                        // `!flag == true` binds as `(!flag) == true`, so this checks that the
                        // blade was not damaged and did not fail sharpness.
                        if (!_craftingMiniGameManagerRef.WasBladeDamagedDuringDurabilityTesting == true && !_craftingMiniGameManagerRef.FailedSharpnessTest == true)
                        {
                            JudgeMessageText.text = I2.Loc.LocalizationManager.GetTermTranslation("CraftingGameJudgeWeaponWillKeal");
                            _craftingMiniGameManagerRef.CurrentCraftedWeapon.WeaponData.CoinReward = Mathf.CeilToInt(_craftingMiniGameManagerRef.CurrentCraftedWeapon.WeaponData.ResaleValueCoins * miniGameValues["RewardNoDamageDurabilityPassedSharpness"]);

                            this.WeaponGodRays.SetActive(true);
                        }
                        else
                        {
                            Debug.LogWarningFormat("Something went wrong here. IsBroken:{0}. FailedDurabilityTest:{1}. WasBladeDamagedDuringDurabilityTesting:{2}. FailedSharpnessTest:{3}.", _craftingMiniGameManagerRef.IsBroken, _craftingMiniGameManagerRef.FailedDurabilityTest, _craftingMiniGameManagerRef.WasBladeDamagedDuringDurabilityTesting, _craftingMiniGameManagerRef.FailedSharpnessTest);
                        }
                    }
                }
            }
        }
        
        // CoinReward has just been set by the matching branch and now fills the SellRewardKey
        // placeholder.
        CoinRewardText.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("SellRewardKey"), _craftingMiniGameManagerRef.CurrentCraftedWeapon.WeaponData.CoinReward);
        // The collect button appears only now, after CoinReward is final, so collecting always
        // pays the judged reward.
        CollectWeaponButton.gameObject.SetActive(true);

        if (gameData.HasSeenBladesmithStartCraftingTutorial && !gameData.HasSeenBladesmithCollectTutorial)
        {
            // The collect tutorial points at the button only after the start-crafting tutorial was
            // seen and before the collect tutorial has been marked seen.
            UIManager.Instance.TutorialUIInstance.Show(true, new Vector2(120, 15), CollectWeaponButton.transform, new Vector3(0, 0, 340));
        }
    }
    //---------------------------------------------------------
    void OnCollectButtonClicked()
    {        
        // The player game data is read here because the success callback checks the tutorial flags
        // and, in the tutorial branch, marks the collect tutorial as seen.
        PlayerData.GameData gameData = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.GameDatas;
        // The weapon is fetched again from the player data rather than from the manager, because
        // this same object is passed to Remove on WeaponsBeingCrafted in the success callback.
        var currentWeaponBeingCrafted = FSGSingleton<PlayerDataManager>.Instance.GetCraftingWeaponForCurrentBladesmithBuilding();
        InventoryData weaponData = new InventoryData();
        weaponData.WeaponRef = currentWeaponBeingCrafted.WeaponData;
       
        // The first callback runs when the item is added and the second when storage has no space.
        // The success callback removes the weapon from the crafting list, refreshes the world,
        // changes screen, sends analytics and then pays CoinReward in coins at the button's
        // position.
        FSGSingleton<PlayerDataManager>.Instance.AddInventoryItem(weaponData, () =>
        {
            // `!flag == true` means the durability flag is false, so unlocking happens only for
            // blades that passed durability. Both test flags are passed along.
            if (!_craftingMiniGameManagerRef.FailedDurabilityTest == true)
            {
                FSGSingleton<PlayerDataManager>.Instance.UpdateUnlockedWeapons(weaponData.WeaponRef, _craftingMiniGameManagerRef.FailedDurabilityTest, _craftingMiniGameManagerRef.FailedSharpnessTest); //Set the one that we already crafted to be unlocked if durability passed.
            }
            // Removed only in the success callback, so a weapon that did not fit in storage stays
            // in the crafting list and can be collected again.
            FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.BladesmithContentPlayerData.WeaponsBeingCrafted.Remove(currentWeaponBeingCrafted);
            FSGSingleton<GridManager>.Instance.RefreshWorldData();            

            if (gameData.HasSeenBladesmithStartCraftingTutorial && !gameData.HasSeenBladesmithCollectTutorial)
            {
                UIManager.Instance.ShowScreen(UIManager.Screen.OrderboardScreen);
                FSGSingleton<GridManager>.Instance.GetBuilding(Building.Bladesmith1).ShowTutorialArrow();
                // The flag is set inside the tutorial branch, so the return to the orderboard, the
                // building arrow and the music change happen only on the first collect.
                gameData.HasSeenBladesmithCollectTutorial = true;
                FSGSingleton<AudioManager>.Instance.PlayAmbienceAudio();
                FSGSingleton<AudioManager>.Instance.PlayMusic("MusicPlaylist");
                FSGSingleton<AnalyticsManager>.Instance.SendCustomEvent("TutorialBladesmithCollect");
            }
            else if(UIManager.Instance.CurrentScreen != UIManager.Screen.Tavern) //Showing any screen afterwards will cause menu to slide in again
            {
                // Outside the tutorial the Bladesmith screen is shown, unless the Tavern is the
                // current screen.
                UIManager.Instance.ShowScreen(UIManager.Screen.Bladesmith);
            }

            // Analytics
            FSGSingleton<AnalyticsManager>.Instance.SendCustomEvent("CraftedWeaponSuccess", new Dictionary<string, object> 
            {
                { "WeaponId", weaponData.WeaponRef.WeaponId },
            });

            // Add coin rewards                       
            PlayerDataManager.Instance.AddCurrency(Currency.Coin, _craftingMiniGameManagerRef.CurrentCraftedWeapon.WeaponData.CoinReward, null, null, CollectWeaponButton.transform.position); //Show a coin reward popup
        },
        () =>
        {
            //Not enough space!
            UIManager.Instance.NotEnoughStoragePopupInstance.Show();
        });

        // Audio
        FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.OpenMenuButtonClick);
    }
}
