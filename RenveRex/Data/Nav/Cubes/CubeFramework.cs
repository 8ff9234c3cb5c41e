/*
 * Declares the framework cube module. The constructor sets its resource names, including a
 * translation options file. The container supplies 29 dimension imports, which the Dimensions
 * getter assembles into one cached list. Deployment flow and deployment state both return null,
 * and no merge target is given.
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
    [ModuleUsage(ModuleName = "CubeFramework", ModuleID = "339", ModuleType = typeof(CubeModule))]
    [Export]
    public class CubeFramework : CubeModule
    {
        /// <summary>
        /// This is the initial module color, replaced per instance through the ModuleColor setter.
        /// </summary>
        Color color = Colors.DarkBlue;
        public CubeFramework()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.Nav.Cubes.Framework.";
            this.AnalysisFile = "CubeFramework.xml";
            // Together with its Azure variant, this is one of the two cubes in this set that names
            // a translation options file instead of an empty string.
            this.TranslationOptionsFile = "TranslationOptions.xml";
        }

        public override string Description
        {
            get
            {
                return ResourceMessages.PackageDescription("NAV_FRAMEWORK");
            }
        }
        public override string Name
        {
            get
            {
                return "Framework";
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

        /// <summary>
        /// No import is checked, and deployment state is always reported as null.
        /// </summary>
        public override bool? IsModuleDeployed()
        {
            return null;
        }


        List<DimensionModule> _dimensions = null;
        /// <summary>
        /// The list is built on first access with 29 entries: company, instance and date, four help
        /// dimensions and the date tool, the twenty numbered dimensions, and finally the execution
        /// log. Later reads return that same list.
        /// </summary>
        public override List<DimensionModule> Dimensions
        {
            get
            {
                if (_dimensions == null)
                {
                    _dimensions = new List<DimensionModule>();

                    _dimensions.Add(Company);
                    // Instance is listed second even though its property is declared last; list
                    // order follows these Add calls, not the declaration order.
                    _dimensions.Add(Instance);
                    _dimensions.Add(Date);
                    // Both document help dimensions are added, document before posted document,
                    // which is the reverse of their property order.
                    _dimensions.Add(HelpDocumentDimension);
                    _dimensions.Add(HelpPostedDocumentDimension);
                    _dimensions.Add(HelpLedgerEntryDimension);
                    _dimensions.Add(HelpDimensionSetEntry);
                    _dimensions.Add(DateTool);
                    // Here the numbered dimensions follow the help dimensions, whereas the bank
                    // account cube lists them before its codes and help dimensions.
                    _dimensions.Add(Dimension1);
                    _dimensions.Add(Dimension2);
                    _dimensions.Add(Dimension3);
                    _dimensions.Add(Dimension4);
                    _dimensions.Add(Dimension5);
                    _dimensions.Add(Dimension6);
                    _dimensions.Add(Dimension7);
                    _dimensions.Add(Dimension8);
                    _dimensions.Add(Dimension9);
                    _dimensions.Add(Dimension10);
                    _dimensions.Add(Dimension11);
                    _dimensions.Add(Dimension12);
                    _dimensions.Add(Dimension13);
                    _dimensions.Add(Dimension14);
                    _dimensions.Add(Dimension15);
                    _dimensions.Add(Dimension16);
                    _dimensions.Add(Dimension17);
                    _dimensions.Add(Dimension18);
                    _dimensions.Add(Dimension19);
                    _dimensions.Add(Dimension20);
                    // ExecutionLog closes the list; the Azure variant keeps it but drops the help
                    // and numbered dimensions.
                    _dimensions.Add(ExecutionLog);
                }

                return _dimensions;
            }
        }

        /// <summary>
        /// Every import below is listed in Dimensions, so removing one from only one of the two
        /// places leaves them out of step.
        /// </summary>
        [Import]
        public DimCompany Company { get; set; }

        [Import]
        public DimDate Date { get; set; }

        [Import]
        public HelpPostedDocumentDimension HelpPostedDocumentDimension { get; set; }

        [Import]
        public HelpDocumentDimension HelpDocumentDimension { get; set; }

        [Import]
        public HelpLedgerEntryDimension HelpLedgerEntryDimension { get; set; }

        [Import]
        public HelpDimensionSetEntry HelpDimensionSetEntry { get; set; }

        [Import]
        public DimDateTool DateTool { get; set; }

        [Import]
        public DimDimension1 Dimension1 { get; set; }

        [Import]
        public DimDimension2 Dimension2 { get; set; }

        [Import]
        public DimDimension3 Dimension3 { get; set; }

        [Import]
        public DimDimension4 Dimension4 { get; set; }

        [Import]
        public DimDimension5 Dimension5 { get; set; }

        [Import]
        public DimDimension6 Dimension6 { get; set; }

        [Import]
        public DimDimension7 Dimension7 { get; set; }

        [Import]
        public DimDimension8 Dimension8 { get; set; }

        [Import]
        public DimDimension9 Dimension9 { get; set; }

        [Import]
        public DimDimension10 Dimension10 { get; set; }

        [Import]
        public DimDimension11 Dimension11 { get; set; }

        [Import]
        public DimDimension12 Dimension12 { get; set; }

        [Import]
        public DimDimension13 Dimension13 { get; set; }

        [Import]
        public DimDimension14 Dimension14 { get; set; }

        [Import]
        public DimDimension15 Dimension15 { get; set; }

        [Import]
        public DimDimension16 Dimension16 { get; set; }

        [Import]
        public DimDimension17 Dimension17 { get; set; }

        [Import]
        public DimDimension18 Dimension18 { get; set; }

        [Import]
        public DimDimension19 Dimension19 { get; set; }

        [Import]
        public DimDimension20 Dimension20 { get; set; }

        [Import]
        public DimExecutionLog ExecutionLog { get; set; }

        [Import]
        public DimInstance Instance { get; set; }
    }
}
