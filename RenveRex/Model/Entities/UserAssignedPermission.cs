/*
 * Holds one permission assigned to a user: flags for all resources, execute and read, plus the
 * related names, type, description and source.
 */
namespace RenveRex.Model.Entities
{
    public class UserAssignedPermission
    {
        public bool AllResources { get; set; }
        public string ALResources { get; set; }
        public string ALType { get; set; }
        public string Description { get; set; }
        public bool Execute { get; set; }
        public string Name { get; set; }
        public bool ReadData { get; set; }
        public string Source { get; set; }

    }
}
