using System;

namespace Match3.Game.NeighborhoodChallenge
{
    /// <summary>
    /// One challenge as the server describes it: its name, when it runs and its reward tiers.
    /// </summary>
    public class ChallengeData
    {
        public string name;
        public DateTime startTime;
        public DateTime endTime;
        public ChallengeReward[] rewards;
    }
}
