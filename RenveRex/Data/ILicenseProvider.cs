using RenveRex.Data.Module;
using RenveRex.Model;
using System.Collections.Generic;

namespace RenveRex.Data
{
    /// <summary>
    /// The licence the program runs under, as read from the licence file, and what it allows.
    /// </summary>
    public interface ILicenseProvider
    {
        InstanceType InstanceType { get; set; }
        LicenseXml License { get; }
        string LicenseKey { get; }
        bool CheckLicenseKey(string licenseKey);
        bool SaveLicense(string path);
        void SetImportedLicenseKey(string regKey);
        bool ReadLicense(LicenseXml license, string licenseKey, bool checkKey = true);
        double GetMaxDatabaseSize(string navLicenseKey);
        int GetMaxCompaniesAvailable(string navLicenseKey);
        List<string> GetDataSourceLicenseKeys();
    }
}
