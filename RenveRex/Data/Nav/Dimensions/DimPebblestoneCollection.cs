/*
 * Declares the collection dimension module: usage metadata, a MEF export, and constructor-set
 * files with no translation options file. The overrides return fixed values and a settable color.
 */
using System.Windows.Media;
using PF = RenveRex.Data.Module;
using TC = RenveRex.Model.Modules.TablesColumns;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// ID 160 is unique in this set.
    /// </summary>
    [PF.ModuleUsage(ModuleName = "DimPebblestoneCollection", ModuleID = "160", InstanceType = PF.InstanceType.Core, ModuleType = typeof(PF.DimensionModule))]
    [System.ComponentModel.Composition.Export]
    public class DimPebblestoneCollection : PF.DimensionModule
    {

        private Color color = Colors.DarkBlue;


        public DimPebblestoneCollection()
        {

            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Pebblestone_Collection.";
            AnalysisFile = "Collection.xml";
            // Empty, and friendlyName is not assigned, so both depend on the base class.
            TranslationOptionsFile = "";
        }

        public override string Description => "";
        public override string Name
        {
            get
            {
                return "Pebblestone Collection";
            }
        }

        /// <summary>
        /// Returns false without checking anything.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }


        public override Color ModuleColor { get => color; set => color = value; }

    }
}
