using System;
using System.ServiceModel.Web;

namespace RenveRex.ZalteFen
{
    /// <summary>
    /// Example host: opens BI4ErrorService at http://127.0.0.1:{port}/BI4ErrorService.svc/ErrorsCollection
    /// (port from the first argument, else 8733), the address the program's MessageService calls,
    /// and serves until a line is read on standard input.
    /// </summary>
    public static class ExampleHost
    {
        public static void Main(string[] args)
        {
            string port = args.Length > 0 ? args[0] : "8733";
            var address = new Uri("http://127.0.0.1:" + port + "/BI4ErrorService.svc/ErrorsCollection");

            using (var host = new WebServiceHost(typeof(BI4ErrorService), address))
            {
                host.Open();
                Console.WriteLine("BI4ErrorService listening at " + address);
                Console.ReadLine();
            }
        }
    }
}
