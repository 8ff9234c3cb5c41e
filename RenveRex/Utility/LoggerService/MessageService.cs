/*
 * Produces error, warning and info log messages for a code. Errors are first fetched from a remote
 * error-message service through authServer; ParseError reads the XML reply, and SetMessage falls
 * back to local ResourceMessages text when the service is unreachable, fails or returns a
 * placeholder. Warnings and info messages come only from ResourceMessages. authServer must be set
 * before any lookup, either through the import in the default constructor or by passing it to the
 * other constructor.
 */
using System;
using System.Linq;
using System.Net;
using System.Xml.Linq;
using System.ComponentModel.Composition;
using RenveRex.Mef;
using System.Collections.Generic;

namespace RenveRex.Utility.LoggerService
{ 
    public class MessageService
    {
        /// <summary>
        /// Only this constructor depends on the composition call to fill the imported authServer
        /// property.
        /// </summary>
        public MessageService()
        {
            MefLibrary.ReComposePart(this, true);
        }

        public MessageService(BI4AuthorizationServer argauthServer)
        {
            authServer = argauthServer;
        }

        /// <summary>
        /// The result is always a LogErrorMessage whose MainMessage repeats the final Description
        /// after formatting; for example, a description "Failed {0}" with parameters ["x"] becomes
        /// "Failed x".
        /// </summary>
        public LogErrorMessage GetError(string code, string message4BI = "", string stackTrace ="", params string[] parameters)
        {
            // The main message is left empty here because it is copied from the detail once the
            // lookup has settled.
            LogMessage message = new LogErrorMessage(code, "", message4BI, stackTrace);
            message.DateTime = DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss");
            WebClient wc = new WebClient();
            DetailErrorMessage webResponseMessage = new DetailErrorMessage();
            if (HasConnection())
            {
                try
                {
                    // The reply is named json but is parsed as XML; the code is appended straight
                    // after "GetOne=".
                    var json = wc.DownloadString(authServer.AppSettings.BI4ErrorMessageService + "/ErrorsCollection/GetOne=" + code);
                    var doc = XDocument.Parse(json);
                    var contentRoot = doc.Root;
                    webResponseMessage = ParseError(contentRoot);
                    SetMessage(code, message4BI, ref webResponseMessage, parameters);
                }
                catch (Exception)
                {
                    // Whatever the failure (network, parsing or formatting), SetMessage runs again
                    // on what webResponseMessage holds at that point, which is either the empty
                    // instance or the parsed one.
                    SetMessage(code, message4BI, ref webResponseMessage, parameters);
                }
            }
            else
            {
                // A new DetailErrorMessage has a null Code, so when offline SetMessage always
                // takes the local-resource path.
                SetMessage(code, message4BI, ref webResponseMessage, parameters);
            }
            message.DetailMessage = webResponseMessage;
            message.MainMessage = webResponseMessage.Description;
            // The cast always succeeds because message was created as a LogErrorMessage.
            return message as LogErrorMessage;
        }

        /// <summary>
        /// The local text comes from three resource lookups under the categories "ERROR", "REASON"
        /// and "RESOLUTION".
        /// </summary>
        private DetailErrorMessage GetOfflineError(string code, string detailMsg)
        {
            DetailErrorMessage webResponseMessage = new DetailErrorMessage();
            webResponseMessage.Code = code;
            webResponseMessage.Description = ResourceMessages.Message(code, "ERROR");
            webResponseMessage.DetailExceptionMessage = detailMsg;
            webResponseMessage.Reason = ResourceMessages.MessageExplanation(code, "REASON");
            webResponseMessage.Resolution = ResourceMessages.MessageExplanation(code, "RESOLUTION");
            return webResponseMessage;
        }

        /// <summary>
        /// SetMessage swaps in the offline message when Code or Description is null, or when the
        /// server returned the "No code!" or "not registered!" placeholder, with both sides passed
        /// through ToUpperTrim before comparing. Because the detail is passed by ref, that
        /// replacement reaches the caller.
        /// </summary>
        private void SetMessage(string code, string message4BI, ref DetailErrorMessage webResponseMessage, params string[] parameters)
        {
            if (webResponseMessage.Code != null && webResponseMessage.Description != null)
            {
                if (webResponseMessage.Code.ToUpperTrim().Equals("No code!".ToUpperTrim()) || webResponseMessage.Description.ToUpperTrim().Contains("not registered!".ToUpperTrim()))
                    webResponseMessage = GetOfflineError(code, message4BI);
            }
            else
            {
                webResponseMessage = GetOfflineError(code, message4BI);
            }
            // Description is treated as a composite format string only when parameters are given,
            // so braces in unformatted text are left as they are.
            if(parameters != null && parameters.Count() > 0)
                webResponseMessage.Description = string.Format(webResponseMessage.Description, parameters);
            // This assignment overwrites the exception text on both server and offline results.
            webResponseMessage.DetailExceptionMessage = message4BI;
        }

        /// <summary>
        /// Only a WebException is caught here; a reply that isn't valid XML throws out of this
        /// method. When there is no connection, the result is an empty list.
        /// </summary>
        public List<DetailErrorMessage> GetAllErrors()
        {
            WebClient wc = new WebClient();
            List<DetailErrorMessage> messages = new List<DetailErrorMessage>();
            if (HasConnection())
            {
                try
                {
                    var json = wc.DownloadString(authServer.AppSettings.BI4ErrorMessageService + "/ErrorsCollection/GetAll");

                    //Convert to xml and select nodes
                    var doc = XDocument.Parse(json);
                    // Entries are chosen by the root's default namespace, while ParseError reads
                    // their children in its own fixed namespace.
                    foreach (var error in doc.Descendants(doc.Root.GetDefaultNamespace() + "RenveRexErrors"))
                    {
                        messages.Add(ParseError(error));
                    }
                }
                catch(WebException)
                {
                    
                }
            }

            var listMsgs = messages.Where(x => x != null).ToList();

            return listMsgs;
        }

        /// <summary>
        /// Each missing child element leaves its property null, and in SetMessage a null Code or
        /// Description brings in the offline fallback. GetError passes the document root here, so a
        /// single-error reply must carry these children directly under its root.
        /// </summary>
        private DetailErrorMessage ParseError(XElement singleError)
        {
            if (singleError == null) return null;
                
                XNamespace xmlns = "http://schemas.datacontract.org/2004/07/RenveRex.ZalteFen";
                DetailErrorMessage msg = new DetailErrorMessage();

                XElement codeElement = singleError.Element(xmlns + "ErrorCode");
                XElement descrElement = singleError.Element(xmlns + "ErrorDescription");
                XElement reasonElement = singleError.Element(xmlns + "ErrorReason");
                XElement resolutionElement = singleError.Element(xmlns + "ErrorResolution");
                XElement idElement = singleError.Element(xmlns + "ID");

                if (codeElement != null) msg.Code = codeElement.Value;
                if (descrElement != null) msg.Description = descrElement.Value;
                if (reasonElement != null) msg.Reason = reasonElement.Value;
                if (resolutionElement != null) msg.Resolution = resolutionElement.Value;
                if (idElement != null) msg.ID = idElement.Value;

                return msg;
        }

        /// <summary>
        /// This names the contract that the composition step must match to fill the property.
        /// </summary>
        [Import("BI4AuthorizationServer")]
        protected BI4AuthorizationServer authServer { get; set; }

        /// <summary>
        /// Each call asks authServer again, so the connection is never cached; authServer must be
        /// non-null here.
        /// </summary>
        protected bool HasConnection()
        {
            return authServer.TestConnection4ErrorMessages();
        }

        /// <summary>
        /// Warnings never contact the service; Reason and Resolution stay unset, and Description is
        /// formatted only when parameters are present.
        /// </summary>
        public LogWarningMessage GetWarning(string code, params string[] parameters)
        {
            LogMessage lm = new LogWarningMessage();
            lm.Code = code;
            lm.DateTime = DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss");
            
            var webMessage = new DetailWarningMessage();
            webMessage.Code = code;
            if (parameters == null || parameters.Count() == 0)
            {
                webMessage.Description = ResourceMessages.Message(code, "WARNING");
            }
            else
            {
                webMessage.Description = string.Format(ResourceMessages.Message(code, "WARNING"), parameters);
            }
            
            lm.MainMessage = webMessage.Description;
            lm.DetailMessage = webMessage;
            

            return lm as LogWarningMessage;
        }

        /// <summary>
        /// This follows the same rules as GetWarning, using the "INFO" category and a plain
        /// DetailMessage.
        /// </summary>
        public LogInfoMessage GetInfo(string code, params string[] parameters)
        {
            LogMessage lm = new LogInfoMessage();
            DetailMessage webMessage = new DetailMessage();
            webMessage.Code = code;
            lm.Code = code;
            lm.DateTime = DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss");

            if (parameters == null || parameters.Count() == 0)
            {
                webMessage.Description = ResourceMessages.Message(code, "INFO");
            }
            else
            {
                webMessage.Description = string.Format(ResourceMessages.Message(code, "INFO"), parameters);
            }
            lm.MainMessage = webMessage.Description;
            lm.DetailMessage = webMessage;
            return lm as LogInfoMessage;
        }
    }
}
