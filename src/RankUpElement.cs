// RankUpElement.cs

using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FSG.Util.Helpers;
using TMPro;
using I2.Loc;

/// <summary>
/// Renders one rank's row in a rank-up list: its badge, title, required XP, lock overlay and up to
/// four unlock slots. Init stores the rank entry and passes each of its four unlock strings to
/// ParseUnlockItem. That method hides empty slots and otherwise tries the string as an ore, an
/// ingot, a weapon and a building, in that order. Each SetImageIf helper writes the slot's image
/// and label only when the string matches its own format. RefreshRankLock can be called again later
/// to update the lock against the player's current rank.
/// </summary>
public class RankUpElement : MonoBehaviour
{
	/// <summary>
	/// Weapon entries are three underscore-separated parts: material, weapon type and quality, as
	/// in Mat_Type_2.
	/// </summary>
	private const char WEAPON_SEPARATOR = '_';
	/// <summary>
	/// Building entries use a dash before a single-digit upgrade level, as in Name-3. An entry
	/// without a dash means buying the building.
	/// </summary>
	private const string UPGRADE_SEPARATOR = "-";

	[Header("Common")]
	public Image RankBadge;
	public Image LockedRankImage;
	public TextMeshProUGUI RankXPText;
	public TextMeshProUGUI RankTitleText;

	[Header("Item 1")]
	public Image UpgradeItemImage1;
	public Image UnlockedItemImage1;
	public TextMeshProUGUI UnlockedItemText1;

	[Header("Item 2")]
	public Image UpgradeItemImage2;
	public Image UnlockedItemImage2;
	public TextMeshProUGUI UnlockedItemText2;

	[Header("Item 3")]
	public Image UpgradeItemImage3;
	public Image UnlockedItemImage3;
	public TextMeshProUGUI UnlockedItemText3;

	[Header("Item 4")]
	public Image UpgradeItemImage4;
	public Image UnlockedItemImage4;
	public TextMeshProUGUI UnlockedItemText4;

	private KeyValuePair<PlayerRank, RankUpData.PlayerRankUnlockData> _rankData;

	internal void Init(KeyValuePair<PlayerRank, RankUpData.PlayerRankUnlockData> rankData)
	{
		_rankData = rankData;
		// The badge array is indexed by the rank enum's integer value, so its order must follow
		// the PlayerRank declaration.
		RankBadge.sprite = ResourceLoadingManager.Instance.PlayerRankBadges[(int)rankData.Key];
		RankTitleText.text = LocalizationManager.GetTermTranslation(rankData.Key.Description());
		// A rank with a RankXP of zero shows no XP line. Otherwise the number, for example 500,
		// fills the first placeholder of the translated RequiredXPKey format.
		RankXPText.text = rankData.Value.RankXP > 0 ? string.Format(LocalizationManager.GetTermTranslation("RequiredXPKey"), rankData.Value.RankXP) : string.Empty;
		ParseUnlockItem(rankData.Value.UnlockItem1, 1);
		ParseUnlockItem(rankData.Value.UnlockItem2, 2);
		ParseUnlockItem(rankData.Value.UnlockItem3, 3);
		ParseUnlockItem(rankData.Value.UnlockItem4, 4);

		RefreshRankLock();
	}

	internal void RefreshRankLock()
	{
		// Enum values compare by their underlying order. The lock shows while the player's current
		// rank is below this row's rank and hides once it is equal or higher.
		LockedRankImage.gameObject.SetActive(PlayerDataManager.Instance.PlayerDataInstance.CurrentPlayerRank < _rankData.Key);
	}

	private void ParseUnlockItem(string unlockableItem, int index)
	{
		// Whitespace is trimmed so that padding does not upset the empty check or the exact
		// enum-name matches below.
		unlockableItem = unlockableItem.Trim();

		switch (index)
		{
			case 1:
				bool isActive = !string.IsNullOrEmpty(unlockableItem);
				// An empty entry hides the whole slot through its parent object.
				UnlockedItemImage1.transform.parent.gameObject.SetActive(isActive);
				if (isActive)
				{
					// All four checks run in turn, and each acts only on a match. If more than one
					// matched, the last one to write would win.
					SetImageIfOre(unlockableItem, UnlockedItemImage1, UnlockedItemText1);
					SetImageIfIngot(unlockableItem, UnlockedItemImage1, UnlockedItemText1);
					SetImageIfWeapon(unlockableItem, UnlockedItemImage1, UnlockedItemText1);
					SetImageIfBuilding(unlockableItem, UnlockedItemImage1, UpgradeItemImage1, UnlockedItemText1);
				}
				break;
			case 2:
				bool isActive2 = !string.IsNullOrEmpty(unlockableItem);
				UnlockedItemImage2.transform.parent.gameObject.SetActive(isActive2);
				if (isActive2)
				{
					SetImageIfOre(unlockableItem, UnlockedItemImage2, UnlockedItemText2);
					SetImageIfIngot(unlockableItem, UnlockedItemImage2, UnlockedItemText2);
					SetImageIfWeapon(unlockableItem, UnlockedItemImage2, UnlockedItemText2);
					SetImageIfBuilding(unlockableItem, UnlockedItemImage2, UpgradeItemImage2, UnlockedItemText2);
				}
				break;
			case 3:
				bool isActive3 = !string.IsNullOrEmpty(unlockableItem);
				UnlockedItemImage3.transform.parent.gameObject.SetActive(isActive3);
				if (isActive3)
				{
					SetImageIfOre(unlockableItem, UnlockedItemImage3, UnlockedItemText3);
					SetImageIfIngot(unlockableItem, UnlockedItemImage3, UnlockedItemText3);
					SetImageIfWeapon(unlockableItem, UnlockedItemImage3, UnlockedItemText3);
					SetImageIfBuilding(unlockableItem, UnlockedItemImage3, UpgradeItemImage3, UnlockedItemText3);
				}
				break;
			case 4:
				bool isActive4 = !string.IsNullOrEmpty(unlockableItem);
				UnlockedItemImage4.transform.parent.gameObject.SetActive(isActive4);
				if (isActive4)
				{
					SetImageIfOre(unlockableItem, UnlockedItemImage4, UnlockedItemText4);
					SetImageIfIngot(unlockableItem, UnlockedItemImage4, UnlockedItemText4);
					SetImageIfWeapon(unlockableItem, UnlockedItemImage4, UnlockedItemText4);
					SetImageIfBuilding(unlockableItem, UnlockedItemImage4, UpgradeItemImage4, UnlockedItemText4);
				}
				break;
		}
	}

	private void SetImageIfBuilding(string unlockableItem, Image UnlockItemImage, Image upgradeImage, TextMeshProUGUI UnlockedItemText)
	{
		// This runs for every non-empty entry, so the upgrade badge is hidden for ores, ingots and
		// weapons as well. It is shown only for a building upgrade.
		upgradeImage.gameObject.SetActive(false);

		int upgradeLevel = -1;
		bool isUpgrade = unlockableItem.Contains(UPGRADE_SEPARATOR);
		if (isUpgrade)
		{
			// Only the final character is read as the level, and everything before the first dash
			// is the building name: Name-3 gives level 3 and the name Name.
			upgradeLevel = int.Parse(unlockableItem[unlockableItem.Length - 1].ToString());
			unlockableItem = unlockableItem.Substring(0, unlockableItem.IndexOf(UPGRADE_SEPARATOR));
		}
		
		if (Enum.IsDefined(typeof(Building), unlockableItem))
		{
			var building = (Building)Enum.Parse(typeof(Building), unlockableItem);

			// A temporary record for an idle level 1 building is built only to look up the
			// building's sprite.
			PlayerData.BuildingData data = new PlayerData.BuildingData
			 {
				BuildingLevel = 1,
				CurrentBuilding = building,
				BuildingLevellingStatus = LevellingStatus.Idle
			 };

			UnlockItemImage.sprite = ResourceLoadingManager.Instance.GetBuildingSprite(data);

			if (isUpgrade)
			{
				upgradeImage.gameObject.SetActive(true);
				// The prefix words and the Lvl label are fixed English; only the building name
				// goes through localization.
				UnlockedItemText.text = $"Upgrade {LocalizationManager.GetTermTranslation(building.Description())} Lvl: {upgradeLevel}";
			}
			else
			{
				UnlockedItemText.text = $"Purchase {LocalizationManager.GetTermTranslation(building.Description())}";
			}
		}
	}

	private void SetImageIfIngot(string unlockableItem, Image UnlockItemImage, TextMeshProUGUI UnlockedItemText)
	{
		// IsDefined with a string needs an exact, case-sensitive enum member name, so only entries
		// spelled like an IngotType member match.
		if (Enum.IsDefined(typeof(IngotType), unlockableItem))
		{
			var ingotType = (IngotType)Enum.Parse(typeof(IngotType), unlockableItem);
			ResourceLoadingManager.Instance.SetIngotImage(UnlockItemImage, ingotType, false);
			UnlockedItemText.text = $"{LocalizationManager.GetTermTranslation(ingotType.Description())}";
		}
	}

	private void SetImageIfOre(string unlockableItem, Image UnlockItemImage, TextMeshProUGUI UnlockedItemText)
	{
		if (Enum.IsDefined(typeof(OreType), unlockableItem))
		{
			var oreType = (OreType)Enum.Parse(typeof(OreType), unlockableItem);
			UnlockItemImage.sprite = ResourceLoadingManager.Instance.GetOreSprite(oreType);
			UnlockedItemText.text = $"{LocalizationManager.GetTermTranslation(oreType.Description())}";
		}
	}

	private void SetImageIfWeapon(string unlockableItem, Image UnlockItemImage, TextMeshProUGUI UnlockedItemText)
	{
		// Any entry containing an underscore is taken as a weapon. It then needs three parts:
		// WeaponMaterial and WeaponType names first and an integer third, or the Parse calls
		// throw.
		if (unlockableItem.Contains(WEAPON_SEPARATOR.ToString()))
		{
			string[] weaponParts = unlockableItem.Split(WEAPON_SEPARATOR);
			var weapon = new Weapon
			{
				CurrentWeaponType = (WeaponType)Enum.Parse(typeof(WeaponType), weaponParts[1]),
				WeaponMaterialType = (WeaponMaterial)Enum.Parse(typeof(WeaponMaterial), weaponParts[0]),
				Quality = int.Parse(weaponParts[2])
			};

			UnlockItemImage.sprite = ResourceLoadingManager.Instance.LoadWeaponSprite(weapon);
			// The label's localization term is the material name followed directly by the weapon
			// type name, with no separator.
			UnlockedItemText.text = $"{LocalizationManager.GetTermTranslation($"{weapon.WeaponMaterialType}{weapon.CurrentWeaponType}")}";
		}
	}
}
