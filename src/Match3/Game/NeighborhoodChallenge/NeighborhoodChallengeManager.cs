using System;
using System.Collections.Generic;
using Match3.Foundation.Base.Configuration;
using Match3.Foundation.Base.ServiceLocating;

namespace Match3.Game.NeighborhoodChallenge
{
    /// <summary>
    /// The neighborhood challenge: its states, the player's info, the challenges and the lives.
    /// Each change of state is announced through onStateChanged.
    /// </summary>
    public class NeighborhoodChallengeManager : Service
    {
        public event Action<ChallengeState> onStateChanged = delegate { };

        private readonly Dictionary<Type, ChallengeState> states = new Dictionary<Type, ChallengeState>();
        private ChallengeState currentState;
        private readonly UserInfo userInfo = new UserInfo();
        private readonly RegenerativeLife regenerativeLife = new RegenerativeLife();
        private List<ChallengeData> activeChallenges = new List<ChallengeData>();
        private bool initialized;

        /// <summary>
        /// The ConfigurationManager must be registered first: it configures the lives.
        /// </summary>
        public NeighborhoodChallengeManager()
        {
            foreach (var state in new ChallengeState[]
                { new NotLoggedState(this), new RegistrationState(this), new InLobbyState(this), new PlayingState(this) })
                states[state.GetType()] = state;
            currentState = states[typeof(NotLoggedState)];
            ServiceLocator.Find<ConfigurationManager>().Configure(regenerativeLife);
        }

        /// <summary>
        /// The first entry initializes the challenge from the server; then, and on later entries,
        /// a player without a name goes to the registration and one with a name to the lobby.
        /// </summary>
        public void Enter()
        {
            if (initialized)
                GoToLobbyOrRegistration();
            else
                new InitializationController(this).Initialize();
        }

        public void SetInitialized(bool initialized)
        {
            this.initialized = initialized;
            if (initialized)
                GoToLobbyOrRegistration();
        }

        private void GoToLobbyOrRegistration()
        {
            if (string.IsNullOrEmpty(userInfo.Name()))
                GoToState<RegistrationState>();
            else
                GoToState<InLobbyState>();
        }

        public void GoToState<T>() where T : ChallengeState
        {
            var state = states[typeof(T)];
            currentState = state;
            state.OnEntered();
            onStateChanged(state);
        }

        public ChallengeState CurrentState()
        {
            return currentState;
        }

        public UserInfo UserInfo()
        {
            return userInfo;
        }

        public RegenerativeLife RegenerativeLife()
        {
            return regenerativeLife;
        }

        public void SetUserName(string name)
        {
            userInfo.SetName(name);
        }

        public void SetActiveChallenges(List<ChallengeData> challenges)
        {
            activeChallenges = challenges;
        }

        /// <summary>
        /// Makes the named challenge the player's current one, if it is among the active challenges.
        /// </summary>
        public void TrySetPlayerActiveChallenge(string challengeName)
        {
            var challenge = activeChallenges.Find(c => c.name == challengeName);
            if (challenge != null)
                userInfo.SetCurrentChallenge(challenge);
        }

        /// <summary>
        /// Playing costs a life; without one the player stays in the lobby. When the level ends its
        /// score is submitted (a won level scores the moves left, a lost one nothing) and the
        /// playing state returns to the lobby.
        /// </summary>
        public void OpenLevel(LevelConfig levelConfig, int index)
        {
            var playingState = (PlayingState)currentState;
            if (!regenerativeLife.TryConsume())
            {
                GoToState<InLobbyState>();
                return;
            }

            var game = Base.gameManager.OpenLevel(levelConfig, index);
            game.onLevelEnd = won =>
            {
                var score = won ? game.levelManager.Moves : 0;
                new LevelScoreController(this).SubmitLevelScore(score, () => playingState.SubmitScore(score), playingState.ExitGame);
            };
        }
    }
}
