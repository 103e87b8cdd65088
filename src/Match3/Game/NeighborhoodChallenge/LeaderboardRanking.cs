using System;

namespace Match3.Game.NeighborhoodChallenge
{
    /// <summary>
    /// One row of a challenge's leaderboard, filled by JsonUtility from the server's answer.
    /// </summary>
    [Serializable]
    public class LeaderboardRanking
    {
        public int rank;
        public string username;
        public int score;
    }
}
