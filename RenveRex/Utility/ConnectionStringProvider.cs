/*
 * Builds OLE DB provider fragments and Analysis Services connection strings from a SQL Server
 * version string. Versions are matched only by their leading major number, so "13.0.5026" and "13"
 * give the same result. SetProvider serves relational connections. SetIntegrationServicesProvider
 * chooses between an OLAP provider and a native client provider, and the two Get methods reach it
 * through AnalysisConnectionStringBuilder.
 */
using System.Data.SqlClient;

namespace RenveRex.Utility
{
    public static class ConnectionStringProvider
    {
        /// <summary>
        /// Returns an empty string for an empty version or for one that no branch matches, such as
        /// "8.0". The ifs are not chained, but no two prefixes overlap, so at most one assignment
        /// happens; versions 11 through 15 share SQLNCLI11.1. Each fragment ends with ';'.
        /// </summary>
        public static string SetProvider(string serverVer)
        {
            var provider = string.Empty;
            if (serverVer != "")
            {
                if (serverVer.StartsWith("9"))
                    provider = @"Provider=SQLNCLI.1;";
                if (serverVer.StartsWith("10"))
                    provider = @"Provider=SQLNCLI10.1;";
                if (serverVer.StartsWith("11")
                    || serverVer.StartsWith("12")
                    || serverVer.StartsWith("13")
                    || serverVer.StartsWith("14")
                    || serverVer.StartsWith("15"))
                    provider = @"Provider=SQLNCLI11.1;";
                if (serverVer.StartsWith("16"))
                    provider = @"Provider=MSOLEDBSQL;";
            }
            return provider;
        }

        /// <summary>
        /// Unlike SetProvider, an empty version picks the newest pair (MSOLAP.8 or MSOLEDBSQL),
        /// while a non-empty unmatched version such as "9" gives an empty string. Versions 14 to 16
        /// share MSOLAP.8. These fragments carry no trailing ';', so the caller adds one.
        /// </summary>
        public static string SetIntegrationServicesProvider(string serverVer, bool isSSAS)
        {
            var provider = string.Empty;
            if (serverVer != "")
            {
                if (serverVer.StartsWith("10"))
                {
                    provider = isSSAS ? "Provider=MSOLAP.4" : "Provider=SQLNCLI10.1";
                }
                else if (serverVer.StartsWith("11"))
                {
                    provider = isSSAS ? "Provider=MSOLAP.5" : "Provider=SQLNCLI11.1";
                }
                else if (serverVer.StartsWith("12"))
                {
                    provider = isSSAS ? "Provider=MSOLAP.6" : "Provider=SQLNCLI11.1";
                }
                else if (serverVer.StartsWith("13"))
                {
                    provider = isSSAS ? "Provider=MSOLAP.7" : "Provider=SQLNCLI11.1";
                }
                else if (serverVer.StartsWith("14"))
                {
                    provider = isSSAS ? "Provider=MSOLAP.8" : "Provider=SQLNCLI11.1";
                }
                else if (serverVer.StartsWith("15"))
                {
                    provider = isSSAS ? "Provider=MSOLAP.8" : "Provider=SQLNCLI11.1";
                }
                else if (serverVer.StartsWith("16"))
                {
                    provider = isSSAS ? "Provider=MSOLAP.8" : "Provider=MSOLEDBSQL";
                }
            }
            else
            {
                provider = isSSAS ? "Provider=MSOLAP.8" : "Provider=MSOLEDBSQL";
            }

            return provider;
        }

        public static string GetAnalysisDatabaseConnectionString(string serverName, string databaseName, string serverVersion)
        {
            return AnalysisConnectionStringBuilder(serverName, databaseName, serverVersion);
        }

        public static string GetAnalysisServerConnectionString(string serverName, string serverVersion)
        {
            return AnalysisConnectionStringBuilder(serverName, "", serverVersion);
        }

        /// <summary>
        /// The version selects an Analysis Services (OLAP) provider, via
        /// SetIntegrationServicesProvider.
        /// </summary>
        private static string AnalysisConnectionStringBuilder(string serverName, string databaseName, string serverVersion)
        {
            // Use a SqlConnectionStringBuilder as a base
            SqlConnectionStringBuilder sSB = new SqlConnectionStringBuilder();
            sSB.DataSource = serverName;
            // A blank database name leaves Initial Catalog out, which is how
            // GetAnalysisServerConnectionString gets a server-level string.
            if (!string.IsNullOrWhiteSpace(databaseName))
                sSB.InitialCatalog = databaseName;
            // The builder renders this as "Integrated Security=True"; the Replace below turns the
            // value into "SSPI".
            sSB.IntegratedSecurity = true;
            // Tweak the string for AS
            string result = sSB.ConnectionString.Replace("True", "SSPI");
            string provider = SetIntegrationServicesProvider(serverVersion, true);
            // Example: server "srv", database "db" and version "13" give "Provider=MSOLAP.7;Data
            // Source=srv;Initial Catalog=db;Integrated Security=SSPI". When the version is
            // unmatched, only the part after the provider remains.
            result = (provider == "" ? "" : provider + ";") + result;
            return result;
        }
    }
}
