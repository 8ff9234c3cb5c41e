// Stand-in for the Analysis Services object model (AMO), which no package registry serves here:
// the role permissions on databases, data sources, cubes, dimensions, attributes, cells and mining objects.
using System.Linq;

namespace Microsoft.AnalysisServices
{
    public abstract class Permission : MajorObject
    {
        public string RoleID { get; set; }
        public Role Role => ParentDatabase?.Roles.Find(RoleID);
        public ReadAccess Read { get; set; }
        public WriteAccess Write { get; set; }
        public ReadDefinitionAccess ReadDefinition { get; set; }
        public bool Process { get; set; }
    }

    /// <summary>A collection of permissions, one per role.</summary>
    public abstract class PermissionCollection<T> : ModelComponentCollection<T> where T : Permission, new()
    {
        internal PermissionCollection(object owner) : base(owner) { }
        public T Add(string roleId) => Add(roleId, null, null);
        public T Add(string roleId, string name, string id) { var p = new T { RoleID = roleId }; return AddNew(p, name ?? roleId, id ?? GetNewID(roleId)); }
        public bool CanAdd(T permission, out string error)
        {
            error = Contains(permission.ID) ? $"A permission with ID '{permission.ID}' already exists." : null;
            return error == null;
        }
    }

    public class DatabasePermission : Permission
    {
        public bool Administer { get; set; }
        public new DatabasePermission Clone() => (DatabasePermission)base.Clone();
    }

    public sealed class DatabasePermissionCollection : PermissionCollection<DatabasePermission> { internal DatabasePermissionCollection(object owner) : base(owner) { } }

    public class DataSourcePermission : Permission { }

    public sealed class DataSourcePermissionCollection : PermissionCollection<DataSourcePermission> { internal DataSourcePermissionCollection(object owner) : base(owner) { } }

    public class CubePermission : Permission
    {
        public ReadSourceDataAccess ReadSourceData { get; set; }
        public CubeDimensionPermissionCollection DimensionPermissions => dimensionPermissions ?? (dimensionPermissions = new CubeDimensionPermissionCollection(this));
        public CellPermissionCollection CellPermissions => cellPermissions ?? (cellPermissions = new CellPermissionCollection(this));

        private CubeDimensionPermissionCollection dimensionPermissions;
        private CellPermissionCollection cellPermissions;
    }

    public sealed class CubePermissionCollection : PermissionCollection<CubePermission> { internal CubePermissionCollection(object owner) : base(owner) { } }

    public class DimensionPermission : Permission
    {
        public AttributePermissionCollection AttributePermissions => attributePermissions ?? (attributePermissions = new AttributePermissionCollection(this));
        public string AllowedRowsExpression { get; set; }

        private AttributePermissionCollection attributePermissions;
    }

    public sealed class DimensionPermissionCollection : PermissionCollection<DimensionPermission> { internal DimensionPermissionCollection(object owner) : base(owner) { } }

    /// <summary>
    /// The real MiningStructurePermission has an AllowDrillThrough setting, but this stub declares
    /// no members beyond those of Permission.
    /// </summary>
    public class MiningStructurePermission : Permission { }

    public sealed class MiningStructurePermissionCollection : PermissionCollection<MiningStructurePermission> { internal MiningStructurePermissionCollection(object owner) : base(owner) { } }

    /// <summary>
    /// The real MiningModelPermission adds AllowBrowsing and AllowDrillThrough, but this stub has
    /// no members of its own.
    /// </summary>
    public class MiningModelPermission : Permission
    {
    }

    public sealed class MiningModelPermissionCollection : PermissionCollection<MiningModelPermission> { internal MiningModelPermissionCollection(object owner) : base(owner) { } }

    public class CubeDimensionPermission : ModelComponent
    {
        public CubeDimensionPermission() { }
        public CubeDimensionPermission(string cubeDimensionId) { CubeDimensionID = cubeDimensionId; }
        public string CubeDimensionID { get; set; }
        public string Description { get; set; }
        public ReadAccess Read { get; set; }
        public WriteAccess Write { get; set; }
        public AttributePermissionCollection AttributePermissions => attributePermissions ?? (attributePermissions = new AttributePermissionCollection(this));

        private AttributePermissionCollection attributePermissions;
    }

    public sealed class CubeDimensionPermissionCollection : ModelComponentCollection<CubeDimensionPermission>
    {
        internal CubeDimensionPermissionCollection(object owner) : base(owner) { }
        protected override string IdOf(CubeDimensionPermission item) => item.CubeDimensionID;
        public CubeDimensionPermission Add(string cubeDimensionId) => Add(new CubeDimensionPermission(cubeDimensionId));
    }

    public class AttributePermission : ModelComponent
    {
        public AttributePermission() { }
        public AttributePermission(string attributeId) { AttributeID = attributeId; }
        public string AttributeID { get; set; }
        public string Description { get; set; }
        public string AllowedSet { get; set; }
        public string DeniedSet { get; set; }
        public string DefaultMember { get; set; }
        public string VisualTotals { get; set; }
    }

    public sealed class AttributePermissionCollection : ModelComponentCollection<AttributePermission>
    {
        internal AttributePermissionCollection(object owner) : base(owner) { }
        protected override string IdOf(AttributePermission item) => item.AttributeID;
        public AttributePermission Add(string attributeId) => Add(new AttributePermission(attributeId));
    }

    public class CellPermission : ModelComponent
    {
        public CellPermission() { }
        public CellPermission(CellPermissionAccess access) { Access = access; }
        public CellPermission(CellPermissionAccess access, string expression) { Access = access; Expression = expression; }
        public CellPermissionAccess Access { get; set; }
        public string Expression { get; set; }
        public string Description { get; set; }
    }

    public sealed class CellPermissionCollection : ModelComponentCollection<CellPermission>
    {
        internal CellPermissionCollection(object owner) : base(owner) { }
        public CellPermission Add(CellPermissionAccess access) => Add(new CellPermission(access));
        public CellPermission Find(CellPermissionAccess access) => this.FirstOrDefault(c => c.Access == access);
    }
}
