// Stand-in for the Analysis Services tabular object model (TOM), which no package registry serves here:
// server, database, model, tables, columns, measures, partitions, relationships, hierarchies, held in memory.
// The server is a host that is not rebuilt: what needs it (SaveChanges, refresh) fails as with no server.
using System;
using System.Linq;

namespace Microsoft.AnalysisServices.Tabular
{
    /// <summary>
    /// Keeps a tabular model as a tree of objects in memory. Each object records its owner in a
    /// parent field, and the typed getters (Database, Table, Partition, Hierarchy and the rest)
    /// cast that field back, giving null until the object is linked. Database.Model moves the link
    /// from the old model to the new one, and the Source and CalculationGroup setters link their
    /// value to the partition or table. Properties backed by fields ending in Ref point at objects
    /// owned elsewhere, such as relationship ends or a sort column, and are not linked. SaveChanges
    /// follows the model to its database and then to its server, and throws
    /// InvalidOperationException when either link is missing.
    /// </summary>
    public class Server : Core.Server
    {
        /// <summary>
        /// OnEvent is never raised here: Start and Stop only flip IsStarted, whereas the library's
        /// session trace delivers the events the server reports.
        /// </summary>
        public new SessionTrace SessionTrace { get; } = new SessionTrace();
        public DatabaseCollection Databases => databases ?? (databases = new DatabaseCollection(this));
        private DatabaseCollection databases;
    }

    public class Database : Core.Database
    {
        public Database() { }
        public Database(string name) { Name = name; ID = name; }
        public Database(string name, string id) { Name = name; ID = id; }

        public new Server Parent => parent as Server;
        public new Server Server => Parent;
        private Model model;
        public Model Model
        {
            get => model;
            set { if (model != null) model.parent = null; model = value; if (value != null) value.parent = this; }
        }
        public new Database Clone() => (Database)base.Clone();
    }

    public sealed class DatabaseCollection : ModelComponentCollection<Database>
    {
        internal DatabaseCollection(object owner) : base(owner) { }
        public Database Add(string name) => AddNew(new Database(), name, null);
    }

    public class Model : AnnotatedObject
    {
        public Model() { Tables = new TableCollection(this); Relationships = new RelationshipCollection(this); Roles = new NamedMetadataObjectCollection<ModelRole>(this); Cultures = new NamedMetadataObjectCollection<Culture>(this); Perspectives = new NamedMetadataObjectCollection<Perspective>(this); DataSources = new NamedMetadataObjectCollection<DataSource>(this); }
        public override ObjectType ObjectType => ObjectType.Model;
        public new Database Database => parent as Database;
        public TableCollection Tables { get; }
        public RelationshipCollection Relationships { get; }
        public NamedMetadataObjectCollection<ModelRole> Roles { get; }
        public NamedMetadataObjectCollection<Culture> Cultures { get; }
        public NamedMetadataObjectCollection<Perspective> Perspectives { get; }
        public NamedMetadataObjectCollection<DataSource> DataSources { get; }
        public string Culture { get; set; }
        public string Collation { get; set; }
        public ModeType DefaultMode { get; set; }
        public PowerBIDataSourceVersion DefaultPowerBIDataSourceVersion { get; set; }
        public bool DiscourageImplicitMeasures { get; set; }

        /// <summary>Sends the changes to the server the database is on; that needs the server.</summary>
        public void SaveChanges() => (Database?.Parent ?? throw new InvalidOperationException("The model is not on an Analysis Services server.")).Execute("SaveChanges");
        public new Model Clone() => (Model)base.Clone();
    }

    public sealed class TableCollection : MetadataObjectCollection<Table> { internal TableCollection(object owner) : base(owner) { } }
    public sealed class RelationshipCollection : MetadataObjectCollection<Relationship> { internal RelationshipCollection(object owner) : base(owner) { } }

    public class Table : AnnotatedObject
    {
        public Table() { Columns = new ColumnCollection(this); Measures = new NamedMetadataObjectCollection<Measure>(this); Partitions = new PartitionCollection(this); Hierarchies = new NamedMetadataObjectCollection<Hierarchy>(this); }
        public override ObjectType ObjectType => ObjectType.Table;
        internal override AnnotationCollection CreateAnnotations() => new TableAnnotationCollection(this);
        public new TableAnnotationCollection Annotations => (TableAnnotationCollection)base.Annotations;
        public ColumnCollection Columns { get; }
        public NamedMetadataObjectCollection<Measure> Measures { get; }
        public PartitionCollection Partitions { get; }
        public NamedMetadataObjectCollection<Hierarchy> Hierarchies { get; }
        private CalculationGroup calculationGroup;
        public CalculationGroup CalculationGroup { get => calculationGroup; set { calculationGroup = value; if (value != null) value.parent = this; } }
        public bool IsHidden { get; set; }
        public string DataCategory { get; set; }
        public new Table Clone() => (Table)base.Clone();
    }

    public sealed class ColumnCollection : MetadataObjectCollection<Column> { internal ColumnCollection(object owner) : base(owner) { } }
    public sealed class PartitionCollection : MetadataObjectCollection<Partition> { internal PartitionCollection(object owner) : base(owner) { } }

    public abstract class Column : AnnotatedObject
    {
        public override ObjectType ObjectType => ObjectType.Column;
        public Table Table => parent as Table;
        public abstract ColumnType Type { get; }
        public DataType DataType { get; set; }
        public bool IsHidden { get; set; }
        public bool IsKey { get; set; }
        public bool IsUnique { get; set; }
        public bool IsNullable { get; set; } = true;
        public string FormatString { get; set; }
        public string DisplayFolder { get; set; }
        public string DataCategory { get; set; }
        private Column sortByColumnRef;
        public Column SortByColumn { get => sortByColumnRef; set => sortByColumnRef = value; }
        public new Column Clone() => (Column)base.Clone();
    }

    public class DataColumn : Column
    {
        public override ColumnType Type => ColumnType.Data;
        public string SourceColumn { get; set; }
        public new DataColumn Clone() => (DataColumn)base.Clone();
    }

    public class CalculatedColumn : Column
    {
        public override ColumnType Type => ColumnType.Calculated;
        public string Expression { get; set; }
        public bool IsDataTypeInferred { get; set; }
        public new CalculatedColumn Clone() => (CalculatedColumn)base.Clone();
    }

    public class CalculatedTableColumn : Column
    {
        public override ColumnType Type => ColumnType.CalculatedTableColumn;
        public string SourceColumn { get; set; }
        public bool IsNameInferred { get; set; }
        public bool IsDataTypeInferred { get; set; }
        public new CalculatedTableColumn Clone() => (CalculatedTableColumn)base.Clone();
    }

    public class Measure : AnnotatedObject
    {
        public override ObjectType ObjectType => ObjectType.Measure;
        public Table Table => parent as Table;
        public string Expression { get; set; }
        public string FormatString { get; set; }
        public string DisplayFolder { get; set; }
        public bool IsHidden { get; set; }
        public DataType DataType { get; set; }
        public new Measure Clone() => (Measure)base.Clone();
    }

    public class Partition : AnnotatedObject
    {
        public override ObjectType ObjectType => ObjectType.Partition;
        public Table Table => parent as Table;
        private PartitionSource source;
        public PartitionSource Source { get => source; set { source = value; if (value != null) value.parent = this; } }
        public PartitionSourceType SourceType => Source?.Type ?? PartitionSourceType.None;
        public ModeType Mode { get; set; }
        /// <summary>As the server last reported it: with no server the partition holds no data.</summary>
        public ObjectState State { get; set; } = ObjectState.NoData;
        public new Partition Clone() => (Partition)base.Clone();
    }

    public abstract class PartitionSource : MetadataObject
    {
        public override ObjectType ObjectType => ObjectType.PartitionSource;
        public Partition Partition => parent as Partition;
        public abstract PartitionSourceType Type { get; }
    }

    public class QueryPartitionSource : PartitionSource
    {
        public override PartitionSourceType Type => PartitionSourceType.Query;
        private DataSource dataSourceRef;
        public DataSource DataSource { get => dataSourceRef; set => dataSourceRef = value; }
        public string Query { get; set; }
    }

    public class MPartitionSource : PartitionSource
    {
        public override PartitionSourceType Type => PartitionSourceType.M;
        public string Expression { get; set; }
    }

    public class CalculatedPartitionSource : PartitionSource
    {
        public override PartitionSourceType Type => PartitionSourceType.Calculated;
        public string Expression { get; set; }
    }

    public class CalculationGroupSource : PartitionSource
    {
        public override PartitionSourceType Type => PartitionSourceType.CalculationGroup;
    }

    public abstract class Relationship : AnnotatedObject
    {
        public override ObjectType ObjectType => ObjectType.Relationship;
        public abstract RelationshipType Type { get; }
        public abstract Table FromTable { get; }
        public abstract Table ToTable { get; }
        public bool IsActive { get; set; } = true;
        public CrossFilteringBehavior CrossFilteringBehavior { get; set; }
        public new Relationship Clone() => (Relationship)base.Clone();
    }

    public class SingleColumnRelationship : Relationship
    {
        public override RelationshipType Type => RelationshipType.SingleColumn;
        private Column fromColumnRef, toColumnRef;
        public Column FromColumn { get => fromColumnRef; set => fromColumnRef = value; }
        public Column ToColumn { get => toColumnRef; set => toColumnRef = value; }
        public override Table FromTable => FromColumn?.Table;
        public override Table ToTable => ToColumn?.Table;
        public RelationshipEndCardinality FromCardinality { get; set; } = RelationshipEndCardinality.Many;
        public RelationshipEndCardinality ToCardinality { get; set; } = RelationshipEndCardinality.One;
        public new SingleColumnRelationship Clone() => (SingleColumnRelationship)base.Clone();
    }

    public class Hierarchy : AnnotatedObject
    {
        public Hierarchy() { Levels = new LevelCollection(this); }
        public override ObjectType ObjectType => ObjectType.Hierarchy;
        public Table Table => parent as Table;
        public LevelCollection Levels { get; }
        public string DisplayFolder { get; set; }
        public bool IsHidden { get; set; }
        public new Hierarchy Clone() => (Hierarchy)base.Clone();
    }

    public sealed class LevelCollection : MetadataObjectCollection<Level> { internal LevelCollection(object owner) : base(owner) { } }

    public class Level : AnnotatedObject
    {
        public override ObjectType ObjectType => ObjectType.Level;
        public Hierarchy Hierarchy => parent as Hierarchy;
        public int Ordinal { get; set; }
        private Column columnRef;
        public Column Column { get => columnRef; set => columnRef = value; }
        public new Level Clone() => (Level)base.Clone();
    }

    public class CalculationGroup : MetadataObject
    {
        public CalculationGroup() { CalculationItems = new NamedMetadataObjectCollection<CalculationItem>(this); }
        public override ObjectType ObjectType => ObjectType.CalculationGroup;
        public Table Table => parent as Table;
        public NamedMetadataObjectCollection<CalculationItem> CalculationItems { get; }
        public int Precedence { get; set; }
        public string Description { get; set; }
    }

    public class CalculationItem : AnnotatedObject
    {
        public override ObjectType ObjectType => ObjectType.CalculationItem;
        public CalculationGroup CalculationGroup => parent as CalculationGroup;
        public string Expression { get; set; }
        public int Ordinal { get; set; }
        public new CalculationItem Clone() => (CalculationItem)base.Clone();
    }

    public class Perspective : AnnotatedObject
    {
        public Perspective() { PerspectiveTables = new PerspectiveTableCollection(this); }
        public override ObjectType ObjectType => ObjectType.Perspective;
        public PerspectiveTableCollection PerspectiveTables { get; }
    }
}
