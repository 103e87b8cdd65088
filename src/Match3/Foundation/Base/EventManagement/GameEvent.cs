namespace Match3.Foundation.Base.EventManagement {
    /// <summary>
    /// Base of everything that is announced through the EventManager.
    /// </summary>
    public abstract class GameEvent {
    }
}
