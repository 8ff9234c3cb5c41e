/*
 * Defines a cube module that MEF exports as a part and that receives eleven dimension modules
 * through imported properties. After composition has filled those properties, the Dimensions
 * getter gathers them into one list on first read and returns that same list from then on. The
 * constructor fixes the color and the deployment, process, namespace and analysis file names. Both
 * deployment queries on this cube return null, and GetModuleTables returns a freshly constructed
 * TablesColumns.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Media;

using RenveRex.Data.Common.Dimensions;
using RenveRex.Data.Module;
using RenveRex.Model.Modules.DeploymentFlow;
using RenveRex.Model.Modules.TablesColumns;

using RenveRex.Data;

using RenveRex.Utility;

namespace RenveRex.Data.Common.Cubes
{
    [Export]
    public class CubeBI4Profiler : CubeModule
    {
        #region ImportDimensions

        [Import]
        public DimBatch Batch { get; set; }

        [Import]
        public DimDateProfiler Date { get; set; }

        [Import]
        public DimDB DB { get; set; }

        [Import]
        public DimDBFile DBFile { get; set; }

        [Import]
        public DimDBIndex DBIndex { get; set; }

        [Import]
        public DimDBProc DBProc { get; set; }

        [Import]
        public DimDBTable DBTable { get; set; }

        [Import]
        public DimProcessArea ProcessArea { get; set; }

        [Import]
        public DimProcessFlow ProcessFlow { get; set; }

        [Import]
        public DimProcessType ProcessType { get; set; }

        [Import]
        public DimVolume Volume { get; set; }

        #endregion

        public CubeBI4Profiler()
        {
            color = System.Windows.Media.Colors.DarkBlue;

            // Null marks the dimension list as not yet built, which is what the Dimensions getter
            // tests before building it.
            _dimensions = null;

            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Common.Cubes.BI4Profiler.";
            AnalysisFile = "BI4Profiler.xml";
        }

        public override string Description
        {
            get { return ResourceMessages.PackageDescription("BI4ProfilerDescription"); }
        }

        public override string Name
        {
            get { return "BI4Profiler"; }
        }

        public override Color ModuleColor
        {
            get { return color; }
            set { color = value; }
        }

        public override DeploymentFlowObject DeploymentFlow
        {
            get
            {
                // No deployment flow object is supplied for this cube, so callers receive null and
                // must handle it.
                return null;
            }
        }

        public override bool? IsModuleDeployed()
        {
            // Returns null rather than true or false, so callers of this nullable result must
            // handle the no-value case.
            return null;
        }

        public override List<DimensionModule> Dimensions
        {
            get
            {
                // The list is built once and then cached. Read it only after MEF has satisfied the
                // imports, because any property still null at that moment would be stored in the
                // list and never replaced.
                if (_dimensions == null)
                {
                    this._dimensions = new List<DimensionModule>();

                    // The order of these calls is the order callers see. Batch and Date come last
                    // even though they are declared first.
                    this._dimensions.Add(this.DB);
                    this._dimensions.Add(this.DBFile);
                    this._dimensions.Add(this.DBIndex);
                    this._dimensions.Add(this.DBProc);
                    this._dimensions.Add(this.DBTable);
                    this._dimensions.Add(this.ProcessArea);
                    this._dimensions.Add(this.ProcessFlow);
                    this._dimensions.Add(this.ProcessType);
                    this._dimensions.Add(this.Volume);
                    this._dimensions.Add(this.Batch);
                    this._dimensions.Add(this.Date);
                }

                return _dimensions;
            }
        }

        public override TablesColumns GetModuleTables()
        {
            // Each call constructs a new TablesColumns, so no two callers share one instance.
            return (new TablesColumns());
        }
    }
}
