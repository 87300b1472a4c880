/// <summary>
/// Weapon kinds and weapon metals, both starting with None at value zero.
/// </summary>
public enum WeaponType
{
	None,
	Axe,
	Dagger,
	Flamberge,
	Spear,
	Mace,
	VikingSword,
	Rapier,
	Lucerne,
	EnglishSword,
	Kukrid,
	DoubleAxe,
	SwordBreaker
};

public enum WeaponMaterial
{
	None,
	Bronze,
	Iron,
	Steel,
	Copper
};
