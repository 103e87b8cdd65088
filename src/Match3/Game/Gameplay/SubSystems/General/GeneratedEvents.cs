using Match3.Foundation.Base.EventManagement;
using Match3.Game.Gameplay.Core;

namespace Match3.Game.Gameplay.SubSystems.General {
    /// <summary>
    /// Raised when a new tile stack is attached to a cell.
    /// </summary>
    public class TileStackGeneratedEvent : GameEvent {
        public readonly TileStack tileStack;

        public TileStackGeneratedEvent(TileStack tileStack) {
            this.tileStack = tileStack;
        }
    }

    /// <summary>
    /// Raised when a tile is pushed on a tile stack.
    /// </summary>
    public class TileGeneratedEvent : GameEvent {
        public readonly TileStack tileStack;
        public readonly Tile tile;

        public TileGeneratedEvent(TileStack tileStack, Tile tile) {
            this.tileStack = tileStack;
            this.tile = tile;
        }
    }

    /// <summary>
    /// Raised when a cell is pushed on a cell stack.
    /// </summary>
    public class CellGeneratedEvent : GameEvent {
        public readonly CellStack cellStack;
        public readonly Cell cell;

        public CellGeneratedEvent(CellStack cellStack, Cell cell) {
            this.cellStack = cellStack;
            this.cell = cell;
        }
    }
}
