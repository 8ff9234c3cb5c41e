/*
 * Holds the candidate tables and the stage table a relation is added to. Choosing a table enables
 * adding, and AddTableToRelations hands the choice to the stage table.
 */
using RenveRex.Model.CustomizationModuleRepository;
using System.Collections;

namespace RenveRex.Common.ViewModel.CubeWizard
{
    /// <summary>
    /// Picks the table that the selected stage table is joined to; the wizards of facts,
    /// dimensions and framework tables share it.
    /// </summary>
    public class AddRelationViewModel : RenveRex.Utility.ViewModelBase<AddRelationViewModel>
    {
        public IEnumerable Tables { get; private set; }
        public StageTableObject SelectedStageTable { get; private set; }

        private ISqlTable _selectedTable = null;
        public ISqlTable SelectedTable
        {
            get { return _selectedTable; }
            set
            {
                _selectedTable = value;
                OnPropertyChanged("SelectedTable");
                // CanAddRelation depends only on the selection, so its notice goes with each
                // change.
                OnPropertyChanged("CanAddRelation");
            }
        }

        public bool CanAddRelation => SelectedTable != null;

        public AddRelationViewModel(object tablesItemsSource, object selectedStageTable)
        {
            // Both arguments are cast with as, so a wrong type leaves Tables or SelectedStageTable
            // null instead of throwing.
            Tables = tablesItemsSource as IEnumerable;
            SelectedStageTable = selectedStageTable as StageTableObject;
        }

        public void AddTableToRelations()
        {
            if (SelectedTable != null)
                SelectedStageTable.AddTableRelation(SelectedTable);
        }
    }
}
