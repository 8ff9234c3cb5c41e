/*
 * Starts the RenveRex.ZalteFen host as a child process on a free loopback port and waits for its
 * listening line. It then fetches GetAll and GetOne over HTTP and checks that both answer with the
 * same service-error record in the data-contract namespace. In the finally block the host is sent
 * a line on its standard input and is killed if it has not exited within ten seconds.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Xml.Linq;
using Xunit;

namespace RenveRex.Tests.App
{
    public class BI4ErrorServiceTests
    {
        static readonly XNamespace Ns = "http://schemas.datacontract.org/2004/07/RenveRex.ZalteFen";

        [Fact]
        public void ExampleHostAnswersGetAllAndGetOneWithTheServiceErrorRecordWhenTheCatalogueIsAbsent()
        {
            // Binding port 0 lets the system pick a free port, and the listener is stopped at once
            // so the host can bind that same port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RenveRex.ZalteFen.exe");
            bool onMono = Type.GetType("Mono.Runtime") != null;
            // Under Mono the program is run through the mono command with its quoted path as the
            // first argument; elsewhere it is started directly, and in both cases the port is the
            // last argument.
            var start = new ProcessStartInfo(onMono ? "mono" : exe, (onMono ? "\"" + exe + "\" " : "") + port)
            {
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true
            };
            using (var host = Process.Start(start))
            {
                try
                {
                    // ReadLine waits for the host's first line of output, so no request is sent
                    // before the host reports it is listening.
                    Assert.StartsWith("BI4ErrorService listening at", host.StandardOutput.ReadLine());
                    string baseUrl = "http://127.0.0.1:" + port + "/BI4ErrorService.svc/ErrorsCollection/";
                    var client = new WebClient();

                    var all = XDocument.Parse(client.DownloadString(baseUrl + "GetAll")).Root;
                    var one = XDocument.Parse(client.DownloadString(baseUrl + "GetOne=ERROR_1")).Root;

                    Assert.Equal(Ns + "ArrayOfRenveRexErrors", all.Name);
                    // The GetAll array must hold exactly one record, and that record is checked
                    // against the same three values as the GetOne root.
                    foreach (var record in new[] { Assert.Single(all.Elements(Ns + "RenveRexErrors")), one })
                    {
                        Assert.Equal("Web service", record.Element(Ns + "ID").Value);
                        Assert.Equal("unknown", record.Element(Ns + "ErrorCode").Value);
                        Assert.Equal("Contact support@errorservice.example", record.Element(Ns + "ErrorResolution").Value);
                    }
                    // The queries and connection string come from the host's configuration, so the failure is the connection's.
                    Assert.DoesNotContain("Object reference", one.Element(Ns + "ErrorDescription").Value);
                }
                finally
                {
                    host.StandardInput.WriteLine();
                    if (!host.WaitForExit(10000)) host.Kill();
                }
            }
        }
    }
}
