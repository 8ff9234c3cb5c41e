namespace RenveRex.Model.Interface.Wizard
{
    /// <summary>
    /// A Partitions wizard page, exported for the wizard's main view model to compose.
    /// </summary>
    public interface IPartitionsWizardView : UI.IWizardView
    {
    }
}
