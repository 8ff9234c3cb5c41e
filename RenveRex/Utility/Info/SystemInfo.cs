/*
 * Reads machine identifiers from WMI and lists the SQL Server instances visible on the network.
 * The board, processor and system-volume serials are queried afresh on every call. GetServerIDTab,
 * IsServerIDCorrect and GetServerID all combine those same three lookups. Most WMI failures come
 * back as the string "exception" and missing values as an empty string, instead of throwing.
 */
using System;
using System.Management;
using System.Data;
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using RenveRex.Utility.Exceptions;

namespace RenveRex.Utility.Info
{
    public class SystemInfo
    {
        public List<string> SqlServers { get; private set; }

        #region Methods

        /// <summary>
        /// Load list of SQL Servers in network
        /// </summary>
        public static List<string> GetSqlServersInNetwork()
        {
            List<string> result;
            // With no network interface available, an empty list is returned without starting the
            // slow data-source enumeration.
            if (!System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable())
            {
                result = new List<string>();
                return result;
            }
            try
            {
                System.Data.Sql.SqlDataSourceEnumerator instance =
                       System.Data.Sql.SqlDataSourceEnumerator.Instance;
                System.Data.DataTable dataTable = instance.GetDataSources();
                result = new List<string>();
                foreach (DataRow row in dataTable.Rows)
                {
                    string serverName = row[0].ToString();
                    // Column 0 holds the server and column 1 the instance. Server "SRV1" with
                    // instance "SQLEXPRESS" becomes "SRV1\SQLEXPRESS", while a default instance
                    // with an empty column 1 stays "SRV1".
                    if (row[1].ToString().Length > 0) serverName = serverName + @"\" + row[1].ToString();
                    result.Add(serverName);
                }
            }
            catch(Exception ex)
            {
                string sysError = "Can not find servers in your area!\n";
                // Any enumeration failure is rethrown with code "ERROR_3", and the original
                // exception is kept as the inner exception.
                throw new BI4Exception("ERROR_3", sysError + ex.Message, ex, "SystemInfo.LoadSqlServersInNetwork");
            }
            // Sorting uses the default string comparer and runs only on the success path.
            result.Sort();
            return result;
        }
        /// <summary>
        /// Returns the first non-blank board serial. If no board reports one, or a null property
        /// makes ToString throw NullReferenceException, it falls back to the BIOS serial. A WMI
        /// error yields "exception".
        /// </summary>
        public static string GetMotherboardSerialNumber()
        {
            try
            {
                ManagementObjectSearcher searcher =
                    new ManagementObjectSearcher("root\\CIMV2",
                    "SELECT * FROM Win32_BaseBoard");
                string SerialNumber = string.Empty;
                foreach (ManagementObject obj in searcher.Get())
                {
                    SerialNumber = obj["SerialNumber"].ToString();
                    if (!string.IsNullOrWhiteSpace(SerialNumber)) return SerialNumber;
                }
            }
            catch (ManagementException mex) { return "exception"; }
            catch (NullReferenceException) { return GetBiosSerialNumber(); }

            return GetBiosSerialNumber();
        }

        public static string GetBiosSerialNumber()
        {
            try
            {
                ManagementObjectSearcher searcher =
                    new ManagementObjectSearcher("root\\CIMV2",
                    "SELECT * FROM Win32_BIOS");
                string SerialNumber = string.Empty;
                foreach (ManagementObject obj in searcher.Get())
                {
                    SerialNumber = obj["SerialNumber"].ToString();
                    if (!string.IsNullOrWhiteSpace(SerialNumber)) return SerialNumber;
                }
            }
            catch (ManagementException mex) { return "exception"; }
            catch (NullReferenceException) { return "exception"; }

            // When no BIOS entry has a non-blank serial, the result is an empty string.
            return "";
        }

        public static string GetProcessorSerialNumber()
        {
            try
            {
                ManagementObjectSearcher searcher =
                    new ManagementObjectSearcher("root\\CIMV2",
                    "SELECT * FROM Win32_Processor");
                foreach (ManagementObject obj in searcher.Get())
                {
                    // The ProcessorId property is read here, and the first non-blank value found
                    // is returned.
                    string SerialNumber = obj["ProcessorId"].ToString();
                    if (!string.IsNullOrWhiteSpace(SerialNumber)) return SerialNumber;
                }
            }
            catch (ManagementException mex) { return "exception"; }
            catch (NullReferenceException) { return "exception"; }

            return "";
        }
        public static string GetSystemHardDriveSerial()
        {
            string drive = GetSystemDriveLetter();
            // A colon is added to match WMI's DeviceID format, so "D" becomes "D:". An empty
            // letter defaults to "C:".
            if (string.IsNullOrEmpty(drive) || drive == null) { drive = "C:"; } else { drive = drive + ":"; }

            try
            {
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_LogicalDisk");
                foreach (ManagementObject obj in searcher.Get())
                {
                    string deviceID = obj["DeviceID"].ToString();
                    if (drive == deviceID) { return obj["VolumeSerialNumber"].ToString(); }
                }

                // Returns empty when no logical disk's DeviceID equals the system drive.
                return string.Empty;
            }
            catch (ManagementException mex) { return "exception"; }
            catch (NullReferenceException) { return "exception"; }
        }
        public static string GetSystemDriveLetter()
        {
            try
            {
                // For a system folder under "C:\Windows", the root is "C:\" and the first
                // character "C" is returned.
                String pathRoot = System.IO.Path.GetPathRoot(Environment.GetFolderPath(Environment.SpecialFolder.System));
                if (string.IsNullOrWhiteSpace(pathRoot)) return string.Empty;
                return pathRoot.Substring(0, 1);
            }
            catch (PlatformNotSupportedException) { return string.Empty; }
            catch (ArgumentException) { return string.Empty; }
        }

        public static string GetServerIDTab()
        {
            // The three values are joined with tabs in board, processor, disk order. Any of them
            // may be "exception" or empty.
            return GetMotherboardSerialNumber() + '\t' + GetProcessorSerialNumber() + '\t' + GetSystemHardDriveSerial();
        }

        public static bool IsServerIDCorrect(string _MBSN, string _CPUSN, string _HDDSN)
        {
            // Each argument is compared ordinally and case-sensitively against a fresh WMI query,
            // in board, processor, disk order.
            return (GetMotherboardSerialNumber() == _MBSN && GetProcessorSerialNumber() == _CPUSN && GetSystemHardDriveSerial() == _HDDSN);
        }

        public static Dictionary<string, string> GetServerID()
        {
            return new Dictionary<string, string>
            {
                {"MBSN", GetMotherboardSerialNumber() },
                {"CPUSN", GetProcessorSerialNumber() },
                {"HDDSN", GetSystemHardDriveSerial() },
            };
        }
        #endregion
    }
}
