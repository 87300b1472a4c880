/// <summary>
/// Player ranks numbered implicitly in declaration order, Apprentice1 = 0 up to Grandmaster = 12:
/// four three-tier groups, then a single top rank, with each Description repeating the member name
/// verbatim.
/// </summary>
public enum PlayerRank
{
	[System.ComponentModel.Description("Apprentice1")]
	Apprentice1,
	[System.ComponentModel.Description("Apprentice2")]
	Apprentice2,
	[System.ComponentModel.Description("Apprentice3")]
	Apprentice3,
	[System.ComponentModel.Description("Novice1")]
	Novice1,
	[System.ComponentModel.Description("Novice2")]
	Novice2,
	[System.ComponentModel.Description("Novice3")]
	Novice3,
	[System.ComponentModel.Description("Journeyman1")]
	Journeyman1,
	[System.ComponentModel.Description("Journeyman2")]
	Journeyman2,
	[System.ComponentModel.Description("Journeyman3")]
	Journeyman3,
	[System.ComponentModel.Description("Master1")]
	Master1,
	[System.ComponentModel.Description("Master2")]
	Master2,
	[System.ComponentModel.Description("Master3")]
	Master3,
	/// <summary>
	/// Reordering or inserting members changes every later numeric rank value.
	/// </summary>
	[System.ComponentModel.Description("Grandmaster")]
	Grandmaster
};
