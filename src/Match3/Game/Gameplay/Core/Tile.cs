namespace Match3.Game.Gameplay.Core {
    /// <summary>
    /// Anything that sits in a tile stack on top of a cell.
    /// </summary>
    public abstract class Tile {
    }
}
