/*
 * Models one dimension action on a measure group: it builds a cube dimension from a table reached
 * through a relation on the fact, or reuses a dimension that already exists. The Action string
 * chooses the mode. "New" builds a fresh dimension object from the related table, while "Existing"
 * attaches a dimension the caller picks. Changes to the mode go through
 * OnCubeDimensionActionChanged, which then refreshes BI4Name. After JSON loading,
 * SetPropertiesAfterJsonDeserialization binds the relation's tables and columns to the current
 * metadata, drops conditions it cannot bind, and then restores the dimension object. The
 * fact-dimension relation is always rebuilt from the relation's three condition lists: column to
 * column, constant to dimension column, and fact column to constant.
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
    /// <summary>
    /// Joins a fact table relation to a dimension. The relation's conditions become
    /// FactDimensionRelation conditions, and the object state set by RefreshObjectState reports
    /// whether the item can be added to the cube and database.
    /// </summary>
    public class DimensionActionItemFromRelation: DimensionActionItemBase, ICubeDimFromRelation, IWizTranslationObject
    {
        /// <summary>
        /// Holds "New" or "Existing". It stays null after JSON construction until the deserialized
        /// value is assigned, and SelectDimensionActionItem writes it directly.
        /// </summary>
        private string _action;
        /// <summary>
        /// The setter raises change notifications for New and Existing through RefreshAction, then
        /// for Action itself, so bindings to the two flags stay in step with the string.
        /// </summary>
        public string Action
        {
            get => _action;
            set
            {
                _action = value;
                RefreshAction();
                OnPropertyChanged(nameof(Action));
            }
        }

        /// <summary>
        /// Relation from a fact source table to the dimension's source table. Right after
        /// deserialization its table and column objects are not the live metadata objects until
        /// SetPropertiesAfterJsonDeserialization binds them.
        /// </summary>
        public TableRelation<SourceTable, SourceColumn> SourceTableRelation { get; set; }

        /// <summary>
        /// Returns an empty string when either the relation or its related table name is null, so
        /// callers never receive null.
        /// </summary>
        [JsonIgnore]
        public string TableRelationName => SourceTableRelation != null && SourceTableRelation.RelatedTableName != null ? SourceTableRelation.RelatedTableName : "";

        /// <summary>
        /// Builds the description as an optional "Related table: name" line, then the base
        /// DimensionInfo and FactDimRelationInfo text. With no relation or no related table name,
        /// only the two base parts appear.
        /// </summary>
        [JsonIgnore]
        public override string DimensionActionDescription
        {
            get
            {
                string lres = string.Empty;
                if (SourceTableRelation != null)
                {
                    if (SourceTableRelation.RelatedTableName != null)
                        lres += $"Related table: {SourceTableRelation.RelatedTableName}{Environment.NewLine}";
                }
                lres += DimensionInfo();
                lres += FactDimRelationInfo();

                return lres;
            }
        }

        /// <summary>
        /// The comparison is exact and case-sensitive. A null or unknown Action makes both New and
        /// Existing false.
        /// </summary>
        [JsonIgnore]
        public bool New => Action == "New";

        [JsonIgnore]
        public bool Existing => Action == "Existing";

        /// <summary>
        /// Used by JSON deserialization. SourceTableRelation, Action and the dimension object are
        /// filled in later by the serializer and SetPropertiesAfterJsonDeserialization.
        /// </summary>
        [JsonConstructor]
        public DimensionActionItemFromRelation() : base()
        {
        }

        /// <summary>
        /// SourceTableRelation must be assigned before CreateNewDimensionObject, because the
        /// override reads its condition lists to build the fact-dimension relation. A null
        /// sourceTableRelation throws on its first dereference. Action is set to "New" after the
        /// object exists so that the notifications describe a complete item. BI4Name starts as the
        /// related table name.
        /// </summary>
        public DimensionActionItemFromRelation(MeasureGroupObject parent, TableRelation<SourceTable, SourceColumn> sourceTableRelation, CustomizationType customizationType = CustomizationType.CustomDimFromTable) : base(parent, customizationType)
        {
            SourceTableRelation = sourceTableRelation;
            CreateNewDimensionObject(sourceTableRelation.RelatedTable);
            Action = "New";
            BI4Name = sourceTableRelation.RelatedTableName;
        }

        public override void SetPropertiesAfterJsonDeserialization()
        {
            // Every matching step below replaces the deserialized table and column stubs with the
            // live objects from the current metadata. Later steps compare these by reference, so
            // they must run before any relation is rebuilt.
            // When the metadata version is 7 or higher, tables and columns are matched by name
            // instead of by ID.
            if (DataSource4Customization != null && DataSource4Customization.AxMetadataDsVersion >= 7)
                SetSourceTableRelationNameOrientedAfterDeserialization();
            else
                SetSourceTableRelationAfterDeserialization();

            // The base step runs only after the relation's tables and columns point at live
            // objects.
            base.SetPropertiesAfterJsonDeserialization();

            // Looks up the dimension in the database's dimension collection by analytical ID. The
            // result is null when no dimension has that ID.
            var dimObject = Parent.ParentCubeObject.Parent.DimensionObjects.FirstOrDefault(d => d.AnalyticalObjectId == DimensionObjectAnalyticalID);
            // A deployed item whose dimension no longer exists is deselected instead of being left
            // bound to nothing.
            if (Deploy)
            {
                if (dimObject != null)
                    SetDimensionObjectAfterJsonDeserialization(dimObject);
                else
                    DeselectActionItemWithoutDimensionObject();
            }
            else
            {
                // An item that is not deployed and is in "New" mode gets a fresh dimension object
                // built from the related table bound above. In "Existing" mode it binds to
                // dimObject, which may be null.
                if (New)
                    CreateNewDimensionObject(SourceTableRelation.RelatedTable);
                else
                    //Search for Analytical object in dimension collection
                    SetDimensionObjectAfterJsonDeserialization(dimObject);
            }

            // BI4Name is refreshed last, once the dimension object and mode are both final.
            RefreshBI4Name();
        }


        /// <summary>
        /// Binds every part of the relation by numeric ID. If the related table has no match in the
        /// data source's tables, a NullReferenceException leaves the whole post-deserialization
        /// step.
        /// </summary>
        private void SetSourceTableRelationAfterDeserialization() //Customers with old version of dynamics metadata
        {
            SourceTable table = DataSource4Customization.SourceTables.FirstOrDefault(x => x.ID == SourceTableRelation.RelatedTableID);

            if (table != null)
                SourceTableRelation.RelatedTable = table;
            else
                throw new NullReferenceException("Missing source for related table!");

            if (SourceTableRelation.RelatedFieldRelationships != null)
            {
                // The loop walks backwards so RemoveAt(i) only shifts entries already visited. For
                // example, with three conditions, removing index 2 leaves indexes 0 and 1 in place
                // for the next passes.
                for (int i = SourceTableRelation.RelatedFieldRelationships.Count - 1; i >= 0; i--)
                {
                    RelationCondition<SourceColumn, SourceColumn> condition = SourceTableRelation.RelatedFieldRelationships[i];

                    //Set Parent fact table column
                    SourceColumn column = condition.Column;
                    // Only stage tables whose source is exactly a SourceTable, not a subclass,
                    // with the column's parent table ID count here. When no table matches, the
                    // fact column is not replaced and the condition is kept.
                    SourceTable parentTable = Parent.FactObject.Stage.Tables.FirstOrDefault(x => x.SourceTable.GetType() == typeof(SourceTable) && (x.SourceTable as SourceTable).ID == column.ParentTableId)?.SourceTable as SourceTable;
                    if (parentTable != null)
                    {
                        // Only the column with ArrayNo 1 can match, so array columns bind to their
                        // first element.
                        SourceColumn col = parentTable.Columns.FirstOrDefault(c => c.ID == column.ID && c.ArrayNo == 1);
                        if (col != null)
                            condition.Column = col;
                        else
                        {
                            // A condition whose fact column has vanished is removed, and the
                            // dimension side is not examined.
                            SourceTableRelation.RelatedFieldRelationships.RemoveAt(i);
                            continue;
                        }
                    }

                    //Set Related dimension table column
                    SourceColumn relatedSourceColumn = condition.RelationColumn;
                    if (table != null)
                    {
                        SourceColumn relatedColumn = table.Columns.FirstOrDefault(c => c.ID == relatedSourceColumn.ID && c.ArrayNo == 1);
                        if (relatedColumn != null)
                            condition.RelationColumn = relatedColumn;
                        else
                        {
                            SourceTableRelation.RelatedFieldRelationships.RemoveAt(i);
                            continue;
                        }
                    }
                }
            }

            // Conditions in this list have a constant on the left side, so only the dimension-side
            // column needs binding.
            if (SourceTableRelation.RelatedFixedFieldRelationships != null)
            {
                for (int i = SourceTableRelation.RelatedFixedFieldRelationships.Count - 1; i >= 0; i--)
                {
                    RelationCondition<double, SourceColumn> relationCondition = SourceTableRelation.RelatedFixedFieldRelationships[i];

                    SourceColumn relatedSourceColumn = relationCondition.RelationColumn;

                    SourceTable relatedTable = table;
                    if (relatedTable != null)
                    {
                        SourceColumn relatedColumn = relatedTable.Columns.FirstOrDefault(c => c.ID == relatedSourceColumn.ID && c.ArrayNo == 1);
                        if (relatedColumn != null)
                            relationCondition.RelationColumn = relatedColumn;
                        else
                        {
                            SourceTableRelation.RelatedFixedFieldRelationships.RemoveAt(i);
                            continue;
                        }
                    }
                }
            }

            // Conditions in this list compare a fact column to a constant, so only the fact column
            // is bound.
            if (SourceTableRelation.FixedFieldRelationships != null)
            {
                for (int i = SourceTableRelation.FixedFieldRelationships.Count - 1; i >= 0; i--)
                {
                    RelationCondition<SourceColumn, double> relationCondition = SourceTableRelation.FixedFieldRelationships[i];

                    //Set Parent fact table column
                    SourceColumn column = relationCondition.Column;
                    SourceColumn col = (Parent.FactObject.Stage.Tables.FirstOrDefault(x => x.SourceTable.GetType() == typeof(SourceTable) && (x.SourceTable as SourceTable).ID == column.ParentTableId).SourceTable as SourceTable).Columns.FirstOrDefault(c => c.ID == column.ID && c.ArrayNo == 1);
                    if (col != null)
                        relationCondition.Column = col;
                    else
                    {
                        SourceTableRelation.FixedFieldRelationships.RemoveAt(i);
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// Binds by name for newer metadata. The related table and its columns are matched by Name,
        /// while the fact's parent table is still located through the column's ParentTableId.
        /// </summary>
        private void SetSourceTableRelationNameOrientedAfterDeserialization() //Customers with new version of dynamics metadata
        {
            SourceTable table = DataSource4Customization.SourceTables.FirstOrDefault(x => x.Name == SourceTableRelation.RelatedTableName);

            if (table != null)
                SourceTableRelation.RelatedTable = table;
            else
                throw new NullReferenceException("Missing source for related table!");

            if (SourceTableRelation.RelatedFieldRelationships != null)
            {
                for (int i = SourceTableRelation.RelatedFieldRelationships.Count - 1; i >= 0; i--)
                {
                    RelationCondition<SourceColumn, SourceColumn> condition = SourceTableRelation.RelatedFieldRelationships[i];

                    //Set Parent fact table column
                    SourceColumn column = condition.Column;
                    // Unlike the ID-based variant, this reads ID directly from the stage table's
                    // source, without a cast.
                    SourceTable parentTable = Parent.FactObject.Stage.Tables.FirstOrDefault(x => x.SourceTable.GetType() == typeof(SourceTable) && x.SourceTable.ID == column.ParentTableId)?.SourceTable as SourceTable;
                    if (parentTable != null)
                    {
                        // Matching the fact column by Name, together with ArrayNo 1, means a
                        // renamed column causes its condition to be removed.
                        SourceColumn col = parentTable.Columns.FirstOrDefault(c => c.Name == column.Name && c.ArrayNo == 1);
                        if (col != null)
                            condition.Column = col;
                        else
                        {
                            SourceTableRelation.RelatedFieldRelationships.RemoveAt(i);
                            continue;
                        }
                    }

                    //Set Related dimension table column
                    SourceColumn relatedSourceColumn = condition.RelationColumn;
                    if (table != null)
                    {
                        // A dimension column missing by name drops the whole condition, even if
                        // its fact column was bound a moment earlier.
                        SourceColumn relatedColumn = table.Columns.FirstOrDefault(c => c.Name == relatedSourceColumn.Name && c.ArrayNo == 1);
                        if (relatedColumn != null)
                            condition.RelationColumn = relatedColumn;
                        else
                        {
                            SourceTableRelation.RelatedFieldRelationships.RemoveAt(i);
                            continue;
                        }
                    }
                }
            }

            if (SourceTableRelation.RelatedFixedFieldRelationships != null)
            {
                for (int i = SourceTableRelation.RelatedFixedFieldRelationships.Count - 1; i >= 0; i--)
                {
                    RelationCondition<double, SourceColumn> relationCondition = SourceTableRelation.RelatedFixedFieldRelationships[i];

                    SourceColumn relatedSourceColumn = relationCondition.RelationColumn;

                    SourceTable relatedTable = table;
                    if (relatedTable != null)
                    {
                        // Only the dimension-side column is bound. The constant on the left side
                        // is kept as deserialized.
                        SourceColumn relatedColumn = relatedTable.Columns.FirstOrDefault(c => c.Name == relatedSourceColumn.Name && c.ArrayNo == 1);
                        if (relatedColumn != null)
                            relationCondition.RelationColumn = relatedColumn;
                        else
                        {
                            SourceTableRelation.RelatedFixedFieldRelationships.RemoveAt(i);
                            continue;
                        }
                    }
                }
            }

            if (SourceTableRelation.FixedFieldRelationships != null)
            {
                for (int i = SourceTableRelation.FixedFieldRelationships.Count - 1; i >= 0; i--)
                {
                    RelationCondition<SourceColumn, double> relationCondition = SourceTableRelation.FixedFieldRelationships[i];

                    //Set Parent fact table column
                    SourceColumn column = relationCondition.Column;
                    // This lookup matches the parent stage table and its column by ID.
                    SourceColumn col = (Parent.FactObject.Stage.Tables.FirstOrDefault(x => x.SourceTable.GetType() == typeof(SourceTable) && (x.SourceTable as SourceTable).ID == column.ParentTableId).SourceTable as SourceTable).Columns.FirstOrDefault(c => c.ID == column.ID && c.ArrayNo == 1);
                    if (col != null)
                        relationCondition.Column = col;
                    else
                    {
                        SourceTableRelation.FixedFieldRelationships.RemoveAt(i);
                        continue;
                    }
                }
            }

        }

        /// <summary>
        /// The empty if is evaluated only for its side effects. RefreshActionItemDimensionObject
        /// and IsActionItemFactDimensionRelationValid each set the object state, and &amp;&amp;
        /// means the relation check runs only when the item is not yet added, the name state is OK
        /// and the dimension check passed. Role-playing information is refreshed in every case.
        /// </summary>
        public override void OnBI4NameChanged()
        {
            base.OnBI4NameChanged();
            if (!IsAddedInParentCollection && NameState == CustomizationObjectState.OK && RefreshActionItemDimensionObject() && IsActionItemFactDimensionRelationValid())
            {
            }
            RefreshRolePlayingDimensionsInfo();
        }

        /// <summary>
        /// Only dimensions built from a table, whether custom or overridden, are rebuilt here, and
        /// this happens before the base rebuild. DimensionObject must not be null.
        /// </summary>
        public override void Rebuild()
        {
            if (DimensionObject.CustomizationType == CustomizationType.CustomDimFromTable ||
                DimensionObject.CustomizationType == CustomizationType.CustomOverridenDimFromTable)
                DimensionObject.Rebuild();

            base.Rebuild();
        }

        /// <summary>
        /// Role-playing information only applies to an existing dimension that is not yet added and
        /// whose state is OK or lacks only the fact relation. It lists cube dimensions that use the
        /// same database dimension but are not attached to this measure group. For example, a
        /// dimension used twice on the cube, once already on this measure group, yields one entry.
        /// The property change is raised on every path, including when the value is cleared.
        /// </summary>
        public override void RefreshRolePlayingDimensionsInfo()
        {
            if (!IsAddedInParentCollection && (NameState == CustomizationObjectState.OK || NameState == CustomizationObjectState.Bad_MissingFactDimRelation) && Action == "Existing" && Parent != null && Parent.ParentCubeObject != null)
            {
                List<CubeDimension> lRelatedCubeDims = Parent.ParentCubeObject.Cube.Dimensions.Cast<CubeDimension>()
                    .Where(x => x.DimensionID != null && (x.DimensionID == DimensionObjectAnalyticalID) && !Parent.MeasureGroup.Dimensions.Contains(x.ID)).ToList();
                if (lRelatedCubeDims != null && lRelatedCubeDims.Count > 0)
                {
                    RolePlayingDimensionsInfo = GenerateRolePlayingDimensionsInfoString(lRelatedCubeDims);
                }
                else
                    RolePlayingDimensionsInfo = null;
            }
            else
                RolePlayingDimensionsInfo = null;

            OnPropertyChanged(nameof(RolePlayingDimensionsInfo));
        }

        /// <summary>
        /// Copies translations from an existing use of the same dimension when it can find one, and
        /// otherwise falls back to the base initialization.
        /// </summary>
        protected override void InitializeLanguagesOnCubeDimensionSelected()
        {
            if (!TryMergeTranslationsFromExistingCubeDimension())
                base.InitializeLanguagesOnCubeDimensionSelected();
        }

        /// <summary>
        /// Applies only to "Existing". The search first looks at other CustomFact measure groups of
        /// the same cube, in a fixed order: from-relation items, then custom items, then
        /// many-to-many items. The first deployed item with the same AnalyticalObjectId supplies
        /// the languages. After that the cube dimension's own translations are tried. Any exception
        /// returns false, so the base initialization still runs.
        /// </summary>
        private bool TryMergeTranslationsFromExistingCubeDimension()
        {
            if (Action != "Existing")
                return false;

            try
            {
                //Search for languages in dimensions from measure groups from current cube
                IEnumerable<MeasureGroupObject> measureGroups = Parent.ParentCubeObject.MeasureGroupObjects.Where(x => x != Parent && x.CustomizationType == CustomizationType.CustomFact);
                // Count() enumerates the filtered sequence once just to test whether it is empty.
                if (measureGroups != null && measureGroups.Count() > 0)
                {
                    //From "from relation" dims
                    DimensionActionItemBase match = measureGroups.Where(mg => mg.DimensionActionItemsFromRelation != null)
                                      .SelectMany(x => x.DimensionActionItemsFromRelation)
                                      .FirstOrDefault(d => d.Deploy && d.AnalyticalObjectId == AnalyticalObjectId);
                    if (match != null)
                    {
                        SetLanguagesFromDimensionAction(match);
                        return true;
                    }

                    //From custom dims
                    match = measureGroups.Where(mg => mg.DimensionActionItemsCustom != null)
                                      .SelectMany(x => x.DimensionActionItemsCustom)
                                      .FirstOrDefault(d => d.Deploy && d.AnalyticalObjectId == AnalyticalObjectId);
                    if (match != null)
                    {
                        SetLanguagesFromDimensionAction(match);
                        return true;
                    }

                    //From many-to-many dims
                    match = measureGroups.Where(mg => mg.DimensionActionItemsManyToMany != null)
                                      .SelectMany(x => x.DimensionActionItemsManyToMany)
                                      .FirstOrDefault(d => d.Deploy && d.AnalyticalObjectId == AnalyticalObjectId);
                    if (match != null)
                    {
                        SetLanguagesFromDimensionAction(match);
                        return true;
                    }
                }

                // Looks the cube dimension up by ID. A cube dimension with no translations does
                // not count as a source.
                CubeDimension cubeDimension = Parent.ParentCubeObject.Cube.Dimensions.Find(AnalyticalObjectId);
                if (cubeDimension != null && cubeDimension.Translations != null && cubeDimension.Translations.Count > 0)
                {
                    SetLanguagesFromCubeDimension(cubeDimension);
                    return true;
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads New after Action has changed. An IDimensionObject that is not a DimensionObject
        /// arrives as null in OnExistingActionSelected.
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
            CreateNewDimensionObject(SourceTableRelation.RelatedTable);
        }

        private void OnExistingActionSelected(DimensionObject existingDim = null)
        {
            SetExistingDimensionObject(existingDim);
        }

        /// <summary>
        /// Only clears the relation conditions and does not rebuild them, so the item will fail the
        /// relation check in IsActionItemFactDimensionRelationValid until the conditions are
        /// reloaded.
        /// </summary>
        public void OnExistingDimensionChanged()
        {
            FactDimensionRelation.Clear();
            RefreshBI4Name();
        }

        /// <summary>
        /// The base builds the dimension from the table. Then every relation condition is rebuilt
        /// from scratch, so conditions from an earlier dimension never remain.
        /// </summary>
        internal override void CreateNewDimensionObject(SourceTable table)
        {
            base.CreateNewDimensionObject(table);
            FactDimensionRelation.Clear();

            //Related dimension Relation conditions field type
            if (SourceTableRelation.RelatedFieldRelationships != null)
            {
                foreach (var relatedFieldRelation in SourceTableRelation.RelatedFieldRelationships)
                {
                    // Looks for a warehouse column fed by the related source column's ID. When
                    // there is none, a new attribute is created from the stage main table column
                    // with that ID and added on all areas, and its warehouse column is used.
                    DwhColumnObject co = DimensionObject.DwhDimensionObject.DwhColumns.FirstOrDefault(x => x.StageColumn != null && x.StageColumn != null && x.StageColumn.SourceColumn != null && x.StageColumn.SourceColumn.ID == relatedFieldRelation.RelationColumn.ID);
                    if (co == null)
                    {
                        StageColumnObject sc = DimensionObject.DwhDimensionObject.Stage.MainTable.Columns.FirstOrDefault(x => x.SourceColumn != null && x.SourceColumn.ID == relatedFieldRelation.RelationColumn.ID);
                        DimensionAttributeObject da = new DimensionAttributeObject(DimensionObject, sc, false, true, default(AttributeUsage));
                        DimensionObject.AddDimensionAttributeObjectOnAllAreas(da);
                        co = da.DwhColumn;
                    }

                    // The fact side is found by reference, so a condition whose fact column kept
                    // its deserialized object adds nothing here.
                    StageTableObject table2 = Parent.FactObject.Stage.Tables.FirstOrDefault(x => ReferenceEquals(x.SourceTable, relatedFieldRelation.Column.Parent));
                    StageColumnObject stageColumn = table2 == null ? null : table2.Columns.FirstOrDefault(y => ReferenceEquals(y.SourceColumn, relatedFieldRelation.Column));
                    if (stageColumn != null && co != null)
                    {
                        FactDimensionRelation.AddCondition(new StageColumnItem(stageColumn), co);
                    }
                }
            }

            //Related dimension Relation conditions - type int
            if (SourceTableRelation.RelatedFixedFieldRelationships != null)
            {
                // The constant on the left side of the condition is paired directly with the
                // dimension's warehouse column, creating the attribute first if it is missing.
                foreach (var relatedFixedFieldRelation in SourceTableRelation.RelatedFixedFieldRelationships)
                {
                    DwhColumnObject co = DimensionObject.DwhDimensionObject.DwhColumns.FirstOrDefault(x => x.StageColumn != null && x.StageColumn != null && x.StageColumn.SourceColumn != null && x.StageColumn.SourceColumn.ID == relatedFixedFieldRelation.RelationColumn.ID);
                    if (co == null)
                    {
                        StageColumnObject sc = DimensionObject.DwhDimensionObject.Stage.MainTable.Columns.FirstOrDefault(x => x.SourceColumn != null && x.SourceColumn.ID == relatedFixedFieldRelation.RelationColumn.ID);
                        DimensionAttributeObject da = new DimensionAttributeObject(DimensionObject, sc, false, true, default(AttributeUsage));
                        DimensionObject.AddDimensionAttributeObjectOnAllAreas(da);
                        co = da.DwhColumn;
                    }

                    double column = relatedFixedFieldRelation.Column;
                    if (co != null)
                    {
                        FactDimensionRelation.AddCondition(column, co);
                    }
                }
            }

            //Parent Relation conditions - type int
            if (SourceTableRelation.FixedFieldRelationships != null)
            {
                // Fact column to constant. The stage column is found by reference, and conditions
                // without a matching stage column are skipped.
                foreach (var fixedFieldRelation in SourceTableRelation.FixedFieldRelationships)
                {
                    double relationColumn = fixedFieldRelation.RelationColumn;

                    StageColumnObject stageColumn = Parent.FactObject.Stage.Tables.FirstOrDefault(x => ReferenceEquals(x.SourceTable, fixedFieldRelation.Column.Parent))?.Columns.FirstOrDefault(y => ReferenceEquals(y.SourceColumn, fixedFieldRelation.Column));
                    if (stageColumn != null)
                    {
                        FactDimensionRelation.AddCondition(new StageColumnItem(stageColumn), relationColumn);
                    }
                }
            }
        }

        /// <summary>
        /// After the base binds the chosen dimension, the relation is rebuilt against that
        /// dimension's columns.
        /// </summary>
        public override void SetExistingDimensionObject(DimensionObject existingDimensionObject)
        {
            base.SetExistingDimensionObject(existingDimensionObject);
            ReloadFactDimRelation();
        }

        /// <summary>
        /// Clears the conditions first, so a null dimension, or a dimension that fits neither
        /// branch, leaves the relation empty. Unlike CreateNewDimensionObject, this method never
        /// adds attributes. A dimension column that is not present simply drops that condition.
        /// </summary>
        private void ReloadFactDimRelation()
        {
            FactDimensionRelation.Clear();

            if (DimensionObject != null)
            {
                // For a dimension built from a table, warehouse columns are matched by source
                // column ID, restricted to columns whose parent table ID equals the relation's
                // related table ID.
                if (DimensionObject.CustomizationType == CustomizationType.CustomDimFromTable)
                {
                    //Related dimension Relation conditions field type
                    if (SourceTableRelation.RelatedFieldRelationships != null)
                    {
                        foreach (var relatedFieldRelation in SourceTableRelation.RelatedFieldRelationships)
                        {
                            DwhColumnObject co = DimensionObject.DwhDimensionObject.DwhColumns.FirstOrDefault(x => x.StageColumn != null && x.StageColumn.SourceColumn != null && x.StageColumn.SourceColumn.GetType() == typeof(SourceColumn) && (x.StageColumn.SourceColumn as SourceColumn).ParentTableId == SourceTableRelation.RelatedTableID && x.StageColumn.SourceColumn.ID == relatedFieldRelation.RelationColumn.ID);

                            StageTableObject table2 = Parent.FactObject.Stage.Tables.FirstOrDefault(x => ReferenceEquals(x.SourceTable, relatedFieldRelation.Column.Parent));
                            StageColumnObject stageColumn = table2 == null ? null : table2.Columns.FirstOrDefault(y => ReferenceEquals(y.SourceColumn, relatedFieldRelation.Column));
                            if (stageColumn != null && co != null)
                            {
                                FactDimensionRelation.AddCondition(new StageColumnItem(stageColumn), co);
                            }
                        }
                    }

                    //Related dimension Relation conditions - type int
                    if (SourceTableRelation.RelatedFixedFieldRelationships != null)
                    {
                        foreach (var relatedFixedFieldRelation in SourceTableRelation.RelatedFixedFieldRelationships)
                        {
                            DwhColumnObject co = DimensionObject.DwhDimensionObject.DwhColumns.FirstOrDefault(x => x.StageColumn != null && x.StageColumn.SourceColumn != null && x.StageColumn.SourceColumn.GetType() == typeof(SourceColumn) && (x.StageColumn.SourceColumn as SourceColumn).ParentTableId == SourceTableRelation.RelatedTableID && x.StageColumn.SourceColumn.ID == relatedFixedFieldRelation.RelationColumn.ID);

                            double column = relatedFixedFieldRelation.Column;
                            if (co != null)
                            {
                                FactDimensionRelation.AddCondition(column, co);
                            }
                        }
                    }

                    //Parent Relation conditions - type int
                    if (SourceTableRelation.FixedFieldRelationships != null)
                    {
                        foreach (var fixedFieldRelation in SourceTableRelation.FixedFieldRelationships)
                        {
                            double relationColumn = fixedFieldRelation.RelationColumn;

                            StageColumnObject stageColumn = Parent.FactObject.Stage.Tables.FirstOrDefault(x => ReferenceEquals(x.SourceTable, fixedFieldRelation.Column.Parent))?.Columns.FirstOrDefault(y => ReferenceEquals(y.SourceColumn, fixedFieldRelation.Column));
                            if (stageColumn != null)
                            {
                                FactDimensionRelation.AddCondition(new StageColumnItem(stageColumn), relationColumn);
                            }
                        }
                    }
                }
                else if (DimensionObject.DwhDimensionObject.DWHTableName.ToLowerInvariant() == SourceTableRelation.RelatedTableName.Replace(" ", "").ToLowerInvariant())
                {
                    //Related dimension Relation conditions field type
                    if (SourceTableRelation.RelatedFieldRelationships != null)
                    {
                        foreach (var relatedFieldRelation in SourceTableRelation.RelatedFieldRelationships)
                        {
                            // Compares the warehouse column name with the condition's relation
                            // column name, ignoring case.
                            DwhColumnObject co = DimensionObject.DwhDimensionObject.DwhColumns.FirstOrDefault(x => x.ColumnName.ToLowerInvariant() == relatedFieldRelation.RelationColumnName.ToLowerInvariant());

                            StageTableObject table2 = Parent.FactObject.Stage.Tables.FirstOrDefault(x => ReferenceEquals(x.SourceTable, relatedFieldRelation.Column.Parent));
                            StageColumnObject stageColumn = table2 == null ? null : table2.Columns.FirstOrDefault(y => ReferenceEquals(y.SourceColumn, relatedFieldRelation.Column));
                            if (stageColumn != null && co != null)
                            {
                                FactDimensionRelation.AddCondition(new StageColumnItem(stageColumn), co);
                            }
                        }
                    }

                    //Related dimension Relation conditions - type int
                    if (SourceTableRelation.RelatedFixedFieldRelationships != null)
                    {
                        foreach (var relatedFixedFieldRelation in SourceTableRelation.RelatedFixedFieldRelationships)
                        {
                            // Name matching as above. The constant on the left side is passed
                            // through unchanged.
                            DwhColumnObject co = DimensionObject.DwhDimensionObject.DwhColumns.FirstOrDefault(x => x.ColumnName.ToLowerInvariant() == relatedFixedFieldRelation.RelationColumnName.ToLowerInvariant());

                            double column = relatedFixedFieldRelation.Column;
                            if (co != null)
                            {
                                FactDimensionRelation.AddCondition(column, co);
                            }
                        }
                    }

                    //Parent Relation conditions - type int
                    if (SourceTableRelation.FixedFieldRelationships != null)
                    {
                        foreach (var fixedFieldRelation in SourceTableRelation.FixedFieldRelationships)
                        {
                            double relationColumn = fixedFieldRelation.RelationColumn;

                            // The fact side is matched by reference, just as in the by-ID branch.
                            StageColumnObject stageColumn = Parent.FactObject.Stage.Tables.FirstOrDefault(x => ReferenceEquals(x.SourceTable, fixedFieldRelation.Column.Parent))?.Columns.FirstOrDefault(y => ReferenceEquals(y.SourceColumn, fixedFieldRelation.Column));
                            if (stageColumn != null)
                            {
                                FactDimensionRelation.AddCondition(new StageColumnItem(stageColumn), relationColumn);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns false at the first failed check, leaving that failure's message and state on the
        /// item. The checks run in order: a missing dimension, whether the cube dimension can be
        /// added to the cube, and for "New" the dimension name and whether it can be added to the
        /// database.
        /// </summary>
        private bool RefreshActionItemDimensionObject()
        {
            if (DimensionObject == null)
            {
                RefreshObjectState("Dimension for action item is missing!", CustomizationObjectState.Bad_MissingAnalysisObject);
                return false;
            }

            // The cube dimension is added to the cube when the mode is "New", or "Existing" but
            // not yet on the cube, so those cases are checked for duplication.
            var cubeDim = Parent.ParentCubeObject.FindCubeDimensionOnCube(CubeDimension);
            if (New || (Existing && cubeDim == null))
            {
                string res = Parent.ParentCubeObject.CanAddCubeDimensionToCube(CubeDimension);
                if (res != null)
                {
                    RefreshObjectState(res, CustomizationObjectState.Bad_Duplicated);
                    return false;
                }
            }
            else if (Existing && cubeDim != null && cubeDim.DimensionID != null && DataSource4Customization != null) //Se alege o dimensiune deja existenta pe cub
            {
                //Daca exist este de tip dimensiune din fact
                var dim = DataSource4Customization.AnalysisDatabaseObject.DimensionObjects.Find(x => x.Dimension.ID == cubeDim.DimensionID);
                if (dim != null)
                {
                    if (dim.CustomizationType == CustomizationType.CustomDimFromField || dim.CustomizationType == CustomizationType.CustomDimFromEnum)
                    {
                        string res = Parent.ParentCubeObject.CanAddCubeDimensionToCube(CubeDimension);
                        if (res != null)
                        {
                            RefreshObjectState(res, CustomizationObjectState.Bad_Duplicated);
                            return false;
                        }
                    }
                }
            }

            // The item's name is pushed to the new dimension before its name state is read, so
            // that state reflects the current BI4Name.
            if (DimensionObject != null && New)
            {
                DimensionObject.BI4Name = BI4Name;
                if (DimensionObject.NameState != CustomizationObjectState.OK)
                {
                    RefreshObjectState(DimensionObject.Error, CustomizationObjectState.Bad);
                    return false;
                }

                string res = Parent.ParentCubeObject.Parent.CanAddDimensionToDatabase(DimensionObject.Dimension);
                if (res != null)
                {
                    RefreshObjectState(res, CustomizationObjectState.Bad_Duplicated);
                    // A database duplicate marks both the action item and its dimension, so both
                    // show the same message.
                    DimensionObject.RefreshObjectState(res, CustomizationObjectState.Bad_Duplicated);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Having any relationship condition is enough. Success clears the message with an empty
        /// string and sets OK.
        /// </summary>
        private bool IsActionItemFactDimensionRelationValid()
        {
            if (!FactDimensionRelation.HasAnyRelationshipCondition)
            {
                RefreshObjectState("Relation between dimension and fact is missing!", CustomizationObjectState.Bad_MissingFactDimRelation);
                return false;
            }
            else
            {
                RefreshObjectState("", CustomizationObjectState.OK);
                return true;
            }
        }

        /// <summary>
        /// After deselecting, a "New" item gets a fresh dimension object built from the related
        /// table. Any other mode drops the dimension object.
        /// </summary>
        public void DeselectActionItemWithoutDimensionObject()
        {
            Deselect();

            if (Action == "New")
                CreateNewDimensionObject(SourceTableRelation.RelatedTable);
            else
                DimensionObject = null;
        }

        /// <summary>
        /// The parent first removes this item while leaving its dimension in place, then the base
        /// deselection runs.
        /// </summary>
        public override void DeselectDimensionActionItem()
        {
            Parent.RemoveDimensionActionItemLeaveDimension(this);
            base.DeselectDimensionActionItem();
        }

        /// <summary>
        /// On success the mode becomes "Existing" through the field, so neither Action nor the New
        /// and Existing flags raise change notifications.
        /// </summary>
        public override void SelectDimensionActionItem()
        {
            try
            {
                base.SelectDimensionActionItem();

                _action = "Existing";
            }
            catch (ArgumentException)
            {
                //Dimension already added on cube
                Deploy = false;
                DeselectDimensionActionItem();

                CreateNewDimensionObject(SourceTableRelation.RelatedTable);
            }

        }

        /// <summary>
        /// Lets bindings on New and Existing re-read both flags after Action changes.
        /// </summary>
        private void RefreshAction()
        {
            OnPropertyChanged(nameof(New));
            OnPropertyChanged(nameof(Existing));
        }
    }
}
