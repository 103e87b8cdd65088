namespace Match3.Network
{
    /// <summary>
    /// Builds an HTTPRequest step by step. A request is a GET until a body is set, then a POST.
    /// </summary>
    public class HTTPRequestBuilder
    {
        private readonly HTTPRequest request = new HTTPRequest();

        public HTTPRequestBuilder SetURL(string url)
        {
            request.url = url;
            return this;
        }

        public HTTPRequestBuilder AddParameters(string key, string value)
        {
            request.parameters[key] = value;
            return this;
        }

        public HTTPRequestBuilder SetBody(string body)
        {
            request.body = body;
            request.requestType = HTTPRequestType.POST;
            return this;
        }

        public HTTPRequest Build()
        {
            return request;
        }
    }
}
