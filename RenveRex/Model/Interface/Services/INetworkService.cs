/*
 * Contract for building a BI4NetworkInformation object from a description string.
 */
using RenveRex.Model.Web.NetworkInfo;

namespace RenveRex.Model.Interface.Services
{
    public interface INetworkService
    {
        BI4NetworkInformation GetBI4NetworkInformation(string description);
    }
}
