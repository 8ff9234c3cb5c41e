/*
 * Defines the Document Customer dimension module, exported through MEF with ModuleID 70 for
 * single-instance use. Besides the fixed file settings and constant members it shares with its
 * siblings, it overrides SetWizardLocked60Propertis. That method builds a locked dimension
 * description: one stage table with two locked columns, seven attributes of which two are bound to
 * those columns, and one three-level hierarchy.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Media;
using RenveRex.Data.Module;
using RenveRex.Model.CustomizationModuleRepository.StdLockedStructures;

using RenveRex.Model.Modules.TablesColumns;

namespace RenveRex.Data.AX.Dimensions
{
    [ModuleUsage(ModuleName = "DimDocumentCustomer", ModuleID = "70", InstanceType = InstanceType.SINGLE, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimDocumentCustomer : DimensionModule
    {
        private Color color = Colors.DarkBlue;

        public DimDocumentCustomer()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.AX.Dimensions.Document_Customer.";
            AnalysisFile = "DocumentCustomer.xml";
            TranslationOptionsFile = "TranslationOptions.xml";
        }
        public override string Description
        {
            get { return ""; }
        }
        public override string Name
        {
            get { return "Document Customer"; }
        }
        protected override bool? IsModuleDeployed()
        {
            return false;
        }
        public override Color ModuleColor
        {
            get => color;
            set => color = value;
        }

        public override WizardLockedDimFromTable SetWizardLocked60Propertis()
        {
            // The column objects are created here and reused below, so each bound attribute
            // receives the same object that was added to this table.
            WizardLockedStageTable customerMorosityTable = new WizardLockedStageTable(78);
            WizardLockedColumn DocumentNoColumn = new WizardLockedColumn(3, "DocumentNo", false, false, false);
            customerMorosityTable.AddLockedColumn(DocumentNoColumn);

            WizardLockedColumn PostingDateColumn = new WizardLockedColumn(2, "PostingDate", false, false, false);
            customerMorosityTable.AddLockedColumn(PostingDateColumn);

            WizardLockedDimFromTable dim = new WizardLockedDimFromTable();

            WizardLockedDimensionAttribute documentNoAttribute = new WizardLockedDimensionAttribute("Document No", DocumentNoColumn);
            dim.AddLockedAnalyticalAttribute(documentNoAttribute);
            WizardLockedDimensionAttribute postingDateAttribute = new WizardLockedDimensionAttribute("Posting Date", PostingDateColumn);
            dim.AddLockedAnalyticalAttribute(postingDateAttribute);
            // These five attributes are given a null column, so none of them is tied to a column
            // of the stage table built above.
            dim.AddLockedAnalyticalAttribute(new WizardLockedDimensionAttribute("Posted Year", null));
            dim.AddLockedAnalyticalAttribute(new WizardLockedDimensionAttribute("Posted Month", null));
            dim.AddLockedAnalyticalAttribute(new WizardLockedDimensionAttribute("Posted Year Month", null));

            dim.AddLockedAnalyticalAttribute(new WizardLockedDimensionAttribute("Document Type ID", null));
            dim.AddLockedAnalyticalAttribute(new WizardLockedDimensionAttribute("Document Type Desc Local", null));

            // LevelIds holds plain strings, not attribute objects. Posted Year Month and Document
            // No equal names of attributes added above.
            WizardLockedDimensionHierarchy hierarchy = new WizardLockedDimensionHierarchy("Hierarchy");
            hierarchy.LevelIds.Add("Document Type");
            hierarchy.LevelIds.Add("Posted Year Month");
            hierarchy.LevelIds.Add("Document No");

            dim.AddLockedAnalyticalHierarchy(hierarchy);

            // The table is attached last. Each call builds and returns a new structure, and
            // nothing is stored on the module.
            dim.AddLockedTable(customerMorosityTable);
            return dim;
        }
    }
}
