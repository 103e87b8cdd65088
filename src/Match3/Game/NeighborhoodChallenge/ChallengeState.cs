/*
 * Base class for challenge states: each keeps the manager given at construction, exposes it
 * through GetManager, and defines what runs in OnEntered.
 */
using UnityEngine;

namespace Match3.Game.NeighborhoodChallenge
{
    public abstract class ChallengeState
    {
        protected NeighborhoodChallengeManager manager;

        public ChallengeState(NeighborhoodChallengeManager manager)
        {
            this.manager = manager;
        }

        public NeighborhoodChallengeManager GetManager()
        {
            return manager;
        }

        
        public abstract void OnEntered();
    }
}
