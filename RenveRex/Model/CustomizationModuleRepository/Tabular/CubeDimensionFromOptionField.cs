/*
 * Defines a cube dimension built from an option-set field, where Action chooses between creating a
 * new option-field dimension and reusing an existing one. Action controls which dimension is
 * attached, whether a rename also renames the dimension, whether translations come from a
 * role-playing dimension, and whether role-playing info is shown. Whenever the dimension changes,
 * the fact-to-dimension relation is rebuilt. That relation joins the fact's stage column to the
 * dimension attribute holding the option values. After deserialization the object removes itself
 * when its source column no longer carries option values.
 */
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Deserializer;
using RenveRex.Model.Enums;
using Microsoft.AnalysisServices.Tabular;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using ViewColumn = RenveRex.Model.CustomizationModuleRepository.ViewColumn;

namespace RenveRex.Model.CustomizationModuleRepository.Tabular
{
    public class CubeDimensionFromOptionField : CubeDimensionFromFieldBase, ICubeDimFromOptionField
    {
        private CubeDimensionObjectAction _action;
        public CubeDimensionObjectAction Action
        {
            get { return _action; }
            set { _action = value; OnPropertyChanged(nameof(Action)); }
        }


        [JsonIgnore]
        public override string  DimensionActionDescription
        {
            get
            {
                // Builds "Table: X", then "Field: Y", each on its own line, followed by
                // DimensionInfo(). Trailing newline characters are then trimmed, so no line break
                // is left at the end.
                string description = string.Empty;
                if (StageColumn != null)
                {
                    if (StageColumn.Parent != null && StageColumn.Parent.Name != null) description += "Table: " + StageColumn.Parent.Name + Environment.NewLine;
                    if (StageColumn.Name != null) description += "Field: " + StageColumn.Name + Environment.NewLine;
                }
                description += DimensionInfo();
                return description.TrimEnd(Environment.NewLine.ToCharArray());
            }
        }

        #region Constructors
        [JsonConstructor]
        public CubeDimensionFromOptionField() { }

        public CubeDimensionFromOptionField(TabularMeasureGroupObject parent, StageColumnObject stageColumnObject) 
            : base(parent, CustObjType.BI4CubeDimFromOptionField)
        {
            // StageColumn must be set first, because both the new dimension and the generated name
            // read it.
            StageColumn = stageColumnObject;
            Action = CubeDimensionObjectAction.New;
            CreateNewDimensionObject();
            BI4Name = Utils.GenerateNameForCubeDimensionFromOptionField(StageColumn);
        }
        #endregion

        #region SetDimensionObjectAfterJsonDeserialization
        protected internal override CubeDimDeserializationStatus SetDimensionObjectAfterJsonDeserialization()
        {
            // The source column must be exactly of type SourceColumn, not a subtype, and must have
            // option values; otherwise the object is removed from its parent.
            if (StageColumn?.SourceColumn == null || StageColumn.SourceColumn.GetType() != typeof(SourceColumn) || (StageColumn.SourceColumn as SourceColumn).OptionFieldValues == null)
            {
                if (Deploy)
                {
                    Deselect();
                }
                Parent.CubeDimensionsFromOptionField.Remove(this);
                return CubeDimDeserializationStatus.DeselectedAndRemoved_MissingSourceEnum;
            }

            // Only when Deploy is set is an existing BI4DimFromOptionField dimension looked up by
            // name. Otherwise a new dimension is built and deselected, and the status is Ok.
            if (Deploy)
            {
                var dim = Parent.Parent.Parent.DimensionObjects.FirstOrDefault(d => d.CustomizationType == CustObjType.BI4DimFromOptionField && d.BI4Name == DimensionObjectName);
                if (dim != null)
                {
                    SetDimensionObject(dim);
                    if (dim.CustomizationType == CustObjType.BI4DimFromOptionField)
                    {
                        var dwhCol = dim.DwhDimensionObject.DwhColumns.FirstOrDefault(x => x.StageColumn != null && x.StageColumn.SourceColumn != null && x.StageColumn.SourceColumn.ID == StageColumn.ID);
                        dwhCol?.SetColumnName(StageColumn.Name.Replace(" ", ""));
                    }
                }
                else
                {
                    Deselect();
                    return CubeDimDeserializationStatus.Deselected_NoParentDim;
                }
            }
            else
            {
                CreateNewDimensionObject();
                Deselect();
            }
            return CubeDimDeserializationStatus.Ok;
        }
        #endregion

        #region BI4Name events and attributes
        public override bool OnBI4NameChanged()
        {
            if (base.OnBI4NameChanged())
            {
                if (!IsAddedInParentCollection)
                {
                    // With a New action, the dimension and its custom attribute follow the cube
                    // dimension's name. With an Existing action the reused dimension keeps its own
                    // name.
                    if (Action == CubeDimensionObjectAction.New && DimensionObject != null)
                    {
                        DimensionObject.ChangeDimensionName(BI4Name);
                        SetFieldAttributeName(BI4Name);
                    }

                    if (Parent != null)
                    {
                        string uniqueMessage;
                        if (!TabularValidators.CanAdd(Parent, this, out uniqueMessage))
                        {
                            RefreshObjectState(uniqueMessage, CustomizationObjectState.Bad_Duplicated);
                            return false;
                        }

                        RefreshObjectState();
                    }

                }
                return true;
            } else return false;
        }

        private void SetFieldAttributeName(string name)
        {
            if (DimensionObject != null && DimensionObject.BaseAttributes != null)
            {
                // Selects the first non-key custom attribute whose DWH column is not backed by a
                // stage column.
                var attribute = DimensionObject.CustomAttributes.FirstOrDefault(x => x.CustomizationType != CustObjType.BI4KeyAttribute && x.DwhColumn != null && x.DwhColumn.StageColumn == null);
                if (attribute != null) attribute.BI4Name = name;
            }
        }
        #endregion

        #region On*Changed and InitializeLanguages
        protected override void InitializeLanguagesOnCubeDimensionSelected()
        {
            if (!MergeTranslationsFromExistingRolePlayingDimension())
                base.InitializeLanguagesOnCubeDimensionSelected();
        }

        protected override bool MergeTranslationsFromExistingRolePlayingDimension()
        {
            // Only an Existing action reuses translations; a New action always falls back to base
            // initialization.
            if (Action == CubeDimensionObjectAction.Existing)
                return base.MergeTranslationsFromExistingRolePlayingDimension();

            return false;
        }

        /// <summary>
        /// Handles a change of Action. Existing attaches the given dimension, which becomes null if
        /// the argument is not a TabularDimensionObject, while New builds a fresh dimension. The
        /// name is refreshed in both cases.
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
            SetDimensionObject(existingDim);
            ReloadFactDimRelation();
        }

        public void OnExistingDimensionChanged()
        {
            ReloadFactDimRelation();
            RefreshBI4Name();
        }
        #endregion

        #region FieldFromOptionField Helper functions
        internal override void CreateNewDimensionObject()
        {
            // When DataSource4Customization is null, no dimension is set, but the relation is
            // still reloaded against the current DimensionObject.
            if (DataSource4Customization != null)
                SetDimensionObject(new TabularDimensionObject(DataSource4Customization.TabularDatabaseObject, CustObjType.BI4DimFromOptionField, DataSource4Customization.AvailableLanguages, StageColumn));
            ReloadFactDimRelation();
        }

        private void ReloadFactDimRelation()
        {
            // The relation is cleared first, so it stays empty if any lookup below fails.
            FactDimensionRelation.Clear();
            if (StageColumn != null && StageColumn.SourceColumn != null && StageColumn.SourceColumn.GetType() == typeof(SourceColumn) && DimensionObject != null)
            {
                var col = StageColumn.SourceColumn as SourceColumn;
                // Finds the fact stage table whose source table ID matches the option column's
                // parent table. Inside it, the stage column with the same source column becomes
                // the fact side of the join.
                var stageTable = Parent.FactObject.Stage.Tables.FirstOrDefault(x => (x as StageTableObject)?.SourceTable.ID == col.Parent.ID) as StageTableObject;
                if (stageTable != null)
                {
                    var tableCol = stageTable.Columns.FirstOrDefault(y => y.SourceColumn == col);
                    // The dimension side of the join is the first attribute whose column is backed
                    // by a SourceColumn that has option values.
                    var dimAtt = DimensionObject.BaseAttributes.FirstOrDefault(x => x.DwhColumn != null && x.DwhColumn.StageColumn != null && x.DwhColumn.StageColumn.SourceColumn != null && x.DwhColumn.StageColumn.SourceColumn.GetType() == typeof(SourceColumn) && (x.DwhColumn.StageColumn.SourceColumn as SourceColumn).OptionFieldValues != null);
                    if (dimAtt != null && dimAtt.DwhColumn != null)
                    {
                        var dimCol = dimAtt.DwhColumn;
                        if (tableCol != null && dimCol != null)
                        {
                            FactDimensionRelation.AddCondition(new StageColumnItem(tableCol), dimCol);
                        }
                    }
                }
           }
        }
        #endregion

        #region RefreshInfoState

        protected override void RefreshRolePlayingDimensionsInfo()
        {
            // Role-playing info is shown only for an Existing action that has a valid name, is not
            // yet added, and has a parent chain. PropertyChanged is raised in every case.
            if (!IsAddedInParentCollection && NameState == CustomizationObjectState.OK && Action == CubeDimensionObjectAction.Existing && Parent != null && Parent.Parent != null)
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

        public override void OnAnalyticalComponentAddedInParentCollection()
        {
            // Once the object is added to the parent collection it counts as Existing. The field
            // is set before the base handler runs, without raising a change notification.
            _action = CubeDimensionObjectAction.Existing;
            base.OnAnalyticalComponentAddedInParentCollection();
        }
    }
}
