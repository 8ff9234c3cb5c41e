/*
 * Defines a cube dimension on a tabular measure group that is built from a single staged field.
 * After JSON deserialization it reattaches to a dimension of the same name, removes itself when
 * its stage column is gone, or builds a fresh dimension when no match exists. Renaming passes the
 * new name to the dimension's field attribute and checks it for uniqueness. For the fact load it
 * emits view columns, and date-typed fields join through an int DateID column. When the dimension
 * is "Date", translations are taken from an existing role-playing Date dimension. Cloned Date
 * tables also have their calculated columns rewritten to use the new name.
 */
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Deserializer;
using RenveRex.Model.Enums;
using RenveRex.Utility;
using Microsoft.AnalysisServices.Tabular;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using ViewColumn = RenveRex.Model.CustomizationModuleRepository.ViewColumn;

namespace RenveRex.Model.CustomizationModuleRepository.Tabular
{
    public class CubeDimensionFromField : CubeDimensionFromFieldBase
    {
        #region Constructors
        [JsonConstructor]
        public CubeDimensionFromField() { }

        public CubeDimensionFromField(TabularMeasureGroupObject parent, CustObjType customizationType) : base(parent, customizationType)
        {
        }

        public CubeDimensionFromField(TabularMeasureGroupObject parent, TabularDimensionObject existingDimension, StageColumnObject stageColumnObject, CustObjType customizationType = CustObjType.BI4CubeDimFromField)
            : base(parent, existingDimension, stageColumnObject, customizationType)
        {

        }
        #endregion

        #region SetDimensionObjectAfterJsonDeserialization
        /// <summary>
        /// Returns a status that tells the caller what happened. When the stage column is missing,
        /// the object removes itself from Parent.CubeDimensionsFromField, so it is no longer in
        /// that collection after this call.
        /// </summary>
        protected internal override CubeDimDeserializationStatus SetDimensionObjectAfterJsonDeserialization()
        {
            if (StageColumn == null)
            {
                //Ako je bilo sta izmijenjeno, ovdje samo destroy & remove
                if (Deploy) Deselect();
                Parent.CubeDimensionsFromField.Remove(this);
                return CubeDimDeserializationStatus.DeselectedAndRemoved_MissingSourceColumn;
            }

            // The dimension list sits three levels up. The first dimension whose BI4Name equals
            // DimensionObjectName is used.
            var dim = Parent.Parent.Parent.DimensionObjects.FirstOrDefault(d => d.BI4Name == DimensionObjectName);
            if (dim != null)
            {
                SetDimensionObject(dim);
                //Ako je dim promijenjen, ovdje samo u dwh view promijeni kolonu
                if (dim.CustomizationType == CustObjType.BI4DimFromField)
                {
                    // Finds the DWH column whose stage column's source column ID matches
                    // StageColumn.ID. That column is renamed to the stage column name with spaces
                    // removed, e.g. "Order Date" becomes "OrderDate".
                    var dwhCol = dim.DwhDimensionObject.DwhColumns.FirstOrDefault(x => x.StageColumn != null && x.StageColumn.SourceColumn != null && x.StageColumn.SourceColumn.ID == StageColumn.ID);
                    dwhCol?.SetColumnName(StageColumn.Name.Replace(" ", ""));
                }
            }
            else
            {
                //If dim doesn't exist, create dim object instance
                var dimState = CubeDimDeserializationStatus.Ok;
                if (Deploy) dimState = CubeDimDeserializationStatus.Deselected_NoParentDim;
                Deselect();
                CreateNewDimensionObject();
                return dimState;
            }
            return CubeDimDeserializationStatus.Ok;
        }

        #endregion

        #region BI4Name events and attributes
        /// <summary>
        /// Does nothing more when the base rejects the name. Once the object is in the parent
        /// collection, validation is skipped and true is returned. A duplicate name sets
        /// Bad_Duplicated and returns false.
        /// </summary>
        public override bool OnBI4NameChanged()
        {
            if (base.OnBI4NameChanged())
            {
                if (!IsAddedInParentCollection && Parent != null)
                {
                    // The attribute is renamed before the uniqueness check, so a name that is then
                    // rejected is still applied to it.
                    SetFieldAttributeName(BI4Name);
                    string uniqueMessage;
                    if (!TabularValidators.CanAdd(Parent, this, out uniqueMessage))
                    {
                        RefreshObjectState(uniqueMessage, CustomizationObjectState.Bad_Duplicated);
                        return false;
                    }

                    RefreshObjectState();
                }

                return true;
            }
            else return false;
        }

        public override void Rebuild()
        {
            base.Rebuild();
        }

        #region DWH Methods

        /// <summary>
        /// The alias comes from the stage column. A custom SQL expression takes precedence over the
        /// default datetime expression. Only "datetime" and "datetime2" get that default here;
        /// "date" does not.
        /// </summary>
        internal override ViewColumn GenerateViewColumnOnFact(StageColumnObject stageColumn)
        {
            string aliasFieldName = Utils.GenerateFactViewColumnName(stageColumn);
            ViewColumn vCol = new ViewColumn(stageColumn, DwhObjectType.Fact, aliasFieldName);

            if (!string.IsNullOrWhiteSpace(stageColumn.CustomSqlViewExpression))
                vCol.CreateCustomExpression(stageColumn.CustomSqlViewExpression);
            else if (stageColumn.DataType.ToLowerInvariant() == "datetime" || stageColumn.DataType.ToLowerInvariant() == "datetime2")
                vCol.CreateDefaultDateTimeExpression();

            return vCol;
        }

        internal override ViewColumn GenerateInsertSelectColumnOnFact(string alias = "")
        {
            // The type check ignores case, so a "DateTime2" column joins on the dimension's DateID
            // attribute as int. Any other type joins on the key attribute and uses that
            // attribute's column type.
            if (StageColumn.DataType.ToLowerInvariant() == "date" || StageColumn.DataType.ToLowerInvariant() == "datetime" || StageColumn.DataType.ToLowerInvariant() == "datetime2")
                return new ViewColumn(DwhObjectType.Fact, GetFactColumnSourceColumnName(), DimensionObject.GetAttDwhName("DateID"), BI4Name, true, "int");
            else
                return new ViewColumn(DwhObjectType.Fact, GetFactColumnSourceColumnName(), DimensionObject.GetKeyAttDwhName(), BI4Name, true, DimensionObject.GetKeyAttDwhColType());
        }

        #endregion

        #endregion

        #region On*Changed and InitializeLanguages

        /// <summary>
        /// The role-playing merge is tried first. If it fails and this is the Date dimension,
        /// translations are cleared, seeded from the dimension, and then overlaid with the source
        /// column's translations.
        /// </summary>
        protected override void InitializeLanguagesOnCubeDimensionSelected()
        {
            if (!MergeTranslationsFromExistingRolePlayingDimension())
            {
                if (DimensionObjectName == "Date" && StageColumn.SourceColumn != null)
                {
                    ClearTranslations();
                    if (DimensionObject != null) InitializeLanguagesFromParentComponentObject(DimensionObject);
                    EditTranslations(StageColumn.SourceColumn.Translations);
                }
                else base.InitializeLanguagesOnCubeDimensionSelected();
            }
        }

        /// <summary>
        /// Any exception returns false, so the caller falls back to its own language
        /// initialization.
        /// </summary>
        protected override bool MergeTranslationsFromExistingRolePlayingDimension()
        {
            try
            {
                if (DimensionObjectName == "Date")
                {
                    var rolePlaying = Parent.Parent.Parent.ModelObject.GetFirstRolePlayingCubeDimensionObject(this);
                    if (rolePlaying != null && rolePlaying.Translations != null && rolePlaying.Translations.Count > 0)
                    {
                        SetLanguagesFromCubeDimension(rolePlaying);
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                return false;
            }
        }


        #endregion

        #region FieldFromDimension Helper functions

        internal override void CreateNewDimensionObject()
        {
            // The new dimension has type BI4DimFromField, is based on the stage column, and uses
            // the data source's tabular database and languages.
            SetDimensionObject(new TabularDimensionObject(DataSource4Customization.TabularDatabaseObject, CustObjType.BI4DimFromField, DataSource4Customization.AvailableLanguages, StageColumn));
        }

        /// <summary>
        /// Replaces every quoted 'Date' table reference in each calculated column's expression with
        /// the quoted BI4Name. For example, 'Date'[Year] becomes 'Ship Date'[Year] when BI4Name is
        /// Ship Date.
        /// </summary>
        private void SetCalculatedColumnsExpressionsOnDateTable(Table table)
        {
            var columns = table.Columns.Where(x => x.Type == ColumnType.Calculated);
            foreach (var col in columns)
            {

                var calculatedColumn = (CalculatedColumn)col;
                calculatedColumn.Expression = calculatedColumn.Expression.Replace("'Date'", string.Format("'{0}'", BI4Name));
            }
        }

        internal override Table CreateTableCloneFromParentDimension()
        {
            Table clone=base.CreateTableCloneFromParentDimension();
            if (IsDateDimension()) SetCalculatedColumnsExpressionsOnDateTable(clone); 
            return clone;
        }

        /// <summary>
        /// Returns false when no dimension object is set.
        /// </summary>
        public bool IsDateDimension() => DimensionObject?.BI4Name == "Date";

        #endregion

        #region RefreshInfoState

        protected override void RefreshRolePlayingDimensionsInfo()
        {
            // Role-playing info is computed only for a Date dimension that has a valid name, is
            // not yet added, and has a parent chain; otherwise it is cleared. PropertyChanged is
            // raised in every case.
            if (!IsAddedInParentCollection && NameState == CustomizationObjectState.OK && DimensionObjectName == "Date" && Parent != null && Parent.Parent != null)
            {
                var rolePlayingInfo = Parent.Parent.Parent.ModelObject.GetRolePlayingTablesOnModel(this);
                if (rolePlayingInfo != null && rolePlayingInfo.Count() > 0)
                {
                    RolePlayingDimensionsInfo = GenerateRolePlayingDimensionsInfoString(rolePlayingInfo);
                }
                else
                    RolePlayingDimensionsInfo = null;
            }
            else
                RolePlayingDimensionsInfo = null;
            OnPropertyChanged(nameof(RolePlayingDimensionsInfo));
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Renames the first non-key attribute backed by a non-system stage column. Nothing happens
        /// when there is no such attribute.
        /// </summary>
        protected virtual void SetFieldAttributeName(string name)
        {
            if (DimensionObject != null && DimensionObject.BaseAttributes != null)
            {
                var attribute = DimensionObject.BaseAttributes.FirstOrDefault(x => x.CustomizationType != CustObjType.BI4KeyAttribute && x.DwhColumn != null && x.DwhColumn.StageColumn != null && !x.DwhColumn.StageColumn.IsSystem);
                if (attribute != null)
                {
                    attribute.BI4Name = name;
                }
            }
        }
        #endregion
    }
}
