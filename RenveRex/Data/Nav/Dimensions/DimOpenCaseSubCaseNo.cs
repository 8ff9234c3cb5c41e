/*
 * Exported dimension module that sets file names, a namespace and a friendly name in the
 * constructor, marks itself not editable, and returns constants from its overrides. It also
 * creates a new TablesColumns whenever GetModuleTables is called.
 */
using RenveRex.Model.Modules.TablesColumns;
using System;
using RenveRex.Data.Module;
using System.ComponentModel.Composition;
using System.Windows.Media;
namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimOpenCaseSubCaseNo", ModuleID = "297", InstanceType = InstanceType.None, ModuleType = typeof(RenveRex.Data.Module.DimensionModule))]
    [Export()]
    public class DimOpenCaseSubCaseNo : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        public DimOpenCaseSubCaseNo()
            : base()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Open_Case_SubCase_No.";
            // The analysis file name contains a hyphen where the namespace uses underscores.
            this.AnalysisFile = "OpenCase-SubCaseNo.xml";
            this.TranslationOptionsFile = "";

            this.friendlyName = "Open Case-SubCase No";
            // Explicitly not editable.
            this._isEditable = false;
        }

        public override string Description
        {
            get
            {
                return "";
            }
        }

        public override string Name
        {
            get
            {
                return "Open Case-SubCase No";
            }
        }

        protected override Boolean? IsModuleDeployed()
        {
            // Always false; the nullable result is never null.
            return (false);
        }

        public override Color ModuleColor
        {
            get { return this.color; }

            set { this.color = value; }
        }
        /// <summary>
        /// Each call constructs a separate object, so nothing returned here is shared between
        /// callers.
        /// </summary>
        public override TablesColumns GetModuleTables()
        {
            return new TablesColumns();
        }
    }

}
