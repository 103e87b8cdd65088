namespace Match3.Game.Gameplay.Core {
    /// <summary>
    /// A vacuum cleaner that sets off in its direction once targetAmount tiles of targetColor are
    /// collected; priority orders cleaners that are ready together.
    /// </summary>
    public class VacuumCleaner : Tile {
        public readonly ItemColorType targetColor;
        public readonly int targetAmount;
        public readonly Direction direction;
        public readonly int priority;

        public VacuumCleaner(ItemColorType targetColor, int targetAmount, Direction direction, int priority) {
            this.targetColor = targetColor;
            this.targetAmount = targetAmount;
            this.direction = direction;
            this.priority = priority;
        }
    }
}
