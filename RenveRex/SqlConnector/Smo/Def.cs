namespace RenveRex.SqlConnector.Smo
{
    using RenveRex.Data.Module;
    using RenveRex.Model;
    using RenveRex.SqlConnector.Smo;
    using RenveRex.SqlConnector.Smo.ServiceReference1;
    using RenveRex.SqlConnector.Database.Analysis;
    using RenveRex.Utility;
    using RenveRex.Utility.Exceptions;
}
