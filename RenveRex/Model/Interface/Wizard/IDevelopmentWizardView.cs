namespace RenveRex.Model.Interface.Wizard
{
    /// <summary>
    /// A Development wizard page, exported for the wizard's main view model to compose.
    /// </summary>
    public interface IDevelopmentWizardView : UI.IWizardView
    {
    }
}
