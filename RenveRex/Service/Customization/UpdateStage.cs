/*
 * Rebuilds warehouse stage tables for merged tables that have pending changes, and registers those
 * tables in the framework database. Execute and ExecuteUpdateMergedTable open the
 * DataWarehouseConnector and first drop each table. For selected tables they then re-insert the
 * table and column metadata through DeployMergedTable and InitFramework. Next, ProcessMergedTable
 * creates the stage table and its indexes and, when isUpdate is set, reloads the stage through
 * Update. Execute also runs the common custom-module SQL scripts between those two passes.
 * UpdateTables and ProcessTables split the same work into a structural pass and a data-reload pass
 * over a given list, and several methods prune Instance.ChangesOnMergedTables as tables finish.
 */
using RenveRex.Data;
using RenveRex.Model;
using RenveRex.Model.AX;
using RenveRex.Model.Dynamics;
using RenveRex.Model.Enums;
using RenveRex.Model.Interface.Services;
using RenveRex.Model.Modules.TablesColumns;
using RenveRex.Service.Base;
using RenveRex.Tasking;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.LoggerService;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace RenveRex.Service.Customization
{
    #region class UpdateStage

    /// <summary>
    /// Class for executing Update stage
    /// </summary>
    [Export(typeof(IExecutionProcess))]
    [ExportMetadata("Description", "Update Stage...")]
    [ExportMetadata("ExecutionOrder", 2)]
    [ExportMetadata("BelongsToFramework", 0)]
    public class UpdateStage : ExecutionBase, IExecutionProcess
    {
        #region Constructors

        /// <summary>
        /// Class for executing Update stage
        /// </summary>
        /// <param name="Connector">AX instance</param>
        /// <param name="global">Global settings</param>
        /// <param name="logger">Main logger</param>
        public UpdateStage(IConnector Connector, IGlobal global, ILoggerService logger,
            Data.Module.IModuleRepository moduleRepository, bool _isUpdate, MergedTable _mergeTable = null)
            : base(Connector, global, logger, moduleRepository)
        {
            // isUpdate decides whether processing goes on to reload stage data and prune the
            // pending-change list. When mergeTable is given, it narrows Execute to that one table.
            isUpdate = _isUpdate;
            mergeTable = _mergeTable;
        }

        /// <summary>
        /// Class for executing Update stage
        /// </summary>
        /// <param name="Connector">AX instance</param>
        /// <param name="global">Global settings</param>
        /// <param name="logger">Main logger</param>
        public UpdateStage(IConnector Connector, IGlobal global, ILoggerService logger)
            : base(Connector, global, logger)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Both stay at their defaults, false and null, when the three-argument constructor is
        /// used. Execute then handles every pending table, never runs Update and leaves
        /// ChangesOnMergedTables as it was.
        /// </summary>
        private bool isUpdate { get; set; }
        private MergedTable mergeTable { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Execute stage update
        /// </summary>
        /// <returns>bool result if execution was completed succesfully</returns>
        public override bool Execute(BI4CancellationToken ct)
        {
            // Any failure except cancellation ends up as a ConnectorException tagged with the
            // method name. Cancellation passes through unchanged.
            try
            {
                // A null token is replaced with a fresh one so the later cancellation checks can
                // run without null tests.
                if (ct == null) ct = new BI4CancellationToken();

                // With nothing pending, Execute warns and reports failure without opening a
                // connection. ExecuteUpdateMergedTable returns true in the same case.
                if (Instance.ChangesOnMergedTables.Count == 0)
                {
                    logger.ShowWarning("WARNING_38");
                    return false;
                }

                // The using block disposes the warehouse connector on every exit path, including
                // the early false returns and thrown exceptions.
                using (DataWarehouseConnector)
                {
                    // Created once and passed to each DeployMergedTable call, which uses it to
                    // insert missing module data after a selected table's framework rows are
                    // written.
                    AXDatabaseException axDBException = new AXDatabaseException(Instance, DataWarehouseConnector);
                    if (DataWarehouseConnector.OpenConnection())
                    {
                        // Holds either the single table given to the constructor or every entry of
                        // the pending list.
                        List<MergedTable> selectedMergedTables = new List<MergedTable>();
                        if (mergeTable != null)
                        {
                            selectedMergedTables.Add(mergeTable);
                        }
                        else
                        {
                            selectedMergedTables.AddRange(Instance.ChangesOnMergedTables);
                        }
                        // First pass: every table is dropped and re-registered before any stage
                        // table is created, and the first failure stops the whole stage.
                        foreach (MergedTable currMergedTable in selectedMergedTables)
                        {
                            if (!DeployMergedTable(currMergedTable, axDBException)) return false;
                        }

                        ct.ThrowIfCancellationRequested();
                        // The common custom-module scripts run once, after all framework rows
                        // exist and before any stage table is built.
                        if (!this.DeployCustomFW())
                        {
                            return false;
                        }

                        // Second pass: for each table this creates the stage table and indexes
                        // and, when isUpdate is set, reloads the data.
                        foreach (MergedTable currMergedTable in selectedMergedTables)
                        {
                            if (!ProcessMergedTable(currMergedTable, ct, isUpdate)) return false;
                        }

                        // Pruning only happens when isUpdate is set. Example: with mergeTable for
                        // stage table A and a pending list of [A], the list is cleared, while a
                        // single pending entry with a different stage name is kept. With pending
                        // [A, B, C], only mergeTable is removed, leaving [B, C]. With no
                        // mergeTable, the whole list is cleared.
                        if (mergeTable != null && Instance.ChangesOnMergedTables.Count == 1 && isUpdate)
                        {				// Sync single table;
                            if (mergeTable.TableNameStage == Instance.ChangesOnMergedTables.FirstOrDefault().TableNameStage)
                            {
                                Instance.ChangesOnMergedTables.Clear();
                            }
                        }
                        else if (mergeTable != null && Instance.ChangesOnMergedTables.Count > 1 && isUpdate)
                        { // sync multitables created in a single Load action;
                            // List.Remove uses MergedTable's equality, which is reference equality
                            // unless that type overrides Equals, so an entry is removed only if it
                            // matches mergeTable under that comparison.
                            Instance.ChangesOnMergedTables.Remove(mergeTable);
                        }
                        else
                        {
                            if (isUpdate)
                            {
                                Instance.ChangesOnMergedTables.Clear();
                            }
                        }
                    }
                    else return false;

                    return true;
                }
            }
            catch (OperationCanceledException operationException)
            {
                operationException.PreserveStackTrace();
                throw;
            }
            catch (ConnectorException thisException)
            {
                // The exception is rewrapped with the same code, so callers see the error code
                // unchanged with this method's name added as context.
                throw new ConnectorException(
                    thisException.Code,
                    thisException.Message4BI(),
                    thisException,
                    "UpdateStage.Execute");
            }
            catch (Exception o)
            {
                // Unexpected errors are logged as ERROR_64 and wrapped, with the logged main
                // message put in front of the original exception text.
                var loggerMsg = logger.LogError("ERROR_64", "", "");
                throw new ConnectorException("ERROR_64",
                                  loggerMsg.MainMessage + o.Message4BI(),
                                  o,
                                  "UpdateStage.Execute");
            }
        }

        /// <summary>
        /// Runs both passes for one table without the custom-module scripts, then removes that
        /// table from the pending list even when isUpdate is false.
        /// </summary>
        public bool ExecuteUpdateMergedTable(MergedTable mergedTable, BI4CancellationToken ct)
        {
            try
            {
                // Returns true here, so an empty pending list counts as success for this entry
                // point.
                if (Instance.ChangesOnMergedTables.Count == 0)
                {
                    logger.ShowWarning("WARNING_38");
                    return true;
                }

                if (ct == null) ct = new BI4CancellationToken();
                AXDatabaseException axDBException = new AXDatabaseException(Instance, DataWarehouseConnector);
                using (DataWarehouseConnector)
                {
                    if (DataWarehouseConnector.OpenConnection())
                    {
                        if (!DeployMergedTable(mergedTable, axDBException)) return false;
                        ct.ThrowIfCancellationRequested();
                        if (!ProcessMergedTable(mergedTable, ct, isUpdate)) return false;
                        // As in Execute, Remove relies on MergedTable equality: unless Equals is
                        // overridden, only the same object held in the list is removed.
                        Instance.ChangesOnMergedTables.Remove(mergedTable);
                    }
                    else return false;

                    return true;
                }
            }
            catch (OperationCanceledException operationException)
            {
                operationException.PreserveStackTrace();
                throw;
            }
            catch (ConnectorException thisException)
            {
                throw new ConnectorException(
                    thisException.Code,
                    thisException.Message4BI(),
                    thisException,
                    "UpdateStage.ExecuteUpdateMergedTable");
            }
            catch (Exception o)
            {
                var loggerMsg = logger.LogError("ERROR_64", "", "");
                throw new ConnectorException("ERROR_64",
                                  loggerMsg.MainMessage + o.Message4BI(),
                                  o,
                                  "UpdateStage.ExecuteUpdateMergedTable");
            }
        }

        /// <summary>
        /// Looks up the instance's own MergedTable entry by stage name and works on that entry. An
        /// argument with no match is skipped and counts as success. The IsSelected flag, however,
        /// is read from the argument, so the caller's selection decides whether framework rows are
        /// rebuilt.
        /// </summary>
        private bool DeployMergedTable(MergedTable mt, AXDatabaseException axDBException = null)
        {
            MergedTable mergedTable = Instance.MergedTableCollection.FirstOrDefault(t => t.TableNameStage == mt.TableNameStage);
            if (mergedTable.IsNull()) return true;

            logger.LogInfo("INFO_87", true);
            // Drops the existing stage objects for selected and unselected tables alike, so an
            // unselected table ends up removed without being re-registered.
            if (!DataWarehouseConnector.DeleteAndDropTables(mergedTable.TableNameStage)) { return false; }
            logger.LogInfo("INFO_43", true, mergedTable.TableNameStage);

            if (mt.IsSelected)
            {
                // Init AX table and columns in Framework database
                if (!this.InitFramework(mergedTable))
                {
                    return false;
                }

                // Missing module data is inserted only when an AXDatabaseException helper was
                // passed; the default null skips this step.
                if (!axDBException.IsNull())
                    if (!axDBException.InsertMissingModuleData()) return false;
            }


            return true;
        }

        /// <summary>
        /// Order matters here: the stage table must exist before indexes are defined on it, and
        /// Update then reloads data into it. Cancellation is checked between steps, so a cancel
        /// request stops the sequence at the next step boundary.
        /// </summary>
        private bool ProcessMergedTable(MergedTable mt, BI4CancellationToken ct, bool isUpdate)
        {
            MergedTable mergedTable = Instance.MergedTableCollection.FirstOrDefault(t => t.TableNameStage == mt.TableNameStage);
            if (mergedTable.IsNull()) return true;

            ct.ThrowIfCancellationRequested();
            // Stage table
            if (!CreateStageTable(mergedTable.TableNameStage)) { return false; }

            ct.ThrowIfCancellationRequested();
            // Stage indexes
            if (!CreateStageIndexes(mergedTable)) { return false; }

            ct.ThrowIfCancellationRequested();
            // Update AX table and columns in Framework database
            if (isUpdate)
            {
                // isIncremental is passed as false, so Update always refreshes the last timestamp
                // on this path.
                if (!Update(mergedTable, false))
                {
                    return false;
                }
                logger.LogInfo("INFO_88", true);
            }

            return true;
        }

        /// <summary>
        /// Deploys the common custom-module files under the instance path and executes each
        /// returned script in list order. The first script that fails stops the rest, and an empty
        /// list returns true.
        /// </summary>
        private bool DeployCustomFW()
        {
            FileHelper fileHelper = new FileHelper(logger, "");
            List<string> lstScriptFiles = fileHelper.DeployCustomModules(InstanceFolderType.CustomModulesCommon, Instance.InstancePath);
            foreach (string scriptFile in lstScriptFiles)
            {
                logger.LogInfo("INFO_52", true, scriptFile);
                if (!DataWarehouseConnector.ExecuteSqlScripts(fileHelper.ReadFile(scriptFile), false)) { return false; }
            }
            return true;
        }

        /// <summary>
        /// Create stage table
        /// </summary>
        /// <param name="tableName">Table name</param>
        /// <returns>bool result if database execution was successfully completed</returns>
        private bool CreateStageTable(string tableName)
        {

            string ErrorMessage = "Some errors occured while updating stage table with ID: " + tableName + "\n";
            try
            {
                // The name is quoted as an SQL value before it reaches CreateStages, whose result
                // becomes this method's success flag.
                return DataWarehouseConnector.CreateStages(tableName.QuoteToSQLValue());
            }
            catch (ConnectorException thisException)
            {
                // Both handlers log ERROR_65 with the table name. A ConnectorException keeps its
                // own code, while any other error is reported as ERROR_203.
                var loggerMsg = logger.LogErrorWithParams("ERROR_65", tableName.ToString());
                throw new ConnectorException(thisException.Code,
                                             (loggerMsg + thisException.Message4BI()),
                                             thisException,
                                             "UpdateStage.CreateStageTable");
            }
            catch (Exception thisException)
            {
                var loggerMsg = logger.LogErrorWithParams("ERROR_65", tableName.ToString());
                throw new ConnectorException("ERROR_203",
                                             loggerMsg.MainMessage + "\n" + thisException.Message4BI(),
                                             thisException,
                                             "UpdateStage.CreateStageTable");
            }
        }

        /// <summary>
        /// Create stage indexes
        /// </summary>
        /// <returns>bool result if database execution was successfully completed</returns>
        private bool CreateStageIndexes(MergedTable stageTable)
        {
            try
            {
                // A null table is reported as failure rather than thrown.
                if (stageTable == null) return false;

                // All index definitions are collected into one script, each statement followed by
                // a GO line, and sent with a single call. Null names become empty strings, and
                // ClusteredIndex maps to "1" or "0". For example, a table with two indexes yields
                // two insert statements, each followed by GO.
                string indexTables = string.Empty;
                foreach (TableIndex index in stageTable.StageIndex)
                {
                    string currQuery = string.Empty;

                    currQuery = DatabaseSqlScripts.InsertDataSourceIndex(Instance.WarehouseDataSource.DatabaseName,
                                                                         "0",
                                                                         stageTable.TableNameStage == null ? "" : stageTable.TableNameStage,
                                                                         index.IndexName == null ? "" : index.IndexName,
                                                                         index.IndexColumn == null ? "" : index.IndexColumn,
                                                                         index.IncludeColumn == null ? "" : index.IncludeColumn,
                                                                         index.ClusteredIndex ? "1" : "0");

                    indexTables += currQuery + "\nGO\n";
                }

                DataWarehouseConnector.ExecuteSqlScripts(indexTables, true);
            }
            catch (ConnectorException thisException)
            {
                throw new ConnectorException(
                    thisException.Code,
                    thisException.Message4BI(),
                    thisException,
                    "UpdateStage.CreateStageIndexes");
            }
            catch (Exception thisException)
            {
                string ErrorMessage = "Some errors occured while creating stage indexes for table :" + stageTable.TableNameStage + "\n";
                // Logs ERROR_66 for the table and wraps the error as ERROR_204. A
                // ConnectorException from the script run is instead passed on with its own code.
                var loggerMsg = logger.LogErrorWithParams("ERROR_66", stageTable.TableNameStage);
                throw new ConnectorException("ERROR_204",
                                              loggerMsg.MainMessage + "\n" + thisException.Message4BI(),
                                              thisException,
                                              "UpdateStage.CreateStageIndexes");
            }
            return true;
        }

        /// <summary>
        /// Init framework database
        /// </summary>
        /// <param name="mTable">Merged table from main instance</param>
        /// <returns>bool result if database execution was successfully completed</returns>
        private bool InitFramework(MergedTable mTable)
        {
            try
            {
                // Runs once per data source reference and writes one table row plus its column
                // rows for each reference. A table merged from two data sources therefore gets two
                // table registrations.
                TableStructure tableStructure = null; int? dataSourceID;
                foreach (DataSourceReference dsRef in mTable.DataSourceReferences)
                {
                    // Each referenced data source is used as an AXDatabaseDataSource. A missing or
                    // differently typed source leads to an exception that is reported as
                    // ERROR_205, and SingleOrDefault also throws if two sources share an ID.
                    DatabaseDataSource dbDS = Instance.DataSources.SingleOrDefault(
                                                                ds => ds.ID == dsRef.DataSourceID);
                    tableStructure = ((dbDS as AXDatabaseDataSource).TableList as IEnumerable<TableStructure>)
                                    .SingleOrDefault(dsTL => dsTL.TableNameStage == mTable.TableNameStage);

                    // The warehouse ID of the source is looked up by server instance and database
                    // name, and it is also used in the warning below.
                    dataSourceID = DataWarehouseConnector.GetDataSourceID((dbDS as AXDatabaseDataSource).ServerInstanceName,
                                                                          (dbDS as AXDatabaseDataSource).DatabaseName);

                    // When SyncIncremental returns false and date column candidates exist,
                    // WARNING_70 is logged with the table and source ID, and registration
                    // continues.
                    if (!ServiceHelper.SyncIncremental(tableStructure, mTable, dsRef.DataSourceID))
                    {
                        if (mTable.Incremental.DateColumnCandidates.Count > 0)
                        {
                            logger.LogWarning("WARNING_70", mTable.TableNameStage, dataSourceID.ToString());
                        }
                    }

                    // isIncremental is always "1" here. Example: when Incremental.DateColumn holds
                    // a column name, isCrossCompany becomes "1" and dateColMaxValue carries that
                    // name. With no Incremental settings, the date column and incremental days are
                    // empty strings and isCrossCompany is empty.
                    string isIncremental = "1";
                    string dateColumn = "";
                    string dateColMaxValue = (mTable.Incremental != null)
                                           ? mTable.Incremental.DateColumn
                                           : dateColumn;
                    string isCrossCompany = (mTable.Incremental != null
                                                && !string.IsNullOrEmpty(mTable.Incremental.DateColumn))
                                          ? isIncremental
                                          : "";

                    string incrementalDays = (mTable.Incremental != null)
                                           ? mTable.Incremental.IncrementalDays
                                           : "";

                    string currQuery = DatabaseSqlScripts.InsertDataSourceTable(Instance.WarehouseDataSource.DatabaseName,
                                                                                tableStructure.TableID.ToString(),
                                                                                dataSourceID.ToString(),
                                                                                dsRef.SqlObjectName,
                                                                                dsRef.SqlObjectSchema,
                                                                                dsRef.StageObjectName,
                                                                                tableStructure.CommonTable,
                                                                                dsRef.CheckForDeletedRecords.ToString(),
                                                                                dsRef.SkipVirtualCompany.ToString(),
                                                                                isIncremental,
                                                                                isCrossCompany,
                                                                                dateColMaxValue,
                                                                                incrementalDays,
                                                                                (dbDS as AXDatabaseDataSource).DataSourceVersion);

                    // The insert script returns the new table ID in its first column. Without one,
                    // the method stops with false before any column is written.
                    int? tableID = (int?)DataWarehouseConnector.ExecuteSqlQueryAndReturnFirstColumn(currQuery);
                    if (!tableID.HasValue) return false;

                    currQuery = "";

                    // Only selected columns are registered. A column referenced by this data
                    // source gets its source and stage names and its filters, with an existence
                    // flag of "1". A column with no reference here is registered under its merged
                    // names with "0" and empty filters, so every selected column is registered for
                    // every data source.
                    List<MergedColumn> assignMergedColumns = mTable.MergedColumns.Where(mc => mc.IsSelected).ToList();
                    assignMergedColumns.ForEach(mColumn =>
                    {
                        // SingleOrDefault throws if a column holds two references to the same data
                        // source.
                        DataSourceReference dsReference = mColumn.DataSourceReferences.SingleOrDefault(mc => mc.DataSourceID == dbDS.ID);
                        if (dsReference != null)
                        { //Column does exist in Active Data Source
                            currQuery += DatabaseSqlScripts.InsertDataSourceColumn(Instance.WarehouseDataSource.DatabaseName,
                                                                                    tableID.ToString(),
                                                                                    mColumn.ColumnID,
                                                                                    dsReference.SqlObjectName,
                                                                                    dsReference.StageObjectName,
                                                                                    mColumn.Type,
                                                                                    mColumn.IsPartOfPrimaryKey,
                                                                                    "1",
                                                                                    dsReference.ColumnFilterData,
                                                                                    dsReference.DeleteStageFixedFilter,
                                                                                    dsReference.DeleteStageRelativeDateFilter)
                                                                                    + "\nGO\n";
                        }
                        else
                        { //goes to the "NULL" part
                            currQuery += DatabaseSqlScripts.InsertDataSourceColumn(Instance.WarehouseDataSource.DatabaseName,
                                                                                    tableID.ToString(),
                                                                                    mColumn.ColumnID,
                                                                                    mColumn.ColumnNameSQL,
                                                                                    mColumn.ColumnNameStage,
                                                                                    mColumn.Type,
                                                                                    mColumn.IsPartOfPrimaryKey,
                                                                                    "0",
                                                                                    "",
                                                                                    "",
                                                                                    "")
                                                                                    + "\nGO\n";
                        }
                    });

                    // Column statements are joined with GO lines and sent as one script. With no
                    // selected columns, nothing is executed.
                    if (currQuery != string.Empty) DataWarehouseConnector.ExecuteSqlScripts(currQuery, true);
                }

                return true;
            }
            catch (DataSourceException thisException)
            {
                // DataSourceException and other non-connector errors both log ERROR_67 for the
                // table and become ERROR_205. A ConnectorException keeps its own code.
                var loggerMsg = logger.LogErrorWithParams("ERROR_67",
                                                          mTable.TableNameStage);
                throw new ConnectorException("ERROR_205",
                                             loggerMsg.MainMessage + "\n" + thisException.Message4BI(),
                                             thisException,
                                             "UpdateStage.InitFramework");
            }
            catch (ConnectorException thisException)
            {
                throw new ConnectorException(
                    thisException.Code,
                    thisException.Message4BI(),
                    thisException,
                    "UpdateStage.InitFramework");
            }
            catch (Exception thisException)
            {
                string ErrorMessage = "Framework can not be initialized with table: " + mTable.TableNameStage + "\n";
                var loggerMsg = logger.LogErrorWithParams("ERROR_67",
                                                          mTable.TableNameStage);
                throw new ConnectorException("ERROR_205",
                                             loggerMsg.MainMessage + "\n" + thisException.Message4BI(),
                                             thisException,
                                             "UpdateStage.InitFramework");
            }
        }

        /// <summary>
        /// Enable stage and update timestamp
        /// </summary>
        /// <returns></returns>
        private bool Update(MergedTable mt, bool isIncremental)
        {
            // Only a full load refreshes the last timestamp. ProcessTables passes its
            // processIncremental flag here, so an incremental run skips this step.
            if (!isIncremental)
            {
                if (!DataWarehouseConnector.UpdateLasTimeStamp(mt.TableNameStage.ToString())) return false;
            }

            // Indexes are dropped before the stage is cleared and reloaded, then rebuilt
            // afterwards. Any step returning false stops the sequence and leaves the later steps
            // unrun.
            if (!DataWarehouseConnector.DropIndex(mt.TableNameStage)) return false;
            if (!DataWarehouseConnector.DeleteStage(mt.TableNameStage, mt)) return false;
            if (!DataWarehouseConnector.UpdateStage(mt.TableNameStage, mt)) return false;
            if (!DataWarehouseConnector.IndexStage(mt.TableNameStage, mt)) return false;
            // Rebuild statistics are logged one line per entry when the list exists, and the stage
            // index statistics are then logged as one entry.
            if (!DataWarehouseConnector.CurrentRebuildIndexStats.IsNull())
            {
                foreach (string RebuildStat in DataWarehouseConnector.CurrentRebuildIndexStats)
                    logger.LogInfo("INFO_52", true, RebuildStat);
            }
            logger.LogInfo("INFO_52", true, DataWarehouseConnector.CurrentStageIndexStats);
            return true;
        }

        public void CancelDatabaseExecution()
        {
            // Asks the warehouse connector to cancel the command it is running; the cancellation
            // token is not touched.
            DataWarehouseConnector.CancelCurrentCommand();
        }

        /// <summary>
        /// Structural pass over a caller-chosen list: drops each table and, for selected ones,
        /// re-registers framework rows and recreates the stage table and indexes. It neither runs
        /// the custom-module scripts nor reloads data, and it leaves ChangesOnMergedTables
        /// unchanged.
        /// </summary>
        public bool UpdateTables(List<MergedTable> mergedTables, BI4CancellationToken ct)
        {
            try
            {
                using (DataWarehouseConnector)
                {
                    if (DataWarehouseConnector.OpenConnection())
                    {
                        foreach (var mt in mergedTables)
                        {
                            // Checked before each table, so cancellation stops the loop between
                            // tables.
                            ct.ThrowIfCancellationRequested();
                            // First throws when no instance table has this stage name, and that
                            // exception reaches the generic handler as ERROR_64.
                            var mergedTable = Instance.MergedTableCollection.First(t => t.TableNameStage == mt.TableNameStage);
                            if (mergedTable.IsNull()) continue;

                            if (!DataWarehouseConnector.DeleteAndDropTables(mergedTable.TableNameStage)) { return false; }
                            logger.LogInfo("INFO_43", mergedTable.TableNameStage);

                            // Unselected tables are only dropped.
                            if (mt.IsSelected)
                            {
                                if (!this.InitFramework(mergedTable))
                                {
                                    return false;
                                }

                                ct.ThrowIfCancellationRequested();
                                if (!this.CreateStageTable(mergedTable.TableNameStage)) { return false; }

                                ct.ThrowIfCancellationRequested();
                                if (!this.CreateStageIndexes(mergedTable)) { return false; }

                                logger.LogInfo("INFO_88", true);
                            }
                        }
                    }
                }
            }
            catch (OperationCanceledException operationException)
            {
                operationException.PreserveStackTrace();
                throw;
            }
            catch (ConnectorException thisException)
            {
                throw new ConnectorException(
                    thisException.Code,
                    thisException.Message4BI(),
                    thisException,
                    "UpdateStage.UpdateTables");
            }
            catch (Exception o)
            {
                var loggerMsg = logger.LogError("ERROR_64", "", "");
                throw new ConnectorException("ERROR_64",
                                  loggerMsg.MainMessage + o.Message4BI(),
                                  o,
                                  "UpdateStage.UpdateTables");
            }

            return true;
        }

        /// <summary>
        /// Data pass over a caller-chosen list: reloads each table's stage through Update, then
        /// removes the matching pending entry once that succeeds. A failure returns false and keeps
        /// that entry and any later ones pending.
        /// </summary>
        public bool ProcessTables(List<MergedTable> mergedTables, BI4CancellationToken ct
                                , bool processIncremental = false)
        {
            try
            {
                using (DataWarehouseConnector)
                {
                    if (DataWarehouseConnector.OpenConnection())
                    {
                        foreach (var mt in mergedTables)
                        {
                            ct.ThrowIfCancellationRequested();
                            var mcT = Instance.MergedTableCollection.First(t => t.TableNameStage == mt.TableNameStage);
                            if (mcT.IsNull()) continue;

                            ct.ThrowIfCancellationRequested();
                            logger.LogInfo("INFO_42", mcT.TableNameStage);
                            if (!Update(mcT, processIncremental)) return false;

                            logger.LogInfo("INFO_86", true);

                            // Matched by stage name, unlike the Remove calls in Execute, so a
                            // different object describing the same table is still removed.
                            var mtr = Instance.ChangesOnMergedTables.FirstOrDefault(x => x.TableNameStage == mcT.TableNameStage);
                            if (mtr != null) Instance.ChangesOnMergedTables.Remove(mtr);
                        }
                    }
                }
            }
            catch (OperationCanceledException operationException)
            {
                operationException.PreserveStackTrace();
                throw;
            }
            catch (ConnectorException thisException)
            {
                // Here the rewrap uses the caught error's message and inner exception rather than
                // the error itself, so the caught exception is not kept as the inner exception.
                throw new ConnectorException(
                    thisException.Code,
                    thisException.Message,
                    thisException.InnerException,
                    "UpdateStage.ProcessTables");
            }
            catch (Exception ex)
            {
                // Any other error becomes ERROR_64 without being logged first, unlike the other
                // entry points.
                throw new ConnectorException("ERROR_64",
                                             ex.Message,
                                             ex.InnerException,
                                             "UpdateStage.ProcessTables");
            }
            return true;
        }
        #endregion
    }
    #endregion
}
