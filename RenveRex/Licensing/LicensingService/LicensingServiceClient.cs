namespace RenveRex.Licensing.LicensingService {


    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class LicensingServiceClient : System.ServiceModel.ClientBase<ILicensingService>, ILicensingService {
        /// <summary>
        /// The licence service named by the program's settings: the configuration file the program
        /// saves (ApplicationSettings), else the default in Properties.Settings.
        /// </summary>
        public LicensingServiceClient() : 
                this(ServiceBinding(ServiceAddress()), new System.ServiceModel.EndpointAddress(ServiceAddress())) {
        }

        private static string ServiceAddress() {
            RenveRex.Utility.ApplicationSettings settings = RenveRex.Utility.ApplicationSettings.Load();
            return settings != null && !string.IsNullOrEmpty(settings.BI4LicenseService) ? settings.BI4LicenseService : RenveRex.Properties.Settings.Default.BI4LicenseService;
        }

        private static System.ServiceModel.BasicHttpBinding ServiceBinding(string address) {
            System.ServiceModel.BasicHttpBinding binding = new System.ServiceModel.BasicHttpBinding(address.StartsWith("https", System.StringComparison.OrdinalIgnoreCase) ? System.ServiceModel.BasicHttpSecurityMode.Transport : System.ServiceModel.BasicHttpSecurityMode.None);
            binding.MaxReceivedMessageSize = int.MaxValue;
            binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            return binding;
        }
        
        public LicensingServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public LicensingServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public LicensingServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public LicensingServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        public byte[] ServerID(string licKey, string serverID1) {
            return base.Channel.ServerID(licKey, serverID1);
        }
        
        public byte[] GetLicenseVersion(string licKey, string bi4LicVer) {
            return base.Channel.GetLicenseVersion(licKey, bi4LicVer);
        }
        
        public byte[] GetLicense(string registrationKey) {
            return base.Channel.GetLicense(registrationKey);
        }
        
        public void LicenseReceived(bool received) {
            base.Channel.LicenseReceived(received);
        }
        
        public string CanSeeRenveRexServer() {
            return base.Channel.CanSeeRenveRexServer();
        }
        
        public bool UpdateInstallCount(string key, string count) {
            return base.Channel.UpdateInstallCount(key, count);
        }
        
        public byte[] ReadLicenseXml(string pathToXml) {
            return base.Channel.ReadLicenseXml(pathToXml);
        }
        
        public byte[] ReadLicense(string pathToLicense) {
            return base.Channel.ReadLicense(pathToLicense);
        }
        
        public string SetLicenseInfo(byte[] licenseInfo) {
            return base.Channel.SetLicenseInfo(licenseInfo);
        }
        
        public byte[] GetLicenseInfo(string registrationKey) {
            return base.Channel.GetLicenseInfo(registrationKey);
        }
        
        public byte[] GetSolutions(string registrationKey) {
            return base.Channel.GetSolutions(registrationKey);
        }
    }
}
