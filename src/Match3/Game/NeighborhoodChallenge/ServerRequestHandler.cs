/*
 * Base for neighborhood challenge server calls. It builds requests with the common query
 * parameters, sends them through the ServerConnection, and on success unwraps the response's
 * "data" member before passing it on as JSON text. The connection and base URL are resolved once
 * at construction, while the player id is looked up on every request.
 */
using Match3.Foundation.Base.ServiceLocating;
using Match3.Network;
using NiceJson;

namespace Match3.Game.NeighborhoodChallenge {
    public abstract class ServerRequestHandler {
        private ServerConnection serverConnection;
        private string baseUrl;

        /// <summary>
        /// ServerConnection and ServerConfigSO must be registered with the ServiceLocator before
        /// any handler is constructed.
        /// </summary>
        protected ServerRequestHandler() {
            serverConnection = ServiceLocator.Find<ServerConnection>();
            baseUrl = ServiceLocator.Find<ServerConfigSO>().serverConfigData.baseUrl;
        }

        /// <summary>
        /// Looked up on each call rather than cached, so a profile change is picked up by the next
        /// request.
        /// </summary>
        protected string GetId() {
            return ServiceLocator.Find<IUserProfile>().GlobalUserId;
        }

        /// <summary>
        /// Returns the builder, not a built request, so subclasses can add parameters or a body
        /// before calling Build.
        /// </summary>
        protected HTTPRequestBuilder BaseRequestBuilder(string relativeUrl) {
            var builder = new HTTPRequestBuilder();
            builder.AddParameters("gameId", "i");
            builder.AddParameters("packageName", "golmorad");
            builder.AddParameters("env", "prod");
            builder.AddParameters("market", "cafebazar");
            builder.AddParameters("playerGlobalUniqueId", GetId());
            // The URL is baseUrl, a slash and the relative path, so a baseUrl that already ends in
            // a slash produces a double slash.
            builder.SetURL(baseUrl + "/" + relativeUrl);
            return builder;
        }

        protected void RequestFromServer(HTTPRequest request, System.Action<string> onSuccess,
            System.Action<string> onFailure = null) {
            // The response handler only strips the envelope; parsing into result types happens in
            // the onSuccess callback.
            serverConnection.Request(request,
                response => { TryExtractBody(response, onSuccess); },
                result => {
                    // onFailure is optional, so with null a failure is dropped silently.
                    onFailure?.Invoke(result);
                });
        }

        /// <summary>
        /// Expects the response to be a JSON object with a "data" member, which is re-serialized so
        /// callers receive JSON text rather than a node.
        /// </summary>
        private void TryExtractBody(string response, System.Action<string> onSuccess) {
            var jsonObject = NiceJson.JsonNode.ParseJsonString(response);
            onSuccess(jsonObject["data"].ToJsonString());
        }
    }
}
