/*
 * Declares the fixed assets type dimension as a MEF export tagged with its module name and ID. Its
 * constructor sets file names and a namespace prefix on the DimensionModule base, and the
 * remaining overrides return fixed values or the color field.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Modules.TablesColumns;
using RenveRex.Utility;
using System;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.AX.Dimensions
{
    [ModuleUsage(ModuleName = "DimFixedAssetsType", ModuleID = "314", InstanceType = InstanceType.Instance, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimFixedAssetsType : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        public DimFixedAssetsType()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.AX.Dimensions.Fixed_Assets_Type.";
            AnalysisFile = "FAType.xml";
            TranslationOptionsFile = "";
        }

        public override string Description { get { return ""; } }

        /// <summary>
        /// Reports false on every call, never null, without inspecting anything.
        /// </summary>
        protected override bool? IsModuleDeployed() { return false; }

        public override string Name { get { return "Fixed Assets Type"; } }

        public override Color ModuleColor { get { return color; } set { color = value; } }
    }
}
