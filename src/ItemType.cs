/// <summary>
/// Kind of a board piece; every item presenter reports one and every item data carries one.
/// </summary>
public enum ItemType
{
    PrimaryItem,
    MatchItem,
    ExplosiveItem,
    RainbowItem,
    EntranceItem,
    MugEnterItem,
    MugExitItem,
    MugItem,
    PortalEnterItem,
    PortalExitItem,
    Wall_HorizontalIem,
    Wall_VerticalItem,
    Forbidden_Rainbow,
    GrassItem,
    IceItem,
    ChainItem,
    RockItem,
    VaseItem,
    WasteItem,
    WoodItem,
    ExtraMoveItem
}
