/*
 * Adapts the shared warehouse connector for an on-premise target: script queries get the snapshot
 * database name rewritten to this data source's own snapshot database, while data queries pass
 * through unchanged.
 */
using System;
using System.Text.RegularExpressions;
using RenveRex.Model;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;

namespace RenveRex.SqlConnector
{
    public class DwhConnectorOnPremise : DataWarehouseConnector
    {
        public DwhConnectorOnPremise(DatabaseDataSource ds) : base(ds)
        {
        }

        protected override string ExecuteScriptsQueryCheck(string query)
        {
            try
            {
                // Whole-word matches only, so BI4NAV_SNAPSHOT.dbo.T with database Sales becomes
                // Sales_SNAPSHOT.dbo.T.
                query = Regex.Replace(query, @"\b\[?BI4NAV_SNAPSHOT\]?\b", DataSource.DatabaseName + "_SNAPSHOT");
            }
            catch (Exception ex)
            {
                throw new ConnectorException("ERROR_116", "Argument exception!\n" + ex.Message4BI(), ex, "DataWarehouseConnector.ExecuteScriptsQueryCheck");
            }

            return query;
        }

        protected override string ExecuteDataQueryCheck(string query)
        {
            return query;
        }
    }
}
