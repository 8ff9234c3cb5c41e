/*
 * Defines a measure base that owns a hidden Tabular DataColumn holding the measure's values and
 * builds a DAX expression that aggregates it. Both constructors create the column as Double.
 * Rebuild then retypes it from FormatString and sets its source column from GenerateDwhColName,
 * which subclasses override. CopyToModel merges the column into a target table before the base
 * copy runs.
 */
using RenveRex.Model.Enums;
using Microsoft.AnalysisServices.Tabular;
using Newtonsoft.Json;
using System;
using System.ComponentModel;
using System.Linq;

namespace RenveRex.Model.CustomizationModuleRepository.Tabular
{
    public class DataColumnMeasureObjectBase : MeasureObjectBase
    {
        private TabularMeasureAgregateFunction _operation = TabularMeasureAgregateFunction.Sum;
        public TabularMeasureAgregateFunction Operation
        {
            get
            {
                return _operation;
            }
            set
            {
                _operation = value;
                OnPropertyChanged("Operation");
            }
        }

        private bool _useOnAnalysis = true;
        public bool UseOnAnalysis
        {
            get
            {
                return _useOnAnalysis;
            }
            set
            {
                _useOnAnalysis = value;
                OnPropertyChanged("UseOnAnalysis");
            }
        }

        /// <summary>
        /// Not serialized; the JSON constructor creates a fresh column, and Rebuild restores its
        /// source column name and type.
        /// </summary>
        [JsonIgnore]
        public DataColumn DataColumn { get; private set; }

        #region Init
        [JsonConstructor]
        public DataColumnMeasureObjectBase()
             : base()
        {
            InitDataColumn();
        }

        public DataColumnMeasureObjectBase(TabularMeasureGroupObject measGroup, CustObjType customizationType)
            : base(measGroup, customizationType)
        {
            InitDataColumn();
        }
        #endregion Init

        #region Rebuild

        public override void Rebuild()
        {
            base.Rebuild();

            // Runs after base.Rebuild, so the generated source column name reflects the rebuilt
            // state.
            SetDataColumnSourceColumnName();

            if (DataColumn != null)
            {
                DataColumn.IsHidden = true;
                // This format displays integers, so the column becomes Int64. Any other
                // format makes it Decimal, replacing the Double set in InitDataColumn.
                if (FormatString == "#,#0")
                    DataColumn.DataType = DataType.Int64;
                else
                    DataColumn.DataType = DataType.Decimal;
            }
        }
        #endregion Rebuild


        #region Copy Data Column To Mode

        public override void CopyToModel(Table table)
        {
            // Matches on column type, Description and Name. A match is updated in place through
            // CloneTo; otherwise a clone is added, so the table never holds this object's own
            // instance.
            DataColumn tableDataColumn = table.Columns
                .Where(x => x.Type == ColumnType.Data && x.Description == DataColumn.Description && x.Name == DataColumn.Name).FirstOrDefault() as DataColumn;

            if (tableDataColumn != null)
                TabularUtils.CloneTo(DataColumn, tableDataColumn);
            else
            {
                tableDataColumn = DataColumn.Clone() as DataColumn;
                table.Columns.Add(tableDataColumn);
            }

            base.CopyToModel(table);
        }

        protected override void GenerateAnalyticalExpression()
        {
            string expression = string.Empty;

            // FirstChild and LastChild sum the column at the first or last date of a table named
            // Date with a Date column. Other operations put the enum description in front of the
            // bracketed column: a description of SUM on column Qty yields SUM([Qty]).
            switch (Operation)
            {
                case TabularMeasureAgregateFunction.LastChild:
                    expression = string.Format("CALCULATE(SUM([{0}]), LASTDATE('Date'[Date]))", DataColumn.Name);
                    break;
                case TabularMeasureAgregateFunction.FirstChild:
                    expression = string.Format("CALCULATE(SUM([{0}]), FIRSTDATE('Date'[Date]))", DataColumn.Name);
                    break;
                default:
                    expression = EnumHelper.GetEnumDescription(Operation);
                    expression += string.Format("([{0}])", DataColumn.Name);
                    break;
            }

            // The expression is assigned before the base call, which receives the completed
            // Measure.Expression.
            Measure.Expression = expression;
            base.GenerateAnalyticalExpression();
        }

        #endregion Copy Data Column To Mode

        #region SetDwhColumnName

        protected internal virtual void SetDataColumnName()
        {
        }

        protected void SetDataColumnSourceColumnName()
        {
            if (DataColumn != null)
                DataColumn.SourceColumn = GenerateDwhColName();
        }

        /// <summary>
        /// The base returns an empty string, so DataColumn.SourceColumn stays empty unless a
        /// subclass overrides this.
        /// </summary>
        protected internal virtual string GenerateDwhColName()
        {
            return string.Empty;
        }

        #endregion SetDwhColumnName

        #region Name On Change

        public override bool OnBI4NameChanged()
        {
            if (base.OnBI4NameChanged())
            {
                // The name check needs the full parent chain down to ModelObject; it applies once
                // the object is added or when it is not used for analysis.
                if ((IsAddedInParentCollection || !UseOnAnalysis) && Parent != null && Parent.Parent != null && Parent.Parent.Parent != null && Parent.Parent.Parent.ModelObject != null)
                {
                    string errorMessage;
                    if (!TabularValidators.CheckDataColumnMeasureName(Parent, this, out errorMessage))
                    {
                        RefreshObjectState(errorMessage, CustomizationObjectState.Bad_Invalid);
                        return false;
                    }
                }

                return true;
            }
            return false;
        }

        public override void OnAnalyticalComponentRemovedFromParentCollection()
        {
            // Swaps in a copy of the column before the base removal handling runs.
            if (DataColumn != null)
                this.DataColumn = this.DataColumn.Clone() as DataColumn;

            base.OnAnalyticalComponentRemovedFromParentCollection();
        }

        #endregion Name On Change

        #region private methods

        private void InitDataColumn()
        {
            DataColumn measGroupColumn = new DataColumn();
            measGroupColumn.DataType = DataType.Double;
            // CopyToModel matches existing table columns on this Description, so it must stay
            // equal to the column's description in the target table.
            measGroupColumn.Description = EnumHelper.GetEnumDescription(CustObjType.BI4MeasGroupColumnOfMeasure);
            DataColumn = measGroupColumn;
        }

        #endregion private methods
    }
}
