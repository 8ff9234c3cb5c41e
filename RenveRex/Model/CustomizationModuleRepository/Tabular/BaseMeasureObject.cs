/*
 * Models a measure backed by a staging column. The constructor stores the column, clears the sign
 * flag, names the data column and builds BI4Name from the column plus the parent measure group's
 * generated id. OnBI4NameChanged runs the base check and then, for an object not yet in its
 * parent's collection, asks TabularValidators whether it can be added, setting the state to
 * Bad_Duplicated or OK. SetBI4NameAndInitializeLanguagesForBaseMeasure copies source translations
 * and then replaces BI4Name with a generated display name, so StageColumn and its SourceColumn
 * must be set first.
 */
#region Using directives

using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Enums;
using Microsoft.AnalysisServices.Tabular;
using Newtonsoft.Json;

#endregion

namespace RenveRex.Model.CustomizationModuleRepository.Tabular
{
    public class BaseMeasureObject : DataColumnMeasureObjectBase,
        IMeasureObject
    {
        private bool _oppositeSign;

        public bool OppositeSign
        {
            get => _oppositeSign;
            set
            {
                _oppositeSign = value;
                // Raises change notification so bound listeners see the new sign flag.
                OnPropertyChanged("OppositeSign");
            }
        }

        public StageColumnObject StageColumn { get; set; }

        /// <summary>
        /// SQL Expression used to generate SQL Measure View
        /// </summary>
        [JsonIgnore]
        public string CustomSqlViewExpression { get; set; }

        [JsonConstructor]
        public BaseMeasureObject() { }

        public BaseMeasureObject(TabularMeasureGroupObject measGroup, StageColumnObject stageCol) : base(measGroup, CustObjType.BI4BaseMeasure)
        {
            StageColumn = stageCol;
            OppositeSign = false;
            // Runs before BI4Name is assigned and changes nothing unless both DataColumn and
            // Parent are already set.
            SetDataColumnName();
            // When measGroup is null or has no BI4Name, an empty string is passed as the parent
            // part of the id.
            var strParent = measGroup?.BI4Name != null ? measGroup.GenerateNamedObjectId() : string.Empty;
            BI4Name = Utils.GenerateMeasureID(StageColumn, strParent);
        }

        protected internal override void SetDataColumnName()
        {
            // The data column name uses the parent's BI4Name, while the constructor's BI4Name uses
            // the parent's generated named object id.
            if (DataColumn != null && Parent != null)
                DataColumn.Name = Utils.GenerateMeasureID(StageColumn, Parent.BI4Name);
        }

        protected internal override string GenerateDwhColName()
        {
            // The warehouse column name is built from the stage column alone, with no parent part.
            return Utils.GenerateMeasureID(StageColumn);
        }

        /// <summary>
        /// Returns false when the base rejects the name or the parent reports a duplicate; objects
        /// already in the parent collection skip the duplicate check.
        /// </summary>
        public override bool OnBI4NameChanged()
        {
            if (base.OnBI4NameChanged())
            {
                if (Parent != null && !IsAddedInParentCollection)
                {
                    if(!TabularValidators.CanAdd(Parent, this, out string messageInvalidation))
                    {
                        RefreshObjectState(messageInvalidation, CustomizationObjectState.Bad_Duplicated);
                        return false;
                    }
                    RefreshObjectState("", CustomizationObjectState.OK);
                }
                return true;
            }
            return false;
        }
        private void GenerateDefaultName()
        {
            BI4Name = Utils.GenerateMeasureName(StageColumn);
        }

        public void SetBI4NameAndInitializeLanguagesForBaseMeasure()
        {
            // Translations are copied only when the source column has at least one.
            if (StageColumn.SourceColumn.Translations != null && StageColumn.SourceColumn.Translations.Count > 0)
                EditTranslations(StageColumn.SourceColumn.Translations);
            // Runs after the translations are copied and overwrites the id-style BI4Name that the
            // constructor set.
            GenerateDefaultName();
        }
    }
}
