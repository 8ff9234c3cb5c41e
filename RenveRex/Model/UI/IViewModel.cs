/*
 * Base view model contract with a Refresh call and a save-state change event.
 */
namespace RenveRex.Model.UI
{
    public interface IViewModel
    {
        void Refresh(string propertyName = "");

        event ChangeSaveStateEventHandler ChangeSaveStateEvent;
    }
}
