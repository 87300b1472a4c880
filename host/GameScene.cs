using System;
using System.IO;
using FSG.Log.StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// Builds the game's scene in code, as the engine would load it from the scene file: one object per
	/// singleton, the town with its buildings, the camera and the event system. Everything is built
	/// under an inactive root and then activated, so Awake/OnEnable run in hierarchy order and Start in
	/// the same order on the first frame. The engine stand-in fills each inspector field with a blank
	/// object; this class sets only what it cannot guess: array sizes, ids, shared references, a few
	/// starting values and the data files.
	/// </summary>
	public static class GameScene
	{
		/// <summary>
		/// The TextAsset fields of SettingsManager and the shipped file each one reads.
		/// </summary>
		private static readonly (string Field, string File)[] SETTINGS_FILES =
		{
			("IAPTextAsset", "IAP"),
			("FTUETextAsset", "FTUE"),
			("RankUpTextAsset", "RankUp"),
			("GameDataTextAsset", "GameData"),
			("WeaponDataTextAsset", "WeaponData"),
			("EventsDataTextAsset", "Events"),
			("OreShopDataTextAsset", "OreShop"),
			("DialoguesDataTextAsset", "Dialogues"),
			("IngotShopDataTextAsset", "IngotShop"),
			("SmeltTimeDataTextAsset", "SmeltTime"),
			("BuildingShopDataTextAsset", "BuildingShop"),
			("StorageLevelUpDataTextAsset", "StorageLevelUp"),
			("SmelterLevelUpDataTextAsset", "SmelterLevelUp"),
			("OreSmeltingOddsDataTextAsset", "OreSmeltingOdds"),
			("CraftingMiniGameDataTextAsset", "CraftingMiniGame"),
			("BladesmithLevelUpDataTextAsset", "BladesmithLevelUp"),
			("QualityVsCostMultiplierTextAsset", "QualityVsCostMultiplier"),
			("SmelterOrderboardDataTextAsset", "SmelterOrderboard"),
			("BuildingOrderboardDataTextAsset", "BuildingOrderboard"),
			("BladesmithOrderboard1DataTextAsset", "BladesmithOrderboard1"),
			("BladesmithOrderboard2DataTextAsset", "BladesmithOrderboard2"),
		};

		/// <summary>
		/// The buildings of the town, each a BaseItem under the GridManager.
		/// </summary>
		private static readonly Building[] TOWN =
		{
			Building.Bladesmith1, Building.Bladesmith2, Building.Bladesmith3, Building.Bladesmith4,
			Building.Bladesmith5, Building.Bladesmith6, Building.Bladesmith7, Building.Bladesmith8,
			Building.Smelter1, Building.Smelter2, Building.Storage, Building.Tavern, Building.Arena,
		};

		/// <summary>
		/// Reads one shipped settings table as the TextAsset the scene would hold.
		/// </summary>
		public static TextAsset LoadSettingsFile(string name)
		{
			return new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Data", "Settings", name + ".csv"))) { name = name };
		}

		/// <summary>
		/// Builds and activates the scene. The player loop (Engine.Frame) then runs it.
		/// </summary>
		public static void Build()
		{
			// The logs web service the game posts to is the loopback stand-in, never the address the code names.
			Environment.SetEnvironmentVariable(LogsService.URL_VARIABLE, LogsService.Start());

			var root = new GameObject("Scene");
			root.SetActive(false);

			// Settings first: its Awake parses the bundled tables that the others read.
			var settings = Add<SettingsManager>(root);
			foreach (var (field, file) in SETTINGS_FILES)
			{
				typeof(SettingsManager).GetField(field).SetValue(settings, LoadSettingsFile(file));
			}

			// PlayerDataManager before the UI: its Start loads the player that UIManager.Start and the
			// HUD read.
			Add<PlayerDataManager>(root);
			Add<PlayFabManager>(root);
			Add<AnalyticsManager>(root);
			Add<ApplicationManager>(root);
			Add<AudioManager>(root);
			var resources = Add<ResourceLoadingManager>(root);
			Add<OrderboardManager>(root);
			Add<GameEventsManager>(root);
			Add<LocalNotificationsManager>(root);
			Add<IAPManager>(root);
			Add<AdsManager>(root);
			Add<AutoTextTyper>(root);

			resources.BannerLevels = Sprites("Banners/Level", 10);
			resources.PlayerRankBadges = Sprites("Badges/Rank", Enum.GetValues(typeof(PlayerRank)).Length);

			BuildTown(root);

			var camera = Add<CameraManager>(root);
			// The town art is the renderer stand-in's 20 x 20 box around the origin; its corners bound the camera.
			camera.TopLeftMarker.position = new Vector3(-10f, 10f, 0f);
			camera.BottomRightMarker.position = new Vector3(10f, -10f, 0f);

			var eventSystem = new GameObject("EventSystem");
			eventSystem.transform.SetParent(root.transform);
			eventSystem.AddComponent<EventSystem>();
			eventSystem.AddComponent<CustomStandaloneInputModule>();

			var ui = Add<UIManager>(root);
			ui.DialogUIInstance.DialogBoxes = Children<DialogBox>(ui.DialogUIInstance, Enum.GetValues(typeof(NPC)).Length);
			ui.IAPUIInstance.CoinPurchaseElements = Children<IAPScreenElement>(ui.IAPUIInstance, 6);
			ui.IAPUIInstance.GemPurchaseElements = Children<IAPScreenElement>(ui.IAPUIInstance, 6);
			ui.GameEventUIInstance.EventBannerSprites = Sprites("Events/Banner", Enum.GetValues(typeof(EventsData.GameEventType)).Length);
			ui.CustomerSupportUIInstance.QuitButtons = Children<UnityEngine.UI.Button>(ui.CustomerSupportUIInstance, 1);
			// The credits panel starts closed: the settings' close button leaves the screen only then.
			ui.SettingsUIInstance.CreditsBlockerBg.gameObject.SetActive(false);
			// The HUD counts its currencies up from the numbers its texts show.
			ui.HUDUIInstance.CoinsText.text = "0";
			ui.HUDUIInstance.GemsText.text = "0";
			// Granted coins and gems grow in place, then fly to the HUD counters.
			ui.FloatingAnimationsInstance.CurrencyAnimationIntroDuration = 0.3f;
			ui.FloatingAnimationsInstance.CurrencyAnimationPositionDuration = 0.7f;
			// Each screen's tabs share a ToggleGroup: a tab that turns on turns the others off.
			Group(ui.ShopScreenUIInstance.OreToggle, ui.ShopScreenUIInstance.IngotToggle, ui.ShopScreenUIInstance.BuidlingsToggle);
			Group(ui.IAPUIInstance.BuyCoinsToggle, ui.IAPUIInstance.BuyGemsToggle);
			Group(ui.RecipeScreenUIInstance.IronToggle, ui.RecipeScreenUIInstance.SteelToggle, ui.RecipeScreenUIInstance.BronzeToggle);
			var crafting = ui.CraftingMiniGameManagerInstance;
			crafting.HammeringAnimators = Children<Animator>(crafting, 1);
			crafting.WeaponNegativeImagesAlphaOverTime = Children<AlphaOverTime>(crafting, 1);
			crafting.FireParticleSystems = Children<ParticleSystem>(crafting, 1);
			// The action button's image takes the presses.
			crafting.ActionButtonImage.gameObject.AddComponent<CraftingActionButton>().ImageInstance = crafting.ActionButtonImage;
			// The bladesmith's two ingot slots: the recipe's ingots and the optional extra weight.
			var bladesmith = ui.BladesmithScreenUIInstance;
			bladesmith.Ingredient1DropZone.CurrentBladeSmithDropZone = BladesmithDropRegion.BladeSmithDropZone.Default;
			bladesmith.ExtraWeightDropZone.CurrentBladeSmithDropZone = BladesmithDropRegion.BladeSmithDropZone.ExtraWeight;
			// The collect button shows only once a blade is done.
			bladesmith.CollectWeaponButton.gameObject.SetActive(false);
			// A rank row's unlocks each stand in their own slot, which an empty unlock hides.
			var rankRow = ui.TavernScreenUIInstance.RankUpElementPrefab;
			foreach (var slot in new[] { 1, 2, 3, 4 })
			{
				var slotObject = new GameObject("UnlockSlot" + slot);
				slotObject.transform.SetParent(rankRow.transform);
				foreach (var field in new[] { "UpgradeItemImage", "UnlockedItemImage", "UnlockedItemText" })
				{
					((Component)typeof(RankUpElement).GetField(field + slot).GetValue(rankRow)).transform.SetParent(slotObject.transform);
				}
			}
			// A prefab is an asset, not a scene object: its template waits under an inactive holder, so its
			// own Awake never runs and each copy wakes where it is placed.
			var prefabs = new GameObject("Prefabs");
			prefabs.transform.SetParent(root.transform);
			prefabs.SetActive(false);
			var templates = new Component[]
			{
				ui.ShopScreenUIInstance.ShopElementUIPrefab, ui.RecipeScreenUIInstance.RecipeElementUIPrefab,
				ui.SmelterScreenUIInstance.SmelterElementUIPrefab, ui.TavernScreenUIInstance.RankUpElementPrefab,
				ui.LeaderboardsUIInstance.LeaderboardRowPrefab, ui.FloatingAnimationsInstance.FloatingImagePrefab,
				ui.BladesmithScreenUIInstance.InventoryUIInstance.InventoryUIElementPrefab,
				ui.SmelterScreenUIInstance.DragToSmeltInstance.InventoryUIInstance.InventoryUIElementPrefab,
			};
			foreach (var template in templates)
			{
				template.transform.SetParent(prefabs.transform);
			}

			// The debug panel opens the same customer-support screen as the settings screen.
			var debug = new GameObject("DebugUI");
			debug.transform.SetParent(root.transform);
			var debugUI = debug.AddComponent<DebugUI>();
			debugUI.CustomerSupportUIInstance.gameObject.SetActive(false);
			UnityEngine.Object.Destroy(debugUI.CustomerSupportUIInstance.gameObject);
			debugUI.CustomerSupportUIInstance = ui.CustomerSupportUIInstance;
			// The panel starts closed; F12 or the corner gesture opens it.
			debugUI.ParentGameObject.SetActive(false);

			root.SetActive(true);
		}

		/// <summary>
		/// The GridManager gathers its BaseItem children in Awake, so they are added before the root
		/// is activated. The buildings stand in rows of five inside the town art, each at its own place.
		/// </summary>
		private static void BuildTown(GameObject root)
		{
			var grid = new GameObject("Town");
			grid.transform.SetParent(root.transform);
			for (int place = 0; place < TOWN.Length; place++)
			{
				var item = new GameObject(TOWN[place].ToString());
				item.transform.SetParent(grid.transform);
				item.transform.position = new Vector3(-8f + 4f * (place % 5), 6f - 6f * (place / 5), 0f);
				item.AddComponent<PolygonCollider2D>();
				item.AddComponent<BaseItem>().BuildingType = TOWN[place];
			}
			grid.AddComponent<GridManager>();
		}

		private static T Add<T>(GameObject root) where T : Component
		{
			var go = new GameObject(typeof(T).Name);
			go.transform.SetParent(root.transform);
			return go.AddComponent<T>();
		}

		private static void Group(params Toggle[] tabs)
		{
			var group = tabs[0].transform.parent.gameObject.AddComponent<ToggleGroup>();
			foreach (var tab in tabs)
			{
				tab.group = group;
			}
		}

		private static T[] Children<T>(Component owner, int count) where T : Component
		{
			var items = new T[count];
			for (int i = 0; i < count; i++)
			{
				var go = new GameObject(typeof(T).Name + i);
				go.transform.SetParent(owner.transform);
				items[i] = go.AddComponent<T>();
			}
			return items;
		}

		private static Sprite[] Sprites(string path, int count)
		{
			var sprites = new Sprite[count];
			for (int i = 0; i < count; i++)
			{
				sprites[i] = Resources.Load<Sprite>(path + (i + 1));
			}
			return sprites;
		}
	}
}
