/*
 * Holds the name and description of a role assigned to a user.
 */
namespace RenveRex.Model.Entities
{
    public class UserAssignedRole
    {
        public string Description { get; set; }
        public string Name { get; set; }

    }
}
