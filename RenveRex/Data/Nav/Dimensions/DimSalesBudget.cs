/*
 * Registers the Sales Budget dimension as a MEF-exported module. The constructor gives the base
 * DimensionModule its file names and namespace, with an empty translation options file. The
 * overrides return constant names, false for deployment and a color the caller may replace.
 */
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.StdLockedStructures;
using RenveRex.Model.Enums;
using RenveRex.Data.Module;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimSalesBudget", ModuleID = "59", InstanceType = InstanceType.Standard, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimSalesBudget : DimensionModule
    {
        /// <summary>
        /// Per-instance color for ModuleColor; DarkBlue until the setter changes it.
        /// </summary>
        Color color = Colors.DarkBlue;

        public DimSalesBudget()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Sales_Budget.";
            AnalysisFile = "SalesBudget.xml";
            TranslationOptionsFile = "";
            friendlyName = "Sales Budget";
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
                return "Sales Budget";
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
