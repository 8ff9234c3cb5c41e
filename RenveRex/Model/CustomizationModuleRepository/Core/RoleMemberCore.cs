/*
 * Metadata for a single role member, identified only by its name.
 */
using RenveRex.Model.Enums;
using Newtonsoft.Json;

namespace RenveRex.Model.CustomizationModuleRepository.Core
{
    public class RoleMemberCore : MetadataCore, INamed
    {
        public string BI4Name { get; set; }
    }
}
