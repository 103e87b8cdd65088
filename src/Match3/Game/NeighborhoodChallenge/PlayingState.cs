/*
 * State while a challenge level is played: entering it opens a level through a new level chooser,
 * so each entry starts the first configured level. SubmitScore and ExitGame both send the manager
 * back to the lobby state.
 */
using Match3.Game;
using Match3.Game.UI;
using Match3.Game.NeighborhoodChallenge;
using Match3.Core.Configuration;
using Match3.GridManipulator;
using Match3.Core.RuntimeDataInfo;
using Match3.Core.State.StateArg;
using UnityEngine;

namespace Match3.Game.NeighborhoodChallenge
{
    public class PlayingState : ChallengeState
    {
        public PlayingState(NeighborhoodChallengeManager manager) : base(manager)
        {
        }


        public override void OnEntered()
        {
            new NeighborhoodChallengeLevelChooser(manager).StartALevel();
        }


        internal void SubmitScore(int score)
        {
            manager.GoToState<InLobbyState>();
        }

        internal void ExitGame()
        {
            manager.GoToState<InLobbyState>();
        }
    }
}
