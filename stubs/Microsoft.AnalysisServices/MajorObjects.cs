// Stand-in for the Analysis Services object model (AMO), which no package registry serves here:
// the major objects (database, cubes, dimensions, measure groups, data sources, roles ...) held in memory.
// Sending them to a server (Update, Process, Drop) needs the server, which is not rebuilt here.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Microsoft.AnalysisServices
{
    /// <summary>
    /// Models multidimensional databases as in-memory trees built on the base collections.
    /// Collections created on first access hold cubes, dimensions, measure groups, partitions and
    /// the rest, and each item's typed Parent reads the link the collection set. Data sources are
    /// reached by ID: a cube or dimension follows its binding's data source view ID to the view,
    /// then the view's DataSourceID to the source. A partition uses a query binding's source ID
    /// directly, or the view of a table binding. Update, Refresh and Drop, and Process on
    /// processable objects, pass an action name to Send, which throws InvalidOperationException
    /// when no server lies above the object.
    /// </summary>
    public abstract class MajorObject : NamedComponent
    {

        public Core.Server ParentServer => Ancestor<Core.Server>();
        public Database ParentDatabase => this as Database ?? Ancestor<Database>();

        public void Update() => Update(UpdateOptions.Default, UpdateMode.Default);
        public void Update(UpdateOptions options) => Update(options, UpdateMode.Default);
        /// <summary>
        /// Options and mode are ignored and every call sends the same Update action; in the
        /// library, UpdateOptions.ExpandFull also sends the object's descendants.
        /// </summary>
        public void Update(UpdateOptions options, UpdateMode mode) => Send("Update");
        public void Refresh() => Send("Refresh");
        /// <summary>
        /// The full flag is ignored here; the library's Refresh(true) also reloads the object's
        /// descendants.
        /// </summary>
        public void Refresh(bool full) => Refresh();
        public void Drop() => Send("Drop");

        /// <summary>Sends the object to the server it was read from or added to; one that is on no server cannot be sent.</summary>
        internal void Send(string action)
        {
            var server = ParentServer ?? throw new InvalidOperationException($"The '{Name}' object is not on an Analysis Services server.");
            server.Send(this, action);
        }
    }

    public abstract class ProcessableMajorObject : MajorObject
    {
        public AnalysisState State { get; set; } = AnalysisState.Unprocessed;
        public ProcessingMode ProcessingMode { get; set; }

        public void Process() => Process(ProcessType.ProcessDefault);
        public void Process(ProcessType type) => Send(type.ToString());
        /// <summary>
        /// Always true here; the library's CanProcess reports whether this kind of object supports
        /// the given processing type.
        /// </summary>
        public bool CanProcess(ProcessType type) => true;
    }

    public class Database : Core.Database
    {
        public Database() { }
        public Database(string name) { Name = name; ID = name; }
        public Database(string name, string id) { Name = name; ID = id; }

        public new Server Parent => parent as Server;
        public CubeCollection Cubes => cubes ?? (cubes = new CubeCollection(this));
        public DimensionCollection Dimensions => dimensions ?? (dimensions = new DimensionCollection(this));
        public DataSourceCollection DataSources => dataSources ?? (dataSources = new DataSourceCollection(this));
        public DataSourceViewCollection DataSourceViews => dataSourceViews ?? (dataSourceViews = new DataSourceViewCollection(this));
        public RoleCollection Roles => roles ?? (roles = new RoleCollection(this));
        public MiningStructureCollection MiningStructures => miningStructures ?? (miningStructures = new MiningStructureCollection(this));
        public DatabasePermissionCollection DatabasePermissions => databasePermissions ?? (databasePermissions = new DatabasePermissionCollection(this));
        public TranslationCollection Translations => translations ?? (translations = new TranslationCollection(this));
        public AnalysisState State { get; set; } = AnalysisState.Unprocessed;
        public int Language { get; set; }
        public string Collation { get; set; }
        public bool Visible { get; set; } = true;

        private CubeCollection cubes;
        private DimensionCollection dimensions;
        private DataSourceCollection dataSources;
        private DataSourceViewCollection dataSourceViews;
        private RoleCollection roles;
        private MiningStructureCollection miningStructures;
        private DatabasePermissionCollection databasePermissions;
        private TranslationCollection translations;

        public void Process() => Process(ProcessType.ProcessDefault);
        public void Process(ProcessType type) => Send(type.ToString());
        public new Database Clone() => (Database)base.Clone();
    }

    public sealed class DatabaseCollection : ModelComponentCollection<Database>
    {
        internal DatabaseCollection(object owner) : base(owner) { }
        public Database Add(string name) => AddNew(new Database(), name, null);
        public Database Add(string name, string id) => AddNew(new Database(), name, id);
    }

    public class Cube : ProcessableMajorObject
    {
        public Cube() { }
        public Cube(string name) { Name = name; }
        public Cube(string name, string id) { Name = name; ID = id; }

        public new Database Parent => parent as Database;
        public MeasureGroupCollection MeasureGroups => measureGroups ?? (measureGroups = new MeasureGroupCollection(this));
        public CubeDimensionCollection Dimensions => dimensions ?? (dimensions = new CubeDimensionCollection(this));
        public MdxScriptCollection MdxScripts => mdxScripts ?? (mdxScripts = new MdxScriptCollection(this));
        public TranslationCollection Translations => translations ?? (translations = new TranslationCollection(this));
        public CubePermissionCollection CubePermissions => cubePermissions ?? (cubePermissions = new CubePermissionCollection(this));
        public PerspectiveCollection Perspectives => perspectives ?? (perspectives = new PerspectiveCollection(this));
        public DataSourceViewBinding Source { get; set; }
        public DataSource DataSource => Source == null ? null : Parent?.DataSources.Find(Parent.DataSourceViews.Find(Source.DataSourceViewID)?.DataSourceID);
        public DataSourceView DataSourceView => Source == null ? null : Parent?.DataSourceViews.Find(Source.DataSourceViewID);
        public StorageMode StorageMode { get; set; }
        public int Language { get; set; }
        public string Collation { get; set; }
        public bool Visible { get; set; } = true;
        /// <summary>The measures of every measure group of the cube.</summary>
        public IEnumerable<Measure> AllMeasures => MeasureGroups.SelectMany(g => g.Measures);

        /// <summary>Adds to this cube a measure group that reads its data from a measure group of another cube.</summary>
        public MeasureGroup LinkMeasureGroup(MeasureGroup source, string dataSourceId)
        {
            var linked = source.Clone();
            linked.Source = new MeasureGroupBinding(dataSourceId, source.Parent?.ID ?? source.Source?.CubeID, source.ID);
            linked.Partitions.Clear();
            linked.AggregationDesigns.Clear();
            return MeasureGroups.Add(linked);
        }

        private MeasureGroupCollection measureGroups;
        private CubeDimensionCollection dimensions;
        private MdxScriptCollection mdxScripts;
        private TranslationCollection translations;
        private CubePermissionCollection cubePermissions;
        private PerspectiveCollection perspectives;

        public new Cube Clone() => (Cube)base.Clone();
    }

    public sealed class CubeCollection : ModelComponentCollection<Cube>
    {
        internal CubeCollection(object owner) : base(owner) { }
        public Cube Add(string name) => AddNew(new Cube(), name, null);
        public Cube Add(string name, string id) => AddNew(new Cube(), name, id);
    }

    public class Perspective : MajorObject { }

    public sealed class PerspectiveCollection : ModelComponentCollection<Perspective>
    {
        internal PerspectiveCollection(object owner) : base(owner) { }
        public Perspective Add(string name) => AddNew(new Perspective(), name, null);
    }

    public class Dimension : ProcessableMajorObject
    {
        public Dimension() { }
        public Dimension(string name) { Name = name; }
        public Dimension(string name, string id) { Name = name; ID = id; }

        public new Database Parent => parent as Database;
        public DimensionAttributeCollection Attributes => attributes ?? (attributes = new DimensionAttributeCollection(this));
        public HierarchyCollection Hierarchies => hierarchies ?? (hierarchies = new HierarchyCollection(this));
        public TranslationCollection Translations => translations ?? (translations = new TranslationCollection(this));
        public DimensionPermissionCollection DimensionPermissions => dimensionPermissions ?? (dimensionPermissions = new DimensionPermissionCollection(this));
        public DimensionAttribute KeyAttribute => Attributes.FirstOrDefault(a => a.Usage == AttributeUsage.Key);
        public Binding Source { get; set; }
        public DataSourceView DataSourceView => Source is DataSourceViewBinding b ? Parent?.DataSourceViews.Find(b.DataSourceViewID) : null;
        public DataSource DataSource => DataSourceView == null ? null : Parent?.DataSources.Find(DataSourceView.DataSourceID);
        public DimensionType Type { get; set; }
        public StorageMode StorageMode { get; set; }
        public int Language { get; set; }
        public string Collation { get; set; }
        public int StringStoresCompatibilityLevel { get; set; }
        public ProactiveCaching ProactiveCaching { get; set; }

        private DimensionAttributeCollection attributes;
        private HierarchyCollection hierarchies;
        private TranslationCollection translations;
        private DimensionPermissionCollection dimensionPermissions;

        public new Dimension Clone() => (Dimension)base.Clone();
    }

    public sealed class DimensionCollection : ModelComponentCollection<Dimension>
    {
        internal DimensionCollection(object owner) : base(owner) { }
        public Dimension Add(string name) => AddNew(new Dimension(), name, null);
        public Dimension Add(string name, string id) => AddNew(new Dimension(), name, id);
    }

    public class MeasureGroup : ProcessableMajorObject
    {
        public MeasureGroup() { }
        public MeasureGroup(string name) { Name = name; }
        public MeasureGroup(string name, string id) { Name = name; ID = id; }

        public new Cube Parent => parent as Cube;
        public MeasureCollection Measures => measures ?? (measures = new MeasureCollection(this));
        public MeasureGroupDimensionCollection Dimensions => dimensions ?? (dimensions = new MeasureGroupDimensionCollection(this));
        public PartitionCollection Partitions => partitions ?? (partitions = new PartitionCollection(this));
        public AggregationDesignCollection AggregationDesigns => aggregationDesigns ?? (aggregationDesigns = new AggregationDesignCollection(this));
        public TranslationCollection Translations => translations ?? (translations = new TranslationCollection(this));
        public StorageMode StorageMode { get; set; }
        public MeasureGroupBinding Source { get; set; }

        private MeasureCollection measures;
        private MeasureGroupDimensionCollection dimensions;
        private PartitionCollection partitions;
        private AggregationDesignCollection aggregationDesigns;
        private TranslationCollection translations;

        public new MeasureGroup Clone() => (MeasureGroup)base.Clone();
    }

    public sealed class MeasureGroupCollection : ModelComponentCollection<MeasureGroup>
    {
        internal MeasureGroupCollection(object owner) : base(owner) { }
        public MeasureGroup Add(string name) => AddNew(new MeasureGroup(), name, null);
        public MeasureGroup Add(string name, string id) => AddNew(new MeasureGroup(), name, id);
    }

    public class Partition : ProcessableMajorObject
    {
        public Partition() { }
        public Partition(string name) { Name = name; }
        public Partition(string name, string id) { Name = name; ID = id; }

        public new MeasureGroup Parent => parent as MeasureGroup;
        public TabularBinding Source { get; set; }
        public StorageMode StorageMode { get; set; }
        public StorageMode CurrentStorageMode { get; set; }
        public DataSource DataSource => ParentDatabase?.DataSources.Find(Source is QueryBinding q ? q.DataSourceID : Source is DsvTableBinding t ? ParentDatabase.DataSourceViews.Find(t.DataSourceViewID)?.DataSourceID : null);

        public new Partition Clone() => (Partition)base.Clone();
    }

    public sealed class PartitionCollection : ModelComponentCollection<Partition>
    {
        internal PartitionCollection(object owner) : base(owner) { }
        public Partition Add(string name) => AddNew(new Partition(), name, null);
        public Partition Add(string name, string id) => AddNew(new Partition(), name, id);
    }

    public class AggregationDesign : MajorObject
    {
        public new MeasureGroup Parent => parent as MeasureGroup;
    }

    public sealed class AggregationDesignCollection : ModelComponentCollection<AggregationDesign>
    {
        internal AggregationDesignCollection(object owner) : base(owner) { }
        public AggregationDesign Add(string name) => AddNew(new AggregationDesign(), name, null);
        public AggregationDesign Add(string name, string id) => AddNew(new AggregationDesign(), name, id);
    }

    public class DataSource : MajorObject
    {
        public DataSource() { }
        public DataSource(string name, string id) { Name = name; ID = id; }
        public new Database Parent => parent as Database;
        public string ConnectionString { get; set; }
        public ImpersonationInfo ImpersonationInfo { get; set; }
        public DataSourcePermissionCollection DataSourcePermissions => dataSourcePermissions ?? (dataSourcePermissions = new DataSourcePermissionCollection(this));
        public TimeSpan Timeout { get; set; }

        private DataSourcePermissionCollection dataSourcePermissions;

        public new DataSource Clone() => (DataSource)base.Clone();
    }

    public class RelationalDataSource : DataSource
    {
        public RelationalDataSource() { }
        public RelationalDataSource(string name, string id) : base(name, id) { }
    }

    public sealed class DataSourceCollection : ModelComponentCollection<DataSource>
    {
        internal DataSourceCollection(object owner) : base(owner) { }
        public RelationalDataSource Add(string name) => AddNew(new RelationalDataSource(), name, null);
        public RelationalDataSource Add(string name, string id) => AddNew(new RelationalDataSource(), name, id);
    }

    public class DataSourceView : MajorObject
    {
        public DataSourceView() { }
        public DataSourceView(string name) { Name = name; ID = name; }
        public DataSourceView(string name, string id) { Name = name; ID = id; }
        public new Database Parent => parent as Database;
        public string DataSourceID { get; set; }
        public DataSource DataSource => Parent?.DataSources.Find(DataSourceID);
        public DataSet Schema { get; set; }

        public new DataSourceView Clone() => (DataSourceView)base.Clone();
    }

    public sealed class DataSourceViewCollection : ModelComponentCollection<DataSourceView>
    {
        internal DataSourceViewCollection(object owner) : base(owner) { }
        public DataSourceView Add(string name) => AddNew(new DataSourceView(), name, null);
        public DataSourceView Add(string name, string id) => AddNew(new DataSourceView(), name, id);
    }

    public class Role : MajorObject
    {
        public Role() { }
        public Role(string name) { Name = name; ID = name; }
        public Role(string name, string id) { Name = name; ID = id; }
        public new Database Parent => parent as Database;
        public RoleMemberCollection Members { get; } = new RoleMemberCollection();

        public new Role Clone() => (Role)base.Clone();
    }

    public sealed class RoleCollection : ModelComponentCollection<Role>
    {
        internal RoleCollection(object owner) : base(owner) { }
        public Role Add(string name) => AddNew(new Role(), name, null);
        public Role Add(string name, string id) => AddNew(new Role(), name, id);
    }

    public class RoleMember
    {
        public RoleMember() { }
        public RoleMember(string name) { Name = name; }
        public string Name { get; set; }
    }

    public sealed class RoleMemberCollection : List<RoleMember>
    {
        public new RoleMember Add(RoleMember item) { base.Add(item); return item; }
    }

    public class MiningStructure : ProcessableMajorObject
    {
        public new Database Parent => parent as Database;
        public MiningModelCollection MiningModels => miningModels ?? (miningModels = new MiningModelCollection(this));
        public MiningStructurePermissionCollection MiningStructurePermissions => permissions ?? (permissions = new MiningStructurePermissionCollection(this));
        public Binding Source { get; set; }

        private MiningModelCollection miningModels;
        private MiningStructurePermissionCollection permissions;
    }

    public sealed class MiningStructureCollection : ModelComponentCollection<MiningStructure>
    {
        internal MiningStructureCollection(object owner) : base(owner) { }
        public MiningStructure Add(string name) => AddNew(new MiningStructure(), name, null);
        public MiningStructure Add(string name, string id) => AddNew(new MiningStructure(), name, id);
    }

    public class MiningModel : ProcessableMajorObject
    {
        public new MiningStructure Parent => parent as MiningStructure;
        public MiningModelPermissionCollection MiningModelPermissions => permissions ?? (permissions = new MiningModelPermissionCollection(this));

        private MiningModelPermissionCollection permissions;
    }

    public sealed class MiningModelCollection : ModelComponentCollection<MiningModel>
    {
        internal MiningModelCollection(object owner) : base(owner) { }
        public MiningModel Add(string name) => AddNew(new MiningModel(), name, null);
        public MiningModel Add(string name, string id) => AddNew(new MiningModel(), name, id);
    }

    public class MdxScript : MajorObject
    {
        public MdxScript() { }
        public MdxScript(string name, string id) { Name = name; ID = id; }
        public new Cube Parent => parent as Cube;
        public CommandCollection Commands => commands ?? (commands = new CommandCollection(this));
        public CalculationPropertyCollection CalculationProperties => calculationProperties ?? (calculationProperties = new CalculationPropertyCollection(this));

        private CommandCollection commands;
        private CalculationPropertyCollection calculationProperties;

        public new MdxScript Clone() => (MdxScript)base.Clone();
    }

    public sealed class MdxScriptCollection : ModelComponentCollection<MdxScript>
    {
        internal MdxScriptCollection(object owner) : base(owner) { }
        public MdxScript Add(string name) => AddNew(new MdxScript(), name, null);
        public MdxScript Add(string name, string id) => AddNew(new MdxScript(), name, id);
    }

    /// <summary>
    /// Empty in this stub, while the library class carries the proactive caching settings such as
    /// latency and silence interval.
    /// </summary>
    public class ProactiveCaching { }

    public class ImpersonationInfo
    {
        public ImpersonationInfo() { }
        public ImpersonationInfo(ImpersonationMode mode) { ImpersonationMode = mode; }
        public ImpersonationInfo(ImpersonationMode mode, string account, string password) { ImpersonationMode = mode; Account = account; Password = password; }
        public ImpersonationMode ImpersonationMode { get; set; }
        public string Account { get; set; }
        public string Password { get; set; }
    }
}
