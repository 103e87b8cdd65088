/*
 * Holds per-cell setup data for dynamic board items. A base class stores the cell index, and
 * serializable subclasses add vacuum-cleaner and gas-cylinder settings with their default values.
 */
using Match3.Game.Gameplay.Core;
using UnityEngine.Scripting;

public class DynamicItemConfig
{
    public int cellIndex;

    /// <summary>
    /// Preserve stops Unity's managed code stripping from removing this constructor.
    /// </summary>
    [Preserve]
    public DynamicItemConfig(int cellIndex)
    {
        this.cellIndex = cellIndex;
    }
}

[System.Serializable]
public class VacuumCleanerDynamicConfig : DynamicItemConfig
{
    public int targetAmount;
    public Direction direction;
    public int priority;

    public VacuumCleanerDynamicConfig(int cellIndex) : base(cellIndex)
    {
        direction = Direction.Up;
        targetAmount = 1;
        priority = 1;
    }
}

[System.Serializable]
public class GasCylinderDynamicConfig : DynamicItemConfig
{
    public int startCountdown;
    [Preserve]
    public GasCylinderDynamicConfig(int cellIndex) : base(cellIndex)
    {
        startCountdown = 1;
    }
}
