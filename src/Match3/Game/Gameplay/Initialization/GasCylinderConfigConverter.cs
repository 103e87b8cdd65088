/*
 * Turns a gas cylinder's static board config into a tile. The color comes from the static config
 * and the countdown from BoardConfig, so the dynamic config does not affect the result.
 */
using System.Collections.Generic;
using Match3.Foundation.Base.Utility;
using Match3.Game.Gameplay.Core;
using Match3.Game.Gameplay.Factories;

namespace Match3.Game.Gameplay.Initialization {
    public class GasCylinderConfigConverter : DynamicConfigCleaner<GasCylinderConfig, GasCylinderDynamicConfig> {
        public GasCylinderConfigConverter(BoardConfig boardConfig, TileFactory tileFactory,
            List<GasCylinderDynamicConfig> dynamicConfigs) : base(boardConfig, tileFactory, dynamicConfigs) {
        }

        /// <summary>
        /// Every gas cylinder gets the same board-wide TEMPORARY_InBoardGasCylinderStartCountdown
        /// value, whatever the dynamic config holds.
        /// </summary>
        protected override Tile CreateFrom(GasCylinderConfig staticConfig, GasCylinderDynamicConfig dynamicConfig) {
            return tileFactory.CreateGasCylinder(staticConfig.color,
                boardConfig.TEMPORARY_InBoardGasCylinderStartCountdown);
        }
    }
}
