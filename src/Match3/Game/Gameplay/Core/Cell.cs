namespace Match3.Game.Gameplay.Core {
    /// <summary>
    /// A layer of the board at one position; cells are stacked in a CellStack.
    /// </summary>
    public class Cell {
    }
}
