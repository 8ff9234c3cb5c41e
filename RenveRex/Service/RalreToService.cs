using RenveRex.ADF.Model.Helpers.DB;
using RenveRex.Data.Module;
using RenveRex.Model;
using RenveRex.Model.AccountingPeriod;
using RenveRex.Model.Interface;
using RenveRex.Model.Interface.Services;
using RenveRex.Model.Nav;
using RenveRex.SqlConnector.Database.Dynamics;
using RenveRex.Utility;
using RenveRex.Utility.Common;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.LoggerService;
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace RenveRex.Service
{
    /// <summary>
    /// Exported to MEF as IRalreToService: keeps the open instance (App.Instance) and its file in
    /// the instance folder, its data sources and data versions, and writes its settings to the
    /// warehouse setup.
    /// </summary>
    [Export(typeof(IRalreToService))]
    public class RalreToService : ServiceBase, IRalreToService
    {
        [ImportingConstructor]
        public RalreToService(ILoggerService Logger, IGlobal App, IConnector Connector, IModuleRepository ModuleRepository, ILicenseService LicenseService)
            : base(Logger, App)
        {
            this.Connector = Connector;
            this.ModuleRepository = ModuleRepository;
            this.LicenseService = LicenseService;
        }

        private IConnector Connector { get; set; }
        private IModuleRepository ModuleRepository { get; set; }
        private ILicenseService LicenseService { get; set; }

        /// <summary>What the AX add (GetDynamicsStructure) needs besides the connector and the instance.</summary>
        [Import("LicenseCheck")] private RenveRex.Data.ILicenseCheck LicenseCheck { get; set; }
        [Import] private RenveRex.Data.ILicenseProvider LicenseProvider { get; set; }
        [Import] private AXServerConnector.Model.IAXConnectorFactory AXConnectorFactory { get; set; }

        /// <summary>
        /// The program's run mode (App's AutoProcess export): true for the unattended runs, whose
        /// opened instances then keep their messages from blocking.
        /// </summary>
        [Import("AutoProcess")]
        public bool AutoProcess { get; set; }

        #region Instance file

        /// <summary>
        /// Sets up the instance built in the instance window: its folder and file, the versions and
        /// the licence, and opens it; a licence refused or not to be had is logged and the instance
        /// is not opened.
        /// The window sets no folder; the instance then gets the folder of its name in the working
        /// directory, where the tables-and-columns export looks for it.
        /// Without downloadLicense the licence already at LicensePath (imported) is read.
        /// </summary>
        public void CreateNewInstance(bool downloadLicense = true)
        {
            if (string.IsNullOrEmpty(Instance.InstancePath))
                Instance.InstancePath = Path.Combine(Directory.GetCurrentDirectory(), Instance.Name);
            Directory.CreateDirectory(Instance.InstancePath);
            new Utility.FileManager.FileHelper(Instance.InstancePath).InitInsFolderName();
            Instance.BI4Version = App.RenveRexVersion;
            if (string.IsNullOrEmpty(Instance.LicensePath))
                Instance.LicensePath = Path.Combine(Instance.InstancePath, Instance.Name + ".bi4lic");
            SetDataVersions();
            try
            {
                if (!(downloadLicense ? LicenseService.DownloadLicense() : LicenseService.ReadLicense()))
                    throw new BI4Exception("ERROR_91", "The licence of the new instance was refused! Path: " + Instance.LicensePath, null, "RalreToService.CreateNewInstance");
            }
            catch (BI4Exception ex)
            {
                Logger.LogError(ex.Code, ex.Message4BI(), ex.StackTrace);
                App.IsInstanceOpen = false;
                return;
            }
            SaveInstance();
            App.IsInstanceOpen = true;
        }

        /// <summary>
        /// Reads the instance file and makes it the open instance, with its folder tree (the folders
        /// it lacks made, old folder names renamed), today's date from the time services, its data
        /// versions handed to the modules and its licence read (licence provider and the instance's
        /// modules), as the deploy, process and licence checks expect; with the licence accepted, an
        /// AX instance's sources are read (GetDynamicsStructure) and the merged tables' references
        /// made from their table lists. False,
        /// with the error logged and the previous instance left open, when the file or the licence
        /// is missing, cannot be read or is refused, or the AX read fails (ERROR_78).
        /// </summary>
        public bool OpenInstance(string fullInstanceName)
        {
            return OpenInstance(fullInstanceName, Path.GetDirectoryName(fullInstanceName));
        }

        /// <summary>
        /// As OpenInstance, with the instance folder given apart from the file.
        /// </summary>
        public bool OpenInstance(string fullInstanceName, string instancePath)
        {
            RalreTo previous = Instance;
            try
            {
                RalreTo instance = RalreTo.ReadFile(fullInstanceName);
                instance.InstancePath = instancePath;
                new Utility.FileManager.FileHelper(instancePath).InitInsFolderName();
                instance.ActualDate = TryGetActualDateTime();
                instance.AutoProcess = AutoProcess;
                foreach (Company company in instance.Companies)
                    company.SynchronizeSelectedDimensionIndexes();
                instance.LoadProcessFlows(false);
                instance.LoadProcessFlows(true);
                instance.IsDirty = false;

                Instance = instance;
                SetDataVersions(true);
                if (!LicenseService.ReadLicense())
                    throw new BI4Exception("ERROR_91", "The licence of the instance was refused! Path: " + instance.LicensePath, null, "RalreToService.OpenInstance");
                // The AX sources are read again (table lists, companies) by the AX read, which works
                // on App.Instance; the merged tables' references then follow the table lists read.
                if (Model.Dynamics.AX.AXDataSource.OfInstance(instance).Any())
                {
                    new RenveRex.Service.Instance.GetDynamicsStructure(Connector, Logger, null, App, LicenseCheck, LicenseProvider, AXConnectorFactory).Execute();
                    foreach (DatabaseDataSource ds in instance.DataSources)
                        instance.UpdateDataSourceReferences(ds.ID);
                }
                // A NAV/Business Central source's table list, which the file does not keep, is taken
                // from the cache its read wrote (0 Setup\TableList\<source id>), as the deploy's
                // table registration (DeployStageWorker.InitDBTablesAndColumns) looks its tables up there.
                foreach (NavDatabaseDataSource ds in instance.DataSources.OfType<NavDatabaseDataSource>())
                    ds.TableList = SqlConnector.NavDatabaseConnector.GetCachedTableList(ds, instance) ?? ds.TableList;
                App.IsInstanceOpen = true;
                return true;
            }
            catch (BI4Exception ex)
            {
                Logger.LogError(ex.Code, ex.Message4BI(), ex.StackTrace);
                if (Instance != previous)
                {
                    Instance = previous;
                    // An instance left open gets its versions and its licence back (a refused read
                    // drops the provider's licence, which its deploy and process checks read).
                    if (previous != null && App.IsInstanceOpen)
                    {
                        SetDataVersions(true);
                        LicenseService.ReadLicense();
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Writes the open instance to its file, compressed and encrypted.
        /// </summary>
        public bool SaveInstance()
        {
            if (Instance == null)
                return false;
            if (!Instance.WriteFile())
            {
                Logger.LogError("ERROR_180", "Can not save the instance to file system! Path: " + Instance.InstanceFullName, "");
                return false;
            }
            Instance.IsDirty = false;
            return true;
        }


        /// <summary>
        /// Deletes the open instance's folder and closes the instance; with showWarnin the user
        /// confirms it first.
        /// </summary>
        public void DeleteInstance(bool showWarnin = true)
        {
            if (Instance == null)
                return;
            if (showWarnin && WindowMessage.ShowWarning($"Delete instance '{Instance.Name}' and its folder '{Instance.InstancePath}'?", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                return;

            if (Directory.Exists(Instance.InstancePath))
                Directory.Delete(Instance.InstancePath, true);
            Instance = null;
            App.IsInstanceOpen = false;
        }

        /// <summary>
        /// Makes instanceCopy a new instance in its own folder, with the scripts and files of the
        /// open instance's folder, and saves it there.
        /// </summary>
        public Task CreateInstanceCopyAsync(RalreTo instanceCopy)
        {
            RalreTo source = Instance;
            return Task.Run(() =>
            {
                if (source != null && Directory.Exists(source.InstancePath) && !string.Equals(Path.GetFullPath(source.InstancePath), Path.GetFullPath(instanceCopy.InstancePath), StringComparison.OrdinalIgnoreCase))
                {
                    foreach (string file in Directory.GetFiles(source.InstancePath, "*", SearchOption.AllDirectories))
                    {
                        if (string.Equals(file, source.InstanceFullName, StringComparison.OrdinalIgnoreCase))
                            continue;
                        string target = Path.Combine(instanceCopy.InstancePath, file.Substring(source.InstancePath.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        File.Copy(file, target, true);
                    }
                }

                Instance = instanceCopy;
                SaveInstance();
            });
        }

        #endregion

        #region Data sources

        /// <summary>
        /// Adds a source database to the instance and reads its companies and tables. An AX source
        /// is read and added by the AX add (GetDynamicsStructure), which checks its key against the
        /// licence's source keys first.
        /// </summary>
        public void AddNewDataSource(Object dataSource)
        {
            DatabaseDataSource ds = (DatabaseDataSource)dataSource;
            ds.IntegerID = Instance.DataSources.Count == 0 ? 1 : Instance.DataSources.Max(x => x.IntegerID) + 1;
            if (ds is Model.AX.AXDatabaseDataSource axDataSource)
                new RenveRex.Service.Instance.GetDynamicsStructure(Connector, Logger, new Model.Dynamics.AX.AXDataSourceLegacy(axDataSource, new AXServerConnector.Model.BusinessConnector.AXBusinessConnectorConfig()),
                    App, LicenseCheck, LicenseProvider, AXConnectorFactory).Execute();
            else
            {
                // A Business Central online source is read through the warehouse's extbc_<id> external
                // tables over its lake: for a new one the warehouse is created when it does not exist
                // (as the AX cloud add creates it), the source gets its id and the lake its initial
                // install, then the warehouse its external tables (an edited one keeps its id and tables).
                if (ds.IsCloudSource && !ds.ADF.IsEditDS)
                {
                    IDataWarehouseConnector whConnector = Connector.GetDataWarehouseConnector(Instance.WarehouseDataSource);
                    if (!whConnector.DatabaseExists())
                        whConnector.CreateDatabase();
                    DbScripts.InitializeDataLake(ds, Instance).GetAwaiter().GetResult();
                    string message = DbScripts.CreateExternalDataSource(Instance.WarehouseDataSource.DatabaseName, ds.ADF, whConnector, ds.CloudDataSourceID);
                    if (!string.IsNullOrEmpty(message))
                        throw new InstanceServiceException("ERROR_4a", message, "DbScripts.CreateExternalDataSource");
                }
                Instance.DataSources.Add(ds);

                IDynamicsDatabaseConnector connector = ds is NavDatabaseDataSourceTenat
                    ? (IDynamicsDatabaseConnector)Connector.GetNavDatabaseConnectorTenat(ds)
                    : Connector.GetNavDatabaseConnector(ds);
                using (connector)
                    connector.ReadDynamicsStructure(Instance);
            }

            foreach (Company company in ds.Companies)
                company.DataSourceID = ds.ID;
            Instance.UpdateDataSourceReferences(ds.ID);
            Instance.IsDirty = true;
        }

        /// <summary>
        /// Takes a data source out of the instance. With restoreInstanceData its references are
        /// dropped from the merged tables too, and the instance's session dates are taken again.
        /// </summary>
        public void RemoveDataSource(DatabaseDataSource selectedDataSource, bool restoreInstanceData = true)
        {
            DatabaseDataSource ds = Instance.DataSources.FirstOrDefault(x => x.ID == selectedDataSource.ID);
            if (ds == null)
                return;
            Instance.DataSources.Remove(ds);
            ColorGenerator.ResetColor(ds.Color);

            if (restoreInstanceData)
            {
                foreach (MergedTable table in Instance.MergedTableCollection)
                {
                    table.DataSourceReferences.RemoveAll(r => r.DataSourceID == ds.ID);
                    foreach (MergedColumn column in table.MergedColumns)
                        column.DataSourceReferences?.RemoveAll(r => r.DataSourceID == ds.ID);
                }
                Instance.SaveInstanceSessionDateTimeProperties();
            }
            Instance.IsDirty = true;
        }

        /// <summary>
        /// Adds a Dataverse (CRM) data source to the instance under the next free CRM_ID.
        /// </summary>
        public void AddNewCRMDataSource(Model.Dynamics.AX.CRMDataSource crmDataSource)
        {
            crmDataSource.CRM_ID = Instance.CRMDataSources.Count == 0 ? 1 : Instance.CRMDataSources.Max(x => x.CRM_ID) + 1;
            Instance.CRMDataSources.Add(crmDataSource);
            Instance.IsDirty = true;
        }

        /// <summary>
        /// Takes a Dataverse (CRM) data source out of the instance.
        /// </summary>
        public void RemoveCRMDataSource(Model.Dynamics.AX.CRMDataSource crmDataSource)
        {
            if (!Instance.CRMDataSources.Remove(crmDataSource))
                return;
            ColorGenerator.ResetColor(crmDataSource.Color);
            Instance.IsDirty = true;
        }

        /// <summary>
        /// Sets the versions the module scripts are chosen by from the data sources and servers,
        /// and hands them to the modules. With setonlyDisableProp only the modules are updated.
        /// </summary>
        public void SetDataVersions(bool setonlyDisableProp = false)
        {
            if (!setonlyDisableProp)
            {
                DataVersion dataVersion = Instance.DataVersion ?? new DataVersion();
                dataVersion.RenveRexVersion = App.RenveRexVersion;
                dataVersion.AllDataSourceVersions = Instance.DataSources.Select(x => x.DataSourceVersion).Distinct().ToList();
                dataVersion.DataSourceVersion = Instance.DataSources.OrderByDescending(x => x.DataSorceVersionDouble).Select(x => x.DataSourceVersion).FirstOrDefault() ?? string.Empty;
                dataVersion.SqlType = Instance.WarehouseDataSource.ServerEdition;
                dataVersion.SqlVersion = Instance.WarehouseDataSource.ServerVersion;
                dataVersion.AnalysisType = Instance.InstanceTargetMode.ToString();
                dataVersion.AnalysisVersion = Instance.AnalysisDataSource.ServerVersion;
                Instance.DataVersion = dataVersion;
            }
            ModuleRepository.SetModulesDataVersions(Instance.DataVersion);
        }

        /// <summary>
        /// Unselects every package, in the modules and in the instance.
        /// </summary>
        public bool ResetAllPackagesIsSelectedToFalse()
        {
            ModuleRepository.ResetModules();
            Instance.Packages.Clear();
            Instance.Cubes.ForEach(c => c.IsSelected = false);
            Instance.Dimensions.ForEach(d => d.IsSelected = false);
            Instance.IsDirty = true;
            return true;
        }

        /// <summary>
        /// Today's date from the time services, or the machine's when none answers.
        /// </summary>
        public DateTime TryGetActualDateTime()
        {
            DateTime actualDate = new DateTimeManagement().InitializeActualDateTime().GetDateTime();
            return actualDate == DateTime.MinValue ? DateTime.Now : actualDate;
        }

        #endregion

        #region Warehouse setup

        /// <summary>
        /// Writes the calendar range and the fiscal calendar chosen (FiscalDateID) to the
        /// warehouse setup properties.
        /// </summary>
        public bool SetInstanceDatePropertiesToDWHSetup(int FiscalDateID, FiscalDate FiscalDates)
        {
            Instance.FiscalDates = FiscalDates;
            if (FiscalDates != null)
                FiscalDates.SelectedFiscalDate = FiscalDateID;
            return SetInstanceDatePropertiesToDWHSetup();
        }

        public bool SetInstanceDatePropertiesToDWHSetup()
        {
            FiscalDate fiscal = Instance.FiscalDates;
            return SetPropertiesToDWHSetup(
                Tuple.Create("StartYear", Instance.StartYear.ToString()),
                Tuple.Create("NumberOfYears", Instance.NumberOfYears.ToString()),
                Tuple.Create("FiscalDateID", fiscal?.SelectedFiscalDate.ToString() ?? "0"),
                Tuple.Create("FiscalDateOffset", fiscal?.AccPeriodOffset?.FiscalDateOffset.ToString() ?? "0"),
                Tuple.Create("FiscalDateStart", fiscal?.AccPeriodQarter?.FiscalDateStart.ToString("yyyy-MM-dd") ?? string.Empty));
        }

        public bool SetInstancePayablesPropertiesToDWHSetup()
        {
            return SetModulePropertiesToDWHSetup("Payables");
        }

        public bool SetInstanceReceivablesPropertiesToDWHSetup()
        {
            return SetModulePropertiesToDWHSetup("Receivables");
        }

        public bool SetInstanceSalesPropertiesToDWHSetup()
        {
            return SetModulePropertiesToDWHSetup("Sales");
        }

        public bool SetInstancePurchasePropertiesToDWHSetup()
        {
            return SetModulePropertiesToDWHSetup("Purchase");
        }

        public bool SetInstanceInventoryPropertiesToDWHSetup()
        {
            return SetModulePropertiesToDWHSetup("Inventory");
        }

        /// <summary>
        /// Writes the properties the user set for a cube module ("1" or "0").
        /// </summary>
        private bool SetModulePropertiesToDWHSetup(string cubeName)
        {
            var cube = Instance.ModulesProperties.SingleOrDefault(mp => mp.CubeName == cubeName);
            if (cube == null)
                return true;
            return SetPropertiesToDWHSetup(cube.Properties.Select(p => Tuple.Create(p.Name, p.Value ? "1" : "0")).ToArray());
        }

        private bool SetPropertiesToDWHSetup(params Tuple<string, string>[] properties)
        {
            IDataWarehouseConnector connector = Connector.GetDataWarehouseConnector(Instance.WarehouseDataSource);
            using (connector)
            {
                if (!connector.OpenConnection(true))
                {
                    Logger.LogError("ERROR_144", "", "");
                    return false;
                }
                string script = string.Join(Environment.NewLine, properties.Select(p => CommonScripts.SetModuleProperty(Instance.WarehouseDataSource.DatabaseName, p.Item1, p.Item2)));
                return connector.ExecuteSqlScripts(script, true);
            }
        }

        #endregion
    }
}
