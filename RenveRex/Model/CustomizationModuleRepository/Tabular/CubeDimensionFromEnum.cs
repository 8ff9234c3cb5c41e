/*
 * Represents a cube dimension whose members come from a stage column whose source column carries
 * an enum. It either builds a new enum-based dimension or links to one already in the model. The
 * Action string selects the path. The constructor and OnCubeDimensionActionChanged create or
 * attach the dimension object. ReloadFactDimRelation then rebuilds the equality join between the
 * fact's stage column and the dimension's enum-backed column. After JSON loading,
 * SetDimensionObjectAfterJsonDeserialization drops the object when its enum source is gone and
 * then rebinds or recreates the dimension depending on Deploy. Name edits flow through
 * OnBI4NameChanged into ValidateCubeDimension.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.SourceStructures;
using RenveRex.Model.CustomizationModuleRepository.Deserializer;
using RenveRex.Model.Enums;
using RenveRex.Module.Classes;
using Microsoft.AnalysisServices.Tabular;

namespace RenveRex.Model.CustomizationModuleRepository.Tabular
{
    public class CubeDimensionFromEnum : CubeDimensionBase, ICubeDimFromEnum
    {
        /// <summary>
        /// Backing field for Action; OnAnalyticalComponentAddedInParentCollection writes it
        /// directly, so that change raises no property notifications.
        /// </summary>
        string _action;

        public StageColumnObject StageColumn { get; set; }

        public string Action
        {
            get => _action;
            set
            {
                _action = value;
                OnPropertyChanged(nameof(Action));
                // Existing is derived from Action, so bound views must hear that it may have
                // changed too.
                OnPropertyChanged(nameof(Existing));
            }
        }

        [JsonIgnore]
        public bool Existing => Action == "Existing";

        [JsonIgnore]
        public override string DimensionActionDescription
        {
            get
            {
                string result = string.Empty;

                if (StageColumn != null)
                {
                    // For a parent table "Sales" and column "Status" this builds "Table: Sales",
                    // newline, "Field: Status", newline, followed by DimensionInfo().
                    if (StageColumn.Parent != null && StageColumn.Parent.Name != null)
                        result += "Table: " + StageColumn.Parent.Name + Environment.NewLine;

                    if (StageColumn.Name != null)
                        result += "Field: " + StageColumn.Name + Environment.NewLine;
                }

                result += DimensionInfo();

                // Trims every trailing newline character, so an empty DimensionInfo() leaves no
                // blank last line.
                return result.TrimEnd(Environment.NewLine.ToCharArray());
            }
        }

        /// <summary>
        /// Used by the JSON deserializer; the dimension object stays unset until
        /// SetDimensionObjectAfterJsonDeserialization runs.
        /// </summary>
        [JsonConstructor]
        public CubeDimensionFromEnum()
        {
        }

        public CubeDimensionFromEnum(TabularMeasureGroupObject parent, StageColumnObject stageColumnObject)
            : base(parent, CustObjType.BI4CubeDimFromEnum)
        {
            // StageColumn must be set first: CreateNewDimensionObject passes it to the new
            // dimension, and ReloadFactDimRelation reads it.
            StageColumn = stageColumnObject;

            Action = "New";

            CreateNewDimensionObject();
            // The name is generated only after the dimension exists, from the same stage column.
            BI4Name = Utils.GenerateNameForCubeDimensionFromEnum(StageColumn);
        }

        protected internal override CubeDimDeserializationStatus SetDimensionObjectAfterJsonDeserialization()
        {
            CubeDimDeserializationStatus result = CubeDimDeserializationStatus.Ok;

            //Remove CubeDimensionFromEnum object if there isn't source column or source enum
            if (StageColumn == null || StageColumn.SourceColumn == null || StageColumn.SourceColumn.GetType() != typeof(SourceColumn) ||  ((SourceColumn)StageColumn.SourceColumn).Enum == null)
            {
                // Deployed objects are deselected as well as removed, and the status records which
                // of the two happened.
                if (Deploy)
                {
                    Deselect();
                    result = CubeDimDeserializationStatus.DeselectedAndRemoved_MissingSourceEnum;
                }
                else
                {
                    result = CubeDimDeserializationStatus.Removed_MissingSourceEnum;
                }

                // Execution continues after removal, so the dimension binding below still runs.
                Parent.CubeDimensionsFromEnum.Remove(this);
            }

            // A deployed object must rebind to the model's BI4DimFromEnum dimension whose BI4Name
            // matches DimensionObjectName.
            if (Deploy)
            {
                //set DimensionObject from Parent dimensions collection
                TabularDimensionObject existingDim = Parent.Parent.Parent.DimensionObjects.FirstOrDefault(d =>
                        d.CustomizationType == CustObjType.BI4DimFromEnum &&
                        d.BI4Name == DimensionObjectName);

                if (existingDim != null)
                {
                    SetDimensionObject(existingDim);
                }
                else
                {
                    //Deselect CubeDimensionFromEnum object if Parent cube doesn't contain related Dimension object
                    Deselect();
                    // Returns immediately with this status when no matching dimension is found.
                    return CubeDimDeserializationStatus.Deselected_NoParentDim;
                }
            }
            else
            {
                //create new dim (no DimensionObject)
                Deselect();
                // Objects that are not deployed always get a freshly built dimension after being
                // deselected.
                CreateNewDimensionObject();
            }

            return result;
        }

        public override bool OnBI4NameChanged()
        {
            bool result = base.OnBI4NameChanged();

            // Cube-level validation runs only when the base class accepts the new name.
            if (result)
                return ValidateCubeDimension();

            return false;
        }

        internal bool ValidateCubeDimension()
        {
            // Objects already added in the parent collection skip the rename and the duplicate
            // check and are marked OK.
            if (!IsAddedInParentCollection)
            {
                if (!Existing)
                {
                    // Only a new dimension is renamed along with this object; an existing
                    // dimension keeps its own name.
                    if (DimensionObject != null)
                    {
                        SetFieldAttributeName(BI4Name);
                        DimensionObject.ChangeDimensionName(BI4Name);
                    }
                }

                if (Parent != null && !TabularValidators.CanAdd(Parent, this, out string errMsg))
                {
                    // A failed CanAdd marks the name as duplicated, passes on the validator's
                    // message and reports false.
                    RefreshObjectState(errMsg, CustomizationObjectState.Bad_Duplicated);
                    return false;
                }
            }

            RefreshObjectState(string.Empty, CustomizationObjectState.OK);
            return true;
        }

        private void SetFieldAttributeName(string name)
        {
            if (DimensionObject != null && DimensionObject.BaseAttributes != null)
            {
                // Picks the first non-key custom attribute whose DWH column has no stage column,
                // meaning a generated column rather than one copied from the source.
                CustomAttributeObject languageAttribute =
                    DimensionObject.CustomAttributes.FirstOrDefault(x =>
                        x.CustomizationType != CustObjType.BI4KeyAttribute && x.DwhColumn != null &&
                        x.DwhColumn.StageColumn == null);

                if (languageAttribute != null)
                    languageAttribute.BI4Name = name;
            }
        }
        
        internal override DwhColumnObject GenerateDwhColumnOnFact()
        {
            // The fact column takes the data type of the dimension table's primary key, so both
            // sides of the join match.
            return new DwhColumnObject(StageColumn, GetFactColumnSourceColumnName(), DimensionObject.DwhDimensionObject.TablePrimaryKey.ColumnDataType, true);
        }

        protected override void InitializeLanguagesOnCubeDimensionSelected()
        {
            // For a new action, MergeTranslationsFromExistingRolePlayingDimension returns false,
            // so the base language setup always runs.
            if (!MergeTranslationsFromExistingRolePlayingDimension())
                base.InitializeLanguagesOnCubeDimensionSelected();
        }

        protected override bool MergeTranslationsFromExistingRolePlayingDimension()
        {
            if (Existing)
                return base.MergeTranslationsFromExistingRolePlayingDimension();

            return false;
        }

        /// <summary>
        /// dimObject is used only for Existing; a value that is not a TabularDimensionObject
        /// becomes null through the cast.
        /// </summary>
        public void OnCubeDimensionActionChanged(IDimensionObject dimObject = null)
        {
            if (Existing)
                OnExistingActionSelected(dimObject as TabularDimensionObject);
            else
                OnNewActionSelected();

            RefreshBI4Name();
        }

        private void OnNewActionSelected()
        {
            CreateNewDimensionObject();
        }

        private void OnExistingActionSelected(TabularDimensionObject existingDim = null)
        {
            SetDimensionObject(existingDim);
            ReloadFactDimRelation();
        }

        public void OnExistingDimensionChanged()
        {
            ReloadFactDimRelation();
            RefreshBI4Name();
        }

        private void CreateNewDimensionObject()
        {
            if (DataSource4Customization != null)
                SetDimensionObject(new TabularDimensionObject(DataSource4Customization.TabularDatabaseObject, CustObjType.BI4DimFromEnum, DataSource4Customization.AvailableLanguages, StageColumn));

            ReloadFactDimRelation();
        }

        private void ReloadFactDimRelation()
        {
            // Clears the relation first, so a condition from a previous dimension is not kept; if
            // any lookup below fails, the relation stays empty.
            FactDimensionRelation.Clear();

            if (StageColumn != null && StageColumn.SourceColumn != null && StageColumn.SourceColumn.GetType() == typeof(SourceColumn) && DimensionObject != null)
            {
                SourceColumn sc = StageColumn.SourceColumn as SourceColumn;
                // Finds the fact's stage table by matching the ID of the source table that owns
                // the enum column.
                StageTableObject stg = Parent.FactObject.Stage.Tables.FirstOrDefault(x => x.SourceTable.ID == sc.Parent.ID);

                if (stg != null)
                {
                    StageColumnObject stageCol = stg.Columns.FirstOrDefault(y => y.SourceColumn == sc);

                    // The dimension side is the first base attribute whose DWH column traces back
                    // to a SourceColumn that has an enum.
                    BaseAttributeObject dimCol = DimensionObject.BaseAttributes.FirstOrDefault(x =>
                        x.DwhColumn != null && x.DwhColumn.StageColumn != null &&
                        x.DwhColumn.StageColumn.SourceColumn != null &&
                        x.DwhColumn.StageColumn.SourceColumn.GetType() == typeof(SourceColumn) &&
                        ((SourceColumn) x.DwhColumn.StageColumn.SourceColumn).Enum != null);

                    if (dimCol != null && dimCol.DwhColumn != null)
                    {
                        DwhColumnObject dim = dimCol.DwhColumn;

                        if (stageCol != null && dim != null)
                            FactDimensionRelation.AddCondition(new StageColumnItem(stageCol), dim, "=");
                    }
                }
            }
        }

        protected override void RefreshRolePlayingDimensionsInfo()
        {
            // Role-playing info applies only to a valid, not-yet-added object that reuses an
            // existing dimension.
            if (!IsAddedInParentCollection && NameState == CustomizationObjectState.OK &&
                Action == "Existing" && Parent != null && Parent.Parent != null)
            {
                IEnumerable<Table> rolePlayingTables = Parent.Parent.Parent.ModelObject.GetRolePlayingTablesOnModel(this);

                if (rolePlayingTables != null && rolePlayingTables.Count() > 0)
                {
                    RolePlayingDimensionsInfo = GenerateRolePlayingDimensionsInfoString(rolePlayingTables);
                }
                else
                    RolePlayingDimensionsInfo = null;
            }
            else
                RolePlayingDimensionsInfo = null;

            // Raised in every case, so the UI also refreshes when the info is cleared to null.
            OnPropertyChanged(nameof(RolePlayingDimensionsInfo));
        }

        public override void OnAnalyticalComponentAddedInParentCollection()
        {
            // Once added to the parent collection, the object counts as reusing an existing
            // dimension; the backing field is set before the base handler runs.
            _action = nameof(Existing);

            base.OnAnalyticalComponentAddedInParentCollection();
        }
    }
}
