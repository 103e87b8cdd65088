using System.Collections.Generic;

namespace Match3.Network
{
    /// <summary>
    /// A request to the server as HTTPRequestBuilder builds it.
    /// </summary>
    public class HTTPRequest
    {
        public string url;
        public HTTPRequestType requestType;
        public Dictionary<string, string> parameters = new Dictionary<string, string>();
        public Dictionary<string, string> headers = new Dictionary<string, string>();
        public string body;
    }
}
