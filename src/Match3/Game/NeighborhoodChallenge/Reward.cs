/*
 * Serializable reward data for challenges: a Reward holds a count, subclasses mark the kind of
 * reward by type alone, and ChallengeReward groups a reward list with start and end bounds.
 */
using System;
using System.Collections.Generic;

namespace Match3.Game.NeighborhoodChallenge {
    [Serializable]
    public class Reward {
        public int count;

        public Reward(int count) {
            this.count = count;
        }
    }
    
    [Serializable]
    public class ChallengeReward{
        public System.Collections.Generic.List<Reward> rewards;
        /// <summary>
        /// start and end are stored as given and never validated or ordered here.
        /// </summary>
        public int start;
        public int end;

        public ChallengeReward(List<Reward> rewards, int start, int end) {
            this.rewards = rewards;
            this.start = start;
            this.end = end;
        }
    }
    /// <summary>
    /// The reward subclasses add no fields; code tells them apart only by their runtime type.
    /// </summary>
    [Serializable]
    public class CoinReward:Reward {
        public CoinReward(int count) : base(count) {
        }
    }
    [Serializable]
    public class DoubleBombBoosterReward:Reward {
        public DoubleBombBoosterReward(int count) : base(count) {
        }
    }
    [Serializable]
    public class RainbowBoosterReward:Reward  {
        public RainbowBoosterReward(int count) : base(count) {
        }
    }
    [Serializable]
    public class TntRainbowBoosterReward:Reward  {
        public TntRainbowBoosterReward(int count) : base(count) {
        }
    }
}
