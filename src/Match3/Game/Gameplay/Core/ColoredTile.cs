namespace Match3.Game.Gameplay.Core {
    /// <summary>
    /// A tile of one color, the kind that is matched.
    /// </summary>
    public class ColoredTile : Tile {
        public readonly ItemColorType color;

        public ColoredTile(ItemColorType color) {
            this.color = color;
        }
    }
}
