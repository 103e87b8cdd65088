/*
 * Event that carries how many extra moves a resumed level grants.
 */
using Match3.Foundation.Base.EventManagement;
using UnityEngine;

namespace Match3.Game.Gameplay {
    public class LevelResumeWithExtraMoveEvent : GameEvent {
        public readonly int extraMoveCount;

        public LevelResumeWithExtraMoveEvent(int extraMoveCount) {
            this.extraMoveCount = extraMoveCount;
        }
    }
}
