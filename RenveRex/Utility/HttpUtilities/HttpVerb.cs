/*
 * HTTP methods with fixed numeric values from zero to three.
 */
namespace RenveRex.Utility.HttpUtilities
{
    public enum HttpVerb
    {
        GET = 0,
        POST = 1,
        PUT = 2,
        DELETE = 3
    }
}
