namespace Match3.Game.NeighborhoodChallenge
{
    /// <summary>
    /// The player's profile as the server requests see it: the id that names the player.
    /// </summary>
    public interface IUserProfile
    {
        string GlobalUserId { get; }
    }
}
