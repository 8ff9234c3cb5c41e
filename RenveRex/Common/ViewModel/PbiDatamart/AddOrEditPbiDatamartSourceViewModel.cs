/*
 * Dialog model for adding or editing a Power BI datamart source. The parameterless constructor
 * hands the shared base a new empty source with false, and the other hands it the given source
 * with true.
 */
using RenveRex.Model.General.PBI;
using RenveRex.Common.ViewModel.BaseClasses;

namespace RenveRex.Common.ViewModel.PbiDatamart
{
    public class AddOrEditPbiDatamartSourceViewModel : AddOrEditSourceViewModel<PbiDatamartDataSource, AddOrEditPbiDatamartSourceViewModel>
    {
        public AddOrEditPbiDatamartSourceViewModel() : base(new PbiDatamartDataSource(), false, "Power BI datamart source")
        {
        }

        public AddOrEditPbiDatamartSourceViewModel(PbiDatamartDataSource source) : base(source, true, "Power BI datamart source")
        {
        }
    }
}
