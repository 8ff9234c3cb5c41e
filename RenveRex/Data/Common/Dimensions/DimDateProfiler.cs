/*
 * Declares eleven dimension modules that MEF exports so that a cube can import each one by its
 * concrete type. Every class has the same shape. The constructor sets the color to dark blue,
 * points DeploymentFile and ProcessFile at the same two file names, clears TranslationOptionsFile,
 * and sets its own module namespace and analysis file name. Name returns a fixed display label,
 * Description an empty string, IsModuleDeployed false, and GetModuleTables a newly constructed
 * TablesColumns. ModuleColor reads and writes the color field that the constructor initialised.
 */
using System.ComponentModel.Composition;
using System.Windows.Media;

using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;

using RenveRex.Data;


namespace RenveRex.Data.Common.Dimensions
{
    /// <summary>
    /// Exported without a contract name, so MEF matches it by type, and an import typed
    /// DimDateProfiler, such as the cube's Date property, receives this part.
    /// </summary>
    [Export]
    public class DimDateProfiler : DimensionModule
    {
        public DimDateProfiler()
        {
            color = System.Windows.Media.Colors.DarkBlue;

            // Every dimension here shares these two file names. Only the namespace and the
            // analysis file below tell the modules apart.
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Common.Dimensions.Date.";
            AnalysisFile = "Date.xml";
            TranslationOptionsFile = "";
        }

        public override string Description
        {
            get { return ""; }
        }

        public override string Name
        {
            // The display name differs from the class name: this module reports itself simply as
            // Date.
            get { return "Date"; }
        }

        protected override bool? IsModuleDeployed()
        {
            // Returns the literal false, so this module reports itself as not deployed regardless
            // of any external state.
            return false;
        }

        public override Color ModuleColor
        {
            // The getter returns whatever the setter last stored, or dark blue if nothing has been
            // set since construction.
            get { return color; }
            set { color = value; }
        }

        public override TablesColumns GetModuleTables()
        {
            // A new instance is built on each call rather than cached in a field.
            return (new TablesColumns());
        }
    }

    /// <summary>
    /// Matched by type to the cube's Batch import. It differs from the Date module only in its
    /// namespace, analysis file and name.
    /// </summary>
    [Export]
    public class DimBatch : DimensionModule
    {
        public DimBatch()
        {
            color = System.Windows.Media.Colors.DarkBlue;

            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Common.Dimensions.Batch.";
            AnalysisFile = "Batch.xml";
            // Cleared like every other module in this file; none of them names a translation
            // options file.
            TranslationOptionsFile = "";
        }

        public override string Description
        {
            get { return ""; }
        }

        public override string Name
        {
            get { return "Batch"; }
        }

        protected override bool? IsModuleDeployed()
        {
            // A fixed false, the same as every dimension in this file.
            return false;
        }

        public override Color ModuleColor
        {
            get { return color; }
            set { color = value; }
        }

        public override TablesColumns GetModuleTables()
        {
            return (new TablesColumns());
        }
    }

    /// <summary>
    /// Supplies the cube's DB import. Its namespace, analysis file and display name all use the
    /// same DB spelling.
    /// </summary>
    [Export]
    public class DimDB : DimensionModule
    {
        public DimDB()
        {
            color = System.Windows.Media.Colors.DarkBlue;

            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Common.Dimensions.DB.";
            AnalysisFile = "DB.xml";
            TranslationOptionsFile = "";
        }

        public override string Description
        {
            get { return ""; }
        }

        public override string Name
        {
            get { return "DB"; }
        }

        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override Color ModuleColor
        {
            get { return color; }
            set { color = value; }
        }

        public override TablesColumns GetModuleTables()
        {
            return (new TablesColumns());
        }
    }

    /// <summary>
    /// Supplies the cube's DBFile import.
    /// </summary>
    [Export]
    public class DimDBFile : DimensionModule
    {
        public DimDBFile()
        {
            color = System.Windows.Media.Colors.DarkBlue;

            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            // The namespace segment has an underscore (DB_File), while the analysis file is
            // DBFile.xml and the display name is "DB File". Keep each spelling as it is, because
            // each one is a separate literal.
            ModuleNamespace = "RenveRex.Module.Common.Dimensions.DB_File.";
            AnalysisFile = "DBFile.xml";
            TranslationOptionsFile = "";
        }

        public override string Description
        {
            get { return ""; }
        }

        public override string Name
        {
            get { return "DB File"; }
        }

        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override Color ModuleColor
        {
            get { return color; }
            set { color = value; }
        }

        public override TablesColumns GetModuleTables()
        {
            return (new TablesColumns());
        }
    }

    /// <summary>
    /// Supplies the cube's DBIndex import and follows the same underscore-in-namespace pattern as
    /// DB_File.
    /// </summary>
    [Export]
    public class DimDBIndex : DimensionModule
    {
        public DimDBIndex()
        {
            color = System.Windows.Media.Colors.DarkBlue;

            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Common.Dimensions.DB_Index.";
            AnalysisFile = "DBIndex.xml";
            TranslationOptionsFile = "";
        }

        public override string Description
        {
            get { return ""; }
        }

        public override string Name
        {
            // The display label has a space ("DB Index") that neither the class name nor the
            // analysis file name has.
            get { return "DB Index"; }
        }

        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override Color ModuleColor
        {
            get { return color; }
            set { color = value; }
        }

        public override TablesColumns GetModuleTables()
        {
            return (new TablesColumns());
        }
    }

    /// <summary>
    /// Supplies the cube's DBProc import.
    /// </summary>
    [Export]
    public class DimDBProc : DimensionModule
    {
        public DimDBProc()
        {
            color = System.Windows.Media.Colors.DarkBlue;

            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            // The namespace segment DB_Proc pairs with the analysis file DBProc.xml, following the
            // same split spelling as the other DB modules.
            ModuleNamespace = "RenveRex.Module.Common.Dimensions.DB_Proc.";
            AnalysisFile = "DBProc.xml";
            TranslationOptionsFile = "";
        }

        public override string Description
        {
            get { return ""; }
        }

        public override string Name
        {
            get { return "DB Proc"; }
        }

        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override Color ModuleColor
        {
            get { return color; }
            set { color = value; }
        }

        public override TablesColumns GetModuleTables()
        {
            return (new TablesColumns());
        }
    }

    /// <summary>
    /// Supplies the cube's DBTable import.
    /// </summary>
    [Export]
    public class DimDBTable : DimensionModule
    {
        public DimDBTable()
        {
            color = System.Windows.Media.Colors.DarkBlue;

            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Common.Dimensions.DB_Table.";
            AnalysisFile = "DBTable.xml";
            TranslationOptionsFile = "";
        }

        public override string Description
        {
            get { return ""; }
        }

        public override string Name
        {
            // Spaced label "DB Table"; the analysis file drops the space (DBTable.xml).
            get { return "DB Table"; }
        }

        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override Color ModuleColor
        {
            get { return color; }
            set { color = value; }
        }

        public override TablesColumns GetModuleTables()
        {
            return (new TablesColumns());
        }
    }
    
    /// <summary>
    /// Supplies the cube's ProcessArea import.
    /// </summary>
    [Export]
    public class DimProcessArea : DimensionModule
    {
        public DimProcessArea()
        {
            color = System.Windows.Media.Colors.DarkBlue;

            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            // Process_Area in the namespace, ProcessArea in the file name, and "Process Area" as
            // the display name: three spellings that are kept as separate literals.
            ModuleNamespace = "RenveRex.Module.Common.Dimensions.Process_Area.";
            AnalysisFile = "ProcessArea.xml";
            TranslationOptionsFile = "";
        }

        public override string Description
        {
            get { return ""; }
        }

        public override string Name
        {
            get { return "Process Area"; }
        }

        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override Color ModuleColor
        {
            get { return color; }
            set { color = value; }
        }

        public override TablesColumns GetModuleTables()
        {
            return (new TablesColumns());
        }
    }

    /// <summary>
    /// Supplies the cube's ProcessType import with the same namespace, analysis file and name
    /// pattern as Process Area.
    /// </summary>
    [Export]
    public class DimProcessType : DimensionModule
    {
        public DimProcessType()
        {
            color = System.Windows.Media.Colors.DarkBlue;

            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Common.Dimensions.Process_Type.";
            AnalysisFile = "ProcessType.xml";
            TranslationOptionsFile = "";
        }

        public override string Description
        {
            get { return ""; }
        }

        public override string Name
        {
            get { return "Process Type"; }
        }

        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override Color ModuleColor
        {
            get { return color; }
            set { color = value; }
        }

        public override TablesColumns GetModuleTables()
        {
            return (new TablesColumns());
        }
    }

    /// <summary>
    /// Supplies the cube's Volume import. Its namespace, analysis file and name share one spelling,
    /// with no underscore or space.
    /// </summary>
    [Export]
    public class DimVolume : DimensionModule
    {
        public DimVolume()
        {
            color = System.Windows.Media.Colors.DarkBlue;

            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Common.Dimensions.Volume.";
            AnalysisFile = "Volume.xml";
            TranslationOptionsFile = "";
        }

        public override string Description
        {
            get { return ""; }
        }

        public override string Name
        {
            get { return "Volume"; }
        }

        protected override bool? IsModuleDeployed()
        {
            return false;
        }        

        public override Color ModuleColor
        {
            get { return color; }
            set { color = value; }
        }

        public override TablesColumns GetModuleTables()
        {
            return (new TablesColumns());
        }
    }

    /// <summary>
    /// Supplies the cube's ProcessFlow import.
    /// </summary>
    [Export]
    public class DimProcessFlow : DimensionModule
    {
        public DimProcessFlow()
        {
            color = System.Windows.Media.Colors.DarkBlue;

            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Common.Dimensions.Process_Flow.";
            // Unlike every other module here, the analysis file carries a dim prefix, so it is not
            // just the class name without Dim.
            AnalysisFile = "dimProcessFlow.xml";
            TranslationOptionsFile = "";
        }

        public override string Description
        {
            get { return ""; }
        }

        public override string Name
        {
            // The display label "Process Flow" has a space that the namespace writes as an
            // underscore.
            get { return "Process Flow"; }
        }

        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override Color ModuleColor
        {
            get { return color; }
            set { color = value; }
        }

        public override TablesColumns GetModuleTables()
        {
            // This returns a fresh instance per call, like every dimension in this file.
            return (new TablesColumns());
        }
    }
}
