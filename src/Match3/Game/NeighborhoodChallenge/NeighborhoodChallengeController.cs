namespace Match3.Game.NeighborhoodChallenge
{
    /// <summary>
    /// Base for the controllers that run a piece of the challenge's work for the manager.
    /// </summary>
    public abstract class NeighborhoodChallengeController
    {
        protected NeighborhoodChallengeManager manager;

        protected NeighborhoodChallengeController(NeighborhoodChallengeManager manager)
        {
            this.manager = manager;
        }
    }
}
