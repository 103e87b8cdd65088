/*
 * Drives the lobby screen: Setup ties it to an InLobbyState, asks that state for the leaderboard
 * and draws it when it arrives, while Update refreshes the life display every frame. Setup must
 * run before the first Update, since Update reads the manager that Setup looks up.
 */
using Match3.Foundation.Base.ServiceLocating;
using Match3.Foundation.Unity.Base;
using Match3.Game.NeighborhoodChallenge;
using UnityEngine;
using UnityEngine.UI;
using SeganX;

namespace Match3.Presentation.NeighborhoodChallenge {
    /// <summary>
    /// Lobby screen that shows lives and the leaderboard, and forwards play and back actions to
    /// InLobbyState.
    /// </summary>
    public class LobbyPresentationState : GameState {
        public Text lifeText;
        public Text leaderboardText;

        private InLobbyState lobbyState;
        private NeighborhoodChallengeManager neighborhoodChallengeManager;

        public void Setup(InLobbyState lobyState) {
            this.lobbyState = lobyState;
            this.neighborhoodChallengeManager = ServiceLocator.Find<NeighborhoodChallengeManager>();
            // Leaderboard failures are passed to an empty callback, so the text just stays
            // unchanged.
            lobyState.RequestLeaderBoard(ShowLeaderboard, () => { });
        }

        /// <summary>
        /// Shows the player's rank and score, then one line a ranking, for example "1. Azar 900".
        /// </summary>
        private void ShowLeaderboard(LeaderboardRanking[] rankings, ChallengeData challenge, UserInfo userInfo) {
            // The header uses the challenge name and the player's own rank and score, for example
            // "name: rank 3, score 120".
            var text = string.Format("{0}: rank {1}, score {2}", challenge.name, userInfo.Rank(), userInfo.Score());
            foreach (var ranking in rankings)
                text += string.Format("\n{0}. {1} {2}", ranking.rank, ranking.username, ranking.score);
            leaderboardText.text = text;
        }

        /// <summary>
        /// Runs every frame, showing current lives and the seconds left until the next one
        /// regenerates, separated by " : ".
        /// </summary>
        void Update() {
            lifeText.text = string.Format("{0} : {1}", neighborhoodChallengeManager.RegenerativeLife().CurrentValue(),
                neighborhoodChallengeManager.RegenerativeLife().RemainingSecondsToNextRegenation());
        }

        public void Play() {
            lobbyState.Play();
        }

        public override void Back() {
            lobbyState.Exit();
        }
    }
}
