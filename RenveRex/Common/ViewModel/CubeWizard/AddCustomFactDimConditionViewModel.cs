/*
 * Backs an editor for a free-text condition that joins a fact to a custom cube dimension. The
 * constructors gather the fact's non-system stage columns and the dimension's warehouse columns
 * into lists, and expose each list through a CollectionViewSource that can be filtered. Picking a
 * column and calling AddFactColumn or AddDimColumn inserts a bracketed reference at the caret in
 * Expression. AddFactDimConditionToRelation then stores the finished text on the dimension's
 * custom relation. The instance mode decides whether the dimension is read as a tabular
 * CubeDimensionCustom or a CubeDimensionObjectCustom, both here and in DimTableName.
 */
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace RenveRex.Common.ViewModel.CubeWizard
{
    public class AddCustomFactDimConditionViewModel : RenveRex.Utility.ViewModelBase<AddCustomFactDimConditionViewModel>
    {
        /// <summary>
        /// Read by DimTableName and CollectDimColumnsForCollection to choose which concrete
        /// dimension type to cast to.
        /// </summary>
        private InstanceTargetMode _instanceMode;

        public FactObjectCore SelectedFact { get; set; }
        public ICubeDimCustom SelectedDimActionItem { get; set; }

        private StageColumnItem _factColumn = null;
        /// <summary>
        /// The setter also raises CanAddFactColumn so the insert button follows the selection.
        /// </summary>
        public StageColumnItem FactColumn
        {
            get
            {
                return this._factColumn;
            }
            set
            {
                this._factColumn = value;
                this.OnPropertyChanged("FactColumn");
                this.OnPropertyChanged("CanAddCondition");
                this.OnPropertyChanged("CanAddFactColumn");
            }
        }

        private DwhColumnObject _dimColumn = null;
        public DwhColumnObject DimColumn
        {
            get
            {
                return this._dimColumn;
            }
            set
            {
                this._dimColumn = value;
                this.OnPropertyChanged("DimColumn");
                this.OnPropertyChanged("CanAddCondition");
                this.OnPropertyChanged("CanAddDimColumn");
            }
        }

        public bool CanAddFactColumn
        {
            get
            {
                return FactColumn != null;
            }
        }

        public bool CanAddDimColumn
        {
            get
            {
                return DimColumn != null;
            }
        }

        public List<StageColumnItem> FactColumnsList { get; set; }

        /// <summary>
        /// Created lazily on first read, so the Collect methods can set its Source during
        /// construction.
        /// </summary>
        private CollectionViewSource _factColumnsCollection = null;
        public CollectionViewSource FactColumnsCollection
        {
            get
            {
                if (this._factColumnsCollection == null)
                    this._factColumnsCollection = new CollectionViewSource();
                return this._factColumnsCollection;
            }
        }

        public List<DwhColumnObject> DimColumnsList { get; set; }

        private CollectionViewSource _dimColumnsCollection = null;
        public CollectionViewSource DimColumnsCollection
        {
            get
            {
                if (this._dimColumnsCollection == null)
                    this._dimColumnsCollection = new CollectionViewSource();
                return this._dimColumnsCollection;
            }
        }

        public string FactTableName => SelectedFact?.Parent.BI4Name;
        public string DimTableName
        {
            get
            {
                // The tabular and XMLA endpoint modes use CubeDimensionCustom; every other mode
                // uses CubeDimensionObjectCustom.
                if (_instanceMode == InstanceTargetMode.Analysis_Tabular || _instanceMode == InstanceTargetMode.Analysis_PBI_XMLAendpoint)
                {
                    return SelectedDimActionItem != null ? (SelectedDimActionItem as CubeDimensionCustom).DimensionObject.DwhDimensionObject.DWHTableName : null;
                }
                else
                {
                    return SelectedDimActionItem != null ? (SelectedDimActionItem as CubeDimensionObjectCustom).DimensionObject.DwhDimensionObject.DWHTableName : null;
                }
            }
        }

        private string _expression = string.Empty;
        public string Expression
        {
            get
            {
                return this._expression;
            }
            set
            {
                this._expression = value;
                this.OnPropertyChanged("Expression");
                this.OnPropertyChanged("CanAddCondition");
            }
        }

        /// <summary>
        /// Depends only on Expression being non-empty, not on any column being selected.
        /// </summary>
        public bool CanAddCondition
        {
            get
            {
                return Expression != null && Expression != string.Empty;
            }
        }

        /// <summary>
        /// _instanceMode and SelectedDimActionItem must be set before
        /// CollectDimColumnsForCollection runs, because that method branches on the mode and reads
        /// the item.
        /// </summary>
        public AddCustomFactDimConditionViewModel(FactObjectCore factObject, ICubeDimCustom dimActionItem, InstanceTargetMode instanceMode)
        {
            this._instanceMode = instanceMode;
            this.SelectedFact = factObject;
            this.FactColumnsList = new List<StageColumnItem>();
            this.CollectFactColumnsForCollection();
            this.SelectedDimActionItem = dimActionItem;
            this.DimColumnsList = new List<DwhColumnObject>();
            this.CollectDimColumnsForCollection();
        }

        /// <summary>
        /// Same setup as the other constructor, then loads an existing expression for editing; it
        /// is set last so its change notification fires after both lists are built.
        /// </summary>
        public AddCustomFactDimConditionViewModel(FactObjectCore factObject, ICubeDimCustom dimActionItem, string expression, InstanceTargetMode instanceMode)
        {
            this._instanceMode = instanceMode;
            this.SelectedFact = factObject;
            this.FactColumnsList = new List<StageColumnItem>();
            this.CollectFactColumnsForCollection();
            this.SelectedDimActionItem = dimActionItem;
            this.DimColumnsList = new List<DwhColumnObject>();
            this.CollectDimColumnsForCollection();
            this.Expression = expression;
        }

        /// <summary>
        /// Builds "[BI4Name]." followed by the column's ColumnNameQ and inserts it at the caret.
        /// For BI4Name "Customer" the prefix "[Customer]." is 11 characters, so insertStringLen is
        /// 11 plus the length of ColumnNameQ, which the caller can use to move the caret.
        /// carretIndex must lie between 0 and the length of Expression, or Insert throws.
        /// </summary>
        public void AddDimColumn(int carretIndex, out int insertStringLen)
        {
            string dwhTable = "[" + ((INamed)this.SelectedDimActionItem).BI4Name + "]";
            string dimStr = dwhTable + "." + this.DimColumn.ColumnNameQ;
            insertStringLen = dimStr.Length;
            this.Expression = this.Expression.Insert(carretIndex, dimStr);
        }

        /// <summary>
        /// References the fact's view rather than its table; for DWHTableName "Sales" the text is
        /// "[SalesView].[" + generated name + "]". The caret rule is the same as in AddDimColumn.
        /// </summary>
        public void AddFactColumn(int carretIndex, out int insertStringLen)
        {
            string viewTable = "[" + this.SelectedFact.DWHTableName + "View]";
            string name = Utils.GenerateFactViewColumnName(this.FactColumn.ValueMember);
            string factStr = viewTable + ".[" + name + "]";
            insertStringLen = factStr.Length;
            this.Expression = this.Expression.Insert(carretIndex, factStr);
        }

        public void AddFactDimConditionToRelation()
        {
            if (this.Expression != null && this.Expression != string.Empty)
            {
                this.SelectedDimActionItem.CustomFactDimensionRelation.AddCondition(this.Expression);
            }
        }

        /// <summary>
        /// Walks every stage table of the fact and wraps each column that is not a system column.
        /// Source is assigned even when nothing was collected, so the view binds to an empty list.
        /// </summary>
        private void CollectFactColumnsForCollection()
        {
            if (this.SelectedFact != null && this.SelectedFact.Stage != null && this.SelectedFact.Stage.Tables != null)
            {
                foreach (StageTableObject table in this.SelectedFact.Stage.Tables)
                    foreach (StageColumnObject col in table.Columns.Where(c => !c.IsSystem))
                        this.FactColumnsList.Add(new StageColumnItem(col));
            }
            this.FactColumnsCollection.Source = FactColumnsList;
            this.OnPropertyChanged("FactColumnsCollection");
        }

        private void CollectDimColumnsForCollection()
        {
            // This branch does no null checks on the dimension chain.
            if (_instanceMode == InstanceTargetMode.Analysis_Tabular || _instanceMode == InstanceTargetMode.Analysis_PBI_XMLAendpoint)
            {
                // CompanyID, DataSourceID and identity columns are left out of the choices.
                DimColumnsList.AddRange((SelectedDimActionItem as CubeDimensionCustom).DimensionObject.DwhDimensionObject.DwhColumns.Where(x => x.ColumnName != "CompanyID" && x.ColumnName != "DataSourceID" && !x.IsIdentity));
            }
            else if (this.SelectedDimActionItem != null && (this.SelectedDimActionItem as CubeDimensionObjectCustom).DimensionObject != null
                && (this.SelectedDimActionItem as CubeDimensionObjectCustom).DimensionObject != null
                && (this.SelectedDimActionItem as CubeDimensionObjectCustom).DimensionObject.DwhDimensionObject.DwhColumns != null)
            {
                DimColumnsList.AddRange((SelectedDimActionItem as CubeDimensionObjectCustom).DimensionObject.DwhDimensionObject.DwhColumns.Where(x => x.ColumnName != "CompanyID" && x.ColumnName != "DataSourceID" && !x.IsIdentity));
            }
            DimColumnsCollection.Source = this.DimColumnsList;
            this.OnPropertyChanged("DimColumnsCollection");
        }

        public void FilterDimColumns(string filterText)
        {
            if (this.DimColumnsCollection.View != null)
            {
                // Replaces any earlier filter; the lowercased column name is tested for containing
                // filterText, and Refresh applies the new filter straight away.
                this.DimColumnsCollection.View.Filter = x => ((DwhColumnObject)x).ColumnName.ToLowerInvariant().Contains(filterText);
                this.DimColumnsCollection.View.Refresh();
            }
        }

        public void FilterFactColumns(string filterText)
        {
            if (this.FactColumnsCollection.View != null)
            {
                this.FactColumnsCollection.View.Filter = x => ((StageColumnItem)x).ValueMember.Name.ToLowerInvariant().Contains(filterText);
                this.FactColumnsCollection.View.Refresh();
            }
        }
    }
}
