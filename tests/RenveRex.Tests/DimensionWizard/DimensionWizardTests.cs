using System.Linq;
using RenveRex.Common.ViewModel.DimensionWizard;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.SourceStructures;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Model.Enums;
using RenveRex.Tests.Tabular;
using Xunit;

namespace RenveRex.Tests.DimensionWizard
{
    /// <summary>
    /// What the dimension wizard's dialogs and steps hand the customization repository: a new
    /// dimension, the tables related to a dimension table, and a custom key for its warehouse table.
    /// </summary>
    public class DimensionWizardTests
    {
        [Fact]
        public void NewDimensionFromTheAddWindowIsListedAsManageable()
        {
            var database = TabularRepositoryTests.Database();
            var window = new AddNewDimensionWindowViewModel(database, InstanceTargetMode.Analysis_Tabular, database.CustomizationDataSource.AvailableLanguages);
            var dim = Assert.IsType<TabularDimensionObject>(window.NewDimensionObjectCore);
            Assert.False(window.IsAddButtonEnabled);

            dim.BI4Name = "Customer";
            window.OnDimensionNameChanged();

            Assert.True(window.IsAddButtonEnabled);
            Assert.True(window.AddDimension());
            Assert.Same(dim, database.GetManageableDimensions().Single());
        }

        [Fact]
        public void RelatedTableNeedsARelationOverItsWholeKey()
        {
            var customer = TabularRepositoryTests.Customer();
            var salesHeader = new SourceTable(36, "Sales Header");
            var sellTo = salesHeader.AddSourceColumn(2, "Sell-to Customer No.", "Code", 20);
            Assert.False(salesHeader.IsTableInTableRelationAndHasMatchingKeys(customer));

            var relation = new TableRelation<SourceTable, SourceColumn>(customer, JoinType.LeftOuter);
            salesHeader.TableRelations.Add(new SourceTableRelation(1, 0, relation));
            Assert.False(salesHeader.IsTableInTableRelationAndHasMatchingKeys(customer));

            relation.AddCondition(sellTo, customer.GetColumnByName("No."));
            Assert.True(salesHeader.IsTableInTableRelationAndHasMatchingKeys(customer));
        }

        [Fact]
        public void CustomKeyLocksItsColumnsAndIndexesTheWarehouseTable()
        {
            var database = TabularRepositoryTests.Database();
            var dim = new TabularDimensionObject(database, CustObjType.BI4DimFromTable, database.CustomizationDataSource.AvailableLanguages, true) { BI4Name = "Customer" };
            dim.AddDimensionTable(TabularRepositoryTests.Customer(), null);
            var dwhDim = (DwhDimensionSingleTableCore)dim.DwhDimensionObject;
            var stage = dwhDim.Stage.MainTable as StageTableObject;
            var no = stage.GetColumnByName("No.");
            var name = stage.GetColumnByName("Name");
            name.Use = true;
            Assert.True(no.IsLocked);

            dim.GenerateBaseDimensionAttributes();
            dim.Rebuild();

            dwhDim.CustomIndexColumns.Add(name);
            dwhDim.ResetLockedColumns();

            Assert.True(name.IsLocked);
            Assert.False(no.IsLocked);
            Assert.EndsWith("(" + dwhDim.DwhColumns.Single(x => x.StageColumn == name).ColumnNameQ + ")", dwhDim.GenerateCreateIndex());
        }
    }
}
