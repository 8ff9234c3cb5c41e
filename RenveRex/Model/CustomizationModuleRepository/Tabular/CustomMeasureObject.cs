/*
 * Models a measure defined by its own SQL view expression rather than by a stage column;
 * StageColumn and OppositeSign exist for IMeasureObject and are left out of JSON. Its warehouse
 * column name is the generated named object id. OnBI4NameChanged first renames the data column and
 * then validates. Before the measure is added to its parent it uses CanAdd. Once it is added and
 * the parent chain up to ModelObject exists, it uses CheckDataColumnMeasureName. In both cases the
 * state is set to Bad_Duplicated or OK.
 */
#region Using directives

using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Enums;
using Microsoft.AnalysisServices.Tabular;
using Newtonsoft.Json;

#endregion

namespace RenveRex.Model.CustomizationModuleRepository.Tabular
{
    public class CustomMeasureObject : DataColumnMeasureObjectBase, IMeasureObject
    {
        private string _customSqlViewExpression;

        public string CustomSqlViewExpression
        {
            get => _customSqlViewExpression;
            set
            {
                _customSqlViewExpression = value;
                // Raises change notification so bound listeners see the new SQL text.
                OnPropertyChanged("CustomSqlViewExpression");
            }
        }

        [JsonIgnore]
        public StageColumnObject StageColumn { get; set; }

        [JsonIgnore]
        public bool OppositeSign { get; set; }

        private readonly string _customMeasureDataType = "numeric(32,16)";

        [JsonConstructor]
        public CustomMeasureObject() { }

        public CustomMeasureObject(TabularMeasureGroupObject parent) : base(parent, CustObjType.BI4CustomMeasure) { }

        protected internal override string GenerateDwhColName()
        {
            return GenerateNamedObjectId();
        }

        public override bool OnBI4NameChanged()
        {
            if (base.OnBI4NameChanged())
            {
                // Runs before either check, so the data column follows the new BI4Name even when
                // validation then fails.
                SetDataColumnName();
                if (Parent != null)
                {
                    if (!IsAddedInParentCollection)
                    {
                        if (!TabularValidators.CanAdd(Parent, this, out string messageInvalidation))
                        {
                            RefreshObjectState(messageInvalidation, CustomizationObjectState.Bad_Duplicated);
                            return false;
                        }
                        RefreshObjectState("", CustomizationObjectState.OK);
                    }
                    else if ((IsAddedInParentCollection) && Parent.Parent != null && Parent.Parent.Parent != null && Parent.Parent.Parent.ModelObject != null)
                    {
                        if (!TabularValidators.CheckDataColumnMeasureName(Parent, this, out var messageInvalidation))
                        {
                            RefreshObjectState(messageInvalidation, CustomizationObjectState.Bad_Duplicated);
                            return false;
                        }
                        RefreshObjectState("", CustomizationObjectState.OK);
                    }
                }
                return true;
            }
            return false;
        }

        protected internal override void SetDataColumnName()
        {
            if (DataColumn != null && Parent != null)
                DataColumn.Name = $"col_{Parent.BI4Name}_{BI4Name}";
        }
    }
}
