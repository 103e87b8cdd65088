/*
 * Holds three cached life fields, two starting at -1, next to an Update method that does nothing.
 */
using UnityEngine;

namespace Match3.Game.NeighborhoodChallenge
{
    public class ChallengeLifePolicy
    {
        private int lastLifeRefillTimer = -1;
        private int lastLifeCount = -1;
        private long lastGetLifeTimeCached;


        public void Update()
        {
        }
    }
}
