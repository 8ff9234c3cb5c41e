using System.ComponentModel.Composition;
using RenveRex.Data;
using RenveRex.Model;
using RenveRex.Model.Interface;
using RenveRex.Model.UI;

namespace RenveRex.Common.ViewModel.Properties
{
    /// <summary>
    /// Analysis page of the settings screen.
    /// </summary>
    [ViewExport(typeof(AnalysisPropertiesViewModel))]
    public class AnalysisPropertiesViewModel : WorkspaceViewModel
    {
        [Import("AppInstance")]
        protected AppInstance App { get; set; }

        [Import]
        private IConnector Connector { get; set; }

        /// <summary>
        /// Connects to the instance's analysis server; a connector that cannot reach it throws,
        /// which the settings view model logs.
        /// </summary>
        public void CheckDBFileOptions()
        {
            using (IAnalysisDatabaseConnectorCore analysisConnector = Connector.GetAnalysisDatabaseConnector(App.Instance))
            {
                if (analysisConnector.ConnectToServer())
                    analysisConnector.Disconnect();
            }
        }
    }
}
