namespace RenveRex.Model.Interface.PBI
{
    /// <summary>Connector of a Power BI datamart's SQL endpoint.</summary>
    public interface IPbiDatamartDatabaseConnector : IDatabaseConnectorBase
    {
    }
}
