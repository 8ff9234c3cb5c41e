namespace RenveRex.Model.Interface.Wizard
{
    /// <summary>
    /// A FwTables wizard page, exported for the wizard's main view model to compose.
    /// </summary>
    public interface IFwTablesWizardView : UI.IWizardView
    {
    }
}
