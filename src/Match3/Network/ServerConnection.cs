using System;

namespace Match3.Network
{
    /// <summary>
    /// Sends a request to the server and reports the answer's body, or the failure.
    /// </summary>
    public interface ServerConnection
    {
        void Request(HTTPRequest request, Action<string> onSuccess, Action<string> onFailure);
    }
}
