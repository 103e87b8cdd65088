using Match3.Game.Gameplay.Core;
using UnityEngine;

namespace Match3.Presentation.Gameplay {
    /// <summary>
    /// Makes a new presentation object for each cell, which destroys itself when it has played.
    /// </summary>
    public class CellPresentetionFactory {
        private readonly TimedPresentation prefab;
        private readonly Transform parent;

        public CellPresentetionFactory(TimedPresentation prefab, Transform parent) {
            this.prefab = prefab;
            this.parent = parent;
        }

        public TimedPresentation GetPresentetionFor(Cell cell) {
            var presentation = Object.Instantiate(prefab, parent);
            presentation.onFinished = () => Object.Destroy(presentation.gameObject);
            return presentation;
        }
    }
}
