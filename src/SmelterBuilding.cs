using UnityEngine;

/// <summary>
/// Don't need this class but it might come in handy
/// </summary>
public class SmelterBuilding : BaseItem
{
}
