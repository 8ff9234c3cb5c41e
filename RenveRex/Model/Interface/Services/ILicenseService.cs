/*
 * License contract: downloading, reading, importing, saving, updating and validating a license,
 * exposed as LicenseXml. It also generates an encrypted server id and downloads solutions.
 */
using RenveRex.Data.Module;

namespace RenveRex.Model.Interface.Services
{
    public interface ILicenseService
    {
        /// <summary>
        /// saveLicense defaults to true. ReadLicense defaults checkKey to true, but
        /// ReadImportedLicense defaults it to false.
        /// </summary>
        bool DownloadLicense(bool saveLicense = true);

        bool SaveLicense();
        void UpdateLicense();
        void DownloadSolution(Enums.EDirectoryType dirtype);
        void GenerateServerIDEncrypt();
        bool ReadLicense(bool checkKey = true);
        bool ReadImportedLicense(string path, bool checkKey = false);
        LicenseXml LicenseXml { get; }
        InstanceType InstaceType { get; }
        string ServerIDEncrypt { get; set; }
        void SendNetworkInfoToServer(string msg);
        bool CheckLicenseValidity();
    }


}
