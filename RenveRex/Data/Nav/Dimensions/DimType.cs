/*
 * Declares the type dimension module, which can be found through MEF Export and ModuleUsage. The
 * constructor sets the flow files, the namespace and TranslationOptions.xml. The analysis file
 * name is left empty.
 */
using System;
using System.Windows.Media;
using RenveRex.Data.Module;
using System.ComponentModel.Composition;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimType", ModuleID = "34", InstanceType = InstanceType.Main, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimType : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        /// <summary>
        /// This constructor sets no friendlyName and leaves editability unchanged.
        /// </summary>
        public DimType()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Type.";

            AnalysisFile = "";
            TranslationOptionsFile = "TranslationOptions.xml";
        }

        public override string Description
        {
            get { return ""; }
        }

        /// <summary>
        /// Always false, never null.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override string Name
        {
            get { return "Type"; }
        }

        public override Color ModuleColor { get => color; set => color = value; }
    }
}
