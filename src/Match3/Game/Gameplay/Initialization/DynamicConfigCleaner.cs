using System;
using System.Collections.Generic;
using Match3.Game.Gameplay.Core;
using Match3.Game.Gameplay.Factories;

namespace Match3.Game.Gameplay.Initialization {
    /// <summary>
    /// Turns the static config of an item into its tile, together with the dynamic config of the
    /// same cell.
    /// </summary>
    public abstract class DynamicConfigCleaner<TStatic, TDynamic> where TDynamic : DynamicItemConfig {
        protected readonly BoardConfig boardConfig;
        protected readonly TileFactory tileFactory;
        private readonly List<TDynamic> dynamicConfigs;

        protected DynamicConfigCleaner(BoardConfig boardConfig, TileFactory tileFactory, List<TDynamic> dynamicConfigs) {
            this.boardConfig = boardConfig;
            this.tileFactory = tileFactory;
            this.dynamicConfigs = dynamicConfigs;
        }

        /// <summary>
        /// A cell without a dynamic config gets a new one with the defaults of its constructor.
        /// </summary>
        public Tile Convert(TStatic staticConfig, int cellIndex) {
            var dynamicConfig = dynamicConfigs.Find(config => config.cellIndex == cellIndex)
                ?? (TDynamic)Activator.CreateInstance(typeof(TDynamic), cellIndex);
            return CreateFrom(staticConfig, dynamicConfig);
        }

        protected abstract Tile CreateFrom(TStatic staticConfig, TDynamic dynamicConfig);
    }
}
