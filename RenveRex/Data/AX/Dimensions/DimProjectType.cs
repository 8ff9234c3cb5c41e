/*
 * Declares the Project Type dimension for AX2012 as an MEF export with module ID 282. The
 * constructor sets file names and the namespace. GetModuleTables returns a new TablesColumns per
 * call, and the other members return fixed values or the stored color.
 */
using System;
using RenveRex.Data.Module;
using System.ComponentModel.Composition;
using System.Windows.Media;
using RenveRex.Model.Modules.TablesColumns;

namespace RenveRex.Data.AX.Dimensions
{
    /// <summary>
    /// ModuleID 282 is not used by any other class in this document.
    /// </summary>
    [ModuleUsage(ModuleName = "DimProjectType",
            ModuleID = "282",
            InstanceType = InstanceType.AX2012,
            ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimProjectType : DimensionModule
    {
        /// <summary>
        /// Per-instance color, DarkBlue until set.
        /// </summary>
        Color color = Colors.DarkBlue;
        public DimProjectType()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.AX.Dimensions.Project_Type.";
            AnalysisFile = "ProjectType.xml";
            TranslationOptionsFile = "TranslationOptions.xml";
        }

        /// <summary>
        /// Returns a new TablesColumns each call, with nothing added here.
        /// </summary>
        public override TablesColumns GetModuleTables()
        {
            return new TablesColumns();
        }
        public override string Description
        {
            get {
                return "";
            }
        }
        public override string Name
        {
            get {
                return "Project Type";
            }
        }

        /// <summary>
        /// Always false, never null.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override Color ModuleColor
        {
            get {
                return color;
            }
            set {
                color = value;
            }
        }
    }
}
