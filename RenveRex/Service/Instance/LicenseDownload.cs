/*
 * Fetches license XML for an instance, rejects old licenses by ID and version, and loads the
 * result into the license provider and module repository. It can then write the license to disk
 * and re-read it from the instance's license path to rebuild modules. SetProperties must run
 * before any other public method, since every call uses the instance, provider, repository, path
 * and key it stores.
 */
using System;
using RenveRex.Data;
using RenveRex.Model;
using RenveRex.Licensing;
using RenveRex.Data.Module;
using RenveRex.Utility.Exceptions;

namespace RenveRex.Service.Instance
{
    internal class LicenseDownload
    {
        private RalreTo Instance;

        private LicenseHelper licenseHelper;
        private IModuleRepository ModuleRepository;

        private string path = string.Empty;
        private string key = string.Empty;

        public LicenseDownload()
        {
            licenseHelper = new LicenseHelper();
        }

        public void SetProperties(RalreTo Instance, ILicenseProvider LicenseProvider, IModuleRepository ModuleRepository, string path, string key)
        {
            this.path = path;
            this.key = key;
            this.Instance = Instance;
            this.LicenseProvider = LicenseProvider;
            this.ModuleRepository = ModuleRepository;
        }

        private ILicenseProvider LicenseProvider { get; set; }

        /// <summary>
        /// Always reflects the provider's current license, so it changes after each ReadLicense
        /// call.
        /// </summary>
        public LicenseXml LicenseXml { get { return LicenseProvider.License; } }
        

        /// <summary>
        /// Save runs only if Download succeeded, so a failed download never writes a file.
        /// </summary>
        public bool DownloadSave()
        {
            if (!Download()) return false;
            else return Save();
        }

        public bool Download()
        {
            LicenseXml licXml = DownloadXml(Instance.BI4Version);

            if (licXml != null)
            {
                // A missing version string counts as major version 0. An unparseable one also
                // gives 0, because the converter falls back to an empty Version.
                int? dVersion = licXml.RenveRexVersion == null ? 0 : convertStringToVersion(licXml.RenveRexVersion).Major;

                if (!licXml.IsLicenseForVersion4)
                {
                    // Only licenses not flagged for version 4 are checked. For example, ID "800"
                    // with version "3.0" throws, while ID "900" passes whatever its version.
                    // Convert.ToInt16 throws if the ID is not numeric or falls outside the Int16
                    // range.
                    if (Convert.ToInt16(licXml.LicenseID) < 865)
                        if (dVersion < 4) throw new OldLicenseException("ERROR_254");
                }

                // The boolean result is ignored here. Success is judged instead by the non-null
                // check on the provider's license at the end of the method.
                LicenseProvider.ReadLicense(licXml, key, true);

                ModuleRepository.SetProperties(Instance.RalreToType, LicenseProvider.License);
                ModuleRepository.UpdateLicenseModulesProperties();
            }
            else return false;

            return LicenseXml != null;
        }

        private Version convertStringToVersion(string _ver)
        {
            // Normalises loose input before parsing, e.g. "v 4:2" becomes "4.2" and "V4,1" becomes
            // "4.1".
            _ver = _ver.Replace(",", ".").Replace("V", "").Replace("v", "").Replace(":", ".").Replace(" ", "");
            Version result;

            if (Version.TryParse(_ver, out result))
            {
                // TryParse has already succeeded, so this constructor call cannot throw.
                return new Version(_ver);
            }
            else return new Version();
        }

        public bool Save()
        {
            if (licenseHelper.SaveLicense(LicenseXml, path))
            {
                // read license
                SetInstanceLicenseProperties();

                return true;
            }
            else return false;
        }

        private LicenseXml DownloadXml(string version)
        {
            // The instance's ActualDate is passed along with the stored path, key and version.
            return licenseHelper.DownloadLicense(path, key, version, Instance.ActualDate);
        }

        private void SetInstanceLicenseProperties()
        {
            // Modules are reset first, so a failed read leaves none restored.
            ModuleRepository.ResetModules();

            // Reads from the instance's own license path and key rather than the stored path and
            // key. On failure Instance becomes null, so later calls that use it fail until
            // SetProperties runs again.
            if (LicenseProvider.ReadLicense(licenseHelper.ReadLicense(Instance.LicensePath), Instance.LicenseKey, true))
            {
                ModuleRepository.SetProperties(Instance.RalreToType, LicenseProvider.License);
                ModuleRepository.UpdateLicenseModulesProperties();
                ModuleRepository.RestoreAllModules(Instance.Packages, Instance.Cubes, Instance.Dimensions);
            }
            else Instance = null;
        }
    }
}
