/*
 * Four board directions, unlike Dir, which also has None.
 */
namespace Match3.Game.Gameplay.Core {
    public enum Direction {
        Up,
        Down,
        Left,
        Right
    }
}
