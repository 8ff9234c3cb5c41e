/*
 * Manages the license of the current instance: it downloads, saves, reads and imports the license
 * XML, and hands an accepted license to the license provider and the module repository. Download,
 * save and update all go through one LicenseDownload object. It is created on first use and set up
 * again with the instance's license path and key before each of those calls. Once it exists, its
 * license replaces whatever the LicenseXml property returns. Reading from disk validates the file
 * with the provider before the modules are rebuilt from the provider's License. Most public
 * operations rewrap helper and provider exceptions as the same types with an operation-specific
 * error code, and any other exception as BI4Exception.
 */
using RenveRex.Data;
using RenveRex.Data.Module;
using RenveRex.Model;
using RenveRex.Model.Interface.Services;
using RenveRex.Utility.LoggerService;
using System.ComponentModel.Composition;
using System;
using RenveRex.Utility;

namespace RenveRex.Service
{
    [Export(typeof(ILicenseService))]
    public class LicenseService : ServiceBase, ILicenseService
    {
        /// <summary>
        /// Injected repository that is passed to the downloader and rebuilt by ReadLicense and
        /// ReadImportedLicense once the provider accepts a license.
        /// </summary>
        private IModuleRepository moduleRepository;

        [ImportingConstructor]
        public LicenseService(ILicenseProvider LicenseProvider, ILoggerService Logger, [Import(typeof(RenveRex.Data.Module.IModuleRepository))] IModuleRepository moduleRepository, IGlobal App)
            : base(Logger, App)
        {
            this.LicenseProvider = LicenseProvider;
            this.moduleRepository = moduleRepository;
        }

        private ILicenseProvider LicenseProvider { get; set; }

        private LicenseXml licenseXml = null;
        /// <summary>
        /// The getter gives priority to the downloader: once licenseDownload exists, every read
        /// copies its LicenseXml into the cached field. A value assigned through the setter is
        /// therefore only returned until the first download, save or update.
        /// </summary>
        public LicenseXml LicenseXml
        {
            get
            {
                if (licenseDownload != null)
                    licenseXml = licenseDownload.LicenseXml;
                return licenseXml;
            }
            private set
            {
                licenseXml = value;
            }
        }

        /// <summary>
        /// Created on first use and then reused for the life of the service, so its state carries
        /// over between download, save and update calls.
        /// </summary>
        RenveRex.Service.Instance.LicenseDownload licenseDownload = null;
        public InstanceType InstaceType
        {
            get
            {
                return LicenseProvider.InstanceType;
            }
        }
        /// <summary>
        /// Runs before every use of the downloader so it always works on the current Instance's
        /// license path and key, even if the instance has changed since the previous call.
        /// </summary>
        private void SetDownloadLicenseProperties()
        {
            if (licenseDownload == null)
                licenseDownload = new Instance.LicenseDownload();
            licenseDownload.SetProperties(Instance, LicenseProvider, moduleRepository, Instance.LicensePath, Instance.LicenseKey);
        }
        public bool DownloadLicense(bool saveLicense = true)
        {
            // The log call is queued to the WPF dispatcher rather than run inline. It runs when
            // the UI thread reaches it, possibly after the download below has started, and it
            // requires Application.Current to exist.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                Logger.LogInfo("INFO_2");
            }));
            try
            {
                SetDownloadLicenseProperties();
                // With saveLicense left at its default of true, the downloaded license is also
                // written to disk. Passing false only fetches it.
                if (saveLicense)
                    return licenseDownload.DownloadSave();
                else
                    return licenseDownload.Download();
            }
            catch (RenveRex.Utility.Exceptions.LicenseHelperException e)
            {
                // Wrapping keeps the inner exception and its file path while adding this
                // operation's code and location, so callers can tell which licensing step failed.
                throw new RenveRex.Utility.Exceptions.LicenseHelperException("ERROR_88", e.Message4BI(), e, e.FilePath, "LicenseingService.DownloadLicense");
            }
            catch (RenveRex.Utility.Exceptions.LicenseProviderException e)
            {
                throw new RenveRex.Utility.Exceptions.LicenseProviderException("ERROR_88", e.Message4BI(), e.LicenseKey, e.Path, e, "LicenseingService.DownloadLicense");
            }
            catch (RenveRex.Utility.Exceptions.OldLicenseException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new RenveRex.Utility.Exceptions.BI4Exception("ERROR_88", e.Message4BI(), e, "LicensingService.DownloadLicense");
            }

        }
        public bool SaveLicense()
        {
            // Unlike DownloadLicense, this logs on the calling thread.
            Logger.LogInfo("INFO_3");
            try
            {
                SetDownloadLicenseProperties();
                // Writes the downloader's current state to disk. After the properties are
                // re-applied, a license fetched earlier with DownloadLicense(false) is still held
                // by the reused downloader.
                return licenseDownload.Save();
            }
            catch (RenveRex.Utility.Exceptions.LicenseHelperException e)
            {
                throw new RenveRex.Utility.Exceptions.LicenseHelperException("ERROR_89", e.Message4BI(), e, e.FilePath, "LicenseingService.SaveLicense");
            }
            catch (RenveRex.Utility.Exceptions.LicenseProviderException e)
            {
                throw new RenveRex.Utility.Exceptions.LicenseProviderException("ERROR_89", e.Message4BI(), e.LicenseKey, e.Path, e, "LicenseingService.SaveLicense");
            }
            catch (Exception e)
            {
                throw new RenveRex.Utility.Exceptions.BI4Exception("ERROR_89", e.Message4BI(), e, "LicensingService.SaveLicense");
            }
        }

        /// <summary>
        /// Downloads the licensed solution into the instance folder.
        /// </summary>
        public void DownloadSolution(Model.Enums.EDirectoryType dirtype)
        {
            // Creates a new helper on each call and passes exceptions up without wrapping, unlike
            // the other operations.
            new RenveRex.Licensing.LicenseHelper().DownloadSolution(Instance.InstancePath, Instance.LicenseKey, dirtype);
        }

        public String ServerIDEncrypt { get; set; }

        /// <summary>
        /// encrypt the server ID read from the system
        /// </summary>
        public void GenerateServerIDEncrypt()
        {
            // Only LicenseHelperException is rewrapped here; any other failure from encryption or
            // system lookup reaches the caller as thrown.
            try
            {
                ServerIDEncrypt = generateServerIDEncrypt();
            }
            catch (RenveRex.Utility.Exceptions.LicenseHelperException e)
            {
                throw new RenveRex.Utility.Exceptions.LicenseHelperException("ERROR_90", e.Message4BI(), e, e.FilePath, "LicenseingService.GenerateServerID");
            }
        }

        /// <summary>
        /// Reads the server identifier from the system and returns it encrypted without storing it;
        /// the public method stores the result in ServerIDEncrypt.
        /// </summary>
        internal String generateServerIDEncrypt()
        {
            return RenveRex.Utility.Cryptography.FileCrypt.Encrypt(RenveRex.Utility.Info.SystemInfo.GetServerIDTab());
        }

        public void UpdateLicense()
        {
            try
            {
                Logger.LogInfo("INFO_4");
                SetDownloadLicenseProperties();
                // A false result is turned into a bare LicenseHelperException so that it goes
                // through the same ERROR_90 wrapping as a thrown failure.
                if (licenseDownload.DownloadSave())
                {
                    Logger.LogInfo("INFO_5");
                    // DateTime.Parse uses the current culture. An unparseable enhancement date
                    // throws FormatException, which the general catch turns into a BI4Exception
                    // with ERROR_90.
                    Instance.EnhancementPlanDate = DateTime.Parse(licenseDownload.LicenseXml.EnhancementDate);
                    Instance.IsWizard = licenseDownload.LicenseXml.IsWizard;
                }
                else
                    throw new RenveRex.Utility.Exceptions.LicenseHelperException("", "", null, "", "");

                // The network report is sent only after a successful download and save. Its
                // failures are wrapped with the same ERROR_90 code as the update itself.
                SendNetworkInfoToServer("Update license");
            }
            catch (RenveRex.Utility.Exceptions.LicenseHelperException e)
            {
                throw new RenveRex.Utility.Exceptions.LicenseHelperException("ERROR_90", e.Message4BI(), e, e.FilePath, "LicenseingService.UpdateLicense");
            }
            catch (RenveRex.Utility.Exceptions.LicenseProviderException e)
            {
                throw new RenveRex.Utility.Exceptions.LicenseProviderException("ERROR_90", e.Message4BI(), e.LicenseKey, e.Path, e, "LicenseingService.UpdateLicense");
            }
            catch (Exception e)
            {
                throw new RenveRex.Utility.Exceptions.BI4Exception("ERROR_90", e.Message4BI(), e, "LicensingService.UpdateLicense");
            }
        }

        public void SendNetworkInfoToServer(String msg)
        {
            // A new NetworkService is built from this service's logger and App rather than
            // imported, and "Update license" or another msg becomes the Description of the report.
            var networkService = new NetworkService(Logger, App);
            new RenveRex.Licensing.LicenseHelper().SendNetworkInfoToServer(networkService.GetBI4NetworkInformation(msg));
        }
        /// <summary>
        /// read register xml
        /// </summary>
        public bool ReadLicense(bool checkKey = true)
        {
            try
            {
                var LicenseHelper = new RenveRex.Licensing.LicenseHelper();
                // The property is assigned before validation, so a file that fails the provider
                // check still stays cached in LicenseXml. The provider is handed the field, the file
                // just read (after a download the property gives the provider's licence).
                LicenseXml = LicenseHelper.ReadLicense(Instance.LicensePath);

                // Modules are refreshed only when the provider accepts the license; as after a
                // download, they are reset first (so no selection of an instance open before stays),
                // then the order set properties, update, restore is kept because restoring relies on
                // the module properties just applied.
                if (licenseXml != null && LicenseProvider.ReadLicense(licenseXml, Instance.LicenseKey, checkKey))
                    {
                        moduleRepository.ResetModules();
                        moduleRepository.SetProperties(Instance.RalreToType, LicenseProvider.License);
                        moduleRepository.UpdateLicenseModulesProperties();
                        moduleRepository.RestoreAllModules(Instance.Packages, Instance.Cubes, Instance.Dimensions);
                        return true;
                    }
                return false;
            }
            catch (RenveRex.Utility.Exceptions.LicenseHelperException e)
            {
                throw new RenveRex.Utility.Exceptions.LicenseHelperException("ERROR_91", e.Message4BI(), e, e.FilePath, "LicenseingService.ReadLicense");
            }
            catch (RenveRex.Utility.Exceptions.LicenseProviderException e)
            {
                throw new RenveRex.Utility.Exceptions.LicenseProviderException("ERROR_91", e.Message4BI(), e.LicenseKey, e.Path, e, "LicenseingService.ReadLicense");
            }
            catch (Exception e)
            {
                throw new RenveRex.Utility.Exceptions.BI4Exception("ERROR_91", e.Message4BI(), e, "LicensingService.ReadLicense");
            }
        }

        /// <summary>
        /// read register xml from any location
        /// </summary>
        public bool ReadImportedLicense(string path, bool checkKey = false)
        {
            try
            {
                // Unlike ReadLicense, the key check is off by default here, and the cached
                // LicenseXml changes only after the provider accepts the file.
                var LicenseHelper = new RenveRex.Licensing.LicenseHelper();

                var ImportedLicenseXml = LicenseHelper.ReadLicense(path);

                if (ImportedLicenseXml != null && LicenseProvider.ReadLicense(ImportedLicenseXml, Instance.LicenseKey, checkKey))
                {
                    LicenseXml = ImportedLicenseXml;
                    // The provider switches to the key found inside the imported file. Modules are
                    // then rebuilt in the same order as in ReadLicense, but without ResetModules
                    // first.
                    LicenseProvider.SetImportedLicenseKey(ImportedLicenseXml.RegistrationKey);
                    moduleRepository.SetProperties(Instance.RalreToType, LicenseProvider.License);
                    moduleRepository.UpdateLicenseModulesProperties();
                    moduleRepository.RestoreAllModules(Instance.Packages, Instance.Cubes, Instance.Dimensions);
                    return true;
                }
                return false;
            }
            catch (RenveRex.Utility.Exceptions.LicenseHelperException e)
            {
                throw new RenveRex.Utility.Exceptions.LicenseHelperException("ERROR_91", e.Message4BI(), e, e.FilePath, "LicenseingService.ReadImportedLicense");
            }
            catch (RenveRex.Utility.Exceptions.LicenseProviderException e)
            {
                throw new RenveRex.Utility.Exceptions.LicenseProviderException("ERROR_91", e.Message4BI(), e.LicenseKey, e.Path, e, "LicenseingService.ReadImportedLicense");
            }
            catch (Exception e)
            {
                throw new RenveRex.Utility.Exceptions.BI4Exception("ERROR_91", e.Message4BI(), e, "LicensingService.ReadImportedLicense");
            }
        }

        public bool CheckLicenseValidity()
        {
            // Only when nothing is cached yet is the instance's license file read, with key
            // checking. A rejected file returns false, and exceptions from ReadLicense reach the
            // caller already wrapped.
            if (LicenseXml == null)
                if (!ReadLicense())
                    return false;

            return new RenveRex.Licensing.LicenseHelper().IsLicenseValid(LicenseXml, App);
        }
    }
}
