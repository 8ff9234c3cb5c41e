#region using

using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Framework;
using RenveRex.Model.CustomizationModuleRepository.Metadata;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Model.CustomizationModuleRepository.Tabular.Partitions;
using RenveRex.Model.Enums;
using RenveRex.Utility.Common;
using RenveRex.Utility.Cryptography;
using RenveRex.Utility.LoggerService;
using RenveRex.Utility.Serialization;
using RenveRex.Utility.Sql;

#endregion

namespace RenveRex.Data
{
    /// <summary>
    /// Reads and writes the files of an instance folder: the custom scripts of its script folders,
    /// the wizard's configuration and script files, TAC files and the instance file itself.
    /// </summary>
    public class FileHelper
    {
        private const string ManualScripts = "#Manual Scripts";

        /// <summary>
        /// The wizard's configuration files are its objects as JSON, with the types of
        /// interface-typed members written alongside them and an object met twice (a stage
        /// column's parent table) written once and referred to.
        /// </summary>
        private static readonly JsonSerializerSettings WizardJson = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Auto, PreserveReferencesHandling = PreserveReferencesHandling.Objects, Formatting = Formatting.Indented };

        private readonly ILoggerService logger;

        /// <summary>
        /// Each method takes the instance folder it works on; callers pass it or an empty string
        /// here.
        /// </summary>
        public FileHelper(ILoggerService logger, string instancePath = "")
        {
            this.logger = logger;
        }

        #region folders

        public static string GetFolderByModuleType(InstanceFolderType folderType, string instancePath)
        {
            var folders = new HelperInstanceFolderFile(instancePath);
            switch (folderType)
            {
                case InstanceFolderType.Framework: return folders.FullFolderStage;
                case InstanceFolderType.Snapshot: return folders.FullFolderSnapshot;
                case InstanceFolderType.Dimensions: return folders.FullFolderDimensions;
                case InstanceFolderType.Facts: return folders.FullFolderFacts;
                case InstanceFolderType.Cubes: return folders.FullFolderCubes;
                case InstanceFolderType.ExternalModels: return Path.Combine(folders.FullFolderCubes, "External Models");
                case InstanceFolderType.Wizard: return folders.FullFolderWizard;
                case InstanceFolderType.VirtualCubes: return folders.FullFolderSetupVC;
                case InstanceFolderType.SSIS: return folders.FullFolderSetupSSISCustom;
                case InstanceFolderType.RolesArchive: return folders.FullFolderSetupRolesPersm;
                default: return instancePath;
            }
        }

        /// <summary>
        /// The folder of a script type as the development wizard names it: FW (the stage
        /// framework), SNAPSHOT, DIM, FACT or CUBE.
        /// </summary>
        public static string GetFolderByModuleType(string moduleType, string instancePath)
        {
            switch (moduleType)
            {
                case "FW": return GetFolderByModuleType(InstanceFolderType.Framework, instancePath);
                case "SNAPSHOT": return GetFolderByModuleType(InstanceFolderType.Snapshot, instancePath);
                case "DIM": return GetFolderByModuleType(InstanceFolderType.Dimensions, instancePath);
                case "FACT": return GetFolderByModuleType(InstanceFolderType.Facts, instancePath);
                case "CUBE": return GetFolderByModuleType(InstanceFolderType.Cubes, instancePath);
                default: return instancePath;
            }
        }

        private static string WizardFile(string instancePath, string objectId, string extension)
        {
            string folder = GetFolderByModuleType(InstanceFolderType.Wizard, instancePath);
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, objectId + extension);
        }

        private static void DeleteFile(string path)
        {
            if (File.Exists(path)) File.Delete(path);
        }

        private static void DeleteFolder(string path)
        {
            if (Directory.Exists(path)) Directory.Delete(path, true);
        }

        #endregion

        #region custom scripts

        public string ReadFile(string path)
        {
            return File.ReadAllText(path);
        }

        /// <summary>
        /// The custom scripts of a folder to deploy, in path order: all .sql files under it, or
        /// only those of its #Manual Scripts folder.
        /// </summary>
        public List<string> DeployCustomModules(InstanceFolderType folderType, string instancePath, bool onlyManualScripts = false)
        {
            string folder = GetFolderByModuleType(folderType, instancePath);
            if (onlyManualScripts) folder = Path.Combine(folder, ManualScripts);
            if (!Directory.Exists(folder)) return new List<string>();
            return Directory.EnumerateFiles(folder, "*.sql", SearchOption.AllDirectories).OrderBy(f => f).ToList();
        }

        /// <summary>
        /// The custom procedures of a folder, by script file: the procedures each file creates,
        /// in the wizard's object folders and in #Manual Scripts alike. SSIS holds packages per
        /// process plan instead, each one its own procedure.
        /// </summary>
        public Dictionary<string, List<string>> GetCustomProcedures(InstanceFolderType folderType, string instancePath, string planId = "")
        {
            var ret = new Dictionary<string, List<string>>();
            string folder = GetFolderByModuleType(folderType, instancePath);
            if (folderType == InstanceFolderType.SSIS)
            {
                folder = Path.Combine(folder, planId);
                if (Directory.Exists(folder))
                    foreach (string package in Directory.EnumerateFiles(folder, "*.dtsx").OrderBy(f => f))
                        ret[package] = new List<string> { Path.GetFileNameWithoutExtension(package) };
                return ret;
            }
            foreach (string script in DeployCustomModules(folderType, instancePath))
            {
                var procedures = Regex.Matches(ReadFile(script), @"\bCREATE\s+(?:OR\s+ALTER\s+)?PROC(?:EDURE)?\s+([\[\]\w.]+)", RegexOptions.IgnoreCase)
                    .Cast<Match>().Select(m => m.Groups[1].Value).ToList();
                if (procedures.Count > 0) ret[script] = procedures;
            }
            return ret;
        }

        /// <summary>
        /// The custom scripts of the dimension folder (the wizard's dimension folders and #Manual
        /// Scripts), each named after the object it creates, alters or truncates, so that it can
        /// stand in for the standard script of that name.
        /// </summary>
        public List<SqlCustomScriptFile> LoadCustomDimScripts(string instancePath, InstanceTargetMode instanceTargetMode)
        {
            return LoadCustomModuleScriptsOld(InstanceFolderType.Dimensions, instancePath);
        }

        public List<SqlCustomScriptFile> LoadCustomModuleScriptsOld(InstanceFolderType folderType, string instancePath)
        {
            var ret = new List<SqlCustomScriptFile>();
            foreach (string script in DeployCustomModules(folderType, instancePath))
            {
                string text = ReadFile(script);
                var statement = Regex.Match(text, @"\b(CREATE|ALTER|TRUNCATE)\s+(?:OR\s+ALTER\s+)?(?:PROC(?:EDURE)?|VIEW|TABLE|FUNCTION)\s+([\[\]\w.]+)", RegexOptions.IgnoreCase);
                string kind = statement.Groups[1].Value.ToUpper();
                ret.Add(new SqlCustomScriptFile
                {
                    ScriptFilePath = script,
                    FullScript = text,
                    Name = statement.Success ? statement.Groups[2].Value : Path.GetFileNameWithoutExtension(script),
                    Type = kind == "ALTER" ? SqlStatementType.Alter : kind == "TRUNCATE" ? SqlStatementType.TruncateTable : SqlStatementType.Create
                });
            }
            return ret;
        }

        /// <summary>
        /// A script of the development wizard: &lt;folder&gt;\&lt;name&gt;\&lt;order&gt;&lt;kind&gt;.sql; empty
        /// when it has none.
        /// </summary>
        public string LoadSqlScript(string moduleType, string instancePath, string name, string order, string kind)
        {
            string path = Path.Combine(GetFolderByModuleType(moduleType, instancePath), name, order + kind + ".sql");
            return File.Exists(path) ? ReadFile(path) : string.Empty;
        }

        public void SaveSqlScript(string moduleType, string instancePath, string name, string order, string kind, string script)
        {
            string folder = Path.Combine(GetFolderByModuleType(moduleType, instancePath), name);
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, order + kind + ".sql"), script);
        }

        #endregion

        #region TAC files and the instance file

        public List<MergedTable> ImportTacFile(string path)
        {
            return FileXmlSerializer.Deserialize<List<MergedTable>>(path);
        }

        public string SaveTacFile(List<MergedTable> tables, string path)
        {
            FileXmlSerializer.Serialize(path, tables, false);
            return path;
        }

        /// <summary>
        /// Every TAC file of the folder with the tables it holds.
        /// </summary>
        public Dictionary<FileInfo, List<MergedTable>> AutoImportTacFiles(string instancePath, InstanceFolderType folderType)
        {
            var ret = new Dictionary<FileInfo, List<MergedTable>>();
            string folder = GetFolderByModuleType(folderType, instancePath);
            if (!Directory.Exists(folder)) return ret;
            foreach (string tac in Directory.EnumerateFiles(folder, "*.tac", SearchOption.AllDirectories).OrderBy(f => f))
                ret.Add(new FileInfo(tac), ImportTacFile(tac) ?? new List<MergedTable>());
            return ret;
        }

        /// <summary>
        /// Writes the instance file, compressed and encrypted, and clears the flag that asked for
        /// it.
        /// </summary>
        public void SaveInstance(RalreTo instance, ref bool saveInstanceLog)
        {
            FileXmlSerializer.CompressEncryptedData(instance.InstanceFullName, FileCrypt.Encrypt(StringXmlSerializer.SerializeToString(instance, null)));
            saveInstanceLog = false;
        }

        #endregion

        #region wizard files

        public static void SaveWizardDimensionConfigurationFile(string instancePath, IDimensionObject dimObject, InstanceTargetMode instanceTargetMode = InstanceTargetMode.Analysis_MultiDim)
        {
            File.WriteAllText(WizardFile(instancePath, dimObject.GenerateNamedObjectId(), dimObject is TabularDimensionObject ? ".bi4tabDim" : ".bi4dim"), JsonConvert.SerializeObject(dimObject, WizardJson));
        }

        public static bool WizardDimensionConfigurationFileExists(string instancePath, string dimId)
        {
            return File.Exists(WizardFile(instancePath, dimId, ".bi4dim"));
        }

        public static void DeleteWizardDimensionConfigurationFile(string instancePath, string dimId, InstanceTargetMode instanceTargetMode)
        {
            DeleteFile(WizardFile(instancePath, dimId, instanceTargetMode == InstanceTargetMode.Analysis_Tabular || instanceTargetMode == InstanceTargetMode.Analysis_PBI_XMLAendpoint ? ".bi4tabDim" : ".bi4dim"));
        }

        /// <summary>
        /// A dimension's warehouse scripts and TAC file (folders 3 and 1, one subfolder per
        /// dimension), and for a multidimensional dimension its .dim file (folder 5).
        /// </summary>
        public static void SaveWizardDimensionScripts(string instancePath, IDimensionObject dimObject, InstanceTargetMode instanceTargetMode)
        {
            string id = dimObject.GenerateNamedObjectId();
            DwhDimensionObjectBase dwh = dimObject is DimensionObject ? (dimObject as DimensionObject).DwhDimensionObject : (dimObject as TabularDimensionObject)?.DwhDimensionObject;
            if (dwh != null)
            {
                string scripts = Path.Combine(GetFolderByModuleType(InstanceFolderType.Dimensions, instancePath), id);
                string tac = Path.Combine(GetFolderByModuleType(InstanceFolderType.Framework, instancePath), id);
                Directory.CreateDirectory(scripts);
                Directory.CreateDirectory(tac);
                dwh.SaveDwhDimension(scripts, tac, id);
            }
            if (dimObject is DimensionObject)
            {
                Directory.CreateDirectory(GetFolderByModuleType(InstanceFolderType.Cubes, instancePath));
                (dimObject as DimensionObject).SaveDimension(GetFolderByModuleType(InstanceFolderType.Cubes, instancePath));
            }
        }

        public static void DeleteWizardDimensionScripts(string instancePath, string dimId, InstanceTargetMode instanceTargetMode)
        {
            DeleteFolder(Path.Combine(GetFolderByModuleType(InstanceFolderType.Dimensions, instancePath), dimId));
            DeleteFolder(Path.Combine(GetFolderByModuleType(InstanceFolderType.Framework, instancePath), dimId));
            DeleteFile(Path.Combine(GetFolderByModuleType(InstanceFolderType.Cubes, instancePath), dimId + ".dim"));
        }

        /// <summary>
        /// Removes a cube's folder from the manual scripts of the dimension folder.
        /// </summary>
        public static void DeleteFolderInManualScriptsDimFolders(string instancePath, string cubeId)
        {
            DeleteFolder(Path.Combine(GetFolderByModuleType(InstanceFolderType.Dimensions, instancePath), ManualScripts, cubeId));
        }

        public static void SaveWizardDimensionCalcGroupConfigurationFile(string instancePath, TabularDimCalcGroupObject calcGroupObject)
        {
            File.WriteAllText(WizardFile(instancePath, calcGroupObject.GenerateNamedObjectId(), ".bi4calcgroup"), JsonConvert.SerializeObject(calcGroupObject, WizardJson));
        }

        public static void DeleteWizardDimensionCalcGroupConfigurationFile(string instancePath, TabularDimCalcGroupObject calcGroupObject)
        {
            DeleteFile(WizardFile(instancePath, calcGroupObject.GenerateNamedObjectId(), ".bi4calcgroup"));
        }

        public static void SaveWizardCubeConfigurationFile(string instancePath, ICubeObject cubeObject)
        {
            File.WriteAllText(WizardFile(instancePath, cubeObject.GenerateNamedObjectId(), cubeObject is TabularCubeObject ? ".bi4tabCube" : ".bi4cube"), JsonConvert.SerializeObject(cubeObject, WizardJson));
        }

        public static void DeleteWizardCubeConfigurationFile(string instancePath, string cubeId, InstanceTargetMode instanceTargetMode)
        {
            DeleteFile(WizardFile(instancePath, cubeId, instanceTargetMode == InstanceTargetMode.Analysis_Tabular || instanceTargetMode == InstanceTargetMode.Analysis_PBI_XMLAendpoint ? ".bi4tabCube" : ".bi4cube"));
        }

        /// <summary>
        /// A saved cube configuration, or null when the cube has none.
        /// </summary>
        public static CubeObject DeserializeCubeObjectConfiguration(string wizardFolder, string cubeId)
        {
            string path = Path.Combine(wizardFolder, cubeId + ".bi4cube");
            return File.Exists(path) ? JsonConvert.DeserializeObject<CubeObject>(File.ReadAllText(path), WizardJson) : null;
        }

        public static TabularCubeObject DeserializeTabularCubeObjectConfiguration(string wizardFolder, string cubeId)
        {
            string path = Path.Combine(wizardFolder, cubeId + ".bi4tabCube");
            return File.Exists(path) ? JsonConvert.DeserializeObject<TabularCubeObject>(File.ReadAllText(path), WizardJson) : null;
        }

        /// <summary>
        /// A cube's warehouse fact scripts, one folder per measure group under the cube's folder
        /// of 4 Facts (DW); of a multidimensional cube only its custom facts (its deployed measure
        /// groups have no wizard scripts). Each fact keeps the scripts it saves (FactScripts), which
        /// Update fact runs on the warehouse.
        /// </summary>
        public static void SaveWizardCubeScripts(string instancePath, ICubeObject cubeObject, InstanceTargetMode instanceTargetMode)
        {
            var facts = cubeObject is TabularCubeObject
                ? (cubeObject as TabularCubeObject).MeasureGroupObjects.Select(mg => new { Id = mg.GenerateNamedObjectId(), Fact = (FactObjectCore)mg.FactObject })
                : (cubeObject as CubeObject).MeasureGroupObjects.Where(mg => mg.CustomizationType == CustomizationType.CustomFact).Select(mg => new { Id = mg.GenerateNamedObjectId(), Fact = (FactObjectCore)mg.FactObject });
            foreach (var mg in facts.Where(x => x.Fact != null))
            {
                string folder = Path.Combine(GetFolderByModuleType(InstanceFolderType.Facts, instancePath), cubeObject.GenerateNamedObjectId(), mg.Id);
                Directory.CreateDirectory(folder);
                mg.Fact.FactScripts = new DwhFactScripts(mg.Fact.DWHTableName, mg.Fact);
                mg.Fact.FactScripts.GenerateAndSaveScripts(folder);
            }
        }

        public static void DeleteWizardCubeScripts(string instancePath, string cubeId, InstanceTargetMode instanceTargetMode)
        {
            DeleteFolder(Path.Combine(GetFolderByModuleType(InstanceFolderType.Facts, instancePath), cubeId));
        }

        public static void DeleteWizardMeasureGroupScripts(string instancePath, string cubeId, string measureGroupId)
        {
            DeleteFolder(Path.Combine(GetFolderByModuleType(InstanceFolderType.Facts, instancePath), cubeId, measureGroupId));
        }

        /// <summary>
        /// The tabular model, as the analysis deployment reads it: 5 Cubes (SSAS)\BI4Model.bim.
        /// </summary>
        public static void SaveTabularModel(string instancePath, ModelObject modelObject)
        {
            string folder = GetFolderByModuleType(InstanceFolderType.Cubes, instancePath);
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "BI4Model.bim"), Microsoft.AnalysisServices.Tabular.JsonSerializer.SerializeObject(modelObject.Model));
        }

        public static void SerializeWizardCubePartitionsConfiguration(string instancePath, TabularCubePartition cubePartitions)
        {
            File.WriteAllText(WizardFile(instancePath, cubePartitions.Id, ".bi4partitions"), JsonConvert.SerializeObject(cubePartitions, WizardJson));
        }

        public static void SaveWizardFwTableConfigurationFile(string instancePath, FrameworkTableObject fwTable)
        {
            File.WriteAllText(WizardFile(instancePath, fwTable.DWHTableName, ".bi4fw"), JsonConvert.SerializeObject(fwTable, WizardJson));
        }

        public static void DeleteWizardFwTableConfigurationFile(string instancePath, FrameworkTableObject fwTable)
        {
            DeleteFile(WizardFile(instancePath, fwTable.DWHTableName, ".bi4fw"));
        }

        /// <summary>
        /// A framework table's scripts and TAC file, in its own folder of the stage framework.
        /// </summary>
        public static void SaveFwTableScripts(string instancePath, FrameworkTableObject fwTable)
        {
            string folder = Path.Combine(GetFolderByModuleType(InstanceFolderType.Framework, instancePath), fwTable.DWHTableName);
            Directory.CreateDirectory(folder);
            fwTable.SaveTableScripts(folder, folder);
        }

        public static void DeleteFwTableScripts(string instancePath, FrameworkTableObject fwTable)
        {
            DeleteFolder(Path.Combine(GetFolderByModuleType(InstanceFolderType.Framework, instancePath), fwTable.DWHTableName));
        }

        /// <summary>
        /// A virtual cube's linked cubes, one a line, in 0 Setup\Virtual Cubes\&lt;name&gt;.txt.
        /// </summary>
        public static void SaveVirtualCubeConfigurationFile(string instancePath, VirtualCubeObject virtualCube)
        {
            string folder = GetFolderByModuleType(InstanceFolderType.VirtualCubes, instancePath);
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, virtualCube.BI4Name + ".txt"), virtualCube.SaveConfigurationText());
        }

        public static void DeleteVirtualCubeConfigurationFile(string instancePath, string virtualCubeName)
        {
            DeleteFile(Path.Combine(GetFolderByModuleType(InstanceFolderType.VirtualCubes, instancePath), virtualCubeName + ".txt"));
        }

        /// <summary>
        /// The profile of a source table that the wizard read from a datamart, kept in the wizard
        /// folder.
        /// </summary>
        public static void SaveSourceTableMetadataProfileFive(DatamartProfileFive profile, string instancePath)
        {
            File.WriteAllText(WizardFile(instancePath, profile.Schema + "." + profile.TableName, ".bi4profile"), JsonConvert.SerializeObject(profile, WizardJson));
        }

        #endregion
    }
}
