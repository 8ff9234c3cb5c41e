namespace RenveRex.Model.CustomizationModuleRepository.Core
{
    /// <summary>
    /// An object of the customization metadata that reports its validation state (MetadataCore).
    /// </summary>
    public interface IMetadata
    {
        Enums.CustomizationObjectState NameState { get; }
    }

    /// <summary>
    /// A metadata object bound to an object of the analytical model (MetadataObjectCore).
    /// </summary>
    public interface IMetadataObject : IMetadata
    {
    }

    /// <summary>
    /// A customization object of the wizard (named objects, extended measures).
    /// </summary>
    public interface IBaseObject
    {
    }

    /// <summary>
    /// A role of the analytical model with its members and object permissions (RoleCore).
    /// </summary>
    public interface IRole : IMetadata
    {
        string BI4Name { get; set; }
    }

    /// <summary>
    /// A permission of a role on one object of the analytical model (ObjectPermissionCore).
    /// </summary>
    public interface IRolePermission : IMetadata
    {
        string BI4Name { get; set; }
    }
}
