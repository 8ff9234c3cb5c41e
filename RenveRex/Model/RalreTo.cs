using RenveRex.Data.Module;
using RenveRex.Model.AccountingPeriod;
using RenveRex.Model.AnalysisServices;
using RenveRex.Model.General;
using RenveRex.Model.General.Database;
using RenveRex.Model.General.Instance;
using RenveRex.Model.General.PBI;
using RenveRex.Model.General.AnalysisDatabase.Partition;
using RenveRex.Utility.Cryptography;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.Serialization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace RenveRex.Model
{
    /// <summary>
    /// The instance: one warehouse solution with its data sources, target databases, chosen
    /// modules, tables and process flows. It is kept in the instance folder as an encrypted,
    /// compressed XML file ("name.bi4ax"); BI4NavInstance and BI4AXInstance are its kinds.
    /// </summary>
    [XmlInclude(typeof(Nav.BI4NavInstance))]
    [XmlInclude(typeof(AX.BI4AXInstance))]
    public partial class RalreTo : INotifyPropertyChanged
    {
        /// <summary>
        /// Extension of the instance file.
        /// </summary>
        public const string FileExtension = ".bi4ax";

        public event PropertyChangedEventHandler PropertyChanged;

        #region Identity

        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Folder of the instance; set when the instance is created or opened, not stored.
        /// </summary>
        [XmlIgnore]
        public string InstancePath { get; set; } = string.Empty;

        [XmlIgnore]
        public string InstanceFullName => Path.Combine(InstancePath ?? string.Empty, Name + FileExtension);

        public InstanceType RalreToType { get; set; }
        public string BI4Version { get; set; } = string.Empty;

        /// <summary>
        /// Locale id of the model language, "1033" for English.
        /// </summary>
        public string Language { get; set; } = "1033";

        public InstanceTargetMode InstanceTargetMode { get; set; } = InstanceTargetMode.Analysis_Tabular;

        /// <summary>
        /// Set while an unsaved change exists.
        /// </summary>
        [XmlIgnore]
        public bool IsDirty { get; set; }

        /// <summary>
        /// Set while the instance runs unattended (command line).
        /// </summary>
        [XmlIgnore]
        public bool AutoProcess { get; set; }

        #endregion

        #region Licence

        public string LicenseKey { get; set; } = string.Empty;
        public string LicensePath { get; set; } = string.Empty;
        public bool IsWizard { get; set; }
        public DateTime WizardDate { get; set; }
        public DateTime EnhancementPlanDate { get; set; }

        /// <summary>
        /// Today's date as the services read it when the instance was opened.
        /// </summary>
        [XmlIgnore]
        public DateTime ActualDate { get; set; } = DateTime.Now;

        #endregion

        #region Databases

        /// <summary>
        /// Stored as "warehouseDataSource", the element the command line rename reads.
        /// </summary>
        [XmlElement("warehouseDataSource")]
        public DatabaseDataSource WarehouseDataSource { get; set; } = new DatabaseDataSource();
        public DatabaseDataSource SnapshotDataSource { get; set; } = new DatabaseDataSource();
        public DatabaseDataSource SystemWarehouseDataSource { get; set; } = new DatabaseDataSource();
        public AnalysisDatabaseDataSourceBase AnalysisDataSource { get; set; } = new AnalysisDatabaseDataSource();
        public AnalysisDatabaseDataSourceBase SystemAnalysisDataSource { get; set; } = new AnalysisDatabaseDataSource();
        public DatabaseDataSource IntegrationService { get; set; } = new DatabaseDataSource();

        /// <summary>
        /// The source (ERP) databases.
        /// </summary>
        public ObservableCollection<DatabaseDataSource> DataSources { get; set; } = new ObservableCollection<DatabaseDataSource>();

        /// <summary>
        /// Whether the file keeps DataSources as they are; an AX instance keeps them in its own form.
        /// </summary>
        public virtual bool ShouldSerializeDataSources()
        {
            return true;
        }
        public ObservableCollection<PbiDatamartDataSource> PbiDatamartDataSources { get; set; } = new ObservableCollection<PbiDatamartDataSource>();
        public ObservableCollection<PbiDatamartProcessFlow> PbiDatamartProcessFlows { get; set; } = new ObservableCollection<PbiDatamartProcessFlow>();
        public ObservableCollection<General.External.ExternalDataSource> ExternalDataSources { get; set; } = new ObservableCollection<General.External.ExternalDataSource>();
        public DatabaseACI ACI { get; set; } = new DatabaseACI();

        /// <summary>
        /// The companies of all data sources.
        /// </summary>
        [XmlIgnore]
        public IEnumerable<Company> Companies => DataSources.SelectMany(ds => ds.Companies);

        [XmlIgnore]
        public bool IsTargetAzure => WarehouseDataSource != null && WarehouseDataSource.IsDataSourceAzure;

        [XmlIgnore]
        public bool IsFOCloud => DataSources.Any(ds => ds.IsCloudSource);

        /// <summary>
        /// Versions of the source products, by product name.
        /// </summary>
        [XmlIgnore]
        public Dictionary<string, List<string>> DynamicsVersions { get; set; } = new Dictionary<string, List<string>>();

        #endregion

        #region Setup

        public DeployConfig DeployConfiguration { get; set; } = new DeployConfig();
        public DataVersion DataVersion { get; set; } = new DataVersion();
        public TabularSettings TabularSettings { get; set; } = new TabularSettings();
        public DateConfig DateConfig { get; set; } = new DateConfig();
        public FiscalDate FiscalDates { get; set; } = new FiscalDate();

        public General.Instance.ProcessType ProcessType { get; set; } = General.Instance.ProcessType.Full;
        public CloudProcessType CloudProcessType { get; set; } = CloudProcessType.Full;

        [XmlIgnore]
        public bool IsProcessTypeIncremental => ProcessType == General.Instance.ProcessType.Incremental;

        public int StartYear { get; set; } = DateTime.Now.Year - 2;
        public int NumberOfYears { get; set; } = 3;
        public string DecimalPrecisionStage { get; set; } = "32,16";
        public string DecimalPrecisionFact { get; set; } = "32,16";

        public bool GetAutoMetaData { get; set; }
        public bool ReadMetaDataFromNav { get; set; }
        public bool ReadMetaDataFromAX { get; set; }
        public bool ReadDataLakeTablesFromDataLake { get; set; }
        public bool ReloadTableList { get; set; } = true;
        public bool DeployOnlyManualScripts { get; set; }
        public bool OverwriteStandardObjects { get; set; }
        public bool IsInstallationMode { get; set; }
        public bool WithoutSSAS { get; set; }
        public bool IsSSISEditPFEnabled { get; set; }
        public bool IsADFEditPFEnabled { get; set; }

        #endregion

        #region Modules and dimensions

        public List<string> Packages { get; set; } = new List<string>();
        public List<InstanceModule> Cubes { get; set; } = new List<InstanceModule>();
        public List<InstanceModule> Dimensions { get; set; } = new List<InstanceModule>();
        public List<CubeProperties> ModulesProperties { get; set; } = new List<CubeProperties>();
        public List<CustomAnalysisCubePartition> BI4CubePartitions { get; set; } = new List<CustomAnalysisCubePartition>();

        public ObservableCollection<CompanyObject> GlobalDimensions { get; set; } = new ObservableCollection<CompanyObject>();
        public ObservableCollection<CompanyObject> GlobalItemDimensions { get; set; } = new ObservableCollection<CompanyObject>();

        /// <summary>
        /// The global financial dimensions, kept in GlobalDimensions.
        /// </summary>
        [XmlIgnore]
        public ObservableCollection<CompanyObject> GlobalFinancialDimensions
        {
            get { return GlobalDimensions; }
            set { GlobalDimensions = value; }
        }

        #endregion

        #region Tables

        public List<MergedTable> MergedTableCollection { get; set; } = new List<MergedTable>();
        public List<MergedTable> SelectedTables { get; set; } = new List<MergedTable>();
        public List<MergedTable> ChangesOnMergedTables { get; set; } = new List<MergedTable>();
        public List<TACUpdateInfo<string, DateTime>> TACImportUpdateTimestamps { get; set; } = new List<TACUpdateInfo<string, DateTime>>();

        #endregion

        #region Process flows

        public ObservableCollection<ProcessExecutionPlan> ProcessExecutionPlans { get; set; } = new ObservableCollection<ProcessExecutionPlan>();
        public ObservableCollection<ProcessExecutionPlan> ProcessExecutionSSISPlans { get; set; } = new ObservableCollection<ProcessExecutionPlan>();

        /// <summary>
        /// The selection is the plan's IsSelected flag (as the process flow name switch and the
        /// Process tab set it): the first flagged plan of the list.
        /// </summary>
        [XmlIgnore]
        public ProcessExecutionPlan SelectedProcessExecutionPlan
        {
            get { return ProcessExecutionPlans.FirstOrDefault(p => p.IsSelected); }
            set { SelectPlan(ProcessExecutionPlans, value); Refresh(nameof(SelectedProcessExecutionPlan)); }
        }

        [XmlIgnore]
        public ProcessExecutionPlan SelectedProcessExecutionSSISPlan
        {
            get { return ProcessExecutionSSISPlans.FirstOrDefault(p => p.IsSelected); }
            set { SelectPlan(ProcessExecutionSSISPlans, value); Refresh(nameof(SelectedProcessExecutionSSISPlan)); }
        }

        /// <summary>
        /// Marks the plan as the selected one of its list.
        /// </summary>
        private static void SelectPlan(IEnumerable<ProcessExecutionPlan> plans, ProcessExecutionPlan plan)
        {
            if (plan != null)
            {
                foreach (ProcessExecutionPlan p in plans)
                    p.IsSelected = p == plan;
            }
        }

        /// <summary>
        /// Selects the stored process flow (SSIS or not): the one marked selected, else the
        /// default, else the first.
        /// </summary>
        public void LoadProcessFlows(bool isSSIS)
        {
            ObservableCollection<ProcessExecutionPlan> plans = isSSIS ? ProcessExecutionSSISPlans : ProcessExecutionPlans;
            ProcessExecutionPlan plan = plans.FirstOrDefault(p => p.IsSelected) ?? plans.FirstOrDefault(p => p.IsDefault) ?? plans.FirstOrDefault();
            if (isSSIS)
                SelectedProcessExecutionSSISPlan = plan;
            else
                SelectedProcessExecutionPlan = plan;
        }

        #endregion

        #region Methods

        public void Refresh(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The module translations are applied when the model is built in another language than
        /// English or for a given source version.
        /// </summary>
        public bool IsTranslateNeeded()
        {
            return Language != "1033" || (DataVersion != null && DataVersion.TranslateNeeded());
        }

        /// <summary>
        /// Takes the first start year and the longest span of the selected companies.
        /// </summary>
        public void SaveInstanceSessionDateTimeProperties()
        {
            List<Company> companies = Companies.Where(c => c.IsSelected && c.StartYear > 0).ToList();
            if (companies.Count == 0)
                return;
            StartYear = companies.Min(c => c.StartYear);
            NumberOfYears = Math.Max(1, companies.Max(c => c.StartYear + c.NumberOfYears) - StartYear);
        }

        /// <summary>
        /// Drops the global dimensions mapped to a company dimension that no selected company
        /// uses any longer. Global dimensions not mapped yet (added by hand, from a company's
        /// dimensions or by the global dimension step) stay.
        /// </summary>
        public void RemoveSelectedDimensions()
        {
            List<string> used = Companies.Where(c => c.IsSelected)
                .SelectMany(c => c.SelectedDimensions)
                .Select(d => d.MappedObjectCode)
                .Where(code => !string.IsNullOrWhiteSpace(code))
                .ToList();
            foreach (CompanyObject global in GlobalDimensions.Where(g => !string.IsNullOrWhiteSpace(g.MappedObjectCode) && !used.Contains(g.Name)).ToList())
                GlobalDimensions.Remove(global);
        }

        /// <summary>
        /// Adds the references of a newly added data source to the merged tables.
        /// </summary>
        public void UpdateDataSourceReferences(string dataSourceID)
        {
            DatabaseDataSource ds = DataSources.FirstOrDefault(x => x.ID == dataSourceID);
            if (ds == null)
                return;
            foreach (MergedTable table in MergedTableCollection)
                table.CreateDataSourceReferencesInTable(new[] { ds });
        }

        /// <summary>
        /// Reads an instance file; a missing or unreadable file raises ERROR_186.
        /// </summary>
        public static RalreTo ReadFile(string fullInstanceName)
        {
            if (!File.Exists(fullInstanceName))
                throw new InstanceServiceException("ERROR_186", "Can not open the instance from file system! Path: " + fullInstanceName, "RalreTo.ReadFile");

            string data = FileXmlSerializer.DecompressEncryptedData(fullInstanceName);
            try
            {
                return StringXmlSerializer.DeserializeFromString<RalreTo>(FileCrypt.Decrypt(data)).SetCompanyObjectOwners();
            }
            catch (Exception ex)
            {
                throw new InstanceServiceException("ERROR_186", "Failed to open instance: '" + fullInstanceName + "'\n" + ex.Message, ex, "RalreTo.ReadFile");
            }
        }

        /// <summary>
        /// Writes the instance to "name.bi4ax" in its folder: its XML, encrypted and compressed.
        /// </summary>
        public bool WriteFile()
        {
            Directory.CreateDirectory(InstancePath);
            return FileXmlSerializer.CompressEncryptedData(InstanceFullName, FileCrypt.Encrypt(StringXmlSerializer.SerializeToString(this, null)));
        }

        /// <summary>
        /// Copy of the instance through the file format, so that the copy shares no object with
        /// this one.
        /// </summary>
        public RalreTo Clone()
        {
            RalreTo clone = StringXmlSerializer.DeserializeFromString<RalreTo>(StringXmlSerializer.SerializeToString(this, null)).SetCompanyObjectOwners();
            clone.InstancePath = InstancePath;
            clone.AutoProcess = AutoProcess;
            clone.ActualDate = ActualDate;
            return clone;
        }

        /// <summary>
        /// The owner of the companies' dimension and country objects is not stored; it is set
        /// again when the instance is read, as the Companies view's add/remove use it. Selected
        /// dimension rows saved as plain CompanyObjects (files of earlier versions) are read as
        /// the CompanyDimensionObjects the deploy and the source read cast them to.
        /// </summary>
        private RalreTo SetCompanyObjectOwners()
        {
            foreach (Company company in Companies)
            {
                foreach (ObservableCollection<CompanyObject> slots in new[] { company.SelectedDimensions, company.SelectedItemDimensions })
                    for (int i = 0; i < slots.Count; i++)
                        if (!(slots[i] is CompanyDimensionObject))
                            slots[i] = new CompanyDimensionObject(slots[i].Index, slots[i].Code, slots[i].Name, slots[i].Type, company) { MappedObjectCode = slots[i].MappedObjectCode, BackingEntityType = slots[i].BackingEntityType };
                foreach (CompanyObject companyObject in company.AllDimensions.Concat(company.SelectedDimensions).Concat(company.AllItemDimension).Concat(company.SelectedItemDimensions).Concat(company.AllCountries))
                    companyObject.Company = company;
            }
            return this;
        }

        /// <summary>
        /// The script that registers the instance in the warehouse's setup.Instance; the language
        /// code is the one the AX sources give the instance language (LCID).
        /// </summary>
        public string InsertInstanceToDBString()
        {
            string languageCode = DataSources.OfType<AX.AXDatabaseDataSource>().Where(ds => ds.AXDataSourceLanguages != null).SelectMany(ds => ds.AXDataSourceLanguages)
                .Where(l => l.LCID.ToString() == Language).Select(l => l.ISOCode).FirstOrDefault();
            return RenveRex.Data.DatabaseSqlScripts.InsertInstance(Name, Language, languageCode);
        }

        public override string ToString()
        {
            return Name;
        }

        #endregion
    }
}
