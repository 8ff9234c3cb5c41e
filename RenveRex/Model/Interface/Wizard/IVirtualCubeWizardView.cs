namespace RenveRex.Model.Interface.Wizard
{
    /// <summary>
    /// A VirtualCube wizard page, exported for the wizard's main view model to compose.
    /// </summary>
    public interface IVirtualCubeWizardView : UI.IWizardView
    {
    }
}
