using Match3.Game.Gameplay.Core;

namespace Match3.Game.Gameplay.DestructionManagement {
    /// <summary>
    /// Destroys the tiles and cells it accepts and calls back with each when it is done.
    /// </summary>
    public interface DesturctionHandler {
        void Initialize(GameplayController gpc);
        bool DoesAccept(Tile tile);
        bool DoesAccept(Cell cell);
        void Destroy(Tile tile, System.Action<Tile> onCompleted);
        void Destroy(Cell cell, System.Action<Cell> onCompleted);
        void Clear();
    }
}
