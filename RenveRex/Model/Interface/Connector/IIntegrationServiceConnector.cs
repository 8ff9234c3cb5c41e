/*
 * Disposable contract holding a settable DatabaseDataSource, comparing it with another and running
 * the stage and DWH executions.
 */
using System;

namespace RenveRex.Model.Interface.Connector
{
    public interface IIntegrationServiceConnector : IDisposable
    {
        DatabaseDataSource DataSource { get; set; }

        bool IsDataSourceEqual(DatabaseDataSource databaseDataSource);

        bool ExecuteStage();

        bool ExecuteDWH();
    }
}
