using System.Data.Common;
using RenveRex.Utility;

namespace RenveRex.Model.AnalysisServices
{
    /// <summary>
    /// An Analysis Services (multidimensional or tabular) database or a Power BI XMLA endpoint.
    /// </summary>
    public class AnalysisDatabaseDataSourceBase : DatabaseDataSource
    {
        public AnalysisDatabaseDataSourceBase()
        {
        }

        /// <summary>
        /// Analysis database on the server of the given warehouse, signing in the same way.
        /// </summary>
        public AnalysisDatabaseDataSourceBase(DatabaseDataSource warehouseDataSource)
        {
            ServerInstanceName = warehouseDataSource.ServerInstanceName;
            DatabaseName = warehouseDataSource.DatabaseName;
            Credentials = warehouseDataSource.Credentials?.Clone() ?? new DatabaseCredentials();
        }

        /// <summary>
        /// Connection string for the analysis server. showCredentialsPassword keeps the password
        /// readable from the opened connection (Persist Security Info).
        /// </summary>
        public string GetAnalysisConnectionString(bool showCredentialsPassword = true)
        {
            DbConnectionStringBuilder cs = new DbConnectionStringBuilder();
            cs["Data Source"] = ServerInstanceName;
            if (!string.IsNullOrEmpty(DatabaseName))
                cs["Initial Catalog"] = DatabaseName;

            if (!string.IsNullOrEmpty(AccessToken?.AccessToken))
            {
                cs["Password"] = AccessToken.AccessToken;
            }
            else if (Credentials != null && Credentials.AuthenticationType != AuthenticationType.Windows)
            {
                cs["User ID"] = Credentials.UserName;
                cs["Password"] = Credentials.Password;
            }
            else
            {
                cs["Integrated Security"] = "SSPI";
            }
            cs["Persist Security Info"] = showCredentialsPassword ? "True" : "False";
            return cs.ConnectionString;
        }

        /// <summary>
        /// Connection string the analysis database uses to read the given warehouse; a SQL login
        /// unless integratedSecurity.
        /// </summary>
        public string GetAnalysisConnectionStringToDatawarehouse(string serverInstanceName, string databaseName, string serverVersion, bool integratedSecurity, string userName, string password)
        {
            return ConnectionStringProvider.SetProvider(serverVersion) + GetAnalysisDataSourceDwhConnection(serverInstanceName, databaseName, serverVersion,
                integratedSecurity ? null : new DatabaseCredentials { AuthenticationType = AuthenticationType.Sql, UserName = userName, Password = password });
        }
    }

    public class AnalysisDatabaseDataSource : AnalysisDatabaseDataSourceBase
    {
        public AnalysisDatabaseDataSource()
        {
        }

        public AnalysisDatabaseDataSource(DatabaseDataSource warehouseDataSource)
            : base(warehouseDataSource)
        {
        }
    }
}
