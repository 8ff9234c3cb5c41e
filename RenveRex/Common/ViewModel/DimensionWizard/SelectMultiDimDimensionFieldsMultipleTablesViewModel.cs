/*
 * Fulfils ISelectedFieldsViewModel for the multi-table field-selection step; RefreshAll and
 * ResetAll have empty bodies, so calling them has no effect.
 */
using RenveRex.Common.ViewModel.DimensionWizard.Core;
using RenveRex.Utility;

namespace RenveRex.Common.ViewModel.DimensionWizard
{
    public class SelectMultiDimDimensionFieldsMultipleTablesViewModel : ViewModelBase<SelectMultiDimDimensionFieldsMultipleTablesViewModel>, ISelectedFieldsViewModel
    {
        public void RefreshAll()
        {
        }
        public void ResetAll()
        {
        }

        public event RefreshCanGoNextEventHandler RefreshCanGoNext;
    }
}
