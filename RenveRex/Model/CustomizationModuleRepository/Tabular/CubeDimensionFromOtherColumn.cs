/*
 * Models a cube dimension built from a stage column other than the measure group's own key fields.
 * Columns typed date, datetime or datetime2 are bound to the database's shared "Date" dimension.
 * Any other column gets a new dimension whose table is a calculated partition holding the DISTINCT
 * values of the fact column. Each partition, fact-column, warehouse and annotation override
 * branches on IsDateDimension: date columns fall back to the base behaviour, and other columns
 * take the calculated-table path. Two base-class methods are reached through cached dynamic
 * methods that call CubeDimensionBase directly.
 */
using RenveRex.Model.CustomizationModuleRepository.Deserializer;
using RenveRex.Model.Enums;
using Microsoft.AnalysisServices.Tabular;
using Newtonsoft.Json;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using Partition = Microsoft.AnalysisServices.Tabular.Partition;

namespace RenveRex.Model.CustomizationModuleRepository.Tabular
{
    public class CubeDimensionFromOtherColumn : CubeDimensionFromField
    {
        /// <summary>
        /// Lazily built caches for the dynamic methods that call CubeDimensionBase's
        /// implementations; each is created on first use.
        /// </summary>
        private DynamicMethod _baseOnBI4NameChanged;
        private DynamicMethod _baseSetPropertiesAfterJsonDeserialization;

        /// <summary>
        /// Used by Newtonsoft.Json, which fills properties afterwards; the dimension object is only
        /// attached later by SetDimensionObjectAfterJsonDeserialization.
        /// </summary>
        [JsonConstructor]
        public CubeDimensionFromOtherColumn()
        {
        }

        public CubeDimensionFromOtherColumn(TabularMeasureGroupObject parent, TabularDimensionObject existingDimension, StageColumnObject stageColumnObject)
            : base(parent, CustObjType.BI4CubeDimFromOtherColumn)
        {
            // StageColumn must be set first, because CreateNewDimensionObject and the name
            // generator below both read it.
            StageColumn = stageColumnObject;
            if (existingDimension != null)
                SetDimensionObject(existingDimension);
            else
                CreateNewDimensionObject();
            BI4Name = Utils.GenerateNameForCubeDimensionFromOtherColumn(StageColumn);
        }

        public override void SetPropertiesAfterJsonDeserialization()
        {
            // Runs CubeDimensionBase's version through an IL call instruction, so overrides in
            // CubeDimensionFromField and in this class are not dispatched to.
            BaseSetPropertiesAfterJsonDeserialization.Invoke(null, new object[] {this});
        }

        protected internal override CubeDimDeserializationStatus SetDimensionObjectAfterJsonDeserialization()
        {
            var ret = CubeDimDeserializationStatus.Ok;
            TabularDimensionObject existingDimension = null;
            // The type test ignores case, so "DateTime2" matches as well as "datetime2".
            if (StageColumn.DataType.ToLowerInvariant() == "datetime" || StageColumn.DataType.ToLowerInvariant() == "date" || StageColumn.DataType.ToLowerInvariant() == "datetime2")
            {
                // Date columns never get their own dimension; they reuse the dimension named
                // "Date" found three parent levels up.
                existingDimension = Parent.Parent.Parent.DimensionObjects.FirstOrDefault(d => d.BI4Name == "Date");
                if (existingDimension == null)
                {
                    // With no Date dimension in the database, the column is switched off and this
                    // object removes itself from its parent's list, which the returned status
                    // reports.
                    StageColumn.Use = false;
                    if (Deploy)
                        Deselect();

                    Parent.CubeDimensionsFromOtherColumn.Remove(this);
                    return CubeDimDeserializationStatus.DeselectedAndRemoved_NoDateDimOnDb;
                }
            }

            if (existingDimension != null)
                SetDimensionObject(existingDimension);
            else
                CreateNewDimensionObject();
            return ret;
        }

        protected internal override void SetInitialStateAfterJsonDeserialization()
        {
            base.SetInitialStateAfterJsonDeserialization();
            // Re-applies the restored BI4Name to the dimension's non-key calculated attribute
            // after the base state is set.
            SetCalculatedAttributeName(BI4Name);
        }

        public override bool OnBI4NameChanged()
        {
            // Calls CubeDimensionBase's implementation directly, skipping overrides; a false
            // result stops all further renaming.
            var ret = (bool) BaseOnBI4NameChanged.Invoke(null, new object[] {this});
            if (!ret) return false;

            if (!IsAddedInParentCollection && Parent != null)
            {
                // The shared Date dimension keeps its own names; only a dimension owned by this
                // column follows the rename.
                if (!IsDateDimension())
                {
                    if (DimensionObject != null)
                        DimensionObject.BI4Name = BI4Name;
                    GenerateColumnOnFactNameAndSourceColumnName();
                    SetCalculatedAttributeName(BI4Name);
                }
                
                // Duplicate validation runs after the new names have been applied, and its result
                // sets the object state to Bad_Duplicated or OK.
                if (!TabularValidators.CanAdd(Parent, this, out var errorMsg))
                {
                    RefreshObjectState(errorMsg, CustomizationObjectState.Bad_Duplicated);
                    return false;
                }

                RefreshObjectState("", CustomizationObjectState.OK);
            }

            return true;
        }

        public void SetCalculatedAttributeName(string name)
        {
            if (DimensionObject != null && DimensionObject.CalculatedAttributes != null)
            {
                // Renames only the first calculated attribute that is not the key attribute, and
                // points it at the fact column, for example fact table "Sales" with column
                // "Region" gives "Sales[Region]".
                var attr = DimensionObject.CalculatedAttributes.FirstOrDefault(x => x.CustomizationType != CustObjType.BI4KeyAttribute);
                if (attr != null)
                {
                    attr.BI4Name = name;
                    attr.CalculatedTableColumn.SourceColumn =
                        Parent.Table.Name + "[" + ColumnOnFact.Name + "]";
                }
            }
        }

        private void GeneratePartitionWithCalculatedPartitionSource(Table table)
        {
            if (table != null && table.Model != null)
            {
                var partition = new Partition
                {
                    Name = GenerateNamedObjectId(),
                    Description = CustObjType.BI4CalculatedPartition.GetEnumDescription()
                };
                // For fact table "Sales" and fact column "Region" this gives
                // DISTINCT('Sales'[Region]), so the dimension table holds each distinct value of
                // the fact column.
                var expression = $"DISTINCT('{Parent.Table.Name}'[{ColumnOnFact.Name}])";
                partition.Source = new CalculatedPartitionSource
                {
                    Expression = expression
                };
                // Nothing is added when the table is null or not yet attached to a model.
                table.Partitions.Add(partition);
            }
        }

        public override void Rebuild()
        {
            base.Rebuild();
        }

        protected internal override void GeneratePartitionWithQueryPartitionSource(Table table)
        {
            if (IsDateDimension())
                base.GeneratePartitionWithQueryPartitionSource(table);
            else
                GeneratePartitionWithCalculatedPartitionSource(table);
        }

        public override void RebuildPbiXmla()
        {
            base.RebuildPbiXmla();
            // The && operators bind before ||. The fact column stays visible when there is no
            // dimension object, or when the dimension is not named "Date". It is hidden only when
            // the dimension is the shared Date dimension.
            if (ColumnOnFact != null && DimensionObject == null || DimensionObject != null && DimensionObject.BI4Name != "Date")
                ColumnOnFact.IsHidden = false;
            else
                ColumnOnFact.IsHidden = true;
        }

        protected internal override void GeneratePartitionWithMPartitionSource(Table table)
        {
            if (IsDateDimension())
                base.GeneratePartitionWithMPartitionSource(table);
            else
                GeneratePartitionWithCalculatedPartitionSource(table);
        }

        internal override string GetFactColumnSourceColumnName()
        {
            if (IsDateDimension())
                return base.GetFactColumnSourceColumnName();

            // Non-date columns use BI4Name with all spaces removed, for example "Sales Region"
            // gives "SalesRegion".
            return BI4Name.Replace(" ", "");
        }

        internal override DwhColumnObject GenerateDwhColumnOnFact()
        {
            if (IsDateDimension())
                return base.GenerateDwhColumnOnFact();
            // The warehouse column takes its name from ColumnOnFact.SourceColumn and its data type
            // from the stage column.
            return new DwhColumnObject(StageColumn, ColumnOnFact.SourceColumn, StageColumn.DataType, true);
        }

        internal override ViewColumn GenerateInsertSelectColumnOnFact(string alias = "")
        {
            if (IsDateDimension())
                return base.GenerateInsertSelectColumnOnFact();
            // The view column name comes from the stage column, while the source name follows
            // GetFactColumnSourceColumnName above.
            var factViewColumnName = Utils.GenerateFactViewColumnName(StageColumn);
            return new ViewColumn(DwhObjectType.Fact, GetFactColumnSourceColumnName(), factViewColumnName, alias);
        }

        protected override DataType GetFactColumnDataType()
        {
            if (IsDateDimension())
                return base.GetFactColumnDataType();
            // Non-date fact columns take their tabular type from the stage column's SQL type name.
            return Utils.ConvertToDataTypeFactColumns(StageColumn.DataType);
        }

        internal override void CreateNewDimensionObject()
        {
            // The new dimension is typed BI4DimFromOtherColumn and built from the stage column, in
            // the database's available languages.
            var newDimObject = new TabularDimensionObject(DataSource4Customization.TabularDatabaseObject,
                CustObjType.BI4DimFromOtherColumn, DataSource4Customization.AvailableLanguages, StageColumn);
            SetDimensionObject(newDimObject);
        }

        protected override void SetCalcTableSourceTableAnnotation()
        {
            if (!IsDateDimension())
            {
                // Only calculated-table dimensions record their source fact table. An existing
                // annotation is left as it is and not overwritten with the current table name.
                var an = Table.Annotations
                    .FirstOrDefault(x => x.Name == Enums.Enums.EnumDesc(BI4AnnotationType.CalcTableSourceTable));
                if (an == null)
                {
                    an = new Microsoft.AnalysisServices.Tabular.Annotation
                    {
                        Name = Enums.Enums.EnumDesc(BI4AnnotationType.CalcTableSourceTable),
                        Value = Parent.Table.Name
                    };
                    Table.Annotations.Add(an);
                }
            }
        }

        [JsonIgnore]
        private DynamicMethod BaseOnBI4NameChanged
        {
            get
            {
                if (_baseOnBI4NameChanged == null)
                {
                    var m = typeof(CubeDimensionBase).GetMethod("OnBI4NameChanged", BindingFlags.Instance | BindingFlags.Public);
                    // Owning the dynamic method on CubeDimensionBase gives it that type's access.
                    // The single argument is the instance passed in by Invoke with a null target.
                    _baseOnBI4NameChanged = new DynamicMethod("OnBI4NameChanged", typeof(bool), new[] {typeof(CubeDimensionBase)}, typeof(CubeDimensionBase));

                    var gen = _baseOnBI4NameChanged.GetILGenerator();
                    gen.Emit(OpCodes.Ldarg, 0);
                    // OpCodes.Call binds to exactly the method found on CubeDimensionBase, so
                    // virtual dispatch to derived overrides is bypassed.
                    gen.EmitCall(OpCodes.Call, m, null);
                    gen.Emit(OpCodes.Ret);
                }

                return _baseOnBI4NameChanged;
            }
        }

        [JsonIgnore]
        private DynamicMethod BaseSetPropertiesAfterJsonDeserialization
        {
            get
            {
                if (_baseSetPropertiesAfterJsonDeserialization == null)
                {
                    // Same construction as BaseOnBI4NameChanged, but for the void
                    // SetPropertiesAfterJsonDeserialization.
                    var m = typeof(CubeDimensionBase).GetMethod("SetPropertiesAfterJsonDeserialization", BindingFlags.Instance | BindingFlags.Public);
                    _baseSetPropertiesAfterJsonDeserialization =
                        new DynamicMethod("SetPropertiesAfterJsonDeserialization", typeof(void),
                            new[] {typeof(CubeDimensionBase)}, typeof(CubeDimensionBase));
                    var gen = _baseSetPropertiesAfterJsonDeserialization.GetILGenerator();
                    gen.Emit(OpCodes.Ldarg, 0);
                    gen.EmitCall(OpCodes.Call, m, null);
                    gen.Emit(OpCodes.Ret);
                }

                return _baseSetPropertiesAfterJsonDeserialization;
            }
        }
    }
}
