/*
 * Models a cube dimension built from a stage column that is copied onto the fact table, and keeps
 * its fact column, its dimension object and its measure-group, cube and database registrations
 * consistent. The constructor and JSON deserialization both end in SetDimensionObject, which binds
 * an existing dimension object or creates a fact-table-related one whose ID is BI4Name or a
 * generated one. Most overrides branch on whether the bound dimension's customization type is
 * CustomDimFromOtherColumn: they handle that degenerate case here and delegate the rest to the
 * base class. Three overrides reach ancestor implementations through lazily emitted dynamic
 * methods instead of ordinary base calls.
 */
using RenveRex.Model.Enums;
using Microsoft.AnalysisServices;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Security.Policy;
using System.Windows;

namespace RenveRex.Model.CustomizationModuleRepository
{
    public class CubeDimensionObjectFromOtherColumn : CubeDimensionObjectFromFieldBase
    {
        private DynamicMethod _baseSetAnalyticalObjectNameOnBI4NameChanged;
        /// <summary>
        /// Emits, on first use, a static method that runs a non-virtual IL call to the
        /// OnBI4NameChanged found on CustomizationObjectNamedComponentBase. This runs that class's
        /// implementation on this instance and skips any override declared between it and this
        /// class, which a plain base call would not skip. The result is cached per instance and
        /// kept out of JSON.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore] private DynamicMethod BaseSetAnalyticalObjectNameOnBI4NameChanged
        {
            get
            {
                if (_baseSetAnalyticalObjectNameOnBI4NameChanged == null)
                {
                    MethodInfo baseMethod = typeof(CustomizationObjectNamedComponentBase).GetMethod(nameof(OnBI4NameChanged), BindingFlags.Instance | BindingFlags.Public);
                    // The dynamic method takes the instance as its only argument, so callers
                    // invoke it with a null target and pass this in the argument array.
                    _baseSetAnalyticalObjectNameOnBI4NameChanged = new DynamicMethod(nameof(OnBI4NameChanged), typeof(void), new[] { typeof(CustomizationObjectNamedComponentBase) }, typeof(CustomizationObjectNamedComponentBase));
                    ILGenerator il = _baseSetAnalyticalObjectNameOnBI4NameChanged.GetILGenerator();
                    il.Emit(OpCodes.Ldarg_0);
                    il.EmitCall(OpCodes.Call, baseMethod, null);
                    il.Emit(OpCodes.Ret);
                }
                return _baseSetAnalyticalObjectNameOnBI4NameChanged;
            }
        }
        /// <summary>
        /// Serialized fact-table column for this dimension. OnBI4NameChanged keeps its ColumnName
        /// equal to ColumnOnFactName until the object is added to its parent collection.
        /// </summary>
        public DwhColumnObject DwhColumnOnFact { get; set; }

        private DynamicMethod _baseDeselectDimensionActionItem;
        /// <summary>
        /// Same emitted non-virtual call, here to DeselectDimensionActionItem as found on
        /// CubeDimensionObjectBase. It runs once the override below has rebound the dimension
        /// object.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore] private DynamicMethod BaseDeselectDimensionActionItem
        {
            get
            {
                if (_baseDeselectDimensionActionItem == null)
                {
                    MethodInfo baseMethod = typeof(CubeDimensionObjectBase).GetMethod(nameof(DeselectDimensionActionItem), BindingFlags.Instance | BindingFlags.Public);
                    _baseDeselectDimensionActionItem = new DynamicMethod(nameof(DeselectDimensionActionItem), typeof(void), new[] { typeof(CubeDimensionObjectBase) }, typeof(CubeDimensionObjectBase));
                    ILGenerator il = _baseDeselectDimensionActionItem.GetILGenerator();
                    il.Emit(OpCodes.Ldarg_0);
                    il.EmitCall(OpCodes.Call, baseMethod, null);
                    il.Emit(OpCodes.Ret);
                }
                return _baseDeselectDimensionActionItem;
            }
        }

        private DynamicMethod _baseSetPropertiesAfterJsonDeserialization;
        /// <summary>
        /// Same emitted non-virtual call, to SetPropertiesAfterJsonDeserialization as found on
        /// CubeDimensionObjectBase, so the ancestor restores its state before this class looks up
        /// its dimension.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore] private DynamicMethod BaseSetPropertiesAfterJsonDeserialization
        {
            get
            {
                if (_baseSetPropertiesAfterJsonDeserialization == null)
                {
                    MethodInfo baseMethod = typeof(CubeDimensionObjectBase).GetMethod(nameof(SetPropertiesAfterJsonDeserialization), BindingFlags.Instance | BindingFlags.Public);
                    _baseSetPropertiesAfterJsonDeserialization = new DynamicMethod(nameof(SetPropertiesAfterJsonDeserialization), typeof(void), new[] { typeof(CubeDimensionObjectBase) }, typeof(CubeDimensionObjectBase));
                    ILGenerator il = _baseSetPropertiesAfterJsonDeserialization.GetILGenerator();
                    il.Emit(OpCodes.Ldarg_0);
                    il.EmitCall(OpCodes.Call, baseMethod, null);
                    il.Emit(OpCodes.Ret);
                }
                return _baseSetPropertiesAfterJsonDeserialization;
            }
        }

        /// <summary>
        /// Leaves every member unset for the JSON serializer; SetPropertiesAfterJsonDeserialization
        /// completes the object afterwards.
        /// </summary>
        [Newtonsoft.Json.JsonConstructor]
        public CubeDimensionObjectFromOtherColumn()
        {
        }

        public CubeDimensionObjectFromOtherColumn(MeasureGroupObject parent, StageColumnObject stageColumn, DimensionObject existingDim, CustomizationType customizationType = CustomizationType.CustomDimFromOtherColumn) : base(parent, stageColumn, customizationType)
        {
            // The fact column and BI4Name must exist before SetDimensionObject: with a null
            // existingDim it creates a new dimension object that uses BI4Name as its ID and takes
            // DwhColumnOnFact.
            DwhColumnOnFact = new DwhColumnObject(StageColumn, ColumnOnFactName, StageColumn.DataType, true);
            BI4Name = Utils.GenerateNameForCubeDimensionFromOtherColumn(StageColumn);

            SetDimensionObject(existingDim);
        }

        public override void OnBI4NameChanged()
        {
            //might throw on invalid characters
            try
            {
                // Exceptions thrown inside a dynamically invoked method arrive wrapped in
                // TargetInvocationException, so the filter below tests the inner exception. Only
                // ArgumentException is handled; any other exception propagates.
                BaseSetAnalyticalObjectNameOnBI4NameChanged.Invoke(null, new object[] { this });
            }
            catch (TargetInvocationException ex) when (ex.InnerException is ArgumentException)
            {
                RefreshObjectState(ex.InnerException.Message, CustomizationObjectState.Bad_Invalid);
                RefreshRolePlayingDimensionsInfo();
                return;
            }

            // Validation runs only while the object is not yet in its parent collection. Each
            // check returns null on success and a message on failure.
            if (!IsAddedInParentCollection)
            {
                DwhColumnOnFact.ColumnName = ColumnOnFactName;
                if (DimensionObject != null)
                {
                    string errorMsg = string.Empty;
                    // The shared Date dimension keeps its own name, so only the measure-group
                    // conflict check applies to it.
                    if (DimensionObject.AnalyticalObjectId == "Date")
                    {
                        errorMsg = Parent.CanAddMeasureGroupDimensionToMeasureGroup(CubeDimension);
                        if (errorMsg != null)
                        {
                            RefreshObjectState(errorMsg, CustomizationObjectState.Bad_Duplicated);
                        }
                    }
                    else
                    {
                        // The new name goes to the dimension object first. Its own NameState
                        // decides whether the duplicate checks run at all.
                        DimensionObject.BI4Name = BI4Name;
        
                        if (DimensionObject.NameState != CustomizationObjectState.OK)
                        {
                            RefreshObjectState(DimensionObject.Error, CustomizationObjectState.Bad_Invalid);
                        }
                        else
                        {
                            // Checks run from narrowest to widest scope: measure group, then cube,
                            // then database. The first message found marks the object
                            // Bad_Duplicated and stops the chain.
                            errorMsg = Parent.CanAddDegenerateMeasureGroupDimensionToMeasureGroup(CubeDimension);
                            if (errorMsg != null)
                            {
                                RefreshObjectState(errorMsg, CustomizationObjectState.Bad_Duplicated);
                            }
                            else
                            {
                                errorMsg = Parent.ParentCubeObject.CanAddCubeDimensionToCube(CubeDimension);
                                if (errorMsg != null)
                                {
                                    RefreshObjectState(errorMsg, CustomizationObjectState.Bad_Duplicated);
                                }
                                else
                                {
                                    errorMsg = Parent.ParentCubeObject.Parent.CanAddDimensionToDatabase(DimensionObject.Dimension);
                                    if (errorMsg != null)
                                    {
                                        RefreshObjectState(errorMsg, CustomizationObjectState.Bad_Duplicated);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Runs whether or not any check failed; only the invalid-name path above returns
            // early, after doing the same refresh itself.
            RefreshRolePlayingDimensionsInfo();
        }

        public override void RebuildMeasureGroupAttributes()
        {
            // For its own degenerate dimension, rebuilds the measure-group attributes from
            // scratch. If no measure-group dimension has this AnalyticalObjectId, nothing changes.
            if (DimensionObject.CustomizationType == CustomizationType.CustomDimFromOtherColumn)
            {
                var measureDimension = Parent.MeasureGroup.Dimensions.Find(AnalyticalObjectId);
                if (measureDimension != null)
                {
                    (measureDimension as DegenerateMeasureGroupDimension).Attributes.Clear();
                    foreach (CubeAttribute cubeAttr in CubeDimension.Attributes)
                    {
                        var attribute = cubeAttr.Attribute;
                        // Only key attributes become granularity attributes; all others are
                        // dropped by the Clear above.
                        if (attribute.Usage == AttributeUsage.Key)
                        {
                            var mgAttr = (measureDimension as DegenerateMeasureGroupDimension).Attributes.Add(attribute.ID);
                            mgAttr.Type = MeasureGroupAttributeType.Granularity;
                            // The key column points at the fact table named Schema + "_" +
                            // DWHTableName, so schema "dbo" and table "Sales" give "dbo_Sales",
                            // with the column type converted from the stage column's data type.
                            mgAttr.KeyColumns.Add(new DataItem(Parent.FactObject.Schema + "_" + Parent.FactObject.DWHTableName, ColumnOnFactName,
                                                               Utils.ConvertToOleDbTypeFactColumns(DwhColumnOnFact.StageColumn.DataType)));
                        }
                    }
                }
            }
            else
                base.RebuildMeasureGroupAttributes();
        }

        public override DwhColumnObject GenerateDwhColumnOnFact()
        {
            // Only the degenerate case reuses the stored column; any other bound dimension lets
            // the base class build the fact column.
            if (DimensionObject.CustomizationType == CustomizationType.CustomDimFromOtherColumn)
                return DwhColumnOnFact;
            else
            {
                return base.GenerateDwhColumnOnFact();
            }
        }

        public override ViewColumn GenerateInsertSelectColumnOnFact(string alias = "")
        {
            if (DimensionObject.CustomizationType == CustomizationType.CustomDimFromOtherColumn)
            {
                // Maps the fact column ColumnOnFactName to the view column name generated from the
                // stage column, under the given alias.
                var columnNameOnDTW = Utils.GenerateFactViewColumnName(StageColumn);
                return new ViewColumn(DwhObjectType.Fact, ColumnOnFactName, columnNameOnDTW, alias, false);

            }
            else return base.GenerateInsertSelectColumnOnFact();
        }

        public override void SelectDimensionActionItem()
        {
            try
            {
                // Nothing is selected unless the name passed validation.
                if (NameState == CustomizationObjectState.OK)
                {
                    this.InitializeLanguagesOnCubeDimensionSelected();

                    //Select measuregroupdimension for this case
                    if (DimensionObject.CustomizationType == CustomizationType.CustomDimFromOtherColumn)
                    {
                        Parent.AddDegenerateDimensionActionItem(this);
                    }
                    else
                    {
                        // The cube dimension is bound as AnalyticalModelComponent only when the
                        // cube already contains one with this ID.
                        var cubeDim = Parent.ParentCubeObject.Cube.Dimensions.Find(CubeDimension.ID);
                        if (cubeDim != null)
                            AnalyticalModelComponent = cubeDim;

                        Parent.AddDimensionActionItem(this);
                    }
                }
            }
            catch (ArgumentException)
            {
                // An ArgumentException during selection turns off Deploy and rolls the selection
                // back through the deselect path.
                Deploy = false;
                DeselectDimensionActionItem();
            }
        }

        public override void DeselectDimensionActionItem()
        {
            DimensionObject dimObject = null;
            // Date keeps its dimension and only leaves the transactional collection; the existing
            // Date dimension object is looked up again and rebound.
            if (DimensionObjectAnalyticalID == "Date")
            {
                // We will not delete the dimension, but we will remove it from transactional dimensions collection
                this.Parent.RemoveDimensionActionItemLeaveDimension(this);

                // Try to get Date dimension from list of dimensions. If it does not exist, it should be created
                dimObject = this.DataSource4Customization.AnalysisDatabaseObject.DimensionObjects.FirstOrDefault(x => x.Dimension.ID == "Date");
            }
            else
            {
                this.Parent.RemoveDimensionActionItem(this);

                // The lookup ID matches the one SetDimensionObject would give a new object, so an
                // existing dimension object is reused when present.
                var dimObjectID = !string.IsNullOrWhiteSpace(BI4Name) ? BI4Name : Utils.GenerateIDForDimensionsFromOtherColumn(StageColumn);
                dimObject = this.DataSource4Customization.AnalysisDatabaseObject.DimensionObjects.FirstOrDefault(x => x.Dimension.ID == dimObjectID);

                // Called while the old dimension object is still bound, before SetDimensionObject
                // replaces it.
                DeleteScriptsAndConfigFile(DimensionObjectAnalyticalID);
            }

            // A null result from either lookup makes SetDimensionObject create a fresh dimension
            // object.
            SetDimensionObject(dimObject);

            BaseDeselectDimensionActionItem.Invoke(null, new object[] { this });
        }

        protected override void DeleteScriptsAndConfigFile(string dimensionId)
        {
            string instanceFolderPath = Parent?.ParentCubeObject?.Parent?.CustomizationDataSource?.Instance?.InstancePath;
            // Stops quietly if any link in the parent chain to the instance path is missing, or no
            // ID is given.
            if (instanceFolderPath == null || dimensionId == null) return;
            // Files are kept while any cube still references the dimension.
            if (!Parent.ParentCubeObject.Parent.IsDimensionReferencedInAnyCube(dimensionId))
            {
                var pathToAllAnalyticalScripts = Path.Combine(instanceFolderPath, "5 Cubes (SSAS)");
                var pathToAllWizardFiles = Path.Combine(instanceFolderPath, "6 Wizard");
                try
                {
                    // For ID "Customer" this is "<instance>\5 Cubes (SSAS)\Customer.dim". A
                    // failure here skips the wizard file too, and the catch below ignores every
                    // error.
                    string fileName = Path.Combine(pathToAllAnalyticalScripts, @dimensionId + ".dim");
                    if (File.Exists(fileName))
                        File.Delete(fileName);
                    fileName = Path.Combine(pathToAllWizardFiles, @dimensionId + ".bi4dim");
                    if (File.Exists(fileName))
                        File.Delete(fileName);
                }
                catch (Exception)
                {
                }
            }
        }

        public override void SetPropertiesAfterJsonDeserialization()
        {
            // The ancestor's restore runs first; the dimension lookup below reads
            // DimensionObjectAnalyticalID.
            BaseSetPropertiesAfterJsonDeserialization.Invoke(null, new object[] { this });

            DimensionObject dim = Parent.ParentCubeObject.Parent.DimensionObjects.FirstOrDefault(d => d.AnalyticalObjectId == DimensionObjectAnalyticalID);
            // When no database dimension has the stored ID, a new dimension object is created and
            // this object is deselected.
            if (dim != null)
            {
                SetDimensionObjectAfterJsonDeserialization(dim);
            }
            else
            {
                SetDimensionObject(null);
                Deselect();
            }
            RefreshBI4Name();
        }

        /// <summary>
        /// A null argument creates a new dimension object with ID BI4Name, or a generated ID when
        /// BI4Name is blank or whitespace.
        /// </summary>
        protected override void SetDimensionObject(DimensionObject dimObj)
        {
            if (dimObj != null)
            {
                DimensionObject = dimObj;
            }
            else
            {
                var dimObjectID = !string.IsNullOrWhiteSpace(BI4Name) ? BI4Name : Utils.GenerateIDForDimensionsFromOtherColumn(StageColumn);
                CreateNewDimensionObject(dimObjectID);
            }
        }

        internal override void CreateNewDimensionObject(string id)
        {
            // Without a data source the current DimensionObject stays unchanged, and may stay
            // null.
            if (DataSource4Customization != null)
                DimensionObject = new DimensionObjectFactTableRelated(DataSource4Customization.AnalysisDatabaseObject, Parent, DwhColumnOnFact, id,
                    this.DataSource4Customization.AvailableLanguages, this.CustomizationType);
        }
    }
}
