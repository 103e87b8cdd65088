/*
 * A Service that builds tiles: each call returns a new instance, and the two special tiles come
 * back typed as plain Tile.
 */
using Match3.Foundation.Base.ServiceLocating;
using Match3.Game.Gameplay.Core;

namespace Match3.Game.Gameplay.Factories {
    public class TileFactory : Service {
        public TileStack CreateTileStack() {
            return new TileStack();
        }

        public Tile CreateGasCylinder(ItemColorType color, int countdown) {
            return new GasCylinder(color, countdown);
        }

        /// <summary>
        /// Arguments pass through unchanged, and nothing is checked here.
        /// </summary>
        public Tile CreateVacuumCleaner(ItemColorType targetColor, int targetAmount, Direction direction, int priority) {
            return new VacuumCleaner(targetColor, targetAmount, direction, priority);
        }
    }
}
