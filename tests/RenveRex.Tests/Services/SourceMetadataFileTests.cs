using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using RenveRex.Model.Dynamics.AX;
using RenveRex.Utility.Serialization;
using Xunit;

namespace RenveRex.Tests.Services
{
    /// <summary>
    /// The AX metadata files DSMetaData saves in the instance folder and reads back (FileXmlSerializer's
    /// CompressSerialize / DecompressDeserialize).
    /// </summary>
    public class SourceMetadataFileTests : IDisposable
    {
        private readonly string file = Path.Combine(Path.GetTempPath(), "rr-md-" + Guid.NewGuid().ToString("N") + ".bin");

        public void Dispose()
        {
            if (File.Exists(file))
                File.Delete(file);
        }

        [Serializable]
        public class OtherObject
        {
            public static bool Built;

            [OnDeserialized]
            private void Deserialized(StreamingContext context)
            {
                Built = true;
            }
        }

        // The saved table rows are read back; a file holding an object of another type is refused before
        // that object is built.
        [Fact]
        public void MetadataFileReadsItsRowsAndBuildsNoOtherType()
        {
            FileXmlSerializer.CompressSerialize(file, new List<BI4MetaDataTable> { new BI4MetaDataTable { TableName = "CustTable", FieldName = "AccountNum" } });
            Assert.Equal("AccountNum", Assert.Single(FileXmlSerializer.DecompressDeserialize<List<BI4MetaDataTable>>(file)).FieldName);

            FileXmlSerializer.CompressSerialize<object>(file, new OtherObject());
            Assert.Null(FileXmlSerializer.DecompressDeserialize<List<BI4MetaDataTable>>(file));
            Assert.False(OtherObject.Built);
        }
    }
}
