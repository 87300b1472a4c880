/// <summary>
/// The stages of the crafting mini game. Forge to Grind must stay consecutive, because
/// CraftingMiniGameManager moves to the next stage with ++. Idle is 0, the reset state.
/// </summary>
public enum CraftingGameState
{
	Idle,
	Forge,
	CompletedForge,
	Hammer,
	CompletedHammer,
	Quench,
	CompletedQuench,
	Grind,
	TestingHut
}
