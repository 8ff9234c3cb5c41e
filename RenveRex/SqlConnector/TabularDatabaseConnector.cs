/*
 * Manages a Tabular model on an Analysis Services server through the Tabular object model: it
 * creates, connects to, drops and checks databases, pushes model changes and refreshes data.
 * Structural updates edit the in-memory model reached through AnalysisDatabase, then either send a
 * createOrReplace script of the whole database or call SaveChanges, and most of them then refresh
 * the local copy from the server. Data refreshes are built as TMSL text and run through
 * ProcessTmsl. ProcessTmsl starts a session trace, collects ProgressReportEnd events into the
 * static processedTables list, and afterwards writes those rows and the database's last update
 * time to the warehouse SQL database. Many steps find tables, columns and relationships by fixed
 * display names, so renaming those objects in the model changes what these methods match.
 */
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Model.Enums;
using RenveRex.Model.Interface;
using RenveRex.Model.RolesAndPermissionsAutomation;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.LoggerService;
using Microsoft.AnalysisServices.Tabular;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using General = RenveRex.Model.General;

namespace RenveRex.SqlConnector
{
    /// <summary>
    /// Tabular flavour of the analysis connector. The base class holds the server and database
    /// objects, and this class reads them back through typed properties. Most members assume Init
    /// has created the server and a database has been selected through ConnectToDatabase or
    /// CreateDatabase, because they dereference AnalysisServer, AnalysisDatabase or Model without a
    /// null check.
    /// </summary>
    public class TabularDatabaseConnector : AnalysisDatabaseConnectorCore, ITabularDatabaseConnector
    {
        /// <summary>
        /// Static, so it is shared by every connector instance in the process. ProcessTmsl replaces
        /// it with a new list at the start of each run, the trace handler appends to it, and the
        /// SQL insert reads it before it is cleared.
        /// </summary>
        public static List<ProcessedTable> processedTables;

        /// <summary>
        /// Hides the base property and casts the stored server object, so it is null when no server
        /// is set or when the stored object is not a Tabular Server.
        /// </summary>
        public new Server AnalysisServer => AnalysisServerCore as Server;

        /// <summary>
        /// Same pattern as AnalysisServer: the base database object is cast to the Tabular Database
        /// type, and the result is null if it is anything else.
        /// </summary>
        public new Microsoft.AnalysisServices.Tabular.Database AnalysisDatabase => AnalysisDatabaseCore as Microsoft.AnalysisServices.Tabular.Database;

        /// <summary>
        /// Null when no database is selected or the database has no model. Elsewhere Model and
        /// AnalysisDatabase.Model refer to the same object whenever both are non-null.
        /// </summary>
        public Microsoft.AnalysisServices.Tabular.Model Model => (AnalysisDatabase == null || AnalysisDatabase.Model == null) ? null : AnalysisDatabase.Model;

        /// <summary>
        /// Name prefix that marks the calculation-group tables built for account schedules.
        /// RebuildAccountSchedulesCalculationGroups deletes every table whose name starts with it
        /// before building new ones.
        /// </summary>
        private readonly string _accSchedulePrefix = "AccSch_";

        public TabularDatabaseConnector(RalreTo instance, ILoggerService loggerService) : base(instance, loggerService)
        {
        }

        /// <summary>
        /// Maps the server's major version to the compatibility level used for new databases. For
        /// example, a version string "14.0.x" gives Major 14 and therefore 1400, and any major of
        /// 15 or higher gives 1500. A major below 13, or no server at all, keeps the starting value
        /// of 1200.
        /// </summary>
        protected int GetDbCompatibilityLevel()
        {
            int compatibilityLevel = 1200;

            if (AnalysisServer != null)
            {
                // The Version constructor parses the server's version string, so the string must
                // have Version's dotted numeric form or the constructor throws.
                Version version = new Version(AnalysisServer.Version);
                if (version != null)
                {
                    if (version.Major == 13)
                        compatibilityLevel = 1200;
                    else if (version.Major == 14)
                        compatibilityLevel = 1400;
                    else if (version.Major >= 15)
                        compatibilityLevel = 1500;
                }
            }

            return compatibilityLevel;
        }

        /// <summary>
        /// Creates a database only when no database with that name exists. In both cases it returns
        /// true. When the name already exists, AnalysisDatabase is not changed, so a caller that
        /// needs the database selected must connect to it separately. Every failure is rethrown as
        /// an AnalysisConnectorException.
        /// </summary>
        protected override Boolean CreateDatabase(String databaseName)
        {
            Microsoft.AnalysisServices.Tabular.Database database;

            try
            {
                if (AnalysisServer.Databases.FindByName(databaseName) == null)
                {
                    // Name and ID are both set to the given name. The database gets an empty
                    // model, uses the Tabular metadata storage engine, and takes the compatibility
                    // level derived from the server version.
                    database = new Microsoft.AnalysisServices.Tabular.Database { Name = databaseName, ID = databaseName, CompatibilityLevel = GetDbCompatibilityLevel(), StorageEngineUsed = Microsoft.AnalysisServices.StorageEngineUsed.TabularMetadata, Model = new Microsoft.AnalysisServices.Tabular.Model() };

                    // The new object is stored first so the AnalysisDatabase property, which reads
                    // the stored object, points at it when Update is called two lines later.
                    SetAnalysisDatabase(database);
                    AnalysisServer.Databases.Add(database);
                    // ExpandFull sends the database together with all of its child objects, so the
                    // new empty model is created on the server in the same request.
                    AnalysisDatabase.Update(Microsoft.AnalysisServices.UpdateOptions.ExpandFull);
                }
                return true;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException e)
            {
                String errorMessage = e.Message4BI();
                throw new AnalysisConnectorException("ERROR_97", errorMessage, e, "TabularDatabaseConnector.CreateAnalysisDatabase");
            }
            catch (AnalysisConnectorException e)
            {
                String errorMessage = e.Message4BI();
                throw new AnalysisConnectorException("ERROR_97", errorMessage, e, "TabularDatabaseConnector.CreateAnalysisDatabase");
            }
            catch (Exception e)
            {
                String errorMessage = e.Message4BI();
                // A cancellation by the user is reported as ERROR_162. Every other failure becomes
                // ERROR_97.
                if (e.AnalysisExceptionCancelByUser()) throw new AnalysisConnectorException("ERROR_162", errorMessage, e, "TabularDatabaseConnector.CreateAnalysisDatabase");

                throw new AnalysisConnectorException("ERROR_97", errorMessage, e, "TabularDatabaseConnector.CreateAnalysisDatabase");
            }
        }

        /// <summary>
        /// Connects on demand and drops the named database if it exists. A name that is not found
        /// still returns true, so the method can be called whether or not the database is present.
        /// Failures are wrapped as ERROR_96.
        /// </summary>
        public override Boolean DropDatabase(String databasename)
        {
            try
            {
                if (!IsConnectedToServer()) ConnectToServer();

                Microsoft.AnalysisServices.Tabular.Database db = AnalysisServer.Databases.FindByName(databasename);
                if (db != null)
                {
                    db.Drop();
                    // Refreshing the server reloads its Databases collection so later lookups no
                    // longer see the dropped database.
                    AnalysisServer.Refresh();
                }
            }
            catch (Exception e)
            {
                throw new AnalysisConnectorException("ERROR_96", e.Message4BI(), e, "AnalysisDatabaseConnector.DropDatabase");
            }
            return true;
        }

        /// <summary>
        /// Connects on demand, then checks the server's database names. The default empty argument
        /// is replaced by DataSource.DatabaseName, but only an exact empty string triggers that;
        /// null is passed to ContainsName as it is.
        /// </summary>
        public override Boolean DatabaseExists(String databasename = "")
        {
            try
            {
                if (!IsConnectedToServer()) ConnectToServer();
                if (databasename == "") databasename = DataSource.DatabaseName;
                if (AnalysisServer.Databases.ContainsName(databasename)) return true;
                return false;
            }
            catch (Exception e)
            {
                throw new AnalysisConnectorException("ERROR_224", e.Message4BI(), e, "TabularDatabaseConnector.DatabaseExists");
            }
        }

        /// <summary>
        /// Selects the named database as AnalysisDatabase when it exists and returns true. It
        /// returns false and leaves the selection unchanged when it does not exist.
        /// </summary>
        public override Boolean ConnectToDatabase(String databaseName = "")
        {
            try
            {
                // An empty argument falls back to DataSource.DatabaseName. When both are empty,
                // ERROR_95 is raised.
                if (databaseName == String.Empty) databaseName = DataSource.DatabaseName;
                if (databaseName == String.Empty)
                    throw new AnalysisConnectorException("ERROR_95", "Database name is not specified!", null, "TabularDatabaseConnector.ConnectToDatabase");

                // DatabaseExists throws ERROR_224 on failure. That is an
                // AnalysisConnectorException, so the first catch below rewraps it as ERROR_95 with
                // the original as the inner exception.
                if (DatabaseExists(databaseName))
                {
                    SetAnalysisDatabase(AnalysisServer.Databases.GetByName(databaseName));
                    return true;
                }
                return false;
            }
            catch (AnalysisConnectorException e)
            {
                throw new AnalysisConnectorException("ERROR_95", e.Message4BI(), e, "TabularDatabaseConnector.ConnectToDatabase");
            }
            catch (Exception e)
            {
                if (e.AnalysisExceptionCancelByUser()) throw new AnalysisConnectorException("ERROR_162", e.Message4BI(), e, "TabularDatabaseConnector.ConnectToDatabase");
                throw new AnalysisConnectorException("ERROR_95", e.Message4BI(), e, "TabularDatabaseConnector.ConnectToDatabase");
            }
        }

        /// <summary>
        /// Refreshes the whole current database using the process type and mode of the active
        /// execution plan. The method itself returns true whenever no exception escapes. Any
        /// failure is rethrown as ERROR_315.
        /// </summary>
        public override bool ProcessAll()
        {
            try
            {
                string tmsl = null;
                ProcessExecutionPlan currentPlan = null;

                // The SSIS plan is used only when the SSIS edit flag is on, that plan exists, and
                // it is marked selected. Otherwise the regular selected plan is used, and it must
                // not be null because its properties are read directly.
                if (Instance.IsSSISEditPFEnabled && Instance.SelectedProcessExecutionSSISPlan != null && Instance.SelectedProcessExecutionSSISPlan.IsSelected)
                    currentPlan = Instance.SelectedProcessExecutionSSISPlan;
                else
                    currentPlan = Instance.SelectedProcessExecutionPlan;

                // ClearFull runs a ClearValues refresh first as a separate command. It then also
                // matches the Full/ClearFull branch below, so ClearFull means clear the data, then
                // refresh fully.
                if (currentPlan.TabularProcessType == General.Instance.TabularProcessType.ClearFull)
                {
                    tmsl = JsonScripter.ScriptRefresh(AnalysisDatabase, Microsoft.AnalysisServices.Tabular.RefreshType.ClearValues);
                    ProcessTmsl(tmsl);
                }

                // Full skips the ClearValues step and goes straight to a full refresh.
                if (currentPlan.TabularProcessType == General.Instance.TabularProcessType.Full || currentPlan.TabularProcessType == General.Instance.TabularProcessType.ClearFull)
                {
                    if (currentPlan.TabularProcessMode == General.Instance.TabularProcessMode.Model)
                        tmsl = JsonScripter.ScriptRefresh(AnalysisDatabase, Microsoft.AnalysisServices.Tabular.RefreshType.Full);
                    else if (currentPlan.TabularProcessMode == General.Instance.TabularProcessMode.PerTable)
                        tmsl = "{\"sequence\":" +
                            "{\"maxParallelism\": 1," +
                            "\"operations\": [" + JsonScripter.ScriptRefresh(Model.Tables.Cast<NamedMetadataObject>().ToList(), Microsoft.AnalysisServices.Tabular.RefreshType.Full) + "]}}";
                }
                else if (currentPlan.TabularProcessType == General.Instance.TabularProcessType.Default)
                {
                    // Default uses the Automatic refresh type, so the server only refreshes
                    // objects that need it.
                    if (currentPlan.TabularProcessMode == General.Instance.TabularProcessMode.Model)
                        tmsl = JsonScripter.ScriptRefresh(AnalysisDatabase, Microsoft.AnalysisServices.Tabular.RefreshType.Automatic);
                    else if (currentPlan.TabularProcessMode == General.Instance.TabularProcessMode.PerTable)
                        tmsl = "{\"sequence\":" +
                            "{\"maxParallelism\": 1," +
                            "\"operations\": [" + JsonScripter.ScriptRefresh(Model.Tables.Cast<NamedMetadataObject>().ToList(), Microsoft.AnalysisServices.Tabular.RefreshType.Automatic) + "]}}";
                }
                // A single ProcessTmsl call also runs the trace and the SQL logging, so the
                // ClearFull path logs twice: once for the clear step and once for this refresh.
                ProcessTmsl(tmsl);
            }
            catch (Exception e)
            {
                // The new exception takes e's message and e's inner exception, not e itself, so
                // the type and stack of e are not attached.
                throw new AnalysisConnectorException("ERROR_315", e.Message, e.InnerException, "TabularDatabaseConnector.ProcessAll");
            }
            return true;
        }

        /// <summary>
        /// Does the same plan selection and type and mode handling as the parameterless ProcessAll,
        /// but scripts the refresh only for the given objects instead of the whole database. In
        /// Model mode the objects go into one refresh command. In PerTable mode they are placed in
        /// a sequence with maxParallelism 1.
        /// </summary>
        public void ProcessAll(List<NamedMetadataObject> namedObjects)
        {
            try
            {
                string tmsl = null;
                ProcessExecutionPlan currentPlan = null;

                if (Instance.IsSSISEditPFEnabled && Instance.SelectedProcessExecutionSSISPlan != null && Instance.SelectedProcessExecutionSSISPlan.IsSelected)
                    currentPlan = Instance.SelectedProcessExecutionSSISPlan;
                else
                    currentPlan = Instance.SelectedProcessExecutionPlan;

                if (currentPlan.TabularProcessType == General.Instance.TabularProcessType.ClearFull)
                {
                    tmsl = JsonScripter.ScriptRefresh(namedObjects, Microsoft.AnalysisServices.Tabular.RefreshType.ClearValues);
                    ProcessTmsl(tmsl);
                }

                if (currentPlan.TabularProcessType == General.Instance.TabularProcessType.Full || currentPlan.TabularProcessType == General.Instance.TabularProcessType.ClearFull)
                {
                    if (currentPlan.TabularProcessMode == General.Instance.TabularProcessMode.Model)
                    {
                        tmsl = JsonScripter.ScriptRefresh(namedObjects, Microsoft.AnalysisServices.Tabular.RefreshType.Full);
                    }
                    else if (currentPlan.TabularProcessMode == General.Instance.TabularProcessMode.PerTable)
                    {
                        tmsl = "{\"sequence\":" +
                                "{\"maxParallelism\": 1," +
                                "\"operations\": [" + JsonScripter.ScriptRefresh(namedObjects, Microsoft.AnalysisServices.Tabular.RefreshType.Full) + "]}}";
                    }
                }
                else if (currentPlan.TabularProcessType == General.Instance.TabularProcessType.Default)
                {
                    if (currentPlan.TabularProcessMode == General.Instance.TabularProcessMode.Model)
                    {
                        tmsl = JsonScripter.ScriptRefresh(namedObjects, Microsoft.AnalysisServices.Tabular.RefreshType.Automatic);
                    }
                    else if (currentPlan.TabularProcessMode == General.Instance.TabularProcessMode.PerTable)
                    {
                        tmsl = "{\"sequence\":" +
                            "{\"maxParallelism\": 1," +
                            "\"operations\": [" + JsonScripter.ScriptRefresh(namedObjects, Microsoft.AnalysisServices.Tabular.RefreshType.Automatic) + "]}}";
                    }
                }

                ProcessTmsl(tmsl);
            }
            catch (Exception e)
            {
                throw new AnalysisConnectorException("ERROR_315", e.Message, e.InnerException, "TabularDatabaseConnector.ProcessAll");
            }
        }

        public override void PrepareForDeploy()
        {
            if (Model != null)
            {
            }
        }

        /// <summary>
        /// Copies a prepared model into the selected database and saves it to the server. Nothing
        /// happens when no database is selected. Existing roles can be carried over, perspectives
        /// are dropped on Standard and Enterprise servers, and the two account schedule
        /// relationships are adapted to the database's compatibility level before the copy.
        /// </summary>
        public void DeployModel(Microsoft.AnalysisServices.Tabular.Model model)
        {
            if (AnalysisDatabase != null)
            {
                // When roles are kept, each existing role is cloned and its references are rebuilt
                // against the incoming model, because the original role points at objects of the
                // model that CopyTo is about to overwrite.
                if (Instance.DeployConfiguration.Analysis.KeepRolesAndPermissions && AnalysisDatabase.Model.Roles.Any())
                {
                    foreach (var role in AnalysisDatabase.Model.Roles)
                    {
                        var oldRole = role.Clone();
                        TabularUtils.RebuildModelRoleReferences(oldRole, model);
                        model.Roles.Add(oldRole);
                    }
                }

                // All perspectives in the incoming model are cleared whenever the server edition
                // is Standard or Enterprise.
                if (AnalysisServer.Edition == Microsoft.AnalysisServices.ServerEdition.Standard || AnalysisServer.Edition == Microsoft.AnalysisServices.ServerEdition.Enterprise)
                    model.Perspectives.Clear();

                // Finds the relationship from "GL Account Schedule Transactions"[Account Schedule]
                // to "Account Schedule"[AccScheduleKey]. The next line finds the same relationship
                // for the Budget variant of the transactions table.
                var fromdate = model.Relationships.Where(x => x.Type == RelationshipType.SingleColumn).FirstOrDefault(x => ((x.FromTable.Name == "GL Account Schedule Transactions") && ((x as SingleColumnRelationship).FromColumn.Name == "Account Schedule") && (x.ToTable.Name == "Account Schedule") && ((x as SingleColumnRelationship).ToColumn.Name == "AccScheduleKey"))) as SingleColumnRelationship;
                var toDate = model.Relationships.Where(x => x.Type == RelationshipType.SingleColumn).FirstOrDefault(x => ((x.FromTable.Name == "GL Account Schedule Transactions Budget") && ((x as SingleColumnRelationship).FromColumn.Name == "Account Schedule") && (x.ToTable.Name == "Account Schedule") && ((x as SingleColumnRelationship).ToColumn.Name == "AccScheduleKey"))) as SingleColumnRelationship;

                //Remove Account Schedule objects from model becouse of 1200
                if (fromdate != null)
                {
                    // Below level 1500 the relationship is removed. At 1500 or above it is kept
                    // and set to many-to-many with filtering in one direction.
                    if (AnalysisDatabase.CompatibilityLevel < 1500)
                        model.Relationships.Remove(fromdate);
                    else
                    {
                        fromdate.FromCardinality = RelationshipEndCardinality.Many;
                        fromdate.ToCardinality = RelationshipEndCardinality.Many;
                        fromdate.CrossFilteringBehavior = CrossFilteringBehavior.OneDirection;
                    }
                }
                if (toDate != null)
                {
                    if (AnalysisDatabase.CompatibilityLevel < 1500)
                        model.Relationships.Remove(toDate);
                    else
                    {
                        toDate.FromCardinality = RelationshipEndCardinality.Many;
                        toDate.ToCardinality = RelationshipEndCardinality.Many;
                        toDate.CrossFilteringBehavior = CrossFilteringBehavior.OneDirection;
                    }
                }

                // Only after the role and relationship edits does the incoming model overwrite the
                // database's model.
                model.CopyTo(AnalysisDatabase.Model);
                // This check reads Model, which is the database's model after the copy, so
                // calculation-group tables copied in turn on DiscourageImplicitMeasures before the
                // save.
                if (Model.Tables.Any(x => x.CalculationGroup != null))
                    Model.DiscourageImplicitMeasures = true;
                // SaveChanges sends all pending edits on the database's model to the server in one
                // request.
                AnalysisDatabase.Model.SaveChanges();
            }
        }

        public void UpdateModel(Microsoft.AnalysisServices.Tabular.Model model)
        {
            JsonScripter.ScriptCreateOrReplace(model);
        }

        /// <summary>
        /// Refreshes a single table with a hand-built TMSL refresh command. The doubled braces are
        /// literal braces in string.Format. For example, Full, database "Sales" and table
        /// "Customer" produce {"refresh": {"type": "full","objects": [{"database": "Sales",
        /// "table": "Customer"}]}}.
        /// </summary>
        public void ProcessTable(string tableName, RefreshType refreshType = RefreshType.Full)
        {
            try
            {
                // The refresh type name is sent in lower case, so ClearValues becomes
                // "clearvalues".
                string tmsl = string.Format("{{\"refresh\": {{\"type\": \"{0}\",\"objects\": [{{\"database\": \"{1}\", \"table\": \"{2}\"}}]}}}}", refreshType.ToString().ToLowerInvariant(), AnalysisDatabase.Name, tableName);

                ProcessTmsl(tmsl);
            }
            catch (Exception e)
            {
                throw new AnalysisConnectorException("ERROR_315", e.Message, e.InnerException, "TabularDatabaseConnector.ProcessTable");
            }
        }

        /// <summary>
        /// Resolves the names against the model's tables and refreshes the matches in one scripted
        /// command. Names that do not match a table are skipped silently. When no name matches, no
        /// command is sent and ProcessTmsl is not called, so nothing is logged.
        /// </summary>
        public void ProcessTables(IEnumerable<string> tableNames, RefreshType refreshType = RefreshType.Full)
        {
            try
            {
                List<NamedMetadataObject> tables = new List<NamedMetadataObject>();

                foreach (string name in tableNames)
                {
                    var t = Model.Tables.FirstOrDefault(x => x.Name == name);
                    if (t != null)
                        tables.Add(t);
                }

                if (tables.Any())
                {
                    string tmsl = JsonScripter.ScriptRefresh(tables, refreshType);
                    ProcessTmsl(tmsl);
                }
            }
            catch (Exception e)
            {
                throw new AnalysisConnectorException("ERROR_315", e.Message, e.InnerException, "TabularDatabaseConnector.ProcessTables");
            }
        }

        /// <summary>
        /// Syncs the DAX measures of one fact table with the measure group and the given measure
        /// definitions, then replaces the whole database on the server. Measures are told apart by
        /// the CustType annotation. Extended measures are tied to a base measure through the
        /// ExtMeasureName annotation, which holds the base measure's name.
        /// </summary>
        public void UpdateDaxMeasuresOnFactTable(TabularMeasureGroupObject mgObj, IEnumerable<DaxMeasureObject> measures)
        {
            // When the model has no data sources, they are rebuilt first so the createOrReplace
            // script further down includes one.
            if (!AnalysisDatabase.Model.DataSources.Any())
                TabularUtils.RebuildDataSources(AnalysisDatabase.Model, Instance);

            var tableMeasures = new System.Collections.Generic.List<Measure>();
            // The model table is matched by the measure group table's name. If nothing matches,
            // all measure edits are skipped, but the database script is still sent.
            var relatedTable = Model.Tables.FirstOrDefault(x => x.Name == mgObj.Table.Name);

            if (relatedTable != null)
            {
                // Collects DAX measures on the model table whose names no longer appear in the
                // measure group's measure collection. These are treated as removed measures.
                foreach (var measure in relatedTable.Measures.Where(x => x.Annotations.FirstOrDefault(a => a.Name == Enums.EnumDesc(BI4AnnotationType.CustType))?.Value == Enums.EnumDesc(CustObjType.BI4DaxMeasure)))
                {
                    if (!mgObj.Table.Measures.Contains(measure.Name))
                        tableMeasures.Add(measure);
                }

                if (tableMeasures != null && tableMeasures.Any())
                {
                    foreach (var meas in tableMeasures)
                    {
                        relatedTable.Measures.Remove(meas);
                        // This query is lazy and reads relatedTable.Measures again on every
                        // evaluation, so the loop below removes from the end. If three extended
                        // measures match, i=2 removes the third, and the re-evaluated query still
                        // has the first two at indices 0 and 1.
                        var extendedMeasures = relatedTable.Measures.Where(x => x.Annotations.FirstOrDefault(a => a.Name == Enums.EnumDesc(BI4AnnotationType.CustType))?.Value == Enums.EnumDesc(CustObjType.BI4ExtendedMeasure) && x.Annotations.FirstOrDefault(a => a.Name == Enums.EnumDesc(BI4AnnotationType.ExtMeasureName))?.Value == meas.Name);
                        if (extendedMeasures != null && extendedMeasures.Any())
                        {
                            for (int i = extendedMeasures.Count() - 1; i >= 0; i--)
                            {
                                var measure = extendedMeasures.ElementAt(i);
                                relatedTable.Measures.Remove(measure);
                            }
                        }
                    }
                }

                foreach (var daxMeasure in measures)
                {
                    // Before each incoming measure is copied, the extended measures that point at
                    // its name are deleted. Rebuild then recreates them from the measure group, so
                    // repeated runs do not leave stale copies behind.
                    var measuresToRemove = relatedTable.Measures.Where(x => x.Annotations.FirstOrDefault(a => a.Name == Enums.EnumDesc(BI4AnnotationType.CustType))?.Value == Enums.EnumDesc(CustObjType.BI4ExtendedMeasure) && x.Annotations.FirstOrDefault(a => a.Name == Enums.EnumDesc(BI4AnnotationType.ExtMeasureName))?.Value == daxMeasure.Measure.Name);
                    if (measuresToRemove != null && measuresToRemove.Any())
                    {
                        for (int i = measuresToRemove.Count() - 1; i >= 0; i--)
                        {
                            var measure = measuresToRemove.ElementAt(i);
                            relatedTable.Measures.Remove(measure);
                        }
                    }

                    daxMeasure.CopyToModel(relatedTable);

                    // Extended measures of the measure group are matched to the incoming measure
                    // by BI4Name, not by model name.
                    var extMeasures = mgObj.ExtendedMeasures.Where(x => x.BaseMeasure.BI4Name == daxMeasure.BI4Name);
                    if (extMeasures != null && extMeasures.Any())
                    {
                        foreach (var ms in extMeasures)
                        {
                            ms.Rebuild(relatedTable);
                        }
                    }
                }

                // Removes the translations of the objects deleted above before the model is
                // scripted.
                TabularUtils.RemoveTranslationsOfRemovedObjectsOnModel(AnalysisDatabase.Model);
            }

            try
            {
                // The whole database is scripted as createOrReplace, so every pending change on
                // the in-memory model is sent in one command.
                ExecuteTmsl(JsonScripter.ScriptCreateOrReplace(AnalysisDatabase));
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // Refresh(true) reloads the database from the server whether or not the script
                // succeeded, so the local model matches what the server actually holds.
                if (AnalysisDatabase != null)
                    AnalysisDatabase.Refresh(true);
            }
        }

        /// <summary>
        /// Applies each dimension object to the database's model, cleans up translations, rebinds
        /// roles and replaces the database on the server. It then reloads the local copy even when
        /// the replace fails.
        /// </summary>
        public virtual void UpdateDimensions(IEnumerable<TabularDimensionObject> dimensions)
        {
            // Before getting the JsonScript, we have to check if there is a datasource, if not build it
            //I know that it looks weird but we are creating a new datasource if not present(!)
            if (!AnalysisDatabase.Model.DataSources.Any())
                TabularUtils.RebuildDataSources(AnalysisDatabase.Model, Instance);

            foreach (var dimensionObject in dimensions)
                dimensionObject.ApplyToModel(AnalysisDatabase.Model, false, false);

            TabularUtils.RemoveTranslationsOfRemovedObjectsOnModel(AnalysisDatabase.Model);

            // Roles are rebuilt after the dimension changes so their references point at the
            // model's current tables and columns.
            foreach (var role in AnalysisDatabase.Model.Roles)
                TabularUtils.RebuildModelRoleReferences(role, AnalysisDatabase.Model);

            try
            {
                ExecuteTmsl(JsonScripter.ScriptCreateOrReplace(AnalysisDatabase));
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (AnalysisDatabase != null)
                    AnalysisDatabase.Refresh(true);
            }
        }

        /// <summary>
        /// Syncs fact tables after dimension changes. The order matters: dimensions are applied,
        /// wizard objects of each fact are removed, then relationships that reference removed
        /// objects and the translations of removed objects are cleared. Only after that are newly
        /// added facts applied and roles rebound, before the whole database is replaced on the
        /// server.
        /// </summary>
        public virtual void UpdateFacts(IEnumerable<TabularMeasureGroupObject> facts, IEnumerable<TabularDimensionObject> dimensions)
        {
            // Before getting the JsonScript, we have to check if there is a datasource, if not build it
            //I know that it looks weird but we are creating a new datasource if not present(!)
            if (!AnalysisDatabase.Model.DataSources.Any())
                TabularUtils.RebuildDataSources(AnalysisDatabase.Model, Instance);

            foreach (var dimensionObject in dimensions)
                dimensionObject.ApplyToModel(AnalysisDatabase.Model, true, false);

            foreach (var mgObject in facts)
                mgObject.RemoveMesGroupWizardObjectsOnModelTable(AnalysisDatabase.Model);

            //we always remove all relationships when it should not be there - unfortunatelly, because it could be that it's there but it should not
            RemoveRemovedRelationshipsOnModel();

            TabularUtils.RemoveTranslationsOfRemovedObjectsOnModel(AnalysisDatabase.Model);

            // Only facts flagged IsAddedInParentCollection are applied to their related tables.
            // The others were handled by the removal pass above.
            foreach (var newMGObject in facts.Where(x => x.IsAddedInParentCollection))
                newMGObject.ApplyToRelatedTableOnModel(AnalysisDatabase.Model);

            foreach (var role in AnalysisDatabase.Model.Roles)
                TabularUtils.RebuildModelRoleReferences(role, AnalysisDatabase.Model);

            try
            {
                ExecuteTmsl(JsonScripter.ScriptCreateOrReplace(AnalysisDatabase));
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (AnalysisDatabase != null)
                    AnalysisDatabase.Refresh(true);
            }
        }

        /// <summary>
        /// Rebuilds the partitions of each fact table that already exists in the model, skipping
        /// facts whose table is not found, and replaces the database. Unlike the other update
        /// methods, it does not reload the local model afterwards.
        /// </summary>
        public virtual void DeployPartitions(IEnumerable<TabularMeasureGroupObject> facts)
        {
            foreach (var mgObject in facts)
            {
                var factTable = TabularUtils.GetExistingFactTable(AnalysisDatabase.Model, mgObject);
                if (factTable != null)
                    mgObject.RebuildPartitions(factTable);
            }

            try
            {
                ExecuteTmsl(JsonScripter.ScriptCreateOrReplace(AnalysisDatabase));
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Turns on DiscourageImplicitMeasures when any given table has a calculation group and
        /// saves that. It then runs one TMSL command per object, built by the object for this
        /// database's name, and reloads the database at the end even on failure.
        /// </summary>
        public void UpdateDimCalcGroups(IEnumerable<TabularDimCalcGroupObject> dimCalcGroupObjects)
        {
            try
            {
                if (dimCalcGroupObjects.Any(x => x.Table.CalculationGroup != null))
                    Model.DiscourageImplicitMeasures = true;
                AnalysisDatabase.Model.SaveChanges();

                foreach (TabularDimCalcGroupObject calcItemObject in dimCalcGroupObjects)
                {
                    string commandTmsl = calcItemObject.CreateTmslCommand(AnalysisDatabase.Name);
                    ExecuteTmsl(commandTmsl);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (AnalysisDatabase != null)
                    AnalysisDatabase.Refresh(true);
            }
        }

        /// <summary>
        /// Deletes relationships whose table, or whose column for single-column relationships, is
        /// marked IsRemoved. The loop walks from the last index down, so a removal only shifts
        /// entries that have already been checked.
        /// </summary>
        protected void RemoveRemovedRelationshipsOnModel()
        {
            for (int i = AnalysisDatabase.Model.Relationships.Count - 1; i >= 0; i--)
            {
                var relationship = AnalysisDatabase.Model.Relationships.ElementAt(i);
                if (relationship.FromTable.IsRemoved || relationship.ToTable.IsRemoved)
                {
                    AnalysisDatabase.Model.Relationships.Remove(relationship);
                }
                else if (relationship is SingleColumnRelationship)
                {
                    if ((relationship as SingleColumnRelationship).FromColumn.IsRemoved || (relationship as SingleColumnRelationship).ToColumn.IsRemoved)
                        AnalysisDatabase.Model.Relationships.Remove(relationship);
                }
            }
        }

        /// <summary>
        /// Writes each role of the current model into a new timestamped archive folder under the
        /// instance path. Each role goes to its own "&lt;role name&gt;.json" file. Nothing is
        /// written when there is no model or it has no roles.
        /// </summary>
        public void SerializeRolesAndPermissions()
        {
            if (Model != null && Model.Roles.Any())
            {
                string archivePath = Path.Combine(Instance.InstancePath, "0 Setup", "Roles and Permissions", "Archive");
                // The folder name is "RoleArchive_ " followed by local time in
                // yyyy-MM-dd--HH-mm-ss form, so archives made in the same second share a folder.
                archivePath = Path.Combine(archivePath, "RoleArchive_ " + DateTime.Now.ToString("yyyy-MM-dd--HH-mm-ss"));
                if (!Directory.Exists(archivePath))
                    Directory.CreateDirectory(archivePath);

                // Timestamps and inferred properties are left out, so the file holds only the
                // role's own settings.
                var options = new SerializeOptions
                {
                    IgnoreTimestamps = true,
                    IgnoreInferredProperties = true
                };

                foreach (ModelRole role in Model.Roles)
                {
                    // JsonSerializer and SerializeOptions here are the Tabular object model's
                    // serializer, not a general JSON library.
                    string JsonSerializedRole = JsonSerializer.SerializeObject(role, options);

                    // Each file is a createOrReplace script of the archived role, whose object
                    // path names that role. The serialized role is indented to sit inside the
                    // script.
                    string tmsl = "{" +
                      Environment.NewLine + "  \"createOrReplace\": {" +
                      Environment.NewLine + "    \"object\": {" +
                      Environment.NewLine + "      \"database\": \"" + AnalysisDatabaseCore.Name + "\"," +
                      Environment.NewLine + "       \"role\": \"" + role.Name + "\"" +
                      Environment.NewLine + "    }," +
                      Environment.NewLine + "    \"role\": " +
                      Environment.NewLine + "    " + JsonSerializedRole.Replace("\r\n", "\r\n    ") +
                      Environment.NewLine + "  }" +
                      Environment.NewLine + "}";

                    string filePath = Path.Combine(archivePath, role.Name + ".json");
                    // StreamWriter overwrites an existing file of the same name, so a repeated
                    // role name in the same folder keeps only the last one written.
                    using (System.IO.StreamWriter sw = new System.IO.StreamWriter(filePath))
                    {
                        sw.Write(tmsl);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces every role whose name starts with "bi4app_" with roles generated from the given
        /// app roles, then saves the model. An app role whose full name already exists is skipped,
        /// so duplicates in the list produce one role.
        /// </summary>
        public void RebuildBI4RolesAndPermissions(List<BI4AppRoleBase> appRoles)
        {
            if (Model != null)
            {
                // The query is lazy over Model.Roles, so the loop removes from the end and
                // re-evaluates the query with ElementAt after each removal.
                var rolesToRemove = Model.Roles?.Where(x => x.Name.StartsWith("bi4app_"));

                for (int i = rolesToRemove.Count() - 1; i >= 0; i--)
                {
                    var role = rolesToRemove.ElementAt(i);
                    this.Model.Roles.Remove(role);
                }

                foreach (var appRole in appRoles)
                {
                    string fullRoleName = appRole.GenerateFullRoleName();
                    if (!this.Model.Roles.ContainsName(fullRoleName))
                    {
                        ModelRole modelRole = BI4AppRoleConverter.ToModelRole(this.Model, appRole);
                        this.Model.Roles.Add(modelRole);
                    }
                }

                this.Model.SaveChanges();
            }
        }

        /// <summary>
        /// Gathers, without duplicates, the model tables related to each dimension. The list is
        /// shared across iterations, so each ProcessTables call receives every name collected so
        /// far.
        /// </summary>
        public void ProcesDimensions(IEnumerable<TabularDimensionObject> dimensionObjects)
        {
            var tableNames = new List<string>();

            foreach (var dimensionObject in dimensionObjects)
            {
                var relatedTables = TabularUtils.GetAllRelatedModelTables(AnalysisDatabase.Model, dimensionObject);

                foreach (var relatedTable in relatedTables)
                {
                    if (!tableNames.Contains(relatedTable.Name))
                        tableNames.Add(relatedTable.Name);
                }

                ProcessTables(tableNames);
            }
        }

        /// <summary>
        /// Refreshes the existing fact table of each measure group with its own Full refresh
        /// command. Each call goes through ProcessTmsl, so each table gets its own trace and
        /// logging pass.
        /// </summary>
        public void ProcessMeasureGroups(IEnumerable<TabularMeasureGroupObject> mgObjects)
        {
            foreach (var mgObject in mgObjects)
            {
                var factTable = TabularUtils.GetExistingFactTable(AnalysisDatabase.Model, mgObject);
                if (factTable != null)
                    ProcessTable(factTable.Name);
            }
        }

        public override Boolean CanDeployOnServer()
        {
            // Deployment needs a server that is set and running in Tabular mode.
            return AnalysisServer != null && AnalysisServer.ServerMode == Microsoft.AnalysisServices.ServerMode.Tabular;
        }

        /// <summary>
        /// Sends a TMSL or XMLA command and turns a reported error into an exception. Only the
        /// first result is searched, and the exception message is the description of its first
        /// XmlaError, or null if that result holds no XmlaError. Messages that are not errors do
        /// not throw.
        /// </summary>
        protected void ExecuteTmsl(string tmslCommand)
        {
            var result = AnalysisServer.Execute(tmslCommand);

            if (result != null)
            {
                if (result.ContainsErrors)
                {
                    var firstMessage = result[0].Messages.OfType<Microsoft.AnalysisServices.XmlaError>().FirstOrDefault();
                    string error = firstMessage?.Description;
                    throw new Exception(error);
                }
            }
        }

        /// <summary>
        /// Runs a refresh command while recording trace events, then logs them to SQL. The finally
        /// block stops the trace, detaches the handler, reloads the database, writes any collected
        /// rows and the database's LastUpdate, and clears the list. Because this happens on success
        /// and failure alike, a failed refresh is still logged.
        /// </summary>
        protected void ProcessTmsl(string tmslCommand)
        {
            try
            {
                // A fresh list is created on every run, so events from an earlier run are never
                // written again.
                processedTables = new List<ProcessedTable>();

                if (!AnalysisServer.SessionTrace.IsStarted)
                    AnalysisServer.SessionTrace.Start();

                // The handler is attached for this run only and detached in finally, so repeated
                // calls do not stack up handlers.
                AnalysisServer.SessionTrace.OnEvent += SessionTrace_OnEvent;

                ExecuteTmsl(tmslCommand);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                AnalysisServer.SessionTrace.Stop();
                AnalysisServer.SessionTrace.OnEvent -= SessionTrace_OnEvent;

                // The reload comes before the logging step so LastUpdate reflects the refresh that
                // just ran.
                AnalysisDatabase.Refresh();

                if (processedTables.Count > 0)
                    InsertProcessedTablesToSQL(Instance);

                InsertLastProcessedDBToSQL(Instance, AnalysisDatabase.LastUpdate);
                processedTables.Clear();
            }
        }

        /// <summary>
        /// Records only ProgressReportEnd events, one row per finished progress report, with the
        /// object name stored as TableName. An exception while reading the event fields is
        /// swallowed, so that event is dropped and tracing goes on.
        /// </summary>
        private void SessionTrace_OnEvent(object sender, TraceEventArgs e)
        {
            if (e.EventClass == Microsoft.AnalysisServices.TraceEventClass.ProgressReportEnd)
            {
                try
                {
                    var pt = new ProcessedTable
                    {
                        ConnectionID = e.ConnectionID,
                        TypeName = e.ObjectType.Name,
                        DatabaseName = e.DatabaseName,
                        Duration = e.Duration,
                        ServerName = e.ServerName,
                        TableName = e.ObjectName,
                        TextData = e.TextData,
                        EventSubclass = e.EventSubclass.ToString(),
                        EventClass = e.EventClass.ToString(),
                        StartTime = e.StartTime,
                        EndTime = e.EndTime
                    };
                    processedTables.Add(pt);
                }
                catch
                { }
            }
        }

        /// <summary>
        /// Inserts one row into setup.ExecutionLogTabular for each collected trace event, reading
        /// the static processedTables list. Each row opens and closes its own connection. The
        /// values are sent as parameters, and any failure stops the inserts without reaching the
        /// caller.
        /// </summary>
        public static void InsertProcessedTablesToSQL(RalreTo instance)
        {
            try
            {
                string queryString =
                    @"
    insert into setup.ExecutionLogTabular (TableName, ServerName, DatabaseName, TextData, ConnectionID, Duration, TypeName, EventSubclass, EventClass, StartTime, EndTime)
    values (@TableName, @ServerName, @DatabaseName, @TextData, @ConnectionID, @Duration, @TypeName, @EventSubclass, @EventClass, @StartTime, @EndTime)";


                foreach (ProcessedTable pt in processedTables)
                {
                    using (SqlConnection connection = new SqlConnection(instance.WarehouseDataSource.GetConnectionString(true, false, 0)))
                    {
                        SqlCommand command = new SqlCommand(queryString, connection);
                        command.Parameters.AddWithValue("@TableName", pt.TableName);
                        command.Parameters.AddWithValue("@ServerName", pt.ServerName);
                        command.Parameters.AddWithValue("@DatabaseName", pt.DatabaseName);
                        command.Parameters.AddWithValue("@TextData", pt.TextData);
                        command.Parameters.AddWithValue("@ConnectionID", pt.ConnectionID);
                        command.Parameters.AddWithValue("@Duration", pt.Duration);
                        command.Parameters.AddWithValue("@TypeName", pt.TypeName);
                        command.Parameters.AddWithValue("@EventSubclass", pt.EventSubclass);
                        command.Parameters.AddWithValue("@EventClass", pt.EventClass);
                        command.Parameters.AddWithValue("@StartTime", pt.StartTime);
                        command.Parameters.AddWithValue("@EndTime", pt.EndTime);

                        connection.Open();
                        command.ExecuteNonQuery();
                    }
                }

            }
            catch (Exception)
            {
                //ignore
            }
        }

        /// <summary>
        /// Stores the database's last update time in setup.Instance. The statement has no WHERE
        /// clause, so every row of that table gets the value. Errors are swallowed like the trace
        /// inserts.
        /// </summary>
        public static void InsertLastProcessedDBToSQL(RalreTo instance, DateTime lastProcessed)
        {
            try
            {
                string queryString =
                    @"
    UPDATE setup.Instance
    SET LastDataRefreshAS=@LastDataRefreshAS";

                using (SqlConnection connection = new SqlConnection(instance.WarehouseDataSource.GetConnectionString(true, false, 0)))
                {
                    SqlCommand command = new SqlCommand(queryString, connection);
                    command.Parameters.AddWithValue("@LastDataRefreshAS", lastProcessed);
                    connection.Open();
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception)
            {
                //ignore
            }
        }

        /// <summary>
        /// Rebuilds the account schedule calculation groups and the relationships around them, then
        /// saves the model. Each record needs at least four elements: group name, item name,
        /// ordinal as text, and DAX expression. All existing "AccSch_" tables are deleted first.
        /// New ones are built only at compatibility level 1500 or above and only when records are
        /// given. Below 1500, all four account schedule relationships are removed.
        /// </summary>
        public void RebuildAccountSchedulesCalculationGroups(List<string[]> accSchRecords)
        {
            bool discourageImplicitMeasures = false;

            SingleColumnRelationship fromdate, todate;
            SingleColumnRelationship glTranFromDateAccSchedule = null;
            SingleColumnRelationship glTranToDateAccSchedule = null;

            #region Remove Old Rels

            // ToList takes a snapshot first, so tables can be removed from the collection while
            // the snapshot is walked.
            foreach (var accTable in Model.Tables.Where(x => x.Name.StartsWith(_accSchedulePrefix)).ToList())
                Model.Tables.Remove(accTable.Name);

            // At 1500 or above the two Account Schedule relationships are kept and turned into
            // many-to-many relationships with one-way filtering.
            if (AnalysisDatabase.CompatibilityLevel >= 1500)
            {
                fromdate = Model.Relationships.Where(x => x.Type == RelationshipType.SingleColumn).FirstOrDefault(x => ((x.FromTable.Name == "GL Account Schedule Transactions") && ((x as SingleColumnRelationship).FromColumn.Name == "Account Schedule") && (x.ToTable.Name == "Account Schedule") && ((x as SingleColumnRelationship).ToColumn.Name == "AccScheduleKey"))) as SingleColumnRelationship;
                todate = Model.Relationships.Where(x => x.Type == RelationshipType.SingleColumn).FirstOrDefault(x => ((x.FromTable.Name == "GL Account Schedule Transactions Budget") && ((x as SingleColumnRelationship).FromColumn.Name == "Account Schedule") && (x.ToTable.Name == "Account Schedule") && ((x as SingleColumnRelationship).ToColumn.Name == "AccScheduleKey"))) as SingleColumnRelationship;

                #region FROM DATE

                if (fromdate != null)
                {
                    fromdate.FromCardinality = RelationshipEndCardinality.Many;
                    fromdate.ToCardinality = RelationshipEndCardinality.Many;
                    fromdate.CrossFilteringBehavior = CrossFilteringBehavior.OneDirection;

                    // The GL Account link to "GL Transactions" is searched for only when the
                    // Account Schedule relationship exists. Otherwise it stays null, and the
                    // branches below treat it as missing.
                    glTranFromDateAccSchedule = Model.Relationships.Where(x => x.Type == RelationshipType.SingleColumn)
                                .FirstOrDefault(x => (x.FromTable.Name == "GL Account Schedule Transactions") &&
                                                     ((x as SingleColumnRelationship).FromColumn.Name == "GL Account") &&
                                                     (x.ToTable.Name == "GL Transactions") &&
                                                     ((x as SingleColumnRelationship).ToColumn.Name == "GL Account")) as SingleColumnRelationship;
                }

                #endregion FROM DATE

                #region TO DATE

                if (todate != null)
                {
                    todate.FromCardinality = RelationshipEndCardinality.Many;
                    todate.ToCardinality = RelationshipEndCardinality.Many;
                    todate.CrossFilteringBehavior = CrossFilteringBehavior.OneDirection;

                    glTranToDateAccSchedule = Model.Relationships.Where(x => x.Type == RelationshipType.SingleColumn)
                                .FirstOrDefault(x => (x.FromTable.Name == "GL Account Schedule Transactions Budget") &&
                                                     ((x as SingleColumnRelationship).FromColumn.Name == "GL Account") &&
                                                     (x.ToTable.Name == "GL Budget Transactions") &&
                                                     ((x as SingleColumnRelationship).ToColumn.Name == "GL Account")) as SingleColumnRelationship;
                }

                #endregion TO DATE

                if (accSchRecords != null && accSchRecords.Any())
                {
                    // A missing GL Account link is created as many-to-many with filtering in both
                    // directions, but only when both columns exist in the model.
                    if (glTranFromDateAccSchedule == null)
                    {
                        #region From date support table

                        Table ModelFromDate1 = Model.Tables.FirstOrDefault(x => x.Name == "GL Account Schedule Transactions");
                        Column FromDate1 = ModelFromDate1?.Columns.FirstOrDefault(x => x.Name == "GL Account");

                        Table FromDate2 = Model.Tables.FirstOrDefault(x => x.Name == "GL Transactions");
                        Column TransDate2 = FromDate2?.Columns.FirstOrDefault(x => x.Name == "GL Account");

                        if ((FromDate1 != null) && (TransDate2 != null))
                        {
                            AnalysisDatabase.Model.Relationships.Add(new SingleColumnRelationship
                            {
                                FromColumn = FromDate1,
                                ToColumn = TransDate2,
                                FromCardinality = RelationshipEndCardinality.Many,
                                ToCardinality = RelationshipEndCardinality.Many,
                                CrossFilteringBehavior = CrossFilteringBehavior.BothDirections
                            });
                        }

                        #endregion
                    }

                    if (glTranToDateAccSchedule == null)
                    {
                        #region To date support table

                        Table ModelToDate1 = Model.Tables.FirstOrDefault(x => x.Name == "GL Account Schedule Transactions Budget");
                        Column ToDate1 = ModelToDate1?.Columns.FirstOrDefault(x => x.Name == "GL Account");

                        Table ToDate2 = Model.Tables.FirstOrDefault(x => x.Name == "GL Budget Transactions");
                        Column TransDate2 = ToDate2?.Columns.FirstOrDefault(x => x.Name == "GL Account");

                        if ((ToDate1 != null) && (TransDate2 != null))
                        {
                            AnalysisDatabase.Model.Relationships.Add(new SingleColumnRelationship
                            {
                                FromColumn = ToDate1,
                                ToColumn = TransDate2,
                                FromCardinality = RelationshipEndCardinality.Many,
                                ToCardinality = RelationshipEndCardinality.Many,
                                CrossFilteringBehavior = CrossFilteringBehavior.BothDirections
                            });
                        }

                        #endregion
                    }

                    #region Calculation Group

                    // Calculation groups are about to be added, so the model flag set at the end
                    // becomes true on this path only.
                    discourageImplicitMeasures = true;
                    List<Table> tables = new List<Table>();
                    // Each new group table takes the next precedence step of 10 in the order its
                    // group name first appears. For example, records for groups "A", "B", "A"
                    // create AccSch_A with precedence 10 and AccSch_B with precedence 20.
                    int precedence = 1;

                    foreach (string[] row in accSchRecords)
                    {
                        string tableName = _accSchedulePrefix + row[0];

                        // Tables are looked up in the local list, not in the model, so all records
                        // of one group go into the same new table.
                        Table table = tables.FirstOrDefault(x => x.Name == tableName);

                        if (table == null)
                        {
                            // The Ordinal column is created first so the Name column can use it as
                            // its sort column, ordering calculation items by ordinal.
                            DataColumn ordinalColumn = new DataColumn
                            {
                                Name = "Ordinal",
                                DataType = DataType.Int64,
                                IsHidden = false,
                                SourceColumn = "Ordinal"
                            };

                            table = new Table
                            {
                                Name = tableName,
                                CalculationGroup = new CalculationGroup
                                {
                                    Precedence = precedence * 10
                                },
                                Partitions =
                            {
                                new Partition
                                {
                                    // The single partition is named after the group and has a
                                    // calculation-group source, which is the kind of partition a
                                    // calculation-group table uses.
                                    Name = row[0],
                                    Source = new CalculationGroupSource
                                    {
                                    },
                                }
                            },
                                Columns =
                            {
                                new DataColumn
                                {
                                    Name="Name",
                                    DataType= DataType.String,
                                    SourceColumn = "Name",
                                    SortByColumn = ordinalColumn
                                },
                                ordinalColumn
                            }
                            };

                            tables.Add(table);

                            precedence++;
                        }

                        string calcItemName = row[1];
                        string expression = row[3];

                        // A record is skipped when its expression is empty or its ordinal is not
                        // an integer. For example, "3" gives ordinal 3, while "x" drops the
                        // record.
                        if (!String.IsNullOrEmpty(expression) && Int32.TryParse(row[2], out int index))
                        {
                            // Item names must be unique within a group, so a repeated name keeps
                            // the first record's ordinal and expression.
                            if (!table.CalculationGroup.CalculationItems.Any(x => x.Name == calcItemName))
                            {
                                table.CalculationGroup.CalculationItems.Add(new CalculationItem
                                {
                                    Name = calcItemName,
                                    Ordinal = index,
                                    Expression = expression
                                });
                            }
                        }
                    }

                    // The tables join the model only after all records are read, so each table
                    // goes in once with all of its items.
                    foreach (Table table in tables)
                    {
                        Model.Tables.Add(table);
                    }

                    #endregion Calculation Group
                }
                else
                {
                    // With no records, the GL Account links that were found are removed, and no
                    // calculation groups are rebuilt.
                    if (glTranFromDateAccSchedule != null)
                        Model.Relationships.Remove(glTranFromDateAccSchedule);
                    if (glTranToDateAccSchedule != null)
                        Model.Relationships.Remove(glTranToDateAccSchedule);
                }
            }
            else
            {
                // Unlike the Budget lookup below, this match does not check the target column, so
                // any single-column relationship from the Account Schedule column to "Account
                // Schedule" qualifies.
                fromdate = Model.Relationships.Where(x => x.Type == RelationshipType.SingleColumn)
                                .FirstOrDefault(x => (x.FromTable.Name == "GL Account Schedule Transactions") &&
                                                     ((x as SingleColumnRelationship).FromColumn.Name == "Account Schedule") &&
                                                     (x.ToTable.Name == "Account Schedule")) as SingleColumnRelationship;

                if (fromdate != null)
                    Model.Relationships.Remove(fromdate);

                todate = Model.Relationships.Where(x => x.Type == RelationshipType.SingleColumn)
                                .FirstOrDefault(x => (x.FromTable.Name == "GL Account Schedule Transactions Budget") &&
                                                     ((x as SingleColumnRelationship).FromColumn.Name == "Account Schedule") &&
                                                     (x.ToTable.Name == "Account Schedule") &&
                                                     ((x as SingleColumnRelationship).ToColumn.Name == "AccScheduleKey")) as SingleColumnRelationship;

                if (todate != null)
                    Model.Relationships.Remove(todate);

                glTranFromDateAccSchedule = Model.Relationships.Where(x => x.Type == RelationshipType.SingleColumn)
                                .FirstOrDefault(x => (x.FromTable.Name == "GL Account Schedule Transactions") &&
                                                     ((x as SingleColumnRelationship).FromColumn.Name == "GL Account") &&
                                                     (x.ToTable.Name == "GL Transactions") &&
                                                     ((x as SingleColumnRelationship).ToColumn.Name == "GL Account")) as SingleColumnRelationship;

                if (glTranFromDateAccSchedule != null)
                    Model.Relationships.Remove(glTranFromDateAccSchedule);

                glTranToDateAccSchedule = Model.Relationships.Where(x => x.Type == RelationshipType.SingleColumn)
                                .FirstOrDefault(x => (x.FromTable.Name == "GL Account Schedule Transactions Budget") &&
                                                     ((x as SingleColumnRelationship).FromColumn.Name == "GL Account") &&
                                                     (x.ToTable.Name == "GL Budget Transactions") &&
                                                     ((x as SingleColumnRelationship).ToColumn.Name == "GL Account")) as SingleColumnRelationship;

                if (glTranToDateAccSchedule != null)
                    Model.Relationships.Remove(glTranToDateAccSchedule);
            }

            #endregion Remove Old Rels

            // Set on every path: true only when calculation groups were built above, and false
            // otherwise, including below level 1500.
            Model.DiscourageImplicitMeasures = discourageImplicitMeasures;
            AnalysisDatabase.Model.SaveChanges();
        }

        /// <summary>
        /// Creates the Tabular server object if none is set yet. It does not connect. A
        /// cancellation by the user becomes ERROR_162, and any other failure becomes ERROR_92.
        /// </summary>
        protected override void Init()
        {
            if (AnalysisServer == null)
            {
                try
                {
                    SetAnalysisServer(new Server());
                }
                catch (Exception e)
                {
                    if (e.AnalysisExceptionCancelByUser()) throw new AnalysisConnectorException("ERROR_162", e.Message4BI(), e, "TabularDatabaseConnector.Init");
                    throw new AnalysisConnectorException("ERROR_92", e.Message4BI(), e, "TabularDatabaseConnector.Init");
                }
            }
        }
    }
}
