/*
 * Deploys an instance's Analysis Services database, either as a tabular model built from
 * BI4Model.bim plus any external .bim files, or as a multidimensional database built from module
 * dimensions and cubes, custom .dim and .cube files and generated link cubes. Execute connects
 * through AnalysisConnector, may ask the user to confirm an overwrite, serializes roles and
 * permissions, then drops and recreates the database or prepares the existing one before choosing
 * a path by target mode. The multidimensional path deploys dimensions before cubes, and when
 * linked cubes are configured it writes link cube files and deploys the cubes a second time.
 * Instance, logger, moduleRepository, CubesDimensions and AnalysisConnector are shared through
 * ExecutionBase, and the cancellation token is checked between the steps.
 */
using RenveRex.Common.ViewModel;
using RenveRex.Data;
using RenveRex.Data.Module;
using RenveRex.Model;
using RenveRex.Model.Enums;
using RenveRex.Model.Interface;
using RenveRex.Service.Base;
using RenveRex.Service.Deployment;
using RenveRex.RoboticTests;
using RenveRex.Tasking;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.Resource;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Xml;
using Microsoft.AnalysisServices;
using Microsoft.AnalysisServices.Tabular;
using System.Windows;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using DataSourceType = Microsoft.AnalysisServices.Tabular.DataSourceType;

namespace RenveRex.Deployment
{

    /// <summary>
    /// Exported through MEF as IDeployAnalysisWorker; the importing constructor receives its
    /// collaborators and the "AutoProcess" boolean from the container.
    /// </summary>
    [Export(typeof(IDeployAnalysisWorker))]
    public class DeployAnalysisWorker : ExecutionBase, Model.Interface.Services.IExecutionDeploy, IDeployAnalysisWorker
    {
        /// <summary>
        /// When true, Execute skips the Yes/No overwrite warning; it is set by the constructor
        /// import and can be changed later through SetAutoProcess.
        /// </summary>
        private bool _autoExecution;

        /// <summary>
        /// MEF importing constructor; the first four dependencies go to ExecutionBase, which
        /// provides the logger, moduleRepository, Instance and connector members used throughout
        /// this class.
        /// </summary>
        [ImportingConstructor]
        public DeployAnalysisWorker(IConnector Connector, IGlobal global, Utility.LoggerService.ILoggerService logger, Data.Module.IModuleRepository moduleRepository,
            [Import("AutoProcess")] bool autoExecution)
            : base(Connector, global, logger, moduleRepository)
        {
            _autoExecution = autoExecution;
        }

        /// <summary>
        /// Returns false when the server connection fails, the user declines the warning, or a
        /// drop, create or multidimensional deploy step reports failure; returns true after a
        /// tabular deploy, otherwise the multidimensional result. Cancellation exceptions propagate
        /// unchanged, BI4Exceptions are rebuilt with the same code, and any other exception is
        /// wrapped as ERROR_75.
        /// </summary>
        public override bool Execute(BI4CancellationToken token)
        {
            try
            {
                // A null token is replaced so the ThrowIfCancellationRequestedOrPause checkpoints
                // below can run without null checks.
                if (token == null)
                    token = new BI4CancellationToken();

                // Records a Deploy step entry in the robotic test log before any server work
                // starts.
                RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.Deploy, LogTypeEnum.INFO, "Deploying Analysis Database");

                logger.LogInfo("INFO_46", true);

                // The using disposes AnalysisConnector when Execute leaves this block, on the
                // early returns and on thrown exceptions alike.
                using (AnalysisConnector)
                {
                    if (AnalysisConnector.ConnectToServer())
                    {
                        // When the connector can open the database, it is either dropped and
                        // recreated or prepared in place; when it cannot, a new database is
                        // created only if DatabaseExists reports none.
                        if (AnalysisConnector.ConnectToDatabase(""))
                        {
                            // The overwrite warning appears only in interactive runs: robotic
                            // mode, installation mode and _autoExecution each skip it. Any answer
                            // other than Yes ends Execute with false before the database is
                            // touched.
                            if (!RoboticTestsHandler.IsRoboticMode && !Instance.IsInstallationMode)
                            {
                                if (!_autoExecution && MessageBoxResult.Yes != WindowMessage.ShowTaskWarning(ResourceMessages.Message("WARNING_39", "WARNING"), null, "", false, MessageBoxButton.YesNo))
                                    return false;
                            }

                            token.ThrowIfCancellationRequestedOrPause();

                            // Runs while the connected database is still in place, before any drop
                            // below.
                            SerializeRolesPermissions();

                            token.ThrowIfCancellationRequestedOrPause();

                            // A missing DeployConfiguration counts as drop-all, so the default is
                            // a full drop and recreate; only a configuration whose
                            // Analysis.DropAll() returns false keeps the database and calls
                            // PrepareForDeploy.
                            if (Instance.DeployConfiguration == null || Instance.DeployConfiguration.Analysis.DropAll())
                            {
                                if (!AnalysisConnector.DropDatabase())
                                    return false;

                                token.ThrowIfCancellationRequestedOrPause();

                                //create database and datasource
                                if (!CreateDatabase())
                                    return false;
                            }
                            else
                            {
                                // Keeps the existing database; CreateDatabase and its data source
                                // creation are skipped on this path.
                                AnalysisConnector.PrepareForDeploy();
                            }
                        }
                        else
                        {
                            // If the database exists but could not be opened above, deployment
                            // continues without creating it.
                            if (!AnalysisConnector.DatabaseExists(""))
                            {
                                token.ThrowIfCancellationRequestedOrPause();

                                if (!CreateDatabase())
                                    return false;
                            }
                        }
                        // Both branches reach this point with the database step done; the target
                        // mode then chooses the deploy path.
                        token.ThrowIfCancellationRequestedOrPause();

                        // Tabular and Power BI XMLA endpoint share DeployTabular; every other mode
                        // goes multidimensional, and only that path's boolean is passed back to
                        // the caller.
                        if (Instance.InstanceTargetMode == InstanceTargetMode.Analysis_Tabular || Instance.InstanceTargetMode == InstanceTargetMode.Analysis_PBI_XMLAendpoint)
                        {
                            logger.LogInfo("INFO_2000", true);

                            // DeployTabular returns nothing; its failures surface as exceptions,
                            // so reaching the end of this block counts as success.
                            DeployTabular();
                        }
                        else
                            return DeployMultidimensional(token);
                    }
                    else return false;
                }
                return true;
            }
            catch (OperationCanceledException ex)
            {
                // The stack trace is preserved and the cancellation rethrown as is, so callers can
                // tell cancellation apart from errors, which the handlers below all turn into
                // BI4Exception.
                ExceptionExtension.PreserveStackTrace(ex);
                throw;
            }
            catch (BI4Exception bi4Ex)
            {
                // Rebuilds the BI4Exception with the same code, message, inner exception and
                // method name.
                throw new BI4Exception(bi4Ex.Code, bi4Ex.Message4BI(), bi4Ex.InnerException, bi4Ex.MethodName);
            }
            catch (Exception ex)
            {
                // Any other exception becomes ERROR_75 with the original kept as inner exception.
                throw new BI4Exception("ERROR_75", ex.Message4BI(), ex, "DeployAnalysisWorker.Execute");
            }
        }

        /// <summary>
        /// Dispatches on target mode: multidimensional goes through IAnalysisDatabaseConnector and
        /// only logs ERROR_283 on a false result, so the deploy continues; tabular and XMLA
        /// endpoint go through the tabular connector. Other modes do nothing.
        /// </summary>
        private void SerializeRolesPermissions()
        {
            if (Instance.InstanceTargetMode == InstanceTargetMode.Analysis_MultiDim)
            {
                if (!(AnalysisConnector as IAnalysisDatabaseConnector).WriteRolesAndPermissions(Instance.InstancePath, Instance.AnalysisDataSource.DatabaseName))
                    logger.LogError("ERROR_283", "", "");
            }
            else if (Instance.InstanceTargetMode == InstanceTargetMode.Analysis_Tabular || Instance.InstanceTargetMode == InstanceTargetMode.Analysis_PBI_XMLAendpoint)
            {
                (AnalysisConnector as ITabularDatabaseConnector).SerializeRolesAndPermissions();
            }
        }

        /// <summary>
        /// Creates the empty database and then the data source pointing at the instance warehouse,
        /// the second needing the first. Returns false at the first failing step, so a failure in
        /// the second step leaves a database without its data source.
        /// </summary>
        private bool CreateDatabase()
        {
            RoboticTestsHandler.InsertLog(Instance.Name, LogStepEnum.Deploy, LogTypeEnum.INFO, "Creating analysis database");

            //create new database
            logger.LogInfo("INFO_61", true);
            if (!AnalysisConnector.CreateDatabase())
                return false;

            //create datasource
            if (!AnalysisConnector.CreateDataSource(Instance.WarehouseDataSource))
                return false;

            return true;
        }
        #region Analysis interaction
        /// <summary>
        /// Dimensions are deployed before cubes. With linked cubes configured, the first cube pass
        /// runs without partition handling, link cube files are built from the cubes read back
        /// through GetCubeSSAS, and the cubes are deployed again with partitions enabled. Wizard
        /// files are deleted before the run, after the second pass and on any failure inside it.
        /// </summary>
        private bool DeployMultidimensional(BI4CancellationToken token)
        {
            // Reads the link cube definitions for the instance path; a non-empty CubeLinkObject
            // list switches on the two-pass cube deploy.
            ManageCubeLinkedObject _ManageCubeLinkedObject = new ManageCubeLinkedObject(Instance.InstancePath);
            //Deleting Cube wizard files
            if (_ManageCubeLinkedObject.CubeLinkObject.Count > 0)
            {
                // Removes any cube wizard files already on disk before the dimensions and cubes
                // are deployed.
                _ManageCubeLinkedObject.DeleteCubeWizardsFiles(Instance.InstancePath);
            }

            token.ThrowIfCancellationRequestedOrPause();

            //deploy dimensions
            if (!DeployAnalysisDimensions())
                return false;

            token.ThrowIfCancellationRequestedOrPause();

            //deploy measures               
            logger.LogInfo("INFO_62", true);
            // Example: with two link objects this is true, so the first pass gets false, two link
            // file pairs are written, and the second pass gets true; with none it is false and one
            // pass gets true.
            bool NeedsToAddAnalysisPart = _ManageCubeLinkedObject.CubeLinkObject.Count > 0;
            if (!DeployAnalysisCubes(!NeedsToAddAnalysisPart))
                return false;

            token.ThrowIfCancellationRequestedOrPause();

            //deploy linked measures
            logger.LogInfo("INFO_63", true);
            if (NeedsToAddAnalysisPart)
            {
                // Each link object yields one .cube file and one .partitions file in the custom
                // cube folder; a failure on any of them stops here and removes the wizard files.
                foreach (CubeLinkObject cubeDetail in _ManageCubeLinkedObject.CubeLinkObject)
                {
                    if (!CreateAnalysisLinkCubeFile(Instance.InstancePath, cubeDetail))
                    {
                        _ManageCubeLinkedObject.DeleteCubeWizardsFiles(Instance.InstancePath);
                        return false;
                    }
                }
                // The second pass re-enumerates the custom cube folder, so it picks up the link
                // cube files just written; their VirtualCube description makes them deploy after
                // every other cube.
                if (!DeployAnalysisCubes(true))
                {
                    _ManageCubeLinkedObject.DeleteCubeWizardsFiles(Instance.InstancePath);
                    return false;
                }
                logger.LogInfo("INFO_63", true);
                _ManageCubeLinkedObject.DeleteCubeWizardsFiles(Instance.InstancePath);
            }
            return true;
        }

        /// <summary>
        /// Reads BI4Model.bim from the tabular folder as JSON into a TOM Model, rebuilds the tagged
        /// provider data source from Instance, merges external .bim models, applies the date
        /// configuration and deploys the result. If the folder or the file is missing, the method
        /// returns without deploying and without an error.
        /// </summary>
        private void DeployTabular()
        {
            try
            {
                if (FileSystemProxy.DirectoryExists(FileHelper.GetFolderByModuleType(Model.Enums.InstanceFolderType.TABULAR, Instance.InstancePath)))
                {
                    string bimFile = Path.Combine(FileHelper.GetFolderByModuleType(Model.Enums.InstanceFolderType.TABULAR, Instance.InstancePath), $"BI4Model.bim");

                    if (FileSystemProxy.FileExists(bimFile))
                    {
                        string modelBimContent;
                        using (var strSr = FileSystemProxy.GetStreamReader(bimFile))
                        {
                            modelBimContent = strSr.ReadToEnd();
                        }

                        var targetModel = JsonSerializer.DeserializeObject(typeof(Microsoft.AnalysisServices.Tabular.Model), modelBimContent) as Microsoft.AnalysisServices.Tabular.Model;

                        // Takes the first provider data source carrying the CustType annotation
                        // with the LanvoTorSource value; structured data sources and untagged ones
                        // are left as they are.
                        var providerDs = targetModel.DataSources.FirstOrDefault(x => x.Type == DataSourceType.Provider && x.Annotations.Any(a => a.Name == BI4AnnotationType.CustType.GetEnumDescription() && a.Value == CustObjType.LanvoTorSource.GetEnumDescription())) as ProviderDataSource;

                        //Update BI4Model.bim Datasource connection
                        if (providerDs != null)
                            TabularUtils.RebuildProviderDataSource(providerDs, Instance);

                        // append models 
                        AppendExternalModels(targetModel);

                        // date config 
                        if (Instance.DateConfig != null)
                            TabularUtils.ConfigDateTables(targetModel, Instance.DateConfig);

                        //Create connection to tabular model 
                        (AnalysisConnector as ITabularDatabaseConnector).DeployModel(targetModel);
                    }
                }             
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Appends External models json bi4model.bim if exists
        /// </summary>
        /// <param name="model"></param>
        private void AppendExternalModels(Microsoft.AnalysisServices.Tabular.Model model)
        {
            var extFolder = Path.Combine(new string[] { FileHelper.GetFolderByModuleType(Model.Enums.InstanceFolderType.EXTMODELS, Instance.InstancePath) });
            if (Directory.Exists(extFolder))
            {
                // Searches every subfolder; EndsWith(".bim") is case sensitive, so a file ending
                // in ".BIM" is not picked up.
                var extModelFilesPath = Directory.EnumerateFiles(extFolder, "*.*", SearchOption.AllDirectories).Where(s => s.EndsWith(".bim"));

                if (extModelFilesPath != null && extModelFilesPath.Any())
                {
                    foreach (var extModelFilePath in extModelFilesPath)
                    {
                        // Each file is handled on its own: one that fails to read, parse or append
                        // is skipped and the remaining files are still merged. A file that does
                        // not deserialize to a Model is skipped by the null check.
                        try
                        {
                            string modelBimContent;
                            using (var strSr = FileSystemProxy.GetStreamReader(extModelFilePath))
                            {
                                modelBimContent = strSr.ReadToEnd();
                            }

                            var extModel = JsonSerializer.DeserializeObject(typeof(Microsoft.AnalysisServices.Tabular.Model), modelBimContent) as Microsoft.AnalysisServices.Tabular.Model;
                            if (extModel != null)
                                TabularUtils.AppendModel(model, extModel);
                        }
                        catch (Exception)
                        {
                            continue;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Cancel current execution
        /// </summary>
        public void CancelDatabaseExecution()
        {
            // Delegates stopping the current server operation to AnalysisConnector.
            AnalysisConnector.CancelCurrentExecution();
        }

        /// <summary>
        /// Set the status of AutoProcess. Used when we want to know if the database could be overwriten befor the appshutdown.
        /// </summary>
        /// <param name="isAutoProcess">Current status</param>
        public void SetAutoProcess(bool isAutoProcess)
        {
            // Calling this before Execute decides whether the overwrite warning is shown.
            _autoExecution = isAutoProcess;
        }


        #region Custom DIMENSION Methods
        //Check if dimensions should load customized dimension.

        private string GetCustomDimPath(string dimName)
        {
            FileHelper objFileHelper = new FileHelper(logger, "");
            if (FileSystemProxy.DirectoryExists(FileHelper.GetFolderByModuleType((InstanceFolderType.SSAS_Custom_Objects), Instance.InstancePath) + "\\" + dimName))
                if (FileSystemProxy.FileExists(FileHelper.GetFolderByModuleType((InstanceFolderType.SSAS_Custom_Objects), Instance.InstancePath) + "\\" + dimName + "\\" + dimName + ".dim"))
                    return FileHelper.GetFolderByModuleType((InstanceFolderType.SSAS_Custom_Objects), Instance.InstancePath) + "\\" + dimName + "\\" + dimName + ".dim";

            return "";
        }

        //Load either customized or user dimension.
        private dynamic LoadCustomDimension(string path)
        {
            try
            {
                Dimension dim = new Dimension();
                using (TextReader reader = FileSystemProxy.GetStreamReader(path))
                {
                    using (XmlReader xmlReader = XmlReader.Create(reader))
                    {
                        dim = Microsoft.AnalysisServices.Utils.Deserialize(xmlReader, dim) as Dimension;
                    }
                }
                return dim;

            }
            catch (Exception)
            {
                return null;
            }
        }

        //Creates Dimension Data Sets, stores the both ID and Name in list.

        private List<AnalyticalModule> GetDimensionAnalyticalObjects()
        {
            try
            {
                List<AnalyticalModule> analyticalModules = new List<AnalyticalModule>();

                var standardDim = moduleRepository.GetStandardCubesAndDimensions().Where(cd => cd is DimensionModule && (cd as DimensionModule).Priority == 0);
                foreach (ModuleCore cdModule in standardDim)
                {
                    AnalyticalModule module = cdModule.GetModuleAnalyticalDataSourceViewTables(@global.Instance.Language, @global.Instance.IsTranslateNeeded(), true);
                    if (!module.IsNull())
                    {
                        var customDimPath = GetCustomDimPath(module.AnalyticalObject.Name);
                        if (customDimPath != "")
                        {
                            // Only AnalyticalObject is replaced, so the module keeps the DSV table
                            // names of the standard module.
                            Dimension dimX = LoadCustomDimension(customDimPath);
                            if (dimX != null)
                                module.AnalyticalObject = dimX;
                        }
                        analyticalModules.Add(module);
                    }
                }

                // Priority 1 dimensions come from CubesDimensions rather than the repository
                // standard list; LoadCustomDimensions can still replace them by ID later in
                // DeployAnalysisDimensions.
                var cDim = CubesDimensions.Where(cd => cd is DimensionModule && (cd as DimensionModule).Priority == 1);
                foreach (ModuleCore cdModule in cDim)
                {
                    AnalyticalModule module = cdModule.GetModuleAnalyticalDataSourceViewTables(@global.Instance.Language, @global.Instance.IsTranslateNeeded(), true);
                    if (!module.IsNull())
                        analyticalModules.Add(module);
                }

                return analyticalModules;
            }
            catch (ModuleCoreException bi4Ex)
            {
                throw new ModuleCoreException("ERROR_69", bi4Ex.Message4BI(), bi4Ex, "DeployAnalysisWorker.GetDimensionAnalysticalObject", "");
            }
            catch (Exception mgException)
            {
                throw new BI4Exception("ERROR_69",mgException.Message,mgException, "DeployAnalysisWorker.GetDimensionAnalysticalObject");
            }            
        }

        /// <summary>
        /// Fills the data source view tables of each module in list order, logging INFO_58 with the
        /// object name; the first false from the connector stops the loop, leaving earlier modules
        /// filled.
        /// </summary>
        private bool FillDataSourceView(List<AnalyticalModule> analyticalModules)
        {
            foreach (AnalyticalModule analysticalModule in analyticalModules)
            {
                logger.LogInfo("INFO_58", new[] { analysticalModule.AnalyticalObject.Name.ToString() });

                if (!(AnalysisConnector as IAnalysisDatabaseConnector).FillDatasourceViews(analysticalModule.AnalyticalDsvTableName, Instance.WarehouseDataSource))
                    return false;
            }
            return true;
        }

        private bool ChangeGlobalDimensionsName(List<AnalyticalModule> analyticalModules)
        {
            // Financial dimensions are matched by the ID pattern "Financial Dimension N", item
            // dimensions by "Item Dimension N".
            return ChangeDimensionsName(analyticalModules, Instance.GlobalFinancialDimensions.ToList(), "Financial Dimension");
        }

        private bool ChangeItemDimensionsName(List<AnalyticalModule> analyticalModules)
        {
            return ChangeDimensionsName(analyticalModules, Instance.GlobalItemDimensions.ToList(), "Item Dimension");
        }

        /// <summary>
        /// Renames numbered placeholder dimensions to user-defined names. Blank names are filtered
        /// out first, then index i in the remaining list maps to the dimension ID dimSearchString +
        /// " " + (i + 1). Example: globals [A, blank, C] filter to [A, C], so A renames "Financial
        /// Dimension 1" and C renames "Financial Dimension 2". Each rename is sent to the connector
        /// with old and new name; a false result returns false.
        /// </summary>
        private bool ChangeDimensionsName(List<AnalyticalModule> analyticalModules, List<CompanyObject> globalDimensions, string dimSearchString)
        {
            try
            {
                var positiveGlobalDims = globalDimensions.Where(x => !string.IsNullOrWhiteSpace(x.Name)).ToList();

                for (int i = 0; i < positiveGlobalDims.Count(); i++)
                {
                    // An entry also needs a non-empty Code and a Type other than "" and "-1"; an
                    // entry failing this still uses up its index, so the next valid entry does not
                    // move down into it.
                    if (positiveGlobalDims[i] != null && positiveGlobalDims[i].Code != "" && positiveGlobalDims[i].Name != ""
                        && positiveGlobalDims[i].Type != "-1" && positiveGlobalDims[i].Type != "")
                    {
                        //Fetch financial or item dimension and change its name to what user specified in customization tool
                        AnalyticalModule module = null;
                        // SingleOrDefault throws when two modules share the ID, and the catch
                        // below turns that into ERROR_164.
                        module = analyticalModules.SingleOrDefault(am => am.AnalyticalObject.ID.Equals(dimSearchString + " " + (i + 1).ToString()));

                        if (module != null && module.AnalyticalObject != null)
                        {
                            string oldName = module.AnalyticalObject.Name;

                            // The user name passes through DBAnalysisValidName before it becomes
                            // the dimension name; oldName is kept so the connector can update
                            // translations that refer to it.
                            module.AnalyticalObject.Name = positiveGlobalDims[i].Name.DBAnalysisValidName();

                            //  change in cubes
                            if (!(AnalysisConnector as IAnalysisDatabaseConnector).ChangeTranslationsINGlobalDim(module.AnalyticalObject as Dimension, oldName, module.AnalyticalObject.Name))
                                return false;
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_164", ex.Message4BI(), ex, "DeployAnalysisWorker.ChangeItemDimensionsName");
            }
        }

        /// <summary>
        /// Loads every *.dim file under SSAS_Custom_Objects at any depth and with any file name,
        /// unlike GetCustomDimPath; files that fail to load are skipped. A missing folder gives an
        /// empty list.
        /// </summary>
        private List<Dimension> LoadCustomDimensions()
        {
            var customDimensions = new List<Dimension>();

            var cusDimFolder = FileHelper.GetFolderByModuleType(InstanceFolderType.SSAS_Custom_Objects, Instance.InstancePath);

            if (!FileSystemProxy.DirectoryExists(cusDimFolder))
                return customDimensions;

            var files = FileSystemProxy.EnumerateFiles(cusDimFolder, "*.dim", SearchOption.AllDirectories).ToList();

            if (files != null)
            {
                foreach (string f in files)
                {
                    Dimension dimX = LoadCustomDimension(f);
                    if (dimX != null)
                        customDimensions.Add(dimX);
                }
            }

            return customDimensions;
        }

        /// <summary>
        /// Derives the DSV tables a custom dimension needs from its attribute key column bindings.
        /// Each TableID is split at the first underscore; a prefix containing HELP, ignoring case,
        /// maps to schema help, one containing DIM to schema dim, and any other prefix is ignored.
        /// Example: "dim_Customer_Group" gives "dim.Customer_Group". HELP is tested first, and
        /// duplicates are added once.
        /// </summary>
        private List<string> GetDsvTableNameForDimension(Dimension dim)
        {
            List<string> dsvTableNameList = new List<string>();
            foreach (var attr in dim.Attributes)
            {
                foreach (DataItem item in attr.KeyColumns)
                {
                    if (item.Source is ColumnBinding)
                    {
                        var bending = item.Source as ColumnBinding;
                        string[] dsvTableNameResult = bending.TableID.Split(new char[] { '_' }, 2);
                        if (dsvTableNameResult.Length == 2)
                        {
                            string tableName = string.Empty;
                            if (dsvTableNameResult[0].ToUpper().Contains("HELP"))
                            {
                                tableName = $"help.{dsvTableNameResult[1]}";
                                if (!dsvTableNameList.Contains(tableName))
                                    dsvTableNameList.Add(tableName);
                            }
                            else if (dsvTableNameResult[0].ToUpper().Contains("DIM"))
                            {
                                tableName = $"dim.{dsvTableNameResult[1]}";
                                if (!dsvTableNameList.Contains(tableName))
                                    dsvTableNameList.Add(tableName);
                            }
                        }
                    }
                }
            }

            return dsvTableNameList;
        }

        /// <summary>
        /// Collects module dimensions, overlays custom .dim files by ID, fills the DSV tables,
        /// applies user names to financial and item dimensions, then adds each dimension to the
        /// database. The first false stops the run, and a failed add also shows ERROR_170 with the
        /// dimension name.
        /// </summary>
        private bool DeployAnalysisDimensions()
        {
            logger.LogInfo("INFO_78", true);

            var analysticalModules = GetDimensionAnalyticalObjects();
            var customDimensions = LoadCustomDimensions();

            foreach (Dimension dim in customDimensions)
            {
                // Custom dimensions carry no module, so their DSV tables are derived from the
                // dimension's own bindings.
                var dsvTableNameList = GetDsvTableNameForDimension(dim);

                AnalyticalModule analyticalDimModule = new AnalyticalModule() { AnalyticalObject = dim, AnalyticalDsvTableName = dsvTableNameList };

                // A custom dimension whose ID matches a module dimension replaces it at the same
                // position; one with a new ID is appended.
                AnalyticalModule resultDimModule = analysticalModules.FirstOrDefault(x => x.AnalyticalObject.ID == analyticalDimModule.AnalyticalObject.ID);

                if (resultDimModule != null)
                {
                    // Replacing at the same index keeps the list order, which the sort below uses
                    // as its tie-break.
                    int index = analysticalModules.IndexOf(resultDimModule);
                    analysticalModules.RemoveAt(index);
                    analysticalModules.Insert(index, analyticalDimModule);
                }
                else
                    analysticalModules.Add(analyticalDimModule);
            }

            if (!FillDataSourceView(analysticalModules))
                return false;

            // change global dimension names with new user-defined names
            if (!ChangeGlobalDimensionsName(analysticalModules))
                return false;
            if (!ChangeItemDimensionsName(analysticalModules))
                return false;

            // Sorts the ID "Date" first (true sorts before false in descending order), then
            // dimensions with a null Description, then the rest, each group keeping list order
            // because LINQ ordering is stable. Example: [Customer with a description, Item with
            // none, Date] becomes [Date, Item, Customer].
            var listOfDim = analysticalModules.Select(am => am.AnalyticalObject as Dimension).OrderByDescending(x => x.ID == "Date").ThenByDescending(x => x.Description == null).ToList(); // Load date dimensions first

            foreach (Dimension myDim in listOfDim)
            {
                logger.LogInfo("INFO_59", true, new [] { myDim.Name});
                
                if (!(AnalysisConnector as IAnalysisDatabaseConnector).AddDimensions(myDim))
                {
                    logger.ShowError("ERROR_170", new[] { myDim.Name });
                    return false;
                }
            }           
            return true;
        }
        #endregion  

        #region Custom CUBES Methods
        /// <summary>
        /// Converts cube modules into analytical modules using the global language and translation
        /// flags, and keeps the source module on each result so its translations can be applied
        /// later. Modules that return null or have no analytical object are dropped.
        /// </summary>
        private List<AnalyticalModule> GetAnalysisCubeTransformation(IEnumerable<ModuleCore> singleCubes)
        {
            //global costumzied dimensions are not in modules
            List<AnalyticalModule> officialCubeAnalysticalModules = new List<AnalyticalModule>();
            foreach (ModuleCore module in singleCubes)
            {
                var analysticalModule = module.GetModuleAnalyticalDataSourceViewTables(@global.Instance.Language, @global.Instance.IsTranslateNeeded(), true);
                if (analysticalModule != null && analysticalModule.AnalyticalObject != null)
                {
                    analysticalModule.Module = module;
                    officialCubeAnalysticalModules.Add(analysticalModule);
                }
            }

            return officialCubeAnalysticalModules;
        }

        /// <summary>
        /// Folds each merge-with cube into the single cube with the same ID: both are serialized to
        /// XML, combined by XmlUtil.MergeXmls with the merging cube passed first, and loaded back
        /// as one Cube. The merged cube is translated with the merging module's dimension and
        /// module translations when translation is needed, and gains the merging module's DSV
        /// tables. A merge cube with no matching ID is dropped. The multi list is emptied and the
        /// single list instance is returned.
        /// </summary>
        private List<AnalyticalModule> MergeCubeModules(List<AnalyticalModule> analyticalSingleModules, List<AnalyticalModule> analyticalMultiModules)
        {
            var translationProvider = AnalysisConnector as IAnalysisDatabaseConnector;

            //traverse each itme in the mergewith and merge them in singlecube
            while (analyticalMultiModules.Count > 0)
            {
                var resultModule = analyticalSingleModules.FirstOrDefault(cmm => cmm.AnalyticalObject.ID == analyticalMultiModules[0].AnalyticalObject.ID);

                var merge = analyticalMultiModules[0];
                merge.TranslatedXml = (ResourceLoader.WriteObj2Stream(analyticalMultiModules[0].AnalyticalObject) as MemoryStream).WriteToString();

                if (resultModule != null)
                {
                    resultModule.TranslatedXml = (ResourceLoader.WriteObj2Stream(resultModule.AnalyticalObject) as MemoryStream).WriteToString();

                    XmlUtil xmlCombiner = new XmlUtil(merge.TranslatedXml.ToMemoryStream(), resultModule.TranslatedXml.ToMemoryStream());

                    var mergedStream = xmlCombiner.MergeXmls();

                    var mergedCube = ResourceLoader.LoadAnalyticalXml<Cube>(mergedStream);

                    if (Instance.IsTranslateNeeded())
                    {
                        //get global and this element translations
                        //single translation
                        translationProvider.TranslateCubeCommands(mergedCube, (merge.Module as CubeModule).GetDimensionTranslations(@global.Instance.Language));
                        //multi translations
                        translationProvider.TranslateCubeCommands(mergedCube, (merge.Module as CubeModule).ModuleTranslations);
                    }

                    resultModule.AnalyticalDsvTableName.AddRange(analyticalMultiModules[0].AnalyticalDsvTableName);
                    //Unpack the merged cube models
                    resultModule.AnalyticalObject = mergedCube;
                    //use this for serialization
                    resultModule.TranslatedXml = (ResourceLoader.WriteObj2Stream(mergedCube) as MemoryStream).WriteToString();
                }
                // Removing from the front ends the loop once every merge module is handled,
                // matched or not.
                analyticalMultiModules.RemoveAt(0);
            }

            return analyticalSingleModules;
        }

        //deploy custom and official cubes.
        //if added as wizard then create an empty Link cube that will be created at end of a process
        //else fill with option and if added as wizard then create an empty Link cube that will be created at end of a process
        private bool DeployAnalysisCubes(bool NeedsToAddAnalysisPart)
        {
            var translationProvider = AnalysisConnector as IAnalysisDatabaseConnector;

            logger.LogInfo("INFO_79", true);

            var officialCubeAnalysticalModules = new List<AnalyticalModule>();
            // Cubes with a MergeWith value are left out here and merged into these below; the
            // BI4Profiler.xml cube is excluded from the deploy altogether.
            var singleCubes = CubesDimensions.Where(cd => cd is CubeModule && (cd as CubeModule).MergeWith == null && cd.AnalysisFile != "BI4Profiler.xml");

            officialCubeAnalysticalModules = GetAnalysisCubeTransformation(singleCubes);

            var mergedCubeAnalysticalModules = new List<AnalyticalModule>();
            var mergeCubes = CubesDimensions.Where(cd => cd is CubeModule && (cd as CubeModule).MergeWith != null);

            mergedCubeAnalysticalModules = GetAnalysisCubeTransformation(mergeCubes);

            officialCubeAnalysticalModules = MergeCubeModules(officialCubeAnalysticalModules, mergedCubeAnalysticalModules);

            #region custom cube code
            var customCubePath = Path.Combine(Instance.InstancePath, "5 Cubes (SSAS)");
            var cubefiles = FileSystemProxy.EnumerateFiles(customCubePath, "*.cube", SearchOption.AllDirectories).ToList();

            var customCubeAnalysticalModules = new List<AnalyticalModule>();
            foreach (string f in cubefiles)
            {
                Cube customCube = LoadCustomCube(f);

                var dsvTableNameList = new List<string>();
                foreach (MeasureGroup m in customCube.MeasureGroups)
                {
                    // A measure group without partitions takes them from the sibling .partitions
                    // file, for example "...\Sales.cube" reads "...\Sales.partitions". The file is
                    // loaded with a map of every measure group ID to name, and partitions and
                    // aggregation designs are copied only when the file's cube ID matches this
                    // cube's ID and only into the measure group with the same ID. The file is
                    // loaded again for each such measure group.
                    if (m.Partitions.Count < 1)
                    {
                        string partitionFilePath = f;
                        int position = partitionFilePath.IndexOf(".cube");
                        string partitionFilePrefix = partitionFilePath.Substring(0, position);
                        string partitionFilePostfix = partitionFilePrefix + ".partitions";
                        var partitionData = new Dictionary<string, string>();
                        foreach (MeasureGroup m2 in customCube.MeasureGroups)
                        {
                            partitionData.Add(m2.ID, m2.Name);
                        }
                        Cube tempPartitionModule = LoadCustomCubePartition(partitionFilePostfix, partitionData);
                        // Spaces are removed and both IDs are upper-cased, so "Sales Cube" matches
                        // "salescube".
                        string tmpID = tempPartitionModule.ID.Replace(" ", "");
                        string customID = customCube.ID.Replace(" ", "");
                        if (customID.ToUpper() == tmpID.ToUpper())
                        {
                            foreach (var partitionMeasureGroup in tempPartitionModule.MeasureGroups)
                            {
                                if (m.ID == partitionMeasureGroup.ID)
                                {
                                    for (int i = 0; i < partitionMeasureGroup.Partitions.Count; i++)
                                    {
                                        if (partitionMeasureGroup.Partitions[i] != null)
                                        {
                                            m.Partitions.Add(partitionMeasureGroup.Partitions[i]);
                                        }
                                    }
                                    for (int i = 0; i < partitionMeasureGroup.AggregationDesigns.Count; i++)
                                    {
                                        if (partitionMeasureGroup.AggregationDesigns[i] != null)
                                        {
                                            m.AggregationDesigns.Add(partitionMeasureGroup.AggregationDesigns[i]);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Every measure group's measures add their tables whether or not partitions
                    // were loaded above; names are split at the first underscore, duplicates are
                    // skipped, and bindings other than column or row bindings add nothing.
                    foreach (Microsoft.AnalysisServices.Measure measure in m.Measures)
                    {
                        if (measure.Source.Source is ColumnBinding)
                        {
                            var bending = measure.Source.Source as ColumnBinding;
                            string[] dsvTableNameResult = bending.TableID.Split(new char[] { '_' }, 2);
                            if (dsvTableNameResult.Length == 2)
                            {
                                // Measure tables keep their own prefix as the schema, as the
                                // data source view fill reads them. For example
                                // "fact_Sales_Line" becomes "fact.Sales_Line".
                                var tableName = $"{dsvTableNameResult[0]}.{dsvTableNameResult[1]}";
                                if (!dsvTableNameList.Contains(tableName))
                                    dsvTableNameList.Add(tableName);
                            }
                        }
                        else if (measure.Source.Source is RowBinding)
                        {
                            var bending = measure.Source.Source as RowBinding;
                            string[] dsvTableNameResult = bending.TableID.Split(new char[] { '_' }, 2);
                            if (dsvTableNameResult.Length == 2)
                            {
                                var tableName = $"{dsvTableNameResult[0]}.{dsvTableNameResult[1]}";
                                if (!dsvTableNameList.Contains(tableName))
                                    dsvTableNameList.Add(tableName);
                            }
                        }
                    }
                }

                // A custom cube's module has no Module set unless it replaces an official cube
                // below, so custom-only cubes skip the per-module translation in the deploy loop.
                AnalyticalModule module = new AnalyticalModule() { AnalyticalObject = customCube, AnalyticalDsvTableName = dsvTableNameList };

                //sort, Measure cube for link should be last
                if (customCube.Description == CustomizationObjectEnums.GetEnumDescription(CustomizationType.VirtualCube))
                    customCubeAnalysticalModules.Add(module);

                else
                {
                    // A custom cube whose ID matches an official cube replaces it in the same
                    // position and takes its module, so it is translated as that cube is. Any
                    // other custom cube is appended.
                    if (officialCubeAnalysticalModules.Select(x => x.AnalyticalObject.ID).Contains(module.AnalyticalObject.ID))
                    {
                        // IDs are compared case sensitively; the replacing custom cube takes over
                        // the official cube's module so it is translated as that cube was.
                        var index = officialCubeAnalysticalModules.Select(x => x.AnalyticalObject.ID).ToList().IndexOf(module.AnalyticalObject.ID);

                        module.Module = officialCubeAnalysticalModules[index].Module;
                        officialCubeAnalysticalModules.RemoveAt(index);
                        officialCubeAnalysticalModules.Insert(index, module);
                    }
                    else
                        officialCubeAnalysticalModules.Add(module);
                }
            }

            if (customCubeAnalysticalModules.Any())
                officialCubeAnalysticalModules.AddRange(customCubeAnalysticalModules);

            #endregion

            // For each cube the steps run in this order: translations, DSV fill, global financial
            // and item dimension translations, partitions, then AddCube. Global dimension entries
            // with blank names are filtered out, as in ChangeDimensionsName.
            foreach (var analysticalModule in officialCubeAnalysticalModules)
            {
                logger.LogInfo("INFO_81", new[] { analysticalModule.AnalyticalObject.Name.ToString() });

                // Only cubes holding a CubeModule are translated, that is official cubes and
                // custom cubes that replaced one; dimension translations are applied before the
                // module's own translations.
                if (Instance.IsTranslateNeeded() && analysticalModule.Module is CubeModule)
                {
                    //get each cube attached dimensions
                    if (!translationProvider.TranslateCubeCommands(analysticalModule.AnalyticalObject as Cube, (analysticalModule.Module as CubeModule).GetDimensionTranslations(@global.Instance.Language)))
                        return false;
                    //get each cube own multi translations
                    if (!translationProvider.TranslateCubeCommands(analysticalModule.AnalyticalObject as Cube, (analysticalModule.Module as CubeModule).ModuleTranslations))
                        return false;
                }
                if (!translationProvider.FillDatasourceViews(analysticalModule.AnalyticalDsvTableName, Instance.WarehouseDataSource))
                    return false;

                if (!translationProvider.TranslateGlobalDimInCubes(analysticalModule.AnalyticalObject as Cube, Instance.GlobalFinancialDimensions.Where(x => !string.IsNullOrWhiteSpace(x.Name)).ToList()))
                    return false;
                if (!translationProvider.TranslateItemDimInCubes(analysticalModule.AnalyticalObject as Cube, Instance.GlobalItemDimensions.Where(x => !string.IsNullOrWhiteSpace(x.Name)).ToList()))
                    return false;

                // Partitions are added only on a pass that asks for them and only when the helper
                // allows it for the instance's SSIS edit setting, process type and server edition
                // and version; in the linked-cube flow that is the second pass.
                if (NeedsToAddAnalysisPart && RenveRex.Utility.SSIS.Helper.CanUseAnalysisPartition(Instance.IsSSISEditPFEnabled, Instance.ProcessType, Instance.AnalysisDataSource.ServerEdition, Instance.AnalysisDataSource.ServerVersion))
                {
                    if (!ManagePartitions(analysticalModule.AnalyticalObject as Cube))
                        return false;
                }
                if (!translationProvider.AddCube(analysticalModule.AnalyticalObject as Cube))
                    return false;
            }
            return true;
        }


        /// <summary>
        /// Looks up the configured partitions for this cube ID in Instance.BI4CubePartitions; no
        /// entry leaves the cube unchanged and returns true. BI4Exceptions are rethrown with the
        /// same fields, while any other error is logged as ERROR_1036 with the cube ID and turns
        /// into false.
        /// </summary>
        private bool ManagePartitions(Cube _cube)
        {
            try
            {
                var cube = Instance.BI4CubePartitions.Where(l => l.CubeId == _cube.ID).FirstOrDefault();
                if (cube != null)
                {
                    AddRemovePartitions(cube.MeasureGroups, _cube, true);
                }

            }
            catch (BI4Exception bi4ex)
            {
                throw new BI4Exception(bi4ex.Code, bi4ex.Message4BI(), bi4ex.InnerException, bi4ex.MethodName);
            }
            catch (Exception ex)
            {
                logger.LogFullError("ERROR_1036", ex.Message, ex.StackTrace, new[] { _cube.ID });
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds configured partitions to each measure group that has a matching entry, then runs
        /// removal on every measure group of the cube, including those without configuration.
        /// </summary>
        private void AddRemovePartitions(List<RenveRex.Model.General.AnalysisDatabase.Partition.CustomAnalysisMeasureGroup> BI4MeasureGroups, Cube _cube, bool isSubfolder)
        {
            try
            {
                foreach (MeasureGroup _itemMG in _cube.MeasureGroups)
                {
                    var MeasureGroup = BI4MeasureGroups.Where(l => l.MGId == _itemMG.ID).FirstOrDefault();

                    if (MeasureGroup != null)
                    {
                        MeasureGroupAddPartitions(_itemMG, MeasureGroup);
                    }
                }

                foreach (MeasureGroup _mg in _cube.MeasureGroups)
                {
                    MeasureGroupRemovePartitions(_mg);
                }
            }
            catch (BI4Exception bi4Ex)
            {
                throw bi4Ex;
            }
        }

        /// <summary>
        /// With more than one partition, removes the first partition whose ID equals the measure
        /// group ID; a measure group with a single partition keeps it. The break ends the
        /// enumeration right after the removal. Errors become ERROR_1039.
        /// </summary>
        private void MeasureGroupRemovePartitions(MeasureGroup _itemMG)
        {
            try
            {
                if (_itemMG.Partitions.Count > 1)
                {
                    foreach (Microsoft.AnalysisServices.Partition _itemPar in _itemMG.Partitions)
                    {
                        if (_itemPar.ID == _itemMG.ID)
                        {
                            _itemMG.Partitions.Remove(_itemPar);
                            break;
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_1039", ex.Message, ex.InnerException, "DeployAnalysisWorker.MeasureGroupRemovePartitions");
            }
        }

        /// <summary>
        /// Creates one query-bound partition for each configured partition that has a non-empty
        /// query, reusing the DataSourceViewID of the measure group's first existing partition.
        /// Partitions are numbered from 01 in enumeration order. Failures become ERROR_1031, with
        /// cube, measure group and partition IDs in the message.
        /// </summary>
        private void MeasureGroupAddPartitions(MeasureGroup _itemMG, RenveRex.Model.General.AnalysisDatabase.Partition.CustomAnalysisMeasureGroup MeasureGroup)
        {
            int OriginalPartitionvalue = 0;
            string PartitionName = string.Empty;


            List<int> partitionvaluelist = new List<int>();
            int p = 1;
            try
            {
                DateTime date = MeasureGroup.PartitionDate;
                date = date.Date;
                OriginalPartitionvalue = Convert.ToInt32(date.ToString("yyyyMMdd"));
                foreach (var Partition in MeasureGroup.Partitions.Where(l => string.IsNullOrEmpty(l.PartitionQuery) == false))
                {

                    string partitiontype = "";
                    string partitionvalue = "";
                    int P_PartitionVal = 0;
                    // For date measure groups other than Archive, StringHelper splits the
                    // partition value into a type part and a number; Convert.ToInt32 throws when
                    // the number part is not an integer, which the catch reports as ERROR_1031.
                    if (Partition.PartitionID != "Archive" && MeasureGroup.IsDate == true)
                    {
                        partitiontype = Utility.StringHelper.GetpartitionType(Partition.PartitionValue);
                        partitionvalue = Utility.StringHelper.GetpartitionValue(Partition.PartitionValue);
                        P_PartitionVal = Convert.ToInt32(partitionvalue);
                    }
                    // Examples: in a date measure group, partition 2 with ID Monthly, number 6 and
                    // an empty type part gives "02_Monthly_6", and Archive gives "02_Archive"; a
                    // non-date group gives "02_Monthly".
                    PartitionName = MeasureGroup.IsDate == true ? $"{p.ToString("00")}_{Partition.PartitionID}{(Partition.PartitionID == "Archive" ? "" : "_" + P_PartitionVal.ToString())}{partitiontype}" : $"{p.ToString("00")}_{Partition.PartitionID}";
                    logger.LogInfo("INFO_1005", new[] { _itemMG.Parent.ID, _itemMG.ID, PartitionName });
                    // The first partition's source must be a DsvTableBinding or the cast throws;
                    // new partitions are appended after it, so index 0 stays the original
                    // partition on each iteration.
                    DsvTableBinding tableBinding = (DsvTableBinding)_itemMG.Partitions[0].Source;
                    if (MeasureGroup.IsDate == true)
                    {
                        partitionvaluelist.Add(P_PartitionVal);
                    }

                    QueryBinding objQueryBinding = new QueryBinding(tableBinding.DataSourceViewID, Partition.PartitionQuery);

                    var _itemPar = new Microsoft.AnalysisServices.Partition(PartitionName);
                    _itemPar.Source = objQueryBinding;
                    _itemMG.Partitions.Add(_itemPar);
                    logger.LogInfo("INFO_1006", new[] { _itemMG.Parent.ID, _itemMG.ID, PartitionName });
                    p = p + 1;
                }
            }
            catch (Exception ex)
            {
                string exMsg = $"{ex.Message}{Environment.NewLine}Cube Id {_itemMG.Parent.ID}{Environment.NewLine}Measure group Id '{_itemMG.ID}'{Environment.NewLine} Partition Id '{PartitionName}'";
                throw new BI4Exception("ERROR_1031", exMsg, ex.InnerException, "DeployAnalysisWorker.MeasureGroupAddPartitions");
            }
        }

        /// <summary>
        /// Reads the .partitions XML three levels deep and, for each MeasureGroup whose second
        /// child is not Name, inserts a Name element after its first child, taking the value from
        /// mesgGroupData keyed by that first child's text. The file is saved back before being
        /// deserialized as a Cube, so once names are inserted later loads leave those groups alone.
        /// Any failure becomes ERROR_572.
        /// </summary>
        private Cube LoadCustomCubePartition(string path, Dictionary<string, string> mesgGroupData)
        {
            Cube cube = new Cube();
            try
            {
                System.Xml.XmlDocument _xmlDoc = new System.Xml.XmlDocument();
                _xmlDoc.Load(path);
                System.Xml.XmlNodeList _root = _xmlDoc.ChildNodes;
                foreach (XmlNode _x in _root)
                {
                    XmlNodeList _c = _x.ChildNodes;
                    foreach (XmlNode _y in _c)
                    {
                        XmlNodeList _cy = _y.ChildNodes;
                        foreach (XmlNode _z in _cy)
                        {
                            if (_z.Name == "MeasureGroup")
                            {
                                XmlNodeList _cz = _z.ChildNodes;
                                if (_cz[1].Name != "Name")
                                {
                                    foreach (KeyValuePair<string, string> _item in mesgGroupData)
                                    {
                                        if (_item.Key == _cz[0].InnerText)
                                        {
                                            System.Xml.XmlElement _newElem = _xmlDoc.CreateElement("Name", null);
                                            _newElem.InnerXml = _item.Value;
                                            XmlNode _myRefNode = _z;
                                            _z.InsertAfter(_newElem, _myRefNode.FirstChild);
                                        }

                                    }
                                }
                            }
                        }
                    }
                }
                _xmlDoc.Save(path);

                using (TextReader reader = new StreamReader(path))
                {
                    using (XmlReader xmlReader = XmlReader.Create(reader))
                    {
                        cube = Microsoft.AnalysisServices.Utils.Deserialize(xmlReader, cube) as Cube;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_572", ex.Message4BI(), ex.InnerException, "DeployAnalysis.LoadCustomCubePartition");
            }
            return cube;
        }

        /// <summary>
        /// Builds a link cube from the cube IDs in the link object: an existing link .cube file
        /// contributes its cube when its ID is in the list, then each ID is read from the server
        /// through GetCubeSSAS. With no cubes found it returns false. The new MOLAP cube links
        /// measure groups, clones dimensions and copies MDX commands, calculation properties and
        /// languages, then is written as &lt;name&gt;.cube next to a &lt;name&gt;.partitions file.
        /// Errors are rethrown as a plain Exception carrying only the message.
        /// </summary>
        private bool CreateAnalysisLinkCubeFile(string path, CubeLinkObject cubeDetail)
        {
            try
            {
                List<Cube> lstcube = new List<Cube>();
                DataSourceView dsv = new DataSourceView();
                string customCubePath = Path.Combine(Instance.InstancePath, "5 Cubes (SSAS)");
                string targetCubefile = Path.Combine(customCubePath, cubeDetail.CubeLinkObjectfileName + ".cube");

                if (FileSystemProxy.FileExists(targetCubefile))
                {
                    Cube objcube = new Cube();
                    objcube = LoadCustomCube(targetCubefile);
                    if (objcube != null)
                    {
                        foreach (string item in cubeDetail.CubeLinkObjectID)
                        {
                            if (objcube.ID == item)
                            {
                                lstcube.Add(objcube);
                            }
                        }
                    }
                }

                foreach (string item in cubeDetail.CubeLinkObjectID)
                {
                    Cube objcube = new Cube();
                    objcube = (AnalysisConnector as IAnalysisDatabaseConnector).GetCubeSSAS(item);

                    if (objcube != null)
                    {
                        if (!lstcube.Contains(objcube))
                        {
                            lstcube.Add(objcube);
                        }
                    }
                }

                if (lstcube.Count == 0)
                {
                    return false;
                }

                /*  Create a new cube */
                Cube cube = new Cube(cubeDetail.CubeLinkObjectfileName, cubeDetail.CubeLinkObjectfileName);
                cube.Description = CustomizationObjectEnums.GetEnumDescription(CustomizationType.VirtualCube);
                dsv = new DataSourceView("RenveRex");
                dsv.Schema = new System.Data.DataSet();
                cube.Source = new DataSourceViewBinding(dsv.ID);
                cube.StorageMode = StorageMode.Molap;
                cube.Description = CustomizationObjectEnums.GetEnumDescription(CustomizationType.VirtualCube);
                MdxScript mdxs = cube.MdxScripts.Add("MdxScript");
                foreach (Cube c in lstcube)
                {
                    foreach (MeasureGroup mg in c.MeasureGroups)
                    {
                        // The first measure group with a given ID wins; each linked group gets a
                        // MeasureGroupBinding to its source cube and data source view before
                        // LinkMeasureGroup.
                        MeasureGroup m = cube.MeasureGroups.Find(mg.ID);
                        if (m == null)
                        {
                            mg.Source = new MeasureGroupBinding(c.Source.DataSourceViewID, c.ID, mg.ID);
                            cube.LinkMeasureGroup(mg, c.Source.DataSourceViewID);
                        }
                    }
                    foreach (CubeDimension cd in c.Dimensions)
                    {
                        CubeDimension m = cube.Dimensions.Find(cd.ID);
                        if (m == null)
                        {
                            // Dimensions are cloned and added only when no dimension with the same
                            // ID is present, so the first source cube's copy is kept.
                            cube.Dimensions.Add(cd.Clone());
                        }
                    }

                    foreach (MdxScript script in c.MdxScripts)
                    {
                        foreach (Command command in script.Commands)
                        {
                            if (!cube.MdxScripts[script.ID].Commands.Contains(command))
                            {
                                cube.MdxScripts[script.ID].Commands.Add(command.Clone());
                            }
                        }
                    }
                    // Calculation properties are read only from each source cube's first script
                    // and rebuilt with reference, type, measure group, display folder and one
                    // translation per language before being added to the new cube's first script.
                    foreach (CalculationProperty calculationProperty in c.MdxScripts[0].CalculationProperties)
                    {
                        CalculationProperty newCalculationProperty = new CalculationProperty(calculationProperty.CalculationReference, calculationProperty.CalculationType);
                        newCalculationProperty.AssociatedMeasureGroupID = calculationProperty.AssociatedMeasureGroupID;
                        newCalculationProperty.DisplayFolder = calculationProperty.DisplayFolder;
                        foreach (Translation trans in calculationProperty.Translations)
                        {
                            Translation nTrans = new Translation(trans.Language, trans.Caption);
                            if (!newCalculationProperty.Translations.Contains(trans.Language))
                            {
                                newCalculationProperty.Translations.Add(nTrans.Clone());
                            }
                        }
                        if (!cube.MdxScripts[0].CalculationProperties.Contains(newCalculationProperty))
                        {
                            cube.MdxScripts[0].CalculationProperties.Add(newCalculationProperty.Clone());
                        }
                    }

                    // The link cube gets one translation per language found on any source cube,
                    // each captioned with the link cube's own name.
                    foreach (Translation trans in c.Translations)
                    {
                        if (!cube.Translations.Contains(trans.Language))
                        {
                            cube.Translations.Add(trans.Language, cube.Name);
                        }
                    }
                }

                // FileMode.Create replaces any file of the same name; this is the file
                // DeployAnalysisCubes later loads as a VirtualCube.
                System.IO.Stream data = RenveRex.Utility.Serialization.DynamicUdmSerializer.Serialize(cube);
                using (System.IO.FileStream file = new System.IO.FileStream(customCubePath + "\\" + cubeDetail.CubeLinkObjectfileName + ".cube", System.IO.FileMode.Create, System.IO.FileAccess.Write))
                {
                    data.CopyTo(file);
                }

                // The .partitions file holds a cube with only the ID, so LoadCustomCubePartition
                // matches it but finds no measure groups to copy partitions from.
                Cube objcubeP = new Cube();
                objcubeP.ID = cube.ID;
                System.IO.Stream dataP = RenveRex.Utility.Serialization.DynamicUdmSerializer.Serialize(objcubeP);
                using (System.IO.FileStream file = new System.IO.FileStream(customCubePath + "\\" + cubeDetail.CubeLinkObjectfileName + ".partitions", System.IO.FileMode.Create, System.IO.FileAccess.Write))
                {
                    dataP.CopyTo(file);
                }
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

        }

        /// <summary>
        /// Deserializes a .cube file and clears any cube permissions it carries, so none of the
        /// file's permissions reach the deployed cube. Only XmlSerializationException is converted,
        /// to ERROR_571; other exceptions propagate as they are.
        /// </summary>
        private Cube LoadCustomCube(string path)
        {
            Cube cube = new Cube();
            try
            {
                using (TextReader reader = FileSystemProxy.GetStreamReader(path))
                {
                    using (XmlReader xmlReader = XmlReader.Create(reader))
                    {
                        cube = Microsoft.AnalysisServices.Utils.Deserialize(xmlReader, cube) as Cube;
                        if (cube != null && cube.CubePermissions != null && cube.CubePermissions.Count > 0)
                        {
                            cube.CubePermissions.Clear();
                        }
                    }
                }
            }
            catch (XmlSerializationException ex)
            {
                throw new BI4Exception("ERROR_571", ex.Message4BI(), ex.InnerException, "DeployAnalysis.LoadCustomCube");
            }
            return cube;
        }

        #endregion


        #endregion
    }
}
