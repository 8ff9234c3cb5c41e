using RenveRex.Common.ViewModel.Wizard;
using RenveRex.Model.General.External;

namespace RenveRex.Common.ViewModel.BaseClasses
{
    /// <summary>
    /// Base for external data source wizard steps, which work on the instance's external sources.
    /// </summary>
    public abstract class ExternalDataSourceStepViewModelBase : SourcesStepViewModelBase<ExternalDataSourceMainWindowViewModel, ExternalDataSource, ExternalDataSourceTable, ExternalDataSourceColumn>
    {
    }
}
