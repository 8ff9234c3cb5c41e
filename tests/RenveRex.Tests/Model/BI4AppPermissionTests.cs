using System;
using RenveRex.Model.RolesAndPermissionsAutomation;
using Xunit;

namespace RenveRex.Tests.Model
{
    /// <summary>
    /// A date permission's row filter keeps the dates between its start and its end.
    /// </summary>
    public class BI4AppPermissionTests
    {
        [Fact]
        public void ADateRangeFilterTestsTheDateAgainstBothEnds()
        {
            var permission = new BI4AppPermission();
            permission.PermissionDetails.Add(new BI4AppPermissionDetails { StartDate = new DateTime(2020, 1, 1), EndDate = new DateTime(2022, 12, 31) });

            Assert.Equal("DATE(2020, 1, 1) <= 'Date'[Date] && 'Date'[Date] <= DATE(2022, 12, 31)", permission.GenerateDateDax("Date"));
        }
    }
}
