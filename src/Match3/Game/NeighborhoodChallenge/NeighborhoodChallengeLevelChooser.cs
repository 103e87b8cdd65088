/*
 * Opens a challenge level: StartALevel always takes the first entry of the game manager's level
 * configs and passes it with 0 to the manager's OpenLevel.
 */
using Match3.Core.Configuration;

namespace Match3.Game.NeighborhoodChallenge
{
    public class NeighborhoodChallengeLevelChooser
    {
        private NeighborhoodChallengeManager manager;

        public NeighborhoodChallengeLevelChooser(NeighborhoodChallengeManager manager)
        {
            this.manager = manager;
        }
        
        public void StartALevel()
        {
            // An empty config list makes this index throw.
            var firstLevelConfig = Base.gameManager.levelConfigs[0];
            manager.OpenLevel(firstLevelConfig, 0);
        }
    }
}
