using System.ComponentModel;

/// <summary>
/// Every building of the town. The values are stored in the save file (BuildingData.CurrentBuilding)
/// and in the scene (BaseItem.BuildingType), so they must stay stable. Bladesmith1 to Bladesmith8
/// are 1 to 8 in a row, because BladesmithScreenUI cycles through them by int value. The names are
/// parsed from the settings sheets and build the building sprite paths, and each Description is
/// the localisation term of the building's name.
/// </summary>
public enum Building
{
	/// <summary>
	/// None is 0, so default(Building) reads as no building selected.
	/// </summary>
	[Description("BuildingNone")]
	None = 0,
	[Description("BuildingBladesmith1")]
	Bladesmith1 = 1,
	[Description("BuildingBladesmith2")]
	Bladesmith2 = 2,
	[Description("BuildingBladesmith3")]
	Bladesmith3 = 3,
	[Description("BuildingBladesmith4")]
	Bladesmith4 = 4,
	[Description("BuildingBladesmith5")]
	Bladesmith5 = 5,
	[Description("BuildingBladesmith6")]
	Bladesmith6 = 6,
	[Description("BuildingBladesmith7")]
	Bladesmith7 = 7,
	[Description("BuildingBladesmith8")]
	Bladesmith8 = 8,
	[Description("BuildingSmelter1")]
	Smelter1 = 9,
	[Description("BuildingSmelter2")]
	Smelter2 = 10,
	[Description("BuildingStorage")]
	Storage = 11,
	[Description("BuildingTavern")]
	Tavern = 12,
	[Description("BuildingArena")]
	Arena = 13,
	[Description("BuildingRecipe")]
	Recipe = 14
}
