/*
 * Base for typed server requests whose subclasses parse the response body and raise
 * onSuccessAction themselves.
 */
using System;
using Match3.Network;
using UnityEngine;

namespace Match3.Game.NeighborhoodChallenge
{
    public abstract partial class GenericServerRequestHandler<SuccessResult, FailureResult> : ServerRequestHandler
    {
        /// <summary>
        /// Both callbacks start as no-ops, so invoking one that was never assigned does nothing.
        /// </summary>
        public Action<FailureResult> onFailureAction = (_) => { };
        public Action<SuccessResult> onSuccessAction = (_) => { };
        protected abstract void TryParseBody(string body);

        protected void GenericRequestFromServer(HTTPRequest request)
        {
            // The lambda ignores its failure argument, so failure handlers get
            // default(FailureResult) from this path.
            RequestFromServer(request, TryParseBody, result => onFailureAction(default(FailureResult)));
        }
    }
}
