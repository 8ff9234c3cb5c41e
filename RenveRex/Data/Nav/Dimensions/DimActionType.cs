/*
 * Describes the Action Type dimension as a DimensionModule. The constructor fills inherited
 * settings, and each override returns a fixed value, so every instance reports the same name, an
 * empty description and a not-deployed state.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Media;
using RenveRex.Data.Module;
using RenveRex.Model.Enums;
using RenveRex.Utility;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// Export (MEF) lets a composition container create and supply this class. ModuleUsage carries
    /// its name, ID string, instance type and base type as metadata.
    /// </summary>
    [ModuleUsage(ModuleName = "DimActionType", ModuleID = "289", InstanceType = InstanceType.Standard, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimActionType : DimensionModule
    {
        public DimActionType()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Action_Type.";
            AnalysisFile = "ActionType.xml";
            TranslationOptionsFile = "";
            // friendlyName is "ActionType" while Name returns "Action Type", so the two strings
            // are not interchangeable.
            friendlyName = "ActionType";
            // Marked not editable, as is Case-SubCaseNo.
            _isEditable = false;
        }

        public override string Description
        {
            get { return ""; }
        }

        public override string Name
        {
            get { return "Action Type"; }
        }

        protected override bool? IsModuleDeployed()
        {
            // Always returns false, whatever has been deployed.
            return false;
        }

        private Color color = Colors.DarkBlue;
        public override Color ModuleColor
        {
            get { return color; }
            set { color = value; }
        }

        /// <summary>
        /// Builds a new TablesColumns on each call, so no caller shares the object with another.
        /// </summary>
        public override RenveRex.Model.Modules.TablesColumns.TablesColumns GetModuleTables()
        {
            return new Model.Modules.TablesColumns.TablesColumns();
        }

    }
}
