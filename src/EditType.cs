/// <summary>
/// What clicks on the board edit in the level editor; None is play.
/// </summary>
public enum EditType
{
    None,
    Items,
    MainBorder,
    RiverBorder
}
