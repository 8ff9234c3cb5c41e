/*
 * Generates a data entity through EntityWorker and reads its outputs back. The config is
 * serialized to an XML file first because the worker takes a file path, and a table-to-columns map
 * supplies CUSTTABLE's columns. After the table is selected, generation runs twice, and then the
 * project, entity and staging table files are checked.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.Serialization;
using RenveRex.Azure.DataEntity;
using Xunit;

namespace RenveRex.Tests.Azure
{
    public class EntityWorkerTests
    {
        /// <summary>
        /// Deserializes a file with an XmlSerializer for T; the using block closes the stream even
        /// when deserialization throws.
        /// </summary>
        private static T Read<T>(string file)
        {
            using (var reader = File.OpenRead(file))
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
        }

        [Fact]
        public void GenerateSelectedEntityWritesTheEntityItsStagingTableAndTheProjectListingThem()
        {
            var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            var config = new D365FOConfig
            {
                ModelName = "BI4Entities", OutPutDir = Path.Combine(dir, "out"),
                SysColumns = new List<string> { "DefinitionGroup", "ExecutionId" },
                PrivateFields = new List<string> { "CREDITMAX" }, IgnoreColumns = new List<string> { "RECID" }
            };
            var configFile = Path.Combine(dir, "D365FOConfig.xml");
            using (var writer = File.Create(configFile))
                new XmlSerializer(typeof(D365FOConfig)).Serialize(writer, config);
            var tac = new Dictionary<string, List<string>> { { "CUSTTABLE", new List<string> { "ACCOUNTNUM", "CREDITMAX", "RECID" } } };

            var worker = new EntityWorker(configFile, tac, new Dictionary<string, List<string>>(), "");
            worker.SelectedTable = "CUSTTABLE";
            Assert.True(worker.AddTableToSelectedArray());
            Assert.True(worker.GenerateSelectedEntity());
            // Generating a second time must still succeed and leave each item listed in the
            // project once, as the project assertion shows.
            Assert.True(worker.GenerateSelectedEntity());

            var project = Read<Project>(Path.Combine(dir, "out", "BI4Entities.rnrproj"));
            Assert.Equal(new[] { "AxTable\\CUSTTABLEStaging", "AxDataEntityView\\CUSTTABLEEntity" },
                project.ItemGroup.SelectMany(g => g.Content).Select(c => c.Include));
            var entity = Read<AxDataEntityView>(Path.Combine(dir, "out", "BI4Entities", "AxDataEntityView", "CUSTTABLEEntity.xml"));
            // RECID is left out as an ignored column; CREDITMAX, listed as private, stays in but
            // gets the Private access modifier.
            Assert.Equal(new[] { "ACCOUNTNUM", "CREDITMAX" }, entity.Fields.AxDataEntityViewField.Select(f => f.Name));
            Assert.Equal("Private", entity.Fields.AxDataEntityViewField[1].AccessModifier);
            // The entity's single key has one field, ACCOUNTNUM, which is the first of the table's
            // columns here.
            Assert.Equal("ACCOUNTNUM", entity.Keys.AxDataEntityViewKey.Single().Fields.AxDataEntityViewKeyField.Single().DataField);
            // the field kinds are xsi:type attributes, so the staging table is read as plain XML
            var staging = XDocument.Load(Path.Combine(dir, "out", "BI4Entities", "AxTable", "CUSTTABLEStaging.xml"));
            // The staging table lists the configured system columns first, then the table's
            // columns without the ignored RECID.
            Assert.Equal(new[] { "DefinitionGroup", "ExecutionId", "ACCOUNTNUM", "CREDITMAX" },
                staging.Descendants("AxTableField").Select(f => f.Element("Name").Value));
        }
    }
}
