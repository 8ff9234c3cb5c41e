namespace RenveRex.SqlConnector.Smo
{
    using RenveRex.Model; using RenveRex.Model.Interface;
    using RenveRex.Data.Module;
    using RenveRex.Utility;
    using RenveRex.Utility.Exceptions;
    using RenveRex.MultiInstance.Smo;
    using RenveRex.MultiInstance.Smo.ServiceReference1;
    using RenveRex.MultiInstance.Smo.ServiceReference2;
    using RenveRex.SqlConnector.Database.Data;
    using RenveRex.SqlConnector.Database.Data.Command;
    using RenveRex.SqlConnector.Database.Data.Command.DataFetch;
    using RenveRex.SqlConnector.Database.Smo.DataWarehouse;
    using RenveRex.SqlConnector.Database.Smo.SSIS;
    using RenveRex.Tasking.Runtime;
    using RenveRex.SqlConnector.Database.Analysis;
    using RenveRex.SqlConnector.Database.Smo.AzureManager;
    using Microsoft.ServiceModel.Channels;
}
