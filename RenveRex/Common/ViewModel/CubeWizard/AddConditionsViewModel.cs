/*
 * Backs a dialog that pairs a value from the stage table with a value from the related table and
 * adds the pair as a condition on a table relation. Each side is an object holding either a chosen
 * StageColumnObject, a double parsed from typed text, or the raw text. The text-changed handlers
 * fill each side, and every setter raises IsAddConditionsEnabled again. The constructor sorts both
 * column lists by name, and AddConditionsToRelation passes the two current values to the relation.
 */
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.SourceStructures;
using System.Collections.Generic;
using System.Linq;

namespace RenveRex.Common.ViewModel.CubeWizard
{
    public class AddConditionsViewModel : RenveRex.Utility.ViewModelBase<AddConditionsViewModel>
    {
        public StageTableObject StageTable { get; set; }
        public List<StageColumnObject> Columns { get; private set; }

        public TableRelation<ISqlTable, StageColumnObject> TableRelation { get; set; }
        public List<StageColumnObject> RelatedColumns { get; private set; }

        /// <summary>
        /// Holds a StageColumnObject, a boxed double or a string, so readers must check the runtime
        /// type.
        /// </summary>
        private object _selectedColumn = null;
        public object SelectedColumn
        {
            get
            {
                return _selectedColumn;
            }
            set
            {
                _selectedColumn = value;
                this.OnPropertyChanged("SelectedColumn");
                this.OnPropertyChanged("IsAddConditionsEnabled");
            }
        }

        private object _selectedRelatedColumn = null;
        public object SelectedRelatedColumn
        {
            get
            {
                return _selectedRelatedColumn;
            }
            set
            {
                _selectedRelatedColumn = value;
                this.OnPropertyChanged("SelectedRelatedColumn");
                this.OnPropertyChanged("IsAddConditionsEnabled");
            }
        }

        /// <summary>
        /// Enabled only when both sides are set and they are not both numbers; for example "5"
        /// against "7" gives two doubles and disables the button, while "5" against a column
        /// enables it.
        /// </summary>
        public bool IsAddConditionsEnabled => _selectedColumn != null && _selectedRelatedColumn != null && (_selectedColumn.GetType() != typeof(double) || !_selectedRelatedColumn.GetType().Equals(typeof(double)));
        public string TableName => StageTable?.Name;
        public string RelatedTableName => TableRelation?.RelatedTableName;

        public AddConditionsViewModel(object stageTable, object tableRelation)
        {
            this.StageTable = stageTable as StageTableObject;
            this.Columns = StageTable.Columns.OrderBy(x => x.Name).ToList();
            this.OnPropertyChanged("Columns");
            this.TableRelation = tableRelation as TableRelation<ISqlTable, StageColumnObject>;
            // The related column list is filled only when the related table's exact runtime type
            // is StageTableObject; otherwise RelatedColumns stays null.
            if (this.TableRelation.RelatedTable.GetType().Equals(typeof(StageTableObject)))
                this.RelatedColumns = (this.TableRelation.RelatedTable as StageTableObject).Columns.OrderBy(y => y.Name).ToList();
            this.OnPropertyChanged("RelatedColumns");
        }

        /// <summary>
        /// Only an exactly empty text clears the selection; other text becomes a double when it
        /// parses under the current culture (for example "12.5" becomes 12.5), and otherwise stays
        /// the raw string.
        /// </summary>
        public void SetSelectedColumn_TextChanged(string inputText)
        {
            if (inputText == string.Empty)
                this.SelectedColumn = null;
            else
            {
                // Once a column object has been picked, further typing leaves it unchanged until
                // the text is cleared to empty.
                if (SelectedColumn != null && SelectedColumn.GetType() == typeof(StageColumnObject)) return;
                if (double.TryParse(inputText, out double parsedNum)) this.SelectedColumn = parsedNum;
                    
                else this.SelectedColumn = inputText; ;
            }
        }

        public void SetSelectedRelatedColumn_TextChanged(string inputText)
        {
            if (inputText == string.Empty)
                this.SelectedRelatedColumn = null;
            else
            {
                if (SelectedRelatedColumn != null && SelectedRelatedColumn.GetType() == typeof(StageColumnObject)) return;
                if (double.TryParse(inputText, out double parsedNum))
                    this.SelectedRelatedColumn = parsedNum;
                else
                    this.SelectedRelatedColumn = inputText;
            }
        }

        /// <summary>
        /// Nothing is added unless both sides hold a value.
        /// </summary>
        public void AddConditionsToRelation()
        {
            if (this.SelectedColumn != null && this.SelectedRelatedColumn != null)
            {
                this.TableRelation.AddCondition(this.SelectedColumn, this.SelectedRelatedColumn, false);
            }
        }
    }
}
