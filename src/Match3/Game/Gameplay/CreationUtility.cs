/*
 * Builds board content: it attaches tiles and cells to a CellStack, records them in the shared
 * GeneratedObjectsData lists, and announces each creation on the EventManager. TileFactory and
 * EventManager are looked up through the ServiceLocator on every call. CreateTileStack always
 * gives the cell a fresh stack holding the tile, while CreateTile appends to the existing stack
 * and only makes one when none exists.
 */
using Match3.Foundation.Base.EventManagement;
using Match3.Foundation.Base.ServiceLocating;
using Match3.Game.Gameplay.Core;
using Match3.Game.Gameplay.Factories;

namespace Match3.Game.Gameplay {
    public class CreationUtility {
        private GeneratedObjectsData generatedObjectsData;
        public CreationUtility(GeneratedObjectsData generatedObjectsData) {
            this.generatedObjectsData = generatedObjectsData;
        }

        /// <summary>
        /// Raises only TileStackGeneratedEvent, never a TileGeneratedEvent, even though the tile is
        /// also added to generatedObjectsData.tiles.
        /// </summary>
        public void CreateTileStack(Tile tile, CellStack cellStack) {
            // The old stack is destroyed before the new one is assigned, so a cell never ends up
            // holding two stacks.
            if (cellStack.HasTileStack()) {
                cellStack.CurrentTileStack().Destory();
            }

            var tileStack = ServiceLocator.Find<TileFactory>().CreateTileStack();
            tileStack.Push(tile);
            cellStack.SetCurrnetTileStack(tileStack);
            // Positioning happens after the push and assignment, so the whole stack, including the
            // new tile, moves to the cell's position.
            tileStack.SetPosition(cellStack.Position());
            generatedObjectsData.tiles.Add(tile);
            ServiceLocator.Find<EventManager>()
                .Propagate(new SubSystems.General.TileStackGeneratedEvent(tileStack), this);
        }

        public void CreateTile(Tile tile, CellStack cellStack) {
            var tileFactory = ServiceLocator.Find<TileFactory>();
            // An empty cell gets its stack, along with a TileStackGeneratedEvent, before the tile
            // is pushed, so listeners see the stack event before the TileGeneratedEvent.
            if (!cellStack.HasTileStack()) {
                cellStack.SetCurrnetTileStack(tileFactory.CreateTileStack());
                ServiceLocator.Find<EventManager>()
                    .Propagate(new SubSystems.General.TileStackGeneratedEvent(cellStack.CurrentTileStack()), this);
            }

            var tileStack = cellStack.CurrentTileStack();
            tileStack.Push(tile);
            // Repositions the stack on every added tile.
            tileStack.SetPosition(cellStack.Position());
            generatedObjectsData.tiles.Add(tile);
            ServiceLocator.Find<EventManager>()
                .Propagate(new SubSystems.General.TileGeneratedEvent(tileStack, tile), this);
        }


        /// <summary>
        /// Cells are pushed onto the CellStack itself, so several cells can layer in one position.
        /// Unlike tiles, no position is set here.
        /// </summary>
        public void CreateCell(Cell cell, CellStack cellStack) {
            var cellFactory = ServiceLocator.Find<CellFactory>();
            cellStack.Push(cell);
            generatedObjectsData.cells.Add(cell);
            ServiceLocator.Find<EventManager>()
                .Propagate(new SubSystems.General.CellGeneratedEvent(cellStack, cell), this);
        }
    }
}
