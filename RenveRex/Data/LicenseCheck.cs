/*
 * Checks the current instance against the license supplied by the imported ILicenseProvider.
 * CanAddNewDataSource compares the licensed data-source count with the instance's count.
 * CanProcessDataSources opens a connection for each Nav database source, finds a license key for
 * it, and rejects the instance when a source has no key or is larger than the key's limit. Each
 * rejection is logged. The instance is reached through the imported AppInstance, so every import
 * must be satisfied before either check runs.
 */
using RenveRex.Data.Helper;
using RenveRex.Model;
using RenveRex.Model.Interface;
using RenveRex.Model.Nav;
using RenveRex.Utility;
using RenveRex.Utility.LoggerService;
using System.ComponentModel.Composition;

namespace RenveRex.Data
{
    [Export("LicenseCheck", typeof(ILicenseCheck))]
    public class LicenseCheck : ILicenseCheck
    {
        #region ILicenseCheck Imports
        [Import]
        private IConnector Connector { get; set; }

        /// <summary>
        /// Reads and writes go through App.Instance. Setting the value here therefore replaces the
        /// shared instance and raises its change notification.
        /// </summary>
        public RalreTo Instance
        {
            get { return App.Instance as RalreTo; }
            set { App.Instance = value; }
        }

        [Import("AppInstance")]
        private AppInstance App { get; set; }
        #endregion
        #region ILicenseCheck Interface
        [Import(typeof(ILicenseProvider))]
        public ILicenseProvider LicenseProvider { get; set; }

        ILoggerService _logger;
        [Import(typeof(ILoggerService))]
        public ILoggerService Logger
        {
            get { return _logger; }
            set { _logger = value; }
        }

        /// <summary>
        /// Uses a strict comparison. With 3 licensed sources and 3 present it returns false, so one
        /// more is allowed only while a free slot remains.
        /// </summary>
        public bool CanAddNewDataSource()
        {
            // the license allows more data sources than the instance already has
            if (LicenseProvider.License.DataSources.Count > Instance.DataSources.Count)
                return true;
            else
                return false;
        }

        public bool CanProcessDataSources()
        {
            IDynamicsDatabaseConnector connection = null;
            foreach (DatabaseDataSource dataSource in Instance.DataSources)
            {
                // The type comparison is exact, so only sources whose runtime type is
                // NavDatabaseDataSource itself are checked. Every other source is skipped.
                if (dataSource.GetType() == typeof(NavDatabaseDataSource))
                {
                    NavDatabaseDataSource navDataSource = new NavDatabaseDataSource(dataSource, Instance);
                    connection = Connector.GetNavDatabaseConnector(dataSource);
                }
                else
                    continue;
                // Connect runs only if OpenConnection succeeds. A source that cannot be opened or
                // connected is skipped and does not fail the check.
                if (connection.OpenConnection(true) && connection.Connect())
                {
                    string licenseKey = FindDataSourceKeyINListOfKeys(connection);
                    // Fallback: when no provider key matches but the source is flagged as
                    // licensed, its stored DSKey is used instead.
                    if (string.IsNullOrEmpty(licenseKey) && dataSource.IsLicenseValid)
                        licenseKey = dataSource.DSKey;
                    //check the database key
                    if (licenseKey != string.Empty)
                    {
                        // The size is compared with the key's maximum and logged with two
                        // decimals, for example 12.50.
                        double databaseSize = connection.GetDatabaseSize();
                        if (DatasourceDatabaseISOK(databaseSize, licenseKey))  //the database size is less then from what is defined in license
                        {
                            Logger.LogInfo("INFO_40", useProgress: true);
                            Logger.LogInfo("INFO_41", dataSource.ServerInstanceName, dataSource.DatabaseName, $"{databaseSize:N2}", licenseKey);
                        }
                        else
                        {
                            // The first oversized source ends the loop with false, so any sources
                            // after it are not checked.
                            Logger.LogWarning("WARNING_46", $"{databaseSize:N2}", LicenseProvider.GetMaxDatabaseSize(licenseKey).ToString());
                            Logger.LogWarning("WARNING_33");
                            return false;
                        }

                    }
                    else
                    {
                        // When no key is found, the warning names the server instance and the
                        // database.
                        Logger.LogWarning("WARNING_24", dataSource.ServerInstanceName, dataSource.DatabaseName);
                        return false;
                    }
                    // Reached only after a source passes both checks.
                    connection.CloseConnection();
                }

            }
            // Returns true when every Nav source either passed or could not be opened, and also
            // when there are no data sources at all.
            return true;
        }

        #endregion
        #region Private methods
        /// <summary>
        /// Tries the provider's keys in order and returns the first one for which the connector's
        /// GetLicenseKey returns something other than "". Returns an empty string when no key
        /// matches.
        /// </summary>
        public string FindDataSourceKeyINListOfKeys(IDynamicsDatabaseConnector connector)
        {
            string server = connector.ServerName + "/" + string.Format("{0}", string.IsNullOrEmpty(connector.DataSource.DatabaseNameApp) == false && connector.DataSource.IsTenantMode == true ? connector.DataSource.DatabaseNameApp : connector.DataSource.DatabaseName);           
            foreach (string key in LicenseProvider.GetDataSourceLicenseKeys())
            {
                if (connector.GetLicenseKey(key) != "")
                {
                    return key;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// A maximum of -1 means the key has no size limit. Otherwise a size at or below the
        /// maximum passes: with a maximum of 10, a size of 10.0 passes and 10.5 fails.
        /// </summary>
        private bool DatasourceDatabaseISOK(double dbSize, string key)
        {
            if (LicenseProvider.GetMaxDatabaseSize(key) == -1)
                return true;
            if (LicenseProvider.GetMaxDatabaseSize(key) >= dbSize)
                return true;
            else
                return false;
        }
        #endregion
    }
}
