/*
 * Represents a cube dimension built from a stage column and attached to a measure group, either as
 * its own degenerate dimension stored in a fact column or by reusing an existing dimension object.
 * The constructor creates the fact column, generates the name and binds a dimension. Most
 * overrides branch on whether the bound dimension's CustomizationType is CustomDimFromOtherColumn;
 * if it is, they handle the fact column, the fact view column and the degenerate measure group
 * attributes themselves, and otherwise they defer to the base class. Three ancestor
 * implementations are called non-virtually through lazily built DynamicMethods, so this class's
 * overrides can run that exact ancestor logic and then add their own steps.
 */
using RenveRex.Model.Enums;
using Microsoft.AnalysisServices;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace RenveRex.Model.CustomizationModuleRepository
{
    public class DimensionActionItemFromOtherColumn : DimensionActionItemFromField
    {
        #region Fields

        /// <summary>
        /// Caches for the emitted base-call methods, each built on first access and reused
        /// afterwards.
        /// </summary>
        private DynamicMethod _baseSetAnalyticalObjectNameOnBI4NameChanged;
        private DynamicMethod _baseDeselectDimensionActionItem;
        private DynamicMethod _baseSetPropertiesAfterJsonDeserialization;

        #endregion

        #region Properties

        /// <summary>
        /// Fact table column that holds the stage column's value for an owned dimension. It is
        /// created in the constructor under ColumnOnFactName and renamed in OnBI4NameChanged.
        /// </summary>
        public DwhColumnObject DwhColumnOnFact { get; set; }

        /// <summary>
        /// Emits a method that loads the instance argument and uses OpCodes.Call, not Callvirt, on
        /// CustomizationObjectNamedComponentBase.OnBI4NameChanged. That runs the implementation
        /// declared on that type and skips any override between it and this class. The type is
        /// passed as owner, and Invoke is given a null target because the method is static, with
        /// the instance passed as its argument.
        /// </summary>
        [JsonIgnore]
        private DynamicMethod BaseSetAnalyticalObjectNameOnBI4NameChanged
        {
            get
            {
                if (_baseSetAnalyticalObjectNameOnBI4NameChanged == null)
                {
                    MethodInfo mi = typeof(CustomizationObjectNamedComponentBase).GetMethod("OnBI4NameChanged",
                        BindingFlags.Public | BindingFlags.Instance);
                    _baseSetAnalyticalObjectNameOnBI4NameChanged = new DynamicMethod("OnBI4NameChanged",
                        typeof(void), new[] { typeof(CustomizationObjectNamedComponentBase) },
                        typeof(CustomizationObjectNamedComponentBase));
                    ILGenerator ilgen1 = _baseSetAnalyticalObjectNameOnBI4NameChanged.GetILGenerator();
                    ilgen1.Emit(OpCodes.Ldarg, 0);
                    ilgen1.EmitCall(OpCodes.Call, mi, null);
                    ilgen1.Emit(OpCodes.Ret);
                }


                return _baseSetAnalyticalObjectNameOnBI4NameChanged;
            }
        }

        /// <summary>
        /// Same technique for DimensionActionItemBase.DeselectDimensionActionItem, used at the end
        /// of this class's deselect override.
        /// </summary>
        [JsonIgnore]
        private DynamicMethod BaseDeselectDimensionActionItem
        {
            get
            {
                if (_baseDeselectDimensionActionItem == null)
                {
                    var mi = typeof(DimensionActionItemBase).GetMethod("DeselectDimensionActionItem",
                        BindingFlags.Public | BindingFlags.Instance);
                    _baseDeselectDimensionActionItem = new DynamicMethod("DeselectDimensionActionItem",
                        typeof(void), new[] { typeof(DimensionActionItemBase) }, typeof(DimensionActionItemBase));
                    ILGenerator ilgen1 = _baseDeselectDimensionActionItem.GetILGenerator();
                    ilgen1.Emit(OpCodes.Ldarg, 0);
                    ilgen1.EmitCall(OpCodes.Call, mi, null);
                    ilgen1.Emit(OpCodes.Ret);
                }

                return _baseDeselectDimensionActionItem;
            }
        }

        /// <summary>
        /// Same technique for DimensionActionItemBase.SetPropertiesAfterJsonDeserialization, used
        /// before the dimension binding is restored.
        /// </summary>
        [JsonIgnore]
        private DynamicMethod BaseSetPropertiesAfterJsonDeserialization
        {
            get
            {
                if (_baseSetPropertiesAfterJsonDeserialization == null)
                {
                    MethodInfo mi =
                        typeof(DimensionActionItemBase).GetMethod("SetPropertiesAfterJsonDeserialization",
                            BindingFlags.Public | BindingFlags.Instance);
                    _baseSetPropertiesAfterJsonDeserialization = new DynamicMethod(
                        "SetPropertiesAfterJsonDeserialization",
                        typeof(void), new[] { typeof(DimensionActionItemBase) }, typeof(DimensionActionItemBase));
                    ILGenerator ilgen1 = _baseSetPropertiesAfterJsonDeserialization.GetILGenerator();
                    ilgen1.Emit(OpCodes.Ldarg, 0);
                    ilgen1.EmitCall(OpCodes.Call, mi, null);
                    ilgen1.Emit(OpCodes.Ret);
                }

                return _baseSetPropertiesAfterJsonDeserialization;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves everything unset; SetPropertiesAfterJsonDeserialization restores the dimension
        /// binding afterwards.
        /// </summary>
        [JsonConstructor]
        public DimensionActionItemFromOtherColumn()
        {
        }

        /// <summary>
        /// StageColumn must be assigned first because the fact column reads its DataType.
        /// SetDimensionObject also uses it to generate the dimension ID when existingDim is null,
        /// and the new dimension object is then built around DwhColumnOnFact.
        /// </summary>
        public DimensionActionItemFromOtherColumn(MeasureGroupObject parent, StageColumnObject stageColumn,
            DimensionObject existingDim, CustomizationType customizationType = CustomizationType.CustomDimFromOtherColumn)
            : base(parent, customizationType)
        {
            StageColumn = stageColumn;

            DwhColumnOnFact = new DwhColumnObject(StageColumn, ColumnOnFactName, StageColumn.DataType, true);

            BI4Name = Utils.GenerateNameForCubeDimensionFromOtherColumn(StageColumn);

            SetDimensionObject(existingDim);
        }

        #endregion

        #region Methods Inherited

        /// <summary>
        /// Exceptions thrown inside a method called through DynamicMethod.Invoke arrive wrapped in
        /// TargetInvocationException, so both forms of ArgumentException are mapped to Bad_Invalid
        /// and return early.
        /// </summary>
        public override void OnBI4NameChanged()
        {
            try
            {
                BaseSetAnalyticalObjectNameOnBI4NameChanged.Invoke(null, new object[] { this });
            }
            catch (ArgumentException a)
            {
                RefreshObjectState(a.Message, CustomizationObjectState.Bad_Invalid);
                return;
            }
            catch (TargetInvocationException t) when (t.InnerException is ArgumentException)
            {
                RefreshObjectState(t.InnerException.Message, CustomizationObjectState.Bad_Invalid);
                return;
            }

            // Only an item not yet in the parent collection is renamed and checked. A dimension
            // with ID "Date" gets just the measure group check. Any other dimension takes the new
            // name, and then the dimension name state, the degenerate measure group dimension, the
            // cube dimension and the database dimension are checked in that order, stopping at the
            // first failure.
            if (!IsAddedInParentCollection)
            {
                DwhColumnOnFact.ColumnName = ColumnOnFactName;

                if (DimensionObject != null)
                {
                    string str = string.Empty;

                    if (DimensionObject.AnalyticalObjectId == "Date")
                    {
                        str = Parent.CanAddMeasureGroupDimensionToMeasureGroup(CubeDimension);

                        if (str != null)
                        {
                            RefreshObjectState(str, CustomizationObjectState.Bad_Duplicated);
                        }
                    }
                    else
                    {
                        DimensionObject.BI4Name = BI4Name;
                        if (DimensionObject.NameState != CustomizationObjectState.OK)
                        {
                            RefreshObjectState(DimensionObject.Error, CustomizationObjectState.Bad_Invalid);
                        }
                        else
                        {
                            str = Parent.CanAddDegenerateMeasureGroupDimensionToMeasureGroup(CubeDimension);
                            if (str != null)
                            {
                                RefreshObjectState(str, CustomizationObjectState.Bad_Duplicated);
                            }
                            else
                            {
                                str = Parent.ParentCubeObject.CanAddCubeDimensionToCube(CubeDimension);
                                if (str != null)
                                {
                                    RefreshObjectState(str, CustomizationObjectState.Bad_Duplicated);
                                }
                                else
                                {
                                    str = Parent.ParentCubeObject.Parent.CanAddDimensionToDatabase(DimensionObject.Dimension);
                                    if (str != null)
                                    {
                                        RefreshObjectState(str, CustomizationObjectState.Bad_Duplicated);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Runs on every path that passes base validation, including failed duplicate checks.
            RefreshRolePlayingDimensionsInfo();
        }

        public override void Rebuild()
        {
            // The dimension is rebuilt only when this item owns it, so an existing shared
            // dimension is not rebuilt here.
            if (DimensionObject.CustomizationType == CustomizationType.CustomDimFromOtherColumn)
                DimensionObject.Rebuild();

            RebuildTranslations();
            RebuildMeasureGroupAttributes();
        }

        /// <summary>
        /// For an owned dimension, the measure group dimension with this item's ID has its
        /// attributes replaced by one Granularity attribute per key attribute of the cube
        /// dimension. Each key column is on the "&lt;Schema&gt;_&lt;DWHTableName&gt;" fact table
        /// (for example "dbo_FactSales"), column ColumnOnFactName, with an OLE DB type converted
        /// from the stage column's data type. Non-key attributes are skipped, and nothing changes
        /// when no measure group dimension matches.
        /// </summary>
        public override void RebuildMeasureGroupAttributes()
        {
            if (DimensionObject.CustomizationType == CustomizationType.CustomDimFromOtherColumn)
            {
                MeasureGroupDimension mgd = Parent.MeasureGroup.Dimensions.Find(AnalyticalObjectId);
                if (mgd != null)
                {
                    (mgd as DegenerateMeasureGroupDimension).Attributes.Clear();
                    foreach (CubeAttribute cubeAttribute in CubeDimension.Attributes)
                    {
                        DimensionAttribute dimAt = cubeAttribute.Attribute; ;

                        if (dimAt.Usage != AttributeUsage.Key) continue;

                        MeasureGroupAttribute mga =
                            (mgd as DegenerateMeasureGroupDimension).Attributes.Add(dimAt.ID);
                        mga.Type = MeasureGroupAttributeType.Granularity;
                        mga.KeyColumns.Add(new DataItem(Parent.FactObject.Schema + "_" + Parent.FactObject.DWHTableName,
                            ColumnOnFactName, Utils.ConvertToOleDbFactColumns(DwhColumnOnFact.StageColumn.DataType)));
                    }
                }
            }
            else
                base.RebuildMeasureGroupAttributes();
        }

        public override DwhColumnObject GenerateDwhColumnOnFact()
        {
            if (DimensionObject.CustomizationType == CustomizationType.CustomDimFromOtherColumn)
                return DwhColumnOnFact;

            return base.GenerateDwhColumnOnFact();
        }


        /// <summary>
        /// For an owned dimension, maps fact column ColumnOnFactName to the stage value's fact-view
        /// alias from GenerateFactViewColumnName, passing along the caller's alias.
        /// </summary>
        public override ViewColumn GenerateInsertSelectColumnOnFact(string alias = "")
        {
            if (DimensionObject.CustomizationType == CustomizationType.CustomDimFromOtherColumn)
            {
                var stageAlias = Utils.GenerateFactViewColumnName(StageColumn);

                return new ViewColumn(DwhObjectType.Fact, ColumnOnFactName, stageAlias, alias);
            }

            return base.GenerateInsertSelectColumnOnFact("");
        }

        /// <summary>
        /// Does nothing unless NameState is OK. An owned dimension is added as a degenerate item.
        /// Otherwise the cube's own dimension with the same ID, when found, becomes
        /// AnalyticalModelComponent before the item is added. An ArgumentException turns Deploy off
        /// and reverses the selection.
        /// </summary>
        public override void SelectDimensionActionItem()
        {
            try
            {
                if (NameState == CustomizationObjectState.OK)
                {
                    InitializeLanguagesOnCubeDimensionSelected();

                    if (DimensionObject.CustomizationType == CustomizationType.CustomDimFromOtherColumn)
                    {
                        Parent.AddDegenerateDimensionActionItem(this);
                    }
                    else
                    {
                        var dimClone = Parent.ParentCubeObject.Cube.Dimensions.Find(CubeDimension.ID);

                        if (dimClone != null)
                            AnalyticalModelComponent = dimClone;

                        Parent.AddDimensionActionItem(this);
                    }
                }
            }
            catch (ArgumentException)
            {
                Deploy = false;
                this.DeselectDimensionActionItem();
            }
        }

        /// <summary>
        /// A Date item is removed while the shared Date dimension stays, and the item is rebound to
        /// the database's Date dimension object. Any other item is removed together with its
        /// dimension and rebound by the ID generated from StageColumn. DeleteScriptsAndConfigFile
        /// runs before SetDimensionObject, so it still receives the old dimension ID, and the
        /// ancestor deselect runs last.
        /// </summary>
        public override void DeselectDimensionActionItem()
        {
            DimensionObject dimObj = null;

            if (DimensionObjectAnalyticalID == "Date")
            {
                Parent.RemoveDimensionActionItemLeaveDimension(this);

                dimObj =
                    DataSource4Customization.AnalysisDatabaseObject.DimensionObjects.FirstOrDefault(
                        x => x.Dimension.ID == "Date");
            }
            else
            {
                Parent.RemoveDimensionActionItem(this);

                string dimObjectID = Utils.GenerateIDForDimensionsFromOtherColumn(StageColumn);

                dimObj =
                    DataSource4Customization.AnalysisDatabaseObject.DimensionObjects.FirstOrDefault(
                        x => x.Dimension.ID == dimObjectID);


                DeleteScriptsAndConfigFile(DimensionObjectAnalyticalID);

            }

            SetDimensionObject(dimObj);

            BaseDeselectDimensionActionItem.Invoke(null, new object[] { this });
        }

        /// <summary>
        /// Returns early when any link to the instance path is missing or dimensionId is null.
        /// Files are deleted only when no cube references the dimension: "&lt;id&gt;.dim" under "5
        /// Cubes (SSAS)" and "&lt;id&gt;.bi4dim" under "6 Wizard". Any exception while deleting is
        /// caught and ignored, so deselection continues.
        /// </summary>
        protected override void DeleteScriptsAndConfigFile(string dimensionId)
        {
            string serverConfigPath = (Parent != null && Parent.ParentCubeObject != null && Parent.ParentCubeObject.Parent != null && Parent.ParentCubeObject.Parent.CustomizationDataSource != null && Parent.ParentCubeObject.Parent.CustomizationDataSource.Instance != null) ? Parent.ParentCubeObject.Parent.CustomizationDataSource.Instance.InstancePath : null;

            if (serverConfigPath == null || dimensionId == null)
                return;

            if (!Parent.ParentCubeObject.Parent.IsDimensionReferencedInAnyCube(dimensionId))
            {
                string cubePath = Path.Combine(serverConfigPath, "5 Cubes (SSAS)");
                string configPath = Path.Combine(serverConfigPath, "6 Wizard");
                try
                {
                    string fileName = Path.Combine(cubePath, dimensionId + ".dim");
                    if (RenveRex.Utility.FileSystemProxy.FileExists(fileName))
                        RenveRex.Utility.FileSystemProxy.DeleteFile(fileName);

                    fileName = Path.Combine(configPath, dimensionId + ".bi4dim");
                    if (RenveRex.Utility.FileSystemProxy.FileExists(fileName))
                        RenveRex.Utility.FileSystemProxy.DeleteFile(fileName);
                }
                catch (Exception)
                {
                    
                }
            }
        }


        /// <summary>
        /// The ancestor logic runs first. The dimension is then looked up in the database by
        /// DimensionObjectAnalyticalID; when it is not found, a fresh dimension is created and the
        /// item is deselected. The name is refreshed last, once the binding is settled.
        /// </summary>
        public override void SetPropertiesAfterJsonDeserialization()
        {

            BaseSetPropertiesAfterJsonDeserialization.Invoke(null, new object[] { this });

            DimensionObject dimObj = Parent.ParentCubeObject.Parent.DimensionObjects.FirstOrDefault(d => d.AnalyticalObjectId == DimensionObjectAnalyticalID);
            if (dimObj != null)
            {
                SetDimensionObjectAfterJsonDeserialization(dimObj);
            }
            else
            {
                SetDimensionObject(null);
                Deselect();
            }

            RefreshBI4Name();
        }
        #endregion

        #region Methods

        /// <summary>
        /// A null argument creates a new dimension object whose ID is generated from StageColumn.
        /// </summary>
        protected override void SetDimensionObject(DimensionObject dimObj)
        {
            if (dimObj != null)
            {
                DimensionObject = dimObj;
            }
            else
            {
                string dimObjectID = Utils.GenerateIDForDimensionsFromOtherColumn(StageColumn);
                CreateNewDimensionObject(dimObjectID);
            }
        }

        /// <summary>
        /// Leaves DimensionObject unchanged when DataSource4Customization is null.
        /// </summary>
        internal override void CreateNewDimensionObject(string id)
        {
            if (DataSource4Customization != null)
                DimensionObject = new DimensionObjectFactTableRelated(DataSource4Customization.AnalysisDatabaseObject, Parent, DwhColumnOnFact,
                    id, DataSource4Customization.AvailableLanguages, CustomizationType);
        }


        #endregion


    }
}
