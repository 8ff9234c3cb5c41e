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
        [Fact]
        public void TheLicenceServiceNamedInTheSettingsNotAnsweringRefusesTheLicence()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string file = Path.Combine(Directory.GetCurrentDirectory(), "ConfigurationSettings.xml");
            new ApplicationSettings { BI4LicenseService = $"http://127.0.0.1:{port}/LicensingService.svc" }.Save(file);
            try
            {
                var client = new LicensingServiceClient();

                Assert.Equal(port, client.Endpoint.Address.Uri.Port);
                Assert.ThrowsAny<CommunicationException>(() => client.GetLicense("ANY-KEY"));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
