/// <summary>
/// The data an item presenter is set up from.
/// </summary>
public interface IItemData
{
    ItemType GetItemType();
}
