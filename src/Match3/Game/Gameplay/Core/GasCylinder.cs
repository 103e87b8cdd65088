namespace Match3.Game.Gameplay.Core {
    /// <summary>
    /// A gas cylinder of one color that goes off when its countdown runs out.
    /// </summary>
    public class GasCylinder : Tile {
        public readonly ItemColorType color;
        public readonly int countdown;

        public GasCylinder(ItemColorType color, int countdown) {
            this.color = color;
            this.countdown = countdown;
        }
    }
}
