namespace RenveRex.Licensing.LicensingService {


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="LicensingService.ILicensingService")]
    public interface ILicensingService {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILicensingService/ServerID", ReplyAction="http://tempuri.org/ILicensingService/ServerIDResponse")]
        byte[] ServerID(string licKey, 
                    [System.ServiceModel.MessageParameterAttribute(Name="serverID")] string serverID1);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILicensingService/GetLicenseVersion", ReplyAction="http://tempuri.org/ILicensingService/GetLicenseVersionResponse")]
        byte[] GetLicenseVersion(string licKey, string bi4LicVer);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILicensingService/GetLicense", ReplyAction="http://tempuri.org/ILicensingService/GetLicenseResponse")]
        byte[] GetLicense(string registrationKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILicensingService/LicenseReceived", ReplyAction="http://tempuri.org/ILicensingService/LicenseReceivedResponse")]
        void LicenseReceived(bool received);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILicensingService/CanSeeRenveRexServer", ReplyAction="http://tempuri.org/ILicensingService/CanSeeRenveRexServerResponse")]
        string CanSeeRenveRexServer();
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILicensingService/UpdateInstallCount", ReplyAction="http://tempuri.org/ILicensingService/UpdateInstallCountResponse")]
        bool UpdateInstallCount(string key, string count);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILicensingService/ReadLicenseXml", ReplyAction="http://tempuri.org/ILicensingService/ReadLicenseXmlResponse")]
        byte[] ReadLicenseXml(string pathToXml);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILicensingService/ReadLicense", ReplyAction="http://tempuri.org/ILicensingService/ReadLicenseResponse")]
        byte[] ReadLicense(string pathToLicense);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILicensingService/SetLicenseInfo", ReplyAction="http://tempuri.org/ILicensingService/SetLicenseInfoResponse")]
        string SetLicenseInfo(byte[] licenseInfo);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILicensingService/GetLicenseInfo", ReplyAction="http://tempuri.org/ILicensingService/GetLicenseInfoResponse")]
        byte[] GetLicenseInfo(string registrationKey);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ILicensingService/GetSolutions", ReplyAction="http://tempuri.org/ILicensingService/GetSolutionsResponse")]
        byte[] GetSolutions(string registrationKey);
    }
}
