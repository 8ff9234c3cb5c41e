/*
 * Enumerates two content types for HTTP requests: JSON and XML.
 */
namespace RenveRex.Utility.HttpUtilities
{
    public enum HttpRequestContentType
    {
        JSON,
        XML
    }
}
