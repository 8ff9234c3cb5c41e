/*
 * Switches a program into a robotic test mode by writing a marker directory holding a connection
 * string and instance name, then logs test steps to SQL Server and lets other code wait for them.
 * IsRoboticMode only checks that the directory exists under the current working directory, and
 * ConnString and RoboticInstanceName re-read its files on each access, so Initialize must run
 * first. Logging and content lookups return a neutral value outside robotic mode and swallow
 * database errors, while the health-check and polling methods let errors propagate. WaitForEvent
 * pairs with InsertLog by polling until a row for the step appears.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Threading;
using System.Net.Mail;
using System.Net;
using System.IO;

namespace RenveRex.RoboticTests
{
    public class RoboticTestsHandler
    {
        //Directory should only exist in Robotic machines
        private const String ROBOTIC_DIR_NAME = "_Robotic_Tests";

        /// <summary>
        /// Both files hold plain text written by File.WriteAllText; the names are relative, so they
        /// resolve against the current working directory like the directory itself.
        /// </summary>
        private const String ROBOTIC_CONN_STRING_FILE = "conn.bin";
        private const String ROBOTIC_INSTANCE_NAME_FILE = "instance.bin";

        public static bool IsRoboticMode
        {
            get
            {
                return Directory.Exists(ROBOTIC_DIR_NAME);
            }
        }

        /// <summary>
        /// These folder properties return fixed absolute paths ending in a backslash; they do not
        /// check that the folders exist and do not depend on robotic mode.
        /// </summary>
        public static string MetadataFolder
        {
            get
            {
                return @"C:\Robotic Tests Project\AX_Metadata\";
            }
        }

        public static string CloudMetadataFolder
        {
            get
            {
                return @"C:\Robotic Tests Project\Cloud_AX_Metadata\";
            }
        }

        public static string ContentTestFolder
        {
            get
            {
                return @"C:\Robotic Tests Project\Excel Content Tests\";
            }
        }

        public static string ContentTestFactFolder
        {
            get
            {
                return @"C:\Robotic Tests Project\Excel Content Tests Fact\";
            }
        }

        public static string BatchFileFolder
        {
            get
            {
                return @"C:\Robotic Tests Project\Batch Files\";
            }
        }

        public static string DWModelCheckFolder
        {
            get
            {
                return @"C:\Robotic Tests Project\DW Model Check\";
            }
        }

        /// <summary>
        /// Always removes any previous marker directory first, so stale settings never survive; a
        /// null or empty connection string leaves the directory absent and robotic mode off, and
        /// the instance name is written only alongside it.
        /// </summary>
        public static void Initialize(string roboticConnStringArg, string roboticInstanceName)
        {
            if (Directory.Exists(ROBOTIC_DIR_NAME))
                Directory.Delete(ROBOTIC_DIR_NAME, true);

            if (!string.IsNullOrEmpty(roboticConnStringArg))
            {
                Directory.CreateDirectory(ROBOTIC_DIR_NAME);
                File.WriteAllText(Path.Combine(ROBOTIC_DIR_NAME, ROBOTIC_CONN_STRING_FILE), roboticConnStringArg);
                File.WriteAllText(Path.Combine(ROBOTIC_DIR_NAME, ROBOTIC_INSTANCE_NAME_FILE), roboticInstanceName);
            }
        }

        /// <summary>
        /// Read from disk on every access, and File.ReadAllText throws if the file is missing;
        /// callers check IsRoboticMode first, except GetModelHealthCheckDiffCount, which reads it
        /// unconditionally.
        /// </summary>
        private static string ConnString
        {
            get
            {
                return File.ReadAllText(Path.Combine(ROBOTIC_DIR_NAME, ROBOTIC_CONN_STRING_FILE));
            }
        }

        public static string RoboticInstanceName
        {
            get
            {
                // Double underscores in the stored name become spaces, e.g. "Sales__EU" reads back
                // as "Sales EU".
                return !IsRoboticMode
                    ? string.Empty 
                    : File.ReadAllText(Path.Combine(ROBOTIC_DIR_NAME, ROBOTIC_INSTANCE_NAME_FILE)).Replace("__", " ");
            }
        }

        /// <summary>
        /// Returns the ContentTestFileName of the first row for the instance, or an empty string
        /// outside robotic mode, when no row or a DBNull comes back, or on any exception.
        /// </summary>
        public static string GetContentTestFileName(string InstanceName)
        {
            if (!IsRoboticMode)
                return string.Empty;

            try
            {
                string result = string.Empty;

                using (SqlConnection myConnection = new SqlConnection(ConnString))
                {
                    using (SqlCommand myCommand = new SqlCommand("[dbo].[GetContentTestFileName]", myConnection))
                    {
                        myCommand.CommandType = CommandType.StoredProcedure;
                        myCommand.Parameters.AddWithValue("InstanceName", InstanceName);

                        myConnection.Open();

                        SqlDataReader logResult = myCommand.ExecuteReader();

                        if (logResult.Read())
                            result = logResult["ContentTestFileName"] == DBNull.Value ? string.Empty : logResult["ContentTestFileName"].ToString();

                        myConnection.Close();
                    }
                }

                return result;
            }
            catch (Exception)
            {
                //Not logging exception due to recursion
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns true both after a successful insert and outside robotic mode, where nothing is
        /// written; false means the insert threw.
        /// </summary>
        public static bool InsertLog(string InstanceName, LogStepEnum logStep, LogTypeEnum logType, String logTag)
        {
            if (!IsRoboticMode)
                return true;

            try
            {
                using (SqlConnection myConnection = new SqlConnection(ConnString))
                {
                    using (SqlCommand myCommand = new SqlCommand("[dbo].[InsertLog]", myConnection))
                    {
                        myCommand.CommandType = CommandType.StoredProcedure;
                        // Underscores in the enum name become spaces, e.g. a member Step_One is
                        // stored as "Step One"; PullEventFromDB converts the same way so its
                        // lookups match.
                        myCommand.Parameters.AddWithValue("LogStep", logStep.ToString().Replace("_", " "));
                        myCommand.Parameters.AddWithValue("LogType", logType.ToString());
                        myCommand.Parameters.AddWithValue("InstanceName", InstanceName);
                        
                        // A null or empty tag adds no LogTag parameter at all, leaving the
                        // procedure's own handling for it; the three-argument overload always
                        // takes this path.
                        if (!String.IsNullOrEmpty(logTag))
                           myCommand.Parameters.AddWithValue("LogTag", logTag.Replace("'", "''"));

                        myConnection.Open();
                        myCommand.ExecuteNonQuery();
                        myConnection.Close();
                    }
                }

                return true;
            }
            catch (Exception)
            {
                //Not logging exception due to recursion
                return false;
            }
        }

        public static bool InsertLog(string InstanceName, LogStepEnum logStep, LogTypeEnum logType)
        {
            return InsertLog(InstanceName, logStep, logType, String.Empty);
        }

        /// <summary>
        /// Reads only the first row GetLog returns for the instance and step, or null when there is
        /// none; LogType is parsed back from the name InsertLog stored, and a name not in
        /// LogTypeEnum makes Enum.Parse throw.
        /// </summary>
        private static LogModel PullEventFromDB(string instanceName, LogStepEnum logStep, string connString)
        {
            LogModel result = null;

            using (SqlConnection myConnection = new SqlConnection(connString))
            {
                using (SqlCommand myCommand = new SqlCommand("[dbo].[GetLog]", myConnection))
                {
                    myCommand.CommandType = CommandType.StoredProcedure;
                    myCommand.Parameters.AddWithValue("InstanceName", instanceName);
                    myCommand.Parameters.AddWithValue("LogStep", logStep.ToString().Replace("_", " "));

                    myConnection.Open();

                    SqlDataReader logResult = myCommand.ExecuteReader();

                    if (logResult.Read())
                    {
                        result = new LogModel(
                              logResult["LogStep"].ToString()
                            , (LogTypeEnum)Enum.Parse(typeof(LogTypeEnum), logResult["LogType"].ToString())
                            , logResult["LogSession"].ToString()
                            , logResult["LogTag"] == DBNull.Value ? string.Empty :  logResult["LogTag"].ToString()
                            , Convert.ToDateTime(logResult["LogDate"]));            
                    }

                    myConnection.Close();
                }
            }

            return result;
        }

        /// <summary>
        /// Runs the given SQL text against the database named by instanceName, switched to after
        /// opening, and sums the Diff column over all rows, e.g. rows of 2, 0 and 3 give 5.
        /// </summary>
        public static int GetModelHealthCheckDiffCount(string instanceName, string script)
        {
            int result = 0;

            using (SqlConnection myConnection = new SqlConnection(ConnString))
            {
                using (SqlCommand myCommand = new SqlCommand(script, myConnection))
                {
                    myCommand.CommandType = CommandType.Text;

                    myConnection.Open();
                    myConnection.ChangeDatabase(instanceName);

                    SqlDataReader logResult = myCommand.ExecuteReader();

                    // No rows returns -1, which keeps an empty result apart from rows that sum to
                    // 0.
                    if (!logResult.Read())
                        result = -1;
                    else
                        do { result += Convert.ToInt32(logResult["Diff"]); } while (logResult.Read());

                    myConnection.Close();
                }
            }

            return result;
        }

        /// <summary>
        /// Returns only once PullEventFromDB finds a row, with no limit on attempts; it sleeps
        /// poolingInterval milliseconds after every pull, including the one that succeeded, and
        /// uses the passed connection string rather than the marker file.
        /// </summary>
        public static LogModel WaitForEvent(string InstanceName, LogStepEnum logStep, int poolingInterval, string connString)
        {
            LogModel loggedEvent = null;
            
            while (loggedEvent == null)
            {
                loggedEvent = PullEventFromDB(InstanceName, logStep, connString);
                Thread.Sleep(poolingInterval);
            }

            return loggedEvent;
        }      

        /// <summary>
        /// Sends an HTML message with the given subject over SMTP with SSL on port 587 using fixed
        /// sender credentials; any send failure propagates from SmtpClient.Send.
        /// </summary>
        public static void SendEmail(string EmailMessage, string Subject)
        {
            System.Net.Mail.MailMessage msg = new System.Net.Mail.MailMessage();
            System.Net.Mail.SmtpClient SMTPServer = new System.Net.Mail.SmtpClient();

            msg.From = new MailAddress("robotic-tests@company.example");
            msg.To.Add(new MailAddress("support@company.example"));
            msg.Subject = Subject;
            msg.IsBodyHtml = true;
            msg.Body = EmailMessage;
            SMTPServer.Port = 587;
            SMTPServer.Host = "smtp.office365.com";
            SMTPServer.EnableSsl = true;
            SMTPServer.UseDefaultCredentials = false;
            SMTPServer.Credentials = new NetworkCredential("robotic-tests@company.example", "<SMTP_PASSWORD>");
            SMTPServer.DeliveryMethod = SmtpDeliveryMethod.Network;
            SMTPServer.Send(msg);
        }
    }
}
