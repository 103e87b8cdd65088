using System.Collections.Generic;
using NiceJson;

namespace Match3.Game.NeighborhoodChallenge
{
    /// <summary>
    /// Fetches the names of the player's running, unclaimed challenges; the body is a JSON array of
    /// names.
    /// </summary>
    public class PlayerActiveChallengesRequestHandler : GenericServerRequestHandler<List<string>, Void>
    {
        public void Request()
        {
            var request = BaseRequestBuilder("player/challenge/get-all")
                .AddParameters("globalUniqueId", GetId())
                .AddParameters("isActive", true.ToString())
                .AddParameters("isClaimed", false.ToString());
            GenericRequestFromServer(request.Build());
        }

        protected override void TryParseBody(string body)
        {
            var names = new List<string>();
            foreach (var node in JsonNode.ParseJsonString(body).As<JsonArray>())
                names.Add((string)node);
            onSuccessAction(names);
        }
    }
}
