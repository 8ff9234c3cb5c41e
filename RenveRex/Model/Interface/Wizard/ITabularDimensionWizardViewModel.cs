namespace RenveRex.Model.Interface.Wizard
{
    /// <summary>
    /// A dimension wizard step of a tabular instance.
    /// </summary>
    public interface ITabularDimensionWizardViewModel : IDimensionWizardViewModelCore
    {
    }
}
