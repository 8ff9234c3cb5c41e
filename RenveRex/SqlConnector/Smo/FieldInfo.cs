namespace RenveRex.SqlConnector.Smo
{
    using RenveRex.Data.Module;
    using RenveRex.Model;
    using RenveRex.Utility;
    using RenveRex.Utility.Exceptions;
}
