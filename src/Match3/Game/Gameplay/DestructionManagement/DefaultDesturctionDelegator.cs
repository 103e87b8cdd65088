/*
 * Accepts every tile and cell and hands each destruction to the
 * DefaultDestructionPresentationHandler obtained from the GameplayController. Initialize must run
 * before Destroy, or presentationHandler is null.
 */
using Match3.Foundation.Base;
using Match3.Game.Gameplay.Core;
using UnityEngine;

namespace Match3.Game.Gameplay.DestructionManagement {
    public class DefaultDesturctionDelegator : DesturctionHandler {
        private DefaultDestructionPresentationHandler
            presentationHandler;
        public void Initialize(GameplayController gpc) {
            presentationHandler = gpc.GetPresentationHandler<DefaultDestructionPresentationHandler>();
        }

        /// <summary>
        /// Returns true for any input, so the presentation handler's own DoesAccept filter is not
        /// consulted on this path.
        /// </summary>
        public bool DoesAccept(Tile tile) {
            return true;
        }

        public bool DoesAccept(Cell cell) {
            return true;
        }

        public void Destroy(Tile tile, System.Action<Tile> onComplete) {
            presentationHandler.Destroy(tile, onComplete);
        }

        public void Destroy(Cell cell, System.Action<Cell> onCompleted) {
            presentationHandler.Destroy(cell, onCompleted);
        }

        /// <summary>
        /// Holds no state of its own, so there is nothing to clear.
        /// </summary>
        public void Clear() {
        }
    }
}
