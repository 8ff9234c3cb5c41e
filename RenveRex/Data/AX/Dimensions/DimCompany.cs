/*
 * Defines the Ax dimension module registered as DimCompany and exported for MEF discovery. The
 * constructor supplies flow and analysis file names, the ModuleNamespace string and a tabular
 * analysis file. The overrides return a fixed name, an empty description, a constant not-deployed
 * result, a per-instance colour and an empty table set.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using System;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.AX.Dimensions
{
    [ModuleUsage(ModuleName = "DimCompany", ModuleID = "65", InstanceType = InstanceType.Ax, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimCompany : RenveRex.Data.Module.DimensionModule
    {
        private Color color = Colors.DarkBlue;

        public DimCompany() : base()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.AX.Dimensions.Company.";
            this.AnalysisFile = "Company.xml";
            // Unlike the other dimension modules alongside it, this one sets TabularAnalysisFile
            // and does not assign TranslationOptionsFile in its constructor.
            this.TabularAnalysisFile = "TabularCompany.xml";
        }

        public override string Description
        {
            get
            {
                return "";
            }
        }

        protected override Boolean? IsModuleDeployed()
        {
            return false;
        }

        public override string Name
        {
            get
            {
                return "Company";
            }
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

        /// <summary>
        /// Returns a new, empty TablesColumns on each call.
        /// </summary>
        public override TablesColumns GetModuleTables()
        {
            return new TablesColumns();
        }
    }
}
