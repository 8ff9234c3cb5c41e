/*
 * Resolves the fixed folder and file layout under one instance root folder. Each FolderX property
 * returns a relative path with Windows backslashes, and its FullFolderX partner joins it to
 * InstancePath with Path.Combine. All full paths are rebuilt on every read, so changing
 * InstancePath moves them at once. The constructor also builds InstanceFolders, a map from one
 * relative folder name to another. The md-prefixed properties give the full paths of the metadata
 * setup, data, sample and custom add/delete files.
 */
using System.Collections.Generic;
using System.IO;

namespace RenveRex.Model.Metadata
{
    public class HelperInstanceFolderFile
    {
        #region Private decl.
        /// <summary>
        /// Used as both key and value in InstanceFolders, so these two subfolders map to
        /// themselves. Neither has a Full counterpart.
        /// </summary>
        private const string FolderDwhFinancialDimensions = "3 Dimensions (DW)\\#FinancialDimensions";
        private const string FolderAnalysisFinancialDimensions = "5 Cubes (SSAS)\\#FinancialDimensions";
        #endregion

        #region Constructors
        /// <summary>
        /// Stores the root and builds InstanceFolders. Reading the Folder properties here is safe
        /// because they return constants and do not depend on InstancePath.
        /// </summary>
        public HelperInstanceFolderFile(string _InstancePath)
        {
            InstancePath = _InstancePath;
            // The collection initializer calls Add for each entry, so a repeated key would throw
            // ArgumentException during construction. Several keys differ from their values: "1
            // Framework" maps to "1 Stage (DW)", "3 Dimensions" to "3 Dimensions (DW)", "4 Facts"
            // to "4 Facts (DW)" and "5 Development" to "5 Cubes (SSAS)". The remaining entries map
            // a path to the same text.
            InstanceFolders = new Dictionary<string, string>()
            {
                { "0 Setup\\MetaData\\AddMetaData", FolderSetupMDAddMetaData },
                { "0 Setup\\MetaData\\DeleteMetaData", FolderSetupMDDeleteMetaData },
                { "0 Setup\\MetaData", FolderSetupMD },
                { "0 Setup\\Virtual Cubes", FolderSetupVC },
                { "0 Setup\\Roles and Permissions", FolderSetupRolesPersm },
                { "0 Setup\\SSIS\\RenveRex", FolderSetupSSISRenveRex },
                { "0 Setup\\SSIS\\Custom", FolderSetupSSISCustom },
                { "0 Setup\\SSIS\\Custom\\ETL", FolderSetupSSISCustomETL },
                { "1 Framework", FolderStage },
                { "2 Snapshot", FolderSnapshot },
                { "3 Dimensions", FolderDimensions },
                { FolderDwhFinancialDimensions, FolderDwhFinancialDimensions },
                { "4 Facts", FolderFacts },
                { "5 Development", FolderCubes },
                { "5 Cubes (SSAS)\\External Models", ExternalModels },
                { FolderAnalysisFinancialDimensions, FolderAnalysisFinancialDimensions },
                { "6 Wizard", FolderWizard },
                { "Logs", FolderLog }
            };
        }
        #endregion

        #region Properties
        /// <summary>
        /// Root for every Full and md path. Path.Combine throws ArgumentNullException when it is
        /// null, so reading any of those properties requires it to be set.
        /// </summary>
        public string InstancePath { get; set; }
        /// <summary>
        /// Public and settable, so callers may replace the map the constructor built.
        /// </summary>
        public Dictionary<string, string> InstanceFolders { get; set; }

        /// <summary>
        /// Pattern for the pairs below. With InstancePath "Inst", FullFolderSetupMDAddMetaData
        /// yields "Inst\0 Setup\MetaData\AddMetaData".
        /// </summary>
        public string FolderSetupMDAddMetaData { get { return "0 Setup\\MetaData\\AddMetaData"; } }
        public string FullFolderSetupMDAddMetaData { get { return Path.Combine(InstancePath, FolderSetupMDAddMetaData); } }

        public string FolderSetupMDDeleteMetaData { get { return "0 Setup\\MetaData\\DeleteMetaData"; } }
        public string FullFolderSetupMDDeleteMetaData { get { return Path.Combine(InstancePath, FolderSetupMDDeleteMetaData); } }

        public string FolderSetupMD { get { return "0 Setup\\MetaData"; } }
        public string FullFolderSetupMD { get { return Path.Combine(InstancePath, FolderSetupMD); } }

        public string FolderSetupVC { get { return "0 Setup\\Virtual Cubes"; } }
        public string FullFolderSetupVC { get { return Path.Combine(InstancePath, FolderSetupVC); } }

        public string FolderSetupRolesPersm { get { return "0 Setup\\Roles and Permissions"; } }
        public string FullFolderSetupRolesPersm { get { return Path.Combine(InstancePath, FolderSetupRolesPersm); } }

        public string FolderSetupSSISRenveRex { get { return "0 Setup\\SSIS\\RenveRex"; } }
        public string FullFolderSetupSSISRenveRex { get { return Path.Combine(InstancePath, FolderSetupSSISRenveRex); } }

        public string FolderSetupSSISCustom { get { return "0 Setup\\SSIS\\Custom"; } }
        public string FullFolderSetupSSISCustom { get { return Path.Combine(InstancePath, FolderSetupSSISCustom); } }

        public string FolderSetupSSISCustomETL { get { return "0 Setup\\SSIS\\Custom\\ETL"; } }
        public string FullFolderSetupSSISCustomETL { get { return Path.Combine(InstancePath, FolderSetupSSISCustomETL); } }

        /// <summary>
        /// The relative name differs from the "1 Framework" key that maps to it in InstanceFolders.
        /// </summary>
        public string FolderStage { get { return "1 Stage (DW)"; } }
        public string FullFolderStage { get { return Path.Combine(InstancePath, FolderStage); } }

        public string FolderSnapshot { get { return "2 Snapshot"; } }
        public string FullFolderSnapshot { get { return Path.Combine(InstancePath, FolderSnapshot); } }

        public string FolderDimensions { get { return "3 Dimensions (DW)"; } }
        public string FullFolderDimensions { get { return Path.Combine(InstancePath, FolderDimensions); } }

        public string FolderFacts { get { return "4 Facts (DW)"; } }
        public string FullFolderFacts { get { return Path.Combine(InstancePath, FolderFacts); } }

        public string FolderCubes { get { return "5 Cubes (SSAS)"; } }
        /// <summary>
        /// Private, and used only as an InstanceFolders value. It has no Full counterpart.
        /// </summary>
        private string ExternalModels { get { return "5 Cubes (SSAS)\\External Models"; } }
        public string FullFolderCubes { get { return Path.Combine(InstancePath, FolderCubes); } }

        public string FolderWizard { get { return "6 Wizard"; } }
        public string FullFolderWizard { get { return Path.Combine(InstancePath, FolderWizard); } }

        /// <summary>
        /// Neither this folder nor the unhandled-exceptions folder appears in InstanceFolders, so
        /// only their properties expose them.
        /// </summary>
        public string FolderVSProjects { get { return "7 Visual Studio project"; } }
        public string FullFolderVSProjects { get { return Path.Combine(InstancePath, FolderVSProjects); } }

        public string FolderLog { get { return "Logs"; } }
        public string FullFolderLog { get { return Path.Combine(InstancePath, FolderLog); } }

        /// <summary>
        /// Sits below the Logs folder. With InstancePath "Inst" the full path is
        /// "Inst\Logs\Unhandled Exceptions".
        /// </summary>
        public string FolderUnhandledExceptions { get { return "Logs\\Unhandled Exceptions"; } }
        public string FullFolderUnhandledExceptions { get { return Path.Combine(InstancePath, FolderUnhandledExceptions); } }

        /// <summary>
        /// These file paths embed "0 Setup\MetaData" literally instead of reusing FolderSetupMD, so
        /// renaming that folder also means editing these strings.
        /// </summary>
        public string mdSetupFileName { get { return Path.Combine(InstancePath, "0 Setup\\MetaData\\MetadataSetup.txt"); } }
        public string mdTablesFileName { get { return Path.Combine(InstancePath, "0 Setup\\MetaData\\DataSourceMetaDataTables.bi4meta"); } }
        public string mdEnumsFileName { get { return Path.Combine(InstancePath, "0 Setup\\MetaData\\DataSourceMetaDataEnums.bi4meta"); } }
        /// <summary>
        /// The three-part Combine gives the same path as FullFolderSetupMDDeleteMetaData, for
        /// example "Inst\0 Setup\MetaData\DeleteMetaData".
        /// </summary>
        public string mdCustomDeletePath { get { return Path.Combine(InstancePath, FolderSetupMD, "DeleteMetaData"); } }
        public string mdCustomInsertPath { get { return Path.Combine(InstancePath, FolderSetupMD, "AddMetaData"); } }
        public string mdExcludeTableIdFileName { get { return Path.Combine(InstancePath, "0 Setup\\MetaData\\ExcludeTableId.txt"); } }
        public string mdSampleAddTables { get { return Path.Combine(InstancePath, "0 Setup\\MetaData\\SampleAddMetaDataTables.xml"); } }
        public string mdSampleDeleteTables { get { return Path.Combine(InstancePath, "0 Setup\\MetaData\\SampleDeleteMetaDataTables.xml"); } }
        public string mdSampleAddEnums { get { return Path.Combine(InstancePath, "0 Setup\\MetaData\\SampleAddMetaDataEnums.xml"); } }
        public string mdSampleDeleteEnums { get { return Path.Combine(InstancePath, "0 Setup\\MetaData\\SampleDeleteMetaDataEnums.xml"); } }
        #endregion
    }
}
