using System.Linq;
using RenveRex.Model;
using RenveRex.Model.AX;
using Xunit;

namespace RenveRex.Tests.Model
{
    /// <summary>
    /// The default dimension slots of an AX company are named, distinct empty slots that the
    /// Companies step's name check lets pass and the source read and deploy can cast; adding or
    /// removing a company dimension keeps the global dimensions not mapped yet.
    /// </summary>
    public class CompanyDimensionSlotsTests
    {
        [Fact]
        public void DefaultSlotsAreNamedAndUnmappedGlobalDimensionsStay()
        {
            var instance = new BI4AXInstance();
            var ds = new AXDatabaseDataSource { Credentials = new DatabaseCredentials() };
            var company = new Company { Name = "USMF", IsSelected = true };
            ds.Companies.Add(company);
            instance.DataSources.Add(ds);

            company.SetCompanyDefaultDimensions();
            company.SetCompanyDefaultItemDimensions();
            Assert.Equal("Item Dimension 3", company.SelectedItemDimensions[2].Name);
            Assert.Equal(20, company.SelectedDimensions.Select(d => d.Name).Where(n => n != "").Distinct().Count());
            Assert.All(company.SelectedItemDimensions, d => Assert.False(((CompanyDimensionObject)d).IsValid));

            var department = new CompanyDimensionObject("1", "Department", "Department", "1", company);
            Assert.True(company.SelectDimension(department, "0"));
            company.DeselectDimension(company.SelectedDimensions[0]);
            Assert.Equal("Dimension 1", company.SelectedDimensions[0].Name);

            instance.GlobalDimensions.Add(new CompanyObject("1", "Dimension1", "Dimension 1", "1", null));
            instance.GlobalDimensions.Add(new CompanyObject("2", "Department", "Department", "1", null) { MappedObjectCode = "Department" });
            instance.RemoveSelectedDimensions();
            Assert.Equal(new[] { "Dimension 1" }, instance.GlobalDimensions.Select(g => g.Name));
        }
    }
}
