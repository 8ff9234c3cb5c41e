/*
 * Exports a MEF dimension module whose constructor fills in inherited file and namespace
 * properties and whose overrides return constant values.
 */
using System;
using RenveRex.Data.Module;
using System.ComponentModel.Composition;
using RenveRex.Model.Modules.TablesColumns;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// ID "55", registered under the class name; [Export] lets a MEF container find it.
    /// </summary>
    [ModuleUsage(ModuleName = "DimWorkType", ModuleID = "55", InstanceType = InstanceType.Master, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimWorkType : DimensionModule
    {
        /// <summary>
        /// Per-instance colour, initially DarkBlue.
        /// </summary>
        private Color color = Colors.DarkBlue;
        public DimWorkType()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Work_Type.";
            AnalysisFile = "WorkType.xml";
            // No friendlyName is assigned here, unlike the Warehouse, Warranty and Help modules.
            TranslationOptionsFile = "";
        }

        public override string Description
        {
            get
            {
                return "";
            }
        }


        public override string Name
        {
            get
            {
                return "Work Type";
            }
        }

        /// <summary>
        /// Constant false; never null.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        /// <summary>
        /// Exposes the color field with no checks on set.
        /// </summary>
        public override Color ModuleColor
        {
            get
            {
                return color;
            }

            set
            {
                color = value;
            }
        }
    }
}
