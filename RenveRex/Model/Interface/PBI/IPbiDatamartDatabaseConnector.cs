namespace RenveRex.Model.Interface.PBI
{
    /// <summary>
    /// Connector to the SQL endpoint of a Power BI datamart.
    /// </summary>
    public interface IPbiDatamartDatabaseConnector : IDatabaseConnectorBase
    {
    }
}
