/*
 * Role whose members are a list of names; MemberType is fixed to UserGroup, which steers the
 * converter's member handling.
 */
using System.Collections.Generic;

namespace RenveRex.Model.RolesAndPermissionsAutomation
{
    public class BI4AppUserGroupRole : BI4AppRoleBase
    {
        public override BI4AppRoleMemberType MemberType => BI4AppRoleMemberType.UserGroup;

        public List<string> MembersNames { get; set; } = new List<string>();

        public BI4AppUserGroupRole() { }
    }
}
