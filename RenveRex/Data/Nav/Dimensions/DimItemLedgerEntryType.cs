/*
 * Declares the Item Ledger Entry Type dimension module, id 28. Unlike the other two modules, it
 * names a translation options file and does not assign _isEditable. It also overrides
 * GetModuleTables to report an empty table set.
 */
using RenveRex.Data.Module;
using RenveRex.Module.Classes;
using System;
using System.ComponentModel.Composition;
using System.Windows.Media;
using RenveRex.Model.Modules.TablesColumns;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimItemLedgerEntryType", ModuleID = "28", InstanceType = InstanceType.FullInstance, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimItemLedgerEntryType : DimensionModule
    {
        private Color color = Colors.DarkBlue;
        public DimItemLedgerEntryType()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Item_Ledger_Entry_Type.";
            AnalysisFile = "ItemLedgerEntryType.xml";
            TranslationOptionsFile = "TranslationOptions.xml";
            friendlyName = "Item Ledger Entry Type";
        }

        public override string Description
        {
            get { return ""; }
        }

        public override string Name
        {
            get { return "Item Ledger Entry Type"; }
        }

        /// <summary>
        /// Returns false rather than null, so the module always reports itself as not deployed.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override Color ModuleColor
        {
            get { return color; }
            set { color = value; }
        }
        /// <summary>
        /// Creates a new, empty TablesColumns on every call, so this module lists no tables or
        /// columns of its own, and callers never share the returned object.
        /// </summary>
        public override TablesColumns GetModuleTables()
        {
            return new TablesColumns();
        }
    }
}
