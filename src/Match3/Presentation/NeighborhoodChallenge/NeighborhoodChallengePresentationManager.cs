using Match3.Foundation.Base.ServiceLocating;
using Match3.Game.NeighborhoodChallenge;
using Match3.Presentation.Gameplay;
using UnityEngine;
using UnityEngine.Serialization;

namespace Match3.Presentation.NeighborhoodChallenge {
    /// <summary>
    /// Switches screens when the challenge manager changes state: a lobby state opens the lobby
    /// behind a fade, a not-logged state returns to the map, and a registration state opens the
    /// username popup. Init must be called once the NeighborhoodChallengeManager is registered;
    /// other state types are ignored.
    /// </summary>
    public class NeighborhoodChallengePresentationManager : MonoBehaviour {
        public void Init() {
            ServiceLocator.Find<NeighborhoodChallengeManager>().onStateChanged += OnStateChanged;
        }

        private void OnStateChanged(ChallengeState currentState) {
            var lobbyState = currentState as InLobbyState;
            if (lobbyState != null) {
                // The click sound plays at once, while closing popups and opening the lobby wait
                // for the fade callback, so the swap happens inside the transition.
                Base.gameManager.fxPresenter.PlayClickAudio();

                Base.gameManager.stateLoader.Fade(() => {
                    Base.gameManager.ClosePopup(true);
                    Base.gameManager.OpenState<LobbyPresentationState>().Setup(lobbyState);
                });
            } else if (currentState is NotLoggedState) {
                // Unlike the lobby branch, this switch happens immediately without a fade.
                Base.gameManager.ClosePopup(true);
                Base.gameManager.OpenState<State_Map>();
            } else if (currentState is RegistrationState registrationState) {
                // When the popup's callback runs, the manager is moved to InLobbyState; the string
                // argument is not used.
                Base.gameManager.OpenPopup<Popup_UsernameRegisteration>().Setup(registrationState, s => {
                    registrationState.GetManager().GoToState<InLobbyState>();
                });
            }
        }
    }
}
