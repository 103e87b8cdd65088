using System.Collections.Generic;
using UnityEngine;

namespace Match3.Game.Gameplay.Core {
    /// <summary>
    /// The tiles on one cell, bottom first, and the board position they are shown at.
    /// </summary>
    public class TileStack {
        private readonly List<Tile> tiles = new List<Tile>();
        private Vector2Int position;

        public void Push(Tile tile) {
            tiles.Add(tile);
        }

        public IReadOnlyList<Tile> Tiles() {
            return tiles;
        }

        public void SetPosition(Vector2Int position) {
            this.position = position;
        }

        public Vector2Int Position() {
            return position;
        }

        /// <summary>
        /// Removes every tile of the stack.
        /// </summary>
        public void Destory() {
            tiles.Clear();
        }
    }
}
