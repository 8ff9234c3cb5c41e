namespace RenveRex.Model.UI
{
    /// <summary>
    /// A view model shown as a tab of the main window.
    /// </summary>
    public interface ITabViewModel : IViewModel
    {
    }
}
