using System;
using System.IO;
using System.Linq;
using RenveRex.Model;
using RenveRex.Model.Nav;
using Xunit;

namespace RenveRex.Tests.Model
{
    /// <summary>
    /// A company's dimension and country objects keep no owner in the instance file; reading the
    /// file (open) and the copy the Properties window edits (Clone) give it back, as the Companies
    /// view's add/remove of a dimension reads it.
    /// </summary>
    public class InstanceCompanyObjectOwnerTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "RenveRexOwner_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        [Fact]
        public void ReadAndClonedInstanceCompanyObjectsKnowTheirCompany()
        {
            var instance = new BI4NavInstance { Name = "Demo", InstancePath = folder };
            var ds = new NavDatabaseDataSource { ServerInstanceName = "nav", DatabaseName = "CRONUS" };
            var company = new Company { Name = "Cronus", DataSourceID = ds.ID, IsSelected = true };
            company.AllDimensions.Add(new CompanyObject("", "AREA", "Area", "1", company));
            company.SelectedDimensions.Add(new CompanyDimensionObject("1", "DEPT", "Department", "1", company));
            company.AllCountries.Add(new CompanyObject("", "DE", "Germany", "", company));
            ds.Companies.Add(company);
            instance.DataSources.Add(ds);

            Assert.True(instance.WriteFile());
            foreach (RalreTo copy in new[] { RalreTo.ReadFile(instance.InstanceFullName), instance.Clone() })
            {
                Company read = copy.Companies.Single();
                Assert.All(read.AllDimensions.Concat(read.SelectedDimensions).Concat(read.AllCountries), o => Assert.Same(read, o.Company));
            }
        }
    }
}
