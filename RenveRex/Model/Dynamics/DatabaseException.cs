/*
 * Writes placeholder table and column rows into the data warehouse's metadata for each data source
 * the instance lists. InsertMissingModuleData walks the instance's DummyTablesColumns and calls
 * InsertTableIntoDatabase, then InsertColumnIntoDatabase. Each helper runs its insert once for
 * every data source whose warehouse ID the connector can resolve. A column insert finds its parent
 * table's warehouse ID by name, so the table row has to be written first. SQL and other failures
 * are rethrown with the current data source and the table ID in the message.
 */
using RenveRex.Data;
using RenveRex.Model.Interface;
using RenveRex.Model.Modules.TablesColumns;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using System;
using System.Linq;

namespace RenveRex.Model.Dynamics
{
    /// <summary>
    /// This is not an Exception type. It holds the instance and connector that the insert helpers
    /// share, and being abstract it is created only through subclasses such as AXDatabaseException.
    /// </summary>
    public abstract class DatabaseException
    {
        /// <summary>
        /// Supplies the DummyTablesColumns to walk, the DataSources each insert is repeated for,
        /// and the WarehouseDataSource whose DatabaseName every generated query targets.
        /// </summary>
        protected RalreTo Instance { get; set; }
        protected IDataWarehouseConnector dataWarehouseConnector { get; set; }
        public DatabaseException(RalreTo instance, IDataWarehouseConnector dwhConnector)
        {
            this.Instance = instance;
            this.dataWarehouseConnector = dwhConnector;
        }

        public bool InsertMissingModuleData()
        {
            // Each entry in Tables gets its table row before any of its columns, because
            // InsertColumnIntoDatabase silently skips a column whose table cannot be found by
            // name.
            foreach (TableStructure tStructure in Instance.DummyTablesColumns.Tables)
            {
                if (!InsertTableIntoDatabase(tStructure.TableNameStage, tStructure.TableID.ToString(), "0"))
                    return false;

                foreach (ColumnStructure cStructure in tStructure.Columns)
                {
                    if (!InsertColumnIntoDatabase(tStructure.TableNameStage, tStructure.TableID.ToString(), cStructure.ColumnNameStage, cStructure.ColumnID.ToString(), cStructure.Type))
                        return false;
                }
            }

            // Entries in Columns contribute only their first column and get no table row here, so
            // their table must already exist in the warehouse for the column to be added. First()
            // throws if an entry has no columns, and that exception is not wrapped.
            foreach (TableStructure tStructure in Instance.DummyTablesColumns.Columns)
            {
                ColumnStructure cStructure = tStructure.Columns.First();

                if (!InsertColumnIntoDatabase(tStructure.TableNameStage, tStructure.TableID.ToString(), cStructure.ColumnNameStage, cStructure.ColumnID, cStructure.Type))
                    return false;

            }
            return true;
        }
        protected bool InsertTableIntoDatabase(string tableName, string tableID, string commonTable)
        {
            string message = "Can not insert special table into data warehouse!\n Datasource: ";
            string dataSourceError = String.Empty;
            try
            {
                    // A data source whose server instance and database the connector cannot map to
                    // an ID is skipped without error. With three sources and one unknown, the
                    // insert query runs twice.
                    foreach (DatabaseDataSource dSource in this.Instance.DataSources)
                    {
                        // This is set before the lookup so that the catch blocks can name the
                        // source being processed when the failure happened.
                        dataSourceError = dSource.ID;
                        int? sourceID = this.dataWarehouseConnector.GetDataSourceID(dSource.ServerInstanceName, dSource.DatabaseName);

                        if (sourceID != null)
                        {
                            String query = DatabaseSqlScripts.InsertDataSourceTable(this.Instance.WarehouseDataSource.DatabaseName, tableID, sourceID.ToString(), tableName, tableName, commonTable, "0", "1", "1", null, "0");
                            this.dataWarehouseConnector.ExecuteSqlQueryAndReturnFirstColumn(query);

                        }
                    }
                return true;
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                message += dataSourceError + "\nTable ID: " + tableID + "\n";
                throw new ConnectorException("ERROR_60", message + ex.Message4BI(), ex, "AXDatabaseExceptions.InsertTableIntoDatabase");
            }
            catch (ConnectorException cE)
            {
                // Connector errors keep their own code and are rewrapped only to add this method
                // as the location.
                throw new ConnectorException(cE.Code, cE.Message4BI(), cE, "AXDatabaseExceptions.InsertTableIntoDatabase");
            }
            catch (Exception ex)
            {
                message += dataSourceError + "\nTable ID: " + tableID + "\n";
                throw new BI4Exception("ERROR_60", message + ex.Message, ex, "AXDatabaseExceptions.InsertTableIntoDatabase");
            }
        }
        protected bool InsertColumnIntoDatabase(string tableName, string tableID, string columnName, string columnID, string columnType)
        {
            string message = "Can not insert special table into data warehouse!\n Datasource: ";
            string dataSourceError = String.Empty;
            try
            {
                    foreach (DatabaseDataSource dSource in this.Instance.DataSources)
                    {
                        dataSourceError = dSource.ID;
                        int? sourceID = this.dataWarehouseConnector.GetDataSourceID(dSource.ServerInstanceName, dSource.DatabaseName);

                        if (sourceID != null)
                        {
                            // The table is looked up by name under this source's ID. A column
                            // whose table row was never written for this source is skipped rather
                            // than reported.
                            int? tableSourceID = this.dataWarehouseConnector.GetDataSourceTableID(sourceID.ToString(), tableName);
                            if (tableSourceID != null)
                            {
                                String query = DatabaseSqlScripts.InsertDataSourceColumn(this.Instance.WarehouseDataSource.DatabaseName, tableSourceID.ToString(), columnID, columnName, columnName, columnType, "0", "0", "");
                                this.dataWarehouseConnector.ExecuteSqlQueryAndReturnFirstColumn(query);
                            }

                        }
                    }
                return true;
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                message += dataSourceError + "\nTable ID: " + tableID + "\nColumn name: " + columnName + "\n";
                throw new ConnectorException("ERROR_60", message + ex.Message4BI(), ex, "AXDatabaseExceptions.InsertColumnIntoDatabase");
            }
            catch (ConnectorException cE)
            {
                throw new ConnectorException(cE.Code, cE.Message4BI(), cE, "AXDatabaseExceptions.InsertColumnIntoDatabase");
            }
            catch (Exception ex)
            {
                message += dataSourceError + "\nTable ID: " + tableID + "\nColumn name: " + columnName + "\n";
                throw new BI4Exception("ERROR_60", message + ex.Message, ex, "AXDatabaseExceptions.InsertColumnIntoDatabase");
            }
        }
    }
}

namespace RenveRex.Model.AX
{
    using RenveRex.Model.Dynamics;
    using RenveRex.Model.Interface;

    public class AXDatabaseException : DatabaseException
    {
        public AXDatabaseException(RalreTo instance, IDataWarehouseConnector dwhConnector)
        : base(instance, dwhConnector) { }
    }
}
