using System.Collections.Generic;
using Match3.Game.Gameplay.Core;

namespace Match3.Game.Gameplay {
    /// <summary>
    /// The cells and tiles made during play, in the order they were made.
    /// </summary>
    public class GeneratedObjectsData {
        public readonly List<Cell> cells = new List<Cell>();
        public readonly List<Tile> tiles = new List<Tile>();
    }
}
