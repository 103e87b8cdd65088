using System;
using System.Collections.Generic;
using Match3.Foundation.Base.ServiceLocating;

namespace Match3.Foundation.Base.EventManagement {
    /// <summary>
    /// Hands each propagated event, with its sender, to every listener in the order they were added.
    /// </summary>
    public class EventManager : Service {
        private readonly List<Action<GameEvent, object>> listeners = new List<Action<GameEvent, object>>();

        public void AddListener(Action<GameEvent, object> listener) {
            listeners.Add(listener);
        }

        public void Propagate(GameEvent gameEvent, object sender) {
            foreach (var listener in listeners) {
                listener(gameEvent, sender);
            }
        }
    }
}
