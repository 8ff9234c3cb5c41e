/*
 * Metadata record that grants a permission level on an object identified by name and id; the level
 * starts at Default.
 */
using RenveRex.Model.Enums;
using Newtonsoft.Json;

namespace RenveRex.Model.CustomizationModuleRepository.Core
{
    public class ObjectPermissionCore : MetadataCore, IRolePermission
    {
        public string          BI4Name         { get; set; }
        public string          ObjectId        { get; set; }
        public PermissionLevel PermissionLevel { get; set; } = PermissionLevel.Default;
    }
}
