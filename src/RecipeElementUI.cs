// RecipeElementUI.cs

using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using I2.Loc;

/// <summary>
/// Card for one weapon in the recipe book, shown in one of three states. Init hides the card when
/// the weapon's material differs from the selected filter. Otherwise it shows the unlocked panel if
/// the weapon is in DiscoveredWeapons, the ready-to-unlock panel if the player's rank reaches
/// CanUnlockAtRank, or else the locked panel naming the required rank. Unlocking takes two taps:
/// the first starts a confirm window that Update runs for six seconds. The second tap spends coins
/// or gems through PlayerDataManager, whose success callback records the weapon and whose failure
/// callback opens the not-enough-currency popup.
/// </summary>
public class RecipeElementUI : MonoBehaviour
{
	[Header("Common")]
	public RectTransform WeaponImageRectTransform;
    public Image WeaponImage;
	public Button WeaponInfoButton;

	[Header("Weapon Unlocked")]
    public GameObject WeaponUnlockedParent;
    public Button SelectWeaponButton;
    public TextMeshProUGUI WeaponNameText;
    public TextMeshProUGUI WeaponName2Text;
    public TextMeshProUGUI WeaponName3Text;
    public TextMeshProUGUI NextWeaponText;
    public TextMeshProUGUI CraftingTimeText;

	[Header("Crafted VS Discovered")]
	public Image XPFill;
	public GameObject XPParentGo;
	public TextMeshProUGUI XPText;
	public GameObject NotCraftedYetGo;

    [Header("Recipe Ingredient 1")]
    public GameObject Ingredient1ParentGo;
    public Image Ingredient1Image;
    public TextMeshProUGUI Ingredient1NameText;
    public TextMeshProUGUI Ingredient1QuantityText;

	[Header("Weapon Ready to be unlocked")]
    public Image CurrencyImage;
    public Button UnlockedWeaponButton;
    public TextMeshProUGUI WeaponUnlockCostText;
    public GameObject WeaponReadyToBeUnlockedParent;
    public TextMeshProUGUI SinceYouAlreadyCraftingText;

    [Header("Weapon Cannot be unlocked")]
    public GameObject WeaponCannotBeUnlockedParent;
	public TextMeshProUGUI MinimumPlayerRanking2;

	/// <summary>
	/// Init sets this when a weapon is passed, and later Init calls that pass none reuse it, so the
	/// first call must supply a weapon.
	/// </summary>
	private Weapon _currentWeapon;
	/// <summary>
	/// True between the first and second tap on the unlock button. While it is set, Update keeps
	/// the confirm prompt in place of the cost text.
	/// </summary>
	private bool _isShowingExtendedForUnlock;
	private float _elapsedTimeShowingExtended = 0f;

	private const float SECONDS_TO_SHOW_EXTENDED_CONFIRM = 6f;

	private void OnEnable()
	{
		SelectWeaponButton.onClick.AddListener(OnSelectWeaponButtonClicked);
		UnlockedWeaponButton.onClick.AddListener(OnUnlockWeaponButtonClicked);
		WeaponInfoButton.onClick.AddListener(OnWeaponInfoButtonClicked);
	}

	void Update()
	{
		if(_isShowingExtendedForUnlock)
		{
			// Accumulates time since the first tap; Init resets this counter to zero.
			_elapsedTimeShowingExtended += Time.deltaTime;

			if(_elapsedTimeShowingExtended >= SECONDS_TO_SHOW_EXTENDED_CONFIRM)
			{
				_isShowingExtendedForUnlock = false;
				UIManager.Instance.RecipeScreenUIInstance.RefreshData();
			}
			else
			{
				// The confirm text is rewritten every frame during the window, replacing the cost
				// text that Init set.
				WeaponUnlockCostText.text = LocalizationManager.GetTermTranslation("ConfirmKey");
			}
		}
	}

	private void OnDisable()
	{
		SelectWeaponButton.onClick.RemoveListener(OnSelectWeaponButtonClicked);
		UnlockedWeaponButton.onClick.RemoveListener(OnUnlockWeaponButtonClicked);
		WeaponInfoButton.onClick.RemoveListener(OnWeaponInfoButtonClicked);
	}

	public void Init(WeaponMaterial selectedMaterialType, Weapon weapon = null)
	{
		if(weapon != null)
		{
			_currentWeapon = weapon;
			// Weapon is a class, so this sets Quality on the caller's own instance. The card
			// starts from quality 1 and may raise it below.
			_currentWeapon.Quality = 1;
		}

        // Cards whose material does not match the selected filter hide themselves and skip all
        // other setup.
        if (_currentWeapon.WeaponMaterialType != selectedMaterialType)
        {
            gameObject.SetActive(false);
            return;
        }

		_elapsedTimeShowingExtended = 0f;

		// All optional parts start hidden, and exactly one of the three state panels is turned
		// back on below.
		XPParentGo.SetActive(false);
		NotCraftedYetGo.gameObject.SetActive(false);

		WeaponUnlockedParent.gameObject.SetActive(false);
		WeaponCannotBeUnlockedParent.gameObject.SetActive(false);
		WeaponReadyToBeUnlockedParent.gameObject.SetActive(false);

		WeaponImage.sprite = ResourceLoadingManager.Instance.LoadWeaponSprite(_currentWeapon);
		WeaponNameText.text = LocalizationManager.GetTermTranslation(_currentWeapon.WeaponId);
		WeaponName2Text.text = WeaponNameText.text;
		WeaponName3Text.text = WeaponNameText.text;

		if (PlayerDataManager.Instance.PlayerDataInstance.DiscoveredWeapons.ContainsKey(_currentWeapon.WeaponId))
		{
			var discoveredInfo = PlayerDataManager.Instance.PlayerDataInstance.DiscoveredWeapons[_currentWeapon.WeaponId];

			//compare stats to see if the player's crafted weapon was better than it'll be now
			float baseWeaponStats = _currentWeapon.BaseDurability + _currentWeapon.BaseAccuracy + _currentWeapon.BaseSharpness + _currentWeapon.BaseFixedWeight;
			float craftedWeaponStats = discoveredInfo.WeaponDurability + discoveredInfo.WeaponAccuracy + discoveredInfo.WeaponSharpness + discoveredInfo.WeaponWeight;

			// Example: if the base stats sum to 40 and the crafted record sums to 46, the sprite
			// switches to the crafted quality. Equal sums keep quality 1.
			if (craftedWeaponStats > baseWeaponStats)
			{
				_currentWeapon.Quality = discoveredInfo.WeaponQuality;
				WeaponImage.sprite = ResourceLoadingManager.Instance.LoadWeaponSprite(_currentWeapon);
			}

			XPParentGo.SetActive(discoveredInfo.CurrentXP > 0);
			NotCraftedYetGo.gameObject.SetActive(discoveredInfo.CurrentXP <= 0);
			if (discoveredInfo.CurrentXP > 0)
			{
				// The XP target is the weapon's base XP times the cost factor at the maximum quality (20),
				// rounded up, for example 10 × 2.5 = 25.
				int baseXP = Mathf.CeilToInt(SettingsManager.Instance.WeaponDataInstance.WeaponsData[_currentWeapon.WeaponId].WeaponXPBase * SettingsManager.Instance.QualityVsCostDataInstance.QualityToCostTable[GameConstants.MAX_MATERIAL_QUALITY]);
				// Multiplying by 1f keeps the division fractional, so 10 XP against a target of 25
				// fills 0.4 of the bar.
				XPFill.fillAmount = discoveredInfo.CurrentXP / (baseXP * 1f);
				XPText.text = $"{discoveredInfo.CurrentXP} / {baseXP}";
			}

			UpdateMaterialsRequired(_currentWeapon);
            // The shared weapon image is reparented into the visible panel without keeping its
            // world position, so it follows that panel's local layout.
            WeaponImageRectTransform.SetParent(WeaponUnlockedParent.transform, false);
			WeaponUnlockedParent.gameObject.SetActive(true);
			// Selecting is offered only when the recipe book was opened from the Bladesmith
			// screen, which the select handler returns to.
			SelectWeaponButton.gameObject.SetActive(UIManager.Instance.PreviousScreen == UIManager.Screen.Bladesmith);
			CraftingTimeText.text = $"{GameConstants.ShortTimeFormat(_currentWeapon.FinalCraftTimeSeconds)}";
			NextWeaponText.text = string.Format(LocalizationManager.GetTermTranslation("NextWeaponKey"), LocalizationManager.GetTermTranslation(_currentWeapon.NextWeaponId));
		}
		else if (PlayerDataManager.Instance.PlayerDataInstance.CurrentPlayerRank >= (PlayerRank)_currentWeapon.CanUnlockAtRank) 
        { 
            // This branch handles undiscovered weapons whose CanUnlockAtRank, cast to PlayerRank,
            // the player already meets.
            WeaponImageRectTransform.SetParent(WeaponReadyToBeUnlockedParent.transform, false);
			WeaponReadyToBeUnlockedParent.gameObject.SetActive(true);

			// The payment currency depends on the previous weapon in the chain: coins once it has
			// been discovered with XP above zero, gems otherwise. The click and failure handlers
			// repeat this same test and must stay in step with it.
			if (PlayerDataManager.Instance.PlayerDataInstance.DiscoveredWeapons.ContainsKey(_currentWeapon.PreviousWeaponId) && PlayerDataManager.Instance.PlayerDataInstance.DiscoveredWeapons[_currentWeapon.PreviousWeaponId].CurrentXP > 0)
			{
				CurrencyImage.sprite = ResourceLoadingManager.Instance.GetCurrencySprite(Currency.Coin);
				if (_currentWeapon.RecipeCostCoins > 0)
				{
					WeaponUnlockCostText.text = $"{LocalizationManager.GetTermTranslation("UnlockKey")} {_currentWeapon.RecipeCostCoins.ToString()}";
				}
				else 
				{
					WeaponUnlockCostText.text = LocalizationManager.GetTermTranslation("SpeedupFreeKey");
				}

				SinceYouAlreadyCraftingText.text = string.Format(LocalizationManager.GetTermTranslation("SinceYouAlreadyCraftedWeaponKey"), LocalizationManager.GetTermTranslation(_currentWeapon.PreviousWeaponId), " Coins");
			}
			else
			{
				CurrencyImage.sprite = ResourceLoadingManager.Instance.GetCurrencySprite(Currency.Gem);
				if (_currentWeapon.RecipeCostGems > 0)
				{
					WeaponUnlockCostText.text = $"{LocalizationManager.GetTermTranslation("UnlockKey")} {_currentWeapon.RecipeCostGems.ToString()}";
				}
				else 
				{
					WeaponUnlockCostText.text = LocalizationManager.GetTermTranslation("SpeedupFreeKey");
				}

				SinceYouAlreadyCraftingText.text = string.Format(LocalizationManager.GetTermTranslation("YouHaveNotCraftedWeaponKey"), LocalizationManager.GetTermTranslation(_currentWeapon.PreviousWeaponId), " Gems");
			}

			// The explanatory line is blanked for a weapon with no predecessor and for one whose
			// predecessor is BronzeAxe.
			if(string.IsNullOrEmpty(_currentWeapon.PreviousWeaponId) || string.Equals(_currentWeapon.PreviousWeaponId, "BronzeAxe"))
			{
				SinceYouAlreadyCraftingText.text = string.Empty;
			}

			// The unlock button stays disabled until the Bladesmith start-crafting tutorial flag
			// is set.
			UnlockedWeaponButton.interactable = PlayerDataManager.Instance.PlayerDataInstance.GameDatas.HasSeenBladesmithStartCraftingTutorial;
        }
        else 
        {   
            WeaponImageRectTransform.SetParent(WeaponCannotBeUnlockedParent.transform, false);
            WeaponCannotBeUnlockedParent.gameObject.SetActive(true);

            var requiredRank = LocalizationManager.GetTermTranslation(((PlayerRank)_currentWeapon.CanUnlockAtRank).Description());
            MinimumPlayerRanking2.text = string.Format(LocalizationManager.GetTermTranslation("WeaponUnlockedAtRankKey"), requiredRank);
		}

        // This reactivates the card in case an earlier call with a different material filter hid
        // it.
        gameObject.SetActive(true);
	}

	private void OnUnlockWeaponButtonClicked()
	{
		// A second tap inside the confirm window pays. A first tap only opens the window and plays
		// the sound.
		if(_isShowingExtendedForUnlock)
		{
			if (PlayerDataManager.Instance.PlayerDataInstance.DiscoveredWeapons.ContainsKey(_currentWeapon.PreviousWeaponId) && PlayerDataManager.Instance.PlayerDataInstance.DiscoveredWeapons[_currentWeapon.PreviousWeaponId].CurrentXP > 0)
			{
				PlayerDataManager.Instance.UseCurrency(Currency.Coin, _currentWeapon.RecipeCostCoins, OnSuccessUnlockWeapon, OnFailUnlockWeapon);
			}
			else 
			{
				PlayerDataManager.Instance.UseCurrency(Currency.Gem, _currentWeapon.RecipeCostGems, OnSuccessUnlockWeapon, OnFailUnlockWeapon);
			}

			// For BronzeDagger, the weapon-unlock tutorial is marked as seen and its analytics
			// event sent right after the payment request, whichever callback the payment runs.
			if(_currentWeapon.WeaponId == "BronzeDagger")
			{
				PlayerDataManager.Instance.PlayerDataInstance.GameDatas.HasSeenWeaponUnlockTutorial = true;
				FSGSingleton<AnalyticsManager>.Instance.SendCustomEvent("TutorialWeaponUnlock", null);
			}
		}
		else
		{
			_isShowingExtendedForUnlock = true;
			AudioManager.Instance.PlaySFX(SoundNames.OpenMenuButtonClick);
		}
	}

	private void OnWeaponInfoButtonClicked()
	{
		UIManager.Instance.RecipeScreenUIInstance.ShowWeaponInfoCard(true, _currentWeapon);
		AudioManager.Instance.PlaySFX(SoundNames.OpenMenuButtonClick);
	}

	private void OnSuccessUnlockWeapon()
	{
		// On payment success the weapon is added to DiscoveredWeapons with its base stats, so the
		// next Init shows it in the unlocked state.
		OrderboardManager.Instance.AddUnlockRecipeEvent(_currentWeapon.WeaponId);

		PlayerDataManager.Instance.PlayerDataInstance.DiscoveredWeapons.Add(_currentWeapon.WeaponId, new PlayerData.UnlockedAndCrafterWeapons
			{
				WeaponDurability = _currentWeapon.BaseDurability,
				WeaponAccuracy = _currentWeapon.BaseAccuracy,
				WeaponSharpness = _currentWeapon.BaseSharpness,
				WeaponWeight = _currentWeapon.BaseFixedWeight
			}
		);

		UIManager.Instance.RecipeScreenUIInstance.RefreshData();
		FSGSingleton<AnalyticsManager>.Instance.SendCustomEvent("UnlockedWeapon", new Dictionary<string, object> {
			{ "WeaponId", _currentWeapon.WeaponId }
		});

		// When either Bladesmith order task is complete, the player is sent to the order board.
		// The main music and ambience restart first if the player came from the Bladesmith screen.
		if(OrderboardManager.Instance.IsBladesmith1TaskComplete() || OrderboardManager.Instance.IsBladesmith2TaskComplete())
		{
			if(UIManager.Instance.PreviousScreen == UIManager.Screen.Bladesmith)
			{
				AudioManager.Instance.PlayMusic("MusicPlaylist");
				AudioManager.Instance.PlayAmbienceAudio();
			}

			UIManager.Instance.ShowScreen(UIManager.Screen.OrderboardScreen);
		}
	}

	private void OnFailUnlockWeapon()
	{
		// This is the same coin-or-gem test as in Init, so the popup offers the currency that was
		// charged.
		if (PlayerDataManager.Instance.PlayerDataInstance.DiscoveredWeapons.ContainsKey(_currentWeapon.PreviousWeaponId) && PlayerDataManager.Instance.PlayerDataInstance.DiscoveredWeapons[_currentWeapon.PreviousWeaponId].CurrentXP > 0)
		{
			UIManager.Instance.NotEnoughCurrencyPopupInstance.Show(true, Currency.Coin);
		}
		else 
		{
			UIManager.Instance.NotEnoughCurrencyPopupInstance.Show(true, Currency.Gem);
		}
	}

	private void UpdateMaterialsRequired(Weapon weapon)
    {
		// Only the dominant ingot is shown, with its quantity, translated name and sprite.
		Ingredient1ParentGo.gameObject.SetActive(true);
		Ingredient1QuantityText.text = $"x{weapon.IngotQuantity}";
		Ingredient1NameText.text = LocalizationManager.GetTermTranslation(weapon.DominantIngotType.Description());
		Ingredient1Image.sprite = ResourceLoadingManager.Instance.GetIngotSprite(weapon.DominantIngotType, false);
	}

	private void OnSelectWeaponButtonClicked()
	{
		// The chosen weapon is handed to ApplicationManager before returning to the previous
		// screen.
		ApplicationManager.Instance.CurrentSelectedWeapon = _currentWeapon;

		UIManager.Instance.ShowPreviousScreen();
		AudioManager.Instance.PlaySFX(SoundNames.RecipeBookWeaponSelect);
	}
}
