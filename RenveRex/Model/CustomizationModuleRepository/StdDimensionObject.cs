/*
 * Connects a standard dimension, defined by a module and its locked wizard layout, to its Analysis
 * Services Dimension, its attribute and hierarchy objects and its DWH stage tables. After JSON
 * deserialization the restored attributes and hierarchies are re-attached to the Dimension, and
 * custom children from a stored overridden dimension are merged onto the standard one. It converts
 * the dimension to a custom overridden single-table dimension by pruning to the module's locked
 * layout and rebuilding stage tables, columns, relations and the dimension index. It converts back
 * to standard by reloading the analytical dimension from the module. The parent-collection
 * notifications call the base class implementation through cached dynamic methods.
 */
using RenveRex.Model.CustomizationModuleRepository.SourceStructures;
using RenveRex.Data.Module;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.StdLockedStructures;
using RenveRex.Model.Enums;
using Microsoft.AnalysisServices;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace RenveRex.Model.CustomizationModuleRepository
{
    /// <summary>
    /// A DimensionObject whose standard shape comes from DimensionModule. Most module-based methods
    /// do nothing, or return null, when DimensionModule is null.
    /// </summary>
    public class StdDimensionObject : DimensionObject
    {
        /// <summary>
        /// Lazily built callers used by the two notification overrides at the end of the class.
        /// They are cached per instance, not shared between instances.
        /// </summary>
        private DynamicMethod _baseOnAnalyticalComponentAddedInParentCollection;
        private DynamicMethod _baseOnAnalyticalComponentRemovedFromParentCollection;


        /// <summary>
        /// Excluded from JSON, so it must be assigned again after deserialization before any
        /// module-based method can do real work.
        /// </summary>
        [JsonIgnore]
        public RenveRex.Data.Module.DimensionModule DimensionModule { get; set; }

        #region Dynamic Methods

        /// <summary>
        /// Builds on first use a static dynamic method taking one
        /// CustomizationObjectNamedComponentBase and returning void. It calls that type's public
        /// instance OnAnalyticalComponentAddedInParentCollection with a non-virtual call.
        /// </summary>
        [JsonIgnore]
        private DynamicMethod BaseOnAnalyticalComponentAddedInParentCollection
        {
            get
            {
                if (_baseOnAnalyticalComponentAddedInParentCollection == null)
                {
                    // GetMethod takes the MethodInfo as seen from
                    // CustomizationObjectNamedComponentBase. Emitting a call to that exact method
                    // handle is what fixes which implementation runs.
                    var baseOnAnalyticalComponentAddedInParentCollection = typeof(CustomizationObjectNamedComponentBase).GetMethod("OnAnalyticalComponentAddedInParentCollection",
                           BindingFlags.Public | BindingFlags.Instance);
                    // Owning the dynamic method by CustomizationObjectNamedComponentBase gives the
                    // emitted IL the same member access as code written inside that type.
                    _baseOnAnalyticalComponentAddedInParentCollection = new DynamicMethod("OnAnalyticalComponentAddedInParentCollection", typeof(void), new[] { typeof(CustomizationObjectNamedComponentBase) },
                           typeof(CustomizationObjectNamedComponentBase));
                    var emitGET = _baseOnAnalyticalComponentAddedInParentCollection.GetILGenerator();
                    emitGET.Emit(OpCodes.Ldarg, 0);
                    // OpCodes.Call, unlike Callvirt, does not dispatch through the vtable. The
                    // base implementation runs even though this class overrides the method, so the
                    // override does not call itself over and over.
                    emitGET.EmitCall(OpCodes.Call, baseOnAnalyticalComponentAddedInParentCollection, null);
                    emitGET.Emit(OpCodes.Ret);
                }

                // Later calls reuse the cached method instead of emitting IL again.
                return _baseOnAnalyticalComponentAddedInParentCollection;
            }
        }

        /// <summary>
        /// Counterpart of the property above for OnAnalyticalComponentRemovedFromParentCollection,
        /// built the same way and cached in its own field.
        /// </summary>
        [JsonIgnore]
        private DynamicMethod BaseOnAnalyticalComponentRemovedFromParentCollection
        {
            get
            {
                if (_baseOnAnalyticalComponentRemovedFromParentCollection == null)
                {
                    var baseOnAnalyticalComponentRemovedFromParentCollection = typeof(CustomizationObjectNamedComponentBase).GetMethod("OnAnalyticalComponentRemovedFromParentCollection",
                           BindingFlags.Public | BindingFlags.Instance);
                    _baseOnAnalyticalComponentRemovedFromParentCollection = new DynamicMethod("OnAnalyticalComponentRemovedFromParentCollection", typeof(void), new[] { typeof(CustomizationObjectNamedComponentBase) },
                           typeof(CustomizationObjectNamedComponentBase));
                    var emitGET = _baseOnAnalyticalComponentRemovedFromParentCollection.GetILGenerator();
                    emitGET.Emit(OpCodes.Ldarg, 0);
                    // Argument 0 is the object passed in by Invoke, which is the
                    // StdDimensionObject itself.
                    emitGET.EmitCall(OpCodes.Call, baseOnAnalyticalComponentRemovedFromParentCollection, null);
                    emitGET.Emit(OpCodes.Ret);
                }

                return _baseOnAnalyticalComponentRemovedFromParentCollection;
            }
        }

        #endregion

        /// <summary>
        /// Parameterless constructor used by Newtonsoft.Json. The object is only half ready until
        /// SetPropertiesAfterJsonDeserialization runs.
        /// </summary>
        [JsonConstructor]
        public StdDimensionObject()
        {
        }

        #region Contructor

        /// <summary>
        /// Wraps an existing Analysis Services Dimension. All initialization is left to the base
        /// constructor.
        /// </summary>
        public StdDimensionObject(Dimension dim, CustomizationAnalysisDatabase parentDatabase) : base(dim, parentDatabase)
        {
        }

        #endregion

        #region JSON Deserialization

        /// <summary>
        /// Rebuilds links that JSON cannot carry. The analytical object takes back the ID and name.
        /// The stage tables are restored. Each restored attribute and hierarchy is re-added to the
        /// analytical Dimension collections if it was marked as added and is not already there.
        /// DimensionAttributes is used without a null check, while the custom attribute and
        /// hierarchy lists are checked.
        /// </summary>
        public override void SetPropertiesAfterJsonDeserialization()
        {
            //Set Object Id
            if (this.ID != null)
                this.AnalyticalObject.ID = this.ID;

            this.AnalyticalObject.Name = this.BI4Name;

            //DWH Properties
            try
            {
                // A null argument while restoring the stage tables is rethrown as a new
                // ArgumentNullException. Any other exception passes through unchanged.
                this.DwhDimensionObject.SetStageTableObjectsAfterDeserialization();
            }
            catch (ArgumentNullException e)
            {
                throw new ArgumentNullException(e.Message);
            }

            foreach (DimensionAttributeObject dimAttObject in DimensionAttributes)
            {
                dimAttObject.SetPropertiesAfterJsonDeserialization();
                if (dimAttObject.IsAddedInParentCollection)
                {
                    // The check is by the analytical ID, so running the restore twice does not add
                    // an attribute to the Dimension twice.
                    if (!this.Dimension.Attributes.Contains(dimAttObject.AnalyticalObjectId))
                        this.Dimension.Attributes.Add(dimAttObject.DimensionAttribute);
                }

                // The name is refreshed after the attribute may have been re-added, so it is
                // computed with the attribute in place.
                dimAttObject.RefreshBI4Name();
            }

            if (this.CustomDimensionAttributes != null)
            {
                foreach (DimensionAttributeObject dimAttObject in CustomDimensionAttributes)
                {

                    dimAttObject.SetPropertiesAfterJsonDeserialization();
                    if (dimAttObject.IsAddedInParentCollection)
                    {
                        if (!this.Dimension.Attributes.Contains(dimAttObject.AnalyticalObjectId))
                            this.Dimension.Attributes.Add(dimAttObject.DimensionAttribute);
                    }

                    dimAttObject.RefreshBI4Name();
                }
            }

            // Hierarchies get the same re-add check as attributes, but no name refresh.
            if (this.DimensionHierarchies != null)
            {
                foreach (DimensionHierarchyObject dimHierarchy in this.DimensionHierarchies)
                {
                    dimHierarchy.SetPropertiesAfterJsonDeserialization();

                    if (dimHierarchy.IsAddedInParentCollection)
                        if (!this.Dimension.Hierarchies.Contains(dimHierarchy.AnalyticalObjectId))
                            this.Dimension.Hierarchies.Add(dimHierarchy.Hierarchy);
                }
            }
        }

        /// <summary>
        /// Keeps the standard attributes of this dimension and takes custom children from a stored
        /// overridden JSON dimension. Only attributes that the JSON copy marks as key or Standard
        /// survive. The DWH object is taken from the JSON copy, and the JSON copy's custom
        /// attributes and custom or combined hierarchies are added. Example: this has K, A and C;
        /// JSON has K (key), A (Standard), C and D (both CustomDimAttribute). C is removed here and
        /// then C and D are added back from JSON.
        /// </summary>
        public void AddCustomChildObjectsFromOverridenJsonDim(StdDimensionObject jsonDim)
        {
            //Delete NonStd Child objects 
            List<DimensionAttributeObject> jsonDimAttributes = jsonDim
                                                                .DimensionAttributes
                                                                .Where(x => x.DimensionAttribute.Usage == AttributeUsage.Key || x.CustomizationType == CustomizationType.Standard)
                                                                .ToList();

            // Walks backwards because removing an item shifts the later indexes of
            // DimensionAttributes. A forward loop would skip the element after each removal.
            for (int i = this.DimensionAttributes.Count - 1; i >= 0; i--)
            {
                DimensionAttributeObject dimAttObject = this.DimensionAttributes[i];
                if (!jsonDimAttributes.Any(x => x.AnalyticalObjectId == dimAttObject.AnalyticalObjectId))
                    this.RemoveDimensionAttributeObjectOnAllAreas(dimAttObject);
            }

            // The JSON dimension's DWH object replaces this one's and is re-parented to this
            // dimension, so its later rebuild works against this object's attributes.
            this.DwhDimensionObject = jsonDim.DwhDimensionObject;
            this.DwhDimensionObject.Parent = this;

            //Match existing dim attributes with dwh colummns
            foreach (DimensionAttributeObject dimAtt in this.DimensionAttributes)
            {
                // Each surviving attribute takes the DWH column of its JSON counterpart before the
                // columns are cleared and rebuilt below. Attributes with no counterpart keep their
                // current column.
                DimensionAttributeObject jsonDimAtt = jsonDimAttributes.FirstOrDefault(x => x.AnalyticalObjectId == dimAtt.AnalyticalObjectId);
                if (jsonDimAtt != null)
                    dimAtt.DwhColumn = jsonDimAtt.DwhColumn;
            }

            // The column list is emptied before the custom attributes are added and
            // RebuildDwhDimension runs. The rebuild therefore works only from the attributes now
            // attached.
            this.DwhDimensionObject.ClearAllDwhColumns();

            // jsonDim.DimensionAttributes is read without a null check, unlike the two JSON lists
            // handled after it.
            foreach (DimensionAttributeObject dimAttObject in jsonDim.DimensionAttributes.Where(x => x.CustomizationType == CustomizationType.CustomDimAttribute))
            {
                this.AddAttributeObjectFromOverridenJsonDim(dimAttObject);
            }

            if (jsonDim.CustomDimensionAttributes != null)
            {
                foreach (DimensionAttributeObject dimAttObject in jsonDim.CustomDimensionAttributes.Where(x => x.CustomizationType == CustomizationType.CustomDimAttributeCustom))
                    this.AddCustomAttributeObjectFromOverridenJsonDim(dimAttObject);
            }

            // Runs after the ordinary and custom attributes are attached and before the
            // hierarchies are added.
            this.DwhDimensionObject.RebuildDwhDimension();

            // Custom hierarchies are handled before combined ones, and both run after all
            // attributes are in place, because their levels are bound by looking up this
            // dimension's attributes.
            if (jsonDim.DimensionHierarchies != null)
            {
                foreach (DimensionHierarchyObject dimHierarchy in jsonDim.DimensionHierarchies.Where(x => x.CustomizationType == CustomizationType.CustomDimHierarchy))
                    this.AddCustomHierarchyObjectFromOverridenJsonDim(dimHierarchy);

                foreach (DimensionHierarchyObject dimHierarchy in jsonDim.DimensionHierarchies.Where(x => x.CustomizationType == CustomizationType.CombinedDimHierarchy))
                {
                    this.AddCombinedHierarchyObjectFromOverridenJsonDim(dimHierarchy);
                }
            }
            // The customization type is copied last, once the merge is complete.
            this.CustomizationType = jsonDim.CustomizationType;
        }

        /// <summary>
        /// Restores one custom attribute from the overridden JSON and parents it to this dimension.
        /// It is added only when it has a DWH column with a stage column, and it is added to the
        /// analytical dimension exactly when that stage column has UseOnAnalysis set. Otherwise it
        /// is not attached at all, though its name is still refreshed.
        /// </summary>
        private void AddAttributeObjectFromOverridenJsonDim(DimensionAttributeObject dimAttObject)
        {
            //Set Object Id
            dimAttObject.SetPropertiesAfterJsonDeserialization();

            //DWH Properties
            dimAttObject.Parent = this;

            if (dimAttObject.DwhColumn != null && dimAttObject.DwhColumn.StageColumn != null)
            {
                if (dimAttObject.DwhColumn.StageColumn.UseOnAnalysis)
                    this.AddDimensionAttributeObject(dimAttObject, true);
                else
                    this.AddDimensionAttributeObject(dimAttObject, false);
            }

            dimAttObject.RefreshBI4Name();
        }

        /// <summary>
        /// Unlike ordinary custom attributes, an attribute of type CustomDimAttributeCustom is
        /// always added to the custom attribute list, whether or not it has a DWH column.
        /// </summary>
        private void AddCustomAttributeObjectFromOverridenJsonDim(DimensionAttributeObject dimAttObject)
        {
            //Set Object Id
            dimAttObject.SetPropertiesAfterJsonDeserialization();

            //DWH Properties
            dimAttObject.Parent = this;

            this.AddCustomDimensionAttributeObject(dimAttObject);

            dimAttObject.RefreshBI4Name();
        }

        /// <summary>
        /// If this dimension already has a hierarchy with the same ID, its levels are replaced by
        /// the JSON levels, rebound to this dimension's attribute objects. Otherwise the JSON
        /// hierarchy object itself is adopted.
        /// </summary>
        private void AddCustomHierarchyObjectFromOverridenJsonDim(DimensionHierarchyObject jsonDimHierarchy)
        {
            jsonDimHierarchy.SetPropertiesAfterJsonDeserialization();
            DimensionHierarchyObject dimHierarchy = this.DimensionHierarchies.FirstOrDefault(x => x.AnalyticalObjectId == jsonDimHierarchy.AnalyticalObjectId);

            // The existing hierarchy object is kept so references to it stay valid. Only its level
            // list is rebuilt.
            if (dimHierarchy != null)
            {
                dimHierarchy.HierarchyLevels.Clear();

                foreach (DimensionHierarchyLevelObject jsonLevel in jsonDimHierarchy.HierarchyLevels)
                {

                    // The ordinary attributes are searched first and the custom attributes second.
                    // A level whose source attribute is in neither list is dropped.
                    DimensionAttributeObject hierarchyAttribute = this.DimensionAttributes.FirstOrDefault(x => x.AnalyticalObjectId == jsonLevel.SourceAttributeObject.AnalyticalObjectId);
                    if (hierarchyAttribute != null)
                    {
                        // Rebinding replaces the deserialized copy of the attribute with the live
                        // instance owned by this dimension.
                        jsonLevel.SourceAttributeObject = hierarchyAttribute;
                        jsonLevel.Parent = dimHierarchy;
                        dimHierarchy.AddHierarchyLevelObject(jsonLevel);
                    }
                    else
                    {
                        // CustomDimensionAttributes is searched here without a null check.
                        hierarchyAttribute = this.CustomDimensionAttributes.FirstOrDefault(x => x.AnalyticalObjectId == jsonLevel.SourceAttributeObject.AnalyticalObjectId);
                        if (hierarchyAttribute != null)
                        {
                            jsonLevel.SourceAttributeObject = hierarchyAttribute;
                            jsonLevel.Parent = dimHierarchy;
                            dimHierarchy.AddHierarchyLevelObject(jsonLevel);
                        }
                    }
                }                
            }
            else
            {
                // A JSON hierarchy with no match is adopted whole. Its levels keep the attribute
                // references they had after deserialization.
                jsonDimHierarchy.Parent = this;
                this.AddDimensionHierarchyObject(jsonDimHierarchy);
            }
        }

        /// <summary>
        /// Adds the custom levels of a combined hierarchy into the matching existing hierarchy and
        /// leaves its standard levels as they are. A combined hierarchy with no match in this
        /// dimension is ignored.
        /// </summary>
        private void AddCombinedHierarchyObjectFromOverridenJsonDim(DimensionHierarchyObject jsonDimHierarchy)
        {
            DimensionHierarchyObject dimHierarchy = this.DimensionHierarchies.FirstOrDefault(x => x.AnalyticalObjectId == jsonDimHierarchy.AnalyticalObjectId);

            if (dimHierarchy != null)
            {
                // The JSON index is used as the insert position. Example: JSON levels Year
                // (Standard), Quarter (custom), Month (Standard) on an existing Year, Month gives
                // Year, Quarter, Month.
                for (int index = 0; index < jsonDimHierarchy.HierarchyLevels.Count; index++)
                {
                    DimensionHierarchyLevelObject jsonLevel = jsonDimHierarchy.HierarchyLevels[index];

                    // Standard levels are skipped because the existing hierarchy already holds
                    // them.
                    if (jsonLevel.CustomizationType == Enums.CustomizationType.Standard)
                        continue;

                    jsonLevel.SetPropertiesAfterJsonDeserialization();

                    DimensionAttributeObject hierarchyAttribute = this.DimensionAttributes.FirstOrDefault(x => x.AnalyticalObjectId == jsonLevel.SourceAttributeObject.AnalyticalObjectId);
                    if (hierarchyAttribute != null)
                    {
                        jsonLevel.SourceAttributeObject = hierarchyAttribute;
                        jsonLevel.Parent = dimHierarchy;
                        // Levels backed by ordinary attributes are inserted at their JSON
                        // position.
                        dimHierarchy.AddHierarchyLevelObjectInsertAtIndex(jsonLevel, index);
                    }
                    else
                    {
                        hierarchyAttribute = this.CustomDimensionAttributes.FirstOrDefault(x => x.AnalyticalObjectId == jsonLevel.SourceAttributeObject.AnalyticalObjectId);
                        if (hierarchyAttribute != null)
                        {
                            jsonLevel.SourceAttributeObject = hierarchyAttribute;
                            jsonLevel.Parent = dimHierarchy;
                            // Levels backed by custom attributes are appended at the end, not
                            // inserted at their JSON index.
                            dimHierarchy.AddHierarchyLevelObject(jsonLevel);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Converts to the custom overridden single-table form using the module's WizardLocked
        /// layout. Without a module nothing changes.
        /// </summary>
        public void ChangeFromStdToCustomOverriden()
        {
            if (this.DimensionModule != null)
            {
                WizardLockedDimFromTable wizardLockedDim = this.DimensionModule.WizardLocked;

                this.ChangeFromStdToCustomOverridenDimensionFromSingleTable(wizardLockedDim);
            }
        }

        /// <summary>
        /// Converts back to standard only when a module is set. Without one, even CustomizationType
        /// is left unchanged.
        /// </summary>
        public void ReturnFromCustomOverridenToStd()
        {
            if (this.DimensionModule != null)
            {
                this.ChangeFromCustomOverridenDimensionFromTableToStd();
            }
        }

        /// <summary>
        /// Prunes the dimension to the locked layout and rebuilds it from the locked stage tables.
        /// Steps: detach the Analysis Services source and caching, drop hierarchies, levels and
        /// non-key attributes not named by the lock, then clear the DWH columns and stage tables.
        /// Each locked table is then re-added, the first one found in the data source initializing
        /// the dimension. Custom-expression attributes are moved to the custom list, level bindings
        /// are refreshed and the dimension index is rebuilt. Parent and its data source must not be
        /// null.
        /// </summary>
        private void ChangeFromStdToCustomOverridenDimensionFromSingleTable(WizardLockedDimFromTable wizardLockedDim)
        {
            //Init Single Table Dim
            DwhDimensionSingleTableObject dwhTableObject = this.DwhDimensionObject as DwhDimensionSingleTableObject;

            //Remove sources from Dimension
            this.Dimension.Source = null;
            // The source is cleared along with proactive caching.
            this.Dimension.ProactiveCaching = null;

            //Remove Hierarchies not included in wizard locked dimension
            for (int i = this.DimensionHierarchies.Count - 1; i >= 0; i--)
            {
                // Iterates backwards because removal shifts later indexes, both for hierarchies
                // and for the nested level loop.
                DimensionHierarchyObject dimHierarchyObject = this.DimensionHierarchies[i];
                WizardLockedDimensionHierarchy lockedHierarchyObject = wizardLockedDim.LockedAnalyticalHierarchies.FirstOrDefault(x => x.HierarchyId == dimHierarchyObject.AnalyticalObjectId);

                if (lockedHierarchyObject == null)
                {                    
                    this.RemoveDimensionHierarchyObject(dimHierarchyObject);
                }
                else
                {
                    //Remove HierarchyLevels not included in wizard locked dimension                    
                    for (int j = dimHierarchyObject.HierarchyLevels.Count - 1; j >= 0; j--)
                    {
                        DimensionHierarchyLevelObject dimHierarchyLevel = dimHierarchyObject.HierarchyLevels[j];

                        // A locked hierarchy keeps only the levels whose IDs appear in its
                        // LevelIds.
                        if (!lockedHierarchyObject.LevelIds.Contains(dimHierarchyLevel.AnalyticalObjectId))
                            dimHierarchyObject.RemoveHierarchyLevelObject(dimHierarchyLevel);
                    }
                }
            }

            //Remove Attribute not included in wizard locked dimension
            for (int i = this.DimensionAttributes.Count - 1; i >= 0; i--)
            {
                DimensionAttributeObject dimAttObject = this.DimensionAttributes[i];

                // Key attributes are always kept, even when the lock does not list them.
                if (dimAttObject.DimensionAttribute.Usage == AttributeUsage.Key) continue;

                if (!wizardLockedDim.LockedAnalyticalAttributes.Select(x => x.AttributeId).Contains(dimAttObject.AnalyticalObjectId))
                    this.RemoveDimensionAttributeObject(dimAttObject, false);
            }
                        

            // Clearing the DWH columns and stage tables first means the MainTable check below
            // starts from null, so the first locked table that resolves initializes the dimension.
            this.DwhDimensionObject.ClearAllDwhColumns();
            (this.DwhDimensionObject as DwhDimensionSingleTableObject).Stage.Tables.Clear();

            // Locked tables are processed in list order. A table whose ID is not among the data
            // source's SourceTables is skipped, and the next one that resolves becomes the main
            // table.
            foreach (WizardLockedStageTable lockedTable in wizardLockedDim.LockedStageTables)
            {
                SourceTable sourceTable = Parent
                                            .CustomizationDataSource
                                            .SourceTables
                                            .FirstOrDefault(x => x.ID == lockedTable.LockedTableId);

                if (sourceTable != null)
                {
                    // Only the first resolved table goes through the initializing path. Every
                    // later table is added as an extra table with its relations.
                    if ((this.DwhDimensionObject as DwhDimensionSingleTableObject).Stage.MainTable == null)
                        this.InitializeOverridenDimensionFromLockedTable(sourceTable, lockedTable, wizardLockedDim);
                    else
                        this.AddLockedTable(sourceTable, lockedTable, wizardLockedDim);
                }
            }

            #region Add Custom Dim Attributes
            // Selects locked attributes backed by a custom stage column that has a non-empty DWH
            // view expression. Those are moved to the custom list below.
            List<WizardLockedDimensionAttribute> customAttributes = wizardLockedDim
                                                                    .LockedAnalyticalAttributes
                                                                    .Where(x => x.LockedStageColumn != null
                                                                        && x.LockedStageColumn.IsCustom
                                                                        && x.LockedStageColumn.CustomDwhViewExpression != null
                                                                        && x.LockedStageColumn.CustomDwhViewExpression != string.Empty)
                                                                    .ToList();

            foreach (WizardLockedDimensionAttribute customAtt in customAttributes)
            {
                DimensionAttributeObject dimAttributeObject = this.DimensionAttributes.FirstOrDefault(x => x.AnalyticalObjectId == customAtt.AttributeId);

                if (dimAttributeObject != null)
                {
                    WizardLockedColumn customAttLockedColumn = customAtt.LockedStageColumn;

                    // Moving the attribute from DimensionAttributes to CustomDimensionAttributes
                    // keeps it in only one of the two lists.
                    this.DimensionAttributes.Remove(dimAttributeObject);

                    // The new DWH column is built from the locked column's name, data type and
                    // NotNull flag. It replaces the column that the table step may have bound
                    // earlier.
                    DwhColumnObject dwhColumn = new DwhColumnObject(customAttLockedColumn.LockedColumnName, customAttLockedColumn.DataType, false, customAttLockedColumn.NotNull);
                    dimAttributeObject.DwhColumn = dwhColumn;

                    dimAttributeObject.DwhColumn.SetIsNullAndNullIfForView(customAttLockedColumn.IsNull, customAttLockedColumn.NullIf);
                    dimAttributeObject.CustomSqlViewExpression = customAttLockedColumn.CustomDwhViewExpression;
                    dimAttributeObject.CustomSqlDataType = customAttLockedColumn.DataType;
                    // Tagged CustomDimAttributeCustom, the same type
                    // AddCustomChildObjectsFromOverridenJsonDim later selects from
                    // CustomDimensionAttributes.
                    dimAttributeObject.CustomizationType = CustomizationType.CustomDimAttributeCustom;
                    dimAttributeObject.CanBeRemovedFromDimension = customAtt.CanBeRemovedFromDimension;

                    this.CustomDimensionAttributes.Add(dimAttributeObject);
                }
            }
            #endregion

            // Runs after attributes have been pruned and moved between lists, so each level's
            // source attribute and each hierarchy's customization type are worked out from the
            // final attribute set.
            foreach (DimensionHierarchyObject dimHierarchy in this.DimensionHierarchies)
            {
                foreach (DimensionHierarchyLevelObject dimHierarchyLevel in dimHierarchy.HierarchyLevels)
                {
                    dimHierarchyLevel.SetAnalyticalSourceAttribute();
                }
                dimHierarchy.RefreshHierarchyCustomizationType();
            }

            //Initialize KeyColumns in DwhTableDimensionObject and Datasource, CompanyId Attributes
            this.InitDimIndexForStdOverridenDimension();

            this.CustomizationType = CustomizationType.CustomOverridenDimFromTable;
        }

        /// <summary>
        /// Restores the standard shape from the module's analytical dimension. Custom attributes,
        /// all hierarchies and all non-key attributes are dropped from this Dimension, and the
        /// module's hierarchies and non-key attributes are added in. The wrapper objects are then
        /// reloaded and the key attribute is rebound to the table's primary key column.
        /// CustomizationType becomes Standard even when no analytical dimension can be loaded.
        /// </summary>
        private void ChangeFromCustomOverridenDimensionFromTableToStd()
        {
            Microsoft.AnalysisServices.Dimension analyticalDimension = this.GetAnalyticalDimensionFromModule();

            if (analyticalDimension != null)
            {
                // The custom attribute list is only cleared, not set to null, so later code can
                // keep adding to it.
                if (this.CustomDimensionAttributes != null && this.CustomDimensionAttributes.Count > 0)
                    this.CustomDimensionAttributes.Clear();

                this.Dimension.Hierarchies.Clear();

                // Backwards removal with RemoveAt keeps the remaining indexes valid. Key
                // attributes stay so the dimension keeps its key.
                for (int i = this.Dimension.Attributes.Count - 1; i >= 0; i--)
                {
                    DimensionAttribute dimAttribute = this.Dimension.Attributes[i];
                    if (dimAttribute.Usage == AttributeUsage.Key) continue;

                    this.Dimension.Attributes.RemoveAt(i);
                }

                int hierarchyIndex = 0;
                // After a successful Add the same index is read again. The loop moves on only when
                // the module dimension's collection shrinks or CanAdd refuses the item, which is
                // then stepped over.
                while (hierarchyIndex < analyticalDimension.Hierarchies.Count)
                {
                    Microsoft.AnalysisServices.Hierarchy analHierarchy = analyticalDimension.Hierarchies[hierarchyIndex];
                    if (Dimension.Hierarchies.CanAdd(analHierarchy, out string _))
                        this.Dimension.Hierarchies.Add(analHierarchy);
                    else
                        hierarchyIndex++;
                }

                int attributeIndex = 0;
                // Key attributes are stepped over because this Dimension kept its own. Non-key
                // attributes are added without a CanAdd check, and the index again advances only
                // on a skip.
                while (attributeIndex < analyticalDimension.Attributes.Count)
                {
                    Microsoft.AnalysisServices.DimensionAttribute analyticalAttribute = analyticalDimension.Attributes[attributeIndex];

                    if (analyticalAttribute.Usage == AttributeUsage.Key)
                        attributeIndex++;
                    else
                        this.Dimension.Attributes.Add(analyticalAttribute);
                }

                // The attribute objects are reloaded before the hierarchy objects, so hierarchy
                // levels can find their attributes.
                this.ReloadAttributeObjectsFromAnalyticalDimension();
                this.ReloadHierarchyObjectsFromAnalysisDimension();
                //Inicalize KeyColumns in DwhTableDimensionObject

                if (this.DwhDimensionObject.TablePrimaryKey != null)
                {
                    // The key attribute object takes TablePrimaryKey as its DWH column. Without a
                    // primary key its column is left as it is.
                    DimensionAttributeObject dimAttObj = this.DimensionAttributes
                                                                .FirstOrDefault(x => x.DimensionAttribute == this.KeyAttribute);

                    if (dimAttObj != null)
                        dimAttObj.DwhColumn = this.DwhDimensionObject.TablePrimaryKey;
                }
            }

            this.CustomizationType = Enums.CustomizationType.Standard;
        }

        /// <summary>
        /// Returns the last Table script the module gives for this dimension's data version. It
        /// returns null when there is no module, no data source version, no script list, or when
        /// the last script is null or empty.
        /// </summary>
        public string GetStdCreateTableScriptFromModule()
        {
            // Starting from string.Empty lets the final check turn the no-module case into null
            // too.
            string fieldValue = string.Empty;

            if (this.DimensionModule != null)
            {
                DataVersion moduleDataVersion = this.CollectDataVersionForModuleScripts();
                if (moduleDataVersion != null)
                {
                    var moduleScriptObjects = this.DimensionModule.GetModuleExecutionScriptObjects(ModuleScriptType.Table, moduleDataVersion);

                    // Only the last script is kept. Example: scripts "A" then "B" give "B", and an
                    // empty list gives null from LastOrDefault.
                    if (moduleScriptObjects != null)
                        fieldValue = moduleScriptObjects
                            .Select(x => x.Script)
                            .LastOrDefault();

                }
                else
                    return null;
            }

            // A null from LastOrDefault is not equal to string.Empty and is returned as null
            // anyway, so callers only ever see null or a non-empty script.
            if (fieldValue == string.Empty)
                return null;
            else
                return fieldValue;
        }

        /// <summary>
        /// Same as the Table variant, but asks the module for View scripts.
        /// </summary>
        public string GetStdViewScriptFromModule()
        {
            string fieldValue = string.Empty;

            if (this.DimensionModule != null)
            {
                DataVersion moduleDataVersion = this.CollectDataVersionForModuleScripts();
                if (moduleDataVersion != null)
                {
                    var moduleScriptObjects = this.DimensionModule.GetModuleExecutionScriptObjects(ModuleScriptType.View, moduleDataVersion);
                    if (moduleScriptObjects != null)
                        fieldValue = moduleScriptObjects
                            .Select(x => x.Script)
                            .LastOrDefault();
                }
                else
                    return null;
            }

            if (fieldValue == string.Empty)
                return null;
            else
                return fieldValue;
        }

        /// <summary>
        /// Same as the Table variant, but asks the module for Load scripts.
        /// </summary>
        public string GetStdLoadScriptFromModule()
        {
            string fieldValue = string.Empty;

            if (this.DimensionModule != null)
            {
                DataVersion moduleDataVersion = this.CollectDataVersionForModuleScripts();
                if (moduleDataVersion != null)
                {
                    var moduleScriptObjects = this.DimensionModule.GetModuleExecutionScriptObjects(ModuleScriptType.Load, moduleDataVersion);
                    if (moduleScriptObjects != null)
                        fieldValue = moduleScriptObjects
                            .Select(x => x.Script)
                            .LastOrDefault();
                }
                else
                    return null;
            }

            if (fieldValue == string.Empty)
                return null;
            else
                return fieldValue;
        }

        /// <summary>
        /// Loads from the module the Analysis Services dimension named like this one. It returns
        /// null without a module or a data source version.
        /// </summary>
        public Microsoft.AnalysisServices.Dimension GetAnalyticalDimensionFromModule()
        {
            Microsoft.AnalysisServices.Dimension analyticalObject = null;

            if (this.DimensionModule != null)
            {
                DataVersion moduleDataVersion = this.CollectDataVersionForModuleScripts();

                if (moduleDataVersion != null)
                {
                    // The language comes from the parent data source instance. If any link in that
                    // chain is null, the string "1033" is used instead.
                    string language = this.Parent != null && this.Parent.CustomizationDataSource != null && this.Parent.CustomizationDataSource.Instance != null &&
                         this.Parent.CustomizationDataSource.Instance.Language != null ? this.Parent.CustomizationDataSource.Instance.Language : "1033";

                    // The lookup is by this Dimension's Name, so the module dimension must carry
                    // the same name.
                    analyticalObject = this.DimensionModule.LoadAnalyticalObject(this.Dimension.Name, moduleDataVersion, language);

                }
                else
                    return null;


            }

            return analyticalObject;
        }

        /// <summary>
        /// Returns the result of Clone() on the module's DataVersion, or null when that copy has no
        /// DataSourceVersion. DimensionModule is used without a null check, so callers must make
        /// sure it is set.
        /// </summary>
        public DataVersion CollectDataVersionForModuleScripts()
        {
            DataVersion moduleDataVersion = DimensionModule.DataVersion.Clone();

            if (moduleDataVersion.DataSourceVersion != null)
                return moduleDataVersion;
            else
                return null;
        }

        /// <summary>
        /// Adds the first resolved locked table to the stage as its main table and binds its locked
        /// columns. A locked column whose source ID matches no stage column is ignored. Attributes
        /// are matched through the locked attribute list, and columns with no locked attribute
        /// become new attributes.
        /// </summary>
        private void InitializeOverridenDimensionFromLockedTable(SourceTable sourceTable, WizardLockedStageTable lockedTable, WizardLockedDimFromTable lockedDim)
        {
            // The stage columns are created by AddTableToStage, using the stage decimal precision
            // from the parent data source instance.
            StageTableObject stageTable = (this.DwhDimensionObject as DwhDimensionSingleTableObject).Stage.AddTableToStage(sourceTable, DwhDimensionObject.DwhObjectType, Parent.CustomizationDataSource.Instance.DecimalPrecisionStage, false);
            stageTable.IsLocked = lockedTable.IsLocked;

            foreach (WizardLockedColumn lockedColumn in lockedTable.LockedColumns)
            {
                // Columns are matched by the source column ID. Stage columns without a source
                // column are never matched.
                StageColumnObject stageCol = stageTable.Columns
                                                .FirstOrDefault(x => x.SourceColumn != null && x.SourceColumn.ID == lockedColumn.LockedColumnSourceId);

                if (stageCol != null)
                {
                    // Every matched column is marked as used, and its lock and analysis flags come
                    // from the locked column.
                    stageCol.IsFrameworkLocked = lockedColumn.IsLocked;
                    stageCol.Use = true;
                    stageCol.UseOnAnalysis = lockedColumn.UseOnAnalysis;
                    if (lockedColumn.CustomDwhViewExpression != null)
                        stageCol.CustomSqlViewExpression = lockedColumn.CustomDwhViewExpression;


                    DwhColumnObject dwhCol = new DwhColumnObject(stageCol, lockedColumn.LockedColumnName, false);
                    // The locked attribute is found by comparing its LockedStageColumn with == to
                    // this same locked column object.
                    WizardLockedDimensionAttribute lockedAtt = lockedDim.LockedAnalyticalAttributes.Find(x => (x.LockedStageColumn != null && x.LockedStageColumn == lockedColumn));

                    if (lockedAtt != null)
                    {
                        // For a locked attribute, the DWH column is added to the list directly,
                        // and the existing attribute object, if still present, is rebound to it.
                        // That object is not added again to any collection here.
                        this.DwhDimensionObject.DwhColumns.Add(dwhCol);

                        DimensionAttributeObject dimAttObj = this.DimensionAttributes                                                                    .FirstOrDefault(x => x.AnalyticalObjectId == lockedAtt.AttributeId);
                        if (dimAttObj != null)
                        {
                            dimAttObj.DwhColumn = dwhCol;
                            dimAttObj.DwhColumn.NotNull = lockedColumn.NotNull;
                            dimAttObj.DwhColumn.SetIsNullAndNullIfForView(lockedColumn.IsNull, lockedColumn.NullIf);
                            dimAttObj.CustomizationType = CustomizationType.CustomDimAttribute;

                        }
                    }
                    else
                    {
                        // With no locked attribute, a new attribute object is built from the stage
                        // column and then attached, to all areas when UseOnAnalysis is set and
                        // otherwise without analysis.
                        DimensionAttributeObject dimAttObj = new DimensionAttributeObject(this, stageCol, false, true);
                        dimAttObj.DwhColumn = dwhCol;
                        dimAttObj.DwhColumn.NotNull = lockedColumn.NotNull;
                        dimAttObj.DwhColumn.SetIsNullAndNullIfForView(lockedColumn.IsNull, lockedColumn.NullIf);

                        if (stageCol.UseOnAnalysis)
                            this.AddDimensionAttributeObjectOnAllAreas(dimAttObj);
                        else
                            this.AddDimensionAttributeObject(dimAttObj, false);

                        dimAttObj.CustomizationType = CustomizationType.CustomDimAttribute;
                    }
                }                
            }

            // The company and data source ID attributes are set up once, after the main table's
            // columns are in place.
            this.InitCompanyDataSourceIdAttributes();
        }

        /// <summary>
        /// Adds one more locked table to the stage, binds its columns as the main-table step does,
        /// then builds its relations to tables already in the stage. Unlike the main-table step, an
        /// existing locked attribute is also re-added here, to all areas or without analysis
        /// according to UseOnAnalysis.
        /// </summary>
        private void AddLockedTable(SourceTable sourceTable, WizardLockedStageTable lockedTable, WizardLockedDimFromTable lockedDim)
        {
            StageTableObject stageTable = (this.DwhDimensionObject as DwhDimensionSingleTableObject).Stage.AddTableToStage(sourceTable, DwhDimensionObject.DwhObjectType, Parent.CustomizationDataSource.Instance.DecimalPrecisionStage, false);
            stageTable.IsLocked = lockedTable.IsLocked;

            #region Add Columns
            foreach (WizardLockedColumn lockedColumn in lockedTable.LockedColumns)
            {
                StageColumnObject stageCol = stageTable.Columns
                                                .FirstOrDefault(x => x.SourceColumn != null && x.SourceColumn.ID == lockedColumn.LockedColumnSourceId);

                if (stageCol != null)
                {
                    stageCol.IsFrameworkLocked = lockedColumn.IsLocked;
                    stageCol.Use = true;
                    stageCol.UseOnAnalysis = lockedColumn.UseOnAnalysis;
                    if (lockedColumn.CustomDwhViewExpression != null)
                    {
                        stageCol.CustomSqlViewExpression = lockedColumn.CustomDwhViewExpression;
                    }


                    DwhColumnObject dwhCol = new DwhColumnObject(stageCol, lockedColumn.LockedColumnName, false);
                    WizardLockedDimensionAttribute lockedAtt = lockedDim.LockedAnalyticalAttributes.Find(x => (x.LockedStageColumn != null && x.LockedStageColumn == lockedColumn));

                    // Locked attribute lookup and binding mirror
                    // InitializeOverridenDimensionFromLockedTable.
                    if (lockedAtt != null)
                    {
                        this.DwhDimensionObject.DwhColumns.Add(dwhCol);

                        DimensionAttributeObject dimAttObj = this.DimensionAttributes
                                                                    .FirstOrDefault(x => x.AnalyticalObjectId == lockedAtt.AttributeId);
                        if (dimAttObj != null)
                        {
                            dimAttObj.DwhColumn = dwhCol;
                            dimAttObj.DwhColumn.NotNull = lockedColumn.NotNull;
                            dimAttObj.DwhColumn.SetIsNullAndNullIfForView(lockedColumn.IsNull, lockedColumn.NullIf);

                            // The UseOnAnalysis flag was just copied from the locked column, so
                            // that column decides how the attribute is attached.
                            if (stageCol.UseOnAnalysis)
                                this.AddDimensionAttributeObjectOnAllAreas(dimAttObj);
                            else
                                this.AddDimensionAttributeObject(dimAttObj, false);

                            dimAttObj.CustomizationType = CustomizationType.CustomDimAttribute;
                        }
                    }
                    else
                    {
                        DimensionAttributeObject dimAttObj = new DimensionAttributeObject(this, stageCol, false, true);
                        dimAttObj.DwhColumn = dwhCol;
                        dimAttObj.DwhColumn.NotNull = lockedColumn.NotNull;
                        dimAttObj.DwhColumn.SetIsNullAndNullIfForView(lockedColumn.IsNull, lockedColumn.NullIf);

                        if (stageCol.UseOnAnalysis)
                            this.AddDimensionAttributeObjectOnAllAreas(dimAttObj);
                        else
                            this.AddDimensionAttributeObject(dimAttObj, false);

                        dimAttObj.CustomizationType = CustomizationType.CustomDimAttribute;
                    }
                }
            }
            #endregion

            #region Add Relations
            // A relation is built only when its related table is already in the stage. Because
            // tables are added in LockedStageTables order, a relation to a table listed later is
            // skipped.
            foreach (WizardLockedRelation lockedRelation in lockedTable.LockedTableRelations)
            {
                // The cast to StageTableObject with ?. makes stage entries of other ISqlTable
                // types, or without a source table, simply fail to match.
                StageTableObject stageRelTable = (this.DwhDimensionObject as DwhDimensionSingleTableObject)
                                                        .Stage
                                                        .Tables
                                                        .FirstOrDefault(x => (x as StageTableObject)?.SourceTable?.ID == lockedRelation.RelatedTableID) as StageTableObject;

                if (stageRelTable != null)
                {
                    bool lockedRelationIsLocked = lockedRelation.IsLocked;
                    // The relation points at the related stage table and takes the join type and
                    // lock flag of the locked relation. Every condition added gets the same lock
                    // flag.
                    StageTableRelation<ISqlTable, StageColumnObject> stageTableRelation = new StageTableRelation<ISqlTable, StageColumnObject>(stageRelTable, lockedRelation.JoinType);
                    stageTableRelation.IsLocked = lockedRelationIsLocked;

                    if (lockedRelation.RelatedFieldRelationships != null)
                    {
                        // Column-to-column conditions. Column is a source column ID on this table
                        // and RelationColumn a source column ID on the related table. If either
                        // side is not found, the condition is skipped.
                        foreach (RelationCondition<int, int> condition in lockedRelation.RelatedFieldRelationships)
                        {
                            StageColumnObject fromCol = stageTable
                                                            .Columns
                                                            .FirstOrDefault(x => x.SourceColumn != null && x.SourceColumn.ID == condition.Column);
                            StageColumnObject relCol = stageRelTable.Columns.FirstOrDefault(x => x.SourceColumn != null && x.SourceColumn.ID == condition.RelationColumn);
                            if (fromCol != null && relCol != null)
                                stageTableRelation.AddCondition(fromCol, relCol, lockedRelationIsLocked);
                        }
                    }
                    // Conditions comparing a fixed double value with a column of the related
                    // table.
                    if (lockedRelation.RelatedFixedFieldRelationships != null)
                    {
                        foreach (RelationCondition<double, int> condition in lockedRelation.RelatedFixedFieldRelationships)
                        {
                            StageColumnObject relCol = stageRelTable
                                                            .Columns
                                                            .FirstOrDefault(x => x.SourceColumn != null && x.SourceColumn.ID == condition.RelationColumn);

                            if (relCol != null)
                                stageTableRelation.AddCondition(condition.Column, relCol, lockedRelationIsLocked);
                        }
                    }
                    // Conditions comparing a column of this table with a fixed double value.
                    if (lockedRelation.FixedFieldRelationships != null)
                    {
                        foreach (RelationCondition<int, double> condition in lockedRelation.FixedFieldRelationships)
                        {
                            StageColumnObject fromCol = stageTable
                                                            .Columns
                                                            .FirstOrDefault(x => x.SourceColumn != null && x.SourceColumn.ID == condition.Column);

                            if (fromCol != null)
                                stageTableRelation.AddCondition(fromCol, condition.RelationColumn, lockedRelationIsLocked);
                        }
                    }
                    // Conditions comparing a fixed string value with a column of the related
                    // table.
                    if (lockedRelation.RelatedStringFieldRelationships != null)
                    {
                        foreach (RelationCondition<string, int> condition in lockedRelation.RelatedStringFieldRelationships)
                        {

                            StageColumnObject relCol = stageRelTable
                                                            .Columns
                                                            .FirstOrDefault(x => x.SourceColumn != null && x.SourceColumn.ID == condition.RelationColumn);

                            if (relCol != null)
                                stageTableRelation.AddCondition(condition.Column, relCol, lockedRelationIsLocked);
                        }
                    }
                    // Conditions comparing a column of this table with a fixed string value.
                    if (lockedRelation.FixedStringFieldRelationships != null)
                    {
                        foreach (RelationCondition<int, string> condition in lockedRelation.FixedStringFieldRelationships)
                        {
                            StageColumnObject fromCol = stageTable
                                                            .Columns
                                                            .FirstOrDefault(x => x.SourceColumn != null && x.SourceColumn.ID == condition.Column);

                            if (fromCol != null)
                                stageTableRelation.AddCondition(fromCol, condition.RelationColumn, lockedRelationIsLocked);

                        }
                    }

                    // The relation is attached to the newly added table even when none of its
                    // conditions could be resolved.
                    stageTable.AddTableRelation(stageTableRelation);
                }
            }
            #endregion
        }

        /// <summary>
        /// Rebuilds the DWH dimension index from the module's locked index columns, then adds the
        /// company and data source ID columns. DimensionModule and its WizardLocked must be set.
        /// </summary>
        public void InitDimIndexForStdOverridenDimension()
        {
            //Reset
            this.DwhDimensionObject.DimensionIndex = new Index<DwhColumnObject>();

            foreach (WizardLockedColumn indexColumn in this.DimensionModule.WizardLocked.DimensionIndexColumns)
            {
                // Index columns are matched by DWH column name, first in the ordinary attributes
                // and then in the custom ones. A name that matches neither is skipped, and the key
                // columns follow DimensionIndexColumns order.
                DimensionAttributeObject dimAttObject = this.DimensionAttributes.FirstOrDefault(x => x.DwhColumn != null && x.DwhColumn.ColumnName == indexColumn.LockedColumnName);
                if (dimAttObject == null)
                    dimAttObject = this.CustomDimensionAttributes.FirstOrDefault(x => x.DwhColumn != null && x.DwhColumn.ColumnName == indexColumn.LockedColumnName);


                if (dimAttObject != null)
                    this.DwhDimensionObject.AddColumnToDimIndexKeyColumns(dimAttObject.DwhColumn);
            }

            // Runs after the locked columns, once the index holds them.
            this.DwhDimensionObject.AddCompanyIdDataSourceIdToDimensionIndexKeyColumns();

        }

        #endregion

        /// <summary>
        /// Runs the base class notification through the non-virtual dynamic method, passing this as
        /// the only argument. Any exception from building or invoking it is caught and discarded,
        /// so the notification never fails its caller.
        /// </summary>
        public override void OnAnalyticalComponentAddedInParentCollection()
        {
            try
            {
                this.BaseOnAnalyticalComponentAddedInParentCollection.Invoke(null, new object[] { this });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same pattern as the added notification, for removal from the parent collection, and it
        /// also discards any exception.
        /// </summary>
        public override void OnAnalyticalComponentRemovedFromParentCollection()
        {
            try
            {
                this.BaseOnAnalyticalComponentRemovedFromParentCollection.Invoke(null, new object[] { this });
            }
            catch (Exception)
            {
            }
        }
    }
}
