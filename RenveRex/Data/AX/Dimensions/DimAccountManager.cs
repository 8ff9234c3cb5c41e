/*
 * Registers the Account Manager dimension as a module that MEF can discover. The constructor names
 * the deployment, process and analysis XML files and a namespace prefix. The overrides give a
 * fixed display name, an empty description, a settable colour that starts dark blue, and a
 * deployment check that always returns false.
 */
using RenveRex.Data.Module;
using RenveRex.Model.Enums;
using RenveRex.Model.Modules.TablesColumns;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.AX.Dimensions
{
    [Export]
    [ModuleUsage(ModuleName = "DimAccountManager", ModuleID = "222", InstanceType = InstanceType.AX, ModuleType = typeof(DimensionModule))]
    public class DimAccountManager : DimensionModule
    {
        /// <summary>
        /// Holds the ModuleColor value. It starts dark blue and changes only through that
        /// property's setter.
        /// </summary>
        private Color color = Colors.DarkBlue;

        public DimAccountManager()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.AX.Dimensions.Account_Manager.";
            AnalysisFile = "AccountManager.xml";
            TranslationOptionsFile = "";
        }

        public override string Description
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns false on every call and checks nothing, so this dimension always reports itself
        /// as not deployed.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override string Name
        {
            get
            {
                return "Account Manager";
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
    }
}
