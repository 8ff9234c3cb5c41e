/*
 * Provides the POS discount type dimension module: metadata for registration and MEF discovery,
 * plus constructor-assigned file and namespace settings. The overrides are constants apart from a
 * color that callers may change.
 */
using System;
using System.Windows.Media;
using PF = RenveRex.Data.Module;
using TC = RenveRex.Model.Modules.TablesColumns;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// InstanceType Core and ModuleType DimensionModule match the base class it derives from.
    /// </summary>
    [PF.ModuleUsage(ModuleName = "DimLSRetailPOSDiscType", ModuleID = "183", InstanceType = PF.InstanceType.Core, ModuleType = typeof(PF.DimensionModule))]
    [System.ComponentModel.Composition.Export]
    public class DimLSRetailPOSDiscType : PF.DimensionModule
    {

        private Color color = Colors.DarkBlue;


        public DimLSRetailPOSDiscType()
        {

            // Every module here uses the same two flow file names, so only AnalysisFile and
            // ModuleNamespace tell them apart.
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions._011_01_LSRetail_POS_Disc_Type.";
            AnalysisFile = "LSRetailPOSDiscType.xml";
            TranslationOptionsFile = "TranslationOptions.xml";
            friendlyName = "LS Retail POS Disc Type";
        }

        public override string Description => "";
        public override string Name
        {
            get
            {
                return "LSRetail POS Disc Type";
            }
        }

        /// <summary>
        /// No check is made; the result is false on every call.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }


        /// <summary>
        /// Get and set go straight to the color field, with no change notification of its own.
        /// </summary>
        public override Color ModuleColor { get => color; set => color = value; }

    }
}
