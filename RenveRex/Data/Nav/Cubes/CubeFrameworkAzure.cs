/*
 * Declares the Azure framework cube, a smaller sibling of the framework cube. It has its own
 * namespace, analysis file and resource key but the same translation options file name. Its
 * Dimensions list holds only four imports: company, date, execution log and instance. The
 * deployment members return null, and there is no merge target.
 */
using RenveRex.Data.Module;
using RenveRex.Data.Nav.Dimensions;
using RenveRex.Model.Modules.DeploymentFlow;
using RenveRex.Utility;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Media;
namespace RenveRex.Data.Nav.Cubes
{
    [ModuleUsage(ModuleName = "CubeFrameworkAzure", ModuleID = "355", ModuleType = typeof(CubeModule))]
    [Export]
    public class CubeFrameworkAzure : CubeModule
    {
        Color color = Colors.DarkBlue;
        public CubeFrameworkAzure()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.Nav.Cubes.FrameworkAzure.";
            this.AnalysisFile = "CubeFrameworkAzure.xml";
            this.TranslationOptionsFile = "TranslationOptions.xml";
        }

        public override string Description
        {
            get
            {
                return ResourceMessages.PackageDescription("NAV_FRAMEWORK_AZURE");
            }
        }
        public override string Name
        {
            get
            {
                // The display name has no space between its two words.
                return "FrameworkAzure";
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
        public override DeploymentFlowObject DeploymentFlow
        {
            get
            {
                return null;
            }
        }

        public override bool? IsModuleDeployed()
        {
            // Always null, whatever the state of the imports.
            return null;
        }

        List<DimensionModule> _dimensions = null;
        /// <summary>
        /// Holds four entries, in the order company, date, execution log, instance; the list is
        /// built once and the same list is returned afterwards.
        /// </summary>
        public override List<DimensionModule> Dimensions
        {
            get
            {
                if (_dimensions == null)
                {
                    _dimensions = new List<DimensionModule>();

                    _dimensions.Add(Company);
                    _dimensions.Add(Date);
                    _dimensions.Add(ExecutionLog);
                    _dimensions.Add(Instance);
                }

                return _dimensions;
            }
        }

        /// <summary>
        /// These four imports are exactly the ones listed in Dimensions.
        /// </summary>
        [Import]
        public DimCompany Company { get; set; }

        [Import]
        public DimDate Date { get; set; }

        [Import]
        public DimExecutionLog ExecutionLog { get; set; }

        [Import]
        public DimInstance Instance { get; set; }
    }
}
