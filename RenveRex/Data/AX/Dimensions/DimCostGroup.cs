/*
 * Defines the Ax dimension module registered as DimCostGroup and exported so MEF can compose it.
 * The constructor sets its file names and the ModuleNamespace string, and the overrides return a
 * fixed name, an empty description, a constant false for deployment and a settable colour.
 */
using RenveRex.Data.Module;
using System;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.AX.Dimensions
{
    /// <summary>
    /// ModuleUsage carries the name, string ID, Ax instance type and DimensionModule type that
    /// describe this class.
    /// </summary>
    [ModuleUsage(ModuleName = "DimCostGroup", ModuleID = "312", InstanceType = InstanceType.Ax, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimCostGroup : RenveRex.Data.Module.DimensionModule
    {
        private Color color = Colors.DarkBlue;

        public DimCostGroup() : base()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.AX.Dimensions.Cost_Group.";
            this.AnalysisFile = "CostGroup.xml";
            this.TranslationOptionsFile = "";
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
                return "Cost Group";
            }
        }

        /// <summary>
        /// Always returns false without checking any state.
        /// </summary>
        protected override Boolean? IsModuleDeployed()
        {
            return false;
        }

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
