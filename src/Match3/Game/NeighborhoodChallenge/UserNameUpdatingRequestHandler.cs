/*
 * Sends a new username for the current player as a JSON body and reports the username the server
 * returns.
 */
using Match3.Network;
using NiceJson;

namespace Match3.Game.NeighborhoodChallenge {
    public class UserNameUpdatingRequestHandler : ServerRequestHandler {
        public void Request(string username, System.Action<string> onSuccess) {
            var payload = new JsonObject {
                {"globalUniqueId", GetId()},
                {"username", username}
            };
            HTTPRequest request = BaseRequestBuilder("player/set-username")
                .SetBody(payload.ToJsonString())
                .Build();

            // No failure callback is passed, so failures never reach the caller; success delivers
            // the server's "username", which may differ from the one sent.
            RequestFromServer(request, result => {
                var jsonNode = NiceJson.JsonNode.ParseJsonString(result)["username"];
                onSuccess((string)jsonNode);
            });
        }
    }
}
