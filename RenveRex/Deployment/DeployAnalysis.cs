/*
 * Deploys an analysis database for the current instance. It builds either a tabular model from a
 * .bim file or a multidimensional database from module definitions, overlaid with custom .dim,
 * .cube and .partitions files from the instance folder. Execute connects through
 * AnalysisConnector, may ask the user to confirm, serializes roles, and drops and recreates or
 * prepares the database before branching on the target mode. The multidimensional path adds
 * dimensions first, collecting global and item dimension renames into two lists that cube
 * translation later consumes, then cubes, then optional temporary linked cubes. Most failures
 * return false; exceptions are rewrapped as BI4Exception.
 */
namespace RenveRex.Deployment
{
    #region Usings
    using RenveRex.Data;
    using RenveRex.Data.Module;
    using RenveRex.Model;
    using RenveRex.Model.Enums;
    using RenveRex.Model.General.AnalysisDatabase.Partition;
    using RenveRex.Model.Interface;
    using RenveRex.Model.Interface.Services;
    using RenveRex.Service;
    using RenveRex.Service.Base;
    using RenveRex.Tasking;
    using RenveRex.Utility;
    using RenveRex.Utility.Exceptions;
    using RenveRex.Utility.LoggerService;
    using RenveRex.Utility.Resource;
    using RenveRex.Utility.Serialization;
    using RenveRex.Utility.SSIS;
    using Microsoft.AnalysisServices;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.IO;
    using System.Linq;
    using System.Xml;
    #endregion

    /// <summary>
    /// Exported through MEF under the worker interface; NonShared gives each importer its own
    /// instance, so the auto-process flag set on one instance is not seen by another.
    /// </summary>
    [Export(typeof(IDeployAnalysisWorker))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DeployAnalysis : ExecutionBase, IExecutionDeploy, IDeployAnalysisWorker
    {
        #region Private Props
        //Execution Props
        private bool _autoExecution;
        
        #endregion

        #region Constructor

        /// <summary>
        /// MEF supplies every argument; the flag comes from the export contract named
        /// "AutoProcess". When it is true, Execute skips the confirmation prompt, and
        /// SetAutoProcess can change it afterwards.
        /// </summary>
        [ImportingConstructor]
        public DeployAnalysis(IConnector Connector, IGlobal global, ILoggerService logger, Data.Module.IModuleRepository moduleRepository,
            [Import("AutoProcess")] bool autoExecution) : base(Connector, global, logger, moduleRepository)
        {
            this._autoExecution = autoExecution;
        }

        #endregion

        #region Public Methods
        
        /// <summary>
        /// Executes the current execution
        /// </summary>
        /// <returns></returns>
        public override bool Execute(BI4CancellationToken token = default)
        {
            try
            {                
                // A missing token is replaced so the ThrowIfCancellationRequestedOrPause
                // checkpoints below can be called unconditionally; each checkpoint lets a cancel
                // or pause take effect between stages rather than inside one.
                if(token == null) token = new BI4CancellationToken();

                logger.LogInfo("INFO_46", true);

                // The using block disposes AnalysisConnector on every exit, including the early
                // false returns and thrown exceptions, so each Execute call ends with the
                // connector disposed.
                using (AnalysisConnector)
                {
                    //Connect to analysis server
                    if (AnalysisConnector.ConnectToServer())
                    {
                        //Connect to Database
                        if (AnalysisConnector.ConnectToDatabase())
                        {
                            // The prompt is shown only after the database connection succeeded and
                            // only in interactive runs: not auto-processing, not installation mode
                            // and not robotic test mode. Any answer other than Yes returns false
                            // before the roles step and before anything is dropped or created.
                            if (!this._autoExecution && !Instance.IsInstallationMode && !RoboticTests.RoboticTestsHandler.IsRoboticMode
                                && WindowMessage.ShowTaskWarning(ResourceMessages.Message("WARNING_39", "WARNING"), default, "", false, System.Windows.MessageBoxButton.YesNo) != System.Windows.MessageBoxResult.Yes) return false;

                            // After this checkpoint, roles and permissions are serialized while
                            // the existing database is still connected, ahead of any drop below.
                            token.ThrowIfCancellationRequestedOrPause();

                            //Serialize Roles & permissions.
                            SerializeRolesPermissions();
                            
                            token.ThrowIfCancellationRequestedOrPause();

                            // A missing deploy configuration is treated like a drop-all request,
                            // so the database is dropped and recreated; otherwise the connected
                            // database is kept and only prepared for deployment.
                            if (Instance.DeployConfiguration == null || Instance.DeployConfiguration.Analysis.DropAll())
                            {
                                // A failed drop stops here with false, so CreateDatabase never
                                // runs against a database that could not be dropped.
                                if (!AnalysisConnector.DropDatabase()) return false;

                                token.ThrowIfCancellationRequestedOrPause();

                                if (!CreateDatabase()) return false;
                            }
                            else
                            {
                                AnalysisConnector.PrepareForDeploy();
                            }
                        }
                        else if (!AnalysisConnector.DatabaseExists())
                        {
                            // Reached when connecting to the database failed. A database is
                            // created only if none exists; if one exists but could not be
                            // connected, nothing is created and the deployment below still runs.
                            token.ThrowIfCancellationRequestedOrPause();
                            if (!CreateDatabase()) return false;
                        }

                        token.ThrowIfCancellationRequestedOrPause();

                        // Tabular and Hybrid both take the tabular path, whose method returns
                        // nothing, so they finish with true after the block; every other mode
                        // returns the multidimensional result directly.
                        if (Instance.InstanceTargetMode == InstanceTargetMode.Tabular || Instance.InstanceTargetMode == InstanceTargetMode.Hybrid)
                        {
                            logger.LogInfo("INFO_2000", true);
                            DeployTabular();
                        }
                        else return DeployMultidimensional(token);
                    }
                    else return false;
                }
                return true;
            }
            catch (OperationCanceledException canceledException)
            {
                // Cancellation passes through unwrapped, so callers can tell a cancel apart from a
                // failure.
                canceledException.PreserveStackTrace();
                throw;
            }
            catch (BI4Exception be)
            {
                // A BI4Exception keeps its code, inner exception and method name and only has its
                // message rebuilt with Message4BI; this catch must stay before the general one, or
                // it would be rewrapped as ERROR_75.
                throw new BI4Exception(be.Code, be.Message4BI(), be.InnerException, be.MethodName);
            }
            catch (Exception e)
            {
                // Any other exception is wrapped under ERROR_75 with the original kept as the
                // inner exception.
                throw new BI4Exception("ERROR_75", e.Message4BI(), e, "DeployAnalysis.Execute");
            }
        }

        /// <summary>
        /// Multidimensional instances write roles and permissions through
        /// IAnalysisDatabaseConnector using the instance path and the analysis data source's
        /// database name; a false result is only logged, so deployment continues. Tabular and
        /// Hybrid go through ITabularDatabaseConnector instead, and any other mode does nothing.
        /// The as-casts rely on the connector implementing the interface that matches the mode.
        /// </summary>
        private void SerializeRolesPermissions()
        {
            if (Instance.InstanceTargetMode == InstanceTargetMode.Multidimensional)
            {
                if (!(AnalysisConnector as IAnalysisDatabaseConnector).WriteRolesAndPermissions(Instance.InstancePath, (Instance.AnalysisDataSource as DatabaseDataSource).DatabaseName))
                    logger.LogError("ERROR_283");
            }
            else if (Instance.InstanceTargetMode == InstanceTargetMode.Tabular || Instance.InstanceTargetMode == InstanceTargetMode.Hybrid)
                (AnalysisConnector as ITabularDatabaseConnector).SerializeRolesAndPermissions();
        }

        /// <summary>
        /// Cancel the AnalysisConnector
        /// </summary>
        public void CancelDatabaseExecution()
        {
            //Cancel if is busy
            AnalysisConnector.CancelCurrentExecution();
        }

        /// <summary>
        /// Set the execution as auto process
        /// </summary>
        public void SetAutoProcess(bool isAutoProcess)
        {
            // The flag is read only at the confirmation check in Execute, so a change takes effect
            // on the next run.
            this._autoExecution = isAutoProcess;
        }
        #endregion        

        /// <summary>
        /// Steps for creating a database: create database, create datasource
        /// </summary>
        /// <returns></returns>
        private bool CreateDatabase()
        {
            // The database is created before its data source, which comes from the instance's
            // analysis data source. Either failure returns false; a failure in the second step
            // leaves the new database in place without a data source.
            logger.LogInfo("INFO_61", true);

            if (!AnalysisConnector.CreateDatabase()) return false;
            if (!AnalysisConnector.CreateDataSource(Instance.AnalysisDataSource as DatabaseDataSource)) return false;

            return true;
        }   

        /// <summary>
        /// Deploy Analysis Services
        /// </summary>
        /// <returns></returns>
        private bool DeployMultidimensional(BI4CancellationToken token = default)
        {
            // Both lists are filled by the dimension step and then passed to every cube step,
            // which uses them to translate renamed dimensions inside cubes.
            List<CompanyObject> glDimensionName = null;
            List<CompanyObject> itemDimensionName = null;
            //Cube Linking TAILOR_MADE
            Common.ViewModel.ManageCubeLinkedObject manageCubeLinkedObject = new Common.ViewModel.ManageCubeLinkedObject(Instance.InstancePath);
            // Existing link definitions trigger a cleanup of wizard files before anything is
            // deployed; the same collection later decides whether link cube files are generated.
            if (manageCubeLinkedObject.CubeLinkObject.Count > 0)
            {
                //delete the previous file cube neede on tailor made cube linking
                manageCubeLinkedObject.DeleteCubeWizardsFiles(Instance.InstancePath);
            }
            token.ThrowIfCancellationRequestedOrPause();

            // Dimensions go first because the cube steps need both rename lists that this call
            // fills; a false result stops before any cube is touched.
            if (!DeployAnalysisDimensions(out glDimensionName, out itemDimensionName)) return false;
            token.ThrowIfCancellationRequestedOrPause();

            logger.LogInfo("INFO_62", true);

            // The link check is taken once here and reused below. Regular cubes are deployed with
            // partition management enabled by passing true.
            bool flagLinkedCube = manageCubeLinkedObject.CubeLinkObject.Count > 0;
            if (!DeployAnalysisCubes(glDimensionName, itemDimensionName, true)) return false;

            token.ThrowIfCancellationRequestedOrPause();

            logger.LogInfo("INFO_63", true);

            //Cube Linking TAILOR_MADE
            if (flagLinkedCube)
            {                
                // Each link definition becomes a .cube file. This runs after the regular cubes
                // were added, because the link file is assembled from cubes fetched through the
                // connector by ID. The first failure removes the wizard files and stops.
                foreach (Common.ViewModel.CubeLinkObject _linkedCube in manageCubeLinkedObject.CubeLinkObject)
                {
                    if (!CreateAnalysisLinkCubeFile(Instance.InstancePath, _linkedCube))
                    {
                        manageCubeLinkedObject.DeleteCubeWizardsFiles(Instance.InstancePath);
                        return false;
                    }
                }
                // Virtual cubes are deployed from the generated files; the wizard files are
                // deleted on failure and again after success, so this branch ends with the cleanup
                // either way.
                if (!DeployAnalysisVirtualCubes(glDimensionName, itemDimensionName, manageCubeLinkedObject.CubeLinkObject))
                {
                    manageCubeLinkedObject.DeleteCubeWizardsFiles(Instance.InstancePath);
                    return false;
                }
                logger.LogInfo("INFO_63", true);
                manageCubeLinkedObject.DeleteCubeWizardsFiles(Instance.InstancePath);
            }

            return true;
        }

        /// <summary>
        /// Deploy Analysis Services Dimensions
        /// </summary>
        /// <returns></returns>
        private bool DeployAnalysisDimensions(out List<CompanyObject> glDimensionName, out List<CompanyObject> itemDimensionName)
        {
            logger.LogInfo("INFO_78", true);

            // The out lists are created before anything else so they are assigned on every return
            // path; the rename steps below append to them.
            glDimensionName = new List<CompanyObject>();
            itemDimensionName = new List<CompanyObject>();

            // Starts from the module-defined dimensions, where priority 0 entries may already have
            // been replaced by per-dimension custom files.
            List<AnalyticalModule> analyticalModules = GetDimensionAnalyticalObjects();

            // The cubes folder is searched recursively for .dim files. With
            // DeployOnlyManualScripts only its "#Manual Scripts" subfolder is searched; without
            // it, that subfolder is still included because of the recursion. EnumerateFiles throws
            // if the folder is missing, which Execute wraps as ERROR_75.
            string folder = Path.Combine(Instance.InstancePath, "5 Cubes (SSAS)");
            if (Instance.DeployOnlyManualScripts)
            {
                folder = Path.Combine(folder, "#Manual Scripts");
            }
            List<string> cDimFiles = Directory.EnumerateFiles(folder, "*.dim", SearchOption.AllDirectories)
                .ToList();
            

            foreach (var dimFile in cDimFiles)
            {
                // Each file yields a new module whose table list is built from the dimension's own
                // key-column bindings rather than taken from a module.
                Dimension loadedDimension = LoadCustomDimension(dimFile) as Dimension;
                AnalyticalModule adim = new AnalyticalModule
                {
                    AnalyticalObject = loadedDimension,
                    AnalyticalDsvTableName = new List<string>()
                };

                foreach (DimensionAttribute dimInfo in loadedDimension.Attributes)
                {
                    foreach (DataItem dim in dimInfo.KeyColumns)
                    {
                        if (dim.Source is ColumnBinding columnBinding)
                        {
                            // TableID is split at the first underscore only, so
                            // "dim_Customer_Extra" gives "dim.Customer_Extra" and "help_Calendar"
                            // gives "help.Calendar". The prefix test uses Contains on upper case
                            // and checks HELP before DIM. IDs without an underscore, or with any
                            // other prefix, add nothing.
                            string[] tableSplit = (columnBinding.TableID).Split(new char[] { '_' }, 2);
                            if (tableSplit.Length == 2)
                            {
                                string tableName = String.Empty;
                                if (tableSplit[0].ToUpper().Contains("HELP"))
                                {
                                    tableName = "help." + tableSplit[1];
                                    if (!adim.AnalyticalDsvTableName.Contains(tableName))
                                        adim.AnalyticalDsvTableName.Add(tableName);
                                }
                                else if (tableSplit[0].ToUpper().Contains("DIM"))
                                {
                                    tableName = "dim." + tableSplit[1];
                                    if (!adim.AnalyticalDsvTableName.Contains(tableName))
                                        adim.AnalyticalDsvTableName.Add(tableName);
                                }
                            }
                        }
                    }
                }
                // A file whose dimension ID matches an existing module replaces the last such
                // module at the same index, keeping list order and discarding that module's table
                // list; a new ID is appended instead.
                AnalyticalModule adimDuplicate = analyticalModules.LastOrDefault(x => x.AnalyticalObject.ID == adim.AnalyticalObject.ID);
                if (adimDuplicate != null)
                {
                    int index = analyticalModules.IndexOf(adimDuplicate);
                    analyticalModules.RemoveAt(index);
                    analyticalModules.Insert(index, adim);
                    continue;
                }

                analyticalModules.Add(adim);                
            }
            //For each in analytics models and calculate based on warehouse dsv
            if (!FillDataSourceView(analyticalModules)) return false;

            // The rename steps change dimension names in place and fill the two out lists, so they
            // must run before AddDimensions deploys those names.
            if (!ChangeGlobalDimensionsName(analyticalModules, glDimensionName)) return false; //Add global dimensions between default dimension
            if (!ChangeItemDimensionsName(analyticalModules, itemDimensionName)) return false; //Add item dimensions between default dimension

            // Dimensions are added one at a time in list order; the first failure shows ERROR_170
            // with its name and returns false, leaving the earlier ones added.
            var itemsDim = analyticalModules.Select(am => am.AnalyticalObject as Dimension).ToList();
            foreach (var dim in itemsDim)
            {
                logger.LogInfo("INFO_59", true, dim.Name);

                if (!(AnalysisConnector as IAnalysisDatabaseConnector).AddDimensions(dim))
                {
                    logger.ShowError("ERROR_170", dim.Name);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Loads cubes and MG
        /// </summary>
        /// <param name="glDimensionName"></param>
        /// <param name="itemDimensionName"></param>
        /// <returns></returns>
        private bool DeployAnalysisCubes(List<CompanyObject> glDimensionName, List<CompanyObject> itemDimensionName, bool NeedsToAddAnalysisPart)
        {
            // Builds the cube list from selected modules, merges linked-cube modules into it,
            // overlays custom .cube and .partitions files, adds every cube and finally every
            // deferred measure group. NeedsToAddAnalysisPart gates partition management.
            IAnalysisDatabaseConnector cubeOperations = AnalysisConnector as IAnalysisDatabaseConnector;
            //load cube start
            try
            {
                logger.LogInfo("INFO_79", true);

                List<string> ltablename = new List<string>();
                List<AnalyticalModule> analyticalModules = new List<AnalyticalModule>();

                // Standalone cubes are selected CubeModules with no MergeWith; the next query
                // takes every CubeModule that has a MergeWith, whether selected or not.
                IEnumerable<ModuleCore> mappingCubes = CubesDimensions.Where(cd => cd is CubeModule && ((CubeModule)cd).MergeWith == null && cd.IsSelected);
                analyticalModules = GetAnalysisCubeTransformation(mappingCubes);

                //Linked Cube Merge Section V2
                List<AnalyticalModule> analyticalMultiModules = new List<AnalyticalModule>();
                IEnumerable<ModuleCore> mappingMultiCubes = CubesDimensions.Where(cd => cd is CubeModule && ((CubeModule)cd).MergeWith != null);
                analyticalMultiModules = GetAnalysisCubeTransformation(mappingMultiCubes);

                // Each merge module is folded into the standalone cube with the same ID; one
                // without a match is dropped.
                analyticalModules = MergeCubeModules(analyticalModules, analyticalMultiModules);

                // Holds measure groups that carry their own Source, paired with their cube ID;
                // they are removed from their cube now and added only after all cubes exist.
                List<Tuple<string, MeasureGroup>> mgListTemp = new List<Tuple<string, MeasureGroup>>();

                // Same folder rule as for dimensions: a recursive search, narrowed to "#Manual
                // Scripts" in manual-only mode.
                string folder = FileHelper.GetFolderByModuleType(InstanceFolderType.SSAS_Cubes, Instance.InstancePath);
                if (Instance.DeployOnlyManualScripts)
                {
                    folder = Path.Combine(folder, "#Manual Scripts");
                }
                List<string> cubeFiles = Directory.EnumerateFiles(folder, "*.cube", SearchOption.AllDirectories)
                    .ToList();

                foreach (var cubeFile in cubeFiles)
                {
                    Cube loadedCube = LoadCustomCube(cubeFile);

                    List<string> ltableNameCustom = new List<string>();

                    //clear custom cube permissions (do not allow save someone started roles without preparing at least a standard one again).

                    if(loadedCube.CubePermissions != null)
                    {
                        loadedCube.CubePermissions.Clear();
                    }

                    AnalyticalModule analyticalModuleCustom;

                    Cube partitionsCubesXML = null;
                    // The partitions file sits beside the cube file, so "Sales.cube" pairs with
                    // "Sales.partitions".
                    string fullPathOfPartitionForTheCube = cubeFile.Replace(".cube", ".partitions");

                    if (File.Exists(fullPathOfPartitionForTheCube))
                    {
                        // Maps each measure group ID to its name so the partitions loader can
                        // restore missing Name nodes; Dictionary.Add throws if two groups share an
                        // ID.
                        Dictionary<string, string> mesgGroupData = new Dictionary<string, string>();
                        foreach (var tempMG in loadedCube.MeasureGroups)
                        {
                            mesgGroupData.Add(tempMG.ID, tempMG.Name);
                        }
                        // Loading also rewrites the partitions file on disk. The ID check ignores
                        // spaces, so "Sales Cube" matches "SalesCube"; a mismatch discards the
                        // partition data for this cube.
                        partitionsCubesXML = LoadCustomCubePartition(fullPathOfPartitionForTheCube, mesgGroupData);
                        //sanity check for Partition Id that default and custom points to the same cube
                        if (loadedCube.ID.Replace(" ", "") != partitionsCubesXML.ID.Replace(" ", ""))
                            partitionsCubesXML = null;
                    }


                    //sanity check measure groups

                    for (int i = loadedCube.MeasureGroups.Count - 1; i >= 0; i--)
                    {
                        // Walking backwards keeps RemoveAt from shifting groups not yet visited.
                        MeasureGroup mg = loadedCube.MeasureGroups[i];

                        // A group with a Source set is detached and deferred; only groups without
                        // one receive partition data and contribute table names.
                        if (mg.Source != null)
                        {
                            mgListTemp.Add(Tuple.Create(loadedCube.ID, mg));
                            loadedCube.MeasureGroups.RemoveAt(i);
                        }
                        else
                        {
                            //sanity check
                            if (partitionsCubesXML != null && mg.Source == null)
                            {
                                string tempstr5 = string.Empty;
                                // Partitions and aggregation designs from the group with the same
                                // ID in the partitions file are copied in when not already present
                                // and CanAdd accepts them; the CanAdd message is discarded.
                                MeasureGroup partitionMG = partitionsCubesXML.MeasureGroups.Find(mg.ID);
                                if ((partitionMG != null && partitionMG.Partitions != null))
                                {
                                    for (int partitionCount = 0; partitionCount < partitionMG.Partitions.Count; partitionCount++)
                                    {
                                        Partition as1Partition = partitionMG.Partitions[partitionCount];
                                        if (!mg.Partitions.Contains(as1Partition) && mg.Partitions.CanAdd(as1Partition, out tempstr5))
                                            mg.Partitions.Add(as1Partition);
                                    }
                                }
                                if ((partitionMG != null && partitionMG.AggregationDesigns != null))
                                {
                                    for (int designCount = 0; designCount < partitionMG.AggregationDesigns.Count; designCount++)
                                    {
                                        AggregationDesign as1AggregationDesign = partitionMG.AggregationDesigns[designCount];
                                        if (!mg.AggregationDesigns.Contains(as1AggregationDesign) && mg.AggregationDesigns.CanAdd(as1AggregationDesign, out tempstr5))
                                            mg.AggregationDesigns.Add(as1AggregationDesign);
                                    }
                                }
                            }

                            // Table names come from measure column or row bindings, split at the
                            // first underscore with any prefix kept, so "fact_Sales" becomes
                            // "fact.Sales"; duplicates are skipped.
                            foreach (Measure mInfo in mg.Measures)
                            {
                                if (mInfo.Source.Source is ColumnBinding)
                                {
                                    ColumnBinding columnBinding = mInfo.Source.Source as ColumnBinding;
                                    string[] tableSplit = (columnBinding.TableID).Split(new char[] { '_' }, 2);
                                    if (tableSplit.Length == 2)
                                    {
                                        string tableName = tableSplit[0] + "." + tableSplit[1];
                                        if (!ltableNameCustom.Contains(tableName)) ltableNameCustom.Add(tableName);
                                    }
                                }
                                else if (mInfo.Source.Source is RowBinding)
                                {
                                    RowBinding rowBinding = mInfo.Source.Source as RowBinding;
                                    string[] tableSplit = (rowBinding.TableID).Split(new char[] { '_' }, 2);
                                    if (tableSplit.Length == 2)
                                    {
                                        string tableName = tableSplit[0] + "." + tableSplit[1];
                                        if (!ltableNameCustom.Contains(tableName)) ltableNameCustom.Add(tableName);
                                    }
                                }
                            }

                        }
                    }
                    analyticalModuleCustom = new AnalyticalModule
                    {
                        AnalyticalObject = loadedCube,
                        AnalyticalDsvTableName = ltableNameCustom
                    };

                    //Since we have support for users to replace the cube file let us replace the analytical module of the
                    //cube if we already have it since the replace itself should have it already since the cube files are coming from
                    //our very same DS.

                    if (analyticalModules.Select(am => am.AnalyticalObject.ID).Contains(analyticalModuleCustom.AnalyticalObject.ID))
                    {
                        // A custom file with a known ID replaces the first module with that ID in
                        // place and takes over its Module, so the translation step below still
                        // applies to it; a file with a new ID is appended as built.
                        int index = analyticalModules.Select(am => am.AnalyticalObject.ID).ToList().IndexOf(analyticalModuleCustom.AnalyticalObject.ID);
                        analyticalModuleCustom.Module = analyticalModules[index].Module;
                        analyticalModules.RemoveAt(index);
                        analyticalModules.Insert(index, analyticalModuleCustom);
                    }
                    else
                        analyticalModules.Add(analyticalModuleCustom);


                }
                //load cube end

                foreach (AnalyticalModule analyticalModule in analyticalModules)
                {

                    #region Logging                                           

                    logger.LogInfo("INFO_81", analyticalModule.AnalyticalObject.Name.ToString());

                    #endregion

                    //If user has modified the XML, we need to translate it with new values that Cube Module has
                    if (Instance.IsTranslateNeeded() && analyticalModule.Module is CubeModule)
                    {
                        // Dimension translations are applied before cube-module translations;
                        // either returning false aborts the whole cube step.
                        if (!cubeOperations.TranslateCubeCommands(analyticalModule.AnalyticalObject as Cube, (analyticalModule.Module as CubeModule).GetDimensionTranslations()))
                            return false;
                        if (!cubeOperations.TranslateCubeCommands(analyticalModule.AnalyticalObject as Cube, (analyticalModule.Module as CubeModule).GetCubeModuleTranslations()))
                            return false;

                    }

                    // For each cube, its tables are filled and its global and item dimension
                    // renames translated; partitions are managed when allowed, and only then is
                    // the cube added.
                    if (!cubeOperations.FillDatasourceViews(analyticalModule.AnalyticalDsvTableName, Instance.WarehouseDataSource)) return false;
                    //method to translate custom dimension name in cube
                    if (!cubeOperations.TranslateGlobalDimInCubes(analyticalModule.AnalyticalObject as Cube, glDimensionName)) return false;
                    //method to translate custom Item dimension name in cube
                    if (!TranslateItemDimensioninCube(analyticalModule.AnalyticalObject as Cube, itemDimensionName)) return false;
                    //Check for Cube Partition
                    if (NeedsToAddAnalysisPart && Helper.CanUseAnalysisPartition(Instance.IsSSISEditPFEnabled,
                       Instance.ProcessType,
                       (Instance.AnalysisDataSource as DatabaseDataSource).ServerEdition,
                       (Instance.AnalysisDataSource as DatabaseDataSource).ServerVersion))
                    {
                        // Runs only when the caller asked for it and
                        // Helper.CanUseAnalysisPartition accepts the instance's SSIS edit setting,
                        // process type, server edition and server version.
                        if (!ManagePartitions(analyticalModule.AnalyticalObject as Cube)) return false;
                    }

                    // The cube is added without its deferred measure groups.
                    if (!cubeOperations.AddCube(analyticalModule.AnalyticalObject as Cube)) return false;
                }

                // Deferred groups are added only after the loop, so every cube has already been
                // added when a group is attached by its cube ID.
                foreach (Tuple<string, MeasureGroup> mgInfo in mgListTemp)
                {
                    logger.LogInfo("INFO_81_1", mgInfo.Item2.Name, mgInfo.Item1);
                    try
                    {
                        if (!cubeOperations.AddMeasureGroupToCube(mgInfo.Item1, mgInfo.Item2)) return false;
                    }
                    catch (AnalysisConnectorException mge)
                    {
                        // Connector errors are converted to BI4Exception with the same code,
                        // message and method name.
                        throw new BI4Exception(mge.Code, mge.Message, mge.InnerException, mge.MethodName);
                    }
                }
            }
            catch (BI4Exception be)
            {
                // The outer rewrap keeps BI4Exception codes, and any other exception becomes
                // ERROR_108_2; early false returns inside the try pass through neither catch.
                throw new BI4Exception(be.Code, be.Message, be.InnerException, be.MethodName);
            }
            catch (Exception e)
            {
                throw new BI4Exception("ERROR_108_2", e.Message, e.InnerException, "DeployAnalysis.DeployAnalysisCubes");
            }
            return true;
        }
        /// <summary>
        /// Manages adding/removing partitions to mg
        /// </summary>
        /// <param name="_cube"></param>
        /// <returns></returns>
        private bool ManagePartitions(Cube _cube)
        {
            // Looks up the instance partition configuration for this cube ID; without one the cube
            // is left as it is and true is returned. A BI4Exception is rethrown, while any other
            // exception is logged as ERROR_1036 with the cube ID and turned into false, which
            // stops the caller.
            try
            {
                //Fill Existing partition
                CustomAnalysisCubePartition BI4Partitions = Instance.BI4CubePartitions.Where(l => l.CubeId == _cube.ID).FirstOrDefault();

                //Check add partitions
                if (BI4Partitions != null)
                {
                    AddRemovePartitions(BI4Partitions.MeasureGroups, _cube, true);
                }

            }
            catch (BI4Exception be)
            {
                throw new BI4Exception(be.Code, be.Message4BI(), be.InnerException, be.MethodName);
            }
            catch (Exception e)
            {
                logger.LogFullError("ERROR_1036", e.Message, e.StackTrace, _cube.ID);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds the remove partitions.
        /// </summary>
        /// <param name="BI4MeasureGroups">The b i4 measure groups.</param>
        /// <param name="_cube">The _cube.</param>
        /// <param name="isSubfolder">if set to <c>true</c> [is subfolder].</param>
        private void AddRemovePartitions(List<CustomAnalysisMeasureGroup> BI4MeasureGroups, Cube _cube, bool isSubfolder)
        {
            // Two passes in a fixed order. First, configured partitions are added to each measure
            // group matched by MGId; then every group drops the partition whose ID equals its own
            // when it has more than one. For example, group "Sales" holding only partition "Sales"
            // gets three configured ones, reaches four, then loses "Sales" and keeps three. A
            // group with no configuration and a single partition keeps it.
            try
            {
                //Start adding partitions
                foreach (MeasureGroup _itemMG in _cube.MeasureGroups)
                {
                    CustomAnalysisMeasureGroup MeasureGroup = BI4MeasureGroups.Where(l => l.MGId == _itemMG.ID).FirstOrDefault();

                    if (MeasureGroup != null)
                    {
                        MeasureGroupAddPartitions(_itemMG, MeasureGroup);
                    }
                }

                //Remove added record
                foreach (MeasureGroup _itemMG in _cube.MeasureGroups)
                {
                    MeasureGroupRemovePartitions(_itemMG);
                }

            }
            catch (BI4Exception ex)
            {
                // Only BI4Exception is caught here; other exceptions reach ManagePartitions, which
                // logs them and returns false.
                throw ex;
            }
        }

        /// <summary>
        /// Delete one partition when the measure group has more than one.
        /// </summary>
        /// <param name="_itemMG">The _item mg.</param>
        /// <exception cref="BI4Exception"></exception>
        private void MeasureGroupRemovePartitions(MeasureGroup _itemMG)
        {
            // Nothing is removed unless the group has at least two partitions, so a group never
            // loses its last one here; the loop stops at the first match because the collection
            // has just changed.
            try
            {
                //If has the added record delete it
                if (_itemMG.Partitions.Count > 1)
                {
                    foreach (Partition par in _itemMG.Partitions)
                    {
                        if (par.ID == _itemMG.ID)
                        {
                            _itemMG.Partitions.Remove(par);
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Failures are wrapped as ERROR_1039.
                throw new BI4Exception("ERROR_1039", e.Message, e.InnerException, "DeployAnalysisWorker.MeasureGroupRemovePartitions");
            }
        }

        /// <summary>
        /// Adds the new partitions to measure group
        /// </summary>
        /// <param name="_itemMG"></param>
        /// <param name="MeasureGroup">Measure group with its list of partitions</param>
        private void MeasureGroupAddPartitions(MeasureGroup _itemMG, CustomAnalysisMeasureGroup MeasureGroup)
        {
            // Pname is declared outside the try so the catch can report the partition that was
            // being built; pCount numbers the partitions from 1.
            int today = 0;
            string Pname = string.Empty;
            List<int> years = new List<int>();
            int pCount = 1;

            try
            {
                today = Convert.ToInt32(MeasureGroup.PartitionDate.Date.ToString("yyyyMMdd"));

                foreach (CustomAnalysisPartition _partition in MeasureGroup.Partitions)
                {
                    string partitiontype = string.Empty;
                    string partitionValue = string.Empty;
                    int value = 0;

                    // Only date-based groups get partitions; for any other group the configuration
                    // is ignored.
                    if (MeasureGroup.IsDate)
                    {
                        // The "Archive" partition skips type and value parsing, so its value stays
                        // 0 and its name gets neither value nor type.
                        if (_partition.PartitionID != "Archive")
                        {
                            partitiontype = StringHelper.GetpartitionType(_partition.PartitionValue);
                            partitionValue = StringHelper.GetpartitionValue(_partition.PartitionValue);
                            value = Convert.ToInt32(partitionValue);
                        }

                        // The name is a two-digit counter, the partition ID, then "_" with the
                        // value and type unless it is Archive. For example, counter 1 with
                        // "Archive" gives "01_Archive", and counter 2 with ID "P", value 12 and
                        // type text "M" gives "02_P_12M". From 100 on, the counter shows three
                        // digits.
                        Pname = string.Format("{0}_{1}{2}{3}", pCount.ToString("00")
                            , _partition.PartitionID
                            , _partition.PartitionID == "Archive" ? "" : "_" + value.ToString()
                            , partitiontype);

                        logger.LogInfo("INFO_1005", _itemMG.Parent.ID, _itemMG.ID, Pname);
                        // The new partition reuses the data source view of the group's first
                        // partition, which must therefore be a table binding; any other binding
                        // fails the cast and is reported as ERROR_1031. Each partition is bound to
                        // its configured query.
                        DsvTableBinding dtBinding = (DsvTableBinding)_itemMG.Partitions[0].Source;
                        //Fill remove partition
                        years.Add(value);
                        QueryBinding queryBinding = new QueryBinding(dtBinding.DataSourceViewID, _partition.PartitionQuery);

                        Partition newPartition = new Partition(Pname);
                        newPartition.Source = queryBinding;
                        _itemMG.Partitions.Add(newPartition);

                        logger.LogInfo("INFO_1006", _itemMG.Parent.ID, _itemMG.ID, Pname);
                        //Increment Partition Count
                        pCount++;
                    }
                }
            }
            catch (Exception ex)
            {
                // The message lists the error text, then the cube ID, the measure group ID and the
                // partition name, each on its own line.
                string error = string.Format("{1}{0}Cube Id {2}{0}Measure group Id '{3}'{0} Partition Id '{4}'", Environment.NewLine, ex.Message, _itemMG.Parent.ID, _itemMG.ID, Pname);
                throw new BI4Exception("ERROR_1031", error, ex.InnerException, "DeployAnalysisWorker.MeasureGroupAddPartitions");
            }
        }


        #region Custom Object Methods
        /// <summary>
        /// Builds &lt;dimensions folder&gt;\&lt;name&gt;\&lt;name&gt;.dim, so "Dim Customer" gives
        /// "...\Dim Customer\Dim Customer.dim", and returns an empty string when the file is
        /// absent, which GetDimensionAnalyticalObjects tests for.
        /// </summary>
        private string GetCustomDimPath(string dimName)
        {
            string dimFolder = FileHelper.GetFolderByModuleType(InstanceFolderType.SSAS_Dimensions, Instance.InstancePath) + "\\" + dimName;
            string dimPath = dimFolder + "\\" + dimName + ".dim";
            if (Directory.Exists(dimFolder) && File.Exists(dimPath)) return dimPath;
            return "";
        }

        /// <summary>
        /// Deserializes a dimension file into a new Dimension through Utils.Deserialize; the
        /// as-cast yields null if another type comes back, and read errors are not caught here.
        /// </summary>
        private object LoadCustomDimension(string path)
        {
            Dimension customdimension = new Dimension();

            using (TextReader textReader = new StreamReader(path))
            {
                using (XmlReader xmlReader = XmlReader.Create(textReader))
                {
                    customdimension = Utils.Deserialize(xmlReader, customdimension) as Dimension;
                }
            }
            return customdimension;
        }
        /// <summary>
        /// Loads cube partition xml files into MG partitions
        /// </summary>
        /// <param name="path"></param>
        /// <param name="mesgGroupData">Dictionary with measure group data (id, name)</param>
        /// <returns></returns>
        private Cube LoadCustomCubePartition(string path, Dictionary<string, string> mesgGroupData)
        {
            // Repairs a partitions file and then loads it as a Cube. It walks three levels of
            // nodes. A MeasureGroup node with fewer than two children is removed. One whose second
            // child is not Name gets a Name element after its first child, taken from the measure
            // group whose ID equals that child's text. The document is saved over the file before
            // it is deserialized, so the repair persists on disk.
            Cube customCube = new Cube();//Partition Cube
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(path);

                XmlNodeList rootcollection = doc.ChildNodes;

                foreach (XmlNode rootnode in rootcollection)
                {
                    XmlNodeList rootChildCollection = rootnode.ChildNodes;
                    foreach (XmlNode rootChildnode in rootChildCollection)
                    {
                        XmlNodeList partitionCollection = rootChildnode.ChildNodes;

                        //Operations on the xml need to be in reverse since we are removing elements on the fly and otherwise we'd fail with index being out of bounds.
                        for (int i = partitionCollection.Count - 1; i >= 0; i--)//Partition node
                        {
                            XmlNode partitionNode = partitionCollection[i] as XmlNode;

                            if (partitionNode.Name == "MeasureGroup")
                            {
                                XmlNodeList mgPartitionCollection = partitionNode.ChildNodes;

                                if (mgPartitionCollection.Count >= 2)
                                {
                                    if (mgPartitionCollection[1].Name != "Name")
                                    {
                                        //we didn't find the name node that should mandatory exist as second node, so 
                                        //revert to the name that we possess parsing the calcneutral assembly.
                                        foreach (var d in mesgGroupData)
                                        {
                                            // No matching ID leaves the node unchanged, and since
                                            // dictionary keys are unique, at most one Name is
                                            // inserted per node.
                                            if (d.Key == mgPartitionCollection[0].InnerText)
                                            {
                                                XmlElement aNewTag = doc.CreateElement("Name");
                                                aNewTag.InnerXml = d.Value;
                                                XmlNode secondNode = partitionNode;
                                                partitionNode.InsertAfter(aNewTag, secondNode.FirstChild);
                                            }

                                        }
                                    }
                                }
                                else
                                {
                                    rootChildnode.RemoveChild(partitionNode);
                                }
                            }
                        }
                    }
                }
                doc.Save(path);
                using (TextReader textReader = new StreamReader(path))
                {
                    using (XmlReader xmlReader = XmlReader.Create(textReader))
                    {
                        customCube = Utils.Deserialize(xmlReader, customCube) as Cube;
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, including XML parse errors, becomes ERROR_572.
                throw new BI4Exception("ERROR_572", e.Message4BI(), e.InnerException, "DeployAnalysis.LoadCustomCubePartition");
            }

            return customCube;
        }

        /// <summary>
        /// Deploys the generated link cube files. It mirrors the regular cube step but reads only
        /// the files named by the link definitions, with no manual-scripts switch, no module merge
        /// and no replacement of existing modules. Deferred measure groups go back into their own
        /// in-memory cube before it is added instead of being added separately. Partition
        /// management is not gated by a flag here, and a BI4Exception is logged and turned into
        /// false.
        /// </summary>
        private bool DeployAnalysisVirtualCubes(List<CompanyObject> glDimensionName, List<CompanyObject> itemDimensionName, List<Common.ViewModel.CubeLinkObject> CubesLinkDet)
        {
            IAnalysisDatabaseConnector cubeOperations = AnalysisConnector as IAnalysisDatabaseConnector;
            //load cube start
            try
            {
                logger.LogInfo("INFO_79", true);

                List<string> ltablename = new List<string>();
                List<AnalyticalModule> analyticalModules = new List<AnalyticalModule>();
                List<Tuple<string, MeasureGroup>> mgListTemp = new List<Tuple<string, MeasureGroup>>();

                string folder = FileHelper.GetFolderByModuleType(InstanceFolderType.SSAS_Cubes, Instance.InstancePath);
                List<string> cubeFiles = new List<string>();
                foreach (var CubeLinkObject in CubesLinkDet)
                {
                    // Each link name maps to one file, so "Combined" gives "<cubes
                    // folder>\Combined.cube".
                    cubeFiles.Add(Path.Combine(folder, CubeLinkObject.CubeLinkObjectfileName + ".cube"));
                }
                foreach (var cubeFile in cubeFiles)
                {
                    Cube loadedCube = LoadCustomCube(cubeFile);
                    List<string> ltableNameCustom = new List<string>();

                    //clear custom cube permissions (do not allow save someone started roles without preparing at least a standard one again).
                    if (loadedCube.CubePermissions != null)
                    {
                        loadedCube.CubePermissions.Clear();
                    }

                    Cube partitionsCubesXML = null;
                    string fullPathOfPartitionForTheCube = cubeFile.Replace(".cube", ".partitions");

                    if (File.Exists(fullPathOfPartitionForTheCube))
                    {
                        Dictionary<string, string> mesgGroupData = new Dictionary<string, string>();
                        foreach (var tempMG in loadedCube.MeasureGroups)
                        {
                            mesgGroupData.Add(tempMG.ID, tempMG.Name);
                        }
                        partitionsCubesXML = LoadCustomCubePartition(fullPathOfPartitionForTheCube, mesgGroupData); 
                        //sanity check for Partition Id that default and custom points to the same cube
                        if (loadedCube.ID.Replace(" ", "") != partitionsCubesXML.ID.Replace(" ", ""))
                            partitionsCubesXML = null;
                    }

                    // This is the same backward walk as the regular step: groups with their own
                    // Source, such as those linked by CreateAnalysisLinkCubeFile, are detached and
                    // remembered with their cube ID.
                    for (int i = loadedCube.MeasureGroups.Count - 1; i >= 0; i--)
                    {
                        MeasureGroup mg = loadedCube.MeasureGroups[i];

                        if (mg.Source != null)
                        {
                            mgListTemp.Add(Tuple.Create(loadedCube.ID, mg));
                            loadedCube.MeasureGroups.RemoveAt(i);
                        }
                        else
                        {
                            //sanity check
                            if (partitionsCubesXML != null && mg.Source == null)
                            {
                                string tempstr5 = string.Empty;
                                MeasureGroup partitionMG = partitionsCubesXML.MeasureGroups.Find(mg.ID);
                                if ((partitionMG != null && partitionMG.Partitions != null))
                                {
                                    for (int partitionCount = 0; partitionCount < partitionMG.Partitions.Count; partitionCount++)
                                    {
                                        Partition as1Partition = partitionMG.Partitions[partitionCount];
                                        if (!mg.Partitions.Contains(as1Partition) && mg.Partitions.CanAdd(as1Partition, out tempstr5))
                                            mg.Partitions.Add(as1Partition);
                                    }
                                }
                                if ((partitionMG != null && partitionMG.AggregationDesigns != null))
                                {
                                    for (int designCount = 0; designCount < partitionMG.AggregationDesigns.Count; designCount++)
                                    {
                                        AggregationDesign as1AggregationDesign = partitionMG.AggregationDesigns[designCount];
                                        if (!mg.AggregationDesigns.Contains(as1AggregationDesign) && mg.AggregationDesigns.CanAdd(as1AggregationDesign, out tempstr5))
                                            mg.AggregationDesigns.Add(as1AggregationDesign);
                                    }
                                }
                            }

                            foreach (Measure mInfo in mg.Measures)
                            {
                                if (mInfo.Source.Source is ColumnBinding)
                                {
                                    ColumnBinding columnBinding = mInfo.Source.Source as ColumnBinding;
                                    string[] tableSplit = (columnBinding.TableID).Split(new char[] { '_' }, 2);
                                    if (tableSplit.Length == 2)
                                    {
                                        string tableName = tableSplit[0] + "." + tableSplit[1];
                                        if (!ltableNameCustom.Contains(tableName)) ltableNameCustom.Add(tableName);
                                    }
                                }
                                else if (mInfo.Source.Source is RowBinding)
                                {
                                    RowBinding rowBinding = mInfo.Source.Source as RowBinding;
                                    string[] tableSplit = (rowBinding.TableID).Split(new char[] { '_' }, 2);
                                    if (tableSplit.Length == 2)
                                    {
                                        string tableName = tableSplit[0] + "." + tableSplit[1];
                                        if (!ltableNameCustom.Contains(tableName)) ltableNameCustom.Add(tableName);
                                    }
                                }
                            }

                        }
                    }

                    AnalyticalModule analyticalModuleCustom = new AnalyticalModule
                    {
                        AnalyticalObject = loadedCube,
                        AnalyticalDsvTableName = ltableNameCustom
                    };

                    analyticalModules.Add(analyticalModuleCustom);
                }
                //load cube end
                //virtual cube creation
                foreach (AnalyticalModule analyticalModuleCustom in analyticalModules)
                {
                    foreach (Tuple<string, MeasureGroup> mgInfo in mgListTemp)
                    {
                        logger.LogInfo("INFO_81_1", mgInfo.Item2.Name, mgInfo.Item1);
                        try
                        {
                            // A deferred group is re-attached only to the cube whose ID it was
                            // taken from; the log line runs for every pair, so it repeats once per
                            // cube.
                            if (analyticalModuleCustom.AnalyticalObject.ID == mgInfo.Item1)
                            {
                                Cube ssasAvailCube = (Cube)analyticalModuleCustom.AnalyticalObject;
                                ssasAvailCube.MeasureGroups.Add(mgInfo.Item2);
                            }
                        }
                        catch (AnalysisConnectorException mge)
                        {
                            logger.LogError(mge.Code, mge.Message, mge.MethodName);
                        }
                    }
                }
                // From here each cube goes through the same fill, translate, partition and add
                // sequence as in DeployAnalysisCubes.
                foreach (AnalyticalModule analyticalModule in analyticalModules)
                {

                    #region Logging                                           

                    logger.LogInfo("INFO_81", analyticalModule.AnalyticalObject.Name.ToString());

                    #endregion

                    //If user has modified the XML, we need to translate it with new values that Cube Module has
                    if (Instance.IsTranslateNeeded() && analyticalModule.Module is CubeModule)
                    {
                        if (!cubeOperations.TranslateCubeCommands(analyticalModule.AnalyticalObject as Cube, (analyticalModule.Module as CubeModule).GetDimensionTranslations()))
                            return false;
                        if (!cubeOperations.TranslateCubeCommands(analyticalModule.AnalyticalObject as Cube, (analyticalModule.Module as CubeModule).GetCubeModuleTranslations()))
                            return false;

                    }

                    if (!cubeOperations.FillDatasourceViews(analyticalModule.AnalyticalDsvTableName, Instance.WarehouseDataSource)) return false;
                    //method to translate custom dimension name in cube
                    if (!cubeOperations.TranslateGlobalDimInCubes(analyticalModule.AnalyticalObject as Cube, glDimensionName)) return false;
                    //method to translate custom Item dimension name in cube
                    if (!TranslateItemDimensioninCube(analyticalModule.AnalyticalObject as Cube, itemDimensionName)) return false;
                    //Check for Cube Partition
                    if (Helper.CanUseAnalysisPartition(Instance.IsSSISEditPFEnabled,
                           Instance.ProcessType,
                           (Instance.AnalysisDataSource as DatabaseDataSource).ServerEdition,
                           (Instance.AnalysisDataSource as DatabaseDataSource).ServerVersion))
                    {
                        if (!ManagePartitions(analyticalModule.AnalyticalObject as Cube)) return false;
                    }
                    if (!cubeOperations.AddCube(analyticalModule.AnalyticalObject as Cube)) return false;                    
                }
            }

            catch (BI4Exception be)
            {
                // Only BI4Exception is turned into a logged false; other exceptions propagate to
                // the caller.
                logger.LogError(be.Code, be.Message4BI(), be.MethodName);
                return false;
            }
            return true;
        }

        #endregion

        /// <summary>
        /// Method to get all the Dimensions set in Modules (With Analytical DSV Tables and Columns information)
        /// </summary>
        /// <returns></returns>
        private List<AnalyticalModule> GetDimensionAnalyticalObjects()
        {
            // Priority 0 dimension modules come first and may be replaced by a custom .dim found
            // by name; priority 1 modules follow unchanged, and other priorities are skipped.
            // Modules whose result IsNull are dropped.
            try
            {
                List<AnalyticalModule> analyticalModules = new List<AnalyticalModule>();

                IEnumerable<ModuleCore> dimRel = CubesDimensions.Where(cd => cd is DimensionModule && ((DimensionModule)cd).Priority == 0);
                foreach (ModuleCore dimIt in dimRel)
                {
                    AnalyticalModule adim = dimIt.GetModuleAnalyticalDataSourceViewTables(global.Instance.Language, global.Instance.IsTranslateNeeded(), true);

                    if (!adim.IsNull())
                    {
                        // The custom file is located by the generated dimension's Name; when it
                        // loads, only the dimension object is swapped and the module's table list
                        // is kept.
                        string modulePath = GetCustomDimPath(adim.AnalyticalObject.Name);
                        if (modulePath != "")
                        {
                            Dimension tempdim = LoadCustomDimension(modulePath) as Dimension;
                            if (tempdim != null)
                                adim.AnalyticalObject = tempdim;
                        }
                        analyticalModules.Add(adim);
                    }
                }
                dimRel = CubesDimensions.Where(cd => cd is DimensionModule && ((DimensionModule)cd).Priority == 1);

                foreach (ModuleCore dimIt in dimRel)
                {
                    AnalyticalModule adim = dimIt.GetModuleAnalyticalDataSourceViewTables(global.Instance.Language, global.Instance.IsTranslateNeeded(), true);

                    if (!adim.IsNull()) analyticalModules.Add(adim);
                }

                return analyticalModules;
            }
            catch (ModuleCoreException moduleCoreError)
            {
                // A ModuleCoreException keeps its type under ERROR_69; this catch must stay before
                // the general one.
                throw new ModuleCoreException("ERROR_69", moduleCoreError.Message4BI(), moduleCoreError, "DeployAnalysis.GetDimensionAnalysticalObject");
            }
            catch (Exception e)
            {
                throw new BI4Exception("ERROR_69", e.Message, e, "DeployAnalysis.GetDimensionAnalysticalObject");
            }
        }

        /// <summary>
        /// Fills Datasource views with the information of analytical models
        /// </summary>
        /// <param name="analyticalModules">Analysis objects with its analytical datasourceview tables to fill information from default DBWarehouse</param>
        /// <returns></returns>
        private bool FillDataSourceView(List<AnalyticalModule> analyticalModules)
        {
            // Stops at the first module whose tables cannot be filled from the warehouse data
            // source.
            foreach (AnalyticalModule analyticalModule in analyticalModules)
            {

                #region Logging
                
                logger.LogInfo("INFO_58", analyticalModule.AnalyticalObject.Name.ToString());
                
                #endregion

                if (!(AnalysisConnector as IAnalysisDatabaseConnector).FillDatasourceViews(analyticalModule.AnalyticalDsvTableName, Instance.WarehouseDataSource)) return false;
            }
            return true;
        }

        /// <summary>
        /// Changes global dimension names. If the dimension name is same for some companies in the plugin UI, then remove and add single dimension of the name for the given dimension
        /// </summary>
        /// <param name="analyticalModules">adim</param>
        /// <param name="glDimensionName">Name of the global dimension</param>
        /// <returns></returns>
        private bool ChangeGlobalDimensionsName(List<AnalyticalModule> analyticalModules, List<CompanyObject> glDimensionName)
        {
            // For each slot index, the selected companies' dimensions are merged into one entry
            // per distinct code. tempDim starts as a placeholder of type "-1", and the first valid
            // entry (type not "-1", index set) seeds it. A later company with a different code,
            // compared upper-cased and trimmed, pushes the current entry and starts a new one. For
            // one slot, A "DEPT", B "DEPT", C "AREA" pushes DEPT when C is met and AREA after the
            // loop.
            try
            {
                // Company.MaxDimensions (20) bounds the global dimension slots; selected dimensions
                // at index 20 and above are never considered.
                for (int i = 0; i < Company.MaxDimensions; i++)
                {
                    CompanyObject tempDim = new CompanyObject() { Name = "", Index = "-1", Type = "-1" };
                    foreach (Company navCompany in GetSelectedCompanies())
                    {
                        if (navCompany.SelectedDimensions.Count > i)
                        {
                            if (tempDim.Type == "-1" && navCompany.SelectedDimensions[i].Type != "-1" && !String.IsNullOrEmpty(navCompany.SelectedDimensions[i].Index))
                            {
                                tempDim.Name = navCompany.SelectedDimensions[i].Name;
                                tempDim.Code = navCompany.SelectedDimensions[i].Code;
                                tempDim.Index = navCompany.SelectedDimensions[i].Index;
                                tempDim.Type = navCompany.SelectedDimensions[i].Type;
                            }
                            if (tempDim.Type != "-1" && navCompany.SelectedDimensions[i].Type != "-1" && !String.IsNullOrEmpty(navCompany.SelectedDimensions[i].Index))
                            {
                                if (tempDim.Code.ToUpperTrim() != navCompany.SelectedDimensions[i].Code.ToUpperTrim())
                                {
                                    if (!glDimensionName.Exists(l => l.Code.ToUpperTrim() == tempDim.Code.ToUpperTrim()))
                                    {
                                        glDimensionName.Add(tempDim);
                                    }
                                    tempDim = new CompanyObject();
                                    tempDim.Name = navCompany.SelectedDimensions[i].Name;
                                    tempDim.Code = navCompany.SelectedDimensions[i].Code;
                                    tempDim.Index = navCompany.SelectedDimensions[i].Index;
                                    tempDim.Type = navCompany.SelectedDimensions[i].Type;
                                }
                            }
                        }
                    }

                    // The last entry is kept only if its code is not blank and not already listed,
                    // so a slot that no company filled adds nothing.
                    if (!glDimensionName.Exists(l => l.Code.ToUpperTrim() == tempDim.Code.ToUpperTrim()))
                    {
                        if (!string.IsNullOrWhiteSpace(tempDim.Code))
                        {
                            glDimensionName.Add(tempDim);
                        }
                    }
                }

                // Renaming uses only complete entries. The lookup happens only on a
                // BI4NavInstance, by ID compared case-insensitively with "Dimension {Index}", so
                // Index "3" matches "dimension 3"; SingleOrDefault throws on duplicates, which is
                // reported as ERROR_71.
                for (int i = 0; i < glDimensionName.Count; i++)
                {
                    if (glDimensionName[i] != null && glDimensionName[i].Code != "" && glDimensionName[i].Name != "" && glDimensionName[i].Type != "-1" && !String.IsNullOrEmpty(glDimensionName[i].Index) && glDimensionName[i].Type != "")
                    {

                        AnalyticalModule tempAModuleObj = null;

                        if (global.Instance is Model.Nav.BI4NavInstance)
                            tempAModuleObj = analyticalModules.SingleOrDefault(am => am.AnalyticalObject.ID.ToLowerInvariant().ToString() == String.Format("Dimension {0}", glDimensionName[i].Index).ToLowerInvariant());

                        if (tempAModuleObj != null && tempAModuleObj.AnalyticalObject != null)
                        {
                            string oldDimensionName = tempAModuleObj.AnalyticalObject.Name;
                            // Index is 1-based, so "3" reads GlobalDimensions[2]. The new name
                            // comes from the instance's global dimension rather than the company
                            // entry, prefixed "Dim " and made valid. The old name is needed to
                            // update translations, and a false result aborts.
                            tempAModuleObj.AnalyticalObject.Name = ("Dim " + Instance.GlobalDimensions[Convert.ToInt16(glDimensionName[i].Index) - 1].Name).DBAnalysisValidName();

                            if (!(AnalysisConnector as IAnalysisDatabaseConnector).ChangeTranslationsINGlobalDim(tempAModuleObj.AnalyticalObject as Dimension, oldDimensionName, tempAModuleObj.AnalyticalObject.Name)) return false;
                        }
                    }
                }
                return true;
            }
            catch (Exception e)
            {
                throw new BI4Exception("ERROR_71", e.Message4BI(), e, "DeployAnalysis.");
            }
        }

        /// <summary>
        /// Method to Change the Item Dimensions Name and delete the existing.
        /// </summary>
        /// <param name="analyticalModules">The analytical modules.</param>
        /// <param name="itemDimensionName"></param>
        /// <returns>
        /// True if the execution was correct false if not
        /// </returns>
        private bool ChangeItemDimensionsName(List<AnalyticalModule> analyticalModules, List<CompanyObject> itemDimensionName)
        {
            try
            {
                // Returns with the list left empty on a BI4NavInstance.
                if (global.Instance is Model.Nav.BI4NavInstance) return true;
                // Exactly three entries are appended, one per slot, placeholders included. A slot
                // whose codes differ between companies has its Code and Name cleared, and it stays
                // cleared because later comparisons see "" as different. So A "COLOR" with B
                // "SIZE" leaves the slot blank, while two "COLOR" entries keep it.
                for (int i = 0; i < 3; i++)
                {
                    CompanyObject tempItemDim = new CompanyObject() { Name = "", Index = "-1", Type = "-1" };
                    foreach (Company navCompany in GetSelectedCompanies())
                    {
                        if (navCompany.SelectedItemDimensions.Count > i)
                        {
                            if (tempItemDim.Type == "-1" && navCompany.SelectedItemDimensions[i].Type != "-1")
                            {
                                tempItemDim.Code = navCompany.SelectedItemDimensions[i].Code;
                                tempItemDim.Name = navCompany.SelectedItemDimensions[i].Name;
                                tempItemDim.Index = navCompany.SelectedItemDimensions[i].Index;
                                tempItemDim.Type = navCompany.SelectedItemDimensions[i].Type;
                            }
                            if (tempItemDim.Type != "-1" && navCompany.SelectedItemDimensions[i].Type != "-1")
                            {
                                if (tempItemDim.Code.ToUpperTrim() != navCompany.SelectedItemDimensions[i].Code.ToUpperTrim())
                                {
                                    tempItemDim.Code = "";
                                    tempItemDim.Name = "";
                                }
                            }
                        }
                    }
                    itemDimensionName.Add(tempItemDim);
                }

                for (int i = 0; i < itemDimensionName.Count; i++)
                {
                    // Cleared and placeholder slots are skipped by the Code and Type tests.
                    if (itemDimensionName[i] != null && itemDimensionName[i].Code != "" && itemDimensionName[i].Type != "-1" && !String.IsNullOrEmpty(itemDimensionName[i].Index) && itemDimensionName[i].Type != "")
                    {

                        AnalyticalModule tempAModuleObj = null;

                        // The match is by prefix, so Index "1" also fits an ID starting "Item
                        // Dimension 10"; more than one match makes SingleOrDefault throw, which is
                        // reported as ERROR_164.
                        tempAModuleObj = analyticalModules.SingleOrDefault(am => am.AnalyticalObject.ID.StartsWith("Item Dimension " + itemDimensionName[i].Index.ToString()));

                        if (tempAModuleObj != null && tempAModuleObj.AnalyticalObject != null)
                        {
                            string oldDimensionName = tempAModuleObj.AnalyticalObject.Name;
                            // The new name comes from the shared entry's own Name, so "Color"
                            // gives "Item dim Color" before DBAnalysisValidName adjusts it.
                            tempAModuleObj.AnalyticalObject.Name = ("Item dim " + itemDimensionName[i].Name).DBAnalysisValidName();

                            (AnalysisConnector as IAnalysisDatabaseConnector).ChangeTranslationsINGlobalDim(tempAModuleObj.AnalyticalObject as Dimension, oldDimensionName, tempAModuleObj.AnalyticalObject.Name);
                        }
                    }
                }
                return true;

            }
            catch (Exception e)
            {
                throw new BI4Exception("ERROR_164", e.Message4BI(), e, "DeployAnalysis.ChangeItemDimensionsName");
            }
        }

        /// <summary>
        /// Gets the selected companies
        /// </summary>
        /// <returns></returns>
        private IEnumerable<Company> GetSelectedCompanies()
        {
            // This is an iterator, so each enumeration rereads the data sources and the rename
            // loops see the current selection on every slot. The foreach casts every entry to
            // DatabaseDataSource and throws InvalidCastException for any other type.
            foreach (DatabaseDataSource navDS in this.global.Instance.DataSources)
            {
                var companies = navDS.Companies.Where(c => c.IsSelected).ToList();

                foreach (Company company in companies)
                    yield return company;
            }
        }

        /// <summary>
        /// Gets the analysis cube Transformation.
        /// </summary>
        /// <param name="singleCubes">The cubes dimensions.</param>
        /// <returns></returns>
        private List<AnalyticalModule> GetAnalysisCubeTransformation(IEnumerable<ModuleCore> singleCubes)
        {
            List<AnalyticalModule> analyticalModules = new List<AnalyticalModule>();

            try
            {
                foreach (ModuleCore item in singleCubes)
                {
                    // Modules with no result or no analytical object are skipped. Module is
                    // recorded so later steps can find the CubeModule for translations and custom
                    // replacements.
                    AnalyticalModule acube = item.GetModuleAnalyticalDataSourceViewTables(global.Instance.Language, global.Instance.IsTranslateNeeded(), true);

                    if (acube != null && acube.AnalyticalObject != null)
                    {
                        acube.Module = item;
                        analyticalModules.Add(acube);
                    }
                }
            }
            catch (BI4Exception ex)
            {
                // Only BI4Exception is rewrapped, with this method's name; other exceptions
                // propagate.
                throw new BI4Exception(ex.Code, ex.Message, ex.InnerException, "DeployAnalysis.GetAnalysisCubeTransformation");
            }

            return analyticalModules;
        }

        /// <summary>
        /// Merges the cube modules, based on order
        /// </summary>
        /// <param name="analyticalSingleModules"></param>
        /// <param name="analyticalMultiModules"></param>
        /// <returns></returns>
        private List<AnalyticalModule> MergeCubeModules(List<AnalyticalModule> analyticalSingleModules, List<AnalyticalModule> analyticalMultiModules)
        {
            // Consumes the merge list from the front until it is empty. Each merge module is
            // serialized and merged into the standalone cube with the same ID; the result becomes
            // that cube, and its table names are appended. Because the target's XML is serialized
            // afresh each time, a second merge into the same cube builds on the first.
            while (analyticalMultiModules.Count > 0)
            {
                AnalyticalModule amodule = analyticalSingleModules.FirstOrDefault(cmm => cmm.AnalyticalObject.ID == analyticalMultiModules[0].AnalyticalObject.ID);

                if (amodule != null) amodule.TranslatedXml = (ResourceLoader.WriteObj2Stream(amodule.AnalyticalObject) as MemoryStream).WriteToString();

                AnalyticalModule multiModule = analyticalMultiModules[0];
                multiModule.TranslatedXml = (ResourceLoader.WriteObj2Stream(analyticalMultiModules[0].AnalyticalObject) as MemoryStream).WriteToString();

                if (amodule != null)
                {
                    //merge Xml here: no need for translations since they will be merged here and translated at the end
                    XmlUtil main = new XmlUtil(multiModule.TranslatedXml.ToMemoryStream(), amodule.TranslatedXml.ToMemoryStream());
                    // XmlUtil receives the merge module's XML first and the standalone cube's XML
                    // second.
                    Stream mergedXmlAsStream = main.MergeXmls();

                    //deserialize to Cube object
                    Cube cubeobj = ResourceLoader.LoadAnalyticalXml<Cube>(mergedXmlAsStream);

                    //do transforms for new stuff on merged objects here: ammend dimension translation and cube translation if needed
                    if (Instance.IsTranslateNeeded())
                    {
                        (AnalysisConnector as IAnalysisDatabaseConnector).TranslateCubeCommands(cubeobj, (multiModule.Module as CubeModule).GetDimensionTranslations());
                        (AnalysisConnector as IAnalysisDatabaseConnector).TranslateCubeCommands(cubeobj, (multiModule.Module as CubeModule).GetCubeModuleTranslations());
                    }

                    //put back in the single cube source list
                    amodule.AnalyticalDsvTableName.AddRange(analyticalMultiModules[0].AnalyticalDsvTableName);
                    // The merged cube and its freshly serialized XML replace the standalone
                    // module's versions; the table names appended just before are not
                    // deduplicated.
                    amodule.AnalyticalObject = cubeobj;
                    amodule.TranslatedXml = (ResourceLoader.WriteObj2Stream(cubeobj) as MemoryStream).WriteToString();
                }

                //remove first multicube object
                analyticalMultiModules.RemoveAt(0);
            }

            // Merge modules without a matching standalone cube are not in the returned list.
            return analyticalSingleModules;
        }

        /// <summary>
        /// TranslateItem Dimension In Cubes
        /// </summary>
        /// <param name="analyticalModuleObject"></param>
        /// <param name="itemDimensionName"></param>
        /// <returns>True or False depending on post execution</returns>
        private bool TranslateItemDimensioninCube(Cube analyticalModuleObject, List<CompanyObject> itemDimensionName)
        {
            // Skipped on a BI4NavInstance, where ChangeItemDimensionsName leaves the item list
            // empty.
            if (global.Instance is Model.Nav.BI4NavInstance) return true;
            return (AnalysisConnector as IAnalysisDatabaseConnector).TranslateItemDimInCubes(analyticalModuleObject, itemDimensionName);
        }

        /// <summary>
        /// Builds a cube that links the measure groups of existing cubes and writes it as
        /// &lt;name&gt;.cube with a matching .partitions file in the "5 Cubes (SSAS)" folder under
        /// the instance path, replacing older files. It returns false only when no source cube is
        /// found; exceptions are rethrown.
        /// </summary>
        private bool CreateAnalysisLinkCubeFile(string path, Common.ViewModel.CubeLinkObject cubeDetail)
        {
            try
            {
                List<Cube> cubes = new List<Cube>();
                DataSourceView virtualCubeDataSource = new DataSourceView();
                string physicalPath = Path.Combine(Instance.InstancePath, "5 Cubes (SSAS)");
                string linkCubePath = Path.Combine(physicalPath, cubeDetail.CubeLinkObjectfileName + ".cube");
                //load link cube first if it is present
                if (File.Exists(linkCubePath))
                {
                    Cube customcube = new Cube();
                    customcube = LoadCustomCube(linkCubePath);
                    if (customcube != null)
                    {
                        foreach (string _cube in cubeDetail.CubeLinkObjectID)
                        {
                            if (customcube.ID == _cube)
                            {
                                cubes.Add(customcube);
                            }
                        }
                    }
                }

                // Each linked cube ID is fetched through the connector with GetCubeSSAS; nulls are
                // skipped, and Contains keeps the same object from being added twice.
                foreach (string _cube in cubeDetail.CubeLinkObjectID)
                {
                    Cube _temp = new Cube();
                    _temp = (AnalysisConnector as IAnalysisDatabaseConnector).GetCubeSSAS(_cube);
                    if (_temp != null)
                    {
                        if (!cubes.Contains(_temp))
                        {
                            cubes.Add(_temp);
                        }
                    }
                }

                if (cubes.Count == 0)
                {
                    return false;
                }

                // The virtual cube uses the file name as both ID and name, binds to a new empty
                // data source view and stores as MOLAP. It gets a single script named "MdxScript",
                // which the later MdxScripts[0] accesses refer to.
                Cube virtualCube = new Cube(cubeDetail.CubeLinkObjectfileName, cubeDetail.CubeLinkObjectfileName);
                virtualCubeDataSource = new DataSourceView("RenveRex");
                virtualCubeDataSource.Schema = new System.Data.DataSet();
                virtualCube.Source = new DataSourceViewBinding(virtualCubeDataSource.ID);
                virtualCube.StorageMode = StorageMode.Molap;
                virtualCube.Description = EnumHelper.GetEnumDescription(CustomizationType.DeployedCube_3rdPartyVersion);
                MdxScript virtualScript = virtualCube.MdxScripts.Add("MdxScript");
                List<MeasureGroup> sourceMgroup = new List<MeasureGroup>();
                foreach (Cube itemCube in cubes)
                {
                    //add all MG to virt cube if not present
                    foreach (MeasureGroup itemMG in itemCube.MeasureGroups)
                    {
                        //verify if Mg has been added from other linked Cube to get unique MG’s which are being overridden in same action of get Cube action
                        var tempLink = virtualCube.MeasureGroups.Find(itemMG.ID);
                        // The first source cube that has a given measure group ID supplies that
                        // group.
                        if (tempLink == null)
                        {
                            //add mg to list no need to add duplicates
                            itemMG.Source = new MeasureGroupBinding(itemCube.Source.DataSourceViewID, itemCube.ID, itemMG.ID);
                            itemMG.Source.Persistence = PersistenceType.Metadata;

                            foreach (MeasureGroupDimension dim in itemMG.Dimensions)
                            {
                                dim.Source = new MeasureGroupDimensionBinding();
                                (dim.Source as MeasureGroupDimensionBinding).CubeDimensionID = dim.CubeDimensionID;
                            }

                            virtualCube.LinkMeasureGroup(itemMG, itemCube.Source.DataSourceViewID);
                        }
                    }
                    // Dimensions missing from the virtual cube are cloned in by ID.
                    CloneSourceMG(sourceMgroup, itemCube);
                    AddCubeDimensionAnnotations(virtualCube, itemCube);

                    // Script commands are cloned into the virtual script with the same ID when
                    // Contains reports them absent.
                    foreach (MdxScript File in itemCube.MdxScripts)
                    {
                        foreach (Command item in File.Commands)
                        {
                            if (virtualCube.MdxScripts[File.ID].Commands.Contains(item) == false)
                            {
                                virtualCube.MdxScripts[File.ID].Commands.Add(item.Clone());
                            }
                        }

                    }
                    // Calculation properties of the source's first script are copied together with
                    // their translations, keeping the first translation per language.
                    foreach (CalculationProperty calc in itemCube.MdxScripts[0].CalculationProperties)
                    {
                        CalculationProperty newcalc = new CalculationProperty(calc.CalculationReference, calc.CalculationType);
                        newcalc.AssociatedMeasureGroupID = calc.AssociatedMeasureGroupID;
                        newcalc.DisplayFolder = calc.DisplayFolder;
                        foreach (var tran in calc.Translations)
                        {
                            Translation tempTran = new Translation(tran.Language, tran.Caption);
                            if (!newcalc.Translations.Contains(tran.Language))
                            {
                                newcalc.Translations.Add(tempTran.Clone());
                            }
                        }
                        if (virtualCube.MdxScripts[0].CalculationProperties.Contains(newcalc) == false)
                        {
                            virtualCube.MdxScripts[0].CalculationProperties.Add(newcalc.Clone());
                        }
                    }
                    // For cube captions, the first source cube to supply a language wins.
                    foreach (var tran in itemCube.Translations)
                    {
                        Translation tempTran = new Translation(tran.Language, tran.Caption);
                        if (!virtualCube.Translations.Contains(tempTran.Language))
                        {
                            virtualCube.Translations.Add(tempTran.Clone());
                        }
                    }
                }
                // FileMode.Create replaces any existing file of that name.
                System.IO.Stream stream = DynamicUdmSerializer.Serialize(virtualCube);


                using (var fileStream = new FileStream(physicalPath + @"\" + cubeDetail.CubeLinkObjectfileName + ".cube", FileMode.Create, FileAccess.Write)) //FileStream of destination file
                {
                    stream.CopyTo(fileStream);
                    fileStream.Flush();
                    fileStream.Close();
                }

                // The partitions file holds a cube with only the ID, so the ID check in
                // DeployAnalysisVirtualCubes passes and, since that cube has no measure groups, no
                // partitions are copied.
                Cube tempCube = new Cube();
                tempCube.ID = virtualCube.ID;
                Stream stream2 = DynamicUdmSerializer.Serialize(tempCube);
                using (var fileStream = new FileStream(physicalPath + @"\" + cubeDetail.CubeLinkObjectfileName + ".partitions", FileMode.Create, FileAccess.Write)) //FileStream of destination file
                {
                    stream2.CopyTo(fileStream);
                    stream2.Flush();
                    stream2.Close();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return true;
        }
        /// <summary>
        /// Method Adds cube dimension annontaions.
        /// </summary>
        /// <param name="virtualCube"></param>
        /// <param name="sourceCube"></param>
        /// <returns>returns true after execution</returns>
        private bool AddCubeDimensionAnnotations(Cube virtualCube, Cube sourceCube)
        {
            // Copies as clones each cube dimension of the source whose ID the virtual cube lacks,
            // and returns true unless an exception is rethrown.
            try
            {
                foreach (CubeDimension item in sourceCube.Dimensions)
                {
                    var existingDimension = virtualCube.Dimensions.Find(item.ID);
                    if (existingDimension == null)
                    {
                        //check if dem is present on item dem
                        if (virtualCube.Dimensions.Find(item.ID) == null)
                        {
                            virtualCube.Dimensions.Add(item.Clone());
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return true;
        }
        /// <summary>
        /// Method to clone source MG from the source virtual cube 
        /// </summary>
        /// <param name="lMgroup">Current confirmation records of MGroup</param>
        /// <param name="itemCube">Cube that needs to be appended</param>
        private void CloneSourceMG(List<MeasureGroup> lMgroup, Cube itemCube)
        {
            // Appends a clone of each measure group whose ID is not yet in the list, so the list
            // keeps one entry per ID across calls.
            try
            {
                foreach (MeasureGroup item in itemCube.MeasureGroups)
                {
                    if (lMgroup.Where(l => l.ID == item.ID).FirstOrDefault() == null)
                    {
                        lMgroup.Add(item.Clone());
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Only XmlSerializationException is wrapped, as ERROR_571; a missing file or any other
        /// error propagates. The as-cast can yield null, which CreateAnalysisLinkCubeFile checks
        /// for.
        /// </summary>
        private Cube LoadCustomCube(string path)
        {
            Cube customcube = new Cube();

            try
            {
                using (TextReader textReader = new StreamReader(path))
                {
                    using (XmlReader xmlReader = XmlReader.Create(textReader))
                    {
                        customcube = Utils.Deserialize(xmlReader, customcube) as Cube;
                    }
                }
            }
            catch (XmlSerializationException e)
            {
                throw new BI4Exception("ERROR_571", e.Message4BI(), e.InnerException, "DeployAnalysis.LoadCustomCube");
            }

            return customcube;
        }

        #region Tabular
        /// <summary>
        /// Deploys the model only when the cubes folder exists and holds BI4Model.bim; otherwise
        /// nothing happens and Execute still returns true. The JSON is deserialized into a tabular
        /// Model. Its warehouse provider data source is rebuilt from the instance when
        /// TabularSettings is set, and date tables are configured when DateConfig is set. The model
        /// is then deployed through ITabularDatabaseConnector.
        /// </summary>
        private void DeployTabular()
        {
            try
            {
                if (Directory.Exists(FileHelper.GetFolderByModuleType(InstanceFolderType.SSAS_Cubes, Instance.InstancePath)))
                {
                    string jsonFilePath = Path.Combine(FileHelper.GetFolderByModuleType(InstanceFolderType.SSAS_Cubes, Instance.InstancePath), "BI4Model.bim");
                    if (File.Exists(jsonFilePath))
                    {
                        //deserialize the bim file
                        string bifile;
                        using (StreamReader sr = new StreamReader(jsonFilePath))
                        {
                            bifile = sr.ReadToEnd();
                        }
                        Microsoft.AnalysisServices.Tabular.Model tabularModel = Microsoft.AnalysisServices.Tabular.JsonSerializer.DeserializeObject(typeof(Microsoft.AnalysisServices.Tabular.Model), bifile) as Microsoft.AnalysisServices.Tabular.Model;

                        #region Prepare Connection strings
                        if (Instance.TabularSettings != null)
                        {
                            //Rebuild ProviderDataSource of the tabularModel
                            Microsoft.AnalysisServices.Tabular.ProviderDataSource providerDS = tabularModel.DataSources.FirstOrDefault(x => x.Type == Microsoft.AnalysisServices.Tabular.DataSourceType.Provider && x.Annotations.Any(a => a.Name == EnumHelper.GetEnumDescription(Model.CustomizationModuleRepository.Tabular.BI4AnnotationType.Type) && a.Value == EnumHelper.GetEnumDescription(Model.CustomizationModuleRepository.Tabular.CustObjType.DbWarehouse))) as Microsoft.AnalysisServices.Tabular.ProviderDataSource;
                            // The warehouse source is the provider data source annotated with the
                            // Type annotation whose value is the DbWarehouse description; if none
                            // matches, its connection is left unchanged.
                            if (providerDS != null) Model.CustomizationModuleRepository.Tabular.TabularUtils.RebuildProviderDataSource(providerDS, Instance);
                        }

                        #endregion

                        #region DateConfig

                        if (Instance.DateConfig != null) Model.CustomizationModuleRepository.Tabular.TabularUtils.ConfigDateTables(tabularModel, Instance.DateConfig);

                        #endregion

                        //Deploy on the target server
                        (AnalysisConnector as ITabularDatabaseConnector).DeployModel(tabularModel);
                    }
                }
            }
            catch (Exception e)
            {
                // Errors propagate to Execute, which wraps them as ERROR_75.
                throw e;
            }
        }

        #endregion

    }
}
