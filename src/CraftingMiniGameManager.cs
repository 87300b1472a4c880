/*
 * Runs a four-stage crafting minigame (forge taps, hammer taps, a held quench and a held grind)
 * and turns the player's input into a finished weapon record. The press and release handlers count
 * taps, and LateUpdate counts seconds while the button is held. After each input, UpdatePoints
 * recomputes sharpness, durability, weight and accuracy from those totals and tuning values.
 * UpdateState moves between stages. Each Completed state runs a background crossfade coroutine,
 * which then calls OnContinueButtonClicked to reach the next playable stage. Finishing the grind,
 * or durability falling to zero, calls PrepareWeapon and then AddToBladesmith, which price the
 * weapon, store it and leave this screen.
 */
using FSG.Log;
using I2.Loc;
using MEC;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Incoming Show(true) starts a fresh run through InitGame. Show(false) clears the three cached
/// test rolls so the next weapon rolls again.
/// </summary>
public class CraftingMiniGameManager : ScreenUI {

    #region Instructions
    /// <summary>
    /// The hand, instruction background and text are shown by each Show*State method and hidden
    /// again on the first press in that stage.
    /// </summary>
    [Header("Instructions")]
    public GameObject HandImage;
    public GameObject InstructionBg;
    public TextMeshProUGUI InstructionText;
    #endregion

    #region Common buttons
    [Header("Common buttons")]
    public Image WeaponImage;
    public Image ForgeWeaponImage;
    public Image QuenchWeaponImage;
    public Image HammerWeaponImage;
    /// <summary>
    /// The shadow offset shrinks toward zero while grinding is held and snaps back to the value
    /// cached in Start on release.
    /// </summary>
    public Shadow WeaponGrindShadow;
    /// <summary>
    /// Shown only through ShowActionButtons, and only once the current stage's minimum actions are
    /// met. Its click handler is attached in OnEnable and removed in OnDisable.
    /// </summary>
    public Button ContinueButton;
    public TextMeshProUGUI WeaponNameText; 
    public CraftingResults CraftingResultsInstance; 
    /// <summary>
    /// OnContinueButtonClicked advances this public field with ++. The flow therefore depends on
    /// each stage's Completed value sitting directly after it in the enum, and the next stage after
    /// that.
    /// </summary>
    public CraftingGameState CurrentCraftingGameState;

    /// <summary>
    /// Shared trigger hash for both the hammering animators and the anvil animator.
    /// </summary>
    private int _playHash = Animator.StringToHash("Play");
    /// <summary>
    /// Denominator of the grind shadow lerp factor, so the factor reaches 1 after one second of
    /// continuous holding.
    /// </summary>
    private float _shadowAnimTime = 1f;
    #endregion

    #region BackGrounds
    [Header("Backgrounds")]
    public CanvasGroup ForgeCanvasGroup;    
    public CanvasGroup GrindCanvasGroup;    
    public CanvasGroup HammerCanvasGroup;    
    public CanvasGroup QuenchCanvasGroup; 
    #endregion

    #region Quenching BackGrounds
    [Header("Quenching Backgrounds")]
    public CanvasGroup QuenchForgroundCanvasGroup;
    #endregion

    #region Animations
    [Header("Animations")]
    public Animator AnvilAnimator;
    /// <summary>
    /// The tap count is incremented before indexing, so the first tap uses index 1. With three
    /// animators, taps 1, 2, 3, 4 use indices 1, 2, 0, 1.
    /// </summary>
    public Animator[] HammeringAnimators;
    public Animator QuenchWeaponAnimator;
    /// <summary>
    /// ShowNextNegativeImage cycles through these images with a modulo index.
    /// </summary>
    public AlphaOverTime[] WeaponNegativeImagesAlphaOverTime;
    private const float SHAKE_ANIM_TIME = 0.1f;
    /// <summary>
    /// Non-null while a shake coroutine is running, so taps during a shake do not start another.
    /// HammerCameraShake sets it back to null when it finishes.
    /// </summary>
    private CoroutineHandle? _hammerShakeRoutine = null;
    private static readonly int QUENCHING_ANIMATION_PARAM_HASH = Animator.StringToHash("Quenching");
    #endregion

    #region Particle VFX
    [Header("Particle VFX")]
    public ParticleSystemHelper ForgeParticle;
    public ParticleSystemHelper GrindParticle;
    public ParticleSystemHelper HammerParticle;
    public ParticleSystemHelper QuenchParticle;
    #endregion

    #region Forge VFX
    [Header("Forge VFX")]
    public ParticleSystem[] FireParticleSystems;
    #endregion

    #region Action Button Sprites
    [Header("Action Button Sprites")]
    public Image ActionButtonImage;
    public Sprite ForgeActionSprite;
    public Sprite GrindActionSprite;
    public Sprite HammerActionSprite;
    public Sprite QuenchActionSprite;
    #endregion

    /// <summary>
    /// Length in seconds of the stage crossfade, and also the time input is blocked between stages.
    /// </summary>
    private const float TIME_TO_ANIMATE_BACKGROUND = 1.2f; 
    /// <summary>
    /// Longer than TIME_TO_ANIMATE_QUENCHING_IN, so the quench sound and particles start before the
    /// foreground appears. Both happen only if the button is still held.
    /// </summary>
    private const float TIME_TO_DISPLAY_QUENCHING_FG = 0.4f;
    private const float TIME_TO_ANIMATE_QUENCHING_IN = 0.35f;

    /// <summary>
    /// The record being built for this run. Its WeaponData receives the final stats in
    /// PrepareWeapon, while UpdatePoints keeps reading base values from
    /// ApplicationManager.Instance.CurrentSelectedWeapon.
    /// </summary>
    private PlayerData.BladesmithContentData.CraftingWeaponData _currentCraftedWeapon;

    /// <summary>
    /// Each counter only grows during its own stage and is reset only in InitGame. UpdatePoints
    /// always recomputes from all four totals, so earlier stages keep contributing to later
    /// results.
    /// </summary>
    private int _forgeTapCount = 0;
    private int _hammerTapCount = 0;
    private float _grindSeconds = 0f;
    private float _quenchSeconds = 0f;
    /// <summary>
    /// Set on press and cleared on release. LateUpdate adds quench or grind time only while this is
    /// true.
    /// </summary>
    private bool _isActionButtonDown = false;
    /// <summary>
    /// While true, both button handlers return at once. The crossfade coroutine sets it, and so
    /// does a quench release once the minimum hold is met.
    /// </summary>
    private bool _isAnimatingBackground = false;
    private float _elapsedShadowTime = 0f;
    private int _negativeFeedbackIndex = 0;
    private Vector2 _shadowStartEffectDistance;
    /// <summary>
    /// Null means not rolled yet. Each getter rolls once and caches the result until Show(false)
    /// clears it. InitGame does not clear these.
    /// </summary>
    private bool? _failedDurabilityTest;
    private bool? _wasBladeDamagedDuringDurabilityTesting;
    private bool? _failedSharpnessTest;
    /// <summary>
    /// Durability captured as each stage begins. The forging value is taken on entering Forge, and
    /// the others on entering the Completed state just before their stage. AddToBladesmith uses
    /// them to blame the stage that lost the most durability.
    /// </summary>
    private float _forgingStartDurability = 0f;
    private float _hammeringStartDurability = 0f;
    private float _quenchingStartDurability = 0f;
    private float _grindingStartDurability = 0f;

    private const string FORGE_BELLOW_IN_SFX_GROUP_NAME = "ForgeBellowIn";
    private const string FORGE_BELLOW_OUT_SFX_GROUP_NAME = "ForgeBellowOut";
    private const string HAMMER_SFX_GROUP_NAME = "Hammer";
    private const string QUENCHING_IN_SFX_GROUP_NAME = "QuenchingIn";
    private const string QUENCHING_SIZZLE_SFX_GROUP_NAME = "QuenchingSizzle";
    private const string QUENCHING_PULL_OUT_SFX_GROUP_NAME = "QuenchingPullOut";
    private const string QUENCHING_BREAK_SFX_GROUP_NAME= "QuenchingBreak";
    private const string GRIND_OVERSHARPEN_SFX_GROUP_NAME = "GrindOversharpen";
    private const string CRAFTING_DURABILITY_BREAK_SFX_GROUP_NAME = "CraftingDurabilityBreak";

    /// <summary>
    /// The setter copies the weapon's base stats into the four live stat properties, so assigning a
    /// record resets them. The value must be non-null because it is dereferenced at once.
    /// </summary>
    public PlayerData.BladesmithContentData.CraftingWeaponData CurrentCraftedWeapon {
        get {
            return _currentCraftedWeapon;
        }
        set {
            _currentCraftedWeapon = value;
            WeaponAccuracy = _currentCraftedWeapon.WeaponData.BaseAccuracy;
            WeaponWeight = _currentCraftedWeapon.WeaponData.BaseFixedWeight;
            WeaponSharpness = _currentCraftedWeapon.WeaponData.BaseSharpness;
            WeaponDurability = _currentCraftedWeapon.WeaponData.BaseDurability;
        }
    }

    public float WeaponWeight {
        get; private set;
    }

    public float WeaponAccuracy {
        get; private set;
    }

    public float WeaponSharpness {
        get; private set;
    }

    public float WeaponDurability {
        get; private set;
    }

    /// <summary>
    /// Durability at or below zero counts as broken, except while
    /// OrderboardManager.Instance.IsInFTUE is true, where it never does.
    /// </summary>
    public bool IsBroken {
        get {
            return WeaponDurability <= 0f && !OrderboardManager.Instance.IsInFTUE;
        }
    }

    /// <summary>
    /// If no record is set, it loads one from PlayerDataManager first. It then compares live
    /// sharpness with that record's FinalMaxSharpness, so equal values are not too brittle.
    /// </summary>
    public bool IsTooBrittle {
        get {
            if (CurrentCraftedWeapon == null) {
                CurrentCraftedWeapon = PlayerDataManager.Instance.GetCraftingWeaponForCurrentBladesmithBuilding();
            }

            return WeaponSharpness > CurrentCraftedWeapon.WeaponData.FinalMaxSharpness;
        }
    }
    /// <summary>
    /// Rolls 0 to 99 once. Too-brittle fails outright; otherwise a roll above durability fails.
    /// With durability 60, rolls 61 to 99 fail, which is 39 of 100. Durability 99 or more can never
    /// fail by roll. The result is also written into WeaponData.IsBroken.
    /// </summary>
    public bool? FailedDurabilityTest {
        get {
            if (_failedDurabilityTest == null) {
                int roll = ApplicationManager.Instance.RandomNum.Next(0, 100); 

                _failedDurabilityTest = (IsTooBrittle || roll > WeaponDurability) && !OrderboardManager.Instance.IsInFTUE;
                CurrentCraftedWeapon.WeaponData.IsBroken = (bool)_failedDurabilityTest;

                FSGDebug.LogWarningFormat(
                    "FailedDurabilityTest ==> Durability: {0}. Roll: {1}.  IsTooBrittle? {2} Result: {3}", 
                    WeaponDurability, roll, IsTooBrittle, _failedDurabilityTest);
            }

            return _failedDurabilityTest;
        }
    }
    /// <summary>
    /// Uses its own roll, independent of the durability test roll, and ignores both brittleness and
    /// IsInFTUE. With durability 60, rolls 61 to 99 mark the blade as damaged.
    /// </summary>
    public bool? WasBladeDamagedDuringDurabilityTesting {
        get {
            if (_wasBladeDamagedDuringDurabilityTesting == null) {
                int roll = ApplicationManager.Instance.RandomNum.Next(0, 100);
                _wasBladeDamagedDuringDurabilityTesting = roll > WeaponDurability;

                FSGDebug.LogWarningFormat(
                "WasBladeDamagedDuringDurabilityTesting ==> Durability: {0}. Roll: {1}. Result: {2}", 
                WeaponDurability, roll, _wasBladeDamagedDuringDurabilityTesting);
            }

            return _wasBladeDamagedDuringDurabilityTesting;
        }
    }

    /// <summary>
    /// Fails when a fresh 0 to 99 roll exceeds OddPassingSharpness. Reading OddPassingSharpness can
    /// trigger and cache the damage roll first. With odds of 70, rolls 71 to 99 fail.
    /// </summary>
    public bool? FailedSharpnessTest {
        get {
            if (_failedSharpnessTest == null) {
                int roll = ApplicationManager.Instance.RandomNum.Next(0, 100);

                _failedSharpnessTest = roll > OddPassingSharpness && !OrderboardManager.Instance.IsInFTUE;

                FSGDebug.LogWarningFormat(
                    "FailedSharpnessTest ==> IsTooBrittle: {6}. WeaponSharpness: {0}. WeaponAccuracy: {1}. WasBladeDamagedDuringDurabilityTesting: {2}. MetalScaleOdds: {3}. Roll: {4}. ==>> Result: {5}",
                    WeaponSharpness, WeaponAccuracy, WasBladeDamagedDuringDurabilityTesting, MetalScaleOdds, roll, _failedSharpnessTest, IsTooBrittle);
            }

            return _failedSharpnessTest;
        }
    }

    /// <summary>
    /// Too-brittle gives 0, so only a roll of 0 passes. Otherwise it is (sharpness + accuracy) /
    /// MetalScaleOdds. For example, (40 + 20) / 1.5 = 40, and a damaged blade with
    /// WeaponDamageAffect 0.5 drops that to 20.
    /// </summary>
    public float OddPassingSharpness {
        get {            
            float oddPassingSharpness = IsTooBrittle ? 0f : (WeaponSharpness + WeaponAccuracy) / MetalScaleOdds;
            if (WasBladeDamagedDuringDurabilityTesting == true) {
                oddPassingSharpness *= SettingsManager.Instance.CraftingMiniGameDataInstance.MiniGameDataValues["WeaponDamageAffect"];
            }
            return oddPassingSharpness;
        }
    }
       
    #region Setup Routines  
    void Start() {
        // Cached once so each release can restore the shadow after grinding shrank it.
        _shadowStartEffectDistance = WeaponGrindShadow.effectDistance;
    }

    /// <summary>
    /// Paired with the RemoveListener in OnDisable, so repeated enable cycles never stack duplicate
    /// click handlers.
    /// </summary>
    private void OnEnable() {
        ContinueButton.onClick.AddListener(OnContinueButtonClicked);
    }
    #endregion  

    #region Update Routines            
    /// <summary>
    /// Only the two hold stages accumulate time here. Forge and hammer are scored per tap in the
    /// button handlers.
    /// </summary>
    void LateUpdate() {
        if (_isActionButtonDown) {
            if (CurrentCraftingGameState == CraftingGameState.Quench) {
                _quenchSeconds += Time.deltaTime;
                UpdatePoints();
                CraftingResultsInstance.RefreshResultViews(true);
            } else if (CurrentCraftingGameState == CraftingGameState.Grind) {
                _elapsedShadowTime += Time.deltaTime;
                _grindSeconds += Time.deltaTime;
                UpdatePoints();
                CraftingResultsInstance.RefreshResultViews(true);
                // Lerps from the current offset rather than the start offset, with a growing
                // factor. The shadow therefore closes faster than linearly and sits at zero once
                // the factor reaches 1.
                WeaponGrindShadow.effectDistance = Vector2.Lerp(WeaponGrindShadow.effectDistance, Vector2.zero, _elapsedShadowTime / _shadowAnimTime);
            }

            // Re-evaluated every held frame so the continue button appears as soon as the hold
            // passes the stage minimum.
            ShowActionButtons(true);
        } 
    }

    private void OnDisable() {
        ContinueButton.onClick.RemoveListener(OnContinueButtonClicked);
    }
    #endregion  
     
    #region External Events

    public override void Show(bool state) {
        base.Show(state);
        if (state) {
            InitGame();
        } else {
            // Clearing the caches here lets the next crafting run roll all three tests again.
            _failedSharpnessTest = null;
            _failedDurabilityTest = null;
            _wasBladeDamagedDuringDurabilityTesting = null;
            CraftingResultsInstance.UpdateInstructions(CraftingGameState.Idle);
        }
    }

    /// <summary>
    /// Called when the action button is clicked
    /// </summary>
    public void OnActionButtonDown() {
        // Input is ignored during crossfades and in any state other than the four playable stages,
        // such as Completed states or TestingHut.
        if (_isAnimatingBackground || (CurrentCraftingGameState != CraftingGameState.Forge &&
                                       CurrentCraftingGameState != CraftingGameState.Grind &&
                                       CurrentCraftingGameState != CraftingGameState.Hammer &&
                                       CurrentCraftingGameState != CraftingGameState.Quench)) {
            return;
        }

        _isActionButtonDown = true;

        // The first press in a stage hides the instructions for the rest of that stage.
        InstructionText.text = string.Empty;
        HandImage.SetActive(false);
        InstructionBg.gameObject.SetActive(false);

        switch (CurrentCraftingGameState) {
            case CraftingGameState.Forge:
                // Taps are only counted here. Stats are recomputed on release through
                // UpdatePoints.
                _forgeTapCount++;
                // Turning the object off and on again restarts that fire effect even if it was
                // still playing.
                FireParticleSystems[_forgeTapCount % FireParticleSystems.Length].gameObject.SetActive(false);
                FireParticleSystems[_forgeTapCount % FireParticleSystems.Length].gameObject.SetActive(true);
                AudioManager.Instance.PlaySFXGroup(FORGE_BELLOW_IN_SFX_GROUP_NAME);
                break;
            case CraftingGameState.Hammer:
                _hammerTapCount++;
                HammeringAnimators[_hammerTapCount % HammeringAnimators.Length].SetTrigger(_playHash);
                // Same off-then-on restart for the hammer hit particles on every tap.
                HammerParticle.gameObject.SetActive(false);
                HammerParticle.gameObject.SetActive(true);
                AudioManager.Instance.PlaySFXGroup(HAMMER_SFX_GROUP_NAME);
                if (_hammerShakeRoutine == null) {
                    _hammerShakeRoutine = Timing.RunCoroutine(HammerCameraShake());
                }
                break;
            case CraftingGameState.Quench:
                QuenchWeaponAnimator.SetBool(QUENCHING_ANIMATION_PARAM_HASH, true);
                // Both delayed callbacks re-check that the button is active and still held,
                // because the player may have released or the stage may have ended before they
                // fire.
                Timing.CallDelayed(TIME_TO_DISPLAY_QUENCHING_FG, () => {
                    if (ActionButtonImage.gameObject.activeInHierarchy && _isActionButtonDown) {
                        QuenchForgroundCanvasGroup.alpha = 1f;
                    }
                });
                Timing.CallDelayed(TIME_TO_ANIMATE_QUENCHING_IN, () => {
                    if (ActionButtonImage.gameObject.activeInHierarchy && _isActionButtonDown) {
                        AudioManager.Instance.PlaySFXGroup(QUENCHING_IN_SFX_GROUP_NAME);
                        AudioManager.Instance.PlaySFXGroup(QUENCHING_SIZZLE_SFX_GROUP_NAME);
                        QuenchParticle.gameObject.SetActive(true);
                    }
                });
                break;
            case CraftingGameState.Grind:
                // Swaps the idle wheel loop for the grinding loop. Release swaps them back.
                AudioManager.Instance.StopSFX(SoundNames.GrindingWheelLoop);
                AudioManager.Instance.PlaySFX(SoundNames.GrindLoop);
                GrindParticle.PlayParticles();
                break;
        }      
    }
     
    /// <summary>
    /// Called when the action button is up
    /// </summary>
    public void OnActionButtonUp() {
        if (_isAnimatingBackground || (CurrentCraftingGameState != CraftingGameState.Forge &&
                                       CurrentCraftingGameState != CraftingGameState.Grind &&
                                       CurrentCraftingGameState != CraftingGameState.Hammer && 
                                       CurrentCraftingGameState != CraftingGameState.Quench)) {
            return;
        }

        // Runs before the switch. If it finds the weapon broken it calls PrepareWeapon, which sets
        // the state to TestingHut, so the switch below then matches no case.
        UpdatePoints();
        _isActionButtonDown = false;
        ShowActionButtons(true);
        // Resets the grind shadow on every release, whatever the stage.
        _elapsedShadowTime = 0;  
        WeaponGrindShadow.effectDistance = _shadowStartEffectDistance;

        switch (CurrentCraftingGameState) {
            case CraftingGameState.Forge:
                CraftingResultsInstance.RefreshResultViews(false);
                AudioManager.Instance.PlaySFXGroup(FORGE_BELLOW_OUT_SFX_GROUP_NAME);
                break;
            case CraftingGameState.Hammer:
                CraftingResultsInstance.RefreshResultViews(false);
                break;
            case CraftingGameState.Quench:
                // Blocks further presses after pulling the blade out once the minimum hold is
                // reached, since quenching is a single hold; a shorter hold leaves the button for
                // another. ShowQuenchState or the background fade clears it.
                _isAnimatingBackground = HasExceededMinimumActionsForState(CraftingGameState.Quench);
                CraftingResultsInstance.RefreshResultViews(false);
                // Hiding the button also cancels the delayed quench callbacks above, because they
                // check whether it is active and held.
                ActionButtonImage.gameObject.SetActive(!_isAnimatingBackground);
                AudioManager.Instance.PlaySFXGroup(QUENCHING_PULL_OUT_SFX_GROUP_NAME);
                AudioManager.Instance.StopSFXGroup(QUENCHING_SIZZLE_SFX_GROUP_NAME);
                QuenchWeaponAnimator.SetBool(QUENCHING_ANIMATION_PARAM_HASH, false);
                QuenchForgroundCanvasGroup.alpha = 0f;
                HandImage.SetActive(false);
                InstructionBg.gameObject.SetActive(false);
                ShowActionButtons(true);
                break;
            case CraftingGameState.Grind:
                CraftingResultsInstance.RefreshResultViews(false);
                AudioManager.Instance.StopSFX(SoundNames.GrindLoop);
                AudioManager.Instance.PlaySFX(SoundNames.GrindEnd);
                AudioManager.Instance.PlaySFX(SoundNames.GrindingWheelLoop);
                GrindParticle.StopParticles();
                break;
        }
    }

    /// <summary>
    /// Compares the counters against the selected weapon's minimums. Forge and hammer count taps,
    /// and quench and grind count seconds. Every other state returns false, which keeps the
    /// continue button hidden there.
    /// </summary>
    public bool HasExceededMinimumActionsForState(CraftingGameState currentCraftingGameState) {
        Weapon weapon = ApplicationManager.Instance.CurrentSelectedWeapon;
        switch (currentCraftingGameState) {
            case CraftingGameState.Forge:
                return _forgeTapCount >= weapon.ForgeMinTaps;
            case CraftingGameState.Hammer:
                return _hammerTapCount >= weapon.HammeringMinTaps;
            case CraftingGameState.Quench:
                return _quenchSeconds >= weapon.QuenchMinSeconds;
            case CraftingGameState.Grind:
                return _grindSeconds >= weapon.GrindMinSeconds;
            default:
                return false;
        }
    }

    #endregion    

    #region Core 

    /// <summary>
    /// Builds a fresh record from the selected weapon, resets every counter and durability
    /// snapshot, shows only the forge background, and starts the Forge stage.
    /// </summary>
    private void InitGame() {
        FSGDebug.LogFormat("Crafting new weapon: {0}...", ApplicationManager.Instance.CurrentSelectedWeapon);

        // Assigning through the property also seeds the four live stats from the new WeaponData.
        CurrentCraftedWeapon = new PlayerData.BladesmithContentData.CraftingWeaponData() {
            CurrentBuilding = GridManager.Instance.CurrentlySelectedBuilding,
            WeaponData = GameConstants.DeepClone<Weapon>(ApplicationManager.Instance.CurrentSelectedWeapon)
        };

        _grindSeconds = 0f;
        _forgeTapCount = 0;
        _quenchSeconds = 0f;
        _hammerTapCount = 0;
        _forgingStartDurability = 0f;
        _hammeringStartDurability = 0f;
        _quenchingStartDurability = 0f;
        _grindingStartDurability = 0f;

        ForgeCanvasGroup.alpha = 1f;
        GrindCanvasGroup.alpha = 0f;
        HammerCanvasGroup.alpha = 0f;
        QuenchCanvasGroup.alpha = 0f;

        // Must run before UpdateState, because the Forge case captures WeaponDurability as the
        // forging start value. With all counters at zero, the missed forge and quench goals
        // already lower that value.
        UpdatePoints();
        UpdateState(CraftingGameState.Forge);
        CraftingResultsInstance.RefreshResultViews(true);

        WeaponNameText.text = LocalizationManager.GetTermTranslation(ApplicationManager.Instance.CurrentSelectedWeapon.WeaponId);
        // One sprite load is shared by the main weapon image and the three stage images.
        WeaponImage.sprite = ResourceLoadingManager.Instance.LoadWeaponSprite(ApplicationManager.Instance.CurrentSelectedWeapon); 
        ForgeWeaponImage.sprite = WeaponImage.sprite;
        QuenchWeaponImage.sprite = WeaponImage.sprite;
        HammerWeaponImage.sprite = WeaponImage.sprite;

        QuenchForgroundCanvasGroup.alpha = 0f;
        AudioManager.Instance.PlayMusic("CraftingMiniGamePlaylist");
    }
    
    /// <summary>
    /// Turns off all four stage particle objects, then sets up the new state. Playable stages show
    /// the action button and display their instructions, after a dialog if
    /// HasSeenFTUEForCraftingGame is false. Completed stages snapshot durability, hide the buttons
    /// and start the crossfade that leads to the next stage.
    /// </summary>
    private void UpdateState(CraftingGameState craftingStage) {
        GrindParticle.gameObject.SetActive(false);
        HammerParticle.gameObject.SetActive(false);
        ForgeParticle.gameObject.SetActive(false);
        QuenchParticle.gameObject.SetActive(false);
         
        CurrentCraftingGameState = craftingStage;
        switch (CurrentCraftingGameState) {
            case CraftingGameState.Forge:
                // The main weapon image stays hidden until CompletedQuench turns it back on for
                // grinding.
                WeaponImage.gameObject.SetActive(false);
                _forgingStartDurability = WeaponDurability;
                ActionButtonImage.sprite = ForgeActionSprite;
                ActionButtonImage.gameObject.SetActive(true);

                if (PlayerDataManager.Instance.PlayerDataInstance.GameDatas.HasSeenFTUEForCraftingGame) {
                    ShowForgeState();
                }
                else {
                    // ShowForgeState is handed to the dialog as its callback, so the stage
                    // instructions follow the dialog.
                    UIManager.Instance.DialogUIInstance.PlayDialogOnCurrentScreen("CraftingGameForging", ShowForgeState);
                }

                AudioManager.Instance.PlaySFX(SoundNames.ForgeFireBackgroundLoop);
                break;
            case CraftingGameState.CompletedForge:
                // Durability at the end of forging becomes the hammering start value.
                _hammeringStartDurability = WeaponDurability;
                ActionButtonImage.gameObject.SetActive(false);
                ShowActionButtons(false);
                // The handle is not kept; the coroutine ends itself and advances the state when
                // the fade completes.
                Timing.RunCoroutine(UpdateBackgroundCoroutine());
                
                AudioManager.Instance.StopSFX(SoundNames.ForgeFireBackgroundLoop);
                if (!PlayerDataManager.Instance.PlayerDataInstance.GameDatas.HasSeenFTUEForCraftingGame) {
                    AnalyticsManager.Instance.SendCustomEvent("TutorialCraftingCompletedForge", null);
                }
                break;
            case CraftingGameState.Hammer:
                ActionButtonImage.gameObject.SetActive(true);
                ActionButtonImage.sprite = HammerActionSprite; 

                if (PlayerDataManager.Instance.PlayerDataInstance.GameDatas.HasSeenFTUEForCraftingGame) {
                    ShowHammerState();
                }
                else {
                    UIManager.Instance.DialogUIInstance.PlayDialogOnCurrentScreen("CraftingGameHammering", ShowHammerState);
                }
                break;
            case CraftingGameState.CompletedHammer:
                _quenchingStartDurability = WeaponDurability;
                ActionButtonImage.gameObject.SetActive(false);
                ShowActionButtons(false);
                Timing.RunCoroutine(UpdateBackgroundCoroutine());

                if (!PlayerDataManager.Instance.PlayerDataInstance.GameDatas.HasSeenFTUEForCraftingGame) {
                    AnalyticsManager.Instance.SendCustomEvent("TutorialCraftingCompletedHammer", null);
                }
                break;
            case CraftingGameState.Quench:
                ActionButtonImage.gameObject.SetActive(true);
                ActionButtonImage.sprite = QuenchActionSprite;

                if (PlayerDataManager.Instance.PlayerDataInstance.GameDatas.HasSeenFTUEForCraftingGame) {
                    ShowQuenchState();
                }
                else {
                    UIManager.Instance.DialogUIInstance.PlayDialogOnCurrentScreen("CraftingGameQuenching", ShowQuenchState);
                }
                break;
            case CraftingGameState.CompletedQuench:
                WeaponImage.gameObject.SetActive(true);
                // Forces the quench animation off in case the hold ended without a matching
                // release.
                QuenchWeaponAnimator.SetBool(QUENCHING_ANIMATION_PARAM_HASH, false);
                ActionButtonImage.gameObject.SetActive(false);
                _grindingStartDurability = WeaponDurability;
                ShowActionButtons(false);
                Timing.RunCoroutine(UpdateBackgroundCoroutine());
                AudioManager.Instance.PlaySFX(SoundNames.GrindingWheelLoop);

                if (!PlayerDataManager.Instance.PlayerDataInstance.GameDatas.HasSeenFTUEForCraftingGame) {
                    AnalyticsManager.Instance.SendCustomEvent("TutorialCraftingCompletedQuench", null);
                }

                break;
            case CraftingGameState.Grind:
                ActionButtonImage.sprite = GrindActionSprite;
                ActionButtonImage.gameObject.SetActive(true);

                if (PlayerDataManager.Instance.PlayerDataInstance.GameDatas.HasSeenFTUEForCraftingGame) {
                    ShowGrindState();
                }
                else {
                    UIManager.Instance.DialogUIInstance.PlayDialogOnCurrentScreen("CraftingGameGrinding", ShowGrindState);
                }
                break;
        }

        // Runs for every state, including Completed ones.
        CraftingResultsInstance.UpdateInstructions(CurrentCraftingGameState);
    }

    private void ShowForgeState() {
        // Passing false hides the continue button until the new stage's minimum is reached.
        ShowActionButtons(false);
        ForgeParticle.PlayParticles();
        HandImage.SetActive(true);
        // Only the forge particles are turned on when their stage appears. Hammer and quench
        // particles wait for input.
        ForgeParticle.gameObject.SetActive(true);
        UIManager.Instance.DialogUIInstance.Show(false);
        InstructionText.text = LocalizationManager.GetTermTranslation("ForgingInstructionKey");
        InstructionBg.gameObject.SetActive(true);
    }

    private void ShowHammerState() {        
        ShowActionButtons(false);
        HandImage.SetActive(true);
        UIManager.Instance.DialogUIInstance.Show(false);
        InstructionText.text = LocalizationManager.GetTermTranslation("HammerInstructionKey");
        InstructionBg.gameObject.SetActive(true);
    }

    private void ShowQuenchState() {
        ShowActionButtons(false);
        _isAnimatingBackground = false;

        HandImage.SetActive(true);
        UIManager.Instance.DialogUIInstance.Show(false);
        InstructionText.text = LocalizationManager.GetTermTranslation("QuenchInstructionKey");
        InstructionBg.gameObject.SetActive(true);
    }

    private void ShowGrindState() {            
        ShowActionButtons(false);
        HandImage.SetActive(true);
        GrindParticle.gameObject.SetActive(true);
        // The grind particle object is left active but not emitting, so particles only play while
        // the button is held.
        GrindParticle.StopParticles();
        UIManager.Instance.DialogUIInstance.Show(false);
        InstructionText.text = LocalizationManager.GetTermTranslation("GrindingInstructionKey");
        InstructionBg.gameObject.SetActive(true);
    }

    /// <summary>
    /// Blocks input and fades in a straight line over TIME_TO_ANIMATE_BACKGROUND. At 0.6 s the
    /// incoming group is at 0.5 and the outgoing group at 0.5. It then calls
    /// OnContinueButtonClicked to enter the next playable stage, and clears the block only after
    /// that call returns.
    /// </summary>
    private IEnumerator<float> UpdateBackgroundCoroutine() {
        _isAnimatingBackground = true;

        float elapsedTimeAnimatingBackground = 0f;
        while (elapsedTimeAnimatingBackground < TIME_TO_ANIMATE_BACKGROUND) {
            elapsedTimeAnimatingBackground += Time.deltaTime;
            float currentAlpha = elapsedTimeAnimatingBackground / TIME_TO_ANIMATE_BACKGROUND;
            float fadeOutAlpha = 1f - currentAlpha;

            switch (CurrentCraftingGameState) {
                case CraftingGameState.CompletedForge:
                    HammerCanvasGroup.alpha = currentAlpha;
                    ForgeCanvasGroup.alpha = fadeOutAlpha;
                    break;
                case CraftingGameState.CompletedHammer:
                    QuenchCanvasGroup.alpha = currentAlpha;
                    HammerCanvasGroup.alpha = fadeOutAlpha;
                    break;
                case CraftingGameState.CompletedQuench:
                    GrindCanvasGroup.alpha = currentAlpha;
                    QuenchCanvasGroup.alpha = fadeOutAlpha;
                    break;
                default:
                    // Only the three Completed states start this coroutine, so any other state
                    // here is logged and left unfaded.
                    Debug.LogWarningFormat("Shouldnt be here in state: {0}", CurrentCraftingGameState);
                    break;
            }

            yield return Timing.WaitForOneFrame;
        }

        OnContinueButtonClicked();
        _isAnimatingBackground = false;
    }

    /// <summary>
    /// Threshold for hammer points, read from tuning by the selected weapon's dominant ingot.
    /// Hammer points beyond it cost durability in UpdatePoints. Unknown ingot types log an error
    /// and use the bronze value.
    /// </summary>
    private float HammerDurability {
        get {
            Weapon weaponInProgress = ApplicationManager.Instance.CurrentSelectedWeapon;
            switch (weaponInProgress.DominantIngotType) {
                case IngotType.BronzeIngot:
                    return SettingsManager.Instance.CraftingMiniGameDataInstance.MiniGameDataValues["BronzeHammerDurability"];
                case IngotType.IronIngot:
                    return SettingsManager.Instance.CraftingMiniGameDataInstance.MiniGameDataValues["IronHammerDurability"];
                case IngotType.CopperIngot:
                    return SettingsManager.Instance.CraftingMiniGameDataInstance.MiniGameDataValues["CopperHammerDurability"];
                case IngotType.SteelIngot:
                    return SettingsManager.Instance.CraftingMiniGameDataInstance.MiniGameDataValues["SteelHammerDurability"];
                default:
                    Debug.LogErrorFormat("No support for {0}. Using Bronze for now.", weaponInProgress.DominantIngotType);
                    return SettingsManager.Instance.CraftingMiniGameDataInstance.MiniGameDataValues["BronzeHammerDurability"];
            }
        }
    }
     
    /// <summary>
    /// Target quench points for the dominant ingot. Any distance from it, above or below, costs
    /// durability.
    /// </summary>
    private float QuenchRating {
        get {
            Weapon weaponInProgress = ApplicationManager.Instance.CurrentSelectedWeapon;
            switch (weaponInProgress.DominantIngotType) {
                case IngotType.BronzeIngot:
                    return SettingsManager.Instance.CraftingMiniGameDataInstance.MiniGameDataValues["BronzeQuenchRating"];
                case IngotType.IronIngot:
                    return SettingsManager.Instance.CraftingMiniGameDataInstance.MiniGameDataValues["IronQuenchRating"];
                case IngotType.CopperIngot:
                    return SettingsManager.Instance.CraftingMiniGameDataInstance.MiniGameDataValues["CopperQuenchRating"];
                case IngotType.SteelIngot:
                    return SettingsManager.Instance.CraftingMiniGameDataInstance.MiniGameDataValues["SteelQuenchRating"];
                default:
                    Debug.LogErrorFormat("No support for {0}. Using Bronze for now.", weaponInProgress.DominantIngotType);
                    return SettingsManager.Instance.CraftingMiniGameDataInstance.MiniGameDataValues["BronzeQuenchRating"];
            }
        }
    }

    /// <summary>
    /// Target forge points for the dominant ingot, penalised the same way as the quench target.
    /// </summary>
    private float ForgeRating {
        get {
            Weapon weaponInProgress = ApplicationManager.Instance.CurrentSelectedWeapon;
            switch (weaponInProgress.DominantIngotType) {
                case IngotType.BronzeIngot:
                    return SettingsManager.Instance.CraftingMiniGameDataInstance.MiniGameDataValues["BronzeForgeRating"];
                case IngotType.IronIngot:
                    return SettingsManager.Instance.CraftingMiniGameDataInstance.MiniGameDataValues["IronForgeRating"];
                case IngotType.CopperIngot:
                    return SettingsManager.Instance.CraftingMiniGameDataInstance.MiniGameDataValues["CopperForgeRating"];
                case IngotType.SteelIngot:
                    return SettingsManager.Instance.CraftingMiniGameDataInstance.MiniGameDataValues["SteelForgeRating"];
                default:
                    Debug.LogErrorFormat("No support for {0}. Using Bronze for now.", weaponInProgress.DominantIngotType);
                    return SettingsManager.Instance.CraftingMiniGameDataInstance.MiniGameDataValues["BronzeForgeRating"];
            }
        }
    }

    /// <summary>
    /// Reads the ingot from the record's WeaponData, not the selected weapon. There is no copper
    /// case here, so copper takes the default branch, logs an error and uses the bronze value.
    /// </summary>
    private float MetalScaleOdds {
        get {
            Weapon weaponInProgress = CurrentCraftedWeapon.WeaponData;
            switch (weaponInProgress.DominantIngotType) {
                case IngotType.BronzeIngot:
                    return SettingsManager.Instance.CraftingMiniGameDataInstance.MiniGameDataValues["BronzeScaleOdds"];
                case IngotType.IronIngot:
                    return SettingsManager.Instance.CraftingMiniGameDataInstance.MiniGameDataValues["IronScaleOdds"];
                case IngotType.SteelIngot:
                    return SettingsManager.Instance.CraftingMiniGameDataInstance.MiniGameDataValues["SteelScaleOdds"];
                default:
                    Debug.LogErrorFormat("No support for {0}. Using Bronze for now.", weaponInProgress.DominantIngotType);
                    return SettingsManager.Instance.CraftingMiniGameDataInstance.MiniGameDataValues["BronzeScaleOdds"];
            }
        }
    }

    /// <summary>
    /// Recomputes every stat from the current totals, so repeated calls with unchanged counters
    /// give the same result. For example, 10 forge taps × 2 = 20 against a rating of 25 with
    /// multiplier 1 costs 5. 8 hammer taps × 3 = 24 against a durability of 20 with multiplier 2
    /// costs 8. A 3 s quench × 5 = 15 hits a rating of 15 and costs 0. A 2 s grind × 4 = 8 costs 8.
    /// </summary>
    private void UpdatePoints() {
        Weapon weaponInProgress = ApplicationManager.Instance.CurrentSelectedWeapon;
        Dictionary<string, float> miniGameData = SettingsManager.Instance.CraftingMiniGameDataInstance.MiniGameDataValues;
        float forgePoints = _forgeTapCount * miniGameData["ForgeActionBasePoints"];
        float hammerPoints = _hammerTapCount * miniGameData["HammerActionBasePoints"];
        float quenchPoints = _quenchSeconds * miniGameData["QuenchActionBasePoints"];
        float grindPoints = _grindSeconds * miniGameData["GrindActionBasePoints"];
        // Zero unless the weapon used extra weight. The modifier then scales base durability and
        // base weight by the same fraction.
        float extraWeight = weaponInProgress.HasUsedExtraWeight ? miniGameData["ExtraWeightModifier"] : 0f;
        float exceededHammerPoints = 0f;
        
        if (hammerPoints > HammerDurability) {
            exceededHammerPoints = -(hammerPoints - HammerDurability) * miniGameData["HammerMaximumMultiplier"];
        }

        // Grinding removes durability one for one with the sharpness it adds.
        float grindSameAsSharpnessPoints = -grindPoints;
        float missedQuenchPoints = -Mathf.Abs(QuenchRating - quenchPoints) * miniGameData["QuenchGoalMissedMultiplier"];
        float missedForgingPoints = -Mathf.Abs(ForgeRating - forgePoints) * miniGameData["ForgeGoalMissedMultiplier"]; 
        float allPoints = exceededHammerPoints + grindSameAsSharpnessPoints + missedQuenchPoints + missedForgingPoints;
        float durabilityPoints = weaponInProgress.BaseDurability + weaponInProgress.BaseDurability * extraWeight;
        // Continuing the example: the penalties sum to -21, base durability is 50 with no extra
        // weight, and quality 2 × modifier 5 adds 10, giving a final durability of 39.
        float finalDurability = allPoints + durabilityPoints + weaponInProgress.Quality * miniGameData["QualityDurabilityModifier"];
        
        // Hammering and grinding both add sharpness with no cap here. In the example a base of 10
        // becomes 10 + 24 + 8 = 42. IsTooBrittle later compares this against FinalMaxSharpness.
        WeaponSharpness = Mathf.Max(0f, weaponInProgress.BaseSharpness + hammerPoints + grindPoints);
        WeaponDurability = Mathf.Max(0f, finalDurability);
        WeaponWeight = Mathf.Max(0f, weaponInProgress.BaseFixedWeight + weaponInProgress.BaseFixedWeight * extraWeight - grindPoints * miniGameData["GrindAffectOnWeight"]);
        // Accuracy uses the sharpness and weight just computed, so these lines must keep this
        // order.
        WeaponAccuracy = Mathf.Max(0f, weaponInProgress.BaseAccuracy + WeaponSharpness - WeaponWeight); 

        // Checked on every recompute, including each held frame in LateUpdate, so durability
        // hitting zero ends the run immediately in whatever stage it happens.
        if (IsBroken) {
            FSGDebug.LogFormat("WeaponBroken! Prepare weapon right away!");
            PrepareWeapon(isWeaponBroken: true);
        }
    }

    private void ShowActionButtons(bool continueButton) {
        // false always hides the button. true shows it only when the current stage's minimum is
        // met.
        ContinueButton.gameObject.SetActive(continueButton && HasExceededMinimumActionsForState(CurrentCraftingGameState));
    }

    /// <summary>
    /// Called both by the continue button and at the end of each crossfade. A click in Forge goes
    /// to CompletedForge, whose fade calls this again to reach Hammer. In Grind it finishes the
    /// weapon instead.
    /// </summary>
    private void OnContinueButtonClicked() {
        if (CurrentCraftingGameState == CraftingGameState.Grind) {
            PrepareWeapon(isWeaponBroken: false);

            if (!PlayerDataManager.Instance.PlayerDataInstance.GameDatas.HasSeenFTUEForCraftingGame) {
                // The flag is set only after a full run completes, so a broken weapon leaves the
                // dialogs showing on the next attempt.
                PlayerDataManager.Instance.PlayerDataInstance.GameDatas.HasSeenFTUEForCraftingGame = true;
                AnalyticsManager.Instance.SendCustomEvent("TutorialFTUEForCraftingGame", null);
            }
        } 
        else {
            CurrentCraftingGameState++;
            UpdateState(CurrentCraftingGameState);
        }
    }

    private void PrepareWeapon(bool isWeaponBroken) {
        AudioManager.Instance.StopSFX(SoundNames.GrindLoop);
        AudioManager.Instance.StopSFX(SoundNames.GrindingWheelLoop);
        AudioManager.Instance.StopSFX(SoundNames.ForgeFireBackgroundLoop);
        AudioManager.Instance.StopSFXGroup(QUENCHING_SIZZLE_SFX_GROUP_NAME);

        // The field receives DateTime ticks, and DateTime.MinValue.Ticks is 0 for a broken weapon.
        // AddToBladesmith sets it again for an intact one.
        CurrentCraftedWeapon.CraftingStartTimeMs = isWeaponBroken ? DateTime.MinValue.Ticks : DateTime.UtcNow.Ticks;
        Dictionary<string, float> miniGameData = SettingsManager.Instance.CraftingMiniGameDataInstance.MiniGameDataValues;
        // For example, 60 s × quality 2 × CoinsPerSeconds 0.5 × QualityModifierCost 1 = 60 coins.
        float coinCost = CurrentCraftedWeapon.WeaponData.FinalCraftTimeSeconds * CurrentCraftedWeapon.WeaponData.Quality * miniGameData["CoinsPerSeconds"] * miniGameData["QualityModifierCost"];

        // Too-brittle or broken weapons take BrokenWeaponMultiplier. This check can be true even
        // when isWeaponBroken is false.
        coinCost *= IsTooBrittle || IsBroken ? miniGameData["BrokenWeaponMultiplier"] : 1f;

        // Bronze is the starting value, so copper and any other ingot also use the bronze
        // influence.
        float weaponSaleInfluence = miniGameData["WeaponSaleInfluenceBronze"]; 
        if (CurrentCraftedWeapon.WeaponData.DominantIngotType == IngotType.IronIngot) {
            weaponSaleInfluence = miniGameData["WeaponSaleInfluenceIron"];
        }
        else if (CurrentCraftedWeapon.WeaponData.DominantIngotType == IngotType.SteelIngot)
        {
            weaponSaleInfluence = miniGameData["WeaponSaleInfluenceSteel"];
        }
        // Adds the four final stats weighted by the ingot influence. The total is rounded up, so
        // 60 + 120 × 0.25 = 90 and 90.1 becomes 91.
        float coins = coinCost + (WeaponDurability + WeaponSharpness + WeaponAccuracy + WeaponWeight) * weaponSaleInfluence;

        CurrentCraftedWeapon.WeaponData.ResaleValueCoins = Mathf.CeilToInt(coins);
        // The live results replace the record's base stats, which is what the stored weapon keeps.
        CurrentCraftedWeapon.WeaponData.BaseAccuracy = WeaponAccuracy;
        CurrentCraftedWeapon.WeaponData.BaseDurability = WeaponDurability;
        CurrentCraftedWeapon.WeaponData.BaseFixedWeight = WeaponWeight;
        CurrentCraftedWeapon.WeaponData.BaseSharpness = WeaponSharpness;  

        AddToBladesmith(isWeaponBroken);
    }

    /// <summary>
    /// Creates the content container if needed, appends the record, clears the selection, tags a
    /// broken weapon with the stage that cost it the most durability, and switches to the
    /// Bladesmith screen.
    /// </summary>
    private void AddToBladesmith(bool isWeaponBroken) {
        if (PlayerDataManager.Instance.PlayerDataInstance.BladesmithContentPlayerData == null) {
            PlayerDataManager.Instance.PlayerDataInstance.BladesmithContentPlayerData = new PlayerData.BladesmithContentData();
        }

        if (!isWeaponBroken) {
            CurrentCraftedWeapon.CraftingStartTimeMs = DateTime.UtcNow.Ticks;
        }
        PlayerDataManager.Instance.PlayerDataInstance.BladesmithContentPlayerData.WeaponsBeingCrafted.Add(CurrentCraftedWeapon);

        // UpdatePoints, the rating properties and HasExceededMinimumActionsForState read this
        // value, so none of them may run again until a new weapon is selected.
        ApplicationManager.Instance.CurrentSelectedWeapon = null;
        GridManager.Instance.RefreshWorldData();

        CurrentCraftedWeapon.WeaponData.IsBroken = isWeaponBroken;

        // Grind, quench, hammer, then forge (reverse order)
        if (isWeaponBroken) {
            // Each delta is the stage's end durability minus its start. Grinding's end is taken as
            // zero, and stages never reached keep their zero snapshots. Breaking while hammering
            // from 25, after forging from 30, gives 0, 0, -25 and -5, so hammering is blamed.
            float grindingDelta = -_grindingStartDurability;
            float quenchingDelta = _grindingStartDurability - _quenchingStartDurability;
            float hammeringDelta = _quenchingStartDurability - _hammeringStartDurability;
            float forgingDelta = _hammeringStartDurability - _forgingStartDurability;
            CurrentCraftedWeapon.BrokenWeaponMessageKey = "CraftingFailedGrindingKey";
            // The checks run grinding first, so on a tie the later stage is blamed. The key set
            // just above remains if no delta matches.
            float smallestChange = Mathf.Min(grindingDelta, quenchingDelta, hammeringDelta, forgingDelta);
            if (Mathf.Approximately(smallestChange, grindingDelta)) {
                CurrentCraftedWeapon.BrokenWeaponMessageKey = "CraftingFailedGrindingKey";
            } else if (Mathf.Approximately(smallestChange, quenchingDelta)) {
                CurrentCraftedWeapon.BrokenWeaponMessageKey = "CraftingFailedQuenchingKey";
            } else if (Mathf.Approximately(smallestChange, hammeringDelta)) {
                CurrentCraftedWeapon.BrokenWeaponMessageKey = "CraftingFailedHammeringKey";
            } else if (Mathf.Approximately(smallestChange, forgingDelta)) {
                CurrentCraftedWeapon.BrokenWeaponMessageKey = "CraftingFailedForgingKey";
            }

            Debug.LogFormat(
                "Broken Weapon results. Min: {0}. {1} - {2} - {3} - {4}.",
                smallestChange, grindingDelta, quenchingDelta, hammeringDelta, forgingDelta);

            // The break sound depends on the stage where the run ended. Forge and hammer share the
            // durability break sound.
            switch (CurrentCraftingGameState) {
                case CraftingGameState.Forge:
                case CraftingGameState.Hammer:
                    AudioManager.Instance.PlaySFXGroup(CRAFTING_DURABILITY_BREAK_SFX_GROUP_NAME);
                    break;
                case CraftingGameState.Quench:
                    AudioManager.Instance.PlaySFXGroup(QUENCHING_BREAK_SFX_GROUP_NAME);
                    break;
                case CraftingGameState.Grind:
                    AudioManager.Instance.PlaySFXGroup(GRIND_OVERSHARPEN_SFX_GROUP_NAME);
                    break;
            }
        } else {
            CurrentCraftedWeapon.BrokenWeaponMessageKey = string.Empty;
        }

        // Moving to TestingHut makes both button handlers ignore any further input on this screen.
        CurrentCraftingGameState = CraftingGameState.TestingHut;
        UIManager.Instance.ShowScreen(UIManager.Screen.Bladesmith);
        UIManager.Instance.BladesmithScreenUIInstance.InventoryUIInstance.Refresh(false, true, OreType.All, IngotType.All, IngotType.All, IngotType.All);
    }

    /// <summary>
    /// Triggers the anvil animation, then for 0.1 s moves the hammer background's scale toward one
    /// by a fraction that falls from about 1 to 0. It then restores the scale captured at the start
    /// and clears the handle so the next tap can shake again.
    /// </summary>
    private IEnumerator<float> HammerCameraShake() {
        float animTime = SHAKE_ANIM_TIME;
        Vector3 startScale = HammerCanvasGroup.transform.localScale;

        AnvilAnimator.SetTrigger(_playHash);
        while (animTime > 0) {
            animTime -= Time.deltaTime;

            HammerCanvasGroup.transform.localScale = Vector2.Lerp(HammerCanvasGroup.transform.localScale, Vector2.one, animTime / SHAKE_ANIM_TIME);

            yield return Timing.WaitForOneFrame;
        }

        HammerCanvasGroup.transform.localScale = startScale;
        _hammerShakeRoutine = null;
    }

    #endregion  

    #region SmartAnnotations         
    /// <summary>
    /// Each call shows the next image in turn and wraps around with the modulo. The index is never
    /// reset in this class.
    /// </summary>
    internal void ShowNextNegativeImage() {
        WeaponNegativeImagesAlphaOverTime[_negativeFeedbackIndex % WeaponNegativeImagesAlphaOverTime.Length].Show(false);
        _negativeFeedbackIndex++;
    }

    #endregion  
}
