/// <summary>
/// Item data of each piece kind. A kind without parameters (vase, waste, mug, walls, portals, ...)
/// uses ItemData itself.
/// </summary>
public class ItemData : IItemData
{
    /// <summary>
    /// Fixed at construction. Each subclass passes its own kind to the base constructor, so
    /// GetItemType needs no switch.
    /// </summary>
    private readonly ItemType itemType;

    public ItemData(ItemType itemType)
    {
        this.itemType = itemType;
    }

    public ItemType GetItemType()
    {
        return itemType;
    }
}

public class PrimaryItemData : ItemData
{
    /// <summary>
    /// The private setter means the value is set once by the constructor and only read after that.
    /// </summary>
    public PrimaryItemType PrimaryType { get; private set; }

    public PrimaryItemData(PrimaryItemType primaryType) : base(ItemType.PrimaryItem)
    {
        PrimaryType = primaryType;
    }
}

public class MatchItemData : ItemData
{
    public ItemColorType ColorType { get; private set; }

    public MatchItemData(ItemColorType colorType) : base(ItemType.MatchItem)
    {
        ColorType = colorType;
    }
}

/// <summary>
/// Carries a colour as well as the explosive kind. BaseItemConfig fills both from one saved piece.
/// </summary>
public class ExplosiveItemData : ItemData
{
    public ExplosiveItemType ExplosiveType { get; private set; }
    public ItemColorType ColorType { get; private set; }

    public ExplosiveItemData(ExplosiveItemType explosiveType, ItemColorType colorType) : base(ItemType.ExplosiveItem)
    {
        ExplosiveType = explosiveType;
        ColorType = colorType;
    }
}

public class RainbowItemData : ItemData
{
    /// <summary>
    /// Has no fields of its own; it only fixes the kind to RainbowItem.
    /// </summary>
    public RainbowItemData() : base(ItemType.RainbowItem)
    {
    }
}

public class EntranceItemData : ItemData
{
    public bool CanMugEnter { get; private set; }

    public EntranceItemData(bool canMugEnter) : base(ItemType.EntranceItem)
    {
        CanMugEnter = canMugEnter;
    }
}

public class ChainItemData : ItemData
{
    /// <summary>
    /// Copied from the saved level as it is; no range is enforced here.
    /// </summary>
    public int Level { get; private set; }

    public ChainItemData(int level) : base(ItemType.ChainItem)
    {
        Level = level;
    }
}

public class GrassItemData : ItemData
{
    public int Level { get; private set; }

    public GrassItemData(int level) : base(ItemType.GrassItem)
    {
        Level = level;
    }
}

public class IceItemData : ItemData
{
    public int Level { get; private set; }

    public IceItemData(int level) : base(ItemType.IceItem)
    {
        Level = level;
    }
}

public class RockItemData : ItemData
{
    public int Level { get; private set; }

    public RockItemData(int level) : base(ItemType.RockItem)
    {
        Level = level;
    }
}

public class WoodItemData : ItemData
{
    /// <summary>
    /// Wood is the only layered kind that also carries a colour. Chain, grass, ice and rock carry a
    /// level only.
    /// </summary>
    public int Level { get; private set; }
    public ItemColorType ColorType { get; private set; }

    public WoodItemData(int level, ItemColorType colorType) : base(ItemType.WoodItem)
    {
        Level = level;
        ColorType = colorType;
    }
}

public class ExtraMoveItemData : ItemData
{
    /// <summary>
    /// Copied from the saved moveCount. LevelManager.CreateExtraMoveEffect adds such a count to
    /// Moves.
    /// </summary>
    public int MoveCount { get; private set; }

    public ExtraMoveItemData(int moveCount) : base(ItemType.ExtraMoveItem)
    {
        MoveCount = moveCount;
    }
}
