using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using RenveRex.Licensing.LicensingService;
using RenveRex.Utility;
using Xunit;

namespace RenveRex.Tests.Services
{
    public class LicensingServiceTests
    {
        private static readonly object settingsFile = new object();

        /// <summary>
        /// Runs the test with the settings naming a licence service on a local port nobody answers;
        /// one test at a time, since they share the settings file.
        /// </summary>
        internal static void WithLicenceServiceNotAnswering(Action<int> test)
        {
            lock (settingsFile)
            {
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                string file = Path.Combine(Directory.GetCurrentDirectory(), "ConfigurationSettings.xml");
                new ApplicationSettings { BI4LicenseService = $"http://127.0.0.1:{port}/LicensingService.svc" }.Save(file);
                try
                {
                    test(port);
                }
                finally
                {
                    File.Delete(file);
                }
            }
        }

        [Fact]
        public void TheLicenceServiceNamedInTheSettingsNotAnsweringRefusesTheLicence()
        {
            WithLicenceServiceNotAnswering(port =>
            {
                var client = new LicensingServiceClient();

                Assert.Equal(port, client.Endpoint.Address.Uri.Port);
                Assert.ThrowsAny<CommunicationException>(() => client.GetLicense("ANY-KEY"));
            });
        }
    }
}
