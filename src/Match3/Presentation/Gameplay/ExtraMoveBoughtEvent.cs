/*
 * Event that carries the cost paid for extra moves.
 */
using Match3.Foundation.Base.EventManagement;

namespace Match3.Presentation.Gameplay {
    public class ExtraMoveBoughtEvent : GameEvent {
        public readonly int cost;

        public ExtraMoveBoughtEvent(int cost) {
            this.cost = cost;
        }
    }
}
