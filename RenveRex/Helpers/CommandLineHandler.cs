/*
 * Renames the AX database data source of a saved instance from the command line. Parse hands the
 * arguments to CommandLineParser and, on success, RenameInstance decrypts the instance file and
 * runs three steps in order. First it rewrites the matching rows of [setup].[DataSource] in the
 * warehouse database, then it writes a re-encrypted copy of the instance XML with the new server,
 * database and credentials, and last it creates a linked server for the new name on the warehouse
 * server. Each step catches its own exceptions, shows them in a message box and returns false. The
 * first false ends the run with ERROR and leaves the earlier steps' changes in place.
 */
using CommandLine;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using RenveRex.Utility.Cryptography;
using RenveRex.Utility.Serialization;
using Microsoft.SqlServer.Management.Smo;

namespace RenveRex.Helpers
{
    /// <summary>
    /// Switches bound by CommandLineParser. Only -i is required, so that a robotic-test start
    /// (-t and -i alone) parses too. An empty password puts Windows authentication into the
    /// instance file and skips the linked-server login.
    /// </summary>
    internal class CommandLineOptions
    {
        [Option('i', "instance", Required = true, HelpText = "Instance name.")]
        public string Instance { get; set; }

        /// <summary>
        /// Together with -y, this must match exactly one AX data source in the instance XML,
        /// compared against the trimmed element text; otherwise Single throws and the step fails.
        /// </summary>
        [Option('x', "currentServerName", Required = false, HelpText = "Current server name.")]
        public string CurrentServerName { get; set; }

        [Option('y', "currentDbName", Required = false, HelpText = "Current database name.")]
        public string CurrentDBName { get; set; }

        /// <summary>
        /// Used as given in the SQL update, the XML text and the linked server name; a null value
        /// is written to SQL as DBNull, but it makes the lookup under the new names in
        /// UpdateInstanceXml find no element.
        /// </summary>
        [Option('s', "serverName", Required = false, HelpText = "New server name.")]
        public string ServerName { get; set; }

        [Option('d', "dbName", Required = false, HelpText = "New database name.")]
        public string DBName { get; set; }

        [Option('u', "username", Required = false, HelpText = "Sql username.")]
        public string UserName { get; set; }

        /// <summary>
        /// Tested with String.IsNullOrEmpty before trimming, so a password of only spaces selects
        /// Sql authentication and stores an empty password.
        /// </summary>
        [Option('p', "password", Required = false, HelpText = "Sql password.")]
        public string Password { get; set; }

        /// <summary>
        /// Only the exact string "1" enables the Azure branch in CreateLinkedServer; any other
        /// value, including null, leaves catalog, provider and data source unset.
        /// </summary>
        [Option('a', "isAzure", Required = false, HelpText = "Is azure datasource.")]
        public string IsAzure { get; set; }

        [Option('t', "roboticTestServer", Required = false, HelpText = "Tests connection string")]
        public string RoboticTestServer { get; set; }
    }

    internal class CommandLineHandler
    {
        /// <summary>
        /// NOT_PARSED means fewer than three arguments were given, ERROR means a parse error or a
        /// failed step, and COMPLETED means all three steps succeeded.
        /// </summary>
        public enum CMD_STATUS
        {
            COMPLETED,
            NOT_PARSED,
            ERROR
        }

        public static CommandLineHandler.CMD_STATUS Parse(string[] args)
        {
            // Checked before the parser is invoked, so with fewer than three tokens
            // CommandLineParser never runs.
            if (args.Count() < 3)
                return CMD_STATUS.NOT_PARSED;

            // MapResult routes a successful bind to RenameInstance and any errors to
            // HandleParseError; the status returned by either becomes the result of Parse.
            return Parser.Default.ParseArguments<CommandLineOptions>(args).MapResult(
                opts => RenameInstance(opts),
                errs => HandleParseError(errs));
        }

        /// <summary>
        /// Reads the five values from fixed child element names, untrimmed; it is used on both AX
        /// data sources and the warehouse data source. A missing child throws
        /// NullReferenceException, and the calling step's catch reports it.
        /// </summary>
        private static CommandLineDBData GetServerData(XElement el)
        {
            return new CommandLineDBData(el.Element("serverInstanceName").Value, el.Element("databaseName").Value, el.Element("Credentials").Element("authenticationType").Value, el.Element("Credentials").Element("username").Value, el.Element("Credentials").Element("password").Value);
        }

        /// <summary>
        /// Any authentication type other than the exact string "Windows" falls through to a SQL
        /// login with the stored user name and password.
        /// </summary>
        private static string GetConnectionString(CommandLineDBData db)
        {
            SqlConnectionStringBuilder scsb = new SqlConnectionStringBuilder()
            {
                DataSource = db.ServerName,
                InitialCatalog = db.DBName
            };

            if (db.AuthenticationType == "Windows")
            {
                scsb.IntegratedSecurity = true;
            }
            else
            {
                scsb.UserID = db.UserName;
                scsb.Password = db.Password;
            }

            return scsb.ConnectionString;
        }

        private static bool UpdateSetupDataSource(XDocument doc, CommandLineOptions o)
        {
            try
            {
                // The old names come from the instance file rather than from the options, so the
                // WHERE clause uses the text exactly as it is stored there.
                var oldDs = GetServerData(GetServerElement(doc, o.CurrentServerName, o.CurrentDBName));
                // Single requires exactly one warehouseDataSource element; the update runs over
                // that element's connection.
                var newDs = GetServerData(doc.Root.Elements("warehouseDataSource").Single());

                var commandText = "UPDATE [setup].[DataSource] SET ServerName=@newServerName, DatabaseName=@newDbName WHERE ServerName=@oldServerName AND DatabaseName=@oldDbName";

                using (SqlConnection con = new SqlConnection(GetConnectionString(newDs)))
                {
                    using (SqlCommand cmd = new SqlCommand(commandText, con))
                    {
                        // A missing -s or -d writes NULL into the matched rows.
                        cmd.Parameters.AddWithValue("@newServerName", (object)o.ServerName ?? DBNull.Value);
                        cmd.Parameters.AddWithValue("@newDbName", (object)o.DBName ?? DBNull.Value);
                        cmd.Parameters.AddWithValue("@oldServerName", (object)oldDs.ServerName ?? DBNull.Value);
                        cmd.Parameters.AddWithValue("@oldDbName", (object)oldDs.DBName ?? DBNull.Value);
                        con.Open();
                        // Rows that do not match both old names are left alone, and zero matched
                        // rows is not treated as a failure.
                        cmd.ExecuteNonQuery();
                        con.Close();
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, "Update datasource", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                return false;
            }
        }

        /// <summary>
        /// Only the XML text is trimmed, not the arguments, so a name passed with surrounding
        /// spaces matches nothing. Single throws when no group matches or when more than one does,
        /// and the callers' catch blocks turn that into a failed step.
        /// </summary>
        private static XElement GetServerElement(XDocument doc, string serverName, string dbName)
        {
            return doc.Root.Elements("axDataSources").Where(g => g.Element("axDataSourceNew").Element("AxDatabaseDataSource").Element("serverInstanceName").Value.Trim() == serverName && g.Element("axDataSourceNew").Element("AxDatabaseDataSource").Element("databaseName").Value.Trim() == dbName).Elements("axDataSourceNew").Elements("AxDatabaseDataSource").Single();
        }

        /// <summary>
        /// Takes the decrypted text as well as the parsed document because the rename is done by
        /// string replacement on the raw XML.
        /// </summary>
        private static bool UpdateInstanceXml(XDocument doc, CommandLineOptions o, string xml)
        {
            try
            {
                var oldDs = GetServerData(GetServerElement(doc, o.CurrentServerName, o.CurrentDBName));

                // Each Replace rewrites every exact occurrence in the whole text, not only those
                // inside the matched element. Example: old SRV1/AX and new SRV2/AX2 turn
                // <dataSourceID>SRV1/AX</dataSourceID> into <dataSourceID>SRV2/AX2</dataSourceID>.
                xml = xml
                    .Replace("<serverInstanceName>" + oldDs.ServerName + "</serverInstanceName>", "<serverInstanceName>" + o.ServerName + "</serverInstanceName>")
                    .Replace("<databaseName>" + oldDs.DBName + "</databaseName>", "<databaseName>" + o.DBName + "</databaseName>")
                    .Replace("<dataSourceID>" + oldDs.ServerName + "/" + oldDs.DBName + "</dataSourceID>", "<dataSourceID>" + o.ServerName + "/" + o.DBName + "</dataSourceID>")
                    .Replace("<DataSourceID>" + oldDs.ServerName + "/" + oldDs.DBName + "</DataSourceID>", "<DataSourceID>" + o.ServerName + "/" + o.DBName + "</DataSourceID>")
                    ;

                // This reassigns only the local parameter, so CreateLinkedServer still reads the
                // warehouse data source from the caller's unrenamed document.
                doc = XDocument.Parse(xml);

                // The element is looked up under the new names and is found only if the
                // replacements above produced exactly one match.
                var axDataSource = GetServerElement(doc, o.ServerName, o.DBName);

                // An empty password switches the entry to Windows authentication and clears the
                // stored password, but it keeps the user name.
                if (String.IsNullOrEmpty(o.Password))
                {
                    axDataSource.Element("Credentials").Element("authenticationType").Value = "Windows";
                    axDataSource.Element("Credentials").Element("password").Value = string.Empty;
                }
                else
                {
                    axDataSource.Element("Credentials").Element("authenticationType").Value = "Sql";
                    // Without -u the stored user name is kept.
                    axDataSource.Element("Credentials").Element("username").Value = o.UserName != null ? o.UserName.Trim() : axDataSource.Element("Credentials").Element("username").Value;
                    axDataSource.Element("Credentials").Element("password").Value = o.Password.Trim();
                }

                // Encrypts and compresses the whole document into <instance>\<instance>.bi4axnew,
                // which is a different file from the .bi4ax file that RenameInstance read.
                if (!FileXmlSerializer.CompressEncryptedData(Path.Combine(o.Instance, o.Instance + ".bi4axnew"), FileCrypt.Encrypt(doc.ToString())))
                    return false;

                return true;
            }
            catch(Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, "Update instance XML", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                return false;
            }
        }

        /// <summary>
        /// Connects to the warehouse server through SMO and registers the new server name there as
        /// a linked server, adding a remote login when a password is given.
        /// </summary>
        private static bool CreateLinkedServer(XDocument doc, CommandLineOptions o)
        {
            try
            {
                var newDs = GetServerData(doc.Root.Elements("warehouseDataSource").Single());

                Server sv = new Server(newDs.ServerName);
                sv.ConnectionContext.ConnectionString = GetConnectionString(newDs);
                sv.ConnectionContext.Connect();

                sv.LinkedServers.Refresh();

                int listCount = sv.LinkedServers.Count;
                for (int index = 0; index < listCount; ++index)
                {
                    // The comparison is trimmed and case-insensitive; an existing linked server
                    // ends the step with success, and no login is added.
                    if (string.Equals(sv.LinkedServers[index].Name.Trim().ToUpper(), o.ServerName.Trim().ToUpper()))
                        return true;
                }

                LinkedServer ls = new LinkedServer();
                ls.Name = o.ServerName;
                ls.Parent = sv;
                ls.DataAccess = true;
                ls.CollationCompatible = false;
                ls.Rpc = true;
                ls.RpcOut = true;
                ls.UseRemoteCollation = true;
                ls.ConnectTimeout = 0;
                ls.QueryTimeout = 0;
                ls.Distributor = false;
                ls.Publisher = false;
                ls.Subscriber = false;
                ls.LazySchemaValidation = false;

                if (o.IsAzure == "1")
                {
                    ls.Catalog = o.DBName;
                    // The native client provider is chosen by the warehouse server's major
                    // version: 11 or above gives SQLNCLI11, while 10 or below gives SQLNCLI10.
                    ls.ProviderName = (sv.Information.Version.Major > 10 ? "SQLNCLI11" : "SQLNCLI10");
                    ls.DataSource = o.ServerName;
                }

                ls.Create();

                // Skipped on an empty password, so renames that use Windows authentication get no
                // explicit linked server login.
                if (!String.IsNullOrEmpty(o.Password))
                {
                    string remoteUser = null;
                    StringBuilder sb = new StringBuilder();
                    sb.Append("EXEC master.dbo.sp_addlinkedsrvlogin ");
                    sb.Append("@rmtsrvname=@rmtsrvname ");
                    // The boolean false formats as N'False', so the login maps to the given remote
                    // user and password rather than to the caller's own credentials.
                    sb.Append(string.Format(",@useself=N'{0}' ", false));

                    if (!String.IsNullOrEmpty(o.UserName))
                    {
                        // Example: an Azure source on a warehouse server with major version 10,
                        // user app and server SRV2 gives app@SRV2; on version 11 the user stays
                        // app.
                        if (o.IsAzure == "1" && sv.Information.Version.Major <= 10)
                        {
                            remoteUser = string.Format("{0}@{1}", o.UserName, o.ServerName);
                        }
                        else
                        {
                            remoteUser = o.UserName;
                        }
                        sb.Append(",@rmtuser=@rmtuser ");
                    }

                    if (!String.IsNullOrEmpty(o.Password))
                    {
                        sb.Append(",@rmtpassword=@rmtpassword");
                    }

                    // The login is added over the warehouse database connection, with the name,
                    // user and password passed as parameters.
                    using (SqlConnection con = new SqlConnection(GetConnectionString(newDs)))
                    {
                        using (SqlCommand cmd = new SqlCommand(sb.ToString(), con))
                        {
                            cmd.Parameters.AddWithValue("@rmtsrvname", (object)o.ServerName ?? DBNull.Value);
                            if (remoteUser != null)
                                cmd.Parameters.AddWithValue("@rmtuser", remoteUser);
                            cmd.Parameters.AddWithValue("@rmtpassword", o.Password);
                            con.Open();
                            cmd.ExecuteNonQuery();
                            con.Close();
                        }
                    }
                }

                return true;
            }
            catch(Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message, "Creating linked server", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                return false;
            }
        }

        /// <summary>
        /// Reads &lt;instance&gt;\&lt;instance&gt;.bi4ax; decompression, decryption and parsing are
        /// outside any try, so an exception from them propagates out of Parse.
        /// </summary>
        private static CMD_STATUS RenameInstance(CommandLineOptions o)
        {
            var xml = FileXmlSerializer.DecompressEncryptedData(Path.Combine(o.Instance, o.Instance + ".bi4ax"));

            string clearText = FileCrypt.Decrypt(xml);
            XDocument doc = XDocument.Parse(clearText);

            // Order matters here: the setup update and the linked server both use the unrenamed
            // document, and a failure stops the later steps without undoing the earlier ones.
            if(!UpdateSetupDataSource(doc, o))
                return CMD_STATUS.ERROR;
            if(!UpdateInstanceXml(doc, o, clearText))
                return CMD_STATUS.ERROR;
            if(!CreateLinkedServer(doc, o))
                return CMD_STATUS.ERROR;

            System.Windows.MessageBox.Show("Data source rename completed", "Data source rename", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
            return CMD_STATUS.COMPLETED;
        }

        /// <summary>
        /// Every parse error, including a help or version request, maps to ERROR.
        /// </summary>
        private static CMD_STATUS HandleParseError(IEnumerable<Error> errs)
        {
            return CMD_STATUS.ERROR;
        }
    }
}
