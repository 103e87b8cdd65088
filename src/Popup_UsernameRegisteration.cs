using System;
using Match3.Game.NeighborhoodChallenge;
using SeganX;

/// <summary>
/// Asks a player who has no challenge name yet for one and submits it.
/// </summary>
public class Popup_UsernameRegisteration : GameState
{
    RegistrationState registrationState;
    Action<string> onRegistered;

    public void Setup(RegistrationState registrationState, Action<string> onRegistered)
    {
        this.registrationState = registrationState;
        this.onRegistered = onRegistered;
    }

    /// <summary>
    /// The submit button with the typed name; onRegistered gets the name the server stored.
    /// </summary>
    public void Submit(string username)
    {
        registrationState.SubmitName(username, onRegistered);
    }
}
