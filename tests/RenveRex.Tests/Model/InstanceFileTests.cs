using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using RenveRex.Data.Module;
using RenveRex.Model;
using RenveRex.Model.AX;
using RenveRex.Model.Nav;
using RenveRex.Utility.Cryptography;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.Serialization;
using Xunit;

namespace RenveRex.Tests.Model
{
    /// <summary>
    /// The instance file as the instance service writes and reads it (RalreTo.WriteFile/ReadFile).
    /// The service itself works on IGlobal, which no class can implement under Mono (it names
    /// WPF's Window), so the tests go through the file functions it calls.
    /// </summary>
    public class InstanceFileTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "RenveRexInstance_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        private static NavDatabaseDataSource Source(string server, string database, string company)
        {
            var ds = new NavDatabaseDataSource { ServerInstanceName = server, DatabaseName = database, DataSourceVersion = "15" };
            ds.Credentials = new DatabaseCredentials { AuthenticationType = AuthenticationType.Sql, UserName = "bi", Password = "secret" };
            ds.Companies.Add(new Company { Name = company, DataSourceID = ds.ID, IsSelected = true });
            return ds;
        }

        [Fact]
        public void SavedInstanceReopensWithItsDataSources()
        {
            var instance = new BI4NavInstance { Name = "Demo", InstancePath = folder };
            instance.WarehouseDataSource = new DatabaseDataSource("dwh", "DemoDW", new DatabaseCredentials());
            instance.DataSources.Add(Source("nav1", "CRONUS", "Cronus Ltd."));
            instance.DataSources.Add(Source("nav2", "CRONUS_BE", "Cronus BE"));

            Assert.True(instance.WriteFile());
            RalreTo reopened = RalreTo.ReadFile(Path.Combine(folder, "Demo.bi4ax"));

            Assert.IsType<BI4NavInstance>(reopened);
            Assert.Equal("DemoDW", reopened.WarehouseDataSource.DatabaseName);
            Assert.Equal(new[] { "nav1/CRONUS", "nav2/CRONUS_BE" }, reopened.DataSources.Select(ds => ds.ID));
            Assert.All(reopened.DataSources, ds => Assert.IsType<NavDatabaseDataSource>(ds));
            Assert.Equal("secret", reopened.DataSources[1].Credentials.Password);
            Assert.Equal("Cronus BE", reopened.DataSources[1].Companies.Single().Name);
        }

        [Fact]
        public void MissingOrDamagedInstanceFileRaisesOpenError()
        {
            string missing = Path.Combine(folder, "None.bi4ax");
            Assert.Equal("ERROR_186", Assert.Throws<InstanceServiceException>(() => RalreTo.ReadFile(missing)).Code);

            Directory.CreateDirectory(folder);
            string damaged = Path.Combine(folder, "Damaged.bi4ax");
            File.WriteAllText(damaged, "not an instance");
            Assert.Equal("ERROR_186", Assert.Throws<InstanceServiceException>(() => RalreTo.ReadFile(damaged)).Code);
        }

        /// <summary>
        /// The command line rename (CommandLineHandler.RenameInstance) decrypts the saved instance
        /// and reads the warehouse and the AX source by element names; CommandLineHandler itself shows
        /// WPF message boxes and connects to SQL Server, so the file is read along the paths it reads.
        /// The source's warehouse id is one value (the AX deployment writes IdOnDatabase, the
        /// Companies step and the cloud permissions read IntegerID), and an AX instance is of the AX
        /// type, which picks the AX modules when it is opened again.
        /// </summary>
        [Fact]
        public void SavedAXInstanceHasTheElementsTheRenameReadsAndKeepsItsDeployedIdAndType()
        {
            var instance = new BI4AXInstance { Name = "AxDemo", InstancePath = folder };
            instance.WarehouseDataSource = new DatabaseDataSource("localhost", "AxDemoDW", new DatabaseCredentials());
            var axSource = new AXDatabaseDataSource
            {
                ServerInstanceName = "axsql",
                DatabaseName = "AXDB",
                DataSourceVersion = "6.3",
                Credentials = new DatabaseCredentials { AuthenticationType = AuthenticationType.Sql, UserName = "bi", Password = "secret" }
            };
            axSource.IdOnDatabase = 7;
            instance.DataSources.Add(axSource);
            Assert.True(instance.WriteFile());

            string path = Path.Combine(folder, "AxDemo.bi4ax");
            XDocument doc = XDocument.Parse(FileCrypt.Decrypt(FileXmlSerializer.DecompressEncryptedData(path)));
            XElement warehouse = doc.Root.Elements("warehouseDataSource").Single();
            XElement source = doc.Root.Elements("axDataSources")
                .Where(g => g.Element("axDataSourceNew").Element("AxDatabaseDataSource").Element("serverInstanceName").Value.Trim() == "axsql"
                         && g.Element("axDataSourceNew").Element("AxDatabaseDataSource").Element("databaseName").Value.Trim() == "AXDB")
                .Elements("axDataSourceNew").Elements("AxDatabaseDataSource").Single();

            Assert.Equal("AxDemoDW", warehouse.Element("databaseName").Value);
            Assert.Equal("Windows", warehouse.Element("Credentials").Element("authenticationType").Value);
            Assert.Equal("Sql", source.Element("Credentials").Element("authenticationType").Value);
            Assert.Equal("bi", source.Element("Credentials").Element("username").Value);

            RalreTo reopened = RalreTo.ReadFile(path);
            AXDatabaseDataSource ds = Assert.IsType<AXDatabaseDataSource>(Assert.Single(reopened.DataSources));
            Assert.Equal("axsql/AXDB", ds.ID);
            Assert.Equal("secret", ds.Credentials.Password);
            Assert.Equal(InstanceType.AX, reopened.RalreToType);
            Assert.Equal(7, ds.IntegerID);
            ds.IntegerID = 3;
            Assert.Equal(3, ds.IdOnDatabase);
        }

        /// <summary>
        /// A company's dimension and country objects keep no owner in the instance file; reading the
        /// file (open) and the copy the Properties window edits (Clone) give it back, as the Companies
        /// view's add/remove of a dimension reads it.
        /// </summary>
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

        /// <summary>
        /// Files saved before the companies step added its dimension rows as dimension objects hold
        /// plain company objects among a company's selected (item) dimensions; the open reads them as
        /// the dimension objects the stage deploy and the source read cast each selected row to,
        /// with their mapping to the global dimension.
        /// </summary>
        [Fact]
        public void EarlierPlainSelectedDimensionRowsAreReadAsDimensionObjects()
        {
            var instance = new BI4NavInstance { Name = "Demo", InstancePath = folder };
            var ds = new NavDatabaseDataSource { ServerInstanceName = "nav", DatabaseName = "CRONUS" };
            var company = new Company { Name = "Cronus", DataSourceID = ds.ID, IsSelected = true };
            company.SelectedDimensions.Add(new CompanyObject("1", "DEPT", "Department", "1", company) { MappedObjectCode = "Department" });
            company.SelectedItemDimensions.Add(new CompanyObject("1", "ItemDimension1", "Item Dimension 1", "2", null));
            ds.Companies.Add(company);
            instance.DataSources.Add(ds);
            Assert.True(instance.WriteFile());

            Company read = RalreTo.ReadFile(instance.InstanceFullName).Companies.Single();

            var department = Assert.IsType<CompanyDimensionObject>(read.SelectedDimensions.Single());
            Assert.True(department.IsValid);
            Assert.Equal(new[] { "1", "DEPT", "Department", "1", "Department" }, new[] { department.Index, department.Code, department.Name, department.Type, department.MappedObjectCode });
            Assert.IsType<CompanyDimensionObject>(read.SelectedItemDimensions.Single());
        }

        /// <summary>
        /// Each open of an AX instance merges the source read into the companies the file holds with
        /// the calls this test makes (GetDynamicsStructure.UpdateCurrentDatasourceProperties, which
        /// names WPF's Color and so does not run under Mono); a code read again is listed once.
        /// </summary>
        [Fact]
        public void ReopenedAXCompanyListsEachCountryCurrencyAndDimensionOnce()
        {
            var instance = new BI4AXInstance { Name = "AxDemo", InstancePath = folder };
            var ds = new AXDatabaseDataSource { ServerInstanceName = "axsql", DatabaseName = "AXDB", Credentials = new DatabaseCredentials() };
            ds.Companies.Add(new Company { Name = "USMF", CompanyCode = "usmf" });
            instance.DataSources.Add(ds);
            Assert.True(instance.WriteFile());

            for (int open = 0; open < 2; open++)
            {
                RalreTo opened = RalreTo.ReadFile(instance.InstanceFullName);
                opened.InstancePath = folder;
                Company company = opened.Companies.Single();
                company.AddCountry("1", "USA", "United States", "");
                company.AddCurrency("EUR");
                company.AddDimension("1", "Department", "Department", "");
                Assert.True(opened.WriteFile());
            }

            Company reopened = RalreTo.ReadFile(instance.InstanceFullName).Companies.Single();
            Assert.Equal(new[] { "USA", "EUR", "Department" }, new[] { reopened.AllCountries.Single().Code, reopened.AllCurrencies.Single(), reopened.AllDimensions.Single().Code });
        }
    }
}
