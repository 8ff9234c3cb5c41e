using RenveRex.Data;
using RenveRex.Model.Dynamics.AX;

namespace RenveRex.Common.ViewModel.ModalViewModel
{
    /// <summary>
    /// Behind the window that adds a CRM data source: the same settings and connection tests as
    /// editing one, starting empty.
    /// </summary>
    public class CrmDataSourceWindowViewModel : EditCrmDataSourceWindowViewModel
    {
        public CrmDataSourceWindowViewModel(AppInstance App) : base(new CRMDataSource(), App)
        {
        }
    }
}
