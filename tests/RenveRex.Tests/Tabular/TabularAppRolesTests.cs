using System.Linq;
using Microsoft.AnalysisServices.Tabular;
using RenveRex.Model.RolesAndPermissionsAutomation;
using Xunit;

namespace RenveRex.Tests.Tabular
{
    /// <summary>
    /// The Cloud tab's Get permissions rebuilds the tabular model's bi4app roles from the users the
    /// warehouse holds, whose Authentication column is the member's Windows login (DOMAIN\user):
    /// each role takes those logins as Windows members.
    /// </summary>
    public class TabularAppRolesTests
    {
        [Fact]
        public void UserAndGroupRolesTakeTheWindowsLoginsAsMembers()
        {
            var model = new Microsoft.AnalysisServices.Tabular.Model();

            var userRole = model.ToModelRole(new BI4AppUserRole { Name = "ANNA", MemberName = @"CONTOSO\anna", AuthType = AuthenticationType.Windows });
            var groupRole = model.ToModelRole(new BI4AppUserGroupRole { Name = "SALES", MembersNames = { @"CONTOSO\anna", @"CONTOSO\bob", "" }, AuthType = AuthenticationType.Windows });

            Assert.Equal("bi4app_user_ANNA", userRole.Name);
            Assert.Equal(new[] { @"CONTOSO\anna" }, userRole.Members.OfType<WindowsModelRoleMember>().Select(m => m.MemberName));
            Assert.Equal("bi4app_usergroup_SALES", groupRole.Name);
            Assert.Equal(new[] { @"CONTOSO\anna", @"CONTOSO\bob" }, groupRole.Members.OfType<WindowsModelRoleMember>().Select(m => m.MemberName));
        }
    }
}
