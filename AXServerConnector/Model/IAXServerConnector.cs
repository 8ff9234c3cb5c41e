using System;
using System.Collections.Generic;
using RenveRex.Utility.ActionResultReporting;

namespace AXServerConnector.Model
{
    /// <summary>
    /// What the data source views use of a connector: the connection tests and the server's
    /// languages.
    /// </summary>
    public interface IAXServerConnector : IDisposable
    {
        ConnectionTestResult CanConnectToService();

        ConnectionTestResult CanConnectToMetaDataService();

        List<Metadata.SLangDesc> GetLanguages_Service();
    }
}
