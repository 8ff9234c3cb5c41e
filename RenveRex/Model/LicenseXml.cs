using RenveRex.Data.Module;
using RenveRex.Model.Licensing;
using System.Collections.Generic;

namespace RenveRex.Model
{
    /// <summary>
    /// The licence as the licence service issues it (decrypted licence file): key, dates, the
    /// machine it is bound to, the licensed data sources and modules.
    /// </summary>
    public class LicenseXml
    {
        public string LicenseID { get; set; }
        public string RegistrationKey { get; set; }
        public string Type { get; set; }
        public UserType UserType { get; set; }
        public string RenveRexVersion { get; set; }
        public LicenseVersion LicenseInformation { get; set; } = new LicenseVersion();

        /// <summary>
        /// Dates as the service writes them; callers parse them.
        /// </summary>
        public string ExpirationDate { get; set; }
        public string EnhancementDate { get; set; }

        public bool IsLicenseValid { get; set; }
        public bool IsCancaled { get; set; }
        public bool IsOffline { get; set; }
        public bool IsAzure { get; set; }
        public bool IsWizard { get; set; }
        public bool IsDatamartETL { get; set; }
        public bool WithoutSSAS { get; set; }
        public bool IsLicenseForVersion4 { get; set; }
        public License.ProcessType ProcessType { get; set; }

        // Serial numbers of the machine the licence is bound to.
        public string PCMBSN { get; set; }
        public string PCCPUSN { get; set; }
        public string PCHDDSN { get; set; }

        public List<LicenseDataSource> DataSources { get; set; } = new List<LicenseDataSource>();
        public List<LicenseModule> Modules { get; set; } = new List<LicenseModule>();
    }

    /// <summary>
    /// A source database the licence covers, by the key of its ERP licence.
    /// </summary>
    public class LicenseDataSource
    {
        public string DataSourceLicenseKey { get; set; }
        public string DataSourceSize { get; set; }
        public string CompanyCount { get; set; }
    }
}
