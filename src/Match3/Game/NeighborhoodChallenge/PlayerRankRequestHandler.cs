namespace Match3.Game.NeighborhoodChallenge
{
    /// <summary>
    /// Reads the player's rank in a challenge; the body is a plain integer such as "3".
    /// </summary>
    public class PlayerRankRequestHandler : GenericServerRequestHandler<int, Void>
    {
        public void Request(string challengeName)
        {
            var request = BaseRequestBuilder("player/get-rank")
                .AddParameters("challengeName", challengeName);
            GenericRequestFromServer(request.Build());
        }

        protected override void TryParseBody(string body)
        {
            onSuccessAction(int.Parse(body));
        }
    }
}
