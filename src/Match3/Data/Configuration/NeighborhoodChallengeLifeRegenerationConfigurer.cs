/*
 * Holds designer-set life settings for the neighborhood challenge and applies them to a
 * RegenerativeLife when the ConfigurationManager configures one.
 */
using Match3.Foundation.Base.Configuration;
using Match3.Foundation.Unity.Configuration;
using Match3.Game.NeighborhoodChallenge;

namespace Match3.Data.Configuration {
    public class NeighborhoodChallengeLifeRegenerationConfigurer : ScriptableConfiguration,
        Configurer<RegenerativeLife> {
        public int maxLife;
        public float regenerationDurationInSeconds;


        /// <summary>
        /// Order matters only if RegenerativeLife's setters depend on each other; here the max is
        /// set before the regeneration duration.
        /// </summary>
        public void Configure(RegenerativeLife entity) {
            entity.SetMaxLife(maxLife);
            entity.SetRegenerationDurationInSeconds(regenerationDurationInSeconds);
        }

        /// <summary>
        /// Registers under RegenerativeLife, so this asset is the configurer the manager uses for
        /// that type.
        /// </summary>
        public override void RegisterSelf(ConfigurationManager manager) {
            manager.Register<RegenerativeLife>(this);
        }
    }
}
