/*
 * Keeps the cells of one board position in push order, with the first pushed at the bottom, beside
 * a fixed position and an optional tile stack that can be replaced or cleared.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Match3.Game.Gameplay.Core {
    /// <summary>
    /// The cells at one board position, bottom first, and the tile stack on top of them.
    /// </summary>
    public class CellStack {
        private readonly List<Cell> cells = new List<Cell>();
        private readonly Vector2Int position;
        private TileStack tileStack;

        public CellStack(Vector2Int position) {
            this.position = position;
        }

        public void Push(Cell cell) {
            cells.Add(cell);
        }

        /// <summary>
        /// Returns the list itself, not a copy, so later pushes show up in it.
        /// </summary>
        public IReadOnlyList<Cell> Cells() {
            return cells;
        }

        public Vector2Int Position() {
            return position;
        }

        public bool HasTileStack() {
            return tileStack != null;
        }

        public TileStack CurrentTileStack() {
            return tileStack;
        }

        /// <summary>
        /// Passing null detaches the tile stack, and HasTileStack then reports false.
        /// </summary>
        public void SetCurrnetTileStack(TileStack tileStack) {
            this.tileStack = tileStack;
        }
    }
}
