using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using RenveRex.Data;
using RenveRex.Model.Dynamics.AX;
using Xunit;

namespace RenveRex.Tests.Services
{
    public class SourceMetadataFieldSizeTests
    {
        // Get metadata on an AX instance writes the source's tables and fields into the table DSMetaData's own
        // statements name (metadata.AXTables), then sets their field sizes from the stage columns (the warehouse
        // connector's update): the update is on that table and joins on columns it has, so it neither misses the
        // rows read nor fails (ERROR_279) on a warehouse without the NAV metadata table.
        // DSMetaData needs IGlobal to be built, so its statements are taken from an uninitialized reader.
        [Fact]
        public void FieldSizesAreSetOnTheTableTheAXMetadataReadWrites()
        {
            var reader = (RenveRex.Service.DSMetaData.DSMetaData)FormatterServices.GetUninitializedObject(typeof(RenveRex.Service.DSMetaData.DSMetaData));
            string written = Regex.Match(reader.SQLStringDeleteMetaDataTables(new List<BI4MetaDataTable> { new BI4MetaDataTable { Profile = 1 } }), @"FROM (\S+)").Groups[1].Value;

            string update = DatabaseSqlScripts.queryUpdateMetaDataTablesColumnsFieldSize();

            Assert.Equal(written, Regex.Match(update, @"FROM (\S+) M ").Groups[1].Value);
            MatchCollection columns = Regex.Matches(update, @"M\.\[(\w+)\]");
            Assert.NotEmpty(columns);
            foreach (Match column in columns)
                Assert.Contains(column.Groups[1].Value, reader.MetadataTableFieldsArray());
        }
    }
}
