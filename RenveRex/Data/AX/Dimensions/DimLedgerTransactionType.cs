/*
 * Exports the ledger transaction type dimension and configures the DimensionModule base in its
 * constructor, naming a translation options file alongside the flow and analysis files. It also
 * overrides GetModuleTables and returns fixed values elsewhere.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using RenveRex.Utility;
using System;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.AX.Dimensions
{
    [ModuleUsage(ModuleName = "DimLedgerTransactionType", ModuleID = "204", InstanceType = InstanceType.Instance, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimLedgerTransactionType : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        public DimLedgerTransactionType()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.AX.Dimensions.Ledger_Transaction_Type.";
            AnalysisFile = "LedgerTransactionType.xml";
            TranslationOptionsFile = "TranslationOptions.xml";
        }

        public override string Description { get { return ""; } }

        protected override bool? IsModuleDeployed() { return false; }

        /// <summary>
        /// Builds a new TablesColumns on each call, so callers never share the returned object, and
        /// changes made to it are not kept by this module.
        /// </summary>
        public override TablesColumns GetModuleTables() { return new TablesColumns(); }

        public override string Name { get { return "Ledger Transaction Type"; } }

        public override Color ModuleColor { get { return color; } set { color = value; } }
    }
}
