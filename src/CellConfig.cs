using System;

/// <summary>
/// Saved form of one cell: the items fixed on the cell (cItemsArr), the items of its holder
/// (itemsArr, the last is the top one), a boat, and links to a river exit and a portal exit (-1 for
/// none).
/// </summary>
[Serializable]
public class CellConfig
{
    public BaseItemConfig[] cItemsArr = new BaseItemConfig[0];
    public BaseItemConfig[] itemsArr = new BaseItemConfig[0];
    public bool haveBoat;
    public int riverExitIndex = -1;
    public int portalExitIndex = -1;
    public Dir riverTeleportExitDir;
    public Dir riverTeleportEnterDir;
}
