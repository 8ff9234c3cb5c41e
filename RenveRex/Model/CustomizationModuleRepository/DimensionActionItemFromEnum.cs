/*
 * Creates a cube dimension from a fact stage column whose source column carries an enum. The
 * Action string, "New" or "Existing", decides whether a fresh dimension object is generated from
 * the source column or an existing one is reused; New and Existing are derived from it. Whenever
 * the dimension object is created or set, ReloadFactDimRelation rebuilds the fact-to-dimension
 * relation as one equality condition between the fact stage column and the dimension's enum-backed
 * column. JSON loading requires an enum source: deployed items re-link their dimension by
 * analytical ID, and undeployed items get a recreated one. Renames push the name into new
 * dimensions and run duplicate checks against the cube and the database.
 */
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.SourceStructures;
using RenveRex.Model.Enums;
using Microsoft.AnalysisServices;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenveRex.Model.CustomizationModuleRepository
{
    public class DimensionActionItemFromEnum : DimensionActionItemBase, ICubeDimFromEnum
    {
        /// <summary>
        /// Backing field for Action. SelectDimensionActionItem writes it directly, so that change
        /// raises no New or Existing notifications.
        /// </summary>
        private string _action;

        public StageColumnObject StageColumn { get; set; }

        /// <summary>
        /// The setter raises notifications for Action, New and Existing. Any value other than "New"
        /// or "Existing" makes both flags false.
        /// </summary>
        public string Action
        {
            get { return _action; }
            set
            {
                _action = value;
                RefreshAction();
                OnPropertyChanged("Action");
            }
        }

        /// <summary>
        /// Lists the stage table and field, each followed by a new line, then DimensionInfo. For
        /// example, table "Orders" and field "Status" give "Table: Orders", a new line, "Field:
        /// Status", a new line, then the dimension text.
        /// </summary>
        [JsonIgnore]
        public override string DimensionActionDescription 
        {
            get
            {
                string str = string.Empty;

                //action
                if (StageColumn != null)
                {
                    if (StageColumn.Parent != null  && StageColumn.Parent.Name != null)
                        str += "Table: " + StageColumn.Parent.Name + Environment.NewLine;

                    if (StageColumn.Name != null)
                        str += "Field: " + StageColumn.Name + Environment.NewLine;
                }

                //dimension
                str += DimensionInfo();

                // TrimEnd with the new-line characters removes any trailing run of them, so the
                // text never ends in a blank line.
                return str.TrimEnd(Environment.NewLine.ToCharArray());
            }
        }

        [JsonIgnore]
        public bool New
        {
            get
            {
                return Action == "New";
            }
        }

        [JsonIgnore]
        public bool Existing
        {
            get
            {
                return Action == "Existing";
            }
        }

        [JsonConstructor]
        public DimensionActionItemFromEnum() : base()
        {
        }

        public DimensionActionItemFromEnum(MeasureGroupObject parent, StageColumnObject stageColumn, CustomizationType customizationType = CustomizationType.CustomDimFromEnum)
            : base(parent, customizationType)
        {
            // Action is set first; its setter only raises notifications, so it does not need
            // StageColumn.
            Action = "New";
            StageColumn = stageColumn;
            BI4Name = Utils.GenerateNameForCubeDimensionFromEnum(StageColumn);
            string enumName = Utils.GenerateNameForDimensionFromEnum(stageColumn);

            // The GetType check matches the SourceColumn type exactly, so a subclass instance gets
            // no dimension object here.
            if (StageColumn != null  && StageColumn.SourceColumn != null && StageColumn.SourceColumn.GetType() == typeof(SourceColumn))
                CreateNewDimensionObject(enumName, StageColumn.SourceColumn as SourceColumn);
        }

        public override void SetPropertiesAfterJsonDeserialization()
        {
            base.SetPropertiesAfterJsonDeserialization();
            // Throws unless the stage column has an exact SourceColumn with a non-null Enum, so
            // JSON loading stops before any dimension linking.
            if (!(StageColumn != null && StageColumn.SourceColumn != null && StageColumn.SourceColumn.GetType() == typeof(SourceColumn)) || (StageColumn.SourceColumn as SourceColumn).Enum == null)
            {
                throw new NullReferenceException("Missing source enum!");
            }

            DimensionObject foundDimension = null;

            foundDimension = Parent.ParentCubeObject.Parent.DimensionObjects.FirstOrDefault(d => d.AnalyticalObjectId == DimensionObjectAnalyticalID);
            
            // A deployed item re-links the dimension with the stored analytical ID, or is
            // deselected if it is gone. An undeployed item gets a new dimension object, named with
            // DimensionObjectAnalyticalID, and stays deselected.
            if (Deploy)
            {
                if (foundDimension != null)
                    SetDimensionObjectAfterJsonDeserialization(foundDimension);
                else
                    DeselectActionItemWithoutDimensionObject();
            }
            else
            {
                if (StageColumn != null && StageColumn.SourceColumn != null && StageColumn.SourceColumn.GetType() == typeof(SourceColumn))
                    CreateNewDimensionObject(DimensionObjectAnalyticalID, StageColumn.SourceColumn as SourceColumn);
                Deselect();
            }
            RefreshBI4Name();
        }

        public override void RemoveDimensionActionItem()
        {
            // Removes this item from the parent while leaving the dimension in place, before base
            // removal.
            Parent.RemoveDimensionActionItemLeaveDimension(this);
            base.RemoveDimensionActionItem();
        }

        public override void Rebuild()
        {
            // Only dimensions generated from an enum are rebuilt; a reused dimension of another
            // type is left as is.
            if(DimensionObject.CustomizationType == CustomizationType.CustomDimFromEnum)
                DimensionObject.Rebuild();

            base.Rebuild();
        }

        public override DwhColumnObject GenerateDwhColumnOnFact()
        {
            // The fact column takes the data type of the dimension's DWH primary key, so
            // DimensionObject and its DwhDimensionObject must be set.
            return new DwhColumnObject(StageColumn, ColumnOnFactName, DimensionObject.DwhDimensionObject.TablePrimaryKey.ColumnDataType, true);
        }

        public override void OnBI4NameChanged()
        {
            base.OnBI4NameChanged();
            // Unless the action is Existing, the new name is also written to the dimension's
            // display attribute. Validation runs only in the OK name state with a data source. A
            // failed validation returns before the role-playing refresh.
            if (!IsAddedInParentCollection)
            {
                if (!Existing)
                    SetFieldAttributeName(BI4Name);

                if (NameState == CustomizationObjectState.OK && DataSource4Customization != null)
                    if (!RefreshActionItemDimensionObject())
                        return;
            }
            RefreshRolePlayingDimensionsInfo();
        }

        private void SetFieldAttributeName(string name)
        {
            if (DimensionObject != null && DimensionObject.DimensionAttributes != null)
            {
                // Picks the first non-key attribute with a DWH column that has no stage column.
                // This skips the enum-backed attribute, which ReloadFactDimRelation finds by its
                // stage column.
                var firstNameField = DimensionObject.DimensionAttributes.FirstOrDefault(x => x.DimensionAttribute.Usage != AttributeUsage.Key && x.DwhColumn != null && x.DwhColumn.StageColumn == null);
                if (firstNameField != null)
                {
                    firstNameField.BI4Name = name;
                }
            }
        }

        public override void RefreshRolePlayingDimensionsInfo()
        {
            // Role-playing info is computed only for Existing items in the OK state; in every
            // other case it is set to null, and the change is always announced.
            if (!IsAddedInParentCollection && NameState == CustomizationObjectState.OK && Action == "Existing" && Parent != null && Parent.ParentCubeObject != null)
            {
                var foundDim = Parent.ParentCubeObject.Cube.Dimensions.Cast<CubeDimension>().Where(x => x.DimensionID != null && x.DimensionID == DimensionObjectAnalyticalID && !Parent.MeasureGroup.Dimensions.Contains(x.ID)).ToList();

                if (foundDim != null && foundDim.Count > 0)
                {
                    RolePlayingDimensionsInfo = GenerateRolePlayingDimensionsInfoString(foundDim);
                }
                else RolePlayingDimensionsInfo = null;
            }
            else RolePlayingDimensionsInfo = null;
            OnPropertyChanged("RolePlayingDimensionsInfo");
        }

        protected override void InitializeLanguagesOnCubeDimensionSelected()
        {
            if (!TryMergeTranslationsFromExistingCubeDimension())
                base.InitializeLanguagesOnCubeDimensionSelected();
        }

        /// <summary>
        /// Only Existing items merge translations. The search covers deployed enum items with the
        /// same AnalyticalObjectId in other custom-fact measure groups, then the cube dimension
        /// with that ID if it has translations. Exceptions return false, and New items always get
        /// base initialization.
        /// </summary>
        private bool TryMergeTranslationsFromExistingCubeDimension()
        {
            if (Action == "Existing")
            {
                try
                {
                    IEnumerable<MeasureGroupObject> existingMeasureGroups = Parent.ParentCubeObject.MeasureGroupObjects.Where(x => x != Parent && x.CustomizationType == CustomizationType.CustomFact);

                    if (existingMeasureGroups != null && existingMeasureGroups.Count() > 0)
                    {
                        DimensionActionItemBase foundDimensionActionItem;

                        foundDimensionActionItem = existingMeasureGroups.Where(mg => mg.DimensionActionItemsFromEnum != null).SelectMany(x => x.DimensionActionItemsFromEnum).FirstOrDefault(d => d.Deploy && d.AnalyticalObjectId == AnalyticalObjectId);
                        if (foundDimensionActionItem != null)
                        {
                            SetLanguagesFromDimensionAction(foundDimensionActionItem);
                            return true;
                        }
                    }
                    var foundCubeDim = Parent.ParentCubeObject.Cube.Dimensions.Find(AnalyticalObjectId);
                    if (foundCubeDim != null && foundCubeDim.Translations != null && foundCubeDim.Translations.Count > 0)
                    { 
                        SetLanguagesFromCubeDimension(foundCubeDim);
                        return true;
                    }
                    return false;
                }
                catch(Exception)
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Action must already be updated before this call. dimObject is cast to DimensionObject,
        /// so any other IDimensionObject arrives as null.
        /// </summary>
        public void OnCubeDimensionActionChanged(IDimensionObject dimObject = null)
        {
            if (New)
                OnNewActionSelected();
            else
                OnExistingActionSelected(dimObject as DimensionObject);
            RefreshBI4Name();
        }

        private void OnNewActionSelected()
        {
            string enumName = Utils.GenerateNameForDimensionFromEnum(StageColumn);
            if (StageColumn != null && StageColumn.SourceColumn != null && StageColumn.SourceColumn.GetType() == typeof(SourceColumn))
                CreateNewDimensionObject(enumName, StageColumn.SourceColumn as SourceColumn);
        }

        private void OnExistingActionSelected(DimensionObject existingDim)
        {
            SetExistingDimensionObject(existingDim);
        }

        /// <summary>
        /// After deselecting, a New item gets a rebuilt dimension object named with
        /// DimensionObjectAnalyticalID; an Existing item is left with none.
        /// </summary>
        public void DeselectActionItemWithoutDimensionObject()
        {
            Deselect();
            if(Action == "New")
            {
                if (StageColumn != null && StageColumn.SourceColumn != null && StageColumn.SourceColumn.GetType() == typeof(SourceColumn))
                    CreateNewDimensionObject(DimensionObjectAnalyticalID, StageColumn.SourceColumn as SourceColumn);
            }
            else
                DimensionObject = null;

        }

        public override void SelectDimensionActionItem()
        {
            try
            {
                base.SelectDimensionActionItem();

                // Successful selection marks the item as Existing through the field, bypassing the
                // Action setter.
                _action = "Existing";
            }
            catch (ArgumentException)
            {
                Deploy = false;
                DeselectDimensionActionItem();
                
                if (StageColumn != null && StageColumn.SourceColumn != null && StageColumn.SourceColumn.GetType() == typeof(SourceColumn))
                    CreateNewDimensionObject(DimensionObjectAnalyticalID, StageColumn.SourceColumn as SourceColumn);
            }
        }

        public override void DeselectDimensionActionItem()
        {
            Parent.RemoveDimensionActionItemLeaveDimension(this);
            // Looks for a database dimension whose ID is generated from the stage column. If one
            // exists, it is reused; otherwise a new one is created with the generated name.
            // DataSource4Customization is read without a null check.
            string dimObjectId = Utils.GenerateIDForDimensionFromEnum(StageColumn);
            DimensionObject foundDimObj = DataSource4Customization.AnalysisDatabaseObject.DimensionObjects.FirstOrDefault(x => x.Dimension.ID == dimObjectId);
            string name = Utils.GenerateNameForDimensionFromEnum(StageColumn);
            SetDimensionObject(foundDimObj, name);
            base.DeselectDimensionActionItem();
        }

        public void OnExistingDimensionChanged()
        {
            // The relation points at the dimension's columns, so it is rebuilt before the name is
            // re-evaluated.
            ReloadFactDimRelation();
            RefreshBI4Name();
        }

        /// <summary>
        /// Both dimension-assigning overrides rebuild the relation right away, so it never refers
        /// to a previous dimension object.
        /// </summary>
        internal override void CreateNewDimensionObject(string name, SourceColumn sc)
        {
            base.CreateNewDimensionObject(name, sc);
            ReloadFactDimRelation();
        }

        public override void SetExistingDimensionObject(DimensionObject existingDimensionObject)
        {
            base.SetExistingDimensionObject(existingDimensionObject);
            ReloadFactDimRelation();
        }

        /// <summary>
        /// Clears the relation first, so FactDimensionRelation must not be null. It then looks for
        /// three things: the fact stage table whose source table ID matches the column's parent
        /// table, that table's column for the same source column, and the first dimension attribute
        /// whose DWH column traces back to an enum source column. When all three are found, it adds
        /// one "=" condition; if any lookup fails, the relation stays empty.
        /// </summary>
        public void ReloadFactDimRelation()
        {
            FactDimensionRelation.Clear();
            if (StageColumn != null && StageColumn.SourceColumn != null && StageColumn.SourceColumn.GetType() == typeof(SourceColumn) && DimensionObject != null)
            {
                var tCol = StageColumn.SourceColumn as SourceColumn;
                var tStageTable = Parent.FactObject.Stage.Tables.FirstOrDefault(x => x.SourceTable.ID == tCol.Parent.ID);
                if (tStageTable != null)
                {
                    var tFactTableColumn = tStageTable.Columns.FirstOrDefault(y => y.SourceColumn == tCol);
                    var tDwhDimAttr = DimensionObject.DimensionAttributes.FirstOrDefault(x => x.DwhColumn != null && x.DwhColumn.StageColumn != null && x.DwhColumn.StageColumn.SourceColumn != null
                                                && x.DwhColumn.StageColumn.SourceColumn.GetType() == typeof(SourceColumn) && (x.DwhColumn.StageColumn.SourceColumn as SourceColumn).Enum != null);
                    if (tDwhDimAttr != null && tDwhDimAttr.DwhColumn != null)
                    {
                        DwhColumnObject tDwhColFact = tDwhDimAttr.DwhColumn;
                        if (tFactTableColumn != null && tDwhColFact != null)
                        {
                            FactDimensionRelation.AddCondition(new StageColumnItem(tFactTableColumn), tDwhColFact, "=");
                        }
                    }
                }
            }
        }

        private void SetDimensionObject(DimensionObject dimObj, string name)
        {
            if(dimObj != null)
                SetExistingDimensionObject(dimObj);
            else
            {
                if (StageColumn != null && StageColumn.SourceColumn != null && StageColumn.SourceColumn.GetType() == typeof(SourceColumn))
                    CreateNewDimensionObject(name, StageColumn.SourceColumn as SourceColumn);
            }
        }

        private bool RefreshActionItemDimensionObject()
        {
            if(DimensionObject == null)
            {
                RefreshObjectState("Dimension for action item is missing!", CustomizationObjectState.Bad_MissingAnalysisObject);
                return false;
            }

            CubeDimension cd = Parent.ParentCubeObject.FindCubeDimensionOnCube(CubeDimension);
            string error;

            // New items, and Existing items whose cube dimension is not yet on the cube, must pass
            // the cube duplicate check. An Existing cube dimension already on the cube is checked
            // only when its database dimension was not built from an enum.
            if (New || (Existing && cd == null))
            {
                error = Parent.ParentCubeObject.CanAddCubeDimensionToCube(CubeDimension);
                if (error != null)
                {
                    RefreshObjectState(error, CustomizationObjectState.Bad_Duplicated);
                    return false;
                }
            }
            else if (Existing && cd != null && cd.DimensionID != null && DataSource4Customization != null)
            {
                var foundDim = DataSource4Customization.AnalysisDatabaseObject.DimensionObjects.Find(x => x.Dimension.ID == cd.DimensionID);
                if (foundDim != null)
                {
                    if (foundDim.CustomizationType != CustomizationType.CustomDimFromEnum)
                    {
                        error = Parent.ParentCubeObject.CanAddCubeDimensionToCube(CubeDimension);

                        if (error != null)
                        {
                            RefreshObjectState(error, CustomizationObjectState.Bad_Duplicated);
                            return false;
                        }
                    }
                }
            }

            // For New items, the dimension takes the item's name. An invalid dimension name gives
            // state Bad with the dimension's error, and the dimension must also pass the database
            // duplicate check.
            if (DimensionObject != null && New)
            {
                DimensionObject.BI4Name = BI4Name;
                CustomizationObjectState doState = DimensionObject.NameState;
                if (doState != CustomizationObjectState.OK)
                {
                    RefreshObjectState(DimensionObject.Error, CustomizationObjectState.Bad);
                    return false;
                }
                error = Parent.ParentCubeObject.Parent.CanAddDimensionToDatabase(DimensionObject.Dimension);
                if (error != null)
                {
                    RefreshObjectState(error, CustomizationObjectState.Bad_Duplicated);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// New and Existing are derived from Action, so their notifications are raised together
        /// whenever Action is set.
        /// </summary>
        private void RefreshAction()
        {
            OnPropertyChanged("New");
            OnPropertyChanged("Existing");
        }
    }
}
