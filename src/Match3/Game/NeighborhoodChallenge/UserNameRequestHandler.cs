/*
 * Asks the server for the current player's username and reports it through onSuccessAction.
 */
using Match3.Network;

namespace Match3.Game.NeighborhoodChallenge {
    public class UserNameRequestHandler : GenericServerRequestHandler<string, Void> {
        public void Request() {
            HTTPRequestBuilder httpRequestBuilder = BaseRequestBuilder("player/get");
            // Sends the player id again as globalUniqueId, in addition to the playerGlobalUniqueId
            // that BaseRequestBuilder already adds.
            httpRequestBuilder.AddParameters("globalUniqueId", GetId());
            GenericRequestFromServer(httpRequestBuilder.Build());
        }

        protected override void TryParseBody(string body) {
            var jsonObject = NiceJson.JsonNode.ParseJsonString(body);
            // Reads the "username" member of the unwrapped data object.
            onSuccessAction((string)jsonObject["username"]);
        }
    }
}
