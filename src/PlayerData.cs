/*
 * Serializable save model for one player. It holds currency and tutorial flags, discovered
 * weapons, buildings, inventory stacks, the bladesmith crafting queue, two smelters' slots and
 * order-board progress. The constructor seeds a new player with starting currency, one weapon,
 * three ingot stacks and five level-1 buildings. Derived values reach into singletons: SellPrice
 * reads SettingsManager price and quality tables, and the smelter time multiplier uses the
 * GridManager selection and PlayerDataManager's building data. CurrentPlayerRank writes a progress
 * fraction into PlayerDataManager each time it is read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FSG.Log;
using UnityEngine;
using UnityEngine.Advertisements;

[Serializable]
public class PlayerData
{
	#region Inner Member Classes

	[Serializable]
	public class GameData
	{
		public int Gems;
		public int Coins;
		public int PlayerXP;

		//tutorial stuff - need check for seeing if this player is new or not
		public bool HasSeenFTUEFirstDialog;
		
		public bool HasSeenBladesmithStartCraftingTutorial;
		public bool HasSeenFTUEForCraftingGame;

		public bool HasSeenBladesmithCollectTutorial;
		public bool HasSeenWeaponUnlockTutorial;
		
		public bool HasSeenSmeltTinTutorial;
		public bool HasSeenCollectedTinTutorial;
		
		public bool HasSeenBuyLowGradeOreTutorial;
		public bool HasSeenSmeltOreTutorial;
		public bool HasSeenCollectedSmeltOreTutorial;
		
		//smelter
		public bool HasUpgradedSmelterTutorial;
		
		//bladesmith
		public bool HasPurchasedBladesmith2Tutorial;
		
		public PlayerRank HasSeenRankUpDialogForRank;
	}

	[Serializable]
	public class UnlockedWeaponData
	{
		public int XPValue;
		public string WeaponId;
	}

	[Serializable]
	public class BuildingData
	{
		public int BuildingLevel; // Current Level
		public Building CurrentBuilding;
		public long LevellingStartTimeMs;
		
		public LevellingStatus BuildingLevellingStatus;
	}

	[Serializable]
	public class SmelterSlotData
	{
		public OreType OriginOre;
		public Weapon OriginWeapon;
		public int SlotId;
		public int Quality;
		public int Quantity;
		/// <summary>
		/// IsReadyToBeCollected subtracts this from DateTime.UtcNow.Ticks and passes the difference
		/// to TimeSpan.FromTicks, so the stored value is read as a tick count.
		/// </summary>
		public long SmeltStartTimeMs;
		/// <summary>
		/// IsReadyToBeCollected compares this against elapsed seconds; with 1800 here, the slot
		/// turns ready 1800 seconds after the start.
		/// </summary>
		public float TotalSmeltTimeMs;

		public IngotType Minor1Ingot;
		public IngotType Minor2Ingot;
		public IngotType DominantIngot;

		public bool IsReadyToBeCollected
		{
			get
			{
				double seconds = TimeSpan.FromTicks(DateTime.UtcNow.Ticks - SmeltStartTimeMs).TotalSeconds;
				return seconds >= TotalSmeltTimeMs;
			}
		}

		/// <summary>
		/// Uses the building currently selected in GridManager, not a building tied to this slot.
		/// Returns the TimeMultiplier for that building's current level from the smelter level-up
		/// settings.
		/// </summary>
		public float GetSmelterTimeMultiplier()
		{
			var buildingData = FSGSingleton<PlayerDataManager>.Instance.GetBuildingData(FSGSingleton<GridManager>.Instance.CurrentlySelectedBuilding);
			
			var allData = FSGSingleton<SettingsManager>.Instance.SmelterLevelUpDataInstance.SmelterLevelUpDatas[FSGSingleton<GridManager>.Instance.CurrentlySelectedBuilding];
			var levelData = allData[buildingData.BuildingLevel];

			float smelterMultiplier = levelData.TimeMultiplier;
			return smelterMultiplier;
		}
	}

	[Serializable]
	public class BladesmithContentData
	{
		[Serializable]
		public class CraftingWeaponData
		{
			public Weapon WeaponData;
			public long CraftingStartTimeMs;
			
			/// <summary>
			/// The building is kept as its name string, serialized through SerializeField, and
			/// parsed on every read. A stored name that is not a Building makes the getter throw.
			/// </summary>
			[SerializeField]
			string _currentBuildingStr = Building.None.ToString();
			public Building CurrentBuilding
			{
				get
				{
					return (Building)Enum.Parse(typeof(Building), _currentBuildingStr);
				}
				set
				{
					_currentBuildingStr = value.ToString();
				}
			}

			public string BrokenWeaponMessageKey;
		}
		
		public List<CraftingWeaponData> WeaponsBeingCrafted = new List<CraftingWeaponData>();
	}

	[Serializable]
	public class InventoryData
	{
		public int Quantity = 1;
	
		//One (of possibly more) crafted ore
		public OreType OreType;
		public int IngotQuality;
		public IngotType DominantIngotType;
		public IngotType Minor1IngotType;
		public IngotType Minor2IngotType;
		
		//Resulting weapons of combined ingots
		public Weapon WeaponRef;
		
		/// <summary>
		/// These flags are not exclusive. SellPrice checks ore first, then ingot, then weapon, and
		/// uses the first that matches.
		/// </summary>
		public bool IsWeapon
		{
			get
			{
				return WeaponRef != null && WeaponRef.CurrentWeaponType != WeaponType.None;
			}
		}

		public bool IsIngot
		{
			get
			{
				return !(DominantIngotType == IngotType.None);
			}
		}
		
		public bool IsOre
		{
			get
			{
				return !(OreType == OreType.None);
			}
		}

		/// <summary>
		/// Checks only the minor types, so it is also true for ore and weapon entries whose minors
		/// are None.
		/// </summary>
		public bool IsPureIngot
		{
			get
			{
				return Minor1IngotType == IngotType.None && Minor2IngotType == IngotType.None;
			}
		}

		/// <summary>
		/// Prices by item kind. Ore is its base price times quantity. Ingots blend the tuned base
		/// prices of up to three ingot types, scale by the quality multiplier and round up. Weapons
		/// use their resale value, raised during a coin event. Returns -1 for an entry that is none
		/// of these.
		/// </summary>
		public int SellPrice
		{
			get
			{
				if (IsOre)
				{
					switch (OreType)
					{
						case OreType.LowGrade:
							return FSGSingleton<SettingsManager>.Instance.SmeltTimeDataInstance.BaseSellPriceDataValues[OreType.ToString()] * Quantity;
						
						case OreType.MidGrade:
							return FSGSingleton<SettingsManager>.Instance.SmeltTimeDataInstance.BaseSellPriceDataValues[OreType.ToString()] * Quantity;

						case OreType.HighGrade:
							return FSGSingleton<SettingsManager>.Instance.SmeltTimeDataInstance.BaseSellPriceDataValues[OreType.ToString()] * Quantity;
					}
					
					FSG.Log.FSGDebug.LogErrorFormat("No Base value for {0}.", OreType);
					return FSGSingleton<SettingsManager>.Instance.SmeltTimeDataInstance.BaseSellPriceDataValues[OreType.ToString()] * Quantity;
				}
				
				if (IsIngot)
				{
					// A second minor is counted only when the first is present, so Minor2 alone
					// still gives a single-ingot price.
					List<IngotType> currentIngotsData = new List<IngotType>(3) {DominantIngotType};
					
					// if we have a minor1, use it. 
					if (Minor1IngotType != IngotType.None)
					{
						currentIngotsData.Add(Minor1IngotType);
						
						// if we have a minor2, use it. 
						if (Minor2IngotType != IngotType.None)
						{
							currentIngotsData.Add(Minor2IngotType);
						}
					}
					
					// The clamped quality is written back into IngotQuality, so reading the price
					// can change that field before it indexes the quality table.
					IngotQuality = Mathf.Clamp(IngotQuality, GameConstants.MIN_MATERIAL_QUALITY, GameConstants.MAX_MATERIAL_QUALITY);
					
					if (currentIngotsData.Count == 1)
					{
						// Example with default prices: 3 tin ingots at quality 5 give 3 × 100 =
						// 300, times the quality multiplier; with a multiplier of 1.25 that is 375
						// after rounding up.
						int unqualifiedIngotCost = Quantity * FSGSingleton<SettingsManager>.Instance.SmeltTimeDataInstance.BaseSellPriceDataValues[currentIngotsData[0].ToString()];
						
						var ingotCost = Mathf.CeilToInt((unqualifiedIngotCost * FSGSingleton<SettingsManager>.Instance.QualityVsCostDataInstance.QualityToCostTable[IngotQuality]));
						
						return ingotCost;
					}
					else if (currentIngotsData.Count == 2)
					{
						// Each ingot's base price is weighted by its position in the 2-item tuning
						// array, with the dominant ingot at index 0. The sum is scaled by quality,
						// then by quantity, and rounded up once at the end.
						float tunedIngot1Cost = (FSGSingleton<SettingsManager>.Instance.SmeltTimeDataInstance.BaseSellPriceDataValues[currentIngotsData[0].ToString()] * GameConstants.SMELTING_TUNING_WITH_2_ITEMS[0]);
						float tunedIngot2Cost =  (FSGSingleton<SettingsManager>.Instance.SmeltTimeDataInstance.BaseSellPriceDataValues[currentIngotsData[1].ToString()] * GameConstants.SMELTING_TUNING_WITH_2_ITEMS[1]);
						
						float combinedCost = tunedIngot1Cost + tunedIngot2Cost; 
						
						float combinedQualifiedCost = (combinedCost * FSGSingleton<SettingsManager>.Instance.QualityVsCostDataInstance.QualityToCostTable[IngotQuality]);
						
						var ingotCost = Mathf.CeilToInt(combinedQualifiedCost * Quantity);
						
						return ingotCost;
					}
					else if (currentIngotsData.Count == 3)
					{
						// Works like the two-ingot case, using the 3-item tuning weights for
						// dominant, minor 1 and minor 2, in that order.
						float tunedIngot1Cost = (FSGSingleton<SettingsManager>.Instance.SmeltTimeDataInstance.BaseSellPriceDataValues[currentIngotsData[0].ToString()] * GameConstants.SMELTING_TUNING_WITH_3_ITEMS[0]);
						float tunedIngot2Cost =  (FSGSingleton<SettingsManager>.Instance.SmeltTimeDataInstance.BaseSellPriceDataValues[currentIngotsData[1].ToString()] * GameConstants.SMELTING_TUNING_WITH_3_ITEMS[1]);
						float tunedIngot3Cost =  (FSGSingleton<SettingsManager>.Instance.SmeltTimeDataInstance.BaseSellPriceDataValues[currentIngotsData[2].ToString()] * GameConstants.SMELTING_TUNING_WITH_3_ITEMS[2]);

						float combinedCost =  tunedIngot1Cost + tunedIngot2Cost + tunedIngot3Cost;
						
						float combinedQualifiedCost = (combinedCost * FSGSingleton<SettingsManager>.Instance.QualityVsCostDataInstance.QualityToCostTable[IngotQuality]);
						
						var ingotCost = Mathf.CeilToInt(combinedQualifiedCost * Quantity);

						return ingotCost;
					}
					
					// How did we get here?
					FSG.Log.FSGDebug.LogErrorFormat("No support for unique Ingot count of {0}", currentIngotsData.Count);
					return 0;
				}
				
				if (WeaponRef != null && WeaponRef.CurrentWeaponType != WeaponType.None)
				{
					int weaponResaleValueAdjusted = WeaponRef.ResaleValueCoins; // Coins

					var isCoinEventInProgress = FSGSingleton<GameEventsManager>.Instance.IsCoinEventInProgress; 
					
					if (isCoinEventInProgress)
					{
						// Convert.ToInt32 rounds to the nearest integer with ties to even, unlike
						// the ceilings used for ingots. For example, 150 coins with a 1.5
						// multiplier gives 225.
						weaponResaleValueAdjusted = Convert.ToInt32(weaponResaleValueAdjusted * FSGSingleton<SettingsManager>.Instance.GameDataInstance.CoinEventWeaponSaleMultiplier);
					}
					
					return weaponResaleValueAdjusted;
				}

				FSG.Log.FSGDebug.LogErrorFormat("Unknown inventory item");
				
				return -1;
			}
		}

		public override string ToString()
		{
			// Uses rich-text color tags, which render in Unity UI text and in the console.
			string s = string.Format("Quantity: {0}.  OreType <color=#FFFFFF>{1}.</color> \nIngotType: <color=#FFFFFF>{2}</color>. IngotQuality: <color=#FFFFFF>{3}</color>. \nWeapon: <color=#FFFFFF>{4}</color>", 
				Quantity, OreType, DominantIngotType, IngotQuality, WeaponRef);
			
			return s;
		}
	}
	
	[Serializable]
	public class UnlockedAndCrafterWeapons {
		/// <summary>
		/// Summed into GetPlayerRankXP along with the player's own XP.
		/// </summary>
		public int CurrentXP;
		
		public int WeaponQuality = 1; 
		public float WeaponWeight;
		public float WeaponAccuracy;
		public float WeaponSharpness;
		public float WeaponDurability;
		public bool HasPassedSharpnessTest;
		public bool HasPassedDurabilityTest;
	}

	[Serializable]
	public class OrderboardStatusData {
		public SmelterOrderStatus SmelterOrderStatusData = new SmelterOrderStatus();
		
		public int FTUETaskIndex;
		
		public BuildingOrderStatus BuildingOrderStatusData = new BuildingOrderStatus();
		
		public BladesmithOrderStatus BladesmithOrderStatusData1 = new BladesmithOrderStatus();
		public BladesmithOrderStatus BladesmithOrderStatusData2 = new BladesmithOrderStatus();

		[Serializable]
		public class SmelterOrderStatus {
			public int CurrentTaskId;
			public int QuantityCompleted;
		}
		
		[Serializable]
		public class BladesmithOrderStatus {
			public int CurrentTaskId;
			public int QuantityCompleted;
		}
		
		[Serializable]
		public class BuildingOrderStatus {
			public int CurrentTaskId;
			public int QuantityCompleted;
		}
	}
	#endregion

	#region Inner Member Properties

	/// <summary>
	/// Total rank XP is the player's own XP plus the CurrentXP of every discovered weapon. For
	/// example, 100 plus weapons at 50 and 30 gives 180.
	/// </summary>
	public int GetPlayerRankXP {
		get {
			int rankedXP = GameDatas.PlayerXP;

			foreach (var weapon in DiscoveredWeapons.Values) {
				rankedXP += weapon.CurrentXP;
			}

			return rankedXP;
		}
	}

	/// <summary>
	/// Walks PlayerRank values in enum order, skipping ranks without settings, and counts a rank as
	/// achieved while its RankXP is strictly below total XP. At the first threshold that is not
	/// below, it stores progress from the last achieved threshold toward that one. Example with
	/// thresholds 0, 100 and 300 at 150 XP: the rank for 100 is returned, and progress is (150 -
	/// 100) / (300 - 100) = 0.25. If total XP exceeds every threshold, progress is left untouched.
	/// </summary>
	public PlayerRank CurrentPlayerRank {
		get {
			float playerNextRankXP = 0;
			float playerPreviousRankXP = 0;
			int currentPlayerXP = GetPlayerRankXP;

			// Returned when no threshold is below the total, for example at 0 XP against a
			// threshold of 0.
			var lastAchievedRank = PlayerRank.Apprentice1;
			foreach (var playerRank in System.Enum.GetValues(typeof(PlayerRank)))
			{
				if (FSGSingleton<SettingsManager>.Instance.RankUpDataInstance.RankUpValues.ContainsKey((PlayerRank)playerRank))
				{
					playerNextRankXP = FSGSingleton<SettingsManager>.Instance.RankUpDataInstance.RankUpValues[(PlayerRank) playerRank].RankXP;
					if (playerNextRankXP < currentPlayerXP) {
						playerPreviousRankXP = playerNextRankXP;
						lastAchievedRank = (PlayerRank) playerRank;
					} else {
						FSGSingleton<PlayerDataManager>.Instance.NormalizedRankStatus = (currentPlayerXP - playerPreviousRankXP) / (playerNextRankXP - playerPreviousRankXP);			
						// Progress below 0.1, including 0 right after reaching a rank, is raised
						// to 0.1.
						FSGSingleton<PlayerDataManager>.Instance.NormalizedRankStatus = Mathf.Clamp(FSGSingleton<PlayerDataManager>.Instance.NormalizedRankStatus, 0.1f, 1f);
						break;
					}
				}
			}
			
			return lastAchievedRank;
		}
	}

	#endregion
	
	#region Member Variables

	public GameData GameDatas;
	/// <summary>
	/// Keyed by weapon id, such as the "BronzeAxe" seeded in the constructor.
	/// </summary>
	public Dictionary<string, PlayerData.UnlockedAndCrafterWeapons> DiscoveredWeapons = new Dictionary<string, UnlockedAndCrafterWeapons>();

	public List<BuildingData> BuildingDataItems = new List<BuildingData>();

	public List<InventoryData> InventoryDataItems = new List<InventoryData>();

	public BladesmithContentData BladesmithContentPlayerData;
	/// <summary>
	/// One slot list per smelter building.
	/// </summary>
	public List<SmelterSlotData> Smelter1SlotsPlayerData = new List<SmelterSlotData>();
	public List<SmelterSlotData> Smelter2SlotsPlayerData = new List<SmelterSlotData>();

	public OrderboardStatusData OrderboardStatusPlayerData = new OrderboardStatusData();
	
	#endregion
	
	/// <summary>
	/// New-player defaults: 40 gems, 3000 coins and 0 XP, plus a discovered BronzeAxe with preset
	/// stats. Inventory starts with 5 bronze ingots at quality 1 and 3 tin and 3 copper at quality
	/// 5. Smelter1, Bladesmith1, Tavern, Arena and Storage start at level 1 and idle.
	/// BladesmithContentPlayerData is not created here.
	/// </summary>
	public PlayerData()
	{
		GameDatas = new GameData {Gems = 40, PlayerXP = 0, Coins = 3000};
		
		DiscoveredWeapons.Add(
			"BronzeAxe", 
			new PlayerData.UnlockedAndCrafterWeapons {
				WeaponAccuracy = 20, 
				WeaponDurability = 85, 
				WeaponSharpness = 30, 
				WeaponWeight = 29
		});
		
		PlayerData.InventoryData bronze = new InventoryData {Quantity = 5, IngotQuality = 1, DominantIngotType = IngotType.BronzeIngot, };
		InventoryDataItems.Add(bronze);
		
		PlayerData.InventoryData tinIngots = new InventoryData {Quantity = 3, IngotQuality = 5, DominantIngotType = IngotType.TinIngot, };
		InventoryDataItems.Add(tinIngots);
		
		PlayerData.InventoryData copperIngots = new InventoryData {Quantity = 3, IngotQuality = 5, DominantIngotType = IngotType.CopperIngot, };
		InventoryDataItems.Add(copperIngots);

		// BUILDINGS
		BuildingData smelter = new BuildingData {
			BuildingLevel = 1,
			CurrentBuilding = Building.Smelter1,
			BuildingLevellingStatus = LevellingStatus.Idle
		};
		BuildingDataItems.Add(smelter);
		
		BuildingData bladesmithBuilding = new BuildingData {
			BuildingLevel = 1,
			CurrentBuilding = Building.Bladesmith1,
			BuildingLevellingStatus = LevellingStatus.Idle
		};
		BuildingDataItems.Add(bladesmithBuilding);
		
		BuildingData tavernBuilding = new BuildingData {
			BuildingLevel = 1,
			CurrentBuilding = Building.Tavern,
			BuildingLevellingStatus = LevellingStatus.Idle
		};
		BuildingDataItems.Add(tavernBuilding);
		
		BuildingData arenaBuilding = new BuildingData {
			BuildingLevel = 1,
			CurrentBuilding = Building.Arena,
			BuildingLevellingStatus = LevellingStatus.Idle
		};
		BuildingDataItems.Add(arenaBuilding);
		
		BuildingData storageBuilding = new BuildingData {
			BuildingLevel = 1,
			CurrentBuilding = Building.Storage,
			BuildingLevellingStatus = LevellingStatus.Idle
		};
		BuildingDataItems.Add(storageBuilding);
	}
}
