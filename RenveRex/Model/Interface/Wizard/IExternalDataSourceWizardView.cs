using RenveRex.Model.UI;

namespace RenveRex.Model.Interface.Wizard
{
    /// <summary>
    /// A page of the external data source wizard; the wizard imports every export of this type.
    /// </summary>
    public interface IExternalDataSourceWizardView : IWizardView
    {
    }
}
