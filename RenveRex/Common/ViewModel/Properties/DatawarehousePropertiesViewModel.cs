using System.ComponentModel.Composition;
using RenveRex.Data;
using RenveRex.Model;
using RenveRex.Model.Interface;
using RenveRex.Model.Interface.Connector;
using RenveRex.Model.UI;

namespace RenveRex.Common.ViewModel.Properties
{
    /// <summary>
    /// Data warehouse page of the settings screen.
    /// </summary>
    [ViewExport(typeof(DatawarehousePropertiesViewModel))]
    public class DatawarehousePropertiesViewModel : WorkspaceViewModel
    {
        [Import("AppInstance")]
        protected AppInstance App { get; set; }

        [Import]
        private IConnector Connector { get; set; }

        /// <summary>
        /// Opens the warehouse database's file properties; a connector that cannot reach them
        /// throws, which the settings view model logs.
        /// </summary>
        public void CheckDBFileOptions()
        {
            using (IDataWarehouseConnector dwhConnector = Connector.GetDataWarehouseConnector(App.Instance.WarehouseDataSource))
            {
                IDatabasePropertiesConnector properties = Connector.GetDatabasePropertiesConnector(dwhConnector);
                if (properties.OpenConnection())
                    properties.CloseConnection();
            }
        }
    }
}
