/*
 * Binds a dimension object to a measure group as a cube dimension and keeps a hidden data column
 * on the fact table (ColumnOnFact) in step with it. The constructors build ColumnOnFact first,
 * then SetDimensionObject attaches the dimension and sets the column's data type from it. Select
 * and Deselect toggle Deploy, set up or clear translations, and add the dimension to or remove it
 * from Parent. After JSON loading, the dimension is resolved and, when deployed, its languages are
 * reconciled and it is registered with Parent again. CopyToModel merges the column into a tabular
 * Table, and other members build warehouse or view column descriptions and display text.
 */
using RenveRex.Model.CustomizationModuleRepository.SourceStructures;

namespace RenveRex.Model.CustomizationModuleRepository.Tabular
{
    using RenveRex.Model.CustomizationModuleRepository.Core;
    using RenveRex.Model.CustomizationModuleRepository.Deserializer;
    using RenveRex.Model.Enums;
    using RenveRex.Utility;
    using Microsoft.AnalysisServices.Tabular;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Base class for dimensions used inside Fact.
    /// </summary>
    public class CubeDimensionBase : TableObject, ICubeDimBase
    {
        /// <summary>
        /// Text shown when the dimension is already used on the model; null means there is no
        /// message. Set through RefreshRolePlayingDimensionsInfo.
        /// </summary>
        private string _rolePlayingDimensionsInfo = null;
        /// <summary>
        /// Whether the dimension is selected for deployment; Select and Deselect set it, and the
        /// JSON load steps branch on it.
        /// </summary>
        private bool _deploy = false;
        /// <summary>
        /// Serialized dimension name, used only while no DimensionObject is resolved.
        /// </summary>
        private string _dimensionObjectName;

        public FactDimRelation FactDimensionRelation { get; set; }

        public bool Deploy
        {
            get
            {
                return _deploy;
            }
            set
            {
                _deploy = value;
                OnPropertyChanged(nameof(Deploy));
            }
        }

        /// <summary>
        /// The resolved dimension's BI4Name takes precedence; the stored name is returned only
        /// while DimensionObject is null, such as right after JSON load. The setter always writes
        /// the field, even when the getter would ignore it.
        /// </summary>
        public string DimensionObjectName
        { get => DimensionObject != null ? DimensionObject.BI4Name : _dimensionObjectName; set => _dimensionObjectName = value; }

        [JsonIgnore()]
        public TabularMeasureGroupObject Parent { get; set; }

        /// <summary>
        /// Template fact column: hidden, with Name equal to BI4Name and SourceColumn equal to the
        /// table name plus "ID"; CopyToModel puts a clone or a copy of its settings into the fact
        /// table.
        /// </summary>
        [JsonIgnore()]
        public DataColumn ColumnOnFact { get; set; }

        private TabularDimensionObject _dimensionObject;

        [JsonIgnore()]
        public TabularDimensionObject DimensionObject
        {
            get
            {
                return _dimensionObject;
            }
            set
            {
                _dimensionObject = value;
                OnPropertyChanged(nameof(DimensionObject));
            }
        }

        /// <summary>
        /// The protected setter raises no change notification, so RefreshRolePlayingDimensionsInfo
        /// raises it after assigning.
        /// </summary>
        [JsonIgnore()]
        public string RolePlayingDimensionsInfo
        {
            get
            {
                return _rolePlayingDimensionsInfo;
            }
            protected set
            {
                _rolePlayingDimensionsInfo = value;
            }
        }

        /// <summary>
        /// Empty in the base class; derived classes build the description text from the info
        /// helpers below.
        /// </summary>
        [JsonIgnore()]
        public virtual string DimensionActionDescription
        {
            get
            {
                return string.Empty;
            }
        }

        [JsonIgnore()]
        protected DataSource4Customization DataSource4Customization
        {
            get
            {
                // Walks three Parent levels and yields null if any level is missing, instead of
                // throwing.
                return Parent != null && Parent.Parent != null && Parent.Parent.Parent != null ? Parent.Parent.Parent.CustomizationDataSource : null;
            }
        }

        /// <summary>
        /// ColumnOnFact is JsonIgnore and never restored from JSON, so it must be created here.
        /// </summary>
        [JsonConstructor]
        public CubeDimensionBase()
        {
            InitColumnOnFact();
        }

        public CubeDimensionBase(TabularMeasureGroupObject parent, CustObjType customizationType) : base(customizationType)
        {
            // Each new cube dimension gets its own empty relation.
            FactDimensionRelation = new FactDimRelation();
            Parent = parent;
            // Runs after base(customizationType) so the column description uses the global or
            // non-global variant.
            InitColumnOnFact();
        }

        public CubeDimensionBase(TabularMeasureGroupObject parent, TabularDimensionObject existingDimension, CustObjType customizationType) : base(customizationType)
        {
            FactDimensionRelation = new FactDimRelation();
            Parent = parent;
            InitColumnOnFact();
            // Comes last because SetDimensionObject writes ColumnOnFact.DataType and needs the
            // column to exist.
            SetDimensionObject(existingDimension);
        }

        /// <summary>
        /// The base class always reports Ok; an override may look up the dimension and deselect
        /// when none matches.
        /// </summary>
        protected internal virtual CubeDimDeserializationStatus SetDimensionObjectAfterJsonDeserialization()
        {
            return CubeDimDeserializationStatus.Ok;
        }

        /// <summary>
        /// Copies BI4Name to the analytical object, then refreshes description and annotation, and
        /// regenerates the fact column name and source, which are not serialized.
        /// </summary>
        protected internal virtual void SetInitialStateAfterJsonDeserialization()
        {
            AnalyticalObject.Name = BI4Name;
            SetAnalyticalObjectDescription();
            SetAnalyticalObjectAnnotation();
            GenerateColumnOnFactNameAndSourceColumnName();
        }

        /// <summary>
        /// Only deployed dimensions have their languages reconciled and are registered with Parent
        /// again.
        /// </summary>
        internal virtual void SetExistingDimensionObjectAfterJsonDeserialization(TabularDimensionObject dimObj)
        {
            SetDimensionObject(dimObj);
            if (Deploy)
            {
                // Languages are pruned to the dimension's set before the dimension goes back into
                // the parent collection.
                CheckLanguagesAfterJsonDeserialization();
                Parent.AddCubeDimension(this);
            }
        }

        public override bool OnBI4NameChanged()
        {
            // When the base name check fails, nothing is refreshed and false is passed on.
            if (base.OnBI4NameChanged())
            {
                RefreshRolePlayingDimensionsInfo();
                // Only for dimensions not yet in the parent collection; once added, the fact
                // column keeps its name.
                if (!IsAddedInParentCollection && Parent != null)
                {
                    GenerateColumnOnFactNameAndSourceColumnName();
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Finds the parent table's column with ColumnOnFact's name and reapplies the data type
        /// from the dimension. If no such column exists, only translations are rebuilt.
        /// </summary>
        public override void Rebuild()
        {
            base.Rebuild();
            Column factCol = Parent.Table.Columns.FirstOrDefault(x => x.Name == ColumnOnFact.Name);
            if (factCol != null)
                factCol.DataType = GetFactColumnDataType();
            RebuildTranslations();
        }

        /// <summary>
        /// Same column type refresh as Rebuild, following the Power BI XMLA rebuild of the base
        /// class.
        /// </summary>
        public override void RebuildPbiXmla()
        {
            base.RebuildPbiXmla();

            Column factCol = Parent.Table.Columns.FirstOrDefault(x => x.Name == ColumnOnFact.Name);
            if (factCol != null)
                factCol.DataType = GetFactColumnDataType();

            RebuildTranslations();
        }

        /// <summary>
        /// Warehouse fact column named like the fact source column ("&lt;Table&gt;ID"), typed from
        /// the dimension's use-in-relation attribute; the type is null when there is no such
        /// attribute.
        /// </summary>
        internal virtual DwhColumnObject GenerateDwhColumnOnFact()
        {
            return new DwhColumnObject(GetFactColumnSourceColumnName(), DimensionObject.GetUseInRelationAtt()?.DwhColumn.ColumnDataType, false, true);
        }

        /// <summary>
        /// Maps the fact source column to the dimension's relation column name under BI4Name, typed
        /// from the same attribute.
        /// </summary>
        internal virtual ViewColumn GenerateInsertSelectColumnOnFact(string alias = "")
        {
            return new ViewColumn(DwhObjectType.Fact, GetFactColumnSourceColumnName(), DimensionObject.GetUseInRelationAtt()?.DwhColumn.ColumnName, BI4Name, true, DimensionObject.GetUseInRelationAtt()?.DwhColumn.ColumnDataType);
        }

        /// <summary>
        /// Column name comes from the stage column through Utils; a custom SQL expression is
        /// applied only when the stage column has one.
        /// </summary>
        internal virtual ViewColumn GenerateViewColumnOnFact(StageColumnObject stageColumn)
        {
            string factViewColumnName = Utils.GenerateFactViewColumnName(stageColumn);
            ViewColumn vcol = new ViewColumn(stageColumn, DwhObjectType.Fact, factViewColumnName, false);
            if (stageColumn.CustomSqlViewExpression != null)
                vcol.CreateCustomExpression(stageColumn.CustomSqlViewExpression);
            return vcol;
        }

        /// <summary>
        /// An existing column must match on Data type, description and name; a match gets
        /// ColumnOnFact's settings through CloneTo, otherwise a clone is added, so ColumnOnFact
        /// itself never enters the table. With no Model the column step is skipped, but
        /// Parent.CopyToModel still runs.
        /// </summary>
        protected internal virtual void CopyToModel(Table factTable, bool isPbiXmla = false)
        {
            if (factTable.Model != null)
            {
                DataColumn factColumn = factTable.Columns.FirstOrDefault(x => x.Type == ColumnType.Data && x.Description == ColumnOnFact.Description && x.Name == ColumnOnFact.Name) as DataColumn;

                if (factColumn != null)
                {
                    ColumnOnFact.CloneTo(factColumn);
                }
                else
                {
                    factColumn = ColumnOnFact.Clone() as DataColumn;
                    factTable.Columns.Add(factColumn);
                }
            }

            Parent.CopyToModel(this, factTable, isPbiXmla);
        }

        /// <summary>
        /// Deploy is set before languages are set up and before the parent registers the dimension.
        /// </summary>
        public void Select()
        {
            Deploy = true;
            InitializeLanguagesOnCubeDimensionSelected();
            Parent.AddCubeDimension(this);
        }

        /// <summary>
        /// Reverses Select: Deploy is cleared and translations are emptied before the parent
        /// removes the dimension.
        /// </summary>
        public void Deselect()
        {
            Deploy = false;
            ClearTranslations();
            Parent.RemoveCubeDimension(this);
        }

        /// <summary>
        /// Keeps a single annotation named after the DimensionName description, creating it when it
        /// is missing. The annotation gets the dimension's id only when this is in the parent
        /// collection and the dimension is resolved; otherwise the annotation stays with a null
        /// value.
        /// </summary>
        protected override void SetAnalyticalObjectAreaNameAnnotation()
        {
            string annotationName = EnumHelper.GetEnumDescription(BI4AnnotationType.DimensionName);
            Annotation dimNameAnnotation = Table.Annotations.FirstOrDefault(x => x.Name == annotationName);
            if (dimNameAnnotation == null)
            {
                dimNameAnnotation = new Annotation { Name = annotationName };
                Table.Annotations.Add(dimNameAnnotation);
            }

            if (IsAddedInParentCollection && DimensionObject != null)
                dimNameAnnotation.Value = DimensionObject.GenerateNamedObjectId();
            else
                dimNameAnnotation.Value = null;
        }

        /// <summary>
        /// Example: table "Sales Region" gives "SalesRegionID". With no Table, the null-conditional
        /// chain yields null and the result is just "ID".
        /// </summary>
        internal virtual string GetFactColumnSourceColumnName()
        {
            return Table?.Name.Replace(" ", "") + "ID";
        }

        /// <summary>
        /// A framework Date dimension always gives Int64, whatever its attribute; otherwise the
        /// type comes from the use-in-relation attribute column.
        /// </summary>
        protected virtual DataType GetFactColumnDataType()
        {
            DataType type = DataType.Int64;
            if (DimensionObject != null)
            {
                if (DimensionObject.CustomizationType == CustObjType.FrameworkDimDate)
                    return DataType.Int64;

                AttributeObject useInRelationAtt = DimensionObject.GetUseInRelationAtt();
                // GetUseInRelationAtt may return no attribute; then the Int64 fallback is kept.
                if (useInRelationAtt?.Column != null)
                    type = useInRelationAtt.Column.DataType;
            }
            return type;
        }

        /// <summary>
        /// Does nothing when ColumnOnFact is null.
        /// </summary>
        protected internal void GenerateColumnOnFactNameAndSourceColumnName()
        {
            if (ColumnOnFact != null)
            {
                ColumnOnFact.Name = BI4Name;
                ColumnOnFact.SourceColumn = GetFactColumnSourceColumnName();
            }
        }

        /// <summary>
        /// After insertion, description and annotation are refreshed and partitions are rebuilt
        /// with a null argument.
        /// </summary>
        public override void OnAnalyticalComponentAddedInParentCollection()
        {
            base.OnAnalyticalComponentAddedInParentCollection();
            SetAnalyticalObjectDescription();
            SetAnalyticalObjectAnnotation();
            RebuildPartitions(null);
        }

        public override void OnAnalyticalComponentRemovedFromParentCollection()
        {
            base.OnAnalyticalComponentRemovedFromParentCollection();
            // Swaps in a fresh copy of the column, so later edits go to a new instance and not to
            // the object held before removal.
            if (ColumnOnFact != null)
                ColumnOnFact = ColumnOnFact.Clone() as DataColumn;

            SetAnalyticalObjectDescription();
            SetAnalyticalObjectAnnotation();
        }

        /// <summary>
        /// A header followed by one tab-indented "RelationColumnName : ColumnName" line per
        /// condition across the five condition lists, with null lists skipped. Example: one
        /// related-field condition gives the header plus one bullet line. Empty when there is no
        /// relation.
        /// </summary>
        protected string FactDimRelationInfo()
        {
            string str = string.Empty;
            if (FactDimensionRelation != null)
            {
                str += "Dimension vs Fact Relation:";
                if (FactDimensionRelation.RelatedFieldRelationships != null)
                {
                    foreach (RelationCondition<StageColumnItem, DwhColumnObject> relRelCond in FactDimensionRelation.RelatedFieldRelationships)
                        str += Environment.NewLine + "\t\t● " + relRelCond.RelationColumnName + " : " + relRelCond.ColumnName;
                }
                if (FactDimensionRelation.RelatedFixedFieldRelationships != null)
                {
                    foreach (RelationCondition<double, DwhColumnObject> fixRelCond in FactDimensionRelation.RelatedFixedFieldRelationships)
                        str += Environment.NewLine + "\t\t● " + fixRelCond.RelationColumnName + " : " + fixRelCond.ColumnName;
                }
                if (FactDimensionRelation.FixedFieldRelationships != null)
                {
                    foreach (RelationCondition<StageColumnItem, double> relRelCond in FactDimensionRelation.FixedFieldRelationships)
                        str += Environment.NewLine + "\t\t● " + relRelCond.RelationColumnName + " : " + relRelCond.ColumnName;
                }
                if (FactDimensionRelation.RelatedStringFieldRelationships != null)
                {
                    foreach (RelationCondition<string, DwhColumnObject> fixRelCond in FactDimensionRelation.RelatedStringFieldRelationships)
                        str += Environment.NewLine + "\t\t● " + fixRelCond.RelationColumnName + " : " + fixRelCond.ColumnName;
                }
                if (FactDimensionRelation.FixedStringFieldRelationships != null)
                {
                    foreach (RelationCondition<StageColumnItem, string> relRelCond in FactDimensionRelation.FixedStringFieldRelationships)
                        str += Environment.NewLine + "\t\t● " + relRelCond.RelationColumnName + " : " + relRelCond.ColumnName;
                }
            }
            return str;
        }

        /// <summary>
        /// Resets translations, then copies the resolved dimension's languages and texts; with no
        /// dimension they stay cleared.
        /// </summary>
        protected virtual void InitializeLanguagesOnCubeDimensionSelected()
        {
            ClearTranslations();
            if (DimensionObject != null)
            {
                InitializeLanguagesFromParentComponentObject(DimensionObject);
                EditTranslations(DimensionObject.Translations);
            }
        }

        /// <summary>
        /// Copies languages from the first role-playing cube dimension found on the model and
        /// returns true only then. Any exception, such as a missing Parent chain, gives false so
        /// the caller can fall back.
        /// </summary>
        protected virtual bool MergeTranslationsFromExistingRolePlayingDimension()
        {
            try
            {
                CubeDimensionBase dimAction = Parent.Parent.Parent.ModelObject.GetFirstRolePlayingCubeDimensionObject(this);
                if (dimAction != null)
                {
                    SetLanguagesFromCubeDimension(dimAction);
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Same steps as the selection-time default, callable from outside to reset translations to
        /// the dimension's.
        /// </summary>
        public void GenerateDefaultTranslations()
        {
            ClearTranslations();
            if (DimensionObject != null)
            {
                InitializeLanguagesFromParentComponentObject(DimensionObject);
                EditTranslations(DimensionObject.Translations);
            }
        }

        /// <summary>
        /// Rebuilds this dimension's translations language by language from the source; a null
        /// source leaves them cleared.
        /// </summary>
        public void SetLanguagesFromCubeDimension(CubeDimensionBase dimAction)
        {
            ClearTranslations();
            if (dimAction.Translations != null)
            {
                foreach (KeyValuePair<int, string> kvp in dimAction.Translations)
                {
                    AddNewLanguage(kvp.Key);
                    EditTranslation(kvp.Key, kvp.Value);
                }
            }
        }

        /// <summary>
        /// Removes languages the dimension lacks, iterating backwards so removals don't shift
        /// entries not yet visited, then adds each dimension language that CanAddLanguage accepts.
        /// Example: this has {1033, 1031} and the dimension has {1033, 1036}; 1031 is removed and
        /// 1036 is added if allowed.
        /// </summary>
        protected internal void CheckLanguagesAfterJsonDeserialization()
        {
            if (DimensionObject != null && DimensionObject.Translations != null && Translations != null)
            {
                for (int i = Translations.Count - 1; i >= 0; i--)
                {
                    int langLcid = Translations.ElementAt(i).Key;
                    if (!DimensionObject.Translations.Keys.Contains(langLcid))
                        Translations.Remove(langLcid);
                }
                foreach (int langIdFromDim in DimensionObject.Translations.Keys)
                {
                    if (CanAddLanguage(langIdFromDim))
                        AddNewLanguage(langIdFromDim);
                }
            }
        }

        /// <summary>
        /// Keeps the fact column type in step with every change of dimension.
        /// </summary>
        protected void SetDimensionObject(TabularDimensionObject existingDimensionObject)
        {
            DimensionObject = existingDimensionObject;
            if (ColumnOnFact != null)
                ColumnOnFact.DataType = GetFactColumnDataType();
        }
        /// <summary>
        /// One "Dimension: name" line, or empty with no dimension.
        /// </summary>
        protected string DimensionInfo()
        {
            string str = string.Empty;
            if (DimensionObject != null)
                str += "Dimension: " + DimensionObject.BI4Name + Environment.NewLine;
            return str;
        }

        /// <summary>
        /// The base class has no role-playing check; it clears the text and notifies.
        /// </summary>
        protected virtual void RefreshRolePlayingDimensionsInfo()
        {
            RolePlayingDimensionsInfo = null;
            OnPropertyChanged(nameof(RolePlayingDimensionsInfo));
        }

        /// <summary>
        /// Warning plus a tab-indented list of the given table names; empty when no dimension is
        /// resolved.
        /// </summary>
        protected string GenerateRolePlayingDimensionsInfoString(IEnumerable<Table> cubeDimensions)
        {
            string str = string.Empty;
            if (DimensionObject != null)
            {
                str = String.Format("Dimension {0} is already used on the model!", DimensionObject.BI4Name);
                str += Environment.NewLine + Environment.NewLine + "An existing Cube Dimensions can be used by entering it's name" + Environment.NewLine
                     + "or a new Role-Playing Dimension can be created by entering a new name." + Environment.NewLine + Environment.NewLine + "Available Cube Dimensions:";
                foreach (Table existingCustForeignDimTable in cubeDimensions)
                {
                    str += Environment.NewLine + "\t" + existingCustForeignDimTable.Name;
                }
            }

            return str;
        }

        /// <summary>
        /// Clone of the dimension's table, renamed to this cube dimension's BI4Name.
        /// </summary>
        internal virtual Table CreateTableCloneFromParentDimension()
        {
            Table tab = DimensionObject.Table.Clone();
            tab.Name = BI4Name;
            return tab;
        }

        /// <summary>
        /// The fact column starts hidden, and its description marks it as belonging to a global or
        /// a regular dimension.
        /// </summary>
        private void InitColumnOnFact()
        {
            var descr = CustomizationType == CustObjType.GlobalCubeDimension ? CustObjType.BI4MeasGroupColumnOfGlobalDimension.GetEnumDescription()
                                                                             : CustObjType.BI4MeasGroupColumnOfDimension.GetEnumDescription();
            ColumnOnFact = new DataColumn { IsHidden = true, Description = descr };
        }

        /// <summary>
        /// Filters BI4Name through LettersOnly; a null name gives an empty id.
        /// </summary>
        public override string GenerateNamedObjectId()
        {
            return BI4Name != null ? BI4Name.LettersOnly(true, true, false) : "";
        }

        /// <summary>
        /// Uses the dimension's table name when there is one, else this object's own id.
        /// </summary>
        protected internal override string GetDwhTableName()
        {
            return DimensionObject != null ? DimensionObject.GetDwhTableName() : GenerateNamedObjectId();
        }

        /// <summary>
        /// Always built from the dimension's id in the form "[dim].[&lt;id&gt;]".
        /// </summary>
        protected internal override string GetDwhFullTableName()
        {
            return "[dim].[" + DimensionObject.GenerateNamedObjectId() + "]";
        }
    }
}
