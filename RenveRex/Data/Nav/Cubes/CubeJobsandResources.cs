/*
 * Builds the jobs and resources cube as a MEF-exported data module whose [Import] properties
 * receive dimension instances from the container. Dimensions combines those instances into an
 * ordered list of 40 entries. It builds a fresh list on every read and keeps only the newest one
 * in _dimensions. The constructor sets the file names and namespace string kept by the CubeModule
 * base, and Description, Name and ModuleColor give display values. DeploymentFlow and
 * IsModuleDeployed both return null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using RenveRex.Data.Nav.Dimensions;
using RenveRex.Data.Module;
using RenveRex.Model;
using RenveRex.Model.Modules.DeploymentFlow;
using RenveRex.Utility;

namespace RenveRex.Data.Nav.Cubes
{
    /// <summary>
    /// Registers the class under module ID 57 as a CubeModule with data instance type, and [Export]
    /// lets the container create it and fill its imports.
    /// </summary>
    [ModuleUsage(ModuleName = "CubeJobsandResources", ModuleID = "57", ModuleType = typeof(CubeModule), InstanceType = InstanceType.Data)]
    [Export]
    public class CubeJobsAndResources : CubeModule
    {
        #region Private Fields
        /// <summary>
        /// Backing store for ModuleColor. It starts at DarkBlue and is replaced per instance by the
        /// setter.
        /// </summary>
        System.Windows.Media.Color color = System.Windows.Media.Colors.DarkBlue;
        #endregion Private Fields

        #region Constructors
        /// <summary>
        /// Sets only the base-class file and namespace values, since the imports are not yet
        /// available while the constructor runs.
        /// </summary>
        public CubeJobsAndResources()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";

            ModuleNamespace = "RenveRex.Module.Nav.Cubes.Jobs___Resources.";

            AnalysisFile = "JobsResources.xml";
            TranslationOptionsFile = "";
        }
        #endregion Constructors

        #region Public Properties
        /// <summary>
        /// Looked up from ResourceMessages with the NAV_JOBSANDRESOURCES key on each read.
        /// </summary>
        public override string Description { get { return ResourceMessages.PackageDescription("NAV_JOBSANDRESOURCES"); } }
        public override string Name { get { return "Jobs and Resources"; } }
        public override System.Windows.Media.Color ModuleColor
        {
            get { return color; }
            set { color = value; }
        }
        /// <summary>
        /// Returns null on every read, so this cube offers no deployment flow object.
        /// </summary>
        public override DeploymentFlowObject DeploymentFlow
        {
            get { return null; }
        }
        /// <summary>
        /// Always returns null, so no deployed or not-deployed answer comes from this cube.
        /// </summary>
        public override bool? IsModuleDeployed()
        {
            return null;
        }
        /// <summary>
        /// Holds only the list built by the most recent read of Dimensions, and nothing here reads
        /// it back.
        /// </summary>
        private List<DimensionModule> _dimensions = null;
        public override List<DimensionModule> Dimensions
        {
            // No null check guards this getter, so each read allocates a new list and reads every
            // import again. Two reads return different list objects, and edits to a returned list
            // are gone on the next read. An import reassigned after composition shows up on the
            // following read.
            get
            {
                
                _dimensions = new List<DimensionModule>();

                // The order is Company, GeneralLedgerAccount, DataSource and Chargable, then
                // Dimension1 to Dimension20, then the ten entries from Phase through
                // ResourceGroup. Two Help entries follow, and DateTool, Customer, JobTask and
                // UnitofMeasure close the list, for 40 in all.
                _dimensions.Add(Company);
                _dimensions.Add(GeneralLedgerAccount);
                _dimensions.Add(DataSource);
                _dimensions.Add(Chargable);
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
                _dimensions.Add(Phase);
                _dimensions.Add(Item);
                _dimensions.Add(Type);
                _dimensions.Add(Job);
                _dimensions.Add(Date);
                _dimensions.Add(Step);
                // Task here is this class's DimTask property, not System.Threading.Tasks.Task,
                // because simple-name lookup finds the class member before the imported namespace
                // type.
                _dimensions.Add(Task);
                _dimensions.Add(WorkType);
                _dimensions.Add(Resource);
                _dimensions.Add(ResourceGroup);

                // The Help dimensions go into the same list as the business dimensions, after
                // ResourceGroup.
                _dimensions.Add(HelpLedgerEntryDimension);
                _dimensions.Add(HelpDimensionSetEntry);

                _dimensions.Add(DateTool);
                _dimensions.Add(Customer);
                _dimensions.Add(JobTask);
                _dimensions.Add(UnitofMeasure);
                
                return _dimensions;
            }
        }
        #endregion Public Properties

        #region Imports
        /// <summary>
        /// The container sets these properties after construction, and composition fails if any
        /// import cannot be satisfied. Their declaration order differs from the Add calls, and only
        /// the Add sequence in Dimensions decides list order.
        /// </summary>
        [Import]
        public DimCompany Company
        { get; set; }

        [Import]
        public DimDataSource DataSource
        { get; set; }

        [Import]
        public DimChargable Chargable
        { get; set; }

        [Import]
        public DimDate Date
        { get; set; }

        [Import]
        public DimGeneralLedgerAccount GeneralLedgerAccount
        { get; set; }

        [Import]
        public DimType Type
        { get; set; }

        [Import]
        public DimItem Item
        { get; set; }

        [Import]
        public DimJob Job
        { get; set; }

        [Import]
        public DimPhase Phase
        { get; set; }

        [Import]
        public DimResource Resource
        { get; set; }

        [Import]
        public DimResourceGroup ResourceGroup
        { get; set; }

        [Import]
        public DimStep Step
        { get; set; }

        [Import]
        public DimTask Task
        { get; set; }

        [Import]
        public DimWorkType WorkType
        { get; set; }

        [Import]
        public DimDimension1 Dimension1
        { get; set; }

        [Import]
        public DimDimension2 Dimension2
        { get; set; }

        [Import]
        public DimDimension3 Dimension3
        { get; set; }

        [Import]
        public DimDimension4 Dimension4
        { get; set; }

        [Import]
        public DimDimension5 Dimension5
        { get; set; }

        [Import]
        public DimDimension6 Dimension6
        { get; set; }

        [Import]
        public DimDimension7 Dimension7
        { get; set; }

        [Import]
        public DimDimension8 Dimension8
        { get; set; }

        [Import]
        public DimDimension9 Dimension9
        { get; set; }

        [Import]
        public DimDimension10 Dimension10
        { get; set; }

        [Import]
        public DimDimension11 Dimension11
        { get; set; }

        [Import]
        public DimDimension12 Dimension12
        { get; set; }

        [Import]
        public DimDimension13 Dimension13
        { get; set; }

        [Import]
        public DimDimension14 Dimension14
        { get; set; }

        [Import]
        public DimDimension15 Dimension15
        { get; set; }

        [Import]
        public DimDimension16 Dimension16
        { get; set; }

        [Import]
        public DimDimension17 Dimension17
        { get; set; }

        [Import]
        public DimDimension18 Dimension18
        { get; set; }

        [Import]
        public DimDimension19 Dimension19
        { get; set; }

        [Import]
        public DimDimension20 Dimension20
        { get; set; }

        [Import]
        public HelpLedgerEntryDimension HelpLedgerEntryDimension
        { get; set; }

        [Import]
        public HelpDimensionSetEntry HelpDimensionSetEntry
        { get; set; }

        [Import]
        public DimDateTool DateTool
        { get; set; }

        /// <summary>
        /// Customer, JobTask and UnitofMeasure are added last in Dimensions, after DateTool.
        /// </summary>
        [Import]
        public DimCustomer Customer
        { get; set; }

        [Import]
        public DimJobTask JobTask
        { get; set; }

        [Import]
        public DimUnitofMeasure UnitofMeasure
        { get; set; }
        #endregion Imports
    }
}
