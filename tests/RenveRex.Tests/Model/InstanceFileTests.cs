using System;
using System.IO;
using System.Linq;
using RenveRex.Model;
using RenveRex.Model.Nav;
using RenveRex.Utility.Exceptions;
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
    }
}
