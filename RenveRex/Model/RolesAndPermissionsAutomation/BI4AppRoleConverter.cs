/*
 * Builds a tabular ModelRole from a BI4AppRoleBase, as an extension on the model. Each permission
 * is mapped by target type to TablePermissions on tables found by annotations or name. App-area
 * permissions are first collected into allowed and denied lists. Afterwards, tables in blocked
 * areas get a FALSE() filter. Members are added last according to member and authentication type,
 * and any failure surfaces as a WizardException.
 */
using RenveRex.Model.Enums;
using RenveRex.Utility.Exceptions;
using Microsoft.AnalysisServices.Tabular;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenveRex.Model.RolesAndPermissionsAutomation
{
    public static class BI4AppRoleConverter
    {
        /// <summary>
        /// The model is only read to look up tables; the returned role is built here and is not
        /// added to the model.
        /// </summary>
        public static ModelRole ToModelRole(this Microsoft.AnalysisServices.Tabular.Model model, BI4AppRoleBase userRole)
        {
            try
            {
                #region init

                var newRole = new ModelRole
                {
                    Name = userRole.GenerateFullRoleName(),
                    ModelPermission = userRole.ConvertToModelPermission()
                };

                // App-area permissions are only recorded here and applied after the loop, because
                // hiding areas depends on the whole set of allowed areas.
                var allowedAreas = new List<string>();
                var deniedAreas = new List<string>();

                #endregion
                #region set table permissions on role

                foreach (var appPermission in userRole.Permissions)
                {
                    switch (appPermission.TargetType)
                    {
                        case BI4AppRoleTargetType.Company:

                            // Every table annotated BI4-Dim-Name = "Company" gets its own
                            // TablePermission, with the filter built against that table's name.
                            var companyTbls = model.Tables.Where(x => x.Annotations.FirstOrDefault(y => y.Name == "BI4-Dim-Name")?.Value == "Company");
                            foreach(var tbl in companyTbls)
                            {
                                var newTablePermission = new TablePermission()
                                {
                                    Table = tbl,
                                    FilterExpression = appPermission.GenerateCompanyDax(tbl.Name)
                                };
                                newRole.TablePermissions.Add(newTablePermission);
                            }

                            break;
                        case BI4AppRoleTargetType.GlobalDim:

                            // Global dimension tables match when their BI4-Global-Dim-Name
                            // annotation equals the permission's TargetObjectArea; each match gets
                            // a filter built from this permission's non-denied details.
                            var globalDimTbls = model.Tables.Where(x => x.Annotations.FirstOrDefault(y => y.Name == "BI4-Global-Dim-Name")?.Value == appPermission.TargetObjectArea);
                            foreach (var tbl in globalDimTbls)
                            {
                                var newTablePermission = new TablePermission()
                                {
                                    Table = tbl,
                                    FilterExpression = appPermission.GenerateGlobalDimDax(tbl.Name)
                                };
                                newRole.TablePermissions.Add(newTablePermission);
                            }

                            break;
                        case BI4AppRoleTargetType.AppArea:

                            // Only the first detail's Deny flag decides whether the whole area
                            // goes to the denied or the allowed list.
                            if (appPermission.PermissionDetails.FirstOrDefault().Deny)
                                deniedAreas.Add(appPermission.TargetObjectArea);
                            else
                                allowedAreas.Add(appPermission.TargetObjectArea);

                            break;
                        case BI4AppRoleTargetType.Date:

                            // Date-dimension tables are found by annotation; all details' dates
                            // merge into one span per table.
                            var dateTbls = model.Tables.Where(x => x.Annotations.FirstOrDefault(y => y.Name == "BI4-Dim-Name")?.Value == "Date");
                            foreach (var tbl in dateTbls)
                            {
                                var newTablePermission = new TablePermission()
                                {
                                    Table = tbl,
                                    FilterExpression = appPermission.GenerateDateDax(tbl.Name)
                                };
                                newRole.TablePermissions.Add(newTablePermission);
                            }

                            break;
                        case BI4AppRoleTargetType.Table:

                            // The table is matched by exact name; if none matches, the permission
                            // is skipped without error.
                            var tableArea = model.Tables.FirstOrDefault(x => x.Name == appPermission.TargetObjectArea);
                            if (tableArea != null)
                            {
                                var newTablePermission = new TablePermission()
                                {
                                    Table = tableArea,
                                    FilterExpression = appPermission.GenerateTableDax()
                                };
                                newRole.TablePermissions.Add(newTablePermission);
                            }

                            break;
                        // Target types not handled above add nothing to the role.
                        default:
                            break;
                    }
                }

                #endregion
                #region set app areas restriction
                
                // Only tables with a BI4-App-Area annotation take part, and tables whose name
                // starts with "Common" are excluded, so area rules never hide them.
                var appAreaTbls = model.Tables.Where(x => x.Annotations.Any(y => y.Name == "BI4-App-Area") && !x.Name.StartsWith("Common"));

                var deniedTbls = new List<Table>();

                if (deniedAreas.Any())
                {    
                    foreach(var deniedArea in deniedAreas)
                    {
                        // Value can be read directly because appAreaTbls only holds tables that
                        // have this annotation; the Contains check keeps each table once even if
                        // several denied areas match it.
                        foreach (var deniedTbl in appAreaTbls.Where(x => x.Annotations.FirstOrDefault(y => y.Name == "BI4-App-Area").Value == deniedArea))
                        {
                            if (!deniedTbls.Contains(deniedTbl))
                                deniedTbls.Add(deniedTbl);
                        }
                    }
                }

                // Once any area is explicitly allowed, every other app-area table is hidden too.
                // With allowed {"Sales"}, a Finance-area table is added to the denied list. With
                // only denials, unlisted areas stay visible.
                if (allowedAreas.Any())
                {

                    foreach (var tbl in appAreaTbls)
                    {
                        var tblAppArea = tbl.Annotations.FirstOrDefault(y => y.Name == "BI4-App-Area");

                        //tbl is marked as app area
                        //allowedAreas doenst contain tbl annotation
                        //tbl not in denied list
                        if (tblAppArea != null && !allowedAreas.Contains(tblAppArea.Value) && !deniedTbls.Contains(tbl))
                        {
                            deniedTbls.Add(tbl);
                        }
                    }
                }

                // A FALSE() filter returns no rows, so each denied table shows no data to role
                // members.
                foreach(var tbl in deniedTbls)
                {
                    var newTablePermission = new TablePermission()
                    {
                        Table = tbl,
                        FilterExpression = "FALSE()"
                    };
                    newRole.TablePermissions.Add(newTablePermission);
                }

                #endregion
                #region set member to role

                switch (userRole.MemberType)
                {
                    case BI4AppRoleMemberType.User:

                        // The as-cast relies on a User member type coming from a BI4AppUserRole.
                        var userRoleObject = userRole as BI4AppUserRole;

                        var memberName = userRoleObject.MemberName;
                        if (!string.IsNullOrEmpty(memberName))
                        {

                            // Authentication types other than Windows and Azure add no member.
                            switch (userRole.AuthType)
                            {
                                case AuthenticationType.Windows:
                                    newRole.Members.Add(new WindowsModelRoleMember() { MemberName = memberName });
                                    break;
                                case AuthenticationType.Azure:
                                    newRole.Members.Add(new ExternalModelRoleMember()
                                    {
                                        MemberName = (userRole as BI4AppUserRole).MemberName,
                                        IdentityProvider = "AzureAD",
                                        MemberType = RoleMemberType.User
                                    });
                                    break;
                            }
                        }

                        break;
                    case BI4AppRoleMemberType.UserGroup:

                        // For Azure only the first name in MembersNames becomes a group member.
                        // Windows, and any other auth type, adds every non-empty name as a
                        // separate Windows member.
                        if (userRole.AuthType == AuthenticationType.Azure)
                        {
                            var groupMembers = (userRole as BI4AppUserGroupRole).MembersNames.FirstOrDefault();
                            if (!string.IsNullOrEmpty(groupMembers))
                            {
                                newRole.Members.Add(new ExternalModelRoleMember()
                                {
                                    MemberName = groupMembers,
                                    IdentityProvider = "AzureAD",
                                    MemberType = RoleMemberType.Group
                                });
                            }
                        }
                        else
                        {
                            foreach (var mn in (userRole as BI4AppUserGroupRole).MembersNames)
                            {
                                if (!string.IsNullOrEmpty(mn))
                                    newRole.Members.Add(new WindowsModelRoleMember() { MemberName = mn });
                            }
                        }

                        break;
                }

                #endregion

                return newRole;
            }
            catch (Exception ex)
            {
                // Any exception from the steps above is rethrown with code ERROR_W94, its message
                // and the original as inner exception.
                throw new WizardException("ERROR_W94", ex.Message, ex, "BI4AppRoleConverter.ToModelRole");
            }
        }
    }
}
