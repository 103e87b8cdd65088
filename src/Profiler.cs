using System;
using Match3.Game.NeighborhoodChallenge;

/// <summary>
/// The player's profile: boosters owned and chosen for the next level (0 two bombs, 1 a rainbow, 2 a
/// rainbow and a dynamite), powerups owned, and the id that names the player to the server.
/// </summary>
[Serializable]
public class Profiler : IUserProfile
{
    public string globalUserId = Guid.NewGuid().ToString();
    public bool[] isBoosterSelected = new bool[3];
    public int[] boosterCounts = new int[3];
    public int[] powerupCounts = new int[1];

    public string GlobalUserId
    {
        get { return globalUserId; }
    }

    public void ChangeBoosterCount(int boosterIndex, int amount)
    {
        boosterCounts[boosterIndex] += amount;
    }

    public void ChangePowerupCount(int powerupIndex, int amount)
    {
        powerupCounts[powerupIndex] += amount;
    }
}
