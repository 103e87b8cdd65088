/// <summary>
/// None is 0 and the six colours follow in the order of the colour prefab arrays, which index by
/// value minus one.
/// </summary>
public enum ItemColorType
{
    None = 0,
    Red,
    Green,
    Blue,
    Pink,
    Purple,
    Yellow
}
