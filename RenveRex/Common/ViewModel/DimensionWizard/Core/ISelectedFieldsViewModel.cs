namespace RenveRex.Common.ViewModel.DimensionWizard.Core
{
    /// <summary>
    /// The part of the select-fields step that holds the dimension's chosen fields.
    /// </summary>
    public interface ISelectedFieldsViewModel
    {
        event RefreshCanGoNextEventHandler RefreshCanGoNext;

        void RefreshAll();
        void ResetAll();
    }
}
