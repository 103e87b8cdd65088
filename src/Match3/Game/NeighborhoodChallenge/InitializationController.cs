/*
 * Loads the player's starting challenge data in a fixed chain: user name, then all challenges,
 * then the player's active challenges, after which the manager is marked initialized. Each step is
 * started from the previous step's success handler. The handlers are fields, so every Initialize
 * call reassigns their callbacks. No failure callbacks are set here, so they stay no-ops: a failed
 * step ends the chain and SetInitialized is not reached.
 */
namespace Match3.Game.NeighborhoodChallenge
{
    public class InitializationController : NeighborhoodChallengeController
    {
        private UserNameRequestHandler userNameRequestHandler =
            new UserNameRequestHandler();

        private AllChallengesRequestHandler allChallengesRequestHandler =
            new AllChallengesRequestHandler();

        private PlayerActiveChallengesRequestHandler playerActiveChallengeRequestHandler =
            new PlayerActiveChallengesRequestHandler();

        private PlayerNotClaimedChallengeRequestHandler playerNotClaimedChallengeRequestHandler =
            new PlayerNotClaimedChallengeRequestHandler();

        public InitializationController(NeighborhoodChallengeManager manager) : base(manager)
        {
        }

        public void Initialize()
        {
            userNameRequestHandler.onSuccessAction = name =>
            {
                manager.UserInfo().SetName(name);
                allChallengesRequestHandler.Request();
            };

            allChallengesRequestHandler.onSuccessAction = (challenges) =>
            {
                manager.SetActiveChallenges(challenges);
                playerActiveChallengeRequestHandler.Request();
            };

            playerActiveChallengeRequestHandler.onSuccessAction = challengesNames =>
            {
                // With no active challenge the player has no current one.
                if (challengesNames.Count > 0)
                    manager.TrySetPlayerActiveChallenge(challengesNames[0]);
                manager.SetInitialized(true);
            };

            // Must come after all callbacks are wired, since this request starts the chain.
            userNameRequestHandler.Request();
        }
    }
}
