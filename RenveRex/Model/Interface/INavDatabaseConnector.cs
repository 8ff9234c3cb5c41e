/*
 * Adds to the Dynamics connector a check on whether an SQL query returns rows.
 */
using RenveRex.Model.Nav;
using RenveRex.Data.Module;
using System;

namespace RenveRex.Model.Interface
{
    public interface INavDatabaseConnector : IDynamicsDatabaseConnector, IDatabaseConnector, IDisposable
    {
        bool QueryReturnsRows(string sqlQuery);

    }
}
