using RenveRex.Model.UI;

namespace RenveRex.Common.ViewModel.Properties
{
    /// <summary>
    /// Page view model of the settings screen; the settings view model looks it up through App.
    /// </summary>
    [ViewExport(typeof(DatawarehouseSetupPropertiesViewModel))]
    public class DatawarehouseSetupPropertiesViewModel : WorkspaceViewModel
    {
    }
}
