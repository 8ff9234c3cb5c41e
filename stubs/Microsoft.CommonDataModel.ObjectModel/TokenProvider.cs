// Stand-in for Microsoft.CommonDataModel.ObjectModel, which no package registry serves here: the token
// source the data-model library asks for the value of each request's Authorization header.
namespace Microsoft.CommonDataModel.ObjectModel.Utilities.Network
{
    public interface TokenProvider
    {
        /// <summary>The full Authorization header value, scheme included.</summary>
        string GetToken();
    }
}
