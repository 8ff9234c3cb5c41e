/*
 * Role for a single member name; MemberType is fixed to User for the converter.
 */
using RenveRex.Model.Enums;

namespace RenveRex.Model.RolesAndPermissionsAutomation
{
    public class BI4AppUserRole : BI4AppRoleBase
    {
        public override BI4AppRoleMemberType MemberType => BI4AppRoleMemberType.User;

        public string MemberName { get; set; }

        public BI4AppUserRole() { }
    }
}
