/*
 * Loads, downloads, checks and saves licenses, turning encrypted files or service replies into
 * LicenseXml objects through FileCrypt and the XML serializers. Files are decompressed by
 * FileXmlSerializer, decrypted, then deserialized, and SaveLicense runs the same steps in reverse.
 * Online methods open a LicensingServiceClient, decode its byte reply as text, decrypt it and
 * deserialize it; DownloadLicense may replace that result through chkServerIDOnline before its
 * expiry and enhancement checks run. The license field holds the last license read by ReadLicense
 * and is consulted by SendNetworkInfoToServer, so a license must be read before sending network
 * information.
 */
using RenveRex.Licensing.LicensingService;
using RenveRex.Model;
using RenveRex.Model.Enums;
using RenveRex.Utility;
using RenveRex.Utility.Common;
using RenveRex.Utility.Cryptography;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.Info;
using RenveRex.Utility.Serialization;
using RenveRex.Model.Web.NetworkInfo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.IO.Compression;

namespace RenveRex.Licensing {
    public class LicenseHelper {
        /// <summary>
        /// Set by ReadLicense, cleared to null when ReadLicense or SaveLicense fails, and read by
        /// SendNetworkInfoToServer to decide whether an error reply is thrown.
        /// </summary>
        private LicenseXml license = null;

        public LicenseHelper() {
        }

        /// <summary>
        /// The order is fixed: decompress, then decrypt the resulting text, then parse it. Any
        /// failure clears the field and is rethrown as ERROR_7 carrying the path.
        /// </summary>
        public LicenseXml ReadLicense(string licensePath) {
            try {
                string fileData = FileXmlSerializer.DecompressEncryptedData(licensePath);
                string decryptedFileData = FileCrypt.Decrypt(fileData);
                license = StringXmlSerializer.DeserializeFromString<LicenseXml>(decryptedFileData, null, false);
            }
            catch (BI4SerializationException ex) {
                // Serializer failures keep only their own message; the general catch below adds a
                // file-system prefix with the path.
                license = null;
                throw new LicenseHelperException("ERROR_7", ex.Message4BI(), ex, licensePath, "LicenseHelper.ReadLicense");
            }
            catch (Exception ex) {
                license = null;
                string str = "Can not read license from file system: " + licensePath + "\n";
                throw new LicenseHelperException("ERROR_7", str + ex.Message4BI(), ex, licensePath, "LicenseHelper.ReadLicense");
            }

            return license;
        }

        /// <summary>
        /// Fetches the solution archive for key, stores it as licensePath/Temp/BI4Solution.zip and
        /// writes its entries into licensePath. Returns true or throws. With dirType Update
        /// existing files are overwritten; with any other value ExtractToFile throws IOException if
        /// a target file already exists.
        /// </summary>
        public bool DownloadSolution(string licensePath, string key, EDirectoryType dirType) {
            string err = "Error(s) occured while downloading solution!\nKey: " + key;
            err += "\nPath: " + licensePath;
            LicensingServiceClient client = null;
            string fileName = "BI4Solution.zip";
            string tempFolder = "Temp";
            string extractPath = "";

            try {
                client = new LicensingServiceClient();

                byte[] fileData = client.GetSolutions(key);
                if(fileData != null) {
                    // Example: licensePath C:\Sol gives C:\Sol\Temp\BI4Solution.zip.
                    string fullPath = Path.Combine(licensePath, tempFolder, fileName);

                    // Prepare temp directory for zip file
                    extractPath = Path.Combine(licensePath, tempFolder);
                    // The temp folder is deleted recursively and recreated, so no zip or extracted
                    // files from an earlier run remain in it.
                    if(Directory.Exists(extractPath)) {
                        Directory.Delete(extractPath, true);
                    }
                    Directory.CreateDirectory(extractPath);

                    // The reply is read as text with Encoding.Default, and the decrypted text is
                    // written back with Encoding.Default below, so both steps use the same code
                    // page.
                    string fileStr = Encoding.Default.GetString(fileData, 0, fileData.Length);
                    string decryptedFileData = FileCrypt.Decrypt(fileStr);

                    // Write zip file to temp folder
                    using(StreamWriter writer = new StreamWriter(fullPath, false, Encoding.Default)) {
                        writer.Write(decryptedFileData);
                        writer.Flush();
                        writer.Close();
                    }

                    // Unpacks every entry into the temp folder first; that copy is removed with
                    // the folder once the entries are also written to licensePath.
                    ZipFile.ExtractToDirectory(fullPath, extractPath);

                    // Extract zip entries to solution working directory
                    using(ZipArchive archive = ZipFile.Open(fullPath, ZipArchiveMode.Read)) {
                        // CreateDirectory returns the folder's info whether or not it already
                        // exists, giving an absolute root to compare entry paths against.
                        DirectoryInfo targetDir = Directory.CreateDirectory(licensePath);
                        string targetRoot = targetDir.FullName;
                        // The trailing separator stops a sibling such as C:\Sol2 from passing a
                        // prefix check against C:\Sol.
                        if(!targetRoot.EndsWith(Path.DirectorySeparatorChar.ToString()))
                            targetRoot += Path.DirectorySeparatorChar;
                        foreach(ZipArchiveEntry entry in archive.Entries) {
                            // GetFullPath resolves .. segments, so an entry named ..\x.dll
                            // resolves outside the root and fails the case-insensitive StartsWith
                            // test.
                            string entryPath = Path.GetFullPath(Path.Combine(targetDir.FullName, entry.FullName));
                            if(!entryPath.StartsWith(targetRoot, StringComparison.OrdinalIgnoreCase))
                                throw new IOException("Zip entry is outside of the target directory: " + entry.FullName);
                            // Entries with an empty Name are folder entries whose full name ends
                            // in a separator; only the folder is created for them.
                            if(entry.Name == "") {
                                Directory.CreateDirectory(Path.GetDirectoryName(entryPath));
                            } else
                                entry.ExtractToFile(entryPath, dirType == EDirectoryType.Update);
                        }
                        archive.Dispose();
                    }

                    // Delete temp folder after extract
                    if(Directory.Exists(extractPath)) {
                        // Reached only after every entry was written; if an exception occurs, the
                        // temp folder stays until the next call deletes it at the start.
                        Directory.Delete(extractPath, true);
                    }
                } else {
                    // A null reply from the service is reported as ERROR_310 with the key and path
                    // text.
                    throw new BI4Exception("ERROR_310", err + "\n", new Exception("ERROR Download Solution"), "");
                }
            }
            catch (DirectoryNotFoundException) {
                // File-system and archive exceptions propagate with their own types and stack
                // traces, so callers can tell them apart from service errors.
                throw;
            }
            catch (UnauthorizedAccessException) {
                throw;
            }
            catch (NotSupportedException) {
                throw;
            }
            catch (FileNotFoundException) {
                throw;
            }
            catch (IOException) {
                throw;
            }
            catch (InvalidDataException) {
                throw;
            }
            catch (BI4Exception bex) {
                // BI4Exception, including the null-reply case above, is rethrown here so the
                // general catch does not wrap it again.
                throw bex;
            }
            catch (Exception ex) {
                string str = err + Environment.NewLine;
                // Any other failure, such as a failed service call, becomes ERROR_310 with the key
                // and path text; the cause passed on is ex.InnerException.
                throw new BI4Exception("ERROR_310", str, ex.InnerException, "Licensing.DownloadSolution");
            }
            finally { client.Close(); }

            return true;
        }

        /// <summary>
        /// Requests the license for key bound to this machine, checks the server ID, checks expiry
        /// against actualDate and checks the running version against EnhancementMaxVer, then
        /// returns the license. version must parse as System.Version, for example "5.6.1";
        /// otherwise the general catch reports ERROR_12. licensePath is used only in error details.
        /// </summary>
        public LicenseXml DownloadLicense(string licensePath, string key, string version, DateTime actualDate) {
            LicenseXml license = null;
            string err = "Error(s) occured while downloading the license!\nKey: " + key;
            err += "\nPath: " + licensePath;
            LicensingServiceClient client = null;
            try {
                System.Version runningVer = System.Version.Parse(version);
                // The MBSN, CPUSN and HDDSN keys must all be present, or the indexer throws
                // KeyNotFoundException.
                Dictionary<String, String> serverID = new Dictionary<string, string>(SystemInfo.GetServerID());
                // The three ID parts are joined with tabs and encrypted, and the result is
                // appended to the key to form the single GetLicense argument.
                string ecgrSrvID = FileCrypt.Encrypt(serverID["MBSN"] + "\t" + serverID["CPUSN"] + "\t" + serverID["HDDSN"]);

                client = new LicensingServiceClient();
                byte[] fileData = client.GetLicense(key + ecgrSrvID);
                if(fileData != null) {
                    // License replies are read as UTF-8, unlike the Encoding.Default used for
                    // solution archives.
                    string fileStr = Encoding.UTF8.GetString(fileData);
                    string decryptedFileData = FileCrypt.Decrypt(fileStr).ToString();
                    license = StringXmlSerializer.DeserializeFromString<LicenseXml>(decryptedFileData, null, false);
                    // Marks the license as obtained online; ChkLicenseEnhDate uses this flag to
                    // choose the service-based version check.
                    license.IsOffline = false;

                    // May replace license with a fresh download bound to this machine, so the
                    // expiry check (ERROR_266) and the version check (ERROR_264) that follow must
                    // run after it.
                    chkServerIDOnline(licensePath, key, ref license, err, ref fileStr, ref decryptedFileData, runningVer, serverID);

                    // Check if expirationDate is aktual
                    if(!ChkLicenseExpDate(license, actualDate))
                        throw new BI4Exception("ERROR_266", "ExpirationDate: " + DateTime.Parse(license.ExpirationDate).ToString("dd/MM/yyyy"), null, "LicenseHelper.DownloadLicense");

                    // Check if enhancementDate is aktual
                    if(!new HelperVersion().CompareVersion(runningVer, System.Version.Parse(license.LicenseInformation.EnhancementMaxVer)))
                        throw new BI4Exception("ERROR_264", "EnhancementDate: " + DateTime.Parse(license.EnhancementDate).ToString("dd/MM/yyyy"), null, "LicenseHelper.DownloadLicense");
                } else
                    throw new LicenseHelperException("ERROR_12", err + "\n", new Exception("ERROR GetLicense"), "", "");
            }
            catch (LicenseHelperException lhex) {
                // Errors from chkServerIDOnline and the null-reply case are rebuilt with the
                // license path, keeping code, message and method name.
                throw new LicenseHelperException(lhex.Code, lhex.Message, lhex.InnerException, licensePath, lhex.MethodName);
            }
            catch (BI4SerializationException bisex) {
                // Each remaining catch closes the client before rethrowing. A BI4Exception from
                // the expiry or version check keeps its code; other failures become ERROR_12 with
                // the key and path.
                license = null;
                client.Close();
                throw new LicenseHelperException("ERROR_12", err + "\n" + bisex.Message4BI(), bisex, licensePath, "Licensing.DownloadLicense");
            }
            catch (BI4Exception bex) {
                license = null;
                client.Close();
                throw new BI4Exception(bex.Code, bex.Message, bex.InnerException, bex.MethodName);
            }
            catch (Exception ex) {
                license = null;
                client.Close();
                throw new LicenseHelperException("ERROR_12", err + "\n" + ex.Message4BI(), ex, licensePath, "Licensing.DownloadLicense");
            }

            return license;
        }

        /// <summary>
        /// Runs only for production, non-Azure licenses when the running version is at least 5.6.0;
        /// every other license passes unchanged. If any stored ID part is empty, this machine's
        /// encrypted ID is registered with the service and the license is downloaded again into the
        /// ref parameters. Otherwise the stored PCMBSN and PCHDDSN must equal this machine's
        /// values, or ERROR_265 is thrown.
        /// </summary>
        private void chkServerIDOnline(string licensePath, string key, ref LicenseXml license, string str, ref string decryptedfileData, ref string fileData, System.Version runningVer, Dictionary<string, string> serverID) {
            try {
                if(runningVer >= System.Version.Parse("5.6.0")
                    && license.UserType == UserType.ProductionUser
                    && license.IsAzure == false) {

                    string ecgrSrvID = FileCrypt.Encrypt(serverID["MBSN"] + "\t" + serverID["CPUSN"] + "\t" + serverID["HDDSN"]);

                    if(string.IsNullOrEmpty(license.PCMBSN)
                     || string.IsNullOrEmpty(license.PCCPUSN)
                     || string.IsNullOrEmpty(license.PCHDDSN)) {

                        LicensingServiceClient client = new LicensingServiceClient();
                        byte[] fileData1 = client.ServerID(key, ecgrSrvID);

                        // An empty reply is reported as ERROR_12. A reply whose decrypted text
                        // contains ERROR in any letter case is also thrown as ERROR_12 and carries
                        // that text.
                        if(fileData1.Length > 0) {
                            string fileStr = Encoding.UTF8.GetString(fileData1);
                            string decryptedFileData = FileCrypt.Decrypt(fileStr).ToString();

                            if(decryptedFileData.ToUpper().Contains("ERROR"))
                                throw new LicenseHelperException("ERROR_12", str + "\n", new Exception(decryptedFileData), licensePath, "LicenseHelper.DownloadLicense");

                            // Downloads the license again with the same key plus encrypted ID; a
                            // null reply keeps the earlier license.
                            byte[] fileData2 = client.GetLicense(key + ecgrSrvID);

                            if(fileData2 != null) {
                                decryptedfileData = Encoding.UTF8.GetString(fileData2);
                                fileData = FileCrypt.Decrypt(decryptedfileData).ToString();
                                license = StringXmlSerializer.DeserializeFromString<LicenseXml>(fileData, null, false);
                                license.IsOffline = false;
                            }
                        } else
                            throw new LicenseHelperException("ERROR_12", str + "\nERROR", new Exception("ServerID"), licensePath, "LicenseHelper.DownloadLicense");
                    } else if(license.PCMBSN != serverID["MBSN"] || license.PCHDDSN != serverID["HDDSN"])
                                throw new LicenseHelperException("ERROR_265", str + "\nERROR ServerID", new Exception("Imported license ServerID does not match current ServerID!\nPlease contact RenveRex."), licensePath, "LicenseHelper.DownloadLicense");
                }
            }
            catch (LicenseHelperException lhex) {
                // Only LicenseHelperException is caught here; other errors, such as a missing ID
                // key, reach DownloadLicense unchanged.
                throw new LicenseHelperException(lhex.Code, lhex.Message, lhex.InnerException, licensePath, lhex.MethodName);
            }
        }

        /// <summary>
        /// True when the running version is newer than EnhancementMaxVer, which is the opposite
        /// sense of ChkLicenseEnhDateOffline. For example, 5.7.0 against 5.6.9 gives true.
        /// importedLicensePath is not read.
        /// </summary>
        public bool ChkEnhDate(string importedLicensePath, LicenseXml license, System.Version runningVersion) {
            bool retVal = false;
            retVal = runningVersion > System.Version.Parse(license.LicenseInformation.EnhancementMaxVer);
            return retVal;
        }

        public bool ChkLicenseEnhDateOffline(LicenseXml license, System.Version BI4Version) {
            bool retVal = false;
            // True while the version is at most EnhancementMaxVer: 5.6.0 against 5.6.0 is true,
            // and 5.6.1 against 5.6.0 is false. System.Version ranks a missing part lower, so 5.6
            // is less than 5.6.0.
            retVal = BI4Version <= System.Version.Parse(license.LicenseInformation.EnhancementMaxVer);
            return retVal;
        }

        public bool ChkServerID(LicenseXml license) {
            // Demo and Azure licenses always pass; production licenses defer to SystemInfo, which
            // compares all three stored ID parts.
            if(license.UserType == UserType.ProductionUser && license.IsAzure == false)
                return SystemInfo.IsServerIDCorrect(license.PCMBSN, license.PCCPUSN, license.PCHDDSN);
            else
                return true;
        }

        public bool ChkLicenseExpDate(LicenseXml license) {
            bool retVal = false;
            // Compares calendar dates only, so a license is valid through its whole expiry day. It
            // uses the local clock, and DateTime.Parse uses the current culture.
            retVal = DateTime.Parse(license.ExpirationDate).Date >= DateTime.Now.Date;
            return retVal;
        }

        public bool ChkLicenseEnhDate(LicenseXml license, System.Version BI4Version) {
            // Offline licenses use the stored EnhancementMaxVer; online ones ask the service and
            // need network access.
            if(license.IsOffline)
                return ChkLicenseEnhDateOffline(license, BI4Version);
            else
                return CheckLicenseEnhDateOnline(license.RegistrationKey, BI4Version);
        }

        public bool CheckLicenseEnhDateOnline(string key, System.Version version) {
            byte[] fileData = { };
            LicensingServiceClient client = new LicensingServiceClient();
            try {
                string bi4LicVer = version.Major.ToString() + "." + version.Minor.ToString() + "." + version.Build.ToString();
                fileData = client.GetLicenseVersion(key, bi4LicVer);

                if(fileData != null) {
                    // This reply is decoded as ASCII, unlike the UTF-8 used for license replies.
                    string fileStr = Encoding.ASCII.GetString(fileData);
                    string expDateStr = FileCrypt.Decrypt(fileStr);

                    if(expDateStr.ToUpper().Contains("ERROR:"))
                        throw new BI4Exception("ERROR_264", expDateStr + "\n", new Exception("License key: " + key.ToUpper() + "\nRunning version is:" + bi4LicVer), " Licensing.CheckLicVer ");

                    return System.Version.Parse(bi4LicVer) <= System.Version.Parse(expDateStr);
                } else {
                    throw new BI4Exception("ERROR_264", "\n", new Exception(key), " Licensing.GetLicenseVersion ");
                }
            }
            catch (BI4Exception bex) {
                client.Close();
                // The rebuilt exception keeps code, message and method name but no inner
                // exception.
                throw new BI4Exception(bex.Code, bex.Message4BI(), null, bex.MethodName);
            }
        }

        public bool ChkLicenseExpDate(LicenseXml license, DateTime actualDate) {
            // Same date-only check as the other overload, but measured against the caller's
            // actualDate, whose time of day is ignored.
            return DateTime.Parse(license.ExpirationDate).Date >= actualDate.Date;
        }

        /// <summary>
        /// Reverses ReadLicense: serialize, encrypt, then compress into licensePath. It writes the
        /// llicense argument rather than the field, yet clears the field on failure. Returns true
        /// or throws ERROR_8.
        /// </summary>
        public bool SaveLicense(LicenseXml llicense, string licensePath) {
            try {
                string licXmlSerialized = StringXmlSerializer.SerializeToString<LicenseXml>(llicense, null);
                string encryptedFileData = FileCrypt.Encrypt(licXmlSerialized);
                FileXmlSerializer.CompressEncryptedData(licensePath, encryptedFileData);
            }
            catch (BI4SerializationException ex) {
                license = null;
                throw new LicenseHelperException("ERROR_8", ex.Message4BI(), ex, licensePath, "LicenseHelper.SaveLicense");
            }
            catch (Exception ex) {
                license = null;
                string str = "Error(s) occured while saving the license to file system!\n";
                throw new LicenseHelperException("ERROR_8", str + ex.Message4BI(), ex, licensePath, "LicenseHelper.SaveLicense");
            }

            return true;
        }

        /// <summary>
        /// Serializes, encrypts and sends the information as UTF-8 bytes, then returns the server's
        /// reply. A reply containing ERROR is thrown as ERROR_8 when the stored license is Azure or
        /// online, and is returned unchanged for an offline license. The field must therefore be
        /// set by ReadLicense beforehand.
        /// </summary>
        public string SendNetworkInfoToServer(BI4NetworkInformation bi4NetInfo) {
            string licXmlSerialized = StringXmlSerializer.SerializeToString<BI4NetworkInformation>(bi4NetInfo, null);
            string encryptedFileData = FileCrypt.Encrypt(licXmlSerialized);
            byte[] data = Encoding.UTF8.GetBytes(encryptedFileData);
            LicensingServiceClient licService = new LicensingServiceClient();
            string returnStr = licService.SetLicenseInfo(data);
            if(returnStr.ToUpper().Contains("ERROR"))
            {
                if(license.IsAzure)
                    throw new LicenseHelperException("ERROR_8", "SetLicenseInfo", new Exception(returnStr), "", "LicenseHelper.SendNetworkInfoToServer");
                else
                {
                    if(!license.IsOffline)
                    {
                        throw new LicenseHelperException("ERROR_8", "SetLicenseInfo", new Exception(returnStr), "", "LicenseHelper.SendNetworkInfoToServer");
                    }

                    return returnStr;
                }
            }
            else
                return returnStr;
        }

        /// <summary>
        /// Reverses SendNetworkInfoToServer for one key: the reply bytes are read as UTF-8,
        /// decrypted and deserialized. The one-byte array is replaced by the reply.
        /// </summary>
        public BI4NetworkInformation GetNetworkInfoFromServer(string licenseKey) {
            LicensingServiceClient licService = new LicensingServiceClient();
            byte[] data = new byte[1];
            data = licService.GetLicenseInfo(licenseKey);
            string decryptedFileData = Encoding.UTF8.GetString(data);
            string fileData = FileCrypt.Decrypt(decryptedFileData);
            BI4NetworkInformation retVal = StringXmlSerializer.DeserializeFromString<BI4NetworkInformation>(fileData, null, false);
            return retVal;
        }

        private BI4NetworkInformation GetBI4NetworkInformation(LicenseXml license, System.Version ver, Dictionary<string, string> serverID) {
            // Wraps a single deployment entry describing this machine under the license key and
            // version.
            BI4NetworkInformation retVal = new BI4NetworkInformation() {
                BI4LicenseKey = license.RegistrationKey,
                BI4Version = ver.ToString(),
                DeploymentInfoCollection = new List<BI4Network>()
            };

            retVal.DeploymentInfoCollection.Add(GetBI4NetworkInfo(ver, serverID));

            return retVal;
        }

        private BI4Network GetBI4NetworkInfo(System.Version ver, Dictionary<string, string> srvIDParts) {
            // Info3, Info4 and Info5 hold the CPUSN, MBSN and HDDSN parts in that order, and Info6
            // holds the version. DateTimeStr uses the current culture's default format.
            BI4Network retVal = new BI4Network();
            retVal.ComputerName = Environment.MachineName;
            retVal.DateTimeStr = DateTime.Now.ToString();
            retVal.Description = "ONLINE ENTERED LICENSE KEY";
            retVal.LocalIP = LocalIPAddress(retVal.ComputerName);
            retVal.ExternalIP = string.Empty;
            retVal.Info3 = srvIDParts["CPUSN"];
            retVal.Info4 = srvIDParts["MBSN"];
            retVal.Info5 = srvIDParts["HDDSN"];
            retVal.Info6 = ver.ToString();
            retVal.ControllerLocation = string.Empty;
            return retVal;
        }

        /// <summary>
        /// Returns the last IPv4 address (family InterNetwork) resolved for hostName, or an empty
        /// string if there is none; a DNS failure throws.
        /// </summary>
        private string LocalIPAddress(string hostName) {
            System.Net.IPHostEntry host;
            string localIP = "";

            host = System.Net.Dns.GetHostEntry(hostName);
            foreach(System.Net.IPAddress ip in host.AddressList) {
                if(ip.AddressFamily.ToString() == "InterNetwork") {
                    localIP = ip.ToString();
                }
            }
            return localIP;
        }

        public bool IsLicenseValid(LicenseXml license, IGlobal global) {
            // Because of &&, the expiry check is skipped when the enhancement check, which may
            // call the service, returns false.
            return ChkLicenseEnhDate(license, System.Version.Parse(global.RenveRexVersion))
                && ChkLicenseExpDate(license, global.Instance.ActualDate);
        }

    }
}
