using Microsoft.Data.SqlClient;

namespace RenveRex.Model.Interface.PBI
{
    /// <summary>
    /// Connector to the SQL endpoint of a Power BI datamart.
    /// </summary>
    public interface IPbiDatamartDatabaseConnector : IDatabaseConnectorBase
    {
        SqlCommand GetCommandMicrosoft(string query = "");
        SqlCommand GetCommandMicrosoft(string query, int timeout);
    }
}
