/*
 * Dialog model for adding or editing a Power BI process flow. The parameterless constructor hands
 * the shared base a new empty flow with false, and the other hands it the given flow with true.
 */
using RenveRex.Model.General.PBI;
using RenveRex.Common.ViewModel.BaseClasses;

namespace RenveRex.Common.ViewModel.PbiProcessFlow
{
    public class AddOrEditPbiProcessFlowSourceViewModel : AddOrEditSourceViewModel<PbiDatamartProcessFlow, AddOrEditPbiProcessFlowSourceViewModel>
    {
        public AddOrEditPbiProcessFlowSourceViewModel() : base(new PbiDatamartProcessFlow(), false, "Power BI process flow")
        {
        }

        public AddOrEditPbiProcessFlowSourceViewModel(PbiDatamartProcessFlow source) : base(source, true, "Power BI process flow")
        {
        }
    }
}
