using UnityEngine;

namespace Match3.Game.NeighborhoodChallenge
{
    /// <summary>
    /// Lives that come back one at a time, one each regeneration duration, up to the maximum.
    /// Time is the engine's Time.time.
    /// </summary>
    public class RegenerativeLife
    {
        private int maxLife;
        private float regenerationDurationInSeconds;
        private int value;
        private float regenerationStartTime;

        /// <summary>
        /// Sets the maximum and fills the lives up to it.
        /// </summary>
        public void SetMaxLife(int maxLife)
        {
            this.maxLife = maxLife;
            value = maxLife;
        }

        public void SetRegenerationDurationInSeconds(float seconds)
        {
            regenerationDurationInSeconds = seconds;
        }

        public int CurrentValue()
        {
            Regenerate();
            return value;
        }

        /// <summary>
        /// 0 while the lives are full.
        /// </summary>
        public int RemainingSecondsToNextRegenation()
        {
            Regenerate();
            if (value >= maxLife)
                return 0;
            return (int)System.Math.Ceiling(regenerationStartTime + regenerationDurationInSeconds - Time.time);
        }

        /// <summary>
        /// Spends one life if there is one; the regeneration clock starts when the lives drop below
        /// the maximum.
        /// </summary>
        public bool TryConsume()
        {
            Regenerate();
            if (value == 0)
                return false;
            if (value == maxLife)
                regenerationStartTime = Time.time;
            value--;
            return true;
        }

        private void Regenerate()
        {
            while (value < maxLife && Time.time >= regenerationStartTime + regenerationDurationInSeconds)
            {
                value++;
                regenerationStartTime += regenerationDurationInSeconds;
            }
        }
    }
}
