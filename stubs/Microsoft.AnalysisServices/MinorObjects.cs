// Stand-in for the Analysis Services object model (AMO), which no package registry serves here:
// the minor objects (cube dimensions, attributes, hierarchies, measures, MDX script commands, bindings) held in memory.
using System;
using System.Data.OleDb;
using System.Linq;

namespace Microsoft.AnalysisServices
{
    public class CubeDimension : NamedComponent
    {
        public CubeDimension() { }
        public CubeDimension(string name, string id) { Name = name; ID = id; }
        public new Cube Parent => parent as Cube;
        public string DimensionID { get; set; }
        public Dimension Dimension => Parent?.Parent?.Dimensions.Find(DimensionID);
        public CubeAttributeCollection Attributes => attributes ?? (attributes = new CubeAttributeCollection(this));
        public TranslationCollection Translations => translations ?? (translations = new TranslationCollection(this));
        public bool Visible { get; set; } = true;

        private CubeAttributeCollection attributes;
        private TranslationCollection translations;

        public new CubeDimension Clone() => (CubeDimension)base.Clone();
    }

    public sealed class CubeDimensionCollection : ModelComponentCollection<CubeDimension>
    {
        internal CubeDimensionCollection(object owner) : base(owner) { }
        public CubeDimension Add(string dimensionId) => Add(dimensionId, null, null);
        public CubeDimension Add(string dimensionId, string name, string id)
        {
            var dimension = (Parent as Cube)?.Parent?.Dimensions.Find(dimensionId);
            var cubeDimension = new CubeDimension { DimensionID = dimensionId };
            AddNew(cubeDimension, name ?? dimension?.Name ?? dimensionId, id ?? GetNewID(dimensionId));
            if (dimension != null)
                foreach (var attribute in dimension.Attributes) cubeDimension.Attributes.Add(attribute.ID);
            return cubeDimension;
        }
    }

    public class CubeAttribute : ModelComponent
    {
        public CubeAttribute() { }
        public CubeAttribute(string attributeId) { AttributeID = attributeId; }
        public new CubeDimension Parent => parent as CubeDimension;
        public string AttributeID { get; set; }
        public DimensionAttribute Attribute => Parent?.Dimension?.Attributes.Find(AttributeID);
        public bool AttributeHierarchyVisible { get; set; } = true;
    }

    public sealed class CubeAttributeCollection : ModelComponentCollection<CubeAttribute>
    {
        internal CubeAttributeCollection(object owner) : base(owner) { }
        protected override string IdOf(CubeAttribute item) => item.AttributeID;
        public CubeAttribute Add(string attributeId) => Add(new CubeAttribute(attributeId));
    }

    public abstract class MeasureGroupDimension : ModelComponent
    {
        protected MeasureGroupDimension() { }
        protected MeasureGroupDimension(string cubeDimensionId) { CubeDimensionID = cubeDimensionId; }
        public new MeasureGroup Parent => parent as MeasureGroup;
        public string CubeDimensionID { get; set; }
        public CubeDimension CubeDimension => Parent?.Parent?.Dimensions.Find(CubeDimensionID);
        public Dimension Dimension => CubeDimension?.Dimension;
        public MeasureGroupDimensionBinding Source { get; set; }
        public new MeasureGroupDimension Clone() => (MeasureGroupDimension)base.Clone();
    }

    public class RegularMeasureGroupDimension : MeasureGroupDimension
    {
        public RegularMeasureGroupDimension() { }
        public RegularMeasureGroupDimension(string cubeDimensionId) : base(cubeDimensionId) { }
        public MeasureGroupAttributeCollection Attributes => attributes ?? (attributes = new MeasureGroupAttributeCollection(this));

        private MeasureGroupAttributeCollection attributes;
    }

    public class DegenerateMeasureGroupDimension : RegularMeasureGroupDimension
    {
        public DegenerateMeasureGroupDimension() { }
        public DegenerateMeasureGroupDimension(string cubeDimensionId) : base(cubeDimensionId) { }
    }

    public class ManyToManyMeasureGroupDimension : MeasureGroupDimension
    {
        public ManyToManyMeasureGroupDimension() { }
        public ManyToManyMeasureGroupDimension(string cubeDimensionId, string measureGroupId) : base(cubeDimensionId) { MeasureGroupID = measureGroupId; }
        public string MeasureGroupID { get; set; }
        public MeasureGroup MeasureGroup => Parent?.Parent?.MeasureGroups.Find(MeasureGroupID);
    }

    public sealed class MeasureGroupDimensionCollection : ModelComponentCollection<MeasureGroupDimension>
    {
        internal MeasureGroupDimensionCollection(object owner) : base(owner) { }
        protected override string IdOf(MeasureGroupDimension item) => item.CubeDimensionID;
        protected override string NameOf(MeasureGroupDimension item) => item.CubeDimension?.Name;
        public RegularMeasureGroupDimension Add(string cubeDimensionId) => (RegularMeasureGroupDimension)Add(new RegularMeasureGroupDimension(cubeDimensionId));
    }

    public class MeasureGroupAttribute : ModelComponent
    {
        public MeasureGroupAttribute() { }
        public MeasureGroupAttribute(string attributeId) { AttributeID = attributeId; }
        public new MeasureGroupDimension Parent => parent as MeasureGroupDimension;
        public string AttributeID { get; set; }
        public DimensionAttribute Attribute => Parent?.Dimension?.Attributes.Find(AttributeID);
        public CubeAttribute CubeAttribute => Parent?.CubeDimension?.Attributes.Find(AttributeID);
        public DataItemCollection KeyColumns => keyColumns ?? (keyColumns = new DataItemCollection(this));
        public MeasureGroupAttributeType Type { get; set; }

        private DataItemCollection keyColumns;
    }

    public sealed class MeasureGroupAttributeCollection : ModelComponentCollection<MeasureGroupAttribute>
    {
        internal MeasureGroupAttributeCollection(object owner) : base(owner) { }
        protected override string IdOf(MeasureGroupAttribute item) => item.AttributeID;
        public MeasureGroupAttribute Add(string attributeId) => Add(new MeasureGroupAttribute(attributeId));
    }

    public class Measure : NamedComponent
    {
        public Measure() { }
        public Measure(string name) { Name = name; }
        public Measure(string name, string id) { Name = name; ID = id; }
        public new MeasureGroup Parent => parent as MeasureGroup;
        public AggregationFunction AggregateFunction { get; set; } = AggregationFunction.Sum;
        public DataItem Source { get; set; }
        public string FormatString { get; set; }
        public string DisplayFolder { get; set; }
        public bool Visible { get; set; } = true;
        public TranslationCollection Translations => translations ?? (translations = new TranslationCollection(this));

        private TranslationCollection translations;

        public new Measure Clone() => (Measure)base.Clone();
    }

    public sealed class MeasureCollection : ModelComponentCollection<Measure>
    {
        internal MeasureCollection(object owner) : base(owner) { }
        public Measure Add(string name) => AddNew(new Measure(), name, null);
        public Measure Add(string name, string id) => AddNew(new Measure(), name, id);
    }

    public class DimensionAttribute : NamedComponent
    {
        public DimensionAttribute() { }
        public DimensionAttribute(string name) { Name = name; }
        public DimensionAttribute(string name, string id) { Name = name; ID = id; }
        public new Dimension Parent => parent as Dimension;
        public DataItemCollection KeyColumns => keyColumns ?? (keyColumns = new DataItemCollection(this));
        public DataItem NameColumn { get; set; }
        public AttributeUsage Usage { get; set; }
        public OrderBy OrderBy { get; set; }
        public string OrderByAttributeID { get; set; }
        public bool AttributeHierarchyVisible { get; set; } = true;
        public string AttributeHierarchyDisplayFolder { get; set; }
        public string DefaultMember { get; set; }
        public AttributeTranslationCollection Translations => translations ?? (translations = new AttributeTranslationCollection(this));

        public AttributeRelationshipCollection AttributeRelationships => attributeRelationships ?? (attributeRelationships = new AttributeRelationshipCollection(this));

        private DataItemCollection keyColumns;
        private AttributeTranslationCollection translations;
        private AttributeRelationshipCollection attributeRelationships;

        public new DimensionAttribute Clone() => (DimensionAttribute)base.Clone();
    }

    public sealed class DimensionAttributeCollection : ModelComponentCollection<DimensionAttribute>
    {
        internal DimensionAttributeCollection(object owner) : base(owner) { }
        public DimensionAttribute Add(string name) => AddNew(new DimensionAttribute(), name, null);
        public DimensionAttribute Add(string name, string id) => AddNew(new DimensionAttribute(), name, id);
    }

    public class AttributeRelationship : ModelComponent
    {
        public AttributeRelationship() { }
        public AttributeRelationship(string attributeId) { AttributeID = attributeId; }
        public new DimensionAttribute Parent => parent as DimensionAttribute;
        public string AttributeID { get; set; }
        public DimensionAttribute Attribute => Parent?.Parent?.Attributes.Find(AttributeID);
    }

    public sealed class AttributeRelationshipCollection : ModelComponentCollection<AttributeRelationship>
    {
        internal AttributeRelationshipCollection(object owner) : base(owner) { }
        protected override string IdOf(AttributeRelationship item) => item.AttributeID;
        public AttributeRelationship Add(string attributeId) => Add(new AttributeRelationship(attributeId));
    }

    public class Hierarchy : NamedComponent
    {
        public Hierarchy() { }
        public Hierarchy(string name) { Name = name; }
        public Hierarchy(string name, string id) { Name = name; ID = id; }
        public new Dimension Parent => parent as Dimension;
        public LevelCollection Levels => levels ?? (levels = new LevelCollection(this));
        public TranslationCollection Translations => translations ?? (translations = new TranslationCollection(this));
        public string DisplayFolder { get; set; }

        private LevelCollection levels;
        private TranslationCollection translations;

        public new Hierarchy Clone() => (Hierarchy)base.Clone();
    }

    public sealed class HierarchyCollection : ModelComponentCollection<Hierarchy>
    {
        internal HierarchyCollection(object owner) : base(owner) { }
        public Hierarchy Add(string name) => AddNew(new Hierarchy(), name, null);
        public Hierarchy Add(string name, string id) => AddNew(new Hierarchy(), name, id);
    }

    public class Level : NamedComponent
    {
        public Level() { }
        public Level(string name) { Name = name; }
        public Level(string name, string id) { Name = name; ID = id; }
        public new Hierarchy Parent => parent as Hierarchy;
        public string SourceAttributeID { get; set; }
        public DimensionAttribute SourceAttribute { get => Parent?.Parent?.Attributes.Find(SourceAttributeID); set => SourceAttributeID = value?.ID; }
        public HideIfValue HideMemberIf { get; set; }
        public TranslationCollection Translations => translations ?? (translations = new TranslationCollection(this));

        private TranslationCollection translations;

        public new Level Clone() => (Level)base.Clone();
    }

    public sealed class LevelCollection : ModelComponentCollection<Level>
    {
        internal LevelCollection(object owner) : base(owner) { }
        public Level Add(string name) => AddNew(new Level(), name, null);
        public Level Add(string name, string id) => AddNew(new Level(), name, id);
    }

    public class Command : ModelComponent
    {
        public Command() { }
        public Command(string text) { Text = text; }
        public new MdxScript Parent => parent as MdxScript;
        public string Text { get; set; }
        public new Command Clone() => (Command)base.Clone();
    }

    public sealed class CommandCollection : ModelComponentCollection<Command>
    {
        internal CommandCollection(object owner) : base(owner) { }
        public Command Add(string text) => Add(new Command(text));
    }

    public class CalculationProperty : ModelComponent
    {
        public CalculationProperty() { }
        public CalculationProperty(string calculationReference) { CalculationReference = calculationReference; }
        public CalculationProperty(string calculationReference, CalculationType calculationType) { CalculationReference = calculationReference; CalculationType = calculationType; }
        public new MdxScript Parent => parent as MdxScript;
        public string CalculationReference { get; set; }
        public string Caption { get; set; }
        public CalculationType CalculationType { get; set; }
        public string FormatString { get; set; }
        public string DisplayFolder { get; set; }
        public string AssociatedMeasureGroupID { get; set; }
        public string Description { get; set; }
        public bool Visible { get; set; } = true;
        public TranslationCollection Translations => translations ?? (translations = new TranslationCollection(this));

        private TranslationCollection translations;

        public new CalculationProperty Clone() => (CalculationProperty)base.Clone();
    }

    public sealed class CalculationPropertyCollection : ModelComponentCollection<CalculationProperty>
    {
        internal CalculationPropertyCollection(object owner) : base(owner) { }
        protected override string IdOf(CalculationProperty item) => item.CalculationReference;
        public CalculationProperty Add(string calculationReference) => Add(new CalculationProperty(calculationReference));
    }

    public class DataItem : ModelComponent
    {
        public DataItem() { }
        public DataItem(Binding source) { Source = source; }
        public DataItem(Binding source, OleDbType dataType) { Source = source; DataType = dataType; }
        public DataItem(Binding source, OleDbType dataType, int dataSize) { Source = source; DataType = dataType; DataSize = dataSize; }
        public DataItem(string tableId, string columnId) : this(new ColumnBinding(tableId, columnId)) { }
        public DataItem(string tableId, string columnId, OleDbType dataType) : this(new ColumnBinding(tableId, columnId), dataType) { }
        public DataItem(string tableId, string columnId, OleDbType dataType, int dataSize) : this(new ColumnBinding(tableId, columnId), dataType, dataSize) { }
        public Binding Source { get; set; }
        public OleDbType DataType { get; set; }
        public int DataSize { get; set; } = -1;
        public NullProcessing NullProcessing { get; set; }
        public string Collation { get; set; }
        public string Format { get; set; }
        public new DataItem Clone() => (DataItem)base.Clone();
    }

    public sealed class DataItemCollection : ModelComponentCollection<DataItem>
    {
        internal DataItemCollection(object owner) : base(owner) { }
        public DataItem Add(string tableId, string columnId, OleDbType dataType) => Add(new DataItem(tableId, columnId, dataType));
    }

    public abstract class Binding
    {
        public string ID { get; set; }
        public Binding Clone() => (Binding)MemberwiseClone();
    }

    public class ColumnBinding : Binding
    {
        public ColumnBinding() { }
        public ColumnBinding(string tableId, string columnId) { TableID = tableId; ColumnID = columnId; }
        public string TableID { get; set; }
        public string ColumnID { get; set; }
    }

    public class RowBinding : Binding
    {
        public RowBinding() { }
        public RowBinding(string tableId) { TableID = tableId; }
        public string TableID { get; set; }
    }

    public class DataSourceViewBinding : Binding
    {
        public DataSourceViewBinding() { }
        public DataSourceViewBinding(string dataSourceViewId) { DataSourceViewID = dataSourceViewId; }
        public string DataSourceViewID { get; set; }
    }

    public abstract class TabularBinding : Binding { }

    public class DsvTableBinding : TabularBinding
    {
        public DsvTableBinding() { }
        public DsvTableBinding(string dataSourceViewId, string tableId) { DataSourceViewID = dataSourceViewId; TableID = tableId; }
        public string DataSourceViewID { get; set; }
        public string TableID { get; set; }
    }

    public class QueryBinding : TabularBinding
    {
        public QueryBinding() { }
        public QueryBinding(string dataSourceId, string queryDefinition) { DataSourceID = dataSourceId; QueryDefinition = queryDefinition; }
        public string DataSourceID { get; set; }
        public string QueryDefinition { get; set; }
    }

    public class MeasureGroupBinding : Binding
    {
        public MeasureGroupBinding() { }
        public MeasureGroupBinding(string dataSourceId, string cubeId, string measureGroupId) { DataSourceID = dataSourceId; CubeID = cubeId; MeasureGroupID = measureGroupId; }
        public string DataSourceID { get; set; }
        public string CubeID { get; set; }
        public string MeasureGroupID { get; set; }
        public PersistenceType Persistence { get; set; }
    }

    public class MeasureGroupDimensionBinding : Binding
    {
        public MeasureGroupDimensionBinding() { }
        public MeasureGroupDimensionBinding(string cubeDimensionId) { CubeDimensionID = cubeDimensionId; }
        public string CubeDimensionID { get; set; }
    }
}
