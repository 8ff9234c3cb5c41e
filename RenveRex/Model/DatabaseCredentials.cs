using System;
using System.Xml.Serialization;

namespace RenveRex.Model
{
    /// <summary>
    /// Sign-in data of a database data source, stored in the instance file under "Credentials".
    /// </summary>
    public class DatabaseCredentials
    {
        [XmlElement("authenticationType")]
        public AuthenticationType AuthenticationType { get; set; } = AuthenticationType.Windows;

        [XmlElement("username")]
        public string UserName { get; set; } = string.Empty;

        [XmlElement("password")]
        public string Password { get; set; } = string.Empty;

        /// <summary>
        /// Service principal sign-in (ClientSecret / AzureActiveDirectoryMFA).
        /// </summary>
        public string ClientID { get; set; } = string.Empty;
        public string SecretKey { get; set; } = string.Empty;
        public string TenantID { get; set; } = string.Empty;

        public DatabaseCredentials Clone()
        {
            return (DatabaseCredentials)MemberwiseClone();
        }
    }

    /// <summary>
    /// Server defaults and file settings of a SQL Server database.
    /// </summary>
    public class DatabaseInfo
    {
        public string DefaultCollation { get; set; } = string.Empty;
        public string DefaultDataPath { get; set; } = string.Empty;
        public string DefaultLogPath { get; set; } = string.Empty;

        /// <summary>
        /// File sizes and growth are in MB (the growth in % with "%"): a new database's files start at
        /// 100 MB and grow by 10 MB; a RestrictedGrowthMB of 0 leaves them unlimited.
        /// </summary>
        public int DataFileSize { get; set; } = 100;
        public bool EnableDataFileAutoGrowth { get; set; } = true;
        public int DataFileAutogrowth { get; set; } = 10;
        public string SelectedDataFileGrowth { get; set; } = "MB";
        public int DataFileRestrictedGrowthInt { get; set; }
        public int DataFileRestrictedGrowthMB { get; set; }

        public int LogFileSize { get; set; } = 100;
        public bool EnableLogFileAutoGrowth { get; set; } = true;
        public int LogFileAutogrowth { get; set; } = 10;
        public string SelectedLogFileAutoGrowth { get; set; } = "MB";
        public int LogFileRestrictedGrowthInt { get; set; }
        public int LogFileRestrictedGrowthMB { get; set; }

        public bool ShrinkMDF { get; set; }
        public bool ShrinkLDF { get; set; }
    }
}
