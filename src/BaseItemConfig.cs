/*
 * Turns a saved piece into the item data a presenter is set up from, with itemType deciding which
 * of the other fields are read, and makes copies so one piece can be placed in several cells.
 */
using System;

/// <summary>
/// Saved form of one piece: its kind and the few parameters its item data carry. A missing config
/// converts to false.
/// </summary>
[Serializable]
public class BaseItemConfig
{
    public ItemType itemType;
    public ItemColorType colorType;
    public PrimaryItemType primaryType;
    public ExplosiveItemType explosiveType;
    public int level;
    public int moveCount;
    public bool canMugEnter;

    /// <summary>
    /// Each kind reads only its own fields: MatchItem reads colorType, WoodItem reads level and
    /// colorType, ExtraMoveItem reads moveCount, and the rest are ignored. Kinds without a case,
    /// such as MugItem, VaseItem, WasteItem, walls and portals, get a plain ItemData carrying just
    /// the kind.
    /// </summary>
    public IItemData GetItemData()
    {
        switch (itemType)
        {
            case ItemType.PrimaryItem:
                return new PrimaryItemData(primaryType);
            case ItemType.MatchItem:
                return new MatchItemData(colorType);
            case ItemType.ExplosiveItem:
                return new ExplosiveItemData(explosiveType, colorType);
            case ItemType.RainbowItem:
                return new RainbowItemData();
            case ItemType.EntranceItem:
                return new EntranceItemData(canMugEnter);
            case ItemType.ChainItem:
                return new ChainItemData(level);
            case ItemType.GrassItem:
                return new GrassItemData(level);
            case ItemType.IceItem:
                return new IceItemData(level);
            case ItemType.RockItem:
                return new RockItemData(level);
            case ItemType.WoodItem:
                return new WoodItemData(level, colorType);
            case ItemType.ExtraMoveItem:
                return new ExtraMoveItemData(moveCount);
            default:
                return new ItemData(itemType);
        }
    }

    /// <summary>
    /// Shallow copy. Every field is a value type, so the copy shares no state with this config, and
    /// BoardConfig.AddItem_Editor can append a separate copy to each cell.
    /// </summary>
    public BaseItemConfig Clone()
    {
        return (BaseItemConfig)MemberwiseClone();
    }

    /// <summary>
    /// ReferenceEquals compares references only, so the result is a plain null test.
    /// </summary>
    public static implicit operator bool(BaseItemConfig itemConfig)
    {
        return !ReferenceEquals(itemConfig, null);
    }
}
