using Match3.Foundation.Base.ServiceLocating;

namespace Match3.Game.Gameplay.Factories {
    /// <summary>
    /// The cell creation service; CreationUtility only looks it up.
    /// </summary>
    public class CellFactory : Service {
    }
}
