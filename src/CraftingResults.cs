/*
 * Runs the crafting mini-game's results panel, which shows instruction texts for each crafting
 * state and four stat bars (weight, accuracy, sharpness, durability) that animate from their
 * previous values to the weapon's current stats. RefreshResultViews starts the MEC coroutine
 * UpdateResultsCoroutine and keeps its handle, so a later refresh can kill the running animation
 * and start a new one. The coroutine reads the old values from the red fill images and the new
 * ones from the crafting mini-game manager, which it reaches through the UIManager singleton. It
 * then runs four phases in order: show the red bars, move them while showing signed deltas, move
 * the yellow bars with "x / 100" texts, then fade out the red bars and the deltas. The red bars'
 * fillAmount is the only record of the last shown values between refreshes.
 */
using System.Collections.Generic;
using I2.Loc;
using MEC;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CraftingResults:MonoBehaviour
{
    /// <summary>
    /// Text colors for the signed change shown next to each bar; a change of -0.01 or more counts
    /// as positive.
    /// </summary>
    public Color NegativeDeltaColor = Color.red;
    public Color PositiveDeltaColor = Color.green;

    /// <summary>
    /// Made fully visible when the game returns to Idle.
    /// </summary>
    public CanvasGroup CanvasGroupInstance;

    public TextMeshProUGUI InstructionTitleText;
    public TextMeshProUGUI InstructionDescriptionText;

    [Header("Accuracy")]
    public Image AccuracyFillImageRed;
    public Image AccuracyFillImageYellow;
    public TextMeshProUGUI AccuracyDeltaText;
    public TextMeshProUGUI AccuracyResultText;

    [Header("Durability")]
    public Image DurabilityFillImageRed;
    public Image DurabilityFillImageYellow;
    public TextMeshProUGUI DurabilityDeltaText;
    public TextMeshProUGUI DurabilityResultText;

    [Header("Weight")]
    public Image WeightFillImageRed;
    public Image WeightFillImageYellow;
    public TextMeshProUGUI WeightDeltaText;
    public TextMeshProUGUI WeightResultText;

    [Header("Sharpness")]
    public Image SharpnessFillImageRed;
    public Image SharpnessFillImageYellow;
    public TextMeshProUGUI SharpnessDeltaText;
    public TextMeshProUGUI SharpnessResultText;

    /// <summary>
    /// Weapon stats are on a 0–100 scale; dividing by this turns them into 0–1 fill amounts, and
    /// the result texts print it as the maximum.
    /// </summary>
    const float BASE_VALUE = 100;
    /// <summary>
    /// Null when no animation is running; the coroutine clears it when it completes.
    /// </summary>
    CoroutineHandle? animateResultsCoroutineHandle = null;

    public void UpdateInstructions(CraftingGameState currentCraftingGameState)
    {
        // States not listed here leave every text as it is, and Idle only clears the result texts
        // without touching the instruction texts.
        switch (currentCraftingGameState)
        {
            case CraftingGameState.Idle:
                CanvasGroupInstance.alpha = 1;

                // These stay empty until the yellow-bar phase of the next refresh writes them
                // again.
                WeightResultText.text = string.Empty;
                AccuracyResultText.text = string.Empty;
                SharpnessResultText.text = string.Empty;
                DurabilityResultText.text = string.Empty;
                break;
            case CraftingGameState.Forge:
                InstructionTitleText.text = LocalizationManager.GetTermTranslation("ForgingTitleKey");
                InstructionDescriptionText.text = LocalizationManager.GetTermTranslation("ForgingInstructionKey");
                break;
            case CraftingGameState.Hammer:
                InstructionTitleText.text = LocalizationManager.GetTermTranslation("HammerTitleKey");
                InstructionDescriptionText.text = LocalizationManager.GetTermTranslation("HammerInstructionKey");
                break;
            case CraftingGameState.Quench:
                InstructionTitleText.text = LocalizationManager.GetTermTranslation("QuenchTitleKey");
                InstructionDescriptionText.text = LocalizationManager.GetTermTranslation("QuenchInstructionKey");
                break;
            case CraftingGameState.Grind:
                InstructionTitleText.text = LocalizationManager.GetTermTranslation("GrindTitleKey");
                InstructionDescriptionText.text = LocalizationManager.GetTermTranslation("GrindingInstructionKey");
                break;
        }
    }

    public void RefreshResultViews(bool instantRefresh = false)
    {
        if(animateResultsCoroutineHandle == null)
        {
            animateResultsCoroutineHandle = Timing.RunCoroutine(UpdateResultsCoroutine(instantRefresh));
        }
        else
        {
            // A refresh that arrives while an animation is still running stops it and always uses
            // the short timings, so the newest values catch up quickly, whatever instantRefresh was passed.
            Timing.KillCoroutines(animateResultsCoroutineHandle.Value);
            animateResultsCoroutineHandle = Timing.RunCoroutine(UpdateResultsCoroutine(true));
        }
    }

    IEnumerator<float> UpdateResultsCoroutine(bool instantRefresh)
    {
        // Normal timings give a sequence of about 0.35 + 0.25 + 1 + 1.25 + 0.35 = 3.2 seconds; the
        // short ones bring each phase down to 0.1 seconds, about 0.5 seconds in all.
        float timeToFadeRedBars = instantRefresh ? 0.1f : 0.35f;
        float timeToAnimateRedBars = instantRefresh ? 0.1f : 0.25f;
        float timeToAnimateYellowBars = instantRefresh ? 0.1f : 1.25f;
        float waitTimeBetweenRedYellowAnimations = instantRefresh ? 0.1f : 1;

        // The red bars still hold the values from the last completed or interrupted refresh, so
        // these are the starting points for both bars.
        float initWeightValue = WeightFillImageRed.fillAmount;
        float initAccuracyValue = AccuracyFillImageRed.fillAmount;
        float initSharpnessValue = SharpnessFillImageRed.fillAmount;
        float initDurabilityValue = DurabilityFillImageRed.fillAmount;

        var gameInstance = FSGSingleton<UIManager>.Instance.CraftingMiniGameManagerInstance;

        // For example, a weapon weight of 63 becomes a fill of 0.63.
        float normalizedWeightValue = gameInstance.WeaponWeight / BASE_VALUE;
        float normalizedAccuracyValue = gameInstance.WeaponAccuracy / BASE_VALUE;
        float normalizedSharpnessValue = gameInstance.WeaponSharpness / BASE_VALUE;
        float normalizedDurabilityValue = gameInstance.WeaponDurability / BASE_VALUE;

        // The first sibling is drawn first and ends up underneath. On a rise the red bar sits
        // under the yellow one and shows the gain beyond it. On a fall or no change the yellow bar
        // sits underneath and shows the old length behind the shrinking red bar.
        if (normalizedWeightValue > initWeightValue)
            WeightFillImageRed.transform.SetAsFirstSibling();
        else
            WeightFillImageYellow.transform.SetAsFirstSibling();

        if (normalizedAccuracyValue > initAccuracyValue)
            AccuracyFillImageRed.transform.SetAsFirstSibling();
        else
            AccuracyFillImageYellow.transform.SetAsFirstSibling();

        if (normalizedSharpnessValue > initSharpnessValue)
            SharpnessFillImageRed.transform.SetAsFirstSibling();
        else
            SharpnessFillImageYellow.transform.SetAsFirstSibling();

        if (normalizedDurabilityValue > initDurabilityValue)
            DurabilityFillImageRed.transform.SetAsFirstSibling();
        else
        {
            DurabilityFillImageYellow.transform.SetAsFirstSibling();
            // Runs whenever durability is not above the red bar's value, which includes no change,
            // but only in the Forge and Hammer states.
            if(gameInstance.CurrentCraftingGameState == CraftingGameState.Forge || gameInstance.CurrentCraftingGameState == CraftingGameState.Hammer)
                gameInstance.ShowNextNegativeImage(); //show negative image for durability
        }
           

        float elapsedTimeAnimating = 0;

        // On the last frame elapsed time can overshoot, so delta can go above 1; Color.Lerp and
        // Mathf.Lerp clamp t to 0–1, so every value still ends exactly on its target.
        while(elapsedTimeAnimating < timeToFadeRedBars)
        {
            elapsedTimeAnimating += Time.deltaTime;

            float delta = elapsedTimeAnimating / timeToFadeRedBars;

            // Lerping from the current color with a rising t moves it quickly toward white. A stat
            // that hasn't changed uses t = 0, so its red bar keeps the transparent color left by
            // the last refresh and stays hidden.
            WeightFillImageRed.color = Color.Lerp(WeightFillImageRed.color, Color.white, Mathf.Approximately(normalizedWeightValue, initWeightValue) ? 0 : delta);
            AccuracyFillImageRed.color = Color.Lerp(AccuracyFillImageRed.color, Color.white, Mathf.Approximately(normalizedAccuracyValue, initAccuracyValue) ? 0 : delta);
            SharpnessFillImageRed.color = Color.Lerp(SharpnessFillImageRed.color, Color.white, Mathf.Approximately(normalizedSharpnessValue, initSharpnessValue) ? 0 : delta);   
            DurabilityFillImageRed.color = Color.Lerp(DurabilityFillImageRed.color, Color.white, Mathf.Approximately(normalizedDurabilityValue, initDurabilityValue) ? 0 : delta);
            yield return Timing.WaitForOneFrame;
        }

        elapsedTimeAnimating = 0;

        while (elapsedTimeAnimating < timeToAnimateRedBars)
        {
            elapsedTimeAnimating += Time.deltaTime;

            float delta = elapsedTimeAnimating / timeToAnimateRedBars;

            // Short refreshes skip the delta texts, which keep whatever text and color they had
            // before.
            if (!instantRefresh)
            {
                // Compares the stat with the value the bar showed before. For example, a red fill
                // of 0.45 with a weight of 52 gives 52 − 45 = 7, shown as "+7.0" in the positive
                // color.
                float deltaWeightValue = gameInstance.WeaponWeight - (initWeightValue * BASE_VALUE);
                // Changes smaller than 0.1, and stats at or below zero, show no delta text.
                if (Mathf.Abs(deltaWeightValue) < 0.1f || gameInstance.WeaponWeight <= 0)
                {
                    WeightDeltaText.text = string.Empty;
                }
                else if (deltaWeightValue >= 0)
                {
                    WeightDeltaText.text = string.Format("+{0:0.0}", deltaWeightValue);
                }
                else
                {
                    WeightDeltaText.text = string.Format("{0:0.0}", deltaWeightValue);
                }
                WeightDeltaText.color = deltaWeightValue >= -0.01 ? PositiveDeltaColor : NegativeDeltaColor;
                

                // Accuracy, sharpness and durability follow the same rule as weight. The text is
                // already empty for any change under 0.1 in size, so the sign cutoff only matters
                // for larger changes.
                float deltaAccuracyValue = gameInstance.WeaponAccuracy - (initAccuracyValue * BASE_VALUE);
                if (Mathf.Abs(deltaAccuracyValue) < 0.1f || gameInstance.WeaponAccuracy <= 0)
                {
                    AccuracyDeltaText.text = string.Empty;
                }
                else if (deltaAccuracyValue >= -0.01)
                {
                    AccuracyDeltaText.text = string.Format("+{0:0.0}", deltaAccuracyValue);
                }
                else
                {
                    AccuracyDeltaText.text = string.Format("{0:0.0}", deltaAccuracyValue);
                }
                AccuracyDeltaText.color = deltaAccuracyValue >= -0.01 ? PositiveDeltaColor : NegativeDeltaColor;

                float deltaSharpnessValue = gameInstance.WeaponSharpness - (initSharpnessValue * BASE_VALUE);
                if (Mathf.Abs(deltaSharpnessValue) < 0.1f || gameInstance.WeaponSharpness <= 0)
                {
                    SharpnessDeltaText.text = string.Empty;
                }
                else if (deltaSharpnessValue >= -0.01)
                {
                    SharpnessDeltaText.text = string.Format("+{0:0.0}", deltaSharpnessValue);
                }
                else
                {
                    SharpnessDeltaText.text = string.Format("{0:0.0}", deltaSharpnessValue);
                }
                SharpnessDeltaText.color = deltaSharpnessValue >= -0.01 ? PositiveDeltaColor : NegativeDeltaColor;

                float deltaDurabilityValue = gameInstance.WeaponDurability - (initDurabilityValue * BASE_VALUE);
                if (Mathf.Abs(deltaDurabilityValue) < 0.1f || gameInstance.WeaponDurability <= 0)
                {
                    DurabilityDeltaText.text = string.Empty;
                }
                else if (deltaDurabilityValue >= -0.01)
                {
                    DurabilityDeltaText.text = string.Format("+{0:0.0}", deltaDurabilityValue);
                }
                else
                {
                    DurabilityDeltaText.text = string.Format("{0:0.0}", deltaDurabilityValue);
                }
                DurabilityDeltaText.color = deltaDurabilityValue >= -0.01 ? PositiveDeltaColor : NegativeDeltaColor;
            }

            // Image.fillAmount clamps to 0–1, so stats above 100 show a full bar and stats below
            // zero an empty one.
            WeightFillImageRed.fillAmount = Mathf.Lerp(initWeightValue, normalizedWeightValue, delta);
            AccuracyFillImageRed.fillAmount = Mathf.Lerp(initAccuracyValue, normalizedAccuracyValue, delta);
            SharpnessFillImageRed.fillAmount = Mathf.Lerp(initSharpnessValue, normalizedSharpnessValue, delta);
            DurabilityFillImageRed.fillAmount = Mathf.Lerp(initDurabilityValue, normalizedDurabilityValue, delta);
            yield return Timing.WaitForOneFrame;
        }

        // Keeps the red bars at their new length before the yellow bars follow.
        yield return Timing.WaitForSeconds(waitTimeBetweenRedYellowAnimations);

        elapsedTimeAnimating = 0;

        while(elapsedTimeAnimating < timeToAnimateYellowBars)
        {
            elapsedTimeAnimating += Time.deltaTime;

            float delta = elapsedTimeAnimating / timeToAnimateYellowBars;

            // The yellow bars start from the red bars' old values rather than from their own fill,
            // so any earlier mismatch snaps back at this point.
            WeightFillImageYellow.fillAmount = Mathf.Lerp(initWeightValue, normalizedWeightValue, delta);
            // The text follows the bar as it moves. For example, a fill of 0.734 prints as "73 /
            // 100", and because it is read back from the clamped fill it never goes above 100.
            WeightResultText.text = string.Format("{0:0} / {1}", WeightFillImageYellow.fillAmount* BASE_VALUE, BASE_VALUE);
            
            AccuracyFillImageYellow.fillAmount = Mathf.Lerp(initAccuracyValue, normalizedAccuracyValue, delta);
            AccuracyResultText.text = string.Format("{0:0} / {1}", AccuracyFillImageYellow.fillAmount* BASE_VALUE, BASE_VALUE);
            
            SharpnessFillImageYellow.fillAmount = Mathf.Lerp(initSharpnessValue, normalizedSharpnessValue, delta);
            SharpnessResultText.text = string.Format("{0:0} / {1}", SharpnessFillImageYellow.fillAmount* BASE_VALUE, BASE_VALUE);
            
            DurabilityFillImageYellow.fillAmount = Mathf.Lerp(initDurabilityValue, normalizedDurabilityValue, delta);
            DurabilityResultText.text = string.Format("{0:0} / {1}", DurabilityFillImageYellow.fillAmount* BASE_VALUE, BASE_VALUE);
            yield return Timing.WaitForOneFrame;
        }

        elapsedTimeAnimating = 0;

        // Reuses the fade time of the first phase to hide what the earlier phases showed.
        while (elapsedTimeAnimating < timeToFadeRedBars)
        {
            elapsedTimeAnimating += Time.deltaTime;

            float delta = elapsedTimeAnimating / timeToFadeRedBars;

            // Every delta text fades out, including unchanged ones, which are already empty.
            WeightDeltaText.color = Color.Lerp(WeightDeltaText.color, GameConstants.TransparentColor, delta);
            AccuracyDeltaText.color = Color.Lerp(AccuracyDeltaText.color, GameConstants.TransparentColor, delta);
            SharpnessDeltaText.color = Color.Lerp(SharpnessDeltaText.color, GameConstants.TransparentColor, delta);
            DurabilityDeltaText.color = Color.Lerp(DurabilityDeltaText.color, GameConstants.TransparentColor, delta);

            // Only the red bars' color fades; their fillAmount stays as the starting value for the
            // next refresh.
            WeightFillImageRed.color = Color.Lerp(WeightFillImageRed.color, GameConstants.TransparentColor, delta);
            AccuracyFillImageRed.color = Color.Lerp(AccuracyFillImageRed.color, GameConstants.TransparentColor, delta);
            SharpnessFillImageRed.color = Color.Lerp(SharpnessFillImageRed.color, GameConstants.TransparentColor, delta);
            DurabilityFillImageRed.color = Color.Lerp(DurabilityFillImageRed.color, GameConstants.TransparentColor, delta);
            yield return Timing.WaitForOneFrame;
        }
        // Runs only when the sequence completes; a killed run never gets here, but
        // RefreshResultViews replaces the handle straight away in that case.
        animateResultsCoroutineHandle = null;
    }
}
