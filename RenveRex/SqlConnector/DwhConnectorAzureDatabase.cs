using RenveRex.Model;
using RenveRex.Utility;
using RenveRex.Module.Classes;
using System.Data.SqlClient;
using RenveRex.Utility.Exceptions;

namespace RenveRex.SqlConnector
{
    /// <summary>
    /// Is used when data is moved to data warehouse in Azure SQL Database or SQL Database on IAAS
    /// </summary>
    public class DwhConnectorAzureDatabase : DataWarehouseConnector
    {        
        /// <summary>
        /// Adds no overrides, so scripts and data queries go through the base connector exactly as
        /// given.
        /// </summary>
        public DwhConnectorAzureDatabase(DatabaseDataSource ds) : base(ds)
        {
        }
    }
}
