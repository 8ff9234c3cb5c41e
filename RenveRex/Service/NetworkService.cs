/*
 * Builds a snapshot of the machine's network, hardware and license details that is sent to the
 * licensing server. A caller passes a description to GetBI4NetworkInformation, which stores it and
 * then reads the private property. That property builds a new BI4NetworkInformation on each read,
 * fills in the license key and version, and adds one entry produced by GetBI4NetworkInfo.
 * GetBI4NetworkInfo gathers each value in turn and turns failures inside its try blocks into text
 * in the entry.
 */
using RenveRex.Model;
using RenveRex.Model.Interface.Services;
using RenveRex.Model.Web.NetworkInfo;
using RenveRex.Utility;
using RenveRex.Utility.Info;
using RenveRex.Utility.LoggerService;
using RenveRex.Utility.Network;
using System;
using System.ComponentModel.Composition;
using System.DirectoryServices.ActiveDirectory;
using System.Net;

namespace RenveRex.Service
{
    [Export(typeof(INetworkService))]
    public class NetworkService : ServiceBase, INetworkService
    {
        private BI4NetworkInformation _bi4NetworkInformation = null;

        [ImportingConstructor]
        public NetworkService(ILoggerService Logger, IGlobal App)
            : base(Logger, App)
        {

        }

        public BI4NetworkInformation GetBI4NetworkInformation(string _description)
        {
            // The description has to be stored before the property is read, because
            // GetBI4NetworkInfo copies it into the entry it creates.
            description = _description;
            return BI4NetworkInformation;
        }

        private string description { get; set; }

        private BI4NetworkInformation BI4NetworkInformation
        {
            get
            {
                // A new object is made on each get, so each call returns a report with exactly one
                // deployment entry, and earlier results are never appended to.
                _bi4NetworkInformation = new BI4NetworkInformation();

                _bi4NetworkInformation.BI4LicenseKey = this.Instance.LicenseKey;
                _bi4NetworkInformation.BI4Version = App.RenveRexVersionRevision;

                BI4Network info = GetBI4NetworkInfo();
                _bi4NetworkInformation.DeploymentInfoCollection.Add(info);

                return _bi4NetworkInformation;
            }
            set
            {
                _bi4NetworkInformation = value;
            }
        }

        void SetNetworkInfo()
        {
            BI4NetworkInformation.BI4LicenseKey = this.Instance.LicenseKey;
            BI4Network info = GetBI4NetworkInfo();
            BI4NetworkInformation.DeploymentInfoCollection.Add(info);
        }

        private BI4Network GetBI4NetworkInfo()
        {
            BI4Network networkInformation = new BI4Network();
            try
            {
                networkInformation.ComputerName = Environment.MachineName;
                networkInformation.DateTimeStr = DateTime.Now.ToString();
                networkInformation.Description = description;

                networkInformation.LocalIP = NetworkHelper.LocalIPAddress(networkInformation.ComputerName);

                // On a freshly created entry, an empty ExternalIP is filled from the first DNS
                // address of the machine name. An empty address list throws and lands in the outer
                // catch.
                if (networkInformation.ExternalIP.IsNull() || networkInformation.ExternalIP == string.Empty)
                {
                    networkInformation.ExternalIP = Dns.GetHostEntry(networkInformation.ComputerName).AddressList[0].ToString();
                }

                System.DirectoryServices.ActiveDirectory.Domain domain = null;
                // When the domain lookup fails, domain stays null, so the controller step below
                // records its "Could not read" text instead of querying.
                try
                {
                    domain = System.DirectoryServices.ActiveDirectory.Domain.GetCurrentDomain();
                    networkInformation.DomainName = domain.Name;
                }
                catch (Exception)
                {
                    networkInformation.DomainName = "ERROR reading domain info!";
                }

                try
                {
                    if (domain != null)
                        networkInformation.ControllerLocation = NetworkHelper.GetNetworkDomainInfo(domain);
                    else
                        networkInformation.ControllerLocation = "Could not read controller location!";
                }
                catch (Exception)
                {
                    networkInformation.ControllerLocation = "ERROR reading controller location!";
                }

                networkInformation.NetworkConnections = NetworkHelper.GetEnabledNetworkIntefaces();

                networkInformation.Info3 = SystemInfo.GetProcessorSerialNumber();
                networkInformation.Info4 = SystemInfo.GetMotherboardSerialNumber();
                networkInformation.Info5 = SystemInfo.GetSystemHardDriveSerial();
                networkInformation.Info6 = App.RenveRexVersionRevision;

                networkInformation.DWHSQLServerEdition = App.Instance.WarehouseDataSource.ServerEdition;
                networkInformation.DWHSQLServerVersion = App.Instance.WarehouseDataSource.ServerVersion;

                // The license flags are filled only when the license file exists; otherwise they
                // keep their defaults.
                if (FileSystemProxy.FileExists(App.Instance.LicensePath))
                {
                    var LicenseInfo = new RenveRex.Licensing.LicenseHelper().ReadLicense(App.Instance.LicensePath);
                    networkInformation.IsAzure = LicenseInfo.IsAzure.ToString();
                    networkInformation.IsLicenseOffline = LicenseInfo.IsOffline.ToString();
                    networkInformation.IsSQLExpress = LicenseInfo.WithoutSSAS.ToString();
                }
            }
            catch (Exception e)
            {
                // Fields set before the failure are kept, and only Description is replaced. The
                // trim strips carriage returns and line feeds from both ends of the message.
                networkInformation.Description = "ERROR reading network info! Message: " + e.Message4BI();
                networkInformation.Description = networkInformation.Description.Trim('\r', '\n');
            }
            return networkInformation;
        }
    }
}
