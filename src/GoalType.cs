/// <summary>
/// Values index the goal icon array of GoalCounter, so they run from 0 in that array's order.
/// </summary>
public enum GoalType
{
    RedMatchItem,
    GreenMatchItem,
    BlueMatchItem,
    PinkMatchItem,
    PurpleMatchItem,
    YellowMatchItem,
    WasteItem,
    Mug,
    Statue
}
