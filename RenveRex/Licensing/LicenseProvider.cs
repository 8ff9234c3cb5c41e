/*
 * Holds the license loaded for the running instance and answers key checks and per-data-source
 * limits from it. It is exported as ILicenseProvider through System.ComponentModel.Composition,
 * which also supplies the logger. ReadLicense must be called first: it stores the license and sets
 * InstanceType, while the other members read License or _license, which is null until then and
 * again after a key mismatch.
 */
using RenveRex.Data;
using RenveRex.Data.Module;
using RenveRex.Model;
using RenveRex.Utility.LoggerService;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace RenveRex.Licensing {
    [Export(typeof(ILicenseProvider))]
    public class LicenseProvider : ILicenseProvider, IPartImportsSatisfiedNotification {
        private InstanceType _instanceType;
        private ILoggerService _logger;
        /// <summary>
        /// Members that read this field throw NullReferenceException while it is null.
        /// </summary>
        private LicenseXml _license = null;

        public LicenseProvider() {
        }

        public InstanceType InstanceType {
            get {
                return this._instanceType;
            }
            set {
                this._instanceType = value;
            }
        }
        public LicenseXml License {
            get {
                return this._license;
            }
            private set {
                this._license = value;
            }
        }

        [Import(typeof(ILoggerService))]
        private ILoggerService Logger {
            get {
                return this._logger;
            }
            set {
                this._logger = value;
            }
        }

        public string LicenseKey {
            get;
            private set;
        }

        public bool CheckLicenseKey(string licenseKey) {
            // The comparison ignores surrounding spaces and letter case, so " ab-12 " matches
            // "AB-12"; the result is stored on the license as well as returned.
            License.IsLicenseValid = License.RegistrationKey.Trim().ToUpper() == licenseKey.Trim().ToUpper();
            return License.IsLicenseValid;
        }

        public bool SaveLicense(string path) {
            LicenseHelper helper = new LicenseHelper();
            // Errors from LicenseHelper.SaveLicense propagate as LicenseHelperException.
            if(helper.SaveLicense(License, path))
                return true;
            else
                return false;
        }

        public void SetImportedLicenseKey(string regKey) {
            LicenseKey = regKey;
        }

        public bool ReadLicense(LicenseXml license, string licenseKey, bool checkKey = true) {
            License = license;
            // Type "1" means demo; any other value, including null, means production.
            InstanceType = License.Type == "1" ? InstanceType.Demo : InstanceType.Production;


            // With checkKey false the license is accepted without comparing keys. On a mismatch
            // the error is logged and License becomes null.
            if(checkKey) {
                if(License.RegistrationKey.Trim().ToUpper() != licenseKey.Trim().ToUpper()) {
                    string message = "Your entered key ('" + licenseKey + "')  missmatch with the license key('" + License.RegistrationKey + "')!";
                    Logger.LogError("ERROR_210", message, "");
                    License.IsLicenseValid = false;
                    License = null;
                    return false;
                } else
                License.IsLicenseValid = true;
            }
            else
            License.IsLicenseValid = true;

            return License.IsLicenseValid;
        }

        public double GetMaxDatabaseSize(string navLicenseKey) {
            // Matches data sources by key, ignoring case and spaces; -1 means no match, whereas
            // GetMaxCompaniesAvailable returns 0.
            foreach(LicenseDataSource lds in _license.DataSources) {
                if(lds.DataSourceLicenseKey.ToUpper().Trim() == navLicenseKey.ToUpper().Trim()) {
                    return System.Convert.ToDouble(lds.DataSourceSize);
                }
            }

            return -1;
        }

        public int GetMaxCompaniesAvailable(string navLicenseKey) {
            foreach(LicenseDataSource lds in _license.DataSources) {
                if(lds.DataSourceLicenseKey.ToUpper().Trim() == navLicenseKey.ToUpper().Trim()) {
                    // Convert.ToInt16 limits counts to 32767 and throws OverflowException above
                    // that.
                    return System.Convert.ToInt16(lds.CompanyCount);
                }
            }

            return 0;
        }

        public List<string> GetDataSourceLicenseKeys() {
            List<string> lst = new List<string>();
            foreach(LicenseDataSource lds in _license.DataSources) {
                // Keys are returned in trimmed upper case, the same form the lookups compare.
                lst.Add(lds.DataSourceLicenseKey.ToUpper().Trim());
            }

            return lst;
        }

        public void OnImportsSatisfied() {

        }
    }
}
