/*
 * Enums for roles and permissions automation: authentication kind, role member type, role target
 * type and permission level.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;


namespace RenveRex.Model.RolesAndPermissionsAutomation
{
    public enum AuthenticationType
    {
        None,

        Windows,

        Azure,
    }

    public enum BI4AppRoleMemberType
    {
        /// <summary>
        /// The Description attributes hold the lowercase text usergroup and user, which can be read
        /// through System.ComponentModel instead of the member names.
        /// </summary>
        [Description("usergroup")]
        UserGroup,

        [Description("user")]
        User
    }


    public enum BI4AppRoleTargetType
    {
        Company,
        GlobalDim,
        AppArea,
        Date,
        Table
    }

    public enum BI4PermissionLevel
    {
        Read,
        Write,
        Admin
    }
}
