/// <summary>
/// The ground of a cell. None (no primary item) is the default; the other values index the sprite
/// array of PrimaryItemPresenter.
/// </summary>
public enum PrimaryItemType
{
    None,
    Normal,
    Block,
    Block_Crossable,
    River,
    River_Crossable
}
