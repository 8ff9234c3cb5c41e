using RenveRex.Model.CustomizationModuleRepository;

namespace RenveRex.Common.ViewModel.DimensionWizard.Core
{
    public delegate void RefreshCanGoNextEventHandler(bool canGoNext);
    public delegate void ShowRelatedTablesEventHandler(StageTableObject stageTable);

    /// <summary>
    /// The part of the select-tables step that holds the dimension's chosen stage tables; the step
    /// adds tables through it and asks it whether the wizard may go on.
    /// </summary>
    public interface ISelectedTablesViewModel
    {
        event RefreshCanGoNextEventHandler RefreshCanGoNext;
        event ShowRelatedTablesEventHandler ShowRelatedTablesEvent;

        void AddTableToDimension(SourceObjectBase sourceTable);
        void RefreshSelectedStageTables(bool refreshSelectedTable = true);
        bool CanGoToNextStep();
    }
}
