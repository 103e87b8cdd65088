/*
 * State before login: entering it does nothing, and onSuccessFull logs the response and then moves
 * the manager to the lobby state.
 */
using UnityEngine;

namespace Match3.Game.NeighborhoodChallenge
{
    public class NotLoggedState : ChallengeState
    {
        public NotLoggedState(NeighborhoodChallengeManager manager) : base(manager)
        {
        }


        public override void OnEntered()
        {
        }

        private void onSuccessFull(string response)
        {
            Debug.Log(response);
            manager.GoToState<InLobbyState>();
        }

        /// <summary>
        /// Builds a request holding only the relative URL set here.
        /// </summary>
        private Network.HTTPRequest CreateLogInHttpRequest() => new Network.HTTPRequestBuilder().SetURL("LogIn").Build();
    }
}
