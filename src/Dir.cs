/// <summary>
/// The names are the suffixes of the hint animation clips (Guide_Left, ...).
/// </summary>
public enum Dir
{
    None,
    Left,
    Right,
    Up,
    Down
}
