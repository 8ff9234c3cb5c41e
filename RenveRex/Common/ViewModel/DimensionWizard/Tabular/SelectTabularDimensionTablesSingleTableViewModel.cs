using RenveRex.Common.ViewModel.DimensionWizard.Core;
using RenveRex.Common.ViewModel.Wizard;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Utility.LoggerService;

namespace RenveRex.Common.ViewModel.DimensionWizard.Tabular
{
    /// <summary>
    /// The stage tables of a tabular dimension built from tables.
    /// </summary>
    public class SelectTabularDimensionTablesSingleTableViewModel : SelectDimensionTablesSingleTableViewModelCore
    {
        public SelectTabularDimensionTablesSingleTableViewModel(DimensionWizardMainWindowViewModel parent, LoggerService loggerService) : base(parent, loggerService)
        {
        }

        private TabularDimensionObject DimensionObject => Parent?.DimensionObjectManaging as TabularDimensionObject;

        public override void RefreshSelectedStageTables(bool refreshSelectedTable = true)
        {
            SetSelectedStageTables(DimensionObject?.DwhDimensionObject?.Stage, refreshSelectedTable);
        }

        /// <summary>
        /// The wizard goes on once the dimension has a valid name and a main table.
        /// </summary>
        public override bool CanGoToNextStep()
        {
            return DimensionObject != null && (DimensionObject as IWizValidator).NameState == Model.Enums.CustomizationObjectState.OK && DimensionObject.DwhDimensionObject?.Stage?.MainTable != null;
        }
    }
}
