/*
 * Models a cube dimension built on a union of source tables. It either creates its own
 * TabularDimensionObject from the stage column or adopts an existing dimension, depending on
 * Action. Changes to Action or to the chosen dimension set the dimension object, rebuild the
 * fact-to-dimension relation conditions, and refresh the name, in that order. After JSON loading,
 * the saved state is reconciled with the deployed model's dimensions, which may deselect the
 * object or remove it from its parent. Name validation runs only before the object joins its
 * parent collection, and it requires relation conditions and the parent's approval.
 */
using RenveRex.Model.CustomizationModuleRepository.SourceStructures;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Deserializer;
using RenveRex.Model.Enums;
using Microsoft.AnalysisServices.Tabular;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenveRex.Model.CustomizationModuleRepository.Tabular
{
    public class CubeDimensionFromTablesUnion : CubeDimensionFromFieldBase, ICubeDimFromMultipleTables
    {
        #region MVVM
        /// <summary>
        /// Backing field; OnAnalyticalComponentAddedInParentCollection writes it directly, so that
        /// switch to Existing raises no Action notification.
        /// </summary>
        private CubeDimensionObjectAction _action;
        public CubeDimensionObjectAction Action
        {
            get
            {
                return _action;
            }
            set
            {
                _action = value;
                OnPropertyChanged("Action");
            }
        }
        #endregion MVVM

        [JsonIgnore]
        public override string DimensionActionDescription
        {
            get
            {
                // TrimEnd strips trailing newline characters, so when FactDimRelationInfo returns
                // nothing the added separator disappears and only the base description remains.
                return (base.DimensionActionDescription + Environment.NewLine + FactDimRelationInfo()).TrimEnd(Environment.NewLine.ToCharArray());
            }
        }

        #region JSON Sersializer/Deserializer constructors

        [JsonConstructor]
        public CubeDimensionFromTablesUnion()
            : base() { }

        #endregion JSON Sersializer/Deserializer constructors

        #region Customization Creation Constructor

        public CubeDimensionFromTablesUnion(TabularMeasureGroupObject parent, StageColumnObject stageColumnObject, CustObjType customizationType = CustObjType.BI4CubeDimFromMultipleTables)
            : base(parent, stageColumnObject, customizationType)
        {
            // New customizations start with the New action, so they own a freshly built dimension
            // object rather than adopting one.
            Action = CubeDimensionObjectAction.New;

            // The name is generated before CreateNewDimensionObject runs, because the new
            // dimension object is built from the same StageColumn.
            BI4Name = Utils.GenerateNameForCubeDimensionFromTablesUnion(this.StageColumn);

            CreateNewDimensionObject();
        }

        #region Deserialization

        /// <summary>
        /// Returns a status describing what reconciliation did; in the missing-column case it also
        /// mutates Parent.CubeDimensionsFromTablesUnion by removing itself.
        /// </summary>
        protected internal override CubeDimDeserializationStatus SetDimensionObjectAfterJsonDeserialization()
        {
            // Without a source column the object cannot be rebuilt: a deployed one is deselected
            // first, and in every case it is dropped from the parent.
            if (StageColumn == null)  
            {
                if (Deploy)
                    Deselect();

                Parent.CubeDimensionsFromTablesUnion.Remove(this);
                return CubeDimDeserializationStatus.DeselectedAndRemoved_MissingSourceColumn;
            }

            // Finds the deployed union dimension whose name matches DimensionObjectName; the
            // result is null if none matches.
            TabularDimensionObject dimObj = Parent.Parent.Parent.DimensionObjects.FirstOrDefault(d => d.CustomizationType == CustObjType.BI4DimFromMultipleTables && d.BI4Name == DimensionObjectName);

            // Deploy = true ----------------------------
            // Parent dimension exists in the deployed model -> set Cube Dim Obj identical as Deployed Dim Obj
            // but if it does not exist -> don't deploy Cube Dim Obj
            if (Deploy)
            {
                if (dimObj != null)
                    SetDimensionObject(dimObj);
                else
                {
                    Deselect();
                    return CubeDimDeserializationStatus.Deselected_NoParentDim;
                }
            }
            else
            {
                // Define the behavior of cube dimension according to defined action
                if (Action == CubeDimensionObjectAction.Existing)
                    SetDimensionObject(dimObj);
                else
                    Deselect();
                    
            }
            return CubeDimDeserializationStatus.Ok;
        }

        #endregion Deserialization

        #endregion Customization Creation Constructor

        /// <summary>
        /// After the base check passes, extra validation runs only while the object is not yet in
        /// the parent collection; once added, it returns true without further checks.
        /// </summary>
        public override bool OnBI4NameChanged()
        {
            if (base.OnBI4NameChanged())
            {
                if (!IsAddedInParentCollection)
                {
                    // Only an owned (New) dimension is renamed; an adopted existing dimension
                    // keeps its own name.
                    if (DimensionObject != null && Action == CubeDimensionObjectAction.New)
                        DimensionObject.ChangeDimensionName(BI4Name);

                    if (Parent != null)
                    {
                        // The missing-relation check comes before the duplicate check, so an
                        // object with both problems reports Bad_MissingFactDimRelation.
                        if (!FactDimensionRelation.HasAnyRelationshipCondition)
                        {
                            RefreshObjectState("Relation between dimension and fact is missing!", CustomizationObjectState.Bad_MissingFactDimRelation);
                            return false;
                        }

                        string errMsg;
                        if (!TabularValidators.CanAdd(Parent, this, out errMsg))
                        {
                            RefreshObjectState(errMsg, CustomizationObjectState.Bad_Duplicated);
                            return false;
                        }

                        RefreshObjectState("", CustomizationObjectState.OK);
                    }

                }

                return true;
            }
            return false;
        }

        protected override void InitializeLanguagesOnCubeDimensionSelected()
        {
            // The default language initialization runs only when no translations were merged,
            // which is always the case for the New action.
            if (!MergeTranslationsFromExistingRolePlayingDimension())
                base.InitializeLanguagesOnCubeDimensionSelected();
        } 
        protected override bool MergeTranslationsFromExistingRolePlayingDimension()
        {
            if (Action == CubeDimensionObjectAction.Existing)
                return base.MergeTranslationsFromExistingRolePlayingDimension();
            else
                return false;
        }

        #region MVVM notification
        /// <summary>
        /// The dimObject argument is used only for Existing; an IDimensionObject that is not a
        /// TabularDimensionObject reaches SetDimensionObject as null.
        /// </summary>
        public void OnCubeDimensionActionChanged(IDimensionObject dimObject = null)
        {
            if (Action == CubeDimensionObjectAction.Existing)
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
            // The relation is reloaded after the dimension is set because ReloadFactDimRelation
            // looks up DWH columns on DimensionObject.
            SetDimensionObject(existingDim);
            ReloadFactDimRelation();
        }

        #endregion MVVM notification

        internal override void CreateNewDimensionObject()
        {
            // Without DataSource4Customization the current dimension object is kept, but the
            // relation is still rebuilt against it.
            if (DataSource4Customization != null)
                SetDimensionObject(new TabularDimensionObject(DataSource4Customization.TabularDatabaseObject, CustObjType.BI4DimFromMultipleTables, DataSource4Customization.AvailableLanguages, StageColumn));

            ReloadFactDimRelation();
        }

        #region MVVM notification

        public void OnExistingDimensionChanged()
        {
            ReloadFactDimRelation();
            RefreshBI4Name();
        }

        #endregion MVVM notification

        /// <summary>
        /// Rebuilds the conditions from the first relation table of the stage column's source
        /// relation. Each related-field relationship, plus only the first fixed-field relationship,
        /// becomes a pair of a fact stage column and a DWH dimension column. Any pair whose DWH
        /// column or stage column cannot be found is skipped.
        /// </summary>
        private void ReloadFactDimRelation()
        {
            FactDimensionRelation.Clear();

            // The exact type comparison means subclasses of SourceColumn leave the relation empty.
            if (StageColumn != null && StageColumn.SourceColumn != null && StageColumn.SourceColumn.GetType() == typeof(SourceColumn)
                && (StageColumn.SourceColumn as SourceColumn).SourceRelation != null
                && (StageColumn.SourceColumn as SourceColumn).SourceRelation.RelationTables != null)
            {
                TableRelation<SourceTable, SourceColumn> tableRel = (StageColumn.SourceColumn as SourceColumn).SourceRelation.RelationTables.FirstOrDefault();

                if (tableRel != null && tableRel.RelatedTable != null)
                {
                    if (tableRel.RelatedFieldRelationships != null)
                    {
                        foreach (RelationCondition<SourceColumn, SourceColumn> relatedFieldCondition in tableRel.RelatedFieldRelationships)
                        {

                            var columnName = Utils.GenerateDwhColumnNameTablesUnion(relatedFieldCondition.Column);

                            // The DWH column is matched by the generated union column name, so
                            // DimensionObject must already be set.
                            var dwhColumn = this.DimensionObject.DwhDimensionObject.DwhColumns.FirstOrDefault(x => x.ColumnName == columnName);
                            // Picks the fact stage table whose SourceTable is the same object as
                            // the condition column's parent table.
                            ISqlTable SourceTableIsqltable = Parent.FactObject.Stage.Tables.FirstOrDefault(x => (x as StageTableObject)?.SourceTable == relatedFieldCondition.Column.Parent);
                            StageTableObject stageTableObject = SourceTableIsqltable as StageTableObject;
                            StageColumnObject stageColumn = stageTableObject?.Columns.FirstOrDefault(y => y.SourceColumn == relatedFieldCondition.Column);

                            if (dwhColumn != null && stageColumn != null)
                            {
                                FactDimensionRelation.AddCondition(new StageColumnItem(stageColumn), dwhColumn);
                            }
                        }
                    }

                    if (tableRel.FixedFieldRelationships != null)
                    {
                        // Only the first fixed-field relationship contributes a condition; any
                        // others are ignored.
                        var fixedFieldCondition = tableRel.FixedFieldRelationships.FirstOrDefault();

                        if (fixedFieldCondition != null)
                        {

                            var dimColName = Utils.GenerateDwhAditionalColumnNameTablesUnion(fixedFieldCondition.Column);

                            var dwhColumn = this.DimensionObject.DwhDimensionObject.DwhColumns.FirstOrDefault(x => x.ColumnName == dimColName);
                            ISqlTable SourceTableIsqltable = Parent.FactObject.Stage.Tables.FirstOrDefault(x => (x as StageTableObject)?.SourceTable == fixedFieldCondition.Column.Parent);
                            StageTableObject stageTableObject = SourceTableIsqltable as StageTableObject;
                            StageColumnObject stageColumn = stageTableObject?.Columns.FirstOrDefault(y => y.SourceColumn == fixedFieldCondition.Column);

                            if (dwhColumn != null && stageColumn != null)
                            {
                                FactDimensionRelation.AddCondition(new StageColumnItem(stageColumn), dwhColumn);
                            }
                        }
                    }
                }
            }
        }

        protected override void RefreshRolePlayingDimensionsInfo()
        {
            // Role-playing info applies only to a not-yet-added Existing dimension whose name
            // state is OK or lacks only the fact relation; every other case clears it.
            if (!IsAddedInParentCollection && (NameState == CustomizationObjectState.OK || NameState == CustomizationObjectState.Bad_MissingFactDimRelation) && Action == CubeDimensionObjectAction.Existing && Parent != null
               && Parent.Parent != null)
            {
                var rolePlayingTables = Parent.Parent.Parent.ModelObject.GetRolePlayingTablesOnModel(this);
                if (rolePlayingTables != null && rolePlayingTables.Count() > 0)
                {
                    RolePlayingDimensionsInfo = GenerateRolePlayingDimensionsInfoString(rolePlayingTables);
                }
                else
                    RolePlayingDimensionsInfo = null;
            }
            else
                RolePlayingDimensionsInfo = null;

            // Raised on every path, including when the info is cleared to null.
            OnPropertyChanged("RolePlayingDimensionsInfo");
        }

        public override void OnAnalyticalComponentAddedInParentCollection()
        {
            // Set before the base call, so base handling already sees the Existing action.
            this._action = CubeDimensionObjectAction.Existing;
            base.OnAnalyticalComponentAddedInParentCollection();
        }
    }
}
