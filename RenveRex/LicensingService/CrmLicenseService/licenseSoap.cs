namespace RenveRex.LicensingService.CrmLicenseService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(ConfigurationName="CrmLicenseService.licenseSoap")]
    public interface licenseSoap {
        
        // CODEGEN: È stato generato un contratto di messaggio perché il messaggio SaveDeployments non è RPC né inattivo.
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/SaveDeployments", ReplyAction="*")]
 SaveDeploymentsResponse SaveDeployments(SaveDeploymentsRequest request);
        
        // CODEGEN: È stato generato un contratto di messaggio perché il messaggio ReadDeployments non è RPC né inattivo.
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ReadDeployments", ReplyAction="*")]
 ReadDeploymentsResponse ReadDeployments(ReadDeploymentsRequest request);

        // CODEGEN: È stato generato un contratto di messaggio perché il messaggio ReadProductList non è RPC né inattivo.
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/ReadProductList", ReplyAction="*")]
 ReadProductListResponse ReadProductList(ReadProductListRequest request);
        
        // CODEGEN: È stato generato un contratto di messaggio perché il messaggio MakeLicense non è RPC né inattivo.
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/MakeLicense", ReplyAction="*")]
 MakeLicenseResponse MakeLicense(MakeLicenseRequest request);
        
        // CODEGEN: È stato generato un contratto di messaggio perché il messaggio InstallationsCount non è RPC né inattivo.
        [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/InstallationsCount", ReplyAction="*")]
 InstallationsCountResponse InstallationsCount(InstallationsCountRequest request);
    }
}
