using Match3.Foundation.Base.ServiceLocating;
using Match3.Game.NeighborhoodChallenge;
using SeganX;

/// <summary>
/// The map screen: the neighborhood challenge is entered from here and leaves back to it.
/// </summary>
public class State_Map : GameState
{
    /// <summary>
    /// The challenge button.
    /// </summary>
    public void OpenNeighborhoodChallenge()
    {
        ServiceLocator.Find<NeighborhoodChallengeManager>().Enter();
    }
}
