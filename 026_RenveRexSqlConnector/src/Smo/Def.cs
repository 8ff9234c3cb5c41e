namespace RenveRex.SqlConnector.Smo
{
    using RenveRex.Data.Module;
    using RenveRex.Model;
    using RenveRex.MultiInstance.Smo;
    using RenveRex.MultiInstance.Smo.ServiceReference1;
    using RenveRex.SqlConnector.Database.Analysis;
    using RenveRex.SqlConnector.Database.Data;
    using RenveRex.SqlConnector.Database.Data.Command;
    using RenveRex.SqlConnector.Database.Data.Command.DataFetch;
    using RenveRex.SqlConnector.Database.Smo.Analysis;
    using RenveRex.SqlConnector.Database.Smo.AzureManager;
    using RenveRex.SqlConnector.Database.Smo.DataWarehouse;
    using RenveRex.SqlConnector.Database.Smo.SSIS;
    using RenveRex.SqlConnector.View;
    using RenveRex.Tasking.Runtime;
    using RenveRex.Utility;
    using RenveRex.Utility.Exceptions;
    using Microsoft.ServiceModel.Channels;
}
