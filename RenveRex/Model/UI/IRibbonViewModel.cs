/*
 * Ribbon view model contract with events that open a workspace tab, show the log, save an instance
 * and enable or disable the ribbon. The last two use delegates declared inside WorkspaceViewModel.
 */
namespace RenveRex.Model.UI
{
    public delegate void ShowLogHandler();
    public delegate void TabOpenHandler(WorkspaceViewModel viewModel);

    public interface IRibbonViewModel : IViewModel
    {
        event TabOpenHandler OpenTab;
        event ShowLogHandler ShowLog;
        event WorkspaceViewModel.SaveInstanceHandler SaveInstanceEvent;
        event WorkspaceViewModel.EnableDisableRibbonHandler EnableDisableRibbonEvent;
    }
}
