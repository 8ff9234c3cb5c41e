/*
 * Defines the POS line type dimension module. Attribute metadata and a MEF export let the host
 * find it, and the constructor sets its XML file names and namespace. The overrides give a fixed
 * name, description and deployment state, a changeable color, and a table set that is built new on
 * each request.
 */
using System;
using System.Windows.Media;
using PF = RenveRex.Data.Module;
using TC = RenveRex.Model.Modules.TablesColumns;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// ModuleID is a string, "184" here, not a number.
    /// </summary>
    [PF.ModuleUsage(ModuleName = "DimLSRetailPOSLineType", ModuleID = "184", InstanceType = PF.InstanceType.Core, ModuleType = typeof(PF.DimensionModule))]
    [System.ComponentModel.Composition.Export]
    public class DimLSRetailPOSLineType : PF.DimensionModule
    {

        private Color color = Colors.DarkBlue;


        public DimLSRetailPOSLineType()
        {

            // These assignments set values declared in the base class, so they take effect when
            // the object is built.
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions._011_01_LSRetail_POS_Line_Type.";
            AnalysisFile = "LSRetailPOSLineType.xml";
            TranslationOptionsFile = "TranslationOptions.xml";
            friendlyName = "LS Retail POS Line Type";
        }

        public override string Description => "";
        public override string Name
        {
            get
            {
                return "LSRetail POS Line Type";
            }
        }

        /// <summary>
        /// Returns false on every call, with no lookup.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }


        public override Color ModuleColor { get => color; set => color = value; }
        /// <summary>
        /// Each call returns a newly constructed TablesColumns, so changing one result does not
        /// affect the next.
        /// </summary>
        public override TC.TablesColumns GetModuleTables()
        {

            return new TC.TablesColumns();
        }
    }
}
