/*
 * Drives the recipe book screen, with one recipe element per configured weapon, three material
 * tabs, per-material unlock counters and a weapon info card. Awake picks the Bronze tab and hides
 * the card before OnEnable subscribes the listeners, so that setup fires no handler. Show(true)
 * and each tab selection call RefreshData. On its first call RefreshData creates the elements, and
 * on later calls it re-initialises them with the selected material. It then recounts the unlock
 * totals and, while the crafting tutorials are pending, points the tutorial overlay either at the
 * Bronze tab or at the first or second recipe element.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

///<summary>
/// Contains the logic to present the recipe screen UI
///</summary>
public class RecipeScreenUI : ScreenUI
{
	[Header("Common buttons")]
	public Button CloseButton;

	[Header("Content Section")]
	public RecipeElementUI RecipeElementUIPrefab;

	public ContentSizeFitter RecipesContentParent;

	[Header("Tabs Section")]
	public Toggle IronToggle;

	public Toggle SteelToggle;

	public Toggle BronzeToggle;

	public TextMeshProUGUI UnlockedIronWeaponsText;

	public TextMeshProUGUI UnlockedBronzeWeaponsText;

	public TextMeshProUGUI UnlockedSteelWeaponsText;

	[Header("Weapon Info Card")]
	public GameObject WeaponInfoCardGo;

	public Button CloseInfoCardButton;

	public Image WeaponImage;

	public TextMeshProUGUI WeaponName;

	public TextMeshProUGUI WeaponDescripion;

	public TextMeshProUGUI WeightText;

	public TextMeshProUGUI AccuracyText;

	public TextMeshProUGUI SharpnessText;

	public TextMeshProUGUI DurabilityText;

	/// <summary>
	/// The selected material tab, passed to every recipe element's Init. It starts as Bronze so
	/// that it matches the toggle Awake turns on.
	/// </summary>
	private WeaponMaterial _currentWeaponMaterialType = WeaponMaterial.Bronze;
	/// <summary>
	/// Stays null until the first RefreshData, which fills it with one instantiated element per
	/// weapon, in the order the settings dictionary enumerates its values. The tutorial code
	/// reaches into it by index.
	/// </summary>
	private List<RecipeElementUI> _recipeUIElements;

	private const string RECIPE_BOOK_TAB_PAGE_SOUND_GROUP_NAME = "RecipeBookTabPage";

	///<summary>
	///	Call when initialize monobehaiour
	///</summary>
	private void Awake()
	{
		// These values are set in Awake, which Unity runs before OnEnable adds the onValueChanged
		// listeners, so no tab handler refreshes or plays a sound here.
		IronToggle.isOn = false;
		SteelToggle.isOn = false;
		BronzeToggle.isOn = true;
		ShowWeaponInfoCard(false);
	}

	///<summary>
	/// Subscribe all events to buttons and others
	///</summary>
	private void OnEnable()
	{
		CloseButton.onClick.AddListener(OnCloseButtonClicked);
		IronToggle.onValueChanged.AddListener(OnIronSelected);
		SteelToggle.onValueChanged.AddListener(OnSteelSelected);
		BronzeToggle.onValueChanged.AddListener(OnBronzeSelected);
		CloseInfoCardButton.onClick.AddListener(OnCloseInfoCardButtonClicked);
	}

	///<summary>
	/// Unsubscribe all events from buttons and others
	///</summary>
	private void OnDisable()
	{
		CloseButton.onClick.RemoveListener(OnCloseButtonClicked);
		IronToggle.onValueChanged.RemoveListener(OnIronSelected);
		SteelToggle.onValueChanged.RemoveListener(OnSteelSelected);
		BronzeToggle.onValueChanged.RemoveListener(OnBronzeSelected);
		CloseInfoCardButton.onClick.RemoveListener(OnCloseInfoCardButtonClicked);
	}

	///<summary>
	/// Call when Iron was selected
	///</summary>
	private void OnIronSelected(bool state)
	{
		// A toggle also reports false when it is switched off. Only the true call acts, so the tab
		// being left does nothing and a tab switch refreshes once.
		if (state)
		{
			_currentWeaponMaterialType = WeaponMaterial.Iron;
			RefreshData();
			FSGSingleton<AudioManager>.Instance.PlaySFXGroup(RECIPE_BOOK_TAB_PAGE_SOUND_GROUP_NAME);
		}
	}

	///<summary>
	/// Call when Steel was selected
	///</summary>
	private void OnSteelSelected(bool state)
	{
		if (state)
		{
			_currentWeaponMaterialType = WeaponMaterial.Steel;
			RefreshData();
			FSGSingleton<AudioManager>.Instance.PlaySFXGroup(RECIPE_BOOK_TAB_PAGE_SOUND_GROUP_NAME);
		}
	}

	///<summary>
	/// Call when Bronze was selected
	///</summary>
	private void OnBronzeSelected(bool state)
	{
		if (state)
		{
			_currentWeaponMaterialType = WeaponMaterial.Bronze;
			RefreshData();
			FSGSingleton<AudioManager>.Instance.PlaySFXGroup(RECIPE_BOOK_TAB_PAGE_SOUND_GROUP_NAME);
		}
	}

	///<summary>
	///	Show or hide the screen
	///</summary>
	public override void Show(bool state)
	{
		// Refreshing only on opening means the elements and counters reflect discoveries made
		// while the screen was closed.
		base.Show(state);
		if (state)
		{
			RefreshData();
		}
	}

	///<summary>
	/// Refresh all values in the screen
	///</summary>
	public void RefreshData()
	{
		PlayerData.GameData gameDatas = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.GameDatas;
		// The elements are built once and reused. Later refreshes only re-initialise them with the
		// current material and pass no weapon.
		if (_recipeUIElements == null)
		{
			_recipeUIElements = new List<RecipeElementUI>();
			foreach (Weapon weapon in FSGSingleton<SettingsManager>.Instance.WeaponDataInstance.WeaponsData.Values)
			{
				RecipeElementUI recipeElementUI = UnityEngine.Object.Instantiate(RecipeElementUIPrefab, RecipesContentParent.transform);
				recipeElementUI.Init(_currentWeaponMaterialType, weapon);
				_recipeUIElements.Add(recipeElementUI);
			}
		}
		else
		{
			foreach (RecipeElementUI recipeUIElement in _recipeUIElements)
			{
				recipeUIElement.Init(_currentWeaponMaterialType, null);
			}
		}

		// The counters are recomputed on every refresh, whichever tab is selected, because they
		// come straight from the discovered-weapons data.
		UpdateUnlockedStatus();
		// While the start-crafting tutorial is unseen, the overlay points at the first recipe
		// element if Bronze is selected, and otherwise at the Bronze tab to steer the player back
		// to it. This needs at least one element.
		if (!gameDatas.HasSeenBladesmithStartCraftingTutorial)
		{
			if (BronzeToggle.isOn)
			{
				FSGSingleton<UIManager>.Instance.TutorialUIInstance.Show(true, new Vector2(90f, -35f), _recipeUIElements[0].SelectWeaponButton.transform, null);
			}
			else
			{
				FSGSingleton<UIManager>.Instance.TutorialUIInstance.Show(true, new Vector2(60f, 90f), BronzeToggle.transform, Vector3.zero);
			}
		}
		else if (gameDatas.HasSeenBladesmithCollectTutorial && !gameDatas.HasSeenWeaponUnlockTutorial)
		{
			if (BronzeToggle.isOn)
			{
				// With the dagger already discovered, the overlay points at the element's select
				// button. Otherwise it points at its unlock button.
				if (FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.DiscoveredWeapons.ContainsKey("BronzeDagger"))
				{
					FSGSingleton<UIManager>.Instance.TutorialUIInstance.Show(true, new Vector2(90f, -35f), _recipeUIElements[1].SelectWeaponButton.transform, null);
				}
				else
				{
					FSGSingleton<UIManager>.Instance.TutorialUIInstance.Show(true, new Vector2(90f, -35f), _recipeUIElements[1].UnlockedWeaponButton.transform, null);
				}
			}
			else
			{
				FSGSingleton<UIManager>.Instance.TutorialUIInstance.Show(true, new Vector2(60f, 90f), BronzeToggle.transform, Vector3.zero);
			}
		}
	}

	///<summary>
	/// Show or hide the weapon info card
	///</summary>
	public void ShowWeaponInfoCard(bool show, Weapon currentWeapon = null)
	{
		// The card's object is toggled first. When hiding, currentWeapon can stay null because
		// none of the fields below are touched.
		WeaponInfoCardGo.SetActive(show);
		if (show)
		{
			WeaponImage.sprite = FSGSingleton<ResourceLoadingManager>.Instance.LoadWeaponSprite(currentWeapon);
			WeaponName.text = I2.Loc.LocalizationManager.GetTermTranslation(currentWeapon.WeaponId, true, 0, true, false, null, null);
			WeaponDescripion.text = I2.Loc.LocalizationManager.GetTermTranslation(currentWeapon.WeaponDescriptionKey, true, 0, true, false, null, null);
			// Base stats are shown by default, formatted to two decimals, for example 1.5 becomes
			// "1.50".
			WeightText.text = $"{currentWeapon.BaseFixedWeight:0.00}";
			AccuracyText.text = $"{currentWeapon.BaseAccuracy:0.00}";
			SharpnessText.text = $"{currentWeapon.BaseSharpness:0.00}";
			DurabilityText.text = $"{currentWeapon.BaseDurability:0.00}";
			// Only a discovered weapon has crafted stats to compare against the base ones.
			if (FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.DiscoveredWeapons.ContainsKey(currentWeapon.WeaponId))
			{
				PlayerData.UnlockedAndCrafterWeapons unlockedAndCrafterWeapons = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.DiscoveredWeapons[currentWeapon.WeaponId];
				float baseStats = currentWeapon.BaseDurability + currentWeapon.BaseAccuracy + currentWeapon.BaseSharpness + currentWeapon.BaseFixedWeight;
				float craftedStats = unlockedAndCrafterWeapons.WeaponDurability + unlockedAndCrafterWeapons.WeaponAccuracy + unlockedAndCrafterWeapons.WeaponSharpness + unlockedAndCrafterWeapons.WeaponWeight;
				// The totals of the four stats are compared, not each stat. For example, base
				// values 1+2+3+4=10 against crafted values 1+1+5+4=11 show all four crafted
				// values, even though accuracy fell from 2 to 1.
				if (craftedStats > baseStats)
				{
					WeightText.text = $"{unlockedAndCrafterWeapons.WeaponWeight:0.00}";
					AccuracyText.text = $"{unlockedAndCrafterWeapons.WeaponAccuracy:0.00}";
					SharpnessText.text = $"{unlockedAndCrafterWeapons.WeaponSharpness:0.00}";
					DurabilityText.text = $"{unlockedAndCrafterWeapons.WeaponDurability:0.00}";
				}
			}
		}
	}

	///<summary>
	///	close button clicked function
	///</summary>
	private void OnCloseButtonClicked()
	{
		// Closing returns to the Bladesmith screen only when that was the screen shown before.
		// Every other path lands on the HUD.
		if (FSGSingleton<UIManager>.Instance.PreviousScreen == UIManager.Screen.Bladesmith)
		{
			FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.Bladesmith);
		}
		else
		{
			FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.HUD);
		}
		FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.CloseMenuButtonClick);
	}

	///<summary>
	///	close info card button clicked function
	///</summary>
	private void OnCloseInfoCardButtonClicked()
	{
		ShowWeaponInfoCard(false);
		FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.CloseMenuButtonClick);
	}

	///<summary>
	///	Update the text of unlocked status
	///</summary>
	private void UpdateUnlockedStatus()
	{
		// Three fresh counters are made on each call, so repeated refreshes never add to earlier
		// totals.
		UnlockStatus ironStatus = new UnlockStatus();
		UnlockStatus bronzeStatus = new UnlockStatus();
		UnlockStatus steelStatus = new UnlockStatus();
		foreach (Weapon weapon in FSGSingleton<SettingsManager>.Instance.WeaponDataInstance.WeaponsData.Values)
		{
			bool isDiscovered = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.DiscoveredWeapons.ContainsKey(weapon.WeaponId);
			// Weapons are grouped by dominant ingot. For example, three bronze weapons with one
			// discovered yield "Bronze 1 of 3". Any other ingot type is logged and counted in no
			// tab.
			switch (weapon.DominantIngotType)
			{
				case IngotType.BronzeIngot:
					bronzeStatus.TotalAvailable++;
					if (isDiscovered)
					{
						bronzeStatus.Unlocked++;
					}
					break;
				case IngotType.IronIngot:
					ironStatus.TotalAvailable++;
					if (isDiscovered)
					{
						ironStatus.Unlocked++;
					}
					break;
				case IngotType.SteelIngot:
					steelStatus.TotalAvailable++;
					if (isDiscovered)
					{
						steelStatus.Unlocked++;
					}
					break;
				default:
					FSG.Log.FSGDebug.LogWarningFormat("Ingot {0} not handled.", weapon.DominantIngotType);
					break;
			}
		}
		UnlockedIronWeaponsText.text = $"Iron {ironStatus.Unlocked} of {ironStatus.TotalAvailable}";
		UnlockedSteelWeaponsText.text = $"Steel {steelStatus.Unlocked} of {steelStatus.TotalAvailable}";
		UnlockedBronzeWeaponsText.text = $"Bronze {bronzeStatus.Unlocked} of {bronzeStatus.TotalAvailable}";
	}

	/// <summary>
	/// Per-material tally filled by UpdateUnlockedStatus. Both counts start at zero.
	/// </summary>
	private class UnlockStatus
	{
		public int Unlocked;
		public int TotalAvailable;
	}
}
