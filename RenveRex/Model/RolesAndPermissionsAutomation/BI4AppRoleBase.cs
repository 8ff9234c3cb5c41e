/*
 * Base description of a role: its name, authentication type, fixed read level and permission list.
 * Subclasses decide MemberType, which feeds both the generated role name and the converter's
 * member handling.
 */
using RenveRex.Model.Enums;
using System.Collections.Generic;
using Microsoft.AnalysisServices.Tabular;

namespace RenveRex.Model.RolesAndPermissionsAutomation
{
    public class BI4AppRoleBase
    {
        public string Name { get; set; }
        /// <summary>
        /// The base getter has no body or setter, so a plain BI4AppRoleBase reports the enum's
        /// default value.
        /// </summary>
        public virtual BI4AppRoleMemberType MemberType { get; }
        public AuthenticationType AuthType { get; set; }
        /// <summary>
        /// The level is fixed at Read, so ConvertToModelPermission currently yields
        /// ModelPermission.Read.
        /// </summary>
        public BI4PermissionLevel PermissionLevel { get => BI4PermissionLevel.Read; }
        public List<BI4AppPermission> Permissions { get; private set; } = new List<BI4AppPermission>();

        public BI4AppRoleBase() { }

        public string GenerateFullRoleName()
        {
            // For a role named Sales the result is bi4app_, then the EnumDesc text for MemberType,
            // then _Sales.
            return $"bi4app_{Enums.Enums.EnumDesc(MemberType)}_{Name}";
        }

        public ModelPermission ConvertToModelPermission()
        {
            switch (PermissionLevel)
            {
                case BI4PermissionLevel.Read:
                    return ModelPermission.Read;
                case BI4PermissionLevel.Write:
                    return ModelPermission.Refresh;
                case BI4PermissionLevel.Admin:
                    return ModelPermission.Administrator;
                default:
                    return ModelPermission.None;
            }
        }
    }
}
