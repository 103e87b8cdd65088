using System;
using Match3.Network;


namespace Match3.Game.NeighborhoodChallenge {
    /// <summary>
    /// Type argument used where a result carries no content.
    /// </summary>
    public class Void { }
    
    /// <summary>
    /// Typed handler. Subclasses turn the "data" body into SuccessResult in TryParseBody and report it
    /// through onSuccessAction.
    /// </summary>
    public abstract partial class GenericServerRequestHandler<SuccessResult, FailureResult> : ServerRequestHandler {
        protected Action<string> onFailAction;

        public void RequestFromServer(HTTPRequest request, Action<SuccessResult> onSuccessAction,
            Action<string> onFailAction) {
            this.onSuccessAction = onSuccessAction;
            this.onFailAction = onFailAction;
            RequestFromServer(request, body => { TryParseBody(body); }, onFailAction);
        }
    }
}
