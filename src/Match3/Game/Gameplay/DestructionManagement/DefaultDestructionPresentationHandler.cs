/*
 * Plays destruction presentations for colored tiles and light cells, and reports completion
 * through the caller's callback once each presentation finishes. Initialize must run first to
 * fetch the presentation factories and audio offsets from the GameplayController.
 * DefaultDesturctionDelegator forwards its work here.
 */
using Match3.Foundation.Base.DependentExecution;
using Match3.Foundation.Base.Pooling;
using Match3.Foundation.Base.ServiceLocating;
using Match3.Foundation.Unity.Audio;
using Match3.Game.Gameplay;
using Match3.Game.Gameplay.Core;
using Match3.Game.Gameplay.SubSystems.General;
using Match3.Presentation.Gameplay;
using UnityEngine;

namespace Match3.Game.Gameplay.DestructionManagement {
    public class DefaultDestructionPresentationHandler : DesturctionHandler {
        private CellPresentetionFactory cellPresentationFactory;
        float destructionAudioOffset;
        float explosionAudioOffset;
        DestructionPresentetionFactory destructionPresentetionFactory;
        private int pendingDestructionPresentationCount = 0;

        public void Initialize(GameplayController gpc) {
            cellPresentationFactory = gpc.GetCellPresentetionFactory();
            explosionAudioOffset = gpc.BoardConfig.explosionAudioOffset;
            destructionAudioOffset = gpc.BoardConfig.destructionAudioOffset;
            destructionPresentetionFactory = gpc.GetDestructionPresentetionFactory();
        }


        /// <summary>
        /// Only ColoredTile instances qualify; subclasses of ColoredTile also pass the type test.
        /// </summary>
        public bool DoesAccept(Tile tile) {
            return tile is ColoredTile;
        }

        public bool DoesAccept(Cell cell) {
            return cell is LightCell;
        }

        /// <summary>
        /// onCompleted is called with the same tile once the presentation's ExecuteWith invokes its
        /// callback, so completion timing belongs to the presentation.
        /// </summary>
        public void Destroy(Tile tile, System.Action<Tile> onCompleted) {
            destructionPresentetionFactory.GetPresentetionFor(tile
            ).ExecuteWith(() => onCompleted(tile));
        }


        public void Destroy(Cell cell, System.Action<Cell> onCompleted) {
            cellPresentationFactory.GetPresentetionFor(cell).ExecuteWith(()=>onCompleted(cell));
        }

        /// <summary>
        /// Destroys only the tile destruction factory; the cell presentation factory is left as is.
        /// </summary>
        public void Clear() {
            destructionPresentetionFactory.Destroy();
        }
    }
}
