/*
 * A plain holder of the player's challenge standing, read and written through getter and setter
 * pairs with no checks or side effects.
 */
namespace Match3.Game.NeighborhoodChallenge
{
    /// <summary>
    /// The player's standing in the challenge: name, rank and score in the current challenge.
    /// </summary>
    public class UserInfo
    {
        /// <summary>
        /// This is null or empty until set, and the manager sends such a player to registration
        /// instead of the lobby.
        /// </summary>
        private string name;
        private int rank;
        private int score;
        /// <summary>
        /// The manager sets it to a challenge found among its active ones, and it stays null until
        /// then.
        /// </summary>
        private ChallengeData currentChallenge;

        public string Name()
        {
            return name;
        }

        public void SetName(string name)
        {
            this.name = name;
        }

        public int Rank()
        {
            return rank;
        }

        public void SetRank(int rank)
        {
            this.rank = rank;
        }

        public int Score()
        {
            return score;
        }

        public void SetScore(int score)
        {
            this.score = score;
        }

        public ChallengeData CurrentChallenge()
        {
            return currentChallenge;
        }

        public void SetCurrentChallenge(ChallengeData challenge)
        {
            currentChallenge = challenge;
        }
    }
}
