/*
 * CustomerDimension creates a dimension through the add window the way the wizard does, then
 * attaches the customer table, uses its Name column, generates attributes and rebuilds. The tests
 * check that the add window enables adding only after a name is set, and that the saved scripts
 * include a create script, a load script and a .tac file. They also check that custom index
 * columns take over the lock from the default key and appear in the generated index statement.
 */
using System;
using System.IO;
using System.Linq;
using RenveRex.Common.ViewModel.DimensionWizard;
using RenveRex.Data;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Model.Enums;
using RenveRex.Tests.Tabular;
using Xunit;

namespace RenveRex.Tests.DimensionWizard
{
    /// <summary>
    /// What the dimension wizard's dialogs and steps hand the customization repository: a new
    /// dimension, its warehouse scripts, and a custom key for its warehouse table.
    /// </summary>
    public class DimensionWizardTests : IDisposable
    {
        /// <summary>
        /// The GUID gives each test its own script folder, which Dispose deletes.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "RenveRexDim_" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        /// <summary>
        /// A dimension as the wizard makes it: named in the add window, then its table, then the
        /// Name column used.
        /// </summary>
        private static TabularDimensionObject CustomerDimension()
        {
            var database = TabularRepositoryTests.Database();
            var window = new AddNewDimensionWindowViewModel(database, InstanceTargetMode.Analysis_Tabular, database.CustomizationDataSource.AvailableLanguages);
            var dim = (TabularDimensionObject)window.NewDimensionObjectCore;
            dim.BI4Name = "Customer";
            // The name change has to be reported before AddDimension.
            // NewDimensionFromTheAddWindowIsListedAsManageable shows that Add stays disabled until
            // then.
            window.OnDimensionNameChanged();
            window.AddDimension();
            dim.AddDimensionTable(TabularRepositoryTests.Customer(), null);
            ((StageTableObject)dim.DwhDimensionObject.Stage.MainTable).GetColumnByName("Name").Use = true;
            // Attributes are generated after Name is marked as used and before the rebuild, so
            // Name becomes the Customer_Name column that the scripts test expects.
            dim.GenerateBaseDimensionAttributes();
            dim.Rebuild();
            return dim;
        }
        [Fact]
        public void NewDimensionFromTheAddWindowIsListedAsManageable()
        {
            var database = TabularRepositoryTests.Database();
            var window = new AddNewDimensionWindowViewModel(database, InstanceTargetMode.Analysis_Tabular, database.CustomizationDataSource.AvailableLanguages);
            var dim = Assert.IsType<TabularDimensionObject>(window.NewDimensionObjectCore);
            // A new dimension without a name cannot be added yet.
            Assert.False(window.IsAddButtonEnabled);

            dim.BI4Name = "Customer";
            window.OnDimensionNameChanged();

            Assert.True(window.IsAddButtonEnabled);
            Assert.True(window.AddDimension());
            // The manageable list holds the very object the window created, not a copy.
            Assert.Same(dim, database.GetManageableDimensions().Single());
        }

        [Fact]
        public void GeneratedDimensionScriptsCreateAndLoadTheWarehouseTable()
        {
            var dim = CustomerDimension();

            FileHelper.SaveWizardDimensionScripts(folder, dim, InstanceTargetMode.Analysis_Tabular);

            // The scripts are searched through all subdirectories under the folder. The create
            // script is picked out by its leading "1".
            var scripts = Directory.GetFiles(folder, "*", SearchOption.AllDirectories);
            string create = File.ReadAllText(scripts.Single(x => Path.GetFileName(x).StartsWith("1")));
            Assert.Contains("dim.[Customer]", create);
            Assert.Contains("[CustomerDimPKID] int", create);
            Assert.Contains("[Customer_Name]", create);
            Assert.Contains(scripts, x => Path.GetFileName(x).StartsWith("3"));
            Assert.Contains(scripts, x => x.EndsWith(".tac"));
        }

        [Fact]
        public void CustomKeyLocksItsColumnsAndIndexesTheWarehouseTable()
        {
            var dim = CustomerDimension();
            var dwhDim = (DwhDimensionSingleTableCore)dim.DwhDimensionObject;
            var stage = (StageTableObject)dwhDim.Stage.MainTable;
            var no = stage.GetColumnByName("No.");
            var name = stage.GetColumnByName("Name");
            // Before any custom index is set, the No. column is locked.
            Assert.True(no.IsLocked);

            // Adding Name to CustomIndexColumns changes no lock by itself. ResetLockedColumns then
            // locks Name and releases No.
            dwhDim.CustomIndexColumns.Add(name);
            dwhDim.ResetLockedColumns();

            Assert.True(name.IsLocked);
            Assert.False(no.IsLocked);
            // With Name as the only custom index column, the generated index statement ends with
            // that column's quoted warehouse name in parentheses.
            Assert.EndsWith("(" + dwhDim.DwhColumns.Single(x => x.StageColumn == name).ColumnNameQ + ")", dwhDim.GenerateCreateIndex());
        }
    }
}
