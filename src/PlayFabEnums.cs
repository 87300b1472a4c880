/*
 * Resource and store enums; IngotType and OreType keep None at zero and an All value just past
 * their last real member, each real member carrying a key string as Description.
 */
using System.ComponentModel;

/// <summary>
/// Enums using explicit numbers.
/// </summary>
public enum IngotType
{   
    None = 0,
	[Description("TinIngotKey")]
    TinIngot = 1,
	[Description("IronIngotKey")]
    IronIngot = 2,
    [Description("BronzeIngotKey")]
    BronzeIngot = 3,
	[Description("CopperIngotKey")]
    CopperIngot = 4,
	[Description("SteelIngotKey")]
    SteelIngot = 5,
	
	All = 6
};

public enum OreType
{
	None = 0,
	[Description("LowGradeOreKey")]
	LowGrade = 1,
	[Description("MidGradeOreKey")]
	MidGrade = 2,
	[Description("HighGradeOreKey")]
	HighGrade = 3,
	
	All = 4
};
/// <summary>
/// Sku uses implicit numbering, coins_1 = 0 through gems_6 = 11, so inserting a member renumbers
/// all later ones.
/// </summary>
public enum Sku
{
	coins_1,
	coins_2,
	coins_3,
	coins_4,
	coins_5,
	coins_6,
	gems_1,
	gems_2,
	gems_3,
	gems_4,
	gems_5,
	gems_6
}
