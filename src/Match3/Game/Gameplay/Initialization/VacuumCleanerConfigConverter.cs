/*
 * Turns vacuum cleaner configs into tiles, combining both config sources in one factory call.
 */
using System.Collections.Generic;
using Match3.Game.Gameplay.Core;
using Match3.Game.Gameplay.Factories;
using Match3.Game.Gameplay.Initialization;

namespace Match3.Game.Gameplay.Initialization {
    public class VacuumCleanerConfigConverter : DynamicConfigCleaner<VacuumCleanerConfig, VacuumCleanerDynamicConfig> {
        public VacuumCleanerConfigConverter(BoardConfig boardConfig, TileFactory tileFactory,
            List<VacuumCleanerDynamicConfig> dynamicConfigs) : base(boardConfig, tileFactory, dynamicConfigs) {
        }

        /// <summary>
        /// The target color comes from the static config, while the target amount, direction and
        /// priority come from the dynamic config paired with it.
        /// </summary>
        protected override Tile CreateFrom(VacuumCleanerConfig staticConfig, VacuumCleanerDynamicConfig dynamicConfig) {
            return tileFactory.CreateVacuumCleaner(staticConfig.targetColor, dynamicConfig.targetAmount,
                dynamicConfig.direction, dynamicConfig.priority);
        }
    }
}
