/// <summary>
/// Holds inventory display options. Every filter defaults to showing everything, and dragging is
/// allowed by default.
/// </summary>
public class InventoryFilter
{
    public bool ShowWeapon = true;
    public bool AllowDragging = true;
    
    public OreType ShowOre = OreType.All;

    public IngotType Minor1IngotToShow = IngotType.All;
    public IngotType Minor2IngotToShow = IngotType.All;
    public IngotType DominantIngotToShow = IngotType.All;

    public override string ToString()
    {
        // Omits both minor ingot fields.
        return $"AllowDragging: {AllowDragging}. ShowWeapon:{ShowWeapon}. ShowOre:{ShowOre}. ShowIngot:{DominantIngotToShow}.";
    }
}
