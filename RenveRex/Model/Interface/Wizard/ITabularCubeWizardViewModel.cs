namespace RenveRex.Model.Interface.Wizard
{
    /// <summary>
    /// A cube wizard step of a tabular instance.
    /// </summary>
    public interface ITabularCubeWizardViewModel : ICubeWizardViewModelCore
    {
    }
}
