/*
 * SaveTacFile writes one selected customer table, holding a column with a filter reference, as
 * TablesColumns.tac. It writes into the folder FileHelper resolves for the Framework type under a
 * temporary instance path. AutoImportTacFiles, called with the TAC type on the same instance path,
 * must find that file. The test expects the table and the reference's filter flag and data to be
 * read back unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RenveRex.Data;
using RenveRex.Model;
using RenveRex.Model.Enums;
using Xunit;

namespace RenveRex.Tests.Customise
{
    /// <summary>
    /// The Customise tab's tables-and-columns export writes TablesColumns.tac into the instance's
    /// stage folder; the deploy's import reads the tac files of that folder back.
    /// </summary>
    public class TacFileTests : IDisposable
    {
        /// <summary>
        /// The GUID keeps each test's instance path separate, and Dispose deletes the whole tree.
        /// </summary>
        private readonly string instancePath = Path.Combine(Path.GetTempPath(), "tac-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(instancePath)) Directory.Delete(instancePath, true);
        }

        [Fact]
        public void TheExportedTablesColumnsFileIsReadBackByTheDeploysImport()
        {
            var reference = new DataSourceReference { DataSourceID = "NAV1", StageObjectName = "Blocked", IsFilterAdded = true, ColumnFilterData = "0" };
            var table = new MergedTable(18) { TableNameStage = "CUSTOMER", IsSelected = true };
            table.MergedColumns.Add(new MergedColumn { ColumnID = "39", ColumnNameStage = "Blocked", ColumnNameSQL = "Blocked", IsSelected = true, DataSourceReferences = { reference } });

            string folder = FileHelper.GetFolderByModuleType(InstanceFolderType.Framework, instancePath);
            // The folder is created explicitly before SaveTacFile writes the file into it.
            Directory.CreateDirectory(folder);
            var fileHelper = new FileHelper(null);
            fileHelper.SaveTacFile(new List<MergedTable> { table }, Path.Combine(folder, "TablesColumns.tac"));

            // The import returns a dictionary whose values are table collections. The two Single
            // calls require exactly one imported file holding exactly one table.
            MergedTable read = fileHelper.AutoImportTacFiles(instancePath, InstanceFolderType.TAC).Values.Single().Single();
            Assert.Equal("CUSTOMER", read.TableNameStage);
            DataSourceReference filter = read.MergedColumns.Single().DataSourceReferences.Single();
            Assert.True(filter.IsFilterAdded);
            Assert.Equal("0", filter.ColumnFilterData);
        }
    }
}
