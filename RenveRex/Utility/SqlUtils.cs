using System;
using System.Data.SqlClient;

namespace RenveRex.Utility
{
    public static class SqlUtils
    {
        /// <param name="serverInstanceName">analysis instance name</param>
        /// <param name="databaseName">analysis database name</param>
        /// <param name="serverVersion">
        /// server version (read new ERPConnector to see how to get right version info for caller)
        /// </param>   
        /// <returns>formatted analysis services connection string</returns>
        public static string GetAnalysisConnectionString(string serverInstanceName, string databaseName, string serverVersion = "")
        {
            // Splajnanje connection stringa za SSAS
            SqlConnectionStringBuilder cs = new SqlConnectionStringBuilder();
            cs.DataSource = serverInstanceName;// ime instance
            cs.InitialCatalog = databaseName; //ime baze
            cs.IntegratedSecurity = true;
            // Turns "Integrated Security=True" into "Integrated Security=SSPI"; the plain Replace
            // would also change "True" inside the instance or database name.
            string connectionStr = cs.ConnectionString.Replace("True", "SSPI");
            // get connection string provider depending on AS version  2012, 12 => 2016.....
            connectionStr = ConnectionStringProvider.SetProvider(serverVersion) + connectionStr;

            return connectionStr;
        }
    }
}
