namespace RenveRex.Model.Interface.Wizard
{
    /// <summary>
    /// A dimension wizard step of a multidimensional instance.
    /// </summary>
    public interface IDimensionWizardViewModel : IDimensionWizardViewModelCore
    {
    }
}
