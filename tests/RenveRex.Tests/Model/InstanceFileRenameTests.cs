using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using RenveRex.Model;
using RenveRex.Model.AX;
using RenveRex.Utility.Cryptography;
using RenveRex.Utility.Serialization;
using Xunit;

namespace RenveRex.Tests.Model
{
    /// <summary>
    /// The command line rename (032 CommandLineHandler.RenameInstance) decrypts the saved instance
    /// and reads the warehouse and the AX source by element names; the instance file has to carry
    /// those names. CommandLineHandler itself shows WPF message boxes and connects to SQL Server,
    /// so the test reads the file RalreTo.WriteFile writes along the paths it reads.
    /// </summary>
    public class InstanceFileRenameTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "RenveRexRename_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        [Fact]
        public void SavedAXInstanceHasTheElementsTheRenameReads()
        {
            var instance = new BI4AXInstance { Name = "AxDemo", InstancePath = folder };
            instance.WarehouseDataSource = new DatabaseDataSource("localhost", "AxDemoDW", new DatabaseCredentials());
            instance.DataSources.Add(new AXDatabaseDataSource
            {
                ServerInstanceName = "axsql",
                DatabaseName = "AXDB",
                DataSourceVersion = "6.3",
                Credentials = new DatabaseCredentials { AuthenticationType = AuthenticationType.Sql, UserName = "bi", Password = "secret" }
            });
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
        }
    }
}
