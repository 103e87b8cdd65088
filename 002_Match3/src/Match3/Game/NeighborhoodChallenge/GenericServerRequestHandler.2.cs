using System;
using Match3.Network;


namespace Match3.Game.NeighborhoodChallenge {
    /// <summary>
    /// Type argument used where a result carries no content.
    /// </summary>
    public class Void { }
    
    /// <summary>
    /// Typed handler. Subclasses turn the "data" body into TSuccess in TryParseBody and report it
    /// through onSuccessAction.
    /// </summary>
    public abstract class GenericServerRequestHandler<TSuccess, TFail> : ServerRequestHandler {
        protected Action<string> onFailAction;
        protected Action<TSuccess> onSuccessAction;

        public void RequestFromServer(HTTPRequest request, Action<TSuccess> onSuccessAction,
            Action<string> onFailAction) {
            this.onSuccessAction = onSuccessAction;
            this.onFailAction = onFailAction;
            RequestFromServer(request, body => { TryParseBody(body); });
        }


        /// <summary>
        /// This overload does not assign callbacks, so onSuccessAction must already be set.
        /// </summary>
        protected void GenericRequestFromServer(HTTPRequest request) {
            RequestFromServer(request, body => { TryParseBody(body); });
        }

        protected abstract void TryParseBody(string body);
    }
}
