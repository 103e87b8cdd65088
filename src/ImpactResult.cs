/// <summary>
/// What an impact did to an item: stop shields the items below, remove takes the item away, explode
/// asks the board to set off the explosive of cellPresenter.
/// </summary>
public struct ImpactResult
{
    public bool stop;
    public bool remove;
    public bool explode;
    public CellPresenter cellPresenter;
}
