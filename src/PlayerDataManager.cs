using System.Collections.Generic;
using System.IO;
using MEC;
using PlayFab.Json;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using FSGDebug = FSG.Log.FSGDebug;

//Handles loading, saving, and modifying the PlayerData object
public class PlayerDataManager : FSGSingleton<PlayerDataManager>
{
    public enum PlayerDataKey
    {
        Game,
        Buildings,
        InventoryData,
        BladesmithData,
        UnlockedWeapons,
        Smelter1SlotsData,
        Smelter2SlotsData,
        OrderboardData,
        UpdatePlayerLocalDataCSV
    }

    public string SerializedGameData { get; set; }
    public string SerializedBuildingData { get; set; }
    public string SerializedInventoryData { get; set; }
    public string SerializedOrderboardData { get; set;}
    public string SerializedBladesmithData { get; set; }
    public string SerializedUnlockedWeaponsData { get; set; }
    public string SerializedSmelter1SlotsData { get; set; }
    public string SerializedSmelter2SlotsData { get; set; }
    private IEnumerator<float> CheckDataToUploadPeriodically()
    {
        while (true)
        {
            yield return Timing.WaitForSeconds(TIME_BETWEEN_UPLOAD_CHECKS);

            string _serializedGameData = PlayFabSimpleJson.SerializeObject(PlayerDataInstance.GameDatas);
            string _serializedBuildingData = PlayFabSimpleJson.SerializeObject(PlayerDataInstance.BuildingDataItems);
            string _serializedInventoryData = PlayFabSimpleJson.SerializeObject(PlayerDataInstance.InventoryDataItems);
            string _serializedOrderboardData = PlayFabSimpleJson.SerializeObject(PlayerDataInstance.OrderboardStatusPlayerData);
            string _serializedUnlockedWeaponsData = PlayFabSimpleJson.SerializeObject(PlayerDataInstance.DiscoveredWeapons);
            string _serializedBladesmithData = PlayFabSimpleJson.SerializeObject(PlayerDataInstance.BladesmithContentPlayerData);
            string _serializedSmelter1SlotsData = PlayFabSimpleJson.SerializeObject(PlayerDataInstance.Smelter1SlotsPlayerData);
            string _serializedSmelter2SlotsData = PlayFabSimpleJson.SerializeObject(PlayerDataInstance.Smelter2SlotsPlayerData);

            if(!string.Equals(SerializedGameData, _serializedGameData) && FSGSingleton<PlayFabManager>.Instance.UploadData(PlayerDataKey.Game, _serializedGameData))
            {
                SerializedGameData = _serializedGameData;
            }

            if(!string.Equals(SerializedBuildingData, _serializedBuildingData) && FSGSingleton<PlayFabManager>.Instance.UploadData(PlayerDataKey.Buildings, _serializedBuildingData))
            {
                SerializedBuildingData = _serializedBuildingData;
            }

            if(!string.Equals(SerializedInventoryData, _serializedInventoryData) && FSGSingleton<PlayFabManager>.Instance.UploadData(PlayerDataKey.InventoryData, _serializedInventoryData))
            {
                SerializedInventoryData = _serializedInventoryData;
            }

            if(!string.Equals(SerializedOrderboardData, _serializedOrderboardData) && FSGSingleton<PlayFabManager>.Instance.UploadData(PlayerDataKey.OrderboardData, _serializedOrderboardData))
            {
                SerializedOrderboardData = _serializedOrderboardData;
            }

            if(!string.Equals(SerializedUnlockedWeaponsData, _serializedUnlockedWeaponsData) && FSGSingleton<PlayFabManager>.Instance.UploadData(PlayerDataKey.UnlockedWeapons, _serializedUnlockedWeaponsData))
            {
                SerializedUnlockedWeaponsData = _serializedUnlockedWeaponsData;
            }

            if(!string.Equals(SerializedBladesmithData, _serializedBladesmithData) && FSGSingleton<PlayFabManager>.Instance.UploadData(PlayerDataKey.BladesmithData, _serializedBladesmithData))
            {
                SerializedBladesmithData = _serializedBladesmithData;
            }

            if(!string.Equals(SerializedSmelter1SlotsData, _serializedSmelter1SlotsData) && FSGSingleton<PlayFabManager>.Instance.UploadData(PlayerDataKey.Smelter1SlotsData, _serializedSmelter1SlotsData))
            {
                SerializedSmelter1SlotsData= _serializedSmelter1SlotsData;
            }

            if(!string.Equals(SerializedSmelter2SlotsData, _serializedSmelter2SlotsData) && FSGSingleton<PlayFabManager>.Instance.UploadData(PlayerDataKey.Smelter2SlotsData, _serializedSmelter2SlotsData))
            {
                SerializedSmelter2SlotsData = _serializedSmelter2SlotsData;
            }
            
            SaveToDisk();
        }
    }

    int _analyticsEarnedGems;
    int _analyticsEarnedCoins;

    int _analyticsSpentGems;
    int _analyticsSpentCoins;

    const int TIME_BETWEEN_UPLOAD_CHECKS = 30;
    const int TIME_BETWEEN_ANALYTICS_UPDATES = 30;

    private IEnumerator<float> SendCurrencyAnalytics()
    {
        while (true)
        {
            yield return Timing.WaitForSeconds(TIME_BETWEEN_ANALYTICS_UPDATES);

            if (_analyticsEarnedGems > 0)
            {
                Dictionary<string, object> eventDetails = new Dictionary<string, object>{
                    { "Gems", _analyticsEarnedGems }
                };

                FSGSingleton<AnalyticsManager>.Instance.SendCustomEvent("EarnedGems", eventDetails);

                _analyticsEarnedGems = 0;
            }

            if (_analyticsEarnedCoins > 0)
            {
                Dictionary<string, object> eventDetails = new Dictionary<string, object>{
                    { "Coins", _analyticsEarnedCoins }
                };

                FSGSingleton<AnalyticsManager>.Instance.SendCustomEvent("EarnedCoins", eventDetails);

                _analyticsEarnedCoins = 0;
            }

            if (_analyticsSpentGems > 0)
            {
                Dictionary<string, object> eventDetails = new Dictionary<string, object>{
                    { "Gems", _analyticsSpentGems }
                };

                FSGSingleton<AnalyticsManager>.Instance.SendCustomEvent("SpentGems", eventDetails);

                _analyticsSpentGems = 0;
            }

            if (_analyticsSpentCoins > 0)
            {
                Dictionary<string, object> eventDetails = new Dictionary<string, object>{
                    { "Coins", _analyticsSpentCoins }
                };

                FSGSingleton<AnalyticsManager>.Instance.SendCustomEvent("SpentCoins", eventDetails);

                _analyticsSpentCoins = 0;
            }
        }
    }

    const string ENCRYPT_HASH = "ENCRYPTION_KEY_PLACEHOLDER";

    string _fileName
    {
        get
        {
            string dataVersionBlock;
#if DEV
            dataVersionBlock = "D";
#else
            dataVersionBlock = "L";
#endif

            return string.Format("FIFPlayerData{0}.dat", dataVersionBlock);
        }
    }

    public string FilePath
    {
        get
        {
            return Path.Combine(Application.persistentDataPath, _fileName);
        }
    }

    public System.Action OnDataUpdated { get; set; }
    public PlayerData PlayerDataInstance { get; set; }

    public float NormalizedRankStatus;

    void Start()
    {
        LoadFromDisk();
        Timing.RunCoroutine(SendCurrencyAnalytics());
        Timing.RunCoroutine(CheckDataToUploadPeriodically());
    }

    void OnApplicationPause(bool pause)
    {
        if(pause)
        {
            SaveToDisk();
        }
    }

    void OnApplicationQuit()
    {
        SaveToDisk();
    }

    public void AddCurrency(Currency currency, int currencyDelta, System.Action OnSuccess, System.Action OnFail, Vector3 spawnPosition)
    {
        if(currency == Currency.Coin)
        {
            _analyticsEarnedCoins += currencyDelta;

            PlayerDataInstance.GameDatas.Coins += currencyDelta;

            if(OnSuccess != null)
            {
                OnSuccess();
            }

            FSGSingleton<UIManager>.Instance.FloatingAnimationsInstance.StartAnimatingCurrency(currencyDelta, 0, spawnPosition);
        }
        else if(currency == Currency.Gem)
        {
            _analyticsEarnedGems += currencyDelta;

            PlayerDataInstance.GameDatas.Gems += currencyDelta;

            if(OnSuccess != null)
            {
                OnSuccess();
            }

            FSGSingleton<UIManager>.Instance.FloatingAnimationsInstance.StartAnimatingCurrency(0, currencyDelta, spawnPosition);
        }
    }

    public void UseCurrency(Currency currency, int currencyDelta, System.Action OnSuccess, System.Action OnFail)
    {
        if(currency == Currency.Coin)
        {
            if(PlayerDataInstance.GameDatas.Coins >= currencyDelta)
            {
                _analyticsSpentCoins += currencyDelta;

                PlayerDataInstance.GameDatas.Coins -= currencyDelta;
                FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.CoinItemPurchased);
                OnSuccess();
            }
            else
            {
                OnFail();
            }
        }
        else if(currency == Currency.Gem)
        {
            if(PlayerDataInstance.GameDatas.Gems >= currencyDelta)
            {
                _analyticsSpentGems += currencyDelta;

                PlayerDataInstance.GameDatas.Gems -= currencyDelta;
                FSGSingleton<AudioManager>.Instance.PlaySFX(SoundNames.GemItemPurchased);
				OnSuccess();
            }
            else
            {
                OnFail();
            }
        }

        FSGSingleton<UIManager>.Instance.HUDUIInstance.RefreshData();
    }

    public PlayerData.BladesmithContentData.CraftingWeaponData GetCraftingWeaponForCurrentBladesmithBuilding()
    {
        Building currentBuilding = FSGSingleton<GridManager>.Instance.CurrentlySelectedBuilding;

        if (PlayerDataInstance.BladesmithContentPlayerData != null)
        {
            foreach (PlayerData.BladesmithContentData.CraftingWeaponData data in PlayerDataInstance.BladesmithContentPlayerData.WeaponsBeingCrafted)
            {
                if (data.CurrentBuilding == currentBuilding)
                {
                    return data;
                }
            }
        }

        return null;
    }

    public void UpdateUnlockedWeapons(Weapon craftedWeapon, bool? failedDurabilityTest, bool? failedSharpnessTest)
    {
        bool EnableWeaponXPSystem = true;
        int currentRankValue = PlayerDataInstance.GetPlayerRankXP;
        PlayerRank currentRank = PlayerDataInstance.CurrentPlayerRank;

        FSGDebug.LogWarningFormat("Weapon: {0}. Base Value: {1}. Quality: {2}. FailedDurability? {3}. FailedSharpness: {4}", craftedWeapon.WeaponId, craftedWeapon.WeaponXPBase, craftedWeapon.Quality, failedDurabilityTest, failedSharpnessTest);

        if (PlayerDataInstance.DiscoveredWeapons.ContainsKey(craftedWeapon.WeaponId))
        {
            //Compare the previous weapon ref with the new one to see which has the best stats by counting how many tests each weapon passed or failed
            PlayerData.UnlockedAndCrafterWeapons _previousWeaponStats = PlayerDataInstance.DiscoveredWeapons[craftedWeapon.WeaponId];

            int _previousWeaponScore = (_previousWeaponStats.HasPassedDurabilityTest ? 1 : 0) + (_previousWeaponStats.HasPassedSharpnessTest ? 1 : 0);
            int _newWeaponScore = (!failedDurabilityTest.GetValueOrDefault() && failedDurabilityTest.HasValue ? 1 : 0) + (!failedSharpnessTest.GetValueOrDefault() && failedSharpnessTest.HasValue ? 1 : 0);

            if (_newWeaponScore > _previousWeaponScore)
            {
                _previousWeaponStats.WeaponAccuracy = craftedWeapon.BaseAccuracy;
                _previousWeaponStats.WeaponDurability = craftedWeapon.BaseDurability;
                _previousWeaponStats.WeaponSharpness = craftedWeapon.BaseSharpness;
                _previousWeaponStats.WeaponWeight = craftedWeapon.BaseFixedWeight;
                _previousWeaponStats.HasPassedSharpnessTest = !failedSharpnessTest == EnableWeaponXPSystem;
                _previousWeaponStats.HasPassedDurabilityTest = !failedDurabilityTest == EnableWeaponXPSystem;

                FSGDebug.LogFormat("Using stats from new weapon as this passed {0} tests and old one passed {1} test/s.", _newWeaponScore, _previousWeaponScore);
            }
            else
            {
                float _previousWeaponTotalStatsScore = _previousWeaponStats.WeaponAccuracy + _previousWeaponStats.WeaponDurability + _previousWeaponStats.WeaponSharpness + _previousWeaponStats.WeaponWeight;
                float _newWeaponTotalStatsScore = craftedWeapon.BaseAccuracy + craftedWeapon.BaseDurability + craftedWeapon.BaseSharpness + craftedWeapon.BaseFixedWeight;

                if (_newWeaponTotalStatsScore > _previousWeaponTotalStatsScore && _previousWeaponTotalStatsScore > 0)
                {
                    _previousWeaponStats.WeaponAccuracy = craftedWeapon.BaseAccuracy;
                    _previousWeaponStats.WeaponDurability = craftedWeapon.BaseDurability;
                    _previousWeaponStats.WeaponSharpness = craftedWeapon.BaseSharpness;
                    _previousWeaponStats.WeaponWeight = craftedWeapon.BaseFixedWeight;
                    _previousWeaponStats.HasPassedSharpnessTest = !failedSharpnessTest == EnableWeaponXPSystem;
                    _previousWeaponStats.HasPassedDurabilityTest = !failedDurabilityTest == EnableWeaponXPSystem;

                    FSGDebug.LogFormat("Updating stats because new weapon has totalScore of {0} and previous one had a score of {1}.", _newWeaponTotalStatsScore, _previousWeaponTotalStatsScore);
                }
            }

            int newWeaponXPValue = 0;

            if (FSGSingleton<SettingsManager>.Instance.QualityVsCostDataInstance.QualityToCostTable.ContainsKey(craftedWeapon.Quality))
            {
                newWeaponXPValue = Mathf.CeilToInt(FSGSingleton<SettingsManager>.Instance.QualityVsCostDataInstance.QualityToCostTable[craftedWeapon.Quality] * craftedWeapon.WeaponXPBase);
            }

            int previousWeaponXPValue = PlayerDataInstance.DiscoveredWeapons[craftedWeapon.WeaponId].CurrentXP;

            if (newWeaponXPValue > previousWeaponXPValue)
            {
                FSGDebug.LogFormat("Updating XP and Quality. New: {0} - {1}. Previous: {2} - {3}", newWeaponXPValue, craftedWeapon.Quality, previousWeaponXPValue, _previousWeaponStats.WeaponQuality);
                _previousWeaponStats.CurrentXP = newWeaponXPValue;
                _previousWeaponStats.WeaponQuality = craftedWeapon.Quality;
            }
        }
        else
        {
            PlayerDataInstance.DiscoveredWeapons.Add(craftedWeapon.WeaponId, new PlayerData.UnlockedAndCrafterWeapons
            {
                CurrentXP = FSGSingleton<SettingsManager>.Instance.QualityVsCostDataInstance.QualityToCostTable.TryGetValue(craftedWeapon.Quality, out float costMultiplier) ? Mathf.CeilToInt(costMultiplier * craftedWeapon.WeaponXPBase) : 0,
                WeaponQuality = craftedWeapon.Quality,
                WeaponAccuracy = craftedWeapon.BaseAccuracy,
                WeaponDurability = craftedWeapon.BaseDurability,
                WeaponSharpness = craftedWeapon.BaseSharpness,
                WeaponWeight = craftedWeapon.BaseFixedWeight,
                HasPassedSharpnessTest = !failedSharpnessTest == EnableWeaponXPSystem,
                HasPassedDurabilityTest = !failedDurabilityTest == EnableWeaponXPSystem
            });
        }

        if(PlayerDataInstance.CurrentPlayerRank != currentRank)
        {
            Dictionary<string, object> rankUpDetails = new Dictionary<string, object>
            {
                {"PlayerRank", (int)PlayerDataInstance.CurrentPlayerRank}
            };

            FSGSingleton<AnalyticsManager>.Instance.SendCustomEvent("PlayerRankedUp", rankUpDetails);
            FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.Tavern);
            FSGSingleton<OrderboardManager>.Instance.AddPlayerRankEvent(PlayerDataInstance.CurrentPlayerRank);
        }

        FTUEData.FTUETask ftueTask = FSGSingleton<OrderboardManager>.Instance.GetFTUETask();

        if(ftueTask != null)
        {
            if (ftueTask.CurrentLinkedOrderboard == FTUEData.LinkedOrderboard.BladesmithQuests1 && FSGSingleton<OrderboardManager>.Instance.IsBladesmith1TaskComplete())
            {
               FSGSingleton<UIManager>.Instance.HUDUIInstance.ShowOrderboard = true;
            }
            else if (ftueTask.CurrentLinkedOrderboard == FTUEData.LinkedOrderboard.BladesmithQuests2 && FSGSingleton<OrderboardManager>.Instance.IsBladesmith2TaskComplete())
            {
               FSGSingleton<UIManager>.Instance.HUDUIInstance.ShowOrderboard = true;
            }
        }

        if (PlayerDataInstance.GetPlayerRankXP > currentRankValue)
        {
            FSGDebug.LogFormat("Updating leaderboard score from {0} to {1} after crafting {2}.", currentRankValue, PlayerDataInstance.GetPlayerRankXP, craftedWeapon.WeaponId);
            FSGSingleton<PlayFabManager>.Instance.SetLeaderboardValue(PlayerDataInstance.GetPlayerRankXP);
        }

        FSGSingleton<OrderboardManager>.Instance.AddCraftedWeapon(craftedWeapon.WeaponId, craftedWeapon.Quality);

        FSGDebug.LogWarningFormat("UpdateUnlockedWeapons. Weapon: {0}. Base Value: {1}. Quality: {2}. Total XP: {3}", craftedWeapon.WeaponId, craftedWeapon.WeaponXPBase, craftedWeapon.Quality, PlayerDataInstance.DiscoveredWeapons[craftedWeapon.WeaponId].CurrentXP);
    }

    public PlayerData.BuildingData GetBuildingData(Building building)
    {
        foreach (PlayerData.BuildingData buildingData in PlayerDataInstance.BuildingDataItems)
        {
            if (buildingData.CurrentBuilding == building)
            {
                return buildingData;
            }
        }

        return null;
    }

	public int GetCountOfBladeSmithsOwned()
	{
		int bladeSmithCount = 1; //Bladesmith 1 will already be owned by default

		if(GetBuildingData(Building.Bladesmith2) != null)
			bladeSmithCount++;

		if(GetBuildingData(Building.Bladesmith3) != null)
			bladeSmithCount++;

		if(GetBuildingData(Building.Bladesmith4) != null)
			bladeSmithCount++;

		if(GetBuildingData(Building.Bladesmith5) != null)
			bladeSmithCount++;

		if(GetBuildingData(Building.Bladesmith6) != null)
			bladeSmithCount++;

		if(GetBuildingData(Building.Bladesmith7) != null)
			bladeSmithCount++;

		if(GetBuildingData(Building.Bladesmith8) != null)
			bladeSmithCount++;

		return bladeSmithCount;
	}

    public void AddInventoryItem(PlayerData.InventoryData inventoryData, System.Action OnSuccess = null, System.Action OnFail = null)
    {
        if (CanAddQuantityToStorage(inventoryData.Quantity))
        {
			PlayerData.InventoryData targetInventoryData = null;

			if (PlayerDataInstance != null && PlayerDataInstance.InventoryDataItems != null)
			{
				if(targetInventoryData == null && inventoryData.OreType != OreType.None)
				{
						targetInventoryData = PlayerDataInstance.InventoryDataItems.Find(x => x.OreType == inventoryData.OreType);
				}
				else if(targetInventoryData == null && inventoryData.DominantIngotType != IngotType.None)
				{
					targetInventoryData = PlayerDataInstance.InventoryDataItems.Find(x => x.DominantIngotType == inventoryData.DominantIngotType &&
																	   x.Minor1IngotType == inventoryData.Minor1IngotType &&
																	   x.Minor2IngotType == inventoryData.Minor2IngotType &&
	                                                                   x.IngotQuality == inventoryData.IngotQuality);
				}
			}
            
			if (targetInventoryData != null)
			{
				targetInventoryData.Quantity += inventoryData.Quantity;
			}
			else
			{
				PlayerDataInstance.InventoryDataItems.Add(inventoryData);                
			}

            if(OnSuccess != null)
            {
                OnSuccess();
            }
        }
        else
        {
            if(OnFail != null)
            {
                OnFail();
            }
        }
    }

	public void UseInventoryItem(PlayerData.InventoryData inventoryDataRef, int quantityToUse)
	{
		if(inventoryDataRef.Quantity >= quantityToUse)
		{
			inventoryDataRef.Quantity -= quantityToUse;

			if(inventoryDataRef.Quantity <= 0)
			{
				PlayerDataInstance.InventoryDataItems.Remove(inventoryDataRef);
			}
		}
        else
        {
            FSGDebug.LogErrorFormat("Error trying to use inventory item {0}. Available: {1}.  Needed: {2}", inventoryDataRef, inventoryDataRef.Quantity, quantityToUse);
        }
	}

    public bool CanAddQuantityToStorage(int quantity)
    {
        return GetTotalStorageSpaceAvailable() >= GetInventoryUsedSpace() + quantity;
    }

    public string GetStorageSpaceStatus()
    {
        return string.Format("{0} / {1}", GetInventoryUsedSpace(), GetTotalStorageSpaceAvailable());
    }

    public PlayerRank ConvertRankValueToPlayerRank(int rankValue)
    {
        float prevRankValue = 0;
        PlayerRank playerRank = PlayerRank.Apprentice1;

        foreach (var rank in System.Enum.GetValues(typeof(PlayerRank)))
        {
            if (FSGSingleton<SettingsManager>.Instance.RankUpDataInstance.RankUpValues.ContainsKey((PlayerRank)rank))
            {
                prevRankValue = FSGSingleton<SettingsManager>.Instance.RankUpDataInstance.RankUpValues[(PlayerRank)rank].RankXP;

                if (prevRankValue < rankValue)
                {
                    playerRank = (PlayerRank)rank;
                }
            }
        }

        return playerRank;
    }

    int GetInventoryUsedSpace()
    {
        int totalInventorySpaceUsed = 0;

        foreach (PlayerData.InventoryData inventoryData in PlayerDataInstance.InventoryDataItems)
        {
            if (inventoryData.IsWeapon)
            {
                totalInventorySpaceUsed++;
            }
            else
            {
                totalInventorySpaceUsed += inventoryData.Quantity;
            }
        }

        return totalInventorySpaceUsed;
    }

    int GetTotalStorageSpaceAvailable()
    {
        PlayerData.BuildingData storageBuildingData = GetBuildingData(Building.Storage);
        return FSGSingleton<SettingsManager>.Instance.StorageLevelUpDataInstance.StorageLevelDatas[storageBuildingData.BuildingLevel].MaxStorageSpace;
    }

    void LoadFromDisk()
    {
        PlayerDataInstance = new PlayerData();

        if (File.Exists(FilePath))
        {
            try
            {
                string fileContent = File.ReadAllText(FilePath);
                string decryptedData = Decrypt(fileContent);

                PlayerDataInstance = PlayFabSimpleJson.DeserializeObject<PlayerData>(decryptedData);
            }
            catch (System.Exception ex)
            {
                FSGDebug.LogErrorFormat("Failed loading data. Error: {0}", ex);
                // The new player's saves write over FilePath, so the unreadable save is kept aside.
                File.Copy(FilePath, FilePath + ".bak", true);
            }
        }

        if(OnDataUpdated != null)
        {
            OnDataUpdated();
        }
    }

    void SaveToDisk()
    {
        CleanupInventory();

        string objectContentJson = PlayFabSimpleJson.SerializeObject(PlayerDataInstance);
        string encryptedData = Encrypt(objectContentJson);

        File.WriteAllText(FilePath, encryptedData);
    }

    void CleanupInventory()
    {
        for (int i = 0; i < PlayerDataInstance.InventoryDataItems.Count; i++)
        {
            PlayerData.InventoryData data = PlayerDataInstance.InventoryDataItems[i];

            if (data.Quantity <= 0)
            {
                if (data.WeaponRef == null || data.WeaponRef.DominantIngotType == IngotType.None)
                {
                    PlayerDataInstance.InventoryDataItems.RemoveAt(i);
                    i--;
                }
            }
        }
    }

    static string Encrypt(string data)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(data);

        using (MD5CryptoServiceProvider MD5 = new MD5CryptoServiceProvider())
        {
            byte[] keys = MD5.ComputeHash(Encoding.UTF8.GetBytes(ENCRYPT_HASH));

            using (TripleDESCryptoServiceProvider TDES = new TripleDESCryptoServiceProvider() { Key = keys, Mode = CipherMode.ECB, Padding = PaddingMode.PKCS7 })
            {
                ICryptoTransform cTransform = TDES.CreateEncryptor();
                byte[] resultBytes = cTransform.TransformFinalBlock(bytes, 0, bytes.Length);

                return System.Convert.ToBase64String(resultBytes, 0, resultBytes.Length);
            }
        }
    }

    static string Decrypt(string rawData)
    {
        byte[] bytes = System.Convert.FromBase64String(rawData);

        using (MD5CryptoServiceProvider MD5 = new MD5CryptoServiceProvider())
        {
            byte[] keys = MD5.ComputeHash(Encoding.UTF8.GetBytes(ENCRYPT_HASH));

            using (TripleDESCryptoServiceProvider TDES = new TripleDESCryptoServiceProvider() { Key = keys, Mode = CipherMode.ECB, Padding = PaddingMode.PKCS7 })
            {
                ICryptoTransform cTransform = TDES.CreateDecryptor();
                byte[] resultBytes = cTransform.TransformFinalBlock(bytes, 0, bytes.Length);

                return Encoding.UTF8.GetString(resultBytes);
            }
        }
    }
}
