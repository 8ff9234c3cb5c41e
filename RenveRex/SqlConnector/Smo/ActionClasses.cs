namespace RenveRex.SqlConnector.Smo
{
    using RenveRex.Model; using RenveRex.Model.Interface;
    using RenveRex.Data.Module;
    using RenveRex.Utility;
    using RenveRex.Utility.Exceptions;
    using RenveRex.SqlConnector.Smo;
    using RenveRex.SqlConnector.Smo.ServiceReference1;
    using RenveRex.SqlConnector.Database.Analysis;
}
