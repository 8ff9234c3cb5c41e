/*
 * Holds a data source and compares it with another one by connection string, with the catalog left
 * out and case ignored. ExecuteStage and ExecuteDWH return true without doing any work, and
 * Dispose does nothing.
 */
using RenveRex.Model;
using RenveRex.Model.Interface.Connector;
using System;
using Microsoft.AnalysisServices.Tabular;
using RenveRex.Model.Dynamics.Nav;

namespace RenveRex.SqlConnector.Smo.Database.IntegrationService
{
    public class IntegrationServiceConnector : IIntegrationServiceConnector
    {
        private DatabaseDataSource _DataSource = null;

        public IntegrationServiceConnector(DatabaseDataSource dds)
        {
            DataSource = dds;
        }

        public DatabaseDataSource DataSource
        {
            get { return _DataSource; }

            set { _DataSource = value; }
        }

        public bool IsDataSourceEqual(DatabaseDataSource databaseDataSource)
        {
            // A null argument, or a null DataSource, throws NullReferenceException.
            return DataSource.GetConnectionString(ignoreCatalog: true).Equals(databaseDataSource.GetConnectionString(ignoreCatalog: true), StringComparison.InvariantCultureIgnoreCase);
        }

        public bool ExecuteStage()
        {

            return true;
        }

        public bool ExecuteDWH()
        {
            return true;
        }


        public void Dispose()
        {
        }
    }
}
