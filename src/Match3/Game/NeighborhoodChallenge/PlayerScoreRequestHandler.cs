namespace Match3.Game.NeighborhoodChallenge
{
    /// <summary>
    /// Reads the player's total score in a challenge; the body is a plain integer such as "350".
    /// </summary>
    public class PlayerScoreRequestHandler : GenericServerRequestHandler<int, Void>
    {
        public void Request(string challengeName)
        {
            var request = BaseRequestBuilder("player/get-score")
                .AddParameters("challengeName", challengeName);
            GenericRequestFromServer(request.Build());
        }

        protected override void TryParseBody(string body)
        {
            onSuccessAction(int.Parse(body));
        }
    }
}
