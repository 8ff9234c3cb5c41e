/*
 * Registers a dimension module for MEF composition through Export and describes it with
 * ModuleUsage metadata. The constructor fills the base class's file, namespace and friendly-name
 * settings, and the overrides return fixed values: a constant Name, an empty Description, a
 * deployment flag of false and a color held per instance.
 */
using RenveRex.Data.Module;
using System;

using System.ComponentModel.Composition;
using System.Windows.Media;
namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimAccountScheduleMulti", ModuleID = "61", InstanceType = InstanceType.None, ModuleType = typeof(RenveRex.Data.Module.DimensionModule))]
    [Export()]
    public class DimAccountScheduleMulti : DimensionModule
    {
        /// <summary>
        /// Starts as DarkBlue for each new instance; the ModuleColor setter replaces it only on
        /// this object.
        /// </summary>
        private Color color = Colors.DarkBlue;

        public DimAccountScheduleMulti() :
            base()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Account_Schedules_Multi.";
            this.AnalysisFile = "AccountSchedules.xml";
            this.TranslationOptionsFile = "";
            this.friendlyName = "Account Schedule Multi Company";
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
                return "AccountScheduleMulti";
            }
        }

        /// <summary>
        /// Returns false, never null, whatever state the module is in.
        /// </summary>
        protected override Boolean? IsModuleDeployed()
        {
            return (false);
        }

        public override Color ModuleColor
        {
            get { return this.color; }

            set { this.color = value; }
        }
    }
}
