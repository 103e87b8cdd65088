using System.Collections.Generic;
using System.Linq;
using Match3.Game.Gameplay.DestructionManagement;
using Match3.Presentation.Gameplay;

namespace Match3.Game.Gameplay {
    /// <summary>
    /// Holds the board config and the presentation factories of the board in play, and creates and
    /// initializes its destruction handlers.
    /// </summary>
    public class GameplayController {
        private readonly CellPresentetionFactory cellPresentetionFactory;
        private readonly DestructionPresentetionFactory destructionPresentetionFactory;
        private readonly List<DesturctionHandler> handlers = new List<DesturctionHandler>();

        public BoardConfig BoardConfig { get; }

        /// <summary>
        /// The handlers are created first and initialized afterwards, so each can find the others.
        /// </summary>
        public GameplayController(BoardConfig boardConfig, CellPresentetionFactory cellPresentetionFactory,
            DestructionPresentetionFactory destructionPresentetionFactory) {
            BoardConfig = boardConfig;
            this.cellPresentetionFactory = cellPresentetionFactory;
            this.destructionPresentetionFactory = destructionPresentetionFactory;
            handlers.Add(new DefaultDestructionPresentationHandler());
            handlers.Add(new DefaultDesturctionDelegator());
            foreach (var handler in handlers) {
                handler.Initialize(this);
            }
        }

        public CellPresentetionFactory GetCellPresentetionFactory() {
            return cellPresentetionFactory;
        }

        public DestructionPresentetionFactory GetDestructionPresentetionFactory() {
            return destructionPresentetionFactory;
        }

        public T GetPresentationHandler<T>() where T : DesturctionHandler {
            return handlers.OfType<T>().First();
        }
    }
}
