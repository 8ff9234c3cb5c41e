// Stand-in for the Analysis Services tabular object model (TOM), which no package registry serves here:
// data sources, perspectives, cultures and translations, roles with their members and permissions.
using System.Linq;

namespace Microsoft.AnalysisServices.Tabular
{
    public abstract class DataSource : AnnotatedObject
    {
        public override ObjectType ObjectType => ObjectType.DataSource;
        public abstract DataSourceType Type { get; }
        public new DataSource Clone() => (DataSource)base.Clone();
    }

    public class ProviderDataSource : DataSource
    {
        public override DataSourceType Type => DataSourceType.Provider;
        public string ConnectionString { get; set; }
        public string Provider { get; set; }
        public ImpersonationMode ImpersonationMode { get; set; }
        public string Account { get; set; }
        public string Password { get; set; }
        public int Timeout { get; set; }
        public int MaxConnections { get; set; }
        public DatasourceIsolation Isolation { get; set; }
    }

    public class PerspectiveTable : MetadataObject
    {
        public PerspectiveTable() { PerspectiveColumns = new PerspectiveItemCollection<PerspectiveColumn>(this); PerspectiveMeasures = new PerspectiveItemCollection<PerspectiveMeasure>(this); PerspectiveHierarchies = new PerspectiveItemCollection<PerspectiveHierarchy>(this); }
        public override ObjectType ObjectType => ObjectType.PerspectiveTable;
        public Perspective Perspective => parent as Perspective;
        private Table tableRef;
        public Table Table { get => tableRef; set => tableRef = value; }
        public string Name => Table?.Name;
        public bool IncludeAll { get; set; }
        private AnnotationCollection annotations;
        public AnnotationCollection Annotations => annotations ?? (annotations = new AnnotationCollection(this));
        public PerspectiveItemCollection<PerspectiveColumn> PerspectiveColumns { get; }
        public PerspectiveItemCollection<PerspectiveMeasure> PerspectiveMeasures { get; }
        public PerspectiveItemCollection<PerspectiveHierarchy> PerspectiveHierarchies { get; }
    }

    public sealed class PerspectiveTableCollection : MetadataObjectCollection<PerspectiveTable>
    {
        internal PerspectiveTableCollection(object owner) : base(owner) { }
        protected override string KeyOf(PerspectiveTable item) => item.Table?.Name;
    }

    /// <summary>An object of a table that a perspective shows.</summary>
    public abstract class PerspectiveItem : MetadataObject
    {
        internal NamedMetadataObject objectRef;
        public string Name => objectRef?.Name;
    }

    public class PerspectiveColumn : PerspectiveItem
    {
        public override ObjectType ObjectType => ObjectType.PerspectiveColumn;
        public Column Column { get => (Column)objectRef; set => objectRef = value; }
    }

    public class PerspectiveMeasure : PerspectiveItem
    {
        public override ObjectType ObjectType => ObjectType.PerspectiveMeasure;
        public Measure Measure { get => (Measure)objectRef; set => objectRef = value; }
    }

    public class PerspectiveHierarchy : PerspectiveItem
    {
        public override ObjectType ObjectType => ObjectType.PerspectiveHierarchy;
        public Hierarchy Hierarchy { get => (Hierarchy)objectRef; set => objectRef = value; }
    }

    public sealed class PerspectiveItemCollection<T> : MetadataObjectCollection<T> where T : PerspectiveItem
    {
        internal PerspectiveItemCollection(object owner) : base(owner) { }
        protected override string KeyOf(T item) => item.Name;
    }

    public class Culture : AnnotatedObject
    {
        public Culture() { ObjectTranslations = new ObjectTranslationCollection(this); }
        public Culture(string name) : this() { Name = name; }
        public override ObjectType ObjectType => ObjectType.Culture;
        public ObjectTranslationCollection ObjectTranslations { get; }
        public new Culture Clone() => (Culture)base.Clone();
    }

    public class ObjectTranslation : MetadataObject
    {
        public override ObjectType ObjectType => ObjectType.ObjectTranslation;
        public Culture Culture => parent as Culture;
        private MetadataObject objectRef;
        public MetadataObject Object { get => objectRef; set => objectRef = value; }
        public TranslatedProperty Property { get; set; }
        public string Value { get; set; }
    }

    public sealed class ObjectTranslationCollection : MetadataObjectCollection<ObjectTranslation>
    {
        internal ObjectTranslationCollection(object owner) : base(owner) { }
        protected override string KeyOf(ObjectTranslation item) => null;
        public ObjectTranslation this[MetadataObject obj, TranslatedProperty property] => this.FirstOrDefault(t => t.Object == obj && t.Property == property);
        public void SetTranslation(MetadataObject obj, TranslatedProperty property, string value)
        {
            var translation = this[obj, property];
            if (translation == null) Add(translation = new ObjectTranslation { Object = obj, Property = property });
            translation.Value = value;
        }
    }

    public class ModelRole : AnnotatedObject
    {
        public ModelRole() { Members = new ModelRoleMemberCollection(this); TablePermissions = new TablePermissionCollection(this); }
        public override ObjectType ObjectType => ObjectType.Role;
        public ModelPermission ModelPermission { get; set; }
        public ModelRoleMemberCollection Members { get; }
        public TablePermissionCollection TablePermissions { get; }
        public new ModelRole Clone() => (ModelRole)base.Clone();
    }

    public sealed class ModelRoleMemberCollection : MetadataObjectCollection<ModelRoleMember>
    {
        internal ModelRoleMemberCollection(object owner) : base(owner) { }
        protected override string KeyOf(ModelRoleMember item) => item.MemberName;
    }

    public abstract class ModelRoleMember : MetadataObject
    {
        public override ObjectType ObjectType => ObjectType.RoleMembership;
        public ModelRole Role => parent as ModelRole;
        public string MemberName { get; set; }
        public string MemberID { get; set; }
        public string IdentityProvider { get; set; }
    }

    public class WindowsModelRoleMember : ModelRoleMember { }

    public class ExternalModelRoleMember : ModelRoleMember
    {
        public RoleMemberType MemberType { get; set; }
    }

    public class TablePermission : MetadataObject
    {
        public TablePermission() { ColumnPermissions = new ColumnPermissionCollection(this); }
        public override ObjectType ObjectType => ObjectType.TablePermission;
        public ModelRole Role => parent as ModelRole;
        private Table tableRef;
        public Table Table { get => tableRef; set => tableRef = value; }
        public string Name => Table?.Name;
        public string FilterExpression { get; set; }
        public MetadataPermission MetadataPermission { get; set; }
        public ColumnPermissionCollection ColumnPermissions { get; }
        public new TablePermission Clone() => (TablePermission)base.Clone();
    }

    public sealed class TablePermissionCollection : MetadataObjectCollection<TablePermission>
    {
        internal TablePermissionCollection(object owner) : base(owner) { }
        protected override string KeyOf(TablePermission item) => item.Table?.Name;
    }

    public class ColumnPermission : MetadataObject
    {
        public override ObjectType ObjectType => ObjectType.ColumnPermission;
        public TablePermission TablePermission => parent as TablePermission;
        private Column columnRef;
        public Column Column { get => columnRef; set => columnRef = value; }
        public string Name => Column?.Name;
        public MetadataPermission MetadataPermission { get; set; }
    }

    public sealed class ColumnPermissionCollection : MetadataObjectCollection<ColumnPermission>
    {
        internal ColumnPermissionCollection(object owner) : base(owner) { }
        protected override string KeyOf(ColumnPermission item) => item.Column?.Name;
    }
}
