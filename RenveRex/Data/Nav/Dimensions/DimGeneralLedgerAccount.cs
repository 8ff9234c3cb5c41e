/*
 * Defines the General Ledger account dimension as a DimensionModule that MEF can compose. The
 * constructor fills inherited file, namespace and display settings. SetWizardLockedPropertis
 * builds the wizard structure for the dimension: a stage table with No and Name columns, a
 * computed No-plus-name attribute, seven computed group-code attributes, an eight-level hierarchy
 * and an index on No. OtherLockedStdDwhColumns lists fourteen more locked column names that sit
 * outside that structure.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Media;
using RenveRex.Data.Module;
using RenveRex.Model.CustomizationModuleRepository.StdLockedStructures;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// [Export] lets a MEF container compose this class as an export of its own type.
    /// </summary>
    [ModuleUsage(ModuleName = "DimGeneralLedgerAccount", ModuleID = "23", InstanceType = InstanceType.OnlyOne, ModuleType = typeof(RenveRex.Data.Module.DimensionModule))]
    [Export]
    public class DimGeneralLedgerAccount : RenveRex.Data.Module.DimensionModule
    {
        /// <summary>
        /// Backing field for ModuleColor. It starts at DarkBlue, and the setter changes it for this
        /// instance only.
        /// </summary>
        private Color color = Colors.DarkBlue;


        /// <summary>
        /// Sets the inherited DimensionModule settings. The flow file names are the same as in the
        /// sibling dimension modules, so ModuleNamespace and AnalysisFile are the values that set
        /// this one apart.
        /// </summary>
        public DimGeneralLedgerAccount()
        {            
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.GL_Account.";
            AnalysisFile = "GLAccount.xml";
            TranslationOptionsFile = "";

            friendlyName = "General Ledger Account";
            _isEditable = true;
        }

        public override string Description
        {
            get
            {
                return "";
            }
        }

        public override string Name
        {
            get
            {
                // This differs from the attribute's ModuleName, which carries a Dim prefix.
                return "GeneralLedgerAccount";
            }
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
                // The same text names the last hierarchy level added in SetWizardLockedPropertis.
                return "GL account";
            }
        }

        /// <summary>
        /// Builds a new structure on each call. Columns and attributes come first, then the
        /// hierarchy, and the stage table and index are attached last to the returned
        /// WizardLockedDimFromTable.
        /// </summary>
        public override WizardLockedDimFromTable SetWizardLockedPropertis()
        {
            WizardLockedStageTable lockedStageTable = new WizardLockedStageTable(15);
            lockedStageTable.SetLocked();

            // No is locked on its own as well as through its table. The same noColumn variable
            // later feeds the No attribute and the index.
            WizardLockedColumn noColumn = new WizardLockedColumn(1, "No", true, false, false);
            noColumn.SetLocked();
            lockedStageTable.AddLockedColumn(noColumn);

            // Name is added without a SetLocked call, unlike No.
            WizardLockedColumn nameColumn = new WizardLockedColumn(2, "Name", false, true, true);
            lockedStageTable.AddLockedColumn(nameColumn);

            WizardLockedDimFromTable lockedDimension = new WizardLockedDimFromTable();

            // Joins account number and name. For example, No 1000 with Name Cash gives '1000 -
            // Cash'. An empty Name becomes NULL through NULLIF; ' - ' + NULL is NULL under SQL
            // Server's default null concatenation; ISNULL then turns it into '', which leaves
            // '1000'.
            WizardLockedColumn noNameDescColumn = new WizardLockedColumn("NoNameDesc", "nvarchar(255)", "[GLAccount].No + ISNULL(' - ' + NULLIF([GLAccount].Name, ''), '')", false);
            WizardLockedDimensionAttribute noNameDescAttribute = new WizardLockedDimensionAttribute("Dim GL Account", noNameDescColumn);
            lockedDimension.AddLockedAnalyticalAttribute(noNameDescAttribute);

            // UseOnAnalysis is set only here: after the column was added to the stage table and
            // before it is wrapped as the No attribute.
            noColumn.UseOnAnalysis = true;
            WizardLockedDimensionAttribute noAttribute = new WizardLockedDimensionAttribute("No", noColumn);
            lockedDimension.AddLockedAnalyticalAttribute(noAttribute);

            nameColumn.UseOnAnalysis = true;
            WizardLockedDimensionAttribute nameAttribute = new WizardLockedDimensionAttribute("Name", nameColumn);
            lockedDimension.AddLockedAnalyticalAttribute(nameAttribute);

            // A missing code falls back to 'N/A'. For example, a NULL Group1 gives 'N/A', while
            // code 10 with name Assets gives '10 - Assets'. Groups 2 to 7 below repeat this
            // pattern on the b alias.
            WizardLockedColumn group1Column = new WizardLockedColumn("GroupCodeName1", "nvarchar(255)", "ISNULL(b.Group1, 'N/A') + ISNULL(' - ' + NULLIF(b.Group1Name, ''), '')", false);
            WizardLockedDimensionAttribute group1Attribute = new WizardLockedDimensionAttribute("Group Code1", group1Column);
            lockedDimension.AddLockedAnalyticalAttribute(group1Attribute);

            WizardLockedColumn group2Column = new WizardLockedColumn("GroupCodeName2", "nvarchar(255)", "ISNULL(b.Group2, 'N/A') + ISNULL(' - ' + NULLIF(b.Group2Name, ''), '')", false);
            WizardLockedDimensionAttribute group2Attribute = new WizardLockedDimensionAttribute("Group Code2", group2Column);
            lockedDimension.AddLockedAnalyticalAttribute(group2Attribute);

            WizardLockedColumn group3Column = new WizardLockedColumn("GroupCodeName3", "nvarchar(255)", "ISNULL(b.Group3, 'N/A') + ISNULL(' - ' + NULLIF(b.Group3Name, ''), '')", false);
            WizardLockedDimensionAttribute group3Attribute = new WizardLockedDimensionAttribute("Group Code3", group3Column);
            lockedDimension.AddLockedAnalyticalAttribute(group3Attribute);

            WizardLockedColumn group4Column = new WizardLockedColumn("GroupCodeName4", "nvarchar(255)", "ISNULL(b.Group4, 'N/A') + ISNULL(' - ' + NULLIF(b.Group4Name, ''), '')", false);
            WizardLockedDimensionAttribute group4Attribute = new WizardLockedDimensionAttribute("Group Code4", group4Column);
            lockedDimension.AddLockedAnalyticalAttribute(group4Attribute);

            WizardLockedColumn group5Column = new WizardLockedColumn("GroupCodeName5", "nvarchar(255)", "ISNULL(b.Group5, 'N/A') + ISNULL(' - ' + NULLIF(b.Group5Name, ''), '')", false);
            WizardLockedDimensionAttribute group5Attribute = new WizardLockedDimensionAttribute("Group Code5", group5Column);
            lockedDimension.AddLockedAnalyticalAttribute(group5Attribute);

            WizardLockedColumn group6Column = new WizardLockedColumn("GroupCodeName6", "nvarchar(255)", "ISNULL(b.Group6, 'N/A') + ISNULL(' - ' + NULLIF(b.Group6Name, ''), '')", false);
            WizardLockedDimensionAttribute group6Attribute = new WizardLockedDimensionAttribute("Group Code6", group6Column);
            lockedDimension.AddLockedAnalyticalAttribute(group6Attribute);

            WizardLockedColumn group7Column = new WizardLockedColumn("GroupCodeName7", "nvarchar(255)", "ISNULL(b.Group7, 'N/A') + ISNULL(' - ' + NULLIF(b.Group7Name, ''), '')", false);
            WizardLockedDimensionAttribute group7Attribute = new WizardLockedDimensionAttribute("Group Code7", group7Column);
            lockedDimension.AddLockedAnalyticalAttribute(group7Attribute);

            // Eight levels are added in call order, ending with 'GL account'.
            WizardLockedDimensionHierarchy lockedHierarchy = new WizardLockedDimensionHierarchy("Hierarchy");
            lockedHierarchy.AddLockedLevel("Account lvl 1");
            lockedHierarchy.AddLockedLevel("Account lvl 2");
            lockedHierarchy.AddLockedLevel("Account lvl 3");
            lockedHierarchy.AddLockedLevel("Account lvl 4");
            lockedHierarchy.AddLockedLevel("Account lvl 5");
            lockedHierarchy.AddLockedLevel("Account lvl 6");
            lockedHierarchy.AddLockedLevel("Account lvl 7");
            lockedHierarchy.AddLockedLevel("GL account");
            lockedDimension.AddLockedAnalyticalHierarchy(lockedHierarchy);

            // The stage table and the No index are attached only after all attributes and the
            // hierarchy.
            lockedDimension.AddLockedTable(lockedStageTable);
            lockedDimension.AddLockedIndex(noColumn);

            return lockedDimension;
        }

        /// <summary>
        /// Because this is expression-bodied, each read builds a fresh list of the fourteen names,
        /// so a caller's edits to one list never reach the next read.
        /// </summary>
        public override List<string> OtherLockedStdDwhColumns => new List<string> { "GroupCode1", "GroupCode2", "GroupCode3", "GroupCode4", "GroupCode5", "GroupCode6", "GroupCode7", "GroupName1", "GroupName2", "GroupName3", "GroupName4", "GroupName5", "GroupName6", "GroupName7" };
    }
}
