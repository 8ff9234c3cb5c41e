/*
 * Holds the deployments recorded for a licence key as plain data with no behaviour. The top level
 * carries the key and version, and each BI4Network entry carries one deployment's machine, network
 * and warehouse server details.
 */
using System.Collections.Generic;

namespace RenveRex.Model.Web.NetworkInfo
{
    /// <summary>
    /// The deployments of a licence key as the licence service records them.
    /// </summary>
    public class BI4NetworkInformation
    {
        public string BI4LicenseKey { get; set; }
        public string BI4Version { get; set; }
        /// <summary>
        /// Starts as an empty list, so a new record with no deployments enumerates as empty rather
        /// than null.
        /// </summary>
        public List<BI4Network> DeploymentInfoCollection { get; set; } = new List<BI4Network>();
    }

    /// <summary>
    /// The machine and network a deployment ran on.
    /// </summary>
    public class BI4Network
    {
        public string ComputerName { get; set; }
        public string DomainName { get; set; }
        /// <summary>
        /// The deployment time is kept as text and nothing here parses it, so its format is
        /// whatever the writer used.
        /// </summary>
        public string DateTimeStr { get; set; }
        public string Description { get; set; }
        public string LocalIP { get; set; }
        public string ExternalIP { get; set; }
        public string ControllerLocation { get; set; }
        public string NetworkConnections { get; set; }
        public string Info3 { get; set; }
        public string Info4 { get; set; }
        public string Info5 { get; set; }
        public string Info6 { get; set; }
        public string DWHSQLServerEdition { get; set; }
        public string DWHSQLServerVersion { get; set; }
        /// <summary>
        /// These flags are strings, not booleans, so any test on them is a text comparison.
        /// </summary>
        public string IsAzure { get; set; }
        public string IsLicenseOffline { get; set; }
        public string IsSQLExpress { get; set; }
    }
}
