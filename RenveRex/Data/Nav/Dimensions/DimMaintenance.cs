/*
 * Declares the maintenance dimension module: usage metadata, a MEF export, and constructor-set
 * files and namespace. Unlike the LS Retail modules, its namespace has no numbered prefix, and
 * Name and friendlyName are the same word.
 */
using System.Windows.Media;
using PF = RenveRex.Data.Module;
using TC = RenveRex.Model.Modules.TablesColumns;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// ID 210 is unique among these modules.
    /// </summary>
    [PF.ModuleUsage(ModuleName = "DimMaintenance", ModuleID = "210", InstanceType = PF.InstanceType.Core, ModuleType = typeof(PF.DimensionModule))]
    [System.ComponentModel.Composition.Export]
    public class DimMaintenance : PF.DimensionModule
    {

        private Color color = Colors.DarkBlue;


        public DimMaintenance()
        {

            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            // A short namespace with no numbered segment, ending in a dot.
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Maintenance.";
            AnalysisFile = "Maintenance.xml";
            TranslationOptionsFile = "";
            friendlyName = "Maintenance";
        }

        public override string Description => "";
        public override string Name
        {
            get
            {
                return "Maintenance";
            }
        }

        /// <summary>
        /// Returns false without any check.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }


        public override Color ModuleColor { get => color; set => color = value; }

    }
}
