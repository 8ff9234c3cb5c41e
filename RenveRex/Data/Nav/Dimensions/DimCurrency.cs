/*
 * Declares the Currency dimension as a singleton, editable dimension module exported through MEF,
 * and describes the structure the wizard holds fixed for it. SetWizardLockedPropertis builds a
 * locked stage table with Code and Description columns. It then builds an analytical dimension
 * whose attributes are a computed display label plus those two columns, and it indexes Code.
 * OtherLockedStdDwhColumns supplies further fixed column names.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using RenveRex.Data.Module;
using System.Windows.Media;
using RenveRex.Model.Modules.TablesColumns;
using RenveRex.Model.CustomizationModuleRepository.StdLockedStructures;

namespace RenveRex.Data.Nav.Dimensions
{
    [ModuleUsage(ModuleName = "DimCurrency",
            ModuleID = "3",
            InstanceType = InstanceType.SINGLETON,
            ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimCurrency : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        public DimCurrency()
            : base()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            this.ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Currency.";
            this.AnalysisFile = "Currency.xml";
            this.TranslationOptionsFile = "";
            this.friendlyName = "Currency";
            // Writes the backing field directly instead of going through IsEditable, as DimCompany
            // does.
            this._isEditable = true;
        }

        public override string Description
        {
            get { return ""; }
        }

        public override string Name
        {
            get { return "Currency"; }
        }

        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override Color ModuleColor
        {
            get
            {
                return color;
            }
            set
            {
                color = value;
            }
        }

        public override string AnalyticalObjectId
        {
            get
            {
                return "Currency";
            }
        }

        public override WizardLockedDimFromTable SetWizardLockedPropertis()
        {
            // ========== Stage Table ==========
            // STAGE TABLE
            WizardLockedStageTable staTab = new WizardLockedStageTable(4);
            staTab.SetLocked();
            // Columns
            WizardLockedColumn staTabCol1 = new WizardLockedColumn(1, "Code", true, false, false);
            staTabCol1.SetLocked();
            staTab.AddLockedColumn(staTabCol1);
            WizardLockedColumn staTabCol2 = new WizardLockedColumn(15, "Description", true, true, true);
            staTabCol2.SetLocked();
            staTab.AddLockedColumn(staTabCol2);

            // ========== Analytical ==========
            // ANALYTICAL TABLE
            WizardLockedDimFromTable analTab = new WizardLockedDimFromTable();
            // Columns
            WizardLockedColumn analTabCol1 = new WizardLockedColumn("NoNameDesc", "nvarchar(255)", "[Currency].Code + ISNULL(' - ' + NULLIF([Currency].Description, ''), '')", false);
            // The computed label joins Code and Description with ' - '. NULLIF turns an empty
            // Description into NULL, so the separator drops out. For example, Code ABC with
            // Description Alpha gives 'ABC - Alpha', while Code ABC with an empty or NULL
            // Description gives just 'ABC'. This label attribute is flagged so it cannot be
            // removed from the dimension.
            WizardLockedDimensionAttribute locAnalColumn1 = new WizardLockedDimensionAttribute("Currency", analTabCol1)
            {
                CanBeRemovedFromDimension = false
            };
            analTab.AddLockedAnalyticalAttribute(locAnalColumn1);

            // Code and Description are marked for analysis before they are exposed as attributes.
            // Unlike the label attribute, these two attributes leave CanBeRemovedFromDimension
            // unset.
            staTabCol1.UseOnAnalysis = true;
            WizardLockedDimensionAttribute locAnalColumn2 = new WizardLockedDimensionAttribute("Code", staTabCol1);
            analTab.AddLockedAnalyticalAttribute(locAnalColumn2);

            staTabCol2.UseOnAnalysis = true;
            WizardLockedDimensionAttribute locAnalColumn3 = new WizardLockedDimensionAttribute("Description", staTabCol2);
            analTab.AddLockedAnalyticalAttribute(locAnalColumn3);

            // Attaches the stage table built above and indexes its Code column, which is also the
            // column the label expression starts from.
            analTab.AddLockedTable(staTab);
            analTab.AddLockedIndex(staTabCol1);

            return analTab;
        }

        public override List<string> OtherLockedStdDwhColumns
        {
            get
            {
                // Each read builds a new list, so a caller that changes the returned list does not
                // affect later reads.
                return new List<string>() { "CodeForJoin", "Description", "NameNoDesc" };
            }
        }
    }
}
