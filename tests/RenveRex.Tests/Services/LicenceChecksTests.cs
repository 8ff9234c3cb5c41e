using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using RenveRex.Licensing;
using RenveRex.Licensing.LicensingService;
using RenveRex.Model;
using RenveRex.Tests.Updates;
using RenveRex.Utility.LoggerService;
using RenveRex.Utility;
using Xunit;

namespace RenveRex.Tests.Services
{
    /// <summary>
    /// The checks process and deployment run on the instance's licence (LicenseHelper), and the
    /// licence provider's reading of it.
    /// </summary>
    public class LicenceChecksTests
    {
        private static LicenseXml Licence(bool offline, string expires, string maxVersion)
        {
            var licence = new LicenseXml { IsOffline = offline, ExpirationDate = expires, RegistrationKey = "KEY" };
            licence.LicenseInformation.EnhancementMaxVer = maxVersion;
            return licence;
        }

        /// <summary>
        /// Reading an instance's licence (as the licence service does on an instance open) refuses a
        /// licence whose key is not the instance's: the provider keeps no licence and logs the mismatch;
        /// the keys are compared trimmed and in any case.
        /// </summary>
        [Fact]
        public void ALicenceWhoseKeyIsNotTheInstancesIsRefused()
        {
            var logger = new Recorder<ILoggerService>();
            var provider = new LicenseProvider();
            var container = new CompositionContainer();
            container.ComposeExportedValue(logger.Instance);
            container.SatisfyImportsOnce(provider);

            Assert.False(provider.ReadLicense(Licence(true, "2099-01-01", "9.0.0"), " other-key "));
            Assert.Null(provider.License);
            Assert.Equal("ERROR_210", logger.Calls.Single(c => c.MethodName == nameof(ILoggerService.LogError)).Args[0]);
            Assert.True(provider.ReadLicense(Licence(true, "2099-01-01", "9.0.0"), " key "));
        }

        [Fact]
        public void AnExpiredLicenceIsRefused()
        {
            var helper = new LicenseHelper();
            var today = new DateTime(2026, 12, 13);

            Assert.False(helper.ChkLicenseExpDate(Licence(true, "2026-12-12", "9.0.0"), today));
            Assert.True(helper.ChkLicenseExpDate(Licence(true, "2026-12-13", "9.0.0"), today));
        }

        [Fact]
        public void AVersionNewerThanTheOfflineLicenceCoversIsRefused()
        {
            var helper = new LicenseHelper();

            Assert.False(helper.ChkLicenseEnhDate(Licence(true, "2099-01-01", "5.6.0"), new Version(5, 6, 1)));
            Assert.True(helper.ChkLicenseEnhDate(Licence(true, "2099-01-01", "5.6.0"), new Version(5, 6, 0)));
        }

        // The online check asks the licence service the settings name (here a local port nobody answers).
        [Fact]
        public void AnOnlineLicenceIsRefusedWhenTheLicenceServiceNamedInTheSettingsDoesNotAnswer()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string file = Path.Combine(Directory.GetCurrentDirectory(), "ConfigurationSettings.xml");
            new ApplicationSettings { BI4LicenseService = $"http://127.0.0.1:{port}/LicensingService.svc" }.Save(file);
            try
            {
                Assert.Equal(port, new LicensingServiceClient().Endpoint.Address.Uri.Port);
                Assert.ThrowsAny<CommunicationException>(() => new LicenseHelper().ChkLicenseEnhDate(Licence(false, "2099-01-01", "9.0.0"), new Version(5, 6, 0)));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
