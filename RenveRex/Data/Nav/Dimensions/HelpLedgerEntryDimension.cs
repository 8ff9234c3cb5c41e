/*
 * Exports a dimension module that assigns inherited flow, analysis, namespace and friendlyName
 * settings on construction and returns constant name, deployment and colour values.
 */
using RenveRex.Data.Module;
using System.ComponentModel.Composition;
using RenveRex.Model.Modules.TablesColumns;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// Registered with ID "504", Master instance type and Order = -1; [Export] lets a MEF container
    /// discover the class.
    /// </summary>
    [ModuleUsage(ModuleName = "HelpLedgerEntryDimension", ModuleID = "504", InstanceType = InstanceType.Master, ModuleType = typeof(DimensionModule), Order = -1)]
    [Export]
    public class HelpLedgerEntryDimension : DimensionModule
    {
        /// <summary>
        /// Starts at DarkBlue for each instance.
        /// </summary>
        private Color color = Colors.DarkBlue;
        public HelpLedgerEntryDimension()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Help_Ledger_Entry_Dimension.";
            AnalysisFile = "HelpLedgerEntryDimension.xml";
            TranslationOptionsFile = "";
            // The same text as Name returns.
            friendlyName = "HelpLedgerEntryDimension";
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
                return "HelpLedgerEntryDimension";
            }
        }

        /// <summary>
        /// Hard-coded false, so the result never varies and is never null.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        /// <summary>
        /// Stores and returns the assigned Color; other instances are unaffected.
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
