namespace RenveRex.Model.Interface.Nav
{
    /// <summary>Connector of a multi-tenant NAV/Business Central source database (application and tenant databases).</summary>
    public interface INavDatabaseConnectorTenat : IDynamicsDatabaseConnector
    {
    }
}
