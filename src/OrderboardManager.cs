/*
 * Tracks player progress on four order boards (one smelter board, one building board and two
 * bladesmith boards) and a tutorial task chain, and pays out when a finished order is claimed.
 * Each board's current order comes from a settings dictionary, keyed by a task id stored in player
 * data; a missing id gives null, which every caller treats as "no active order". Game event hooks
 * add to the board's QuantityCompleted counter in player data when the event matches the current
 * order's type and requirements, then re-run the matching completion check. Completion checks for
 * "give" orders (ingots or weapons) do not use the event totals: they recount the counter from
 * inventory and overwrite it. Each claim method grants coins, then gems, through nested
 * AddCurrency callbacks. It then removes any given items, advances the board's task id and resets
 * its counter, and after the post-quest dialog advances the tutorial index and shows the next
 * pre-quest dialog.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.Linq;
using FSG.Log;

/// <summary>
/// Stateless singleton: it has no fields, and everything it reads or changes lives in
/// PlayerDataManager, SettingsManager, GridManager and UIManager, so two calls give the same answer
/// only if that shared data hasn't changed between them.
/// </summary>
public class OrderboardManager : FSGSingleton<OrderboardManager>
{
    // ========== INITIAL STATE (FTUE) CHECKERS ==========

    internal FTUEData.FTUETask GetFTUETask()
    {
        // The tutorial index is used directly as the dictionary key. Once it moves past every
        // configured key, this returns null and IsInFTUE becomes false for good.
        int currentFTUETaskId = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.OrderboardStatusPlayerData.FTUETaskIndex;
        Dictionary<int, FTUEData.FTUETask> allFTUETasks = FSGSingleton<SettingsManager>.Instance.FTUEDataInstance.FTUETasks;

        // Looking the key up first means an unknown index returns null instead of throwing
        // KeyNotFoundException from the indexer.
        if (allFTUETasks.ContainsKey(currentFTUETaskId))
        {
            return allFTUETasks[currentFTUETaskId];
        }

        return null;
    }

    internal SmelterOrderboardData.SmelterOrder GetSmelterTask()
    {
        // The claim path advances CurrentTaskId by exactly one, so the next order is always the
        // dictionary entry keyed one higher. A gap in the configured ids ends this board at that
        // point.
        PlayerData.OrderboardStatusData.SmelterOrderStatus currentStatus = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.OrderboardStatusPlayerData.SmelterOrderStatusData;
        Dictionary<int, SmelterOrderboardData.SmelterOrder> allSmelterTasks = FSGSingleton<SettingsManager>.Instance.SmelterOrderboardDataInstance.SmelterOrders;

        if (allSmelterTasks.ContainsKey(currentStatus.CurrentTaskId))
        {
            return allSmelterTasks[currentStatus.CurrentTaskId];
        }

        return null;
    }

    internal BuildingsOrderboardData.BuildingOrder GetBuildingTask()
    {
        // The building board keeps its own status object, so its task id and counter move
        // independently of the smelter and bladesmith boards.
        PlayerData.OrderboardStatusData.BuildingOrderStatus currentStatus = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.OrderboardStatusPlayerData.BuildingOrderStatusData;
        Dictionary<int, BuildingsOrderboardData.BuildingOrder> allBuildingTasks = FSGSingleton<SettingsManager>.Instance.BuildingsOrderboardDataInstance.BuildingOrders;

        if (allBuildingTasks.ContainsKey(currentStatus.CurrentTaskId))
        {
            return allBuildingTasks[currentStatus.CurrentTaskId];
        }

        return null;
    }

    internal BladesmithOrderboardData.BladesmithOrder GetBladesmith1Task()
    {
        // Bladesmith board 1 pairs status object 1 with settings set 1. Board 2 below pairs status
        // object 2 with settings set 2, so the two queues never share ids or counters.
        PlayerData.OrderboardStatusData.BladesmithOrderStatus currentStatus = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.OrderboardStatusPlayerData.BladesmithOrderStatusData1;
        Dictionary<int, BladesmithOrderboardData.BladesmithOrder> allBladesmithTasks = FSGSingleton<SettingsManager>.Instance.BladesmithOrderboardDataInstance1.BladesmithOrders;

        if (allBladesmithTasks.ContainsKey(currentStatus.CurrentTaskId))
        {
            return allBladesmithTasks[currentStatus.CurrentTaskId];
        }

        return null;
    }

    internal BladesmithOrderboardData.BladesmithOrder GetBladesmith2Task()
    {
        // Same lookup as board 1, but through the second status object and the second settings
        // set.
        PlayerData.OrderboardStatusData.BladesmithOrderStatus currentStatus = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.OrderboardStatusPlayerData.BladesmithOrderStatusData2;
        Dictionary<int, BladesmithOrderboardData.BladesmithOrder> allBladesmithTasks = FSGSingleton<SettingsManager>.Instance.BladesmithOrderboardDataInstance2.BladesmithOrders;

        if (allBladesmithTasks.ContainsKey(currentStatus.CurrentTaskId))
        {
            return allBladesmithTasks[currentStatus.CurrentTaskId];
        }

        return null;
    }

    internal bool IsInFTUE
    {
        get
        {
            // True only while the stored tutorial index matches a configured tutorial task. The
            // claim callbacks read this right after bumping the index, to choose between the
            // tutorial pre-dialog and the board's own next pre-dialog.
            return GetFTUETask() != null;
        }
    }

    internal bool IsSmelterTaskComplete()
    {
        // Returns false when no order is active, so a board that has run past its last order is
        // never reported complete and can't be claimed.
        SmelterOrderboardData.SmelterOrder currentTask = GetSmelterTask();

        if (currentTask == null)
        {
            return false;
        }

        PlayerData.OrderboardStatusData.SmelterOrderStatus currentTaskStatus = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.OrderboardStatusPlayerData.SmelterOrderStatusData;

        // GiveIngot orders are judged on what the player holds right now. Every other smelter
        // order type keeps the counter built up by the event hooks.
        if (currentTask.OrderType == SmelterOrderboardData.SmelterRequirementType.GiveIngot)
        {
            List<PlayerData.InventoryData> playerInventory = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.InventoryDataItems;
            // Zeroing before summing means repeated calls don't double-count. It also overwrites
            // the stored counter, so for GiveIngot orders it always mirrors the current inventory.
            currentTaskStatus.QuantityCompleted = 0;

            foreach (PlayerData.InventoryData item in playerInventory)
            {
                // Stack sizes are summed. For example, an order for 5 ingots of quality 2 or
                // better, with stacks of 3 at quality 2, 4 at quality 1 and 2 at quality 3, counts
                // 3 + 2 = 5 and is complete.
                if (item.IsIngot && currentTask.IngotRequirement == item.DominantIngotType && currentTask.MinQuality <= item.IngotQuality)
                {
                    currentTaskStatus.QuantityCompleted += item.Quantity;
                }
            }
        }

        // Completion only needs the count to meet the order's Quantity; going over it is fine.
        return currentTaskStatus.QuantityCompleted >= currentTask.Quantity;
    }

    internal bool IsBladesmith1TaskComplete()
    {
        // Returns false with no active order on board 1, so the claim method below does nothing.
        BladesmithOrderboardData.BladesmithOrder currentTask = GetBladesmith1Task();

        if (currentTask == null)
        {
            return false;
        }


        PlayerData.OrderboardStatusData.BladesmithOrderStatus currentTaskStatus = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.OrderboardStatusPlayerData.BladesmithOrderStatusData1;

        // UnlockRecipe orders ignore the counter completely: they are done as soon as the weapon
        // id appears in the discovered-weapons dictionary.
        if (currentTask.OrderType == BladesmithOrderboardData.BladesmithRequirementType.UnlockRecipe)
        {
            return FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.DiscoveredWeapons.ContainsKey(currentTask.WeaponId);
        }
        else if (currentTask.OrderType == BladesmithOrderboardData.BladesmithRequirementType.GiveWeapon)
        {
            List<PlayerData.InventoryData> playerInventory = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.InventoryDataItems;
            // As with ingots, the counter is rebuilt from scratch on each check for GiveWeapon
            // orders, replacing any earlier value.
            currentTaskStatus.QuantityCompleted = 0;
            foreach (PlayerData.InventoryData item in playerInventory)
            {
                // Each matching inventory entry counts once (++), not by its Quantity, unlike the
                // ingot check, which adds stack sizes. Short-circuiting means WeaponRef is only
                // read for entries that are weapons, and broken weapons never count.
                if (item.IsWeapon && item.WeaponRef.IsBroken == false && currentTask.WeaponId == item.WeaponRef.WeaponId && currentTask.MinQuality <= item.WeaponRef.Quality)
                {
                    currentTaskStatus.QuantityCompleted++;
                }
            }
        }

        // SellWeapon and CraftWeapon orders reach this line with the counter left as the event
        // hooks set it.
        return currentTaskStatus.QuantityCompleted >= currentTask.Quantity;
    }

    internal bool IsBladesmith2TaskComplete()
    {
        // Same rules as IsBladesmith1TaskComplete, applied to the second bladesmith board's order
        // and status object.
        BladesmithOrderboardData.BladesmithOrder currentTask = GetBladesmith2Task();

        if (currentTask == null)
        {
            return false;
        }

        PlayerData.OrderboardStatusData.BladesmithOrderStatus currentTaskStatus = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.OrderboardStatusPlayerData.BladesmithOrderStatusData2;

        // UnlockRecipe orders on board 2 check the same shared discovered-weapons dictionary, so
        // one unlock can finish matching orders on both boards.
        if (currentTask.OrderType == BladesmithOrderboardData.BladesmithRequirementType.UnlockRecipe)
        {
            return FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.DiscoveredWeapons.ContainsKey(currentTask.WeaponId);
        }
        else if (currentTask.OrderType == BladesmithOrderboardData.BladesmithRequirementType.GiveWeapon)
        {
            List<PlayerData.InventoryData> playerInventory = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.InventoryDataItems;
            // Rebuilds board 2's counter from inventory. Board 1 may count the same weapons,
            // because neither check reserves items.
            currentTaskStatus.QuantityCompleted = 0;
            foreach (PlayerData.InventoryData item in playerInventory)
            {
                if (item.IsWeapon && item.WeaponRef.IsBroken == false && currentTask.WeaponId == item.WeaponRef.WeaponId && currentTask.MinQuality <= item.WeaponRef.Quality)
                {
                    currentTaskStatus.QuantityCompleted++;
                }
            }
        }

        return currentTaskStatus.QuantityCompleted >= currentTask.Quantity;
    }

    internal bool IsBuildingTaskComplete()
    {
        // The order type picks the rule: rank compares enum values, upgrade combines the event
        // counter with fallback level checks, and purchase only asks whether the building is
        // owned.
        BuildingsOrderboardData.BuildingOrder currentTask = GetBuildingTask();

        if (currentTask == null)
        {
            return false;
        }

        switch (currentTask.OrderType)
        {
            // Ranks are compared as their enum integers. For example, a target rank stored as 5 is
            // met once the player's rank is 4 or higher.
            case BuildingsOrderboardData.BuildingRequirementType.PlayerRank:
                {
                    // As task say's currently engaging, we want the previous Player rank for this check
                    return (int)FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.CurrentPlayerRank >= ((int)currentTask.TargetPlayerRank - 1);
                }
            case BuildingsOrderboardData.BuildingRequirementType.BuildingUpgrade:
                {
                    // GetBuildingData returns null for a building the player doesn't own. That is
                    // how ownership is tested here and in the purchase case.
                    PlayerData.BuildingData requiredBuilding = FSGSingleton<PlayerDataManager>.Instance.GetBuildingData(currentTask.BuildingId);
                    PlayerData.OrderboardStatusData.BuildingOrderStatus currentTaskStatus = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.OrderboardStatusPlayerData.BuildingOrderStatusData;
                    // The quick pass needs the named building to be owned and at least one
                    // qualifying upgrade event counted. The owned building's own level isn't
                    // compared at this point.
                    bool isBuildingLevelUpgraded = requiredBuilding != null && currentTaskStatus.QuantityCompleted >= 1;

                    //Special case, if bladesmith
                    if (!isBuildingLevelUpgraded && FSGSingleton<GridManager>.Instance.IsABladesmith(currentTask.BuildingId))
                    {
                        // Fallback for bladesmith orders: it is tried only when the player owns at
                        // least MAX_BLADESMITHS bladesmiths, and then every one of Bladesmith1 to
                        // Bladesmith8 must be at or above the order's level.
                        if (FSGSingleton<PlayerDataManager>.Instance.GetCountOfBladeSmithsOwned() >= GameConstants.MAX_BLADESMITHS)
                        {
                            // The && chain stops at the first bladesmith below the required level.
                            // For example, with a required level of 3, a Bladesmith4 at level 2
                            // makes the result false without reading Bladesmith5 to Bladesmith8.
                            isBuildingLevelUpgraded = FSGSingleton<PlayerDataManager>.Instance.GetBuildingData(Building.Bladesmith1).BuildingLevel >= currentTask.BuildingLevel &&
                                FSGSingleton<PlayerDataManager>.Instance.GetBuildingData(Building.Bladesmith2).BuildingLevel >= currentTask.BuildingLevel &&
                                FSGSingleton<PlayerDataManager>.Instance.GetBuildingData(Building.Bladesmith3).BuildingLevel >= currentTask.BuildingLevel &&
                                FSGSingleton<PlayerDataManager>.Instance.GetBuildingData(Building.Bladesmith4).BuildingLevel >= currentTask.BuildingLevel &&
                                FSGSingleton<PlayerDataManager>.Instance.GetBuildingData(Building.Bladesmith5).BuildingLevel >= currentTask.BuildingLevel &&
                                FSGSingleton<PlayerDataManager>.Instance.GetBuildingData(Building.Bladesmith6).BuildingLevel >= currentTask.BuildingLevel &&
                                FSGSingleton<PlayerDataManager>.Instance.GetBuildingData(Building.Bladesmith7).BuildingLevel >= currentTask.BuildingLevel &&
                                FSGSingleton<PlayerDataManager>.Instance.GetBuildingData(Building.Bladesmith8).BuildingLevel >= currentTask.BuildingLevel;
                            FSGDebug.LogFormat("Player owns all Bladesmiths. Are all Bladesmiths at level {0}? {1}", currentTask.BuildingLevel, isBuildingLevelUpgraded);
                        }
                        else
                        {
                            // The result stays false here; the message only records why the
                            // fallback was skipped.
                            FSGDebug.LogFormat("Player doesn't have all Bladesmiths so no change is task status");
                        }
                    }
                    else if (!isBuildingLevelUpgraded)
                    {
                        // Every non-bladesmith upgrade order that fails the quick pass lands in
                        // this branch. It tests Smelter1 and Smelter2 whatever BuildingId the
                        // order names, and only when Smelter2 is owned.
                        PlayerData.BuildingData requiredBuildingS2 = FSGSingleton<PlayerDataManager>.Instance.GetBuildingData(Building.Smelter2);
                        if (requiredBuildingS2 != null)
                        {
                            // Both smelters must reach the order's level. For example, with a
                            // required level of 2, Smelter1 at 3 and Smelter2 at 1 gives false.
                            isBuildingLevelUpgraded = FSGSingleton<PlayerDataManager>.Instance.GetBuildingData(Building.Smelter1).BuildingLevel >= currentTask.BuildingLevel &&
                                 FSGSingleton<PlayerDataManager>.Instance.GetBuildingData(Building.Smelter2).BuildingLevel >= currentTask.BuildingLevel;
                            FSGDebug.LogFormat("Player owns both Smelters.Are all Smelters at level {0}? {1}", currentTask.BuildingLevel, isBuildingLevelUpgraded);
                        }
                        else
                        {
                            FSGDebug.LogFormat("Player doesn't have Smelter 2 so no change is task status");
                        }
                    }

                    // Gives the quick-pass result, or the fallback result when the quick pass
                    // failed.
                    return isBuildingLevelUpgraded;
                }
            case BuildingsOrderboardData.BuildingRequirementType.BuildingPurchase:
                {
                    // A purchase order is done as soon as the named building is owned, whenever it
                    // was bought.
                    return FSGSingleton<PlayerDataManager>.Instance.GetBuildingData(currentTask.BuildingId) != null;
                }
        }

        // Reached for any order type not handled by the switch; such orders can never be claimed.
        FSGDebug.LogWarningFormat("No support for task type: {0}", currentTask.OrderType);
        return false;
    }

    // ========== TASK EVENT TRIGGERS ==========

    /// <summary>
    /// A new ingot event in the world
    /// Bump event counter if on this type of builds task
    /// </summary>
    internal void AddSellIngotEvent(IngotType ingotType, int quantity, int ingotQuality)
    {
        // Ingot sales only count toward a SellIngot smelter order, and other order types ignore
        // this event. The sold quantity is added in one step, so selling 4 matching ingots at once
        // adds 4.
        FSGDebug.LogFormat("Received Ingot sold event ==> {0}x {1} Quality: {2}", quantity, ingotType, ingotQuality);
        SmelterOrderboardData.SmelterOrder smelterTask = GetSmelterTask();

        if (smelterTask != null && smelterTask.OrderType == SmelterOrderboardData.SmelterRequirementType.SellIngot)
        {
            PlayerData.OrderboardStatusData.SmelterOrderStatus currentTaskStatus = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.OrderboardStatusPlayerData.SmelterOrderStatusData;

            // The type must match exactly and the quality must meet the order's minimum. For
            // example, an order with minimum quality 3 ignores a quality-2 sale but counts a
            // quality-3 one.
            if (smelterTask.IngotRequirement == ingotType && smelterTask.MinQuality <= ingotQuality)
            {
                currentTaskStatus.QuantityCompleted += quantity;
            }

            // This only logs completion. The reward waits until ClaimSmelterTask is called.
            if (IsSmelterTaskComplete())
            {
                FSGDebug.LogFormat("Smelter Task {0} complete.", smelterTask.TaskIndex);
            }
        }
    }

    internal void AddSellWeaponEvent(string weaponId, int quality)
    {
        FSGDebug.LogFormat("Received Weapon sold event ==> {0} Quality: {1}", weaponId, quality);
        // One weapon sale is checked against both bladesmith boards in turn, so if both boards ask
        // for the same weapon, a single sale counts toward each.
        BladesmithOrderboardData.BladesmithOrder bladesmith1Task = GetBladesmith1Task();

        if (bladesmith1Task != null && bladesmith1Task.OrderType == BladesmithOrderboardData.BladesmithRequirementType.SellWeapon)
        {
            PlayerData.OrderboardStatusData.BladesmithOrderStatus currentTaskStatus = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.OrderboardStatusPlayerData.BladesmithOrderStatusData1;

            // Each sale event adds exactly one to the counter, so the event is expected once per
            // weapon.
            if (bladesmith1Task.WeaponId == weaponId && bladesmith1Task.MinQuality <= quality)
            {
                currentTaskStatus.QuantityCompleted++;
            }

            if (IsBladesmith1TaskComplete())
            {
                FSGDebug.LogFormat("Bladesmith 1 Task {0} complete.", bladesmith1Task.TaskIndex);
            }
        }

        // Board 2 is checked whether or not board 1 matched, because the two queues are
        // independent.
        BladesmithOrderboardData.BladesmithOrder bladesmith2Task = GetBladesmith2Task();
        if (bladesmith2Task != null && bladesmith2Task.OrderType == BladesmithOrderboardData.BladesmithRequirementType.SellWeapon)
        {
            PlayerData.OrderboardStatusData.BladesmithOrderStatus currentTaskStatus = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.OrderboardStatusPlayerData.BladesmithOrderStatusData2;

            if (bladesmith2Task.WeaponId == weaponId && bladesmith2Task.MinQuality <= quality)
            {
                currentTaskStatus.QuantityCompleted++;
            }

            if (IsBladesmith2TaskComplete())
            {
                FSGDebug.LogFormat("Bladesmith 2 Task {0} complete.", bladesmith2Task.TaskIndex);
            }
        }
    }

    internal void AddSmeltOreEvent(OreType currentOreType)
    {
        // Counts toward SmeltOre smelter orders only. Each event adds one, whatever amount of ore
        // it stands for.
        FSGDebug.LogFormat("Received Smelted ORE event ==> {0}", currentOreType);

        SmelterOrderboardData.SmelterOrder smelterTask = GetSmelterTask();

        if (smelterTask != null && smelterTask.OrderType == SmelterOrderboardData.SmelterRequirementType.SmeltOre)
        {
            PlayerData.OrderboardStatusData.SmelterOrderStatus currentTaskStatus = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.OrderboardStatusPlayerData.SmelterOrderStatusData;

            // Only the ore type is compared; SmeltOre orders have no quality rule.
            if (smelterTask.OreRequirement == currentOreType)
            {
                currentTaskStatus.QuantityCompleted++;
            }

            if (IsSmelterTaskComplete())
            {
                FSGDebug.LogFormat("Smelter Task {0} complete.", smelterTask.TaskIndex);
            }
        }
    }

    internal void AddUnlockRecipeEvent(string weaponId)
    {
        // The counter doesn't change here, because UnlockRecipe completion reads the
        // discovered-weapons data directly. The event only triggers the completion check and its
        // log on each board.
        BladesmithOrderboardData.BladesmithOrder bladesmith1Task = GetBladesmith1Task();

        if (bladesmith1Task != null && bladesmith1Task.OrderType == BladesmithOrderboardData.BladesmithRequirementType.UnlockRecipe)
        {
            if (IsBladesmith1TaskComplete())
            {
                FSGDebug.LogFormat("Bladesmith 1 Task {0} complete.", bladesmith1Task.TaskIndex);
            }
        }

        BladesmithOrderboardData.BladesmithOrder bladesmith2Task = GetBladesmith2Task();
        if (bladesmith2Task != null && bladesmith2Task.OrderType == BladesmithOrderboardData.BladesmithRequirementType.UnlockRecipe)
        {
            if (IsBladesmith2TaskComplete())
            {
                FSGDebug.LogFormat("Bladesmith 2 Task {0} complete.", bladesmith2Task.TaskIndex);
            }
        }
    }

    internal void AddCraftedWeapon(string weaponId, int quality)
    {
        FSGDebug.LogFormat("Received Weapon Craftedevent ==> {0} - Quality: {1}", weaponId, quality);
        // Counts toward CraftWeapon orders on either bladesmith board, adding one per crafted
        // weapon that meets the weapon id and minimum quality.
        BladesmithOrderboardData.BladesmithOrder bladesmith1Task = GetBladesmith1Task();

        if (bladesmith1Task != null && bladesmith1Task.OrderType == BladesmithOrderboardData.BladesmithRequirementType.CraftWeapon)
        {
            PlayerData.OrderboardStatusData.BladesmithOrderStatus currentTaskStatus = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.OrderboardStatusPlayerData.BladesmithOrderStatusData1;

            if (bladesmith1Task.WeaponId == weaponId && bladesmith1Task.MinQuality <= quality)
            {
                currentTaskStatus.QuantityCompleted++;
            }

            if (IsBladesmith1TaskComplete())
            {
                FSGDebug.LogFormat("Bladesmith 1 Task {0} complete.", bladesmith1Task.TaskIndex);
            }
        }

        // As with sales, one crafted weapon can advance both boards if both ask for it.
        BladesmithOrderboardData.BladesmithOrder bladesmith2Task = GetBladesmith2Task();
        if (bladesmith2Task != null && bladesmith2Task.OrderType == BladesmithOrderboardData.BladesmithRequirementType.CraftWeapon)
        {
            PlayerData.OrderboardStatusData.BladesmithOrderStatus currentTaskStatus = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.OrderboardStatusPlayerData.BladesmithOrderStatusData2;

            if (bladesmith2Task.WeaponId == weaponId && bladesmith2Task.MinQuality <= quality)
            {
                currentTaskStatus.QuantityCompleted++;
            }

            if (IsBladesmith2TaskComplete())
            {
                FSGDebug.LogFormat("Bladesmith 2 Task {0} complete.", bladesmith2Task.TaskIndex);
            }
        }
    }

    internal void AddCraftedIngotEvent(IngotType ingotType, int quantity, int ingotQuality)
    {
        FSGDebug.LogFormat("Received Ingot Craftedevent ==> {0}x {1} Quality: {2}", quantity, ingotType, ingotQuality);
        // Counts toward CraftIngot smelter orders and adds the crafted quantity. For example,
        // crafting 3 matching ingots at quality 2 against an order needing 5 at quality 1 or
        // better raises the counter by 3.
        SmelterOrderboardData.SmelterOrder smelterTask = GetSmelterTask();

        if (smelterTask != null && smelterTask.OrderType == SmelterOrderboardData.SmelterRequirementType.CraftIngot)
        {
            PlayerData.OrderboardStatusData.SmelterOrderStatus currentTaskStatus = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.OrderboardStatusPlayerData.SmelterOrderStatusData;

            if (smelterTask.IngotRequirement == ingotType && smelterTask.MinQuality <= ingotQuality)
            {
                currentTaskStatus.QuantityCompleted += quantity;
            }

            if (IsSmelterTaskComplete())
            {
                FSGDebug.LogFormat("Smelter Task {0} complete.", smelterTask.TaskIndex);
            }
        }
    }

    internal void AddPlayerRankEvent(PlayerRank newPlayerRank)
    {
        // The check below reads CurrentPlayerRank from player data rather than the argument, so it
        // sees the new rank only if player data was updated before this call.
        FSGDebug.LogFormat("Received Player rank event==> {0}", newPlayerRank);

        if (IsBuildingTaskComplete())
        {
            // GetBuildingTask can't be null here, because IsBuildingTaskComplete returns false
            // whenever no building order is active.
            FSGDebug.LogFormat("Building Task {0} complete.", GetBuildingTask().TaskIndex);
        }
    }

    internal void AddUpgradedBuildingEvent(Building currentBuilding, int buildingLevel)
    {
        FSGDebug.LogFormat("Received Upgraded building event ==> {0} - Lvl: {1}", currentBuilding, buildingLevel);
        // Only BuildingUpgrade orders collect upgrade events; the completion check afterwards
        // still runs for every building order type.
        BuildingsOrderboardData.BuildingOrder buildingTask = GetBuildingTask();

        if (buildingTask != null && buildingTask.OrderType == BuildingsOrderboardData.BuildingRequirementType.BuildingUpgrade)
        {
            PlayerData.OrderboardStatusData.BuildingOrderStatus currentTaskStatus = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.OrderboardStatusPlayerData.BuildingOrderStatusData;

            // A smelter order counts an upgrade of either smelter, as long as the new level
            // reaches the order's level. For example, an order naming Smelter2 at level 3 counts
            // Smelter1 reaching level 3.
            if (buildingTask.BuildingId == Building.Smelter1 || buildingTask.BuildingId == Building.Smelter2)
            {
                if (currentBuilding == Building.Smelter1 || currentBuilding == Building.Smelter2)
                {
                    //Special case because either Smelter can count for both.
                    if (buildingTask.BuildingLevel <= buildingLevel)
                    {
                        currentTaskStatus.QuantityCompleted++;
                    }
                }
            }
            else if (FSGSingleton<GridManager>.Instance.IsABladesmith(buildingTask.BuildingId) && FSGSingleton<GridManager>.Instance.IsABladesmith(currentBuilding))
            {
                if (buildingTask.BuildingLevel <= buildingLevel)
                {
                    currentTaskStatus.QuantityCompleted++;
                }
            }
        }

        // Runs for every event, even one that didn't touch the counter, because the fallback level
        // checks can turn true from this upgrade alone.
        if (IsBuildingTaskComplete())
        {
            FSGDebug.LogFormat("Building Task {0} complete.", GetBuildingTask().TaskIndex);
        }
    }

    internal void AddPurchaseOreEvent(OreType currentOreType, int quantity)
    {
        // The format string puts the quantity placeholder first, so the log reads as "quantity x
        // ore type".
        FSGDebug.LogFormat("Received Purchase ORE event ==> {1}x {0}", currentOreType, quantity);

        SmelterOrderboardData.SmelterOrder smelterTask = GetSmelterTask();

        if (smelterTask != null && smelterTask.OrderType == SmelterOrderboardData.SmelterRequirementType.PurchaseOre)
        {
            PlayerData.OrderboardStatusData.SmelterOrderStatus currentTaskStatus = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.OrderboardStatusPlayerData.SmelterOrderStatusData;

            // PurchaseOre orders only compare ore type and add the bought quantity, so buying 10
            // matching ore counts 10.
            if (smelterTask.OreRequirement == currentOreType)
            {
                currentTaskStatus.QuantityCompleted += quantity;
            }

            if (IsSmelterTaskComplete())
            {
                FSGDebug.LogFormat("Smelter Task {0} complete.", smelterTask.TaskIndex);
            }
        }
    }

    internal void AddPurchaseBuildingEvent(Building currentBuilding)
    {
        FSGDebug.LogFormat("Received Purchase Building event ==> {0}", currentBuilding);
        // Purchase orders are judged by ownership alone, so the event only needs to re-run the
        // check; no counter is touched.
        if (IsBuildingTaskComplete())
        {
            FSGDebug.LogFormat("Building Task {0} complete.", GetBuildingTask().TaskIndex);
        }
    }

    // ========== TASK CLAIM | COMPLETION ==========

    internal void ClaimSmelterTask(Vector3 currencySpawnPos, Action OnSuccess)
    {
        // Nothing happens, and OnSuccess isn't called, when the order isn't complete, so the
        // caller gets no callback in that case.
        if (IsSmelterTaskComplete())
        {
            SmelterOrderboardData.SmelterOrder currentTask = GetSmelterTask();

            if (currentTask == null)
            {
                return;
            }

            // The order's coins are granted first and its gems only inside the coin callback.
            // Items are removed and the board advanced only after both grants finish. The second
            // callback given to each AddCurrency call runs OnSuccess but leaves the order in
            // place, so it can be claimed again.
            FSGSingleton<PlayerDataManager>.Instance.AddCurrency(Currency.Coin, currentTask.RewardCoins, () =>
            {
                FSGSingleton<PlayerDataManager>.Instance.AddCurrency(Currency.Gem, currentTask.RewardGems, () =>
                {
                    if (currentTask.OrderType == SmelterOrderboardData.SmelterRequirementType.GiveIngot)
                    {
                        int reward = 0;
                        int quantityCompleted = 0;
                        // This returns every matching stack, sorted lowest quality first, plus the
                        // resale coins for exactly Quantity units. The removal loop below is what
                        // stops at Quantity.
                        List<PlayerData.InventoryData> itemsToRemove = GetMatchingIngotsAndResaleValue(out reward);

                        for (int i = 0; i < itemsToRemove.Count; i++)
                        {
                            PlayerData.InventoryData toRemove = itemsToRemove[i];

                            // quantityCompleted carries across stacks, so units are taken from the
                            // lowest-quality stacks first. For example, an order for 5 with sorted
                            // stacks of 3 and 4 takes all 3 from the first and 2 from the second.
                            while (quantityCompleted < currentTask.Quantity && toRemove.Quantity > 0)
                            {
                                quantityCompleted++;
                                // The inner loop also stops when a stack's Quantity reaches zero,
                                // so it depends on UseInventoryItem lowering that field on the
                                // same object.
                                FSGSingleton<PlayerDataManager>.Instance.UseInventoryItem(toRemove, 1);
                            }
                        }

                        // The given ingots are paid back at their per-unit sell value, with the
                        // coins appearing from the smelter claim button rather than
                        // currencySpawnPos.
                        FSGSingleton<PlayerDataManager>.Instance.AddCurrency(Currency.Coin, reward, null, null, FSGSingleton<UIManager>.Instance.OrderboardScreenUIInstance.SmelterTaskClaimButton.transform.position);
                    }

                    PlayerData.OrderboardStatusData orderboardPlayerStatus = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.OrderboardStatusPlayerData;
                    PlayerData.OrderboardStatusData.SmelterOrderStatus smelterStatusData = orderboardPlayerStatus.SmelterOrderStatusData;

                    // The board moves to its next order before the post-quest dialog plays, so
                    // anything that reads the board during the dialog already sees the next order.
                    smelterStatusData.CurrentTaskId++;
                    smelterStatusData.QuantityCompleted = 0;
                    FSGSingleton<UIManager>.Instance.DialogUIInstance.PlayDialog(currentTask.TaskPostQuestDialogueKey, () =>
                    {
                        // The tutorial index goes up on every claim, inside or outside the
                        // tutorial. IsInFTUE then decides, using the new index, which pre-dialog
                        // comes next.
                        orderboardPlayerStatus.FTUETaskIndex++;
                        FSGSingleton<GridManager>.Instance.RefreshWorldData();

                        if (IsInFTUE) //We are still in FTUE
                        {
                            PlayPredialogForNextFTUETask();

                            OnSuccess();
                            // Subtracting one reports the tutorial task that was just finished,
                            // since the index was already bumped.
                            FSGSingleton<AnalyticsManager>.Instance.SendCustomEvent("FTUETask", new Dictionary<string, object> { { "FTUETask", orderboardPlayerStatus.FTUETaskIndex - 1 } });
                        }
                        else
                        {
                            // Outside the tutorial the smelter board's next order is introduced,
                            // and the analytics index is likewise lowered by one to name the
                            // finished order.
                            ShowSmelterTaskPreDialog();
                            OnSuccess();
                            FSGSingleton<AnalyticsManager>.Instance.SendCustomEvent("SmelterTask", new Dictionary<string, object> { { "TaskIndex", smelterStatusData.CurrentTaskId - 1 } });
                        }
                    });

                }, () =>
                {
                    OnSuccess();
                }, currencySpawnPos);

            }, () =>
            {
                OnSuccess();
            }, currencySpawnPos);
        }
    }

    internal List<PlayerData.InventoryData> GetMatchingIngotsAndResaleValue(out int resaleValue)
    {
        // The out value is set first, so it is 0 on both null returns.
        resaleValue = 0;
        float resaleValueF = 0;
        SmelterOrderboardData.SmelterOrder currentTask = GetSmelterTask();

        if (currentTask == null)
        {
            return null;
        }

        // Collects whole inventory entries. The list isn't trimmed to the order's Quantity; only
        // the resale sum is capped.
        List<PlayerData.InventoryData> itemsToBeRemoved = new List<PlayerData.InventoryData>();

        if (currentTask.OrderType == SmelterOrderboardData.SmelterRequirementType.GiveIngot)
        {
            //filter out any low quality ingots
            List<PlayerData.InventoryData> playerInventory = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.InventoryDataItems;
            // Uses the same match rule as IsSmelterTaskComplete, so the stacks found here are the
            // ones that made the order complete.
            foreach (PlayerData.InventoryData item in playerInventory)
            {
                if (item.IsIngot && currentTask.IngotRequirement == item.DominantIngotType && currentTask.MinQuality <= item.IngotQuality)
                {
                    itemsToBeRemoved.Add(item);
                }
            }

            //Sort the list from the LOWEST quality and CHEAPEST first..
            itemsToBeRemoved = itemsToBeRemoved.OrderBy(item => item.IngotQuality).ToList();
            // Counts units across all stacks, so the resale sum stops after exactly Quantity
            // units. OrderBy is stable, so stacks of equal quality keep their inventory order.
            int totalCompleted = 0;

            for (int i = 0; i < itemsToBeRemoved.Count; i++)
            {
                int totalRemoving = 0;
                PlayerData.InventoryData inv = itemsToBeRemoved[i];
                // SellPrice belongs to the whole stack, so it is split per unit; the 1.0f forces
                // float division. For example, a stack of 3 worth 10 gives 3.33 per unit.
                float singleIngotSellValue = (inv.SellPrice / (inv.Quantity * 1.0f));

                // For example, an order for 5 with stacks of 3 (worth 30, 10 each) and 4 (worth
                // 60, 15 each) adds 3 × 10 + 2 × 15 = 60.
                while (totalCompleted < currentTask.Quantity && totalRemoving < inv.Quantity)
                {
                    totalRemoving++;
                    totalCompleted++;
                    resaleValueF += singleIngotSellValue;
                }
            }

            // Rounds up the float total. For example, 2 units at 3.33 each make 6.67, which
            // becomes 7 coins.
            resaleValue = Mathf.CeilToInt(resaleValueF);
            return itemsToBeRemoved;
        }

        // Non-GiveIngot orders return null; ClaimSmelterTask only calls this method for GiveIngot
        // orders.
        return null;
    }

    internal void ClaimBuildingTask(Vector3 currencySpawnPos, Action OnSuccess)
    {
        // Same claim flow as the smelter board, but building orders give no items, so there is
        // nothing to remove between the gem grant and advancing the board.
        if (IsBuildingTaskComplete())
        {
            BuildingsOrderboardData.BuildingOrder currentTask = GetBuildingTask();

            if (currentTask == null)
            {
                return;
            }

            FSGSingleton<PlayerDataManager>.Instance.AddCurrency(Currency.Coin, currentTask.RewardCoins, () =>
            {
                FSGSingleton<PlayerDataManager>.Instance.AddCurrency(Currency.Gem, currentTask.RewardGems, () =>
                {
                    PlayerData.OrderboardStatusData orderboardPlayerStatus = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.OrderboardStatusPlayerData;
                    PlayerData.OrderboardStatusData.BuildingOrderStatus buildingStatusData = orderboardPlayerStatus.BuildingOrderStatusData;

                    // The board advances before the post-quest dialog, and the next order's
                    // pre-dialog is then picked from the new id.
                    buildingStatusData.CurrentTaskId++;
                    buildingStatusData.QuantityCompleted = 0;

                    FSGSingleton<UIManager>.Instance.DialogUIInstance.PlayDialog(currentTask.TaskPostQuestDialogueKey, () =>
                    {
                        orderboardPlayerStatus.FTUETaskIndex++;
                        FSGSingleton<GridManager>.Instance.RefreshWorldData();

                        if(IsInFTUE) //We are still in FTUE
                        {
                            PlayPredialogForNextFTUETask();

                            OnSuccess();
                            FSGSingleton<AnalyticsManager>.Instance.SendCustomEvent("FTUETask", new Dictionary<string, object> { { "FTUETask", orderboardPlayerStatus.FTUETaskIndex - 1 } });
                        }
                        else
                        {
                            ShowBuildingTaskPreDialog();
                            OnSuccess();
                            // The index is read back after the increment, so subtracting one names
                            // the finished building order.
                            FSGSingleton<AnalyticsManager>.Instance.SendCustomEvent("BuildingTask", new Dictionary<string, object> { { "TaskIndex", orderboardPlayerStatus.BuildingOrderStatusData.CurrentTaskId - 1 } });
                        }
                    });
                }, () =>
                {
                    OnSuccess();
                }, currencySpawnPos);

            }, () =>
            {
                OnSuccess();
            }, currencySpawnPos);
        }
    }

    internal List<PlayerData.InventoryData> GetMatchingWeaponsAndResaleValue(bool isBladesmith1, out int resaleValue)
    {
        resaleValue = 0;
        // The flag picks which board's order is matched: true for board 1, false for board 2.
        BladesmithOrderboardData.BladesmithOrder currentTask = isBladesmith1 ? GetBladesmith1Task() : GetBladesmith2Task();

        if (currentTask == null)
        {
            return null;
        }

        // Like the ingot version, the list holds every matching weapon entry, not just Quantity of
        // them.
        List<PlayerData.InventoryData> itemsToBeRemoved = new List<PlayerData.InventoryData>();

        if (currentTask.OrderType == BladesmithOrderboardData.BladesmithRequirementType.GiveWeapon)
        {
            //filter out any low quality weapons
            List<PlayerData.InventoryData> playerInventory = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.InventoryDataItems;
            foreach (PlayerData.InventoryData item in playerInventory)
            {
                // Same match rule as the bladesmith completion checks, so the count here equals
                // the counter those checks produced.
                if (item.IsWeapon && item.WeaponRef.IsBroken == false && currentTask.WeaponId == item.WeaponRef.WeaponId && currentTask.MinQuality <= item.WeaponRef.Quality)
                {
                    itemsToBeRemoved.Add(item);
                }
            }

            //Sort the list from the LOWEST quality and CHEAPEST first..
            if (itemsToBeRemoved.Count > currentTask.Quantity)
            {
                // Sorting happens only when there are more matches than needed. Otherwise every
                // match is used and the order doesn't matter.
                itemsToBeRemoved = itemsToBeRemoved.OrderBy(item => item.WeaponRef.Quality).ToList();
            }

            // Adds the full SellPrice of the first Quantity entries. For example, an order for 2
            // with sorted entries worth 20, 35 and 50 gives 55.
            for (int i = 0; i < itemsToBeRemoved.Count; i++)
            {
                if (i < currentTask.Quantity)
                {
                    resaleValue += itemsToBeRemoved[i].SellPrice;
                }
            }

            return itemsToBeRemoved;
        }

        return null;
    }

    internal void ClaimBladesmith1Task(Vector3 currencySpawnPos, Action OnSuccess)
    {
        // Pays out only when board 1's order is complete. For a GiveWeapon order, that guarantees
        // at least Quantity matching entries for the indexing below.
        if (IsBladesmith1TaskComplete())
        {
            BladesmithOrderboardData.BladesmithOrder currentTask = GetBladesmith1Task();

            if (currentTask == null)
            {
                return;
            }

            // Coins, then gems, then weapon removal and board advance, each step in the previous
            // step's success callback. Either second callback only reports OnSuccess.
            FSGSingleton<PlayerDataManager>.Instance.AddCurrency(Currency.Coin, currentTask.RewardCoins, () =>
            {
                FSGSingleton<PlayerDataManager>.Instance.AddCurrency(Currency.Gem, currentTask.RewardGems, () =>
                {
                    if (currentTask.OrderType == BladesmithOrderboardData.BladesmithRequirementType.GiveWeapon)
                    {
                        int totalResaleValue = 0;
                        List<PlayerData.InventoryData> weaponsToRemove = GetMatchingWeaponsAndResaleValue(true, out totalResaleValue);

                        // Takes one unit from each of the first Quantity entries, lowest quality
                        // first when there were extra matches, and pays each one's SellPrice as
                        // coins from the board 1 claim button.
                        for (int i = 0; i < currentTask.Quantity; i++)
                        {
                            FSGSingleton<PlayerDataManager>.Instance.UseInventoryItem(weaponsToRemove[i], 1);
                            FSGSingleton<PlayerDataManager>.Instance.AddCurrency(Currency.Coin, weaponsToRemove[i].SellPrice, null, null, FSGSingleton<UIManager>.Instance.OrderboardScreenUIInstance.Bladesmith1TaskClaimButton.transform.position);
                        }
                    }

                    PlayerData.OrderboardStatusData orderboardPlayerStatus = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.OrderboardStatusPlayerData;
                    PlayerData.OrderboardStatusData.BladesmithOrderStatus bladesmithStatusData = orderboardPlayerStatus.BladesmithOrderStatusData1;

                    // Moves board 1 to its next order and clears its counter before the post-quest
                    // dialog.
                    bladesmithStatusData.CurrentTaskId++;
                    bladesmithStatusData.QuantityCompleted = 0;

                    FSGSingleton<UIManager>.Instance.DialogUIInstance.PlayDialog(currentTask.TaskPostQuestDialogueKey, () =>
                    {
                        // As with every claim, the tutorial index is bumped after the dialog, and
                        // IsInFTUE then picks the follow-up.
                        orderboardPlayerStatus.FTUETaskIndex++;
                        FSGSingleton<GridManager>.Instance.RefreshWorldData();

                        if (IsInFTUE) //We are still in FTUE
                        {
                            PlayPredialogForNextFTUETask();

                            OnSuccess();
                            FSGSingleton<AnalyticsManager>.Instance.SendCustomEvent("FTUETask", new Dictionary<string, object> { { "FTUETask", orderboardPlayerStatus.FTUETaskIndex - 1 } });
                        }
                        else
                        {
                            // Outside the tutorial, board 1's next order is introduced with its
                            // own pre-dialog.
                            ShowBladesmith1TaskPreDialog();
                            OnSuccess();
                            FSGSingleton<AnalyticsManager>.Instance.SendCustomEvent("Bladesmith1Task", new Dictionary<string, object> { { "TaskIndex", orderboardPlayerStatus.BladesmithOrderStatusData1.CurrentTaskId - 1 } });
                        }
                    });
                }, () =>
                {
                    OnSuccess();
                }, currencySpawnPos);

            }, () =>
            {
                OnSuccess();
            }, currencySpawnPos);
        }
    }

    internal void ClaimBladesmith2Task(Vector3 currencySpawnPos, Action OnSuccess)
    {
        // Mirrors ClaimBladesmith1Task for board 2: the same ordering of grants, removal, advance
        // and dialog, using board 2's order, status and claim button.
        if (IsBladesmith2TaskComplete())
        {
            BladesmithOrderboardData.BladesmithOrder currentTask = GetBladesmith2Task();

            if (currentTask == null)
            {
                return;
            }

            FSGSingleton<PlayerDataManager>.Instance.AddCurrency(Currency.Coin, currentTask.RewardCoins, () =>
            {
                FSGSingleton<PlayerDataManager>.Instance.AddCurrency(Currency.Gem, currentTask.RewardGems, () =>
                {
                    if (currentTask.OrderType == BladesmithOrderboardData.BladesmithRequirementType.GiveWeapon)
                    {
                        int totalResaleValue = 0;
                        // The false flag makes the helper match against board 2's order.
                        List<PlayerData.InventoryData> weaponsToRemove = GetMatchingWeaponsAndResaleValue(false, out totalResaleValue);

                        for (int i = 0; i < currentTask.Quantity; i++)
                        {
                            FSGSingleton<PlayerDataManager>.Instance.UseInventoryItem(weaponsToRemove[i], 1);
                            FSGSingleton<PlayerDataManager>.Instance.AddCurrency(Currency.Coin, weaponsToRemove[i].SellPrice, null, null, FSGSingleton<UIManager>.Instance.OrderboardScreenUIInstance.Bladesmith2TaskClaimButton.transform.position);
                        }
                    }

                    PlayerData.OrderboardStatusData orderboardPlayerStatus = FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.OrderboardStatusPlayerData;
                    PlayerData.OrderboardStatusData.BladesmithOrderStatus bladesmithStatusData = orderboardPlayerStatus.BladesmithOrderStatusData2;

                    // Only board 2's task id and counter change; board 1 keeps its state.
                    bladesmithStatusData.CurrentTaskId++;
                    bladesmithStatusData.QuantityCompleted = 0;

                    FSGSingleton<UIManager>.Instance.DialogUIInstance.PlayDialog(currentTask.TaskPostQuestDialogueKey, () =>
                    {
                        orderboardPlayerStatus.FTUETaskIndex++;
                        FSGSingleton<GridManager>.Instance.RefreshWorldData();

                        if (IsInFTUE) //We are still in FTUE
                        {
                            PlayPredialogForNextFTUETask();

                            OnSuccess();
                            FSGSingleton<AnalyticsManager>.Instance.SendCustomEvent("FTUETask", new Dictionary<string, object> { { "FTUETask", orderboardPlayerStatus.FTUETaskIndex - 1 } });
                        }
                        else
                        {
                            // Introduces board 2's next order when the tutorial is over.
                            ShowBladesmith2TaskPreDialog();
                            OnSuccess();
                            FSGSingleton<AnalyticsManager>.Instance.SendCustomEvent("Bladesmith2Task", new Dictionary<string, object> { { "TaskIndex", orderboardPlayerStatus.BladesmithOrderStatusData2.CurrentTaskId - 1 } });
                        }
                    });
                }, () =>
                {
                    OnSuccess();
                }, currencySpawnPos);

            }, () =>
            {
                OnSuccess();
            }, currencySpawnPos);
        }
    }

    // ========== PRE-DIALOG WHILE FTUE ==========
    internal void PlayPredialogForNextFTUETask()
    {
        // Not null-checked. The claim callbacks call this only after IsInFTUE returned true, which
        // means a tutorial task exists for the current index.
        FTUEData.FTUETask nextFTUETask = GetFTUETask();
        // The tutorial task's linked board picks which board's current order is introduced next.
        switch (nextFTUETask.CurrentLinkedOrderboard)
        {
            case FTUEData.LinkedOrderboard.BladesmithQuests1:
                ShowBladesmith1TaskPreDialog();
                break;
            case FTUEData.LinkedOrderboard.BladesmithQuests2:
                ShowBladesmith2TaskPreDialog();
                break;
            case FTUEData.LinkedOrderboard.SmelterQuests:
                ShowSmelterTaskPreDialog();
                break;
            case FTUEData.LinkedOrderboard.BuildingQuests:
                ShowBuildingTaskPreDialog();
                break;
            default:
                // An unlisted linked board only logs an error, so no pre-dialog or screen change
                // follows.
                FSGDebug.LogErrorFormat("No support for {0}", nextFTUETask.CurrentLinkedOrderboard);
                break;
        }
    }

    private void ShowBladesmith1TaskPreDialog()
    {
        // With no active order on board 1, the orderboard screen opens straight away and no dialog
        // plays.
        BladesmithOrderboardData.BladesmithOrder currentTask = GetBladesmith1Task();
        if (currentTask == null)
        {
            FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.OrderboardScreen);
            return;
        }

        FSGSingleton<UIManager>.Instance.DialogUIInstance.PlayDialog(currentTask.TaskPreQuestDialogueKey, () =>
        {
            // The first time through, the camera goes to Bladesmith1, the tutorial arrow appears,
            // the flag is set and the orderboard screen opens. After that, the same camera move
            // leads to the HUD instead.
            if (!FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.GameDatas.HasSeenFTUEFirstDialog)
            {
                FSGSingleton<CameraManager>.Instance.FocusOnBuilding(Building.Bladesmith1, () =>
                {
                    FSGSingleton<GridManager>.Instance.GetBuilding(Building.Bladesmith1).ShowTutorialArrow(true);
                    // Setting the flag here makes every later board 1 pre-dialog take the HUD
                    // branch.
                    FSGSingleton<PlayerDataManager>.Instance.PlayerDataInstance.GameDatas.HasSeenFTUEFirstDialog = true;
                    FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.OrderboardScreen);
                    FSGSingleton<AnalyticsManager>.Instance.SendCustomEvent("TutorialFTUEFirstDialog", null);
                });
            }
            else
            {
                FSGSingleton<CameraManager>.Instance.FocusOnBuilding(Building.Bladesmith1, () =>
                {
                    FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.HUD);
                });
            }
        });
    }

    private void ShowBladesmith2TaskPreDialog()
    {
        // With no active order on board 2, the orderboard screen opens directly.
        BladesmithOrderboardData.BladesmithOrder currentTask = GetBladesmith2Task();

        if (currentTask == null)
        {
            FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.OrderboardScreen);
            return;
        }

        FSGSingleton<UIManager>.Instance.DialogUIInstance.PlayDialog(currentTask.TaskPreQuestDialogueKey, () =>
        {
            // Board 2's pre-dialog also selects and focuses Bladesmith1, storing it as the
            // selected building before the camera move reads it back.
            FSGSingleton<GridManager>.Instance.CurrentlySelectedBuilding = Building.Bladesmith1;
            FSGSingleton<CameraManager>.Instance.FocusOnBuilding(FSGSingleton<GridManager>.Instance.CurrentlySelectedBuilding, () =>
            {
                FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.OrderboardScreen);
            });
        });
    }

    private void ShowBuildingTaskPreDialog()
    {
        // With no active building order, the orderboard screen opens directly.
        BuildingsOrderboardData.BuildingOrder currentTask = GetBuildingTask();

        if (currentTask == null)
        {
            FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.OrderboardScreen);
            return;
        }

        FSGSingleton<UIManager>.Instance.DialogUIInstance.PlayDialog(currentTask.TaskPreQuestDialogueKey, () =>
        {
            // Purchase orders go back to the HUD, and upgrade orders focus the named building.
            // PlayerRank orders, like any other type, fall to the default branch.
            switch (currentTask.OrderType)
            {
                case BuildingsOrderboardData.BuildingRequirementType.BuildingPurchase:
                    FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.HUD);
                    break;
                case BuildingsOrderboardData.BuildingRequirementType.BuildingUpgrade:
                    PlayerData.BuildingData ownedBuilding = FSGSingleton<PlayerDataManager>.Instance.GetBuildingData(currentTask.BuildingId);
                    // An unowned building is replaced by Building.None, so the camera isn't sent
                    // to a building the player doesn't own.
                    FSGSingleton<GridManager>.Instance.CurrentlySelectedBuilding = (ownedBuilding == null ? Building.None : currentTask.BuildingId);

                    FSGSingleton<CameraManager>.Instance.FocusOnBuilding(FSGSingleton<GridManager>.Instance.CurrentlySelectedBuilding, () =>
                    {
                        FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.OrderboardScreen);
                    });
                    break;
                default:
                    // Logs a warning for unsupported order types and returns to the HUD.
                    FSGDebug.LogWarningFormat("Not supporting {0}", currentTask.OrderType);
                    FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.HUD);
                    break;
            }
        });
    }

    private void ShowSmelterTaskPreDialog()
    {
        // With no active smelter order, the orderboard screen opens directly.
        SmelterOrderboardData.SmelterOrder currentTask = GetSmelterTask();

        if (currentTask == null)
        {
            FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.OrderboardScreen);
            return;
        }

        FSGSingleton<UIManager>.Instance.DialogUIInstance.PlayDialog(currentTask.TaskPreQuestDialogueKey, () =>
        {
            // Sell, craft and smelt orders all focus Smelter1. Purchase orders open the orderboard
            // and turn on the ore toggle in the shop screen. GiveIngot and any other type fall to
            // the default branch.
            switch (currentTask.OrderType)
            {
                case SmelterOrderboardData.SmelterRequirementType.SellIngot:
                case SmelterOrderboardData.SmelterRequirementType.CraftIngot:
                case SmelterOrderboardData.SmelterRequirementType.SmeltOre:
                    FSGSingleton<GridManager>.Instance.CurrentlySelectedBuilding = Building.Smelter1;
                    FSGSingleton<CameraManager>.Instance.FocusOnBuilding(FSGSingleton<GridManager>.Instance.CurrentlySelectedBuilding, () =>
                    {
                        FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.OrderboardScreen);
                    });
                    break;
                case SmelterOrderboardData.SmelterRequirementType.PurchaseOre:
                    FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.OrderboardScreen);
                    // The toggle is set after the screen change, so the shop screen's ore toggle
                    // is already on when the player goes there.
                    FSGSingleton<UIManager>.Instance.ShopScreenUIInstance.OreToggle.isOn = true;
                    break;
                default:
                    // Reached by GiveIngot orders among others: a warning is logged and the HUD is
                    // shown.
                    FSGDebug.LogWarningFormat("Not supporting {0}", currentTask.OrderType);
                    FSGSingleton<UIManager>.Instance.ShowScreen(UIManager.Screen.HUD);
                    break;
            }
        });
    }
}
