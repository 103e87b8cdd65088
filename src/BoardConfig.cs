using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Saved form of a board: its width and row-major cells, how entrances spawn, the borders on the
/// cell corners ((height + 1) x (width + 1) each), statues, audio offsets, and the editor settings.
/// </summary>
[Serializable]
public class BoardConfig
{
    public int boardWidth;
    public CellConfig[] cells;
    public ItemCreationConfig itemCreationConfig;
    public BorderConfig[] mainBorderConfigs;
    public BorderConfig[] riverBorderConfigs;
    public List<StatueConfig> statues = new List<StatueConfig>();
    public float explosionAudioOffset;
    public float destructionAudioOffset;
    public int TEMPORARY_InBoardGasCylinderStartCountdown;
    public EditType editMode;
    public bool showIndexes;

    /// <summary>
    /// The level this board belongs to; set when the level starts.
    /// </summary>
    [NonSerialized] public LevelConfig levelConfig;

    /// <summary>
    /// The piece the editor places with AddItem_Editor.
    /// </summary>
    [NonSerialized] public BaseItemConfig editorItem;

    public CellConfig GetCellConfig(int row, int column)
    {
        return cells[row * boardWidth + column];
    }

    /// <summary>
    /// Gives every corner a border config, keeping the saved ones; missing ones are empty (sprite 0).
    /// </summary>
    public void FillBorderConfigs()
    {
        var count = (cells.Length / boardWidth + 1) * (boardWidth + 1);
        mainBorderConfigs = FilledBorderConfigs(mainBorderConfigs, count);
        riverBorderConfigs = FilledBorderConfigs(riverBorderConfigs, count);
    }

    /// <summary>
    /// Puts a copy of the editor's piece on the cell: ground, entrances, exits, portals, walls,
    /// grass and ice go to the cell, the rest on top of its holder.
    /// </summary>
    public void AddItem_Editor(int cellIndex)
    {
        var cellConfig = cells[cellIndex];
        if (IsCellItem(editorItem.itemType))
        {
            cellConfig.cItemsArr = cellConfig.cItemsArr.Append(editorItem.Clone()).ToArray();
        }
        else
        {
            cellConfig.itemsArr = cellConfig.itemsArr.Append(editorItem.Clone()).ToArray();
        }
    }

    /// <summary>
    /// Takes the top piece off the cell: the holder's top item, or, with an empty holder, the last
    /// cell item.
    /// </summary>
    public void RemoveItem_Editor(int cellIndex)
    {
        var cellConfig = cells[cellIndex];
        if (cellConfig.itemsArr.Length > 0)
        {
            cellConfig.itemsArr = cellConfig.itemsArr.Take(cellConfig.itemsArr.Length - 1).ToArray();
        }
        else if (cellConfig.cItemsArr.Length > 0)
        {
            cellConfig.cItemsArr = cellConfig.cItemsArr.Take(cellConfig.cItemsArr.Length - 1).ToArray();
        }
    }

    private static bool IsCellItem(ItemType itemType)
    {
        switch (itemType)
        {
            case ItemType.PrimaryItem:
            case ItemType.EntranceItem:
            case ItemType.MugEnterItem:
            case ItemType.MugExitItem:
            case ItemType.PortalEnterItem:
            case ItemType.PortalExitItem:
            case ItemType.Wall_HorizontalIem:
            case ItemType.Wall_VerticalItem:
            case ItemType.Forbidden_Rainbow:
            case ItemType.GrassItem:
            case ItemType.IceItem:
                return true;
        }

        return false;
    }

    private static BorderConfig[] FilledBorderConfigs(BorderConfig[] borderConfigs, int count)
    {
        var filled = new BorderConfig[count];
        for (int i = 0; i < count; i++)
        {
            filled[i] = borderConfigs != null && i < borderConfigs.Length && borderConfigs[i] != null
                ? borderConfigs[i]
                : new BorderConfig(0, 0);
        }

        return filled;
    }
}
