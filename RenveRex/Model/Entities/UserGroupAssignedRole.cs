/*
 * Holds the name and description of a role assigned to a user group.
 */
namespace RenveRex.Model.Entities
{
    public class UserGroupAssignedRole
    {
         public string Description { get; set; }
        public string Name { get; set; }
    }
}
