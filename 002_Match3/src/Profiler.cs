using System;

/// <summary>
/// The player's profile: boosters owned and chosen for the next level (0 two bombs, 1 a rainbow, 2 a
/// rainbow and a dynamite), and powerups owned.
/// </summary>
[Serializable]
public class Profiler
{
    public bool[] isBoosterSelected = new bool[3];
    public int[] boosterCounts = new int[3];
    public int[] powerupCounts = new int[1];

    public void ChangeBoosterCount(int boosterIndex, int amount)
    {
        boosterCounts[boosterIndex] += amount;
    }

    public void ChangePowerupCount(int powerupIndex, int amount)
    {
        powerupCounts[powerupIndex] += amount;
    }
}
