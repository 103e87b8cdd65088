/*
 * GET is the zero value and the default; setting a body switches to POST.
 */
namespace Match3.Network
{
    public enum HTTPRequestType
    {
        GET,
        POST
    }
}
