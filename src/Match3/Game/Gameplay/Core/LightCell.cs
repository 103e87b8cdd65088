namespace Match3.Game.Gameplay.Core {
    /// <summary>
    /// A lit cell, put out when it is destroyed.
    /// </summary>
    public class LightCell : Cell {
    }
}
