/*
 * Maps one instance root to the folder layout and metadata file paths of that installation. Each
 * Folder property returns a fixed path relative to the root. Each Full and md property joins
 * InstancePath with a literal through Path.Combine on every read. InstanceFolders gathers 18
 * relative folders under label keys so callers can iterate them. Because the absolute paths are
 * recomputed on each read, assigning InstancePath later moves all of them at once, while
 * InstanceFolders holds no absolute paths and is filled only once, in the constructor.
 */
using System.Collections.Generic;

using System.IO;

namespace RenveRex.Utility.Common
{
    /// <summary>
    /// Relative and absolute paths of every part of an instance installation. Each Folder property
    /// and its Full counterpart repeat the same literal, so both must change together.
    /// </summary>
    public class HelperInstanceFolderFile
	{
        #region Constructors

        /// <summary>
        /// The map does not depend on _InstancePath. Every value comes from a getter or constant
        /// that returns a literal, so two instances with different roots hold equal maps.
        /// </summary>
        public HelperInstanceFolderFile(string _InstancePath)
        {
            // Stored without checks. A null root fails only later, on the first Full or md read,
            // and a relative root yields relative results that resolve against the process's
            // current directory.
            this.InstancePath = _InstancePath;

            // Keys must be unique or the initializer throws ArgumentException. Most keys equal
            // their folder, but "1 Framework", "3 Dimensions", "4 Facts" and "5 Development" map
            // to differently named folders. FolderVSProjects and FolderUnhandledExceptions are not
            // listed.
            InstanceFolders = new Dictionary<string, string>()
            {
                { FolderSetupMDAddMetaData, FolderSetupMDAddMetaData },
                { FolderSetupMDDeleteMetaData, FolderSetupMDDeleteMetaData },
                { FolderSetupMD, FolderSetupMD },
                { FolderSetupVC, FolderSetupVC },
                { FolderSetupRolesPersm, FolderSetupRolesPersm },
                { FolderSetupSSISRenveRex, FolderSetupSSISRenveRex },
                { FolderSetupSSISCustom, FolderSetupSSISCustom },
                { FolderSetupSSISCustomETL, FolderSetupSSISCustomETL },
                { @"1 Framework", FolderStage },
                { FolderSnapshot, FolderSnapshot },
                { @"3 Dimensions", FolderDimensions },
                { FolderDwhFinancialDimensions, FolderDwhFinancialDimensions },
                { @"4 Facts", FolderFacts },
                { @"5 Development", FolderCubes },
                { ExternalModels, ExternalModels },
                { FolderAnalysisFinancialDimensions, FolderAnalysisFinancialDimensions },
                { FolderWizard, FolderWizard },
                { FolderLog, FolderLog }
            };
        }

        #endregion Constructors

        #region Folder

        /// <summary>
        /// Every Full property combines with this value. Path.Combine throws ArgumentNullException
        /// when it is null.
        /// </summary>
        public string InstancePath { get; set; }
        /// <summary>
        /// Settable, so callers can swap in their own map. The Full and md properties never consult
        /// it, so edits here do not change them.
        /// </summary>
        public Dictionary<string, string> InstanceFolders { get; set; }

        /// <summary>
        /// Relative to InstancePath. It lies under FolderSetupMD, so the parent must exist first.
        /// </summary>
        public string FolderSetupMDAddMetaData
        {
            get
            {
                // Every literal uses backslash separators inside a verbatim string, so no escaping
                // is needed.
                return @"0 Setup\MetaData\AddMetaData";
            }
        }

        /// <summary>
        /// Same location as mdCustomInsertPath.
        /// </summary>
        public string FullFolderSetupMDAddMetaData
        {
            get
            {
                // With InstancePath C:\Inst the result is C:\Inst\0 Setup\MetaData\AddMetaData.
                // The literal must stay relative, since Path.Combine drops InstancePath when the
                // second part is rooted.
                return System.IO.Path.Combine(InstancePath, @"0 Setup\MetaData\AddMetaData");
            }
        }

        public string FolderSetupMDDeleteMetaData
        {
            get
            {
                return @"0 Setup\MetaData\DeleteMetaData";
            }
        }

        /// <summary>
        /// Same location as mdCustomDeletePath.
        /// </summary>
        public string FullFolderSetupMDDeleteMetaData
        {
            get
            {
                return System.IO.Path.Combine(InstancePath, @"0 Setup\MetaData\DeleteMetaData");
            }
        }

		public string FolderSetupMD
		{
			get
			{
			    // Also the prefix of every md file path below. Those paths spell the prefix out
			    // again rather than reading this property, so a rename touches all of them.
			    return @"0 Setup\MetaData";
			}
		}

	    public string FullFolderSetupMD
	    {
	        get
	        {
	            return System.IO.Path.Combine(InstancePath, @"0 Setup\MetaData");
	        }
	    }

	    public string FolderSetupVC
	    {
	        get
	        {
	            return @"0 Setup\Virtual Cubes";
	        }
	    }

	    public string FullFolderSetupVC
	    {
	        get
	        {
	            return System.IO.Path.Combine(InstancePath, @"0 Setup\Virtual Cubes");
	        }
	    }

	    public string FolderSetupRolesPersm
	    {
	        get
	        {
	            return @"0 Setup\Roles and Permissions";
	        }
	    }

	    public string FullFolderSetupRolesPersm
	    {
	        get
	        {
	            return System.IO.Path.Combine(InstancePath, @"0 Setup\Roles and Permissions");
	        }
	    }

	    public string FolderSetupSSISRenveRex
	    {
	        get
	        {
	            // SSIS holds two sibling folders, this one and FolderSetupSSISCustom, with ETL
	            // nested under the latter. No property names the shared SSIS parent itself.
	            return @"0 Setup\SSIS\RenveRex";
	        }
	    }

	    public string FullFolderSetupSSISRenveRex
	    {
	        get
	        {
	            return System.IO.Path.Combine(InstancePath, @"0 Setup\SSIS\RenveRex");
	        }
	    }

	    public string FolderSetupSSISCustom
	    {
	        get
	        {
	            return @"0 Setup\SSIS\Custom";
	        }
	    }

	    public string FullFolderSetupSSISCustom
	    {
	        get
	        {
	            return System.IO.Path.Combine(InstancePath, @"0 Setup\SSIS\Custom");
	        }
	    }

	    /// <summary>
	    /// Nested under FolderSetupSSISCustom.
	    /// </summary>
	    public string FolderSetupSSISCustomETL
	    {
	        get
	        {
	            return @"0 Setup\SSIS\Custom\ETL";
	        }
	    }

	    public string FullFolderSetupSSISCustomETL
	    {
	        get
	        {
	            return System.IO.Path.Combine(InstancePath, @"0 Setup\SSIS\Custom\ETL");
	        }
	    }

		/// <summary>
		/// Listed in InstanceFolders under the key "1 Framework", not under its own name.
		/// </summary>
		public string FolderStage
		{
			get
			{
				return @"1 Stage (DW)";
			}
		}

	    public string FullFolderStage
	    {
	        get
	        {
	            // With InstancePath D:\Data\Inst this gives D:\Data\Inst\1 Stage (DW), where the
	            // parentheses are part of the folder name.
	            return System.IO.Path.Combine(InstancePath, @"1 Stage (DW)");
	        }
	    }

	    public string FolderSnapshot
	    {
	        get
	        {
	            return @"2 Snapshot";
	        }
	    }

	    public string FullFolderSnapshot
	    {
	        get
	        {
	            return System.IO.Path.Combine(InstancePath, @"2 Snapshot");
	        }
	    }

	    public string FolderDimensions
	    {
	        get
	        {
	            return @"3 Dimensions (DW)";
	        }
	    }

	    public string FullFolderDimensions
	    {
	        get
	        {
	            return System.IO.Path.Combine(InstancePath, @"3 Dimensions (DW)");
	        }
	    }


        /// <summary>
        /// Private, so these two folders are reachable only through InstanceFolders.
        /// </summary>
        private const string FolderDwhFinancialDimensions = @"3 Dimensions (DW)\#FinancialDimensions";

        /// <summary>
        /// Its prefix repeats the FolderCubes literal, just as the DWH constant repeats
        /// FolderDimensions, so renaming either parent folder means updating the matching constant
        /// too.
        /// </summary>
        private const string FolderAnalysisFinancialDimensions = @"5 Cubes (SSAS)\#FinancialDimensions";

        public string FolderFacts
	    {
	        get
	        {
	            return @"4 Facts (DW)";
	        }
	    }

	    public string FullFolderFacts
	    {
	        get
	        {
	            return System.IO.Path.Combine(InstancePath, @"4 Facts (DW)");
	        }
	    }

	    public string FolderCubes
	    {
	        get
	        {
	            return @"5 Cubes (SSAS)";
	        }
	    }

        /// <summary>
        /// Private. It is nested inside FolderCubes and exposed only through InstanceFolders.
        /// </summary>
        private string ExternalModels
        {
            get
            {
                return @"5 Cubes (SSAS)\External Models";
            }
        }


        /// <summary>
        /// There is no Full form for ExternalModels or the two #FinancialDimensions folders. An
        /// absolute path for one of them is Path.Combine of InstancePath and its InstanceFolders
        /// value.
        /// </summary>
        public string FullFolderCubes
	    {
	        get
	        {
	            return System.IO.Path.Combine(InstancePath, @"5 Cubes (SSAS)");
	        }
	    }


        public string FolderWizard
        {
            get
            {
                return @"6 Wizard";
            }
        }

        public string FullFolderWizard
        {
            get
            {
                return System.IO.Path.Combine(InstancePath, @"6 Wizard");
            }
        }

        public string FolderVSProjects
        {
            get
            {
                return @"7 Visual Studio project";
            }
        }

        public string FullFolderVSProjects
        {
            get
            {
                return System.IO.Path.Combine(InstancePath, @"7 Visual Studio project");
            }
        }

        public string FolderLog
	    {
	        get
	        {
	            return @"Logs";
	        }
	    }

	    /// <summary>
	    /// CreateErrorLogForMessage writes here and creates the folder on demand.
	    /// </summary>
	    public string FullFolderLog
	    {
	        get
	        {
	            // Returns the path whether or not the folder exists, since nothing in this class
	            // touches the disk.
	            return System.IO.Path.Combine(InstancePath, @"Logs");
	        }
        }
        /// <summary>
        /// Nested under FolderLog. FileHelper uses it for unhandled-exception reports.
        /// </summary>
        public string FolderUnhandledExceptions
        {
            get
            {
                return @"Logs\Unhandled Exceptions";
            }
        }

        public string FullFolderUnhandledExceptions
        {
            get
            {
                // With InstancePath C:\Inst this is C:\Inst\Logs\Unhandled Exceptions, one level
                // below FullFolderLog.
                return System.IO.Path.Combine(InstancePath, @"Logs\Unhandled Exceptions");
            }
        }
        #endregion Folder

        #region FileMetaData

        /// <summary>
        /// Read by ReadMetaDataSetupFromFile as lines of the form name=value.
        /// </summary>
        public string mdSetupFileName
        {
            get
            {
                // Lies in the FolderSetupMD folder, like every md path in this region, and is
                // built from its own literal, not from FullFolderSetupMD.
                return System.IO.Path.Combine(InstancePath, @"0 Setup\MetaData\MetadataSetup.txt");
            }
        }

        public string mdTablesFileName
        {
            get
            {
                // The tables and enums files share the .bi4meta extension and sit side by side, so
                // only the file name tells them apart.
                return System.IO.Path.Combine(InstancePath, @"0 Setup\MetaData\DataSourceMetaDataTables.bi4meta");
            }
        }

        public string mdEnumsFileName
        {
            get
            {
                return System.IO.Path.Combine(InstancePath, @"0 Setup\MetaData\DataSourceMetaDataEnums.bi4meta");
            }
        }

        public string mdCustomDeletePath
        {
            get
            {
                // Path.Combine inserts the separator between "0 Setup\MetaData" and
                // "DeleteMetaData", so for C:\Inst both this and FullFolderSetupMDDeleteMetaData
                // give C:\Inst\0 Setup\MetaData\DeleteMetaData.
                return System.IO.Path.Combine(InstancePath, @"0 Setup\MetaData", @"DeleteMetaData");
            }
        }

        public string mdCustomInsertPath
        {
            get
            {
                // The same three-part form gives the AddMetaData folder, identical to
                // FullFolderSetupMDAddMetaData.
                return System.IO.Path.Combine(InstancePath, @"0 Setup\MetaData", @"AddMetaData");
            }
        }

        
        /// <summary>
        /// One excluded table per line. Lines starting with # are comments.
        /// </summary>
        public string mdExcludeTableIdFileName
        {
            get
            {
                // HelperMetaData reads this file and also writes it through
                // WriteExcludedTablesToFile. Names written there without a leading # are read back
                // as exclusions.
                return System.IO.Path.Combine(InstancePath, @"0 Setup\MetaData\ExcludeTableId.txt");
            }
        }
        public string mdSampleAddTables
        {
            get
            {
                // One of four sample XML files, covering add and delete for tables and for enums.
                // All four sit in the metadata folder.
                return System.IO.Path.Combine(InstancePath, @"0 Setup\MetaData\SampleAddMetaDataTables.xml");
            }
        }
        public string mdSampleDeleteTables
        {
            get
            {
                return System.IO.Path.Combine(InstancePath, @"0 Setup\MetaData\SampleDeleteMetaDataTables.xml");
            }
        }
        public string mdSampleAddEnums
        {
            get
            {
                return System.IO.Path.Combine(InstancePath, @"0 Setup\MetaData\SampleAddMetaDataEnums.xml");
            }
        }
        public string mdSampleDeleteEnums
        {
            get
            {
                return System.IO.Path.Combine(InstancePath, @"0 Setup\MetaData\SampleDeleteMetaDataEnums.xml");
            }
        }
        public string mdTableIdLogFileName
        {
            get
            {
                // A plain text file next to ExcludeTableId.txt. This class only builds its path
                // and neither reads nor writes it.
                return System.IO.Path.Combine(InstancePath, @"0 Setup\MetaData\TableIdLog.txt");
            }
        }

        #endregion
    }
}
