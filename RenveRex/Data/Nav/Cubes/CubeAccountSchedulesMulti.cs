/*
 * Defines a cube module that the composition container discovers and fills with its parts. The
 * constructor names the flow, analysis and namespace resources. The imported multi account
 * schedule dimension and general ledger cube supply the other members: deployment state comes from
 * that one dimension, the dimension list wraps it, and MergeWith points at the general ledger
 * cube.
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
    /// <summary>
    /// ModuleName repeats the class name; the ID is kept exactly as given.
    /// </summary>
    [ModuleUsage(ModuleName = "CubeAccountSchedulesMulti", ModuleID = "62", ModuleType = typeof(CubeModule))]
    [Export]
    public class CubeAccountSchedulesMulti : CubeModule
    {
        /// <summary>
        /// This is the starting color; the ModuleColor setter replaces it for this instance only.
        /// </summary>
        Color color = Colors.DarkBlue;
        public CubeAccountSchedulesMulti()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.Nav.Cubes.Account_Schedules_Multi.";
            this.AnalysisFile = "CubeAccountSchedule.xml";
            // The translation options file is set to an empty string here, not left null.
            this.TranslationOptionsFile = "";
        }
        public override string Description
        {
            get
            {
                return ResourceMessages.PackageDescription("NAV_ACCOUNTSCHEDULESMULTI");
            }
        }
        public override string Name
        {
            get
            {
                return "Account Schedules Multi";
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
        /// Passes the imported dimension's IsDeployed value through, so true, false or null come
        /// back unchanged; the import has to be filled before this is called.
        /// </summary>
        public override bool? IsModuleDeployed()
        {
            bool? isDeployed = null;
            isDeployed = this.AccountScheduleMulti.IsDeployed;
            return isDeployed;
        }



        List<DimensionModule> _dimensions = null;
        /// <summary>
        /// The list is built on the first read and then cached, so it holds exactly one entry and
        /// keeps whatever the import held at that moment.
        /// </summary>
        public override List<DimensionModule> Dimensions
        {
            get
            {
                if (_dimensions == null)
                {
                    _dimensions = new List<DimensionModule>();

                    _dimensions.Add(AccountScheduleMulti);
                }

                return _dimensions;
            }
        }

        /// <summary>
        /// The merge target is the imported general ledger cube, which is null until composition
        /// sets it.
        /// </summary>
        public override CubeModule MergeWith
        {
            get
            {
                return this.GeneralLedger;
            }
        }

        [Import]
        public DimAccountScheduleMulti AccountScheduleMulti { get; set; }

        [Import]
        public CubeGeneralLedger GeneralLedger { get; set; }
    }
}
