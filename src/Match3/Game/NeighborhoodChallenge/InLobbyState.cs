/*
 * Lobby state of the challenge flow: it chains the leaderboard requests and sends the manager to
 * the playing state on Play or to the not-logged state on Exit. Each RequestLeaderBoard call
 * builds fresh handlers, so overlapping calls keep separate callbacks. OnEntered does nothing.
 */
using System;
using Match3.Core.Collision;
using Match3.Network;
using Match3.Utilities.Logging;
using UnityEngine;

namespace Match3.Game.NeighborhoodChallenge
{
    public class InLobbyState : ChallengeState
    {
        public InLobbyState(NeighborhoodChallengeManager manager) : base(manager)
        {
        }

        /// <summary>
        /// Fetches rank, then score, then rankings, each from the previous success handler; a failed
        /// request runs onFailure. Rank and score are stored on the user before onSuccussful runs.
        /// </summary>
        public void RequestLeaderBoard(Action<LeaderboardRanking[], ChallengeData, UserInfo> onSuccussful, Action onFailure)
        {
            // Read once and reused for both the rank and score requests; it is null when the user
            // has no current challenge, and is passed on as is.
            var currentChallengeName = manager.UserInfo().CurrentChallenge()?.name;
            var playerRankRequestHandler = new PlayerRankRequestHandler();
            var playerScoreRequestHandler = new PlayerScoreRequestHandler();
            var leaderboardRankingRequestHandler = new LeaderboardRankingsRequestHandler();
            // All three failures lead to the same onFailure, so the caller cannot tell which step
            // failed, and no later request starts after one fails.
            playerRankRequestHandler.onFailureAction = _ => onFailure();
            playerScoreRequestHandler.onFailureAction = _ => onFailure();
            leaderboardRankingRequestHandler.onFailureAction = _ => onFailure();

            // Every handler is wired before the first Request at the end, because each success
            // starts the next request.
            playerRankRequestHandler.onSuccessAction = rank =>
            {
                manager.UserInfo().SetRank(rank);
                playerScoreRequestHandler.Request(currentChallengeName);
            };

            playerScoreRequestHandler.onSuccessAction = score =>
            {
                manager.UserInfo().SetScore(score);
                leaderboardRankingRequestHandler.Request();
            };

            leaderboardRankingRequestHandler.onSuccessAction = rankings =>
            {
                // The current challenge is read again here, so it reflects any change made while
                // the requests were running.
                onSuccussful.Invoke(rankings, manager.UserInfo().CurrentChallenge(), manager.UserInfo());
            };
            playerRankRequestHandler.Request(currentChallengeName);
        }

        public void Play()
        {
            // Entering PlayingState opens a level through its OnEntered.
            manager.GoToState<PlayingState>();
        }

        private HTTPRequest CreateHTTPREquestForLeaderBoard()
        {
            return default(HTTPRequest);
        }

        public override void OnEntered()
        {
        }

        public void Exit()
        {
            manager.GoToState<NotLoggedState>();
        }
    }
}
