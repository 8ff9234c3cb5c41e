/*
 * Provides the sales type dimension module for the module host. Attribute metadata and a MEF
 * export make it discoverable, and the constructor sets its XML file names and namespace. The
 * overrides return constants, apart from a settable color.
 */
using System;
using System.Windows.Media;
using PF = RenveRex.Data.Module;
using TC = RenveRex.Model.Modules.TablesColumns;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// ID 188 follows the statement's 186 with no module at 187.
    /// </summary>
    [PF.ModuleUsage(ModuleName = "DimLSRetailSalesType", ModuleID = "188", InstanceType = PF.InstanceType.Core, ModuleType = typeof(PF.DimensionModule))]
    [System.ComponentModel.Composition.Export]
    public class DimLSRetailSalesType : PF.DimensionModule
    {

        private Color color = Colors.DarkBlue;


        public DimLSRetailSalesType()
        {

            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            // The namespace keeps underscores between words, while Name below uses spaces.
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions._011_01_LSRetail_Sales_Type.";
            AnalysisFile = "LSRetailSalesType.xml";
            TranslationOptionsFile = "TranslationOptions.xml";
            friendlyName = "LS Retail Sales Type";
        }

        public override string Description => "";
        public override string Name
        {
            get
            {
                return "LSRetail Sales Type";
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
