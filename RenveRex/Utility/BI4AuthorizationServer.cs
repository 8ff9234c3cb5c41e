using System;
using System.ComponentModel.Composition;
using System.Net;
using RenveRex.Utility.Exceptions;

namespace RenveRex.Utility
{
    /// <summary>
    /// Class is responsible for BI4 authentication server connection
    /// </summary>
    [Export("BI4AuthorizationServer")]
    public class BI4AuthorizationServer
    {
        #region Properties
        public ApplicationSettings AppSettings { get; set; }
        #endregion

        #region Fields
        /// <summary>
        /// The service counts as reachable only when its downloaded page contains this exact text,
        /// so a change in the service's help page makes the check fail.
        /// </summary>
        private string responseMessage = "To test this service, you will need to create a client and use it to call the service. You can do this using the svcutil.exe tool from the command line with the following syntax";

        #endregion

        #region Constructors
        public BI4AuthorizationServer()
        {

        }
        [ImportingConstructor]
        public BI4AuthorizationServer([Import("ApplicationSettings")] ApplicationSettings appSettings)
        {
            AppSettings = appSettings;
        }
        #endregion

        /// <summary>
        /// Connection check for error messages (disabled, always returns false)
        /// </summary>
        public bool TestConnection4ErrorMessages()
        {
          //Disable warning/error messages by default
            return false;
        }
        /// <summary>
        /// Checks connection with BI4 auth.server and resource used for license data
        /// </summary>
        public bool TestConnection4License()
        {
            // Reads AppSettings on every call; with the parameterless constructor AppSettings
            // stays null unless set by hand, and this line then throws.
            return TestConnection(AppSettings.BI4LicenseService);
        }
        /// <summary>
        /// Checks wheter a connection can be made to the sent URL address.
        /// </summary>
        /// <param name="url">URL address of service</param>
        /// <returns>If a connection can be made to the URL address and the service answers as expected, returns true, otherwise false.</returns>
        /// <exception cref="RenveRex.Utility.Exceptions.BI4Exception">Specifies the URL address the exception was thrown for.</exception>
        protected virtual bool TestConnection(string url)
        {
            // Creates a new WebClient per call and does not dispose it.
            try
            {
                WebClient client = new WebClient();
                string message = client.DownloadString(url);

                // A reply that downloads but lacks the expected text returns false, the same as an
                // unreachable server.
                if (message.Contains(responseMessage))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            //ako je url web servisa pogresno unesen
            catch (WebException )
            {
                return false;
            }
            catch (Exception exc)
            {
                // Every other failure is wrapped in BI4Exception with the URL in the message, so
                // callers must handle both a false result and an exception.
                string message = "Url: " + url;
                message += "\nAn error occurred while downloading the resource!\n";
                throw new BI4Exception("", message + exc.Message, exc, "BI4AuthorizationServer.TestConnection");
            }
        }
    }
}
