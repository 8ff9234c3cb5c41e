using System.Collections.Generic;

namespace SystemChecksns.Resource
{
    /// <summary>
    /// Message texts of the service checks, keyed by the numeric InstancesStatus of the service
    /// group, plus 4 and 6 for analysis and agent when the database service is installed but they
    /// are not. A quoted "nameSQL" is replaced by the caller with the installed service's name.
    /// </summary>
    public static class MessageService
    {
        private static readonly Dictionary<int, string> texts = new Dictionary<int, string>
        {
            { 1, "{0} is not installed." },
            { 2, "Only SQL Server Express is installed; RenveRex needs {0} of SQL Server Standard, Enterprise or Developer edition." },
            { 3, "{0} is installed, but the service \"nameSQL\" is not running. Please start it." },
            { 4, "{0} is not installed. Please install it on the SQL Server instance of this computer." },
            { 5, "More instances of {0} are installed and at least one of them is running." },
            { 6, "{0} is not installed. Please install it on one of the SQL Server instances of this computer." },
            { 7, "More instances of {0} are installed, but none of them is running. Please start one of them." },
            { 8, "{0} is installed and running." },
        };

        public static string GetServerMessage(int status) => Text(status, "SQL Server");

        public static string GetAnalysisMessage(int status) => Text(status, "SQL Server Analysis Services");

        public static string GetAgentMessage(int status) => Text(status, "SQL Server Agent");

        private static string Text(int status, string service) =>
            texts.TryGetValue(status, out string text) ? string.Format(text, service) : null;
    }
}
