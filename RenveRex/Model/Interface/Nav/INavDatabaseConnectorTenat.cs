using System;

namespace RenveRex.Model.Interface.Nav
{
    /// <summary>
    /// Connector to a tenant database of a multi-tenant NAV / Business Central installation.
    /// </summary>
    public interface INavDatabaseConnectorTenat : IDynamicsDatabaseConnector, IDatabaseConnector, IDisposable
    {
    }
}
