/*
 * Registers the Resource dimension as a MEF-exported dimension module and lays out, in
 * SetWizardLockedPropertis, the staging tables, joins, analysis attributes, hierarchies and index
 * it is built from. The constructor fills in the file names and namespace that the base
 * DimensionModule works with. The overridden properties return constant identifiers plus a color
 * that can be changed per instance. SetWizardLockedPropertis first builds the main stage table and
 * four lookup tables, each linked back to it by a left outer relation. It then wraps columns and
 * SQL expressions into attributes, adds three hierarchies, and last attaches the tables and the
 * key index to the object it returns.
 */
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.StdLockedStructures;
using RenveRex.Model.Enums;
using RenveRex.Data.Module;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.Nav.Dimensions
{
    /// <summary>
    /// ModuleUsage carries the module name and ID, and Export lets a MEF container discover the
    /// class and create it through its parameterless constructor.
    /// </summary>
    [ModuleUsage(ModuleName = "DimResource", ModuleID = "31", InstanceType = InstanceType.Standard, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimResource : DimensionModule
    {
        /// <summary>
        /// Per-instance color behind ModuleColor; starts as DarkBlue and only changes when the
        /// setter assigns a new value.
        /// </summary>
        Color color = Colors.DarkBlue;

        public DimResource()
        {
            DeploymentFile = "DeploymentFlow.xml";
            ProcessFile = "ProcessFlow.xml";
            ModuleNamespace = "RenveRex.Module.Nav.Dimensions.Resource.";
            AnalysisFile = ".xml";
            TranslationOptionsFile = "TranslationOptions.xml";
            friendlyName = "Resource";
            _isEditable = true;
        }

        public override string Description
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// Returns a plain false and never null, so the nullable result always reads as not
        /// deployed.
        /// </summary>
        protected override bool? IsModuleDeployed()
        {
            return false;
        }

        public override string Name
        {
            get
            {
                return "Resource";
            }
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
                return "Resource";
            }
        }
        /// <summary>
        /// Builds a new WizardLockedDimFromTable on every call and caches nothing, so each caller
        /// gets its own graph of tables, columns and attributes. Inside one call, column objects
        /// are shared: ResourceNo, Description and ResourceType are added to the stage table and
        /// later also wrapped in attributes.
        /// </summary>
        public override WizardLockedDimFromTable SetWizardLockedPropertis()
        {
            // Main stage table. The number passed here is reused as the target of every relation
            // below, which is how each lookup table attaches to this one.
            WizardLockedStageTable Resource = new WizardLockedStageTable(156);
            Resource.SetLocked();
            // The first argument numbers the column. The lookup relations below refer back to
            // these numbers (14, 18, 25, 51), so renumbering a column means updating the matching
            // AddLockedRelatedFieldCondition call as well.
            WizardLockedColumn ResourceNo = new WizardLockedColumn(1, "No", false, false, false);
            ResourceNo.SetLocked();
            Resource.AddLockedColumn(ResourceNo);
            WizardLockedColumn ResourceType = new WizardLockedColumn(2, "ResourceType", false, false, false);
            Resource.AddLockedColumn(ResourceType);
            WizardLockedColumn Description = new WizardLockedColumn(3, "Description", false, true, true);
            Resource.AddLockedColumn(Description);
            WizardLockedColumn ResourceGroupNo = new WizardLockedColumn(14, "ResourceGroupNo", false, true, true);
            Resource.AddLockedColumn(ResourceGroupNo);
            WizardLockedColumn BaseUnitOfMeasure = new WizardLockedColumn(18, "BaseUnitOfMeasure", false, true, true);
            Resource.AddLockedColumn(BaseUnitOfMeasure);
            WizardLockedColumn VendorNo = new WizardLockedColumn(25, "VendorNo", false, true, true);
            Resource.AddLockedColumn(VendorNo);
            WizardLockedColumn GenProdPostingGroup = new WizardLockedColumn(51, "GenProdPostingGroup", false, true, true);
            Resource.AddLockedColumn(GenProdPostingGroup);




            // Each lookup block follows the same pattern: one stage table, one descriptive column,
            // and a LeftOuter relation to the main table. That relation's condition pairs field 1
            // with the number of the matching column on the main table.
            WizardLockedStageTable ResourceGroup = new WizardLockedStageTable(152);
            WizardLockedColumn ResourceGroupNoDesc = new WizardLockedColumn(2, "ResourceGroupNoDesc", false, true, true);
            ResourceGroup.AddLockedColumn(ResourceGroupNoDesc);
            WizardLockedRelation relationResourceGroupNo = new WizardLockedRelation(156, JoinType.LeftOuter);
            // 14 is the number given to the ResourceGroupNo column of the main table above.
            relationResourceGroupNo.AddLockedRelatedFieldCondition(1, 14);
            ResourceGroup.AddLockedTableRelation(relationResourceGroupNo);


            WizardLockedStageTable UnitOfMeasure = new WizardLockedStageTable(204);
            WizardLockedColumn BaseUnitOfMeasureDesc = new WizardLockedColumn(2, "BaseUnitOfMeasureDesc", false, true, true);
            UnitOfMeasure.AddLockedColumn(BaseUnitOfMeasureDesc);
            WizardLockedRelation relationBaseUnitOfMeasureDesc = new WizardLockedRelation(156, JoinType.LeftOuter);
            // 18 matches the BaseUnitOfMeasure column of the main table.
            relationBaseUnitOfMeasureDesc.AddLockedRelatedFieldCondition(1, 18);
            UnitOfMeasure.AddLockedTableRelation(relationBaseUnitOfMeasureDesc);

            WizardLockedStageTable Vendor = new WizardLockedStageTable(23);
            WizardLockedColumn Vendorname = new WizardLockedColumn(2, "VendorName", false, true, true);
            Vendor.AddLockedColumn(Vendorname);
            WizardLockedRelation relationVendorNorelationship = new WizardLockedRelation(156, JoinType.LeftOuter);
            // 25 matches the VendorNo column of the main table.
            relationVendorNorelationship.AddLockedRelatedFieldCondition(1, 25);
            Vendor.AddLockedTableRelation(relationVendorNorelationship);

            WizardLockedStageTable GenProductPostingGroup = new WizardLockedStageTable(251);
            WizardLockedColumn GenProductPostingGroupDesc = new WizardLockedColumn(2, "GenProdPostingGroupDesc", false, true, true);
            GenProductPostingGroup.AddLockedColumn(GenProductPostingGroupDesc);
            WizardLockedRelation relationGenProductPostingGroup = new WizardLockedRelation(156, JoinType.LeftOuter);
            // 51 matches the GenProdPostingGroup column of the main table.
            relationGenProductPostingGroup.AddLockedRelatedFieldCondition(1, 51);
            GenProductPostingGroup.AddLockedTableRelation(relationGenProductPostingGroup);



            // Every attribute, hierarchy, table and index from here on is attached to this object,
            // which is the method's result.
            WizardLockedDimFromTable DimResource = new WizardLockedDimFromTable();

            // Computed display column. Example: No 'R1' with Name 'Crane' gives 'R1 - Crane'. With
            // an empty or NULL Name, NULLIF yields NULL, and ' - ' + NULL stays NULL under SQL
            // Server's default concatenation. ISNULL then turns it into '', so the result is just
            // 'R1'.
            WizardLockedColumn ResourceNameDesc = new WizardLockedColumn("NoNameDesc", "nvarchar(255)", "[Resource].No + ISNULL(' - ' + NULLIF([Resource].Name, ''), '')", false);
            WizardLockedDimensionAttribute ResourceNameDescAttribute = new WizardLockedDimensionAttribute("Resource", ResourceNameDesc);
            DimResource.AddLockedAnalyticalAttribute(ResourceNameDescAttribute);


            // UseOnAnalysis is set on the same column object the Resource table already holds,
            // before that object is wrapped as an attribute.
            ResourceNo.UseOnAnalysis = true;
            WizardLockedDimensionAttribute ResourceNoAtr = new WizardLockedDimensionAttribute("No", ResourceNo);
            DimResource.AddLockedAnalyticalAttribute(ResourceNoAtr);

            Description.UseOnAnalysis = true;
            WizardLockedDimensionAttribute DescriptionAttribute = new WizardLockedDimensionAttribute("Description", Description);
            DimResource.AddLockedAnalyticalAttribute(DescriptionAttribute);


            // Unlike the NoNameDesc expression, the code part is guarded too: an empty or NULL
            // BaseUnitofMeasure becomes 'N/A'. Example: code 'HOUR' with description 'Hour' gives
            // 'HOUR - Hour'. An empty code with no description gives 'N/A'.
            WizardLockedColumn BaseUnitOfMeasureCodeDesc = new WizardLockedColumn("BaseUnitOfMeasureCodeDesc", "nvarchar(255)", "ISNULL(NULLIF([Resource].BaseUnitofMeasure, ''), 'N/A') + ISNULL(' - ' + NULLIF([UnitofMeasure].Description, ''), '')", false);
            WizardLockedDimensionAttribute BaseUnitofMeasurementDescAtr = new WizardLockedDimensionAttribute("Base Unit Of Measure", BaseUnitOfMeasureCodeDesc);
            DimResource.AddLockedAnalyticalAttribute(BaseUnitofMeasurementDescAtr);


            // When the left outer relation finds no vendor, [Vendor].Name is NULL, so the value
            // falls back to the code alone. If the code is empty as well, the value is 'N/A'.
            WizardLockedColumn VendorNoName = new WizardLockedColumn("VendorNoName", "nvarchar(255)", "ISNULL(NULLIF([Resource].VendorNo, ''), 'N/A') + ISNULL(' - ' + NULLIF([Vendor].Name, ''), '')", false);
            WizardLockedDimensionAttribute VendorNoNameAtr = new WizardLockedDimensionAttribute("Vendor No", VendorNoName);
            DimResource.AddLockedAnalyticalAttribute(VendorNoNameAtr);

            WizardLockedColumn GenProdPostingGroupCodeDesc = new WizardLockedColumn("GenProdPostingGroupCodeDesc", "nvarchar(255)", "ISNULL(NULLIF([Resource].GenProdPostingGroup, ''), 'N/A') + ISNULL(' - ' + NULLIF([GenProductPostingGroup].Description, ''), '')", false);
            WizardLockedDimensionAttribute GenProdPostGroupAtr = new WizardLockedDimensionAttribute("Gen Prod Posting Group", GenProdPostingGroupCodeDesc);
            DimResource.AddLockedAnalyticalAttribute(GenProdPostGroupAtr);

            WizardLockedColumn ResourceGroupNoCodeDesc = new WizardLockedColumn("ResourceGroupNoCodeDesc", "nvarchar(255)", "ISNULL(NULLIF([Resource].ResourceGroupNo, ''), 'N/A') + ISNULL(' - ' + NULLIF([ResourceGroup].Name, ''), '')", false);
            WizardLockedDimensionAttribute ResourceGroupNoAtr = new WizardLockedDimensionAttribute("Resource Group No", ResourceGroupNoCodeDesc);
            DimResource.AddLockedAnalyticalAttribute(ResourceGroupNoAtr);

            ResourceType.UseOnAnalysis = true;
            WizardLockedDimensionAttribute ResourceTypeAtr = new WizardLockedDimensionAttribute("Resource Type ID", ResourceType);
            DimResource.AddLockedAnalyticalAttribute(ResourceTypeAtr);


            // Level names are plain strings. The first one matches the display name given to the
            // ResourceGroupNoCodeDesc attribute above.
            WizardLockedDimensionHierarchy ResourceGroupHierarchy = new WizardLockedDimensionHierarchy("Hierarchy");
            ResourceGroupHierarchy.AddLockedLevel("Resource Group No");
            ResourceGroupHierarchy.AddLockedLevel("Resource");
            DimResource.AddLockedAnalyticalHierarchy(ResourceGroupHierarchy);


            WizardLockedDimensionHierarchy GeneralProductPostingGroupHierarchy = new WizardLockedDimensionHierarchy("Hierarchy 1");
            GeneralProductPostingGroupHierarchy.AddLockedLevel("Resource General product posting group");
            GeneralProductPostingGroupHierarchy.AddLockedLevel("Resource");
            DimResource.AddLockedAnalyticalHierarchy(GeneralProductPostingGroupHierarchy);

            WizardLockedDimensionHierarchy ResourceTypeHierarchy = new WizardLockedDimensionHierarchy("Hierarchy 2");
            ResourceTypeHierarchy.AddLockedLevel("Resource Type");
            ResourceTypeHierarchy.AddLockedLevel("Resource");
            DimResource.AddLockedAnalyticalHierarchy(ResourceTypeHierarchy);


            // Tables are attached only after their columns and relations are complete. The main
            // table goes first, then the four lookup tables in the order they were built.
            DimResource.AddLockedTable(Resource);
            DimResource.AddLockedTable(ResourceGroup);
            DimResource.AddLockedTable(UnitOfMeasure);
            DimResource.AddLockedTable(Vendor);
            DimResource.AddLockedTable(GenProductPostingGroup);
            // The key index uses the same ResourceNo object that the table and the "No" attribute
            // hold.
            DimResource.AddLockedIndex(ResourceNo);


            return DimResource;
        }


        /// <summary>
        /// Builds a new list on each get, so a caller that changes the returned list does not
        /// change what the next call returns.
        /// </summary>
        public override List<string> OtherLockedStdDwhColumns
        {
            get { return new List<string>() { "BI4Type" }; }
        }
    }
}
