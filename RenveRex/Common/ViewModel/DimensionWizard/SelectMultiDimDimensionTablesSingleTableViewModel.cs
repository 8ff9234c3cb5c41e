using RenveRex.Common.ViewModel.DimensionWizard.Core;
using RenveRex.Common.ViewModel.Wizard;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Utility.LoggerService;

namespace RenveRex.Common.ViewModel.DimensionWizard
{
    /// <summary>
    /// The stage tables of a multidimensional dimension built from tables.
    /// </summary>
    public class SelectMultiDimDimensionTablesSingleTableViewModel : SelectDimensionTablesSingleTableViewModelCore
    {
        public SelectMultiDimDimensionTablesSingleTableViewModel(DimensionWizardMainWindowViewModel parent, LoggerService loggerService) : base(parent, loggerService)
        {
        }

        private DimensionObject DimensionObject => Parent?.DimensionObjectManaging as DimensionObject;

        public override void RefreshSelectedStageTables(bool refreshSelectedTable = true)
        {
            SetSelectedStageTables(DimensionObject?.DwhDimensionObject?.Stage, refreshSelectedTable);
        }

        /// <summary>
        /// The wizard goes on once the dimension has a valid name and a main table.
        /// </summary>
        public override bool CanGoToNextStep()
        {
            return DimensionObject != null && DimensionObject.NameState == Model.Enums.CustomizationObjectState.OK && DimensionObject.DwhDimensionObject?.Stage?.MainTable != null;
        }
    }
}
