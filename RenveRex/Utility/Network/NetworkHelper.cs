/*
 * Static network probes, each returning a display string: the first IPv4 address a DNS lookup
 * gives for a host, the UTF-8 text of a URL download, the distinct Active Directory site names of
 * a domain's controllers, and a numbered list of the machine's IPv4 interface addresses. The
 * methods share no state and can be called in any order. Download failures become an empty string,
 * but DNS lookup errors propagate to the caller.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.DirectoryServices.ActiveDirectory;
using System;
using System.Text;



namespace RenveRex.Utility.Network
{
    public class NetworkHelper
    {
        /// <summary>
        /// Gets IP adress by host name
        /// </summary>
        /// <param name="hostName">host name</param>
        /// <returns></returns>
        public static string LocalIPAddress(string hostName)
        {

            System.Net.IPHostEntry host;
            // Stays empty when the lookup returns only IPv6 addresses, so the caller gets ""
            // rather than null.
            string localIP = "";
            host = System.Net.Dns.GetHostEntry(hostName);
            foreach (System.Net.IPAddress ip in host.AddressList)
            {
                // Only the first InterNetwork (IPv4) entry in DNS order is taken, and later
                // addresses are ignored.
                if (ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                {
                    localIP = ip.ToString();
                    break;
                }
            }
            return localIP;
        }

        public static string DownloadHtmlResponse(string url)
        {
            string htmlResponse = string.Empty;
            try
            {
                System.Text.UTF8Encoding utf8 = new System.Text.UTF8Encoding();
                System.Net.WebClient client = new System.Net.WebClient();
                // The raw bytes are decoded as UTF-8 regardless of any charset the server
                // declares.
                htmlResponse = utf8.GetString(client.DownloadData(url));
            }
            catch (Exception)
            {
                // Any failure, from a malformed URL to a network error, yields an empty string, so
                // callers cannot tell a failed download from an empty page.
                htmlResponse = string.Empty; ;
            }

            return htmlResponse;
        }

        /// <summary>
        /// Get the network domain sites for LocalDomainInfo domain
        /// </summary>
        /// <param name="domain">Current domain</param>
        /// <returns>List of all available sites</returns>
        public static string GetNetworkDomainInfo(Domain domain)
        {
            List<string> sites = new List<string>();


            foreach (DomainController d in domain.DomainControllers)
            {
                string siteName = string.Empty;

                try
                {
                    // Reading SiteName contacts the controller, so it can throw; a failing
                    // controller adds its own "<name> is unreachable" entry instead of stopping
                    // the loop.
                    siteName = d.SiteName;
                }
                catch
                {
                    //This DC is all alone; let's return its name so that we can check it manually if we want to.
                    siteName = d.Name + " is unreachable";
                }

                // Keeps first-seen order and drops duplicates: controllers in sites A, B, A give
                // the list A, B.
                if (!sites.Contains(siteName))
                    sites.Add(siteName);
            }

            string strSites = string.Empty;

            // Joins with ", ", so the list A, B becomes "A, B", and a single site is returned on
            // its own.
            strSites = sites.Aggregate((c1, c2) =>
            {
                return c1 + ", " + c2;
            });

            return strSites;
        }

        /// <summary>
        /// Gets available network intefaces in the machine where application is running
        /// </summary>
        /// <returns>network interface info as string.</returns>
        public static string GetEnabledNetworkIntefaces()
        {
            string netIstring = string.Empty;
            StringBuilder builder = new StringBuilder();

            try
            {
                NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();

                string part = "";
                int i = 0;

                foreach (NetworkInterface netWorkInterface in networkInterfaces)
                {
                    // PPP interfaces get "(VPN)" appended directly after each of their addresses.
                    part = netWorkInterface.NetworkInterfaceType == NetworkInterfaceType.Ppp ? "(VPN)" : "";

                    // Interfaces that fail the Up flag test are skipped before i is incremented,
                    // so only interfaces that pass are numbered.
                    if (!netWorkInterface.OperationalStatus.HasFlag(OperationalStatus.Up))
                        continue;

                    // i counts every passing interface, even one whose addresses are all filtered
                    // out below, so numbers can skip: a loopback interface taking number 1 leaves
                    // the first listed address labelled "2.".
                    i++;

                    IPInterfaceProperties ip_properties = netWorkInterface.GetIPProperties();

                    foreach (IPAddressInformation ip_address_info in ip_properties.UnicastAddresses)
                    {
                        // Is this an IPV4 address? 
                        if (!(ip_address_info.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork))
                            continue;

                        if (IPAddress.IsLoopback(ip_address_info.Address))
                            continue;

                        builder.Append(i.ToString() + ". " + ip_address_info.Address.ToString() + part + " - " + netWorkInterface.Name + " ");
                    }

                }
            }
            catch (Exception ex)
            {
                netIstring = ex.Message;
            }

            netIstring = builder.ToString();

            // Output longer than 3090 characters is cut to its first 3090.
            if (netIstring.Length > 3090)
                netIstring = netIstring.CopySubstring(0, 3090);

            return netIstring;
        }
    }
}
