// Stand-in for the Analysis Services tabular object model (TOM), which no package registry serves here:
// data sources, perspectives, cultures and translations, roles with their members and permissions.
using System.Linq;

namespace Microsoft.AnalysisServices.Tabular
{
    /// <summary>
    /// Describes data sources, perspective membership, translations and roles as in-memory objects.
    /// Table permissions, column permissions and perspective tables give the name of the table or
    /// column they reference as their key, and role members give their member name, so an entry
    /// whose Table or Column is unset has a null key. Translations give no key at all. Name on
    /// permission and perspective entries is read from the referenced object rather than stored.
    /// </summary>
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
    }

    public class PerspectiveTable : MetadataObject
    {
        public override ObjectType ObjectType => ObjectType.PerspectiveTable;
        public Perspective Perspective => parent as Perspective;
        private Table tableRef;
        public Table Table { get => tableRef; set => tableRef = value; }
        public string Name => Table?.Name;
        public bool IncludeAll { get; set; }
        private AnnotationCollection annotations;
        public AnnotationCollection Annotations => annotations ?? (annotations = new AnnotationCollection(this));
    }

    public sealed class PerspectiveTableCollection : MetadataObjectCollection<PerspectiveTable>
    {
        internal PerspectiveTableCollection(object owner) : base(owner) { }
        protected override string KeyOf(PerspectiveTable item) => item.Table?.Name;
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
    }

    public sealed class ColumnPermissionCollection : MetadataObjectCollection<ColumnPermission>
    {
        internal ColumnPermissionCollection(object owner) : base(owner) { }
        protected override string KeyOf(ColumnPermission item) => item.Column?.Name;
    }
}
