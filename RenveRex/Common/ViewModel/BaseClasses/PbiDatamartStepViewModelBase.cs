using RenveRex.Common.ViewModel.Wizard;
using RenveRex.Model.General.PBI;

namespace RenveRex.Common.ViewModel.BaseClasses
{
    /// <summary>
    /// Base for Power BI datamart wizard steps, which work on the instance's datamart sources.
    /// </summary>
    public abstract class PbiDatamartStepViewModelBase : SourcesStepViewModelBase<PbiDatamartMainWindowViewModel, PbiDatamartDataSource, PbiDatamartTable, PbiDatamartColumn>
    {
    }
}
