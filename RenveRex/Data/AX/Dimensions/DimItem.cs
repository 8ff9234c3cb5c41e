/*
 * Defines the item dimension module: a MEF-exported DimensionModule that supplies fixed file
 * names, a display name, an analytical object id and a colour. Through SetWizardLocked60Propertis
 * it builds a WizardLockedDimFromTable that describes the item dimension's stage tables, joins,
 * computed SQL columns, analytical attributes and hierarchies. That method creates every object
 * fresh on each call and touches no field of the class, so repeated calls never share state. The
 * only mutable field is the colour behind ModuleColor. Inside the method the order is: stage
 * tables and their columns and relations, then attributes that reuse five of those columns, then
 * hierarchies, then the tables themselves are attached, and last the index.
 */
using RenveRex.Data.Module;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository.StdLockedStructures;
using RenveRex.Model.Enums;
using RenveRex.Utility;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Media;

namespace RenveRex.Data.AX.Dimensions
{
    /// <summary>
    /// Registers the class with the module metadata under the name DimItem, which is also the
    /// GroupName set in the constructor. Export makes it a MEF part, so a container that imports
    /// DimItem builds it through the parameterless constructor below.
    /// </summary>
    [ModuleUsage(ModuleName = "DimItem", ModuleID = "86", InstanceType = InstanceType.ERPBuiltIn, ModuleType = typeof(DimensionModule))]
    [Export]
    public class DimItem : DimensionModule
    {
        /// <summary>
        /// Backing store for ModuleColor. It starts as DarkBlue and belongs to each instance, so
        /// setting the colour on one DimItem leaves other instances unchanged.
        /// </summary>
        Color color = Colors.DarkBlue;

        /// <summary>
        /// Runs the base constructor first and then overwrites the file and naming settings with
        /// fixed literals. Nothing depends on arguments or outside state, so every instance starts
        /// with identical values.
        /// </summary>
        public DimItem() : base()
        {
            this.DeploymentFile = "DeploymentFlow.xml";
            this.ProcessFile = "ProcessFlow.xml";
            // The namespace string ends in a period and is stored exactly as written; nothing here
            // adds or strips a separator, so keep the trailing dot when editing it.
            this.ModuleNamespace = "RenveRex.Module.AX.Dimensions.Item.";
            this.AnalysisFile = "Item.xml";
            this.TranslationOptionsFile = "TranslationOptions.xml";
            // GroupName, Name and AnalyticalObjectId are set independently of one another.
            // GroupName is DimItem while the other two return Item, and nothing in the class keeps
            // these literals in step.
            this.GroupName = "DimItem";
        }

        public override string Description
        {
            // Returns an empty string, not null, so callers that read the length or concatenate it
            // get no null reference from this module.
            get { return ""; }
        }

        public override string Name
        {
            // Hard-coded literal that is identical to AnalyticalObjectId below; changing one does
            // not change the other.
            get { return "Item"; }
        }

        protected override Boolean? IsModuleDeployed()
        {
            // Reports false directly without querying anything. The nullable return type admits
            // null, but this override never returns it, so callers always see a definite
            // not-deployed answer from this module.
            return false;
        }

        public override Color ModuleColor
        {
            get
            {
                // Reads the per-instance field, so the result is DarkBlue until a setter call
                // replaces it.
                return this.color;
            }
            set
            {
                // Stores the value as given, with no validation and no change notification;
                // anything bound to this property must re-read it to see the update.
                this.color = value;
            }
        }

        public override string AnalyticalObjectId
        {
            // Returns the same literal as Name.
            get { return "Item"; }
        }

        /// <summary>
        /// Builds the complete locked layout for the item dimension and returns it. A brand-new
        /// object graph is created on every call, so a caller that mutates the result does not
        /// affect the next call. Stage tables are constructed first but attached to the result only
        /// at the end, after their columns and relations are complete. The attributes and
        /// hierarchies are added to the result before any table. The No column object serves three
        /// roles at once: base-table column, analytical attribute and index.
        /// </summary>
        public override Model.CustomizationModuleRepository.StdLockedStructures.WizardLockedDimFromTable SetWizardLocked60Propertis()
        {
            // Result object that receives the attributes first, then the hierarchies, then the
            // twenty stage tables, and finally the index, in that call order.
            var WizardLockedDimFromTableObj = new WizardLockedDimFromTable();

            // These five column variables are declared here, outside the nested blocks that create
            // them, because each is used again after its block closes: as an analytical attribute,
            // and in the case of No also as the index. C# definite-assignment rules guarantee each
            // is set before those later uses, so moving a creation into a conditional branch would
            // stop the method compiling.
            WizardLockedColumn wardLockedColumnNo;
            WizardLockedColumn wardLockedColumnSearchName;
            WizardLockedColumn wardLockedColumnProductName;
            WizardLockedColumn wardLockedColumnDescription;
            WizardLockedColumn wardLockedColumnProductNo;

            #region Locked Stage Tables
            // Base stage table. Every other stage table in this method relates to 175, either
            // directly or through exactly one intermediate table: 4442 through 4436, 2303 through
            // 505, 152 through 7051, 709 through 7053, 6835 through 6837 and 6843 through 6848.
            // Unlike all nineteen other stage tables here, this one never has SetUnlocked called
            // on it.
            var wardLockedSTAGE = new WizardLockedStageTable(175);
            {
                /*******************  175_INVENTTABLE  *******************/
                ///Locked columns 
                {
                    //NO
                    wardLockedColumnNo = new WizardLockedColumn(2, "No", false, false, false);
                    // No is the only column in the whole method that is added with neither
                    // SetUnlocked nor DeselectOnAnalysis. Its variable is reused later as the No
                    // attribute and as the index.
                    wardLockedSTAGE.AddLockedColumn(wardLockedColumnNo);
                }
                {
                    //ItemType
                    var wardLockedColumn0 = new WizardLockedColumn(3, "ItemType", false, false, false);
                    // The five columns kept in locals (No, SearchName, ProductName, Description
                    // and ProductNo) are the only ones added without DeselectOnAnalysis, and they
                    // are exactly the columns later wrapped directly as analytical attributes.
                    // Every column held only in a block-local variable, like this one, gets both
                    // SetUnlocked and DeselectOnAnalysis.
                    wardLockedColumn0.SetUnlocked();
                    wardLockedColumn0.DeselectOnAnalysis();
                    wardLockedSTAGE.AddLockedColumn(wardLockedColumn0);
                }
                {
                    //BaseUnitOfMeasure
                    var wardLockedColumn0 = new WizardLockedColumn(16, "BaseUnitOfMeasure", false, true, true);
                    // In this table the last two constructor flags are true for BaseUnitOfMeasure,
                    // VendorNo, ProductGroup, CommissionGroup, ItemBuyerGroup,
                    // ProjectCategoryGroup and OriginCountry. They are false for No, ItemType,
                    // SearchName and the four ABC code columns. The first flag is false for every
                    // column in the method.
                    wardLockedColumn0.SetUnlocked();
                    wardLockedColumn0.DeselectOnAnalysis();
                    wardLockedSTAGE.AddLockedColumn(wardLockedColumn0);
                }
                {
                    //VendorNo
                    var wardLockedColumn0 = new WizardLockedColumn(12, "VendorNo", false, true, true);
                    // Several field numbers used for columns here reappear as the second number in
                    // the relations to 175 further down: 16 with 4436, 12 with 505, 65 with 255,
                    // 53 with 38, 78 with 714, 66 with 582 and 41 with 4405. If a column's field
                    // number changes, the matching relation number is a separate literal that
                    // would have to be edited too.
                    wardLockedColumn0.SetUnlocked();
                    wardLockedColumn0.DeselectOnAnalysis();
                    wardLockedSTAGE.AddLockedColumn(wardLockedColumn0);
                }
                {
                    //ProductGroup
                    var wardLockedColumn0 = new WizardLockedColumn(65, "ProductGroup", false, true, true);
                    wardLockedColumn0.SetUnlocked();
                    wardLockedColumn0.DeselectOnAnalysis();
                    wardLockedSTAGE.AddLockedColumn(wardLockedColumn0);
                }
                {
                    //CommissionGroup
                    var wardLockedColumn0 = new WizardLockedColumn(53, "CommissionGroup", false, true, true);
                    wardLockedColumn0.SetUnlocked();
                    wardLockedColumn0.DeselectOnAnalysis();
                    wardLockedSTAGE.AddLockedColumn(wardLockedColumn0);
                }
                {
                    //ItemBuyerGroup
                    var wardLockedColumn0 = new WizardLockedColumn(78, "ItemBuyerGroup", false, true, true);
                    wardLockedColumn0.SetUnlocked();
                    wardLockedColumn0.DeselectOnAnalysis();
                    wardLockedSTAGE.AddLockedColumn(wardLockedColumn0);
                }
                {
                    //ProjectCategoryGroup
                    var wardLockedColumn0 = new WizardLockedColumn(66, "ProjectCategoryGroup", false, true, true);
                    wardLockedColumn0.SetUnlocked();
                    wardLockedColumn0.DeselectOnAnalysis();
                    wardLockedSTAGE.AddLockedColumn(wardLockedColumn0);
                }
                {
                    //ABCCodeCarryingCost
                    var wardLockedColumn0 = new WizardLockedColumn(49, "ABCCodeCarryingCost", false, false, false);
                    // The four ABC code columns use field numbers 49 to 52 but are registered in
                    // the order 49, 52, 50, 51. AddLockedColumn receives them in exactly this call
                    // order.
                    wardLockedColumn0.SetUnlocked();
                    wardLockedColumn0.DeselectOnAnalysis();
                    wardLockedSTAGE.AddLockedColumn(wardLockedColumn0);
                }
                {
                    //ABCCodeMargin
                    var wardLockedColumn0 = new WizardLockedColumn(52, "ABCCodeMargin", false, false, false);
                    wardLockedColumn0.SetUnlocked();
                    wardLockedColumn0.DeselectOnAnalysis();
                    wardLockedSTAGE.AddLockedColumn(wardLockedColumn0);
                }
                {
                    //ABCCodeRevenue
                    var wardLockedColumn0 = new WizardLockedColumn(50, "ABCCodeRevenue", false, false, false);
                    wardLockedColumn0.SetUnlocked();
                    wardLockedColumn0.DeselectOnAnalysis();
                    wardLockedSTAGE.AddLockedColumn(wardLockedColumn0);
                }
                {
                    //ABCCodeValue
                    var wardLockedColumn0 = new WizardLockedColumn(51, "ABCCodeValue", false, false, false);
                    wardLockedColumn0.SetUnlocked();
                    wardLockedColumn0.DeselectOnAnalysis();
                    wardLockedSTAGE.AddLockedColumn(wardLockedColumn0);
                }
                {
                    //OriginCountry
                    var wardLockedColumn0 = new WizardLockedColumn(41, "OriginCountry", false, true, true);
                    // The OriginCountryCodeDesc attribute further down reads ORIGCOUNTRYREGIONID
                    // from [INVENTTABLE] by name inside its SQL text; it does not go through this
                    // column object.
                    wardLockedColumn0.SetUnlocked();
                    wardLockedColumn0.DeselectOnAnalysis();
                    wardLockedSTAGE.AddLockedColumn(wardLockedColumn0);
                }
                {
                    //SearchName
                    wardLockedColumnSearchName = new WizardLockedColumn(64, "SearchName", false, false, false);
                    // SearchName is unlocked but not deselected. Its local is reused unchanged as
                    // the ItemSearchName attribute.
                    wardLockedColumnSearchName.SetUnlocked();
                    wardLockedSTAGE.AddLockedColumn(wardLockedColumnSearchName);
                }
            }

            // Translation stage table. It is unlocked at the table level, and so is each of its
            // two columns. Both columns stay selected and are kept in locals, because they become
            // the ItemProductName and Description attributes.
            var wardLockedSTAGE1 = new WizardLockedStageTable(6869);
            wardLockedSTAGE1.SetUnlocked();
            {
                /*******************  6869_ECORESPRODUCTTRANSLATION  *******************/
                ///Locked columns 
                {
                    //ProductName
                    wardLockedColumnProductName = new WizardLockedColumn(4, "ProductName", false, true, true);
                    wardLockedColumnProductName.SetUnlocked();
                    wardLockedSTAGE1.AddLockedColumn(wardLockedColumnProductName);
                }
                {
                    //Description
                    wardLockedColumnDescription = new WizardLockedColumn(3, "Description", false, true, true);
                    wardLockedColumnDescription.SetUnlocked();
                    wardLockedSTAGE1.AddLockedColumn(wardLockedColumnDescription);
                }
            }

            {
                /*******************  6869_ECORESPRODUCTTRANSLATION  *******************/
                ///Locked table relations 
                var wardLockedRelation0 = new WizardLockedRelation(175, JoinType.Inner);
                // Each AddLockedRelatedFieldCondition call takes two field numbers. Two relations
                // in this method carry two such calls, and five carry a field pair plus a
                // fixed-string condition.
                wardLockedRelation0.AddLockedRelatedFieldCondition(5, 98);
                // Besides the field pair, this join ties field 6 to a SQL subquery that reads
                // LanguageId from setup.Company for the item's own company, correlated on
                // [INVENTTABLE].CompanyID. The 4442, 2303 and 4405 joins instead use one
                // LanguageCode from setup.Instance. As a result, items of two companies with
                // different languages can match different translation rows here. Because the join
                // type is Inner, only rows with a match are kept.
                wardLockedRelation0.AddLockedFixedStringFieldCondition(6, "(SELECT LanguageId FROM setup.Company WHERE CompanyID = [INVENTTABLE].CompanyID)");
                wardLockedRelation0.SetUnlocked();

                // The relation is attached to the translation table, 6869, and names 175 as its
                // target; the same shape holds for every relation in this method.
                wardLockedSTAGE1.AddLockedTableRelation(wardLockedRelation0);
            }

            // Has no columns of its own, only a relation to 175. It exists as the join target of
            // 4442 below, which has no direct relation to the base table.
            var wardLockedSTAGE2 = new WizardLockedStageTable(4436);
            wardLockedSTAGE2.SetUnlocked();
            {
                ///Locked table relations 
                var wardLockedRelation0 = new WizardLockedRelation(175, JoinType.Inner);
                // Here SetUnlocked comes before the field condition is added, while most relations
                // add their conditions first. Both orders appear in this method.
                wardLockedRelation0.SetUnlocked();
                wardLockedRelation0.AddLockedRelatedFieldCondition(1, 16);
                wardLockedSTAGE2.AddLockedTableRelation(wardLockedRelation0);
            }

            // Supplies BaseUnitOfMeasureDesc. It reaches the item rows only through 4436, giving
            // the chain 4442 to 4436 to 175.
            var wardLockedSTAGE3 = new WizardLockedStageTable(4442);
            wardLockedSTAGE3.SetUnlocked();
            {
                /*******************  4442_UNITOFMEASURETRANSLATION  *******************/
                ///Locked columns 
                {
                    //BaseUnitOfMeasureDesc
                    var wardLockedColumn0 = new WizardLockedColumn(3, "BaseUnitOfMeasureDesc", false, true, true);
                    wardLockedColumn0.SetUnlocked();
                    wardLockedColumn0.DeselectOnAnalysis();
                    wardLockedSTAGE3.AddLockedColumn(wardLockedColumn0);
                }
            }

            {
                /*******************  4442_UNITOFMEASURETRANSLATION  *******************/
                ///Locked table relations 
                var wardLockedRelation0 = new WizardLockedRelation(4436, JoinType.Inner);
                // 65534 also appears in the relations of 2303, 6835, 6843 and 3270. It is passed
                // to AddLockedRelatedFieldCondition just like any other field number.
                wardLockedRelation0.AddLockedRelatedFieldCondition(1, 65534);
                // The language value comes from setup.Instance with no filter, so it is the same
                // for every company, unlike the company-specific subquery on 6869.
                wardLockedRelation0.AddLockedFixedStringFieldCondition(2, "(SELECT LanguageCode FROM setup.Instance)");
                wardLockedRelation0.SetUnlocked();

                wardLockedSTAGE3.AddLockedTableRelation(wardLockedRelation0);
            }

            // Carries only the relation to 175. The vendor name column lives on 2303, which joins
            // to this table rather than to the base table.
            var wardLockedSTAGE4 = new WizardLockedStageTable(505);
            wardLockedSTAGE4.SetUnlocked();
            {
                ///Locked table relations 
                var wardLockedRelation0 = new WizardLockedRelation(175, JoinType.Inner);
                wardLockedRelation0.AddLockedRelatedFieldCondition(1, 12);
                wardLockedRelation0.SetUnlocked();

                wardLockedSTAGE4.AddLockedTableRelation(wardLockedRelation0);
            }

            // Supplies VendorName through the chain 2303 to 505 to 175.
            var wardLockedSTAGE5 = new WizardLockedStageTable(2303);
            wardLockedSTAGE5.SetUnlocked();
            {
                /*******************  2303_DIRPARTYTABLE  *******************/
                ///Locked column translations 
                {
                    //VendorName
                    var wardLockedColumn0 = new WizardLockedColumn(5, "VendorName", false, true, true);
                    wardLockedColumn0.SetUnlocked();
                    wardLockedColumn0.DeselectOnAnalysis();
                    wardLockedSTAGE5.AddLockedColumn(wardLockedColumn0);
                }
            }

            {
                /*******************  2303_DIRPARTYTABLE  *******************/
                ///Locked table relations 
                var wardLockedRelation0 = new WizardLockedRelation(505, JoinType.Inner);
                wardLockedRelation0.AddLockedRelatedFieldCondition(65534, 120);
                // Same instance-wide language filter as on 4442 and 4405, applied here to field 8
                // instead of field 2 or 6.
                wardLockedRelation0.AddLockedFixedStringFieldCondition(8, "(SELECT LanguageCode FROM setup.Instance)");
                wardLockedRelation0.SetUnlocked();

                wardLockedSTAGE5.AddLockedTableRelation(wardLockedRelation0);
            }

            // Supplies ItemGroup and joins 175 through two field conditions on one relation. The
            // second condition uses 61448, which recurs in the 7053 relation and, paired with 8,
            // in the 152 and 709 relations.
            var wardLockedSTAGE6 = new WizardLockedStageTable(7051);
            wardLockedSTAGE6.SetUnlocked();
            {
                /*******************  7051_ECORESPRODUCTGROUP  *******************/
                ///Locked column translations 
                {
                    //ItemGroup
                    var wardLockedColumn0 = new WizardLockedColumn(3, "ItemGroup", false, true, true);
                    wardLockedColumn0.SetUnlocked();
                    wardLockedColumn0.DeselectOnAnalysis();
                    wardLockedSTAGE6.AddLockedColumn(wardLockedColumn0);
                }
            }

            {
                ///Locked table relations 
                var wardLockedRelation0 = new WizardLockedRelation(175, JoinType.Inner);
                wardLockedRelation0.AddLockedRelatedFieldCondition(1, 2);
                // The numbers 2 and 61448 here are the same second numbers that the 7053 relation
                // uses, but there they are paired with fields 3 and 1 instead of 1 and 2.
                wardLockedRelation0.AddLockedRelatedFieldCondition(2, 61448);
                wardLockedRelation0.SetUnlocked();

                wardLockedSTAGE6.AddLockedTableRelation(wardLockedRelation0);
            }

            // Supplies ItemGroupDesc and joins 7051 rather than 175, giving the chain 152 to 7051
            // to 175.
            var wardLockedSTAGE7 = new WizardLockedStageTable(152);
            wardLockedSTAGE7.SetUnlocked();
            {
                /*******************  152_DICTIONARYENTITYDELETEACTION  *******************/
                ///Locked column translations 
                {
                    //ItemGroupDesc
                    var wardLockedColumn0 = new WizardLockedColumn(2, "ItemGroupDesc", false, true, true);
                    wardLockedColumn0.SetUnlocked();
                    wardLockedColumn0.DeselectOnAnalysis();
                    wardLockedSTAGE7.AddLockedColumn(wardLockedColumn0);
                }
            }

            {
                /*******************  152_DICTIONARYENTITYDELETEACTION  *******************/
                ///Locked table relations 
                var wardLockedRelation0 = new WizardLockedRelation(7051, JoinType.Inner);
                wardLockedRelation0.AddLockedRelatedFieldCondition(1, 3);
                // The (61448, 8) pair is repeated verbatim on the 709 relation; the two are
                // separate literals and changing one leaves the other as it is.
                wardLockedRelation0.AddLockedRelatedFieldCondition(61448, 8);
                wardLockedRelation0.SetUnlocked();

                wardLockedSTAGE7.AddLockedTableRelation(wardLockedRelation0);
            }

            // Supplies ProductGroupDesc with a single field condition against 175, pairing field 1
            // with 65, the number of the base table's ProductGroup column.
            var wardLockedSTAGE8 = new WizardLockedStageTable(255);
            wardLockedSTAGE8.SetUnlocked();
            {
                /*******************  255_ECORESPRODUCTGROUPPRODUCTDESCRIPTION  *******************/
                ///Locked column translations 
                {
                    //ProductGroupDesc
                    var wardLockedColumn0 = new WizardLockedColumn(2, "ProductGroupDesc", false, true, true);
                    wardLockedColumn0.SetUnlocked();
                    wardLockedColumn0.DeselectOnAnalysis();
                    wardLockedSTAGE8.AddLockedColumn(wardLockedColumn0);
                }
            }

            {
                ///Locked table relations 
                var wardLockedRelation0 = new WizardLockedRelation(175, JoinType.Inner);
                wardLockedRelation0.AddLockedRelatedFieldCondition(1, 65);
                wardLockedRelation0.SetUnlocked();

                wardLockedSTAGE8.AddLockedTableRelation(wardLockedRelation0);
            }

            // Supplies ModelGroup and is itself the join target of 709 below, so it must be
            // related to 175 for 709 to reach the item rows.
            var wardLockedSTAGE9 = new WizardLockedStageTable(7053);
            wardLockedSTAGE9.SetUnlocked();
            {
                /*******************  7053_PMFITEMMODELGROUP  *******************/
                ///Locked column translations 
                {
                    //ModelGroup
                    var wardLockedColumn0 = new WizardLockedColumn(2, "ModelGroup", false, true, true);
                    wardLockedColumn0.SetUnlocked();
                    wardLockedColumn0.DeselectOnAnalysis();
                    wardLockedSTAGE9.AddLockedColumn(wardLockedColumn0);
                }
            }

            {
                /*******************  7053_PMFITEMMODELGROUP  *******************/
                ///Locked table relations 
                var wardLockedRelation0 = new WizardLockedRelation(175, JoinType.Inner);
                wardLockedRelation0.AddLockedRelatedFieldCondition(3, 2);
                wardLockedRelation0.AddLockedRelatedFieldCondition(1, 61448);
                wardLockedRelation0.SetUnlocked();

                wardLockedSTAGE9.AddLockedTableRelation(wardLockedRelation0);
            }

            // Supplies ModelGroupDesc through the chain 709 to 7053 to 175, using the same
            // two-condition shape as 152.
            var wardLockedSTAGE10 = new WizardLockedStageTable(709);
            wardLockedSTAGE10.SetUnlocked();
            {
                /*******************  709_PMFITEMMODELGROUPTRANSLATION  *******************/
                ///Locked column translations 
                {
                    //ModelGroupDesc
                    var wardLockedColumn0 = new WizardLockedColumn(4, "ModelGroupDesc", false, true, true);
                    wardLockedColumn0.SetUnlocked();
                    wardLockedColumn0.DeselectOnAnalysis();
                    wardLockedSTAGE10.AddLockedColumn(wardLockedColumn0);
                }
            }

            {
                /*******************  709_PMFITEMMODELGROUPTRANSLATION  *******************/
                ///Locked table relations 
                var wardLockedRelation0 = new WizardLockedRelation(7053, JoinType.Inner);
                wardLockedRelation0.AddLockedRelatedFieldCondition(1, 2);
                wardLockedRelation0.AddLockedRelatedFieldCondition(61448, 8);
                wardLockedRelation0.SetUnlocked();

                wardLockedSTAGE10.AddLockedTableRelation(wardLockedRelation0);
            }

            // Supplies CommissionGroupDesc. Its column is field 1, and its relation pairs field 2
            // with 53, the number of the base CommissionGroup column.
            var wardLockedSTAGE11 = new WizardLockedStageTable(38);
            wardLockedSTAGE11.SetUnlocked();
            {
                /*******************  38_COMMISSIONSALESGROUP  *******************/
                ///Locked column translations 
                {
                    //CommissionGroupDesc
                    var wardLockedColumn0 = new WizardLockedColumn(1, "CommissionGroupDesc", false, true, true);
                    wardLockedColumn0.SetUnlocked();
                    wardLockedColumn0.DeselectOnAnalysis();
                    wardLockedSTAGE11.AddLockedColumn(wardLockedColumn0);
                }
            }

            {
                /*******************  38_COMMISSIONSALESGROUP  *******************/
                ///Locked table relations 
                var wardLockedRelation0 = new WizardLockedRelation(175, JoinType.Inner);
                wardLockedRelation0.AddLockedRelatedFieldCondition(2, 53);
                wardLockedRelation0.SetUnlocked();

                wardLockedSTAGE11.AddLockedTableRelation(wardLockedRelation0);
            }

            // Supplies ItemBuyerGroupDesc with the same one-column, one-condition shape as 38,
            // pairing field 2 with 78.
            var wardLockedSTAGE12 = new WizardLockedStageTable(714);
            wardLockedSTAGE12.SetUnlocked();
            {
                /*******************  714_INVENTBUYERGROUPTRANSLATION  *******************/
                ///Locked column translations 
                {
                    //ItemBuyerGroupDesc
                    var wardLockedColumn0 = new WizardLockedColumn(1, "ItemBuyerGroupDesc", false, true, true);
                    wardLockedColumn0.SetUnlocked();
                    wardLockedColumn0.DeselectOnAnalysis();
                    wardLockedSTAGE12.AddLockedColumn(wardLockedColumn0);
                }
            }

            {
                /*******************  714_INVENTBUYERGROUPTRANSLATION  *******************/
                ///Locked table relations 
                var wardLockedRelation0 = new WizardLockedRelation(175, JoinType.Inner);
                wardLockedRelation0.AddLockedRelatedFieldCondition(2, 78);
                wardLockedRelation0.SetUnlocked();

                wardLockedSTAGE12.AddLockedTableRelation(wardLockedRelation0);
            }

            // Supplies ProjectCategoryGroupDesc, pairing field 1 with 66 against the base table.
            var wardLockedSTAGE13 = new WizardLockedStageTable(582);
            wardLockedSTAGE13.SetUnlocked();
            {
                /*******************  582_PROJCATEGORYGROUPTRANSLATION  *******************/
                ///Locked column translations 
                {
                    //ProjectCategoryGroupDesc
                    var wardLockedColumn0 = new WizardLockedColumn(2, "ProjectCategoryGroupDesc", false, true, true);
                    wardLockedColumn0.SetUnlocked();
                    wardLockedColumn0.DeselectOnAnalysis();
                    wardLockedSTAGE13.AddLockedColumn(wardLockedColumn0);
                }
            }

            {
                /*******************  582_PROJCATEGORYGROUPTRANSLATION  *******************/
                ///Locked table relations 
                var wardLockedRelation0 = new WizardLockedRelation(175, JoinType.Inner);
                wardLockedRelation0.AddLockedRelatedFieldCondition(1, 66);
                wardLockedRelation0.SetUnlocked();

                wardLockedSTAGE13.AddLockedTableRelation(wardLockedRelation0);
            }

            // Supplies OriginCountryDesc. Its join combines the field pair (5, 41) with the
            // instance-wide language filter on field 6.
            var wardLockedSTAGE14 = new WizardLockedStageTable(4405);
            wardLockedSTAGE14.SetUnlocked();
            {
                /*******************  4405_LOGISTICSADDRESSCOUNTRYREGIONTRANSLATION  *******************/
                ///Locked column translations 
                {
                    //OriginCountryDesc
                    var wardLockedColumn0 = new WizardLockedColumn(2, "OriginCountryDesc", false, true, true);
                    wardLockedColumn0.SetUnlocked();
                    wardLockedColumn0.DeselectOnAnalysis();
                    wardLockedSTAGE14.AddLockedColumn(wardLockedColumn0);
                }
            }

            {
                /*******************  4405_LOGISTICSADDRESSCOUNTRYREGIONTRANSLATION  *******************/
                ///Locked table relations 
                var wardLockedRelation0 = new WizardLockedRelation(175, JoinType.Inner);
                wardLockedRelation0.AddLockedRelatedFieldCondition(5, 41);
                wardLockedRelation0.AddLockedFixedStringFieldCondition(6, "(SELECT LanguageCode FROM setup.Instance)");
                wardLockedRelation0.SetUnlocked();

                wardLockedSTAGE14.AddLockedTableRelation(wardLockedRelation0);
            }

            // Has no columns; the StorageDimGroup SQL expression below reads its NAME and
            // DESCRIPTION by name. It joins 175 on (1, 98), the same pair as 6848.
            var wardLockedSTAGE15 = new WizardLockedStageTable(6837);
            wardLockedSTAGE15.SetUnlocked();
            {
                /*******************  6837_ECORESSTORAGEDIMENSIONGROUP  *******************/
                ///Locked table relations 
                var wardLockedRelation0 = new WizardLockedRelation(175, JoinType.Inner);
                wardLockedRelation0.AddLockedRelatedFieldCondition(1, 98);
                wardLockedRelation0.SetUnlocked();

                wardLockedSTAGE15.AddLockedTableRelation(wardLockedRelation0);
            }

            // Relation-only table hanging off 6837 with the pair (65534, 2). It is the same shape
            // as 6843 off 6848.
            var wardLockedSTAGE16 = new WizardLockedStageTable(6835);
            wardLockedSTAGE16.SetUnlocked();
            {
                /*******************  6835_ECORESSTORAGEDIMENSIONGROUPSET  *******************/
                ///Locked table relations 
                var wardLockedRelation0 = new WizardLockedRelation(6837, JoinType.Inner);
                wardLockedRelation0.AddLockedRelatedFieldCondition(65534, 2);
                wardLockedRelation0.SetUnlocked();

                wardLockedSTAGE16.AddLockedTableRelation(wardLockedRelation0);
            }

            // Tracking counterpart of 6837: no columns, joined to 175 on (1, 98). The
            // TrackingDimGroup expression reads it by name.
            var wardLockedSTAGE17 = new WizardLockedStageTable(6848);
            wardLockedSTAGE17.SetUnlocked();
            {
                /*******************  6848_ECORESTRACKINGDIMENSIONGROUP  *******************/
                ///Locked table relations 
                var wardLockedRelation0 = new WizardLockedRelation(175, JoinType.Inner);
                wardLockedRelation0.AddLockedRelatedFieldCondition(1, 98);
                wardLockedRelation0.SetUnlocked();

                wardLockedSTAGE17.AddLockedTableRelation(wardLockedRelation0);
            }

            // Relation-only table joined to 6848 rather than 175.
            var wardLockedSTAGE18 = new WizardLockedStageTable(6843);
            wardLockedSTAGE18.SetUnlocked();
            {
                /*******************  6843_ECORESTRACKINGDIMENSIONGROUPSET  *******************/
                ///Locked table relations 
                var wardLockedRelation0 = new WizardLockedRelation(6848, JoinType.Inner);
                wardLockedRelation0.AddLockedRelatedFieldCondition(65534, 2);
                wardLockedRelation0.SetUnlocked();

                wardLockedSTAGE18.AddLockedTableRelation(wardLockedRelation0);
            }

            // Supplies ProductNo, kept in a local for the ItemProductNo attribute. The CW
            // expression below reads PDSCWPRODUCT from [ECORESPRODUCT] by name.
            var wardLockedSTAGE19 = new WizardLockedStageTable(3270);
            wardLockedSTAGE19.SetUnlocked();
            {
                /*******************  3270_ECORESPRODUCT  *******************/
                ///Locked columns 
                {
                    //ProductNo
                    wardLockedColumnProductNo = new WizardLockedColumn(2, "ProductNo", false, true, true);
                    wardLockedColumnProductNo.SetUnlocked();
                    wardLockedSTAGE19.AddLockedColumn(wardLockedColumnProductNo);
                }
            }

            {
                /*******************  3270_ECORESPRODUCT  *******************/
                ///Locked table relations 
                var wardLockedRelation0 = new WizardLockedRelation(175, JoinType.Inner);
                // 98 appears as the second number in four relations to 175: here, and on 6869,
                // 6837 and 6848.
                wardLockedRelation0.AddLockedRelatedFieldCondition(65534, 98);
                wardLockedRelation0.SetUnlocked();

                wardLockedSTAGE19.AddLockedTableRelation(wardLockedRelation0);
            }

            #endregion Locked Stage Tables

            #region Locked Analytical Attributes
            {
                /*******************  - "No"  *******************/
                WizardLockedDimensionAttribute wardLockedAnalyticalAttribute = new WizardLockedDimensionAttribute("No", wardLockedColumnNo);
                // Passes the same column object that was added to the base table rather than
                // building a new one, so the attribute and the table column are one instance.
                WizardLockedDimFromTableObj.AddLockedAnalyticalAttribute(wardLockedAnalyticalAttribute);
            }
            {
                // Computed column built from a SQL type and expression instead of a field number.
                // With ITEMID A100 and NAME Bolt the result is A100 - Bolt. If NAME is empty,
                // NULLIF turns it into NULL, and under SQL Server's default
                // CONCAT_NULL_YIELDS_NULL the string ' - ' + NULL is NULL, so ISNULL gives '' and
                // the result is just A100. Unlike the code/description columns below, ITEMID has
                // no N/A fallback.
                WizardLockedColumn wardLockedColumn = new WizardLockedColumn("NoNameDesc", "nvarchar(500)", "[INVENTTABLE].ITEMID + ISNULL(' - ' + NULLIF([ECORESPRODUCTTRANSLATION].NAME, ''), '')", false);
                // The attribute is named No 1 while its column is named NoNameDesc; the two names
                // are independent strings.
                WizardLockedDimensionAttribute wardLockedAnalyticalAttribute = new WizardLockedDimensionAttribute("No 1", wardLockedColumn);
                WizardLockedDimFromTableObj.AddLockedAnalyticalAttribute(wardLockedAnalyticalAttribute);
            }
            {
                // Code/description pattern: an empty or null code becomes N/A, and the description
                // is appended only when it is non-empty. Code C1 with name Land gives C1 - Land,
                // code C1 with an empty name gives C1, and an empty code with name Land gives N/A
                // - Land.
                WizardLockedColumn wardLockedColumn = new WizardLockedColumn("OriginCountryCodeDesc", "nvarchar(255)", "ISNULL(NULLIF([INVENTTABLE].ORIGCOUNTRYREGIONID, ''), 'N/A') + ISNULL(' - ' + NULLIF([LOGISTICSADDRESSCOUNTRYREGIONTRANSLATION].SHORTNAME, ''), '')", false);
                WizardLockedDimensionAttribute wardLockedAnalyticalAttribute = new WizardLockedDimensionAttribute("Origin Country Code Desc", wardLockedColumn);
                WizardLockedDimFromTableObj.AddLockedAnalyticalAttribute(wardLockedAnalyticalAttribute);
            }
            {
                // Same code/description pattern, reading MODELGROUPID from [INVENTMODELGROUPITEM]
                // and NAME from [INVENTMODELGROUP]. The attribute name equals the level name used
                // in Hierarchy 12.
                WizardLockedColumn wardLockedColumn = new WizardLockedColumn("ModelGroupCodeDesc", "nvarchar(255)", "ISNULL(NULLIF([INVENTMODELGROUPITEM].MODELGROUPID, ''), 'N/A') + ISNULL( ' - ' + NULLIF([INVENTMODELGROUP].NAME, ''), '')", false);
                WizardLockedDimensionAttribute wardLockedAnalyticalAttribute = new WizardLockedDimensionAttribute("ModelGroupCodeDesc", wardLockedColumn);
                WizardLockedDimFromTableObj.AddLockedAnalyticalAttribute(wardLockedAnalyticalAttribute);
            }
            {
                // A different pattern from the ones above. NAME and DESCRIPTION are concatenated
                // first, and N/A replaces only a NULL result, so a null in either part gives N/A.
                // Empty strings pass through: NAME S1 with an empty DESCRIPTION gives S1 - .
                WizardLockedColumn wardLockedColumn = new WizardLockedColumn("StorageDimGroup", "nvarchar(255)", "ISNULL([ECORESSTORAGEDIMENSIONGROUP].NAME + ' - ' + [ECORESSTORAGEDIMENSIONGROUP].DESCRIPTION,'N/A')", false);
                WizardLockedDimensionAttribute wardLockedAnalyticalAttribute = new WizardLockedDimensionAttribute("Item StorageDimGroup", wardLockedColumn);
                WizardLockedDimFromTableObj.AddLockedAnalyticalAttribute(wardLockedAnalyticalAttribute);
            }
            {
                // Casts PDSCWPRODUCT to VARCHAR(10), so a stored 1 becomes 1, and a null becomes
                // N/A. The declared type is nvarchar(10), the same width.
                WizardLockedColumn wardLockedColumn = new WizardLockedColumn("CW", "nvarchar(10)", "ISNULL(CAST([ECORESPRODUCT].PDSCWPRODUCT AS VARCHAR(10)),'N/A')", false);
                WizardLockedDimensionAttribute wardLockedAnalyticalAttribute = new WizardLockedDimensionAttribute("Item CW", wardLockedColumn);
                WizardLockedDimFromTableObj.AddLockedAnalyticalAttribute(wardLockedAnalyticalAttribute);
            }
            {
                // Same NAME plus DESCRIPTION pattern as StorageDimGroup, so a null in either field
                // yields N/A and empty strings are kept.
                WizardLockedColumn wardLockedColumn = new WizardLockedColumn("TrackingDimGroup", "nvarchar(255)", "ISNULL([ECORESTRACKINGDIMENSIONGROUP].NAME + ' - ' + [ECORESTRACKINGDIMENSIONGROUP].DESCRIPTION,'N/A')", false);
                WizardLockedDimensionAttribute wardLockedAnalyticalAttribute = new WizardLockedDimensionAttribute("ItemTrackingDimGroup", wardLockedColumn);
                WizardLockedDimFromTableObj.AddLockedAnalyticalAttribute(wardLockedAnalyticalAttribute);
            }
            {
                // Reuses the SearchName column object from the base table.
                WizardLockedDimensionAttribute wardLockedAnalyticalAttribute = new WizardLockedDimensionAttribute("ItemSearchName", wardLockedColumnSearchName);
                WizardLockedDimFromTableObj.AddLockedAnalyticalAttribute(wardLockedAnalyticalAttribute);
            }
            {
                // Reads Description from the row aliased t, falling back to N/A when it is null.
                WizardLockedColumn wardLockedColumn = new WizardLockedColumn("PmfProductType", "nvarchar(50)", "ISNULL(t.Description,'N/A')", false);
                WizardLockedDimensionAttribute wardLockedAnalyticalAttribute = new WizardLockedDimensionAttribute("ItemProductionType", wardLockedColumn);
                WizardLockedDimFromTableObj.AddLockedAnalyticalAttribute(wardLockedAnalyticalAttribute);
            }
            {
                // Correlated subquery on ITEMID, CompanyID and DataSourceID, filtered to
                // MODULETYPE 0 and to PRICEDATE no later than GETDATE(). ORDER BY PRICEDATE DESC
                // with TOP 1 takes the most recent such price. CONVERT to decimal(38,2) rounds, so
                // 12.345 becomes 12.35, and the value is then turned into text. With no qualifying
                // row the subquery yields NULL and the result is N/A.
                WizardLockedColumn wardLockedColumn = new WizardLockedColumn("PriceCost", "nvarchar(50)", "ISNULL((SELECT TOP 1 convert(varchar,convert(decimal(38,2),PRICE)) FROM stage.INVENTTABLEMODULE WHERE [INVENTTABLE].ITEMID = ITEMID AND MODULETYPE = 0 AND PRICEDATE <=GETDATE() AND [INVENTTABLE].CompanyID = CompanyID AND [INVENTTABLE].DataSourceID = DataSourceID  ORDER BY PRICEDATE DESC),'N/A')", false);
                WizardLockedDimensionAttribute wardLockedAnalyticalAttribute = new WizardLockedDimensionAttribute("ItemPriceCost", wardLockedColumn);
                WizardLockedDimFromTableObj.AddLockedAnalyticalAttribute(wardLockedAnalyticalAttribute);
            }
            {
                // Identical to PriceCost except that it filters on MODULETYPE 1, so the two differ
                // only in which rows of stage.INVENTTABLEMODULE qualify.
                WizardLockedColumn wardLockedColumn = new WizardLockedColumn("PricePurchase", "nvarchar(50)", "ISNULL((SELECT TOP 1 convert(varchar,convert(decimal(38,2),PRICE)) FROM stage.INVENTTABLEMODULE WHERE [INVENTTABLE].ITEMID = ITEMID AND MODULETYPE = 1 AND PRICEDATE <=GETDATE() AND [INVENTTABLE].CompanyID = CompanyID AND [INVENTTABLE].DataSourceID = DataSourceID  ORDER BY PRICEDATE DESC),'N/A')", false);
                WizardLockedDimensionAttribute wardLockedAnalyticalAttribute = new WizardLockedDimensionAttribute("ItemPricePurchase", wardLockedColumn);
                WizardLockedDimFromTableObj.AddLockedAnalyticalAttribute(wardLockedAnalyticalAttribute);
            }
            {
                // Identical again except for MODULETYPE 2. Because GETDATE() is evaluated when the
                // query runs, prices dated in the future start to count only once that date
                // arrives.
                WizardLockedColumn wardLockedColumn = new WizardLockedColumn("PriceSell", "nvarchar(50)", "ISNULL((SELECT TOP 1 convert(varchar,convert(decimal(38,2),PRICE)) FROM stage.INVENTTABLEMODULE WHERE [INVENTTABLE].ITEMID = ITEMID AND MODULETYPE = 2 AND PRICEDATE <=GETDATE() AND [INVENTTABLE].CompanyID = CompanyID AND [INVENTTABLE].DataSourceID = DataSourceID ORDER BY PRICEDATE DESC),'N/A')", false);
                WizardLockedDimensionAttribute wardLockedAnalyticalAttribute = new WizardLockedDimensionAttribute("ItemPriceSell", wardLockedColumn);
                WizardLockedDimFromTableObj.AddLockedAnalyticalAttribute(wardLockedAnalyticalAttribute);
            }
            {
                // Reuses the Description column of the 6869 translation table, so its value
                // follows that table's company-language join.
                WizardLockedDimensionAttribute wardLockedAnalyticalAttribute = new WizardLockedDimensionAttribute("Description", wardLockedColumnDescription);
                WizardLockedDimFromTableObj.AddLockedAnalyticalAttribute(wardLockedAnalyticalAttribute);
            }
            {
                // Reuses the ProductName column of the same translation table.
                WizardLockedDimensionAttribute wardLockedAnalyticalAttribute = new WizardLockedDimensionAttribute("ItemProductName", wardLockedColumnProductName);
                WizardLockedDimFromTableObj.AddLockedAnalyticalAttribute(wardLockedAnalyticalAttribute);
            }
            {
                // Code/description pattern on BOMUNITID, with the description taken from
                // [UNITOFMEASURETRANSLATION]. Unit U1 with description Each gives U1 - Each, and
                // an empty unit gives N/A.
                WizardLockedColumn wardLockedColumn = new WizardLockedColumn("BaseUnitOfMeasureCodeDesc", "nvarchar(255)", "ISNULL(NULLIF([INVENTTABLE].BOMUNITID, ''), 'N/A') + ISNULL(' - ' + NULLIF([UNITOFMEASURETRANSLATION].DESCRIPTION, ''), '')", false);
                WizardLockedDimensionAttribute wardLockedAnalyticalAttribute = new WizardLockedDimensionAttribute("Base Unit Of Measure", wardLockedColumn);
                WizardLockedDimFromTableObj.AddLockedAnalyticalAttribute(wardLockedAnalyticalAttribute);
            }
            {
                // Code/description pattern on PRIMARYVENDORID, with the vendor name from
                // [DIRPARTYTABLE]. An empty vendor id gives N/A, or N/A - name when a name is
                // present.
                WizardLockedColumn wardLockedColumn = new WizardLockedColumn("VendorNoName", "nvarchar(255)", "ISNULL(NULLIF([INVENTTABLE].PRIMARYVENDORID, ''),'N/A') + ISNULL(' - ' + NULLIF([DIRPARTYTABLE].NAME, ''), '')", false);
                WizardLockedDimensionAttribute wardLockedAnalyticalAttribute = new WizardLockedDimensionAttribute("Vendor No", wardLockedColumn);
                WizardLockedDimFromTableObj.AddLockedAnalyticalAttribute(wardLockedAnalyticalAttribute);
            }
            {
                // Code/description pattern on PRODGROUPID and [PRODGROUP].NAME. The attribute
                // label, Category Product Unique Code, is independent of the column name
                // ProductGroupCodeDesc.
                WizardLockedColumn wardLockedColumn = new WizardLockedColumn("ProductGroupCodeDesc", "nvarchar(255)", "ISNULL(NULLIF([INVENTTABLE].PRODGROUPID, ''), 'N/A') + ISNULL(' - ' + NULLIF([PRODGROUP].NAME, ''), '')", false);
                WizardLockedDimensionAttribute wardLockedAnalyticalAttribute = new WizardLockedDimensionAttribute("Category Product Unique Code", wardLockedColumn);
                WizardLockedDimFromTableObj.AddLockedAnalyticalAttribute(wardLockedAnalyticalAttribute);
            }
            {
                // Unlike its neighbours, the code here is read from [INVENTITEMGROUPITEM] rather
                // than [INVENTTABLE]; otherwise it follows the same N/A and separator rules.
                WizardLockedColumn wardLockedColumn = new WizardLockedColumn("ItemGroupCodeDesc", "nvarchar(255)", "ISNULL(NULLIF([INVENTITEMGROUPITEM].ITEMGROUPID, ''), 'N/A') + ISNULL(' - ' + NULLIF([INVENTITEMGROUP].NAME,''),'')", false);
                WizardLockedDimensionAttribute wardLockedAnalyticalAttribute = new WizardLockedDimensionAttribute("Item Group Code Desc", wardLockedColumn);
                WizardLockedDimFromTableObj.AddLockedAnalyticalAttribute(wardLockedAnalyticalAttribute);
            }
            {
                // Code/description pattern on COMMISSIONGROUPID and [COMMISSIONSALESGROUP].NAME.
                WizardLockedColumn wardLockedColumn = new WizardLockedColumn("CommissionGroupCodeDesc", "nvarchar(255)", "ISNULL(NULLIF([INVENTTABLE].COMMISSIONGROUPID, ''), 'N/A') + ISNULL(' - ' + NULLIF([COMMISSIONSALESGROUP].NAME, ''), '')", false);
                WizardLockedDimensionAttribute wardLockedAnalyticalAttribute = new WizardLockedDimensionAttribute("Commission Group Code Desc", wardLockedColumn);
                WizardLockedDimFromTableObj.AddLockedAnalyticalAttribute(wardLockedAnalyticalAttribute);
            }
            {
                // Code/description pattern on ITEMBUYERGROUPID, taking DESCRIPTION rather than
                // NAME from [INVENTBUYERGROUP].
                WizardLockedColumn wardLockedColumn = new WizardLockedColumn("ItemBuyerGroupCodeDesc", "nvarchar(255)", "ISNULL(NULLIF([INVENTTABLE].ITEMBUYERGROUPID, ''), 'N/A') + ISNULL(' - ' + NULLIF([INVENTBUYERGROUP].DESCRIPTION,''),'')", false);
                WizardLockedDimensionAttribute wardLockedAnalyticalAttribute = new WizardLockedDimensionAttribute("Item Buyer Group Code Desc", wardLockedColumn);
                WizardLockedDimFromTableObj.AddLockedAnalyticalAttribute(wardLockedAnalyticalAttribute);
            }
            {
                // Code/description pattern on PROJCATEGORYID and [PROJCATEGORY].NAME.
                WizardLockedColumn wardLockedColumn = new WizardLockedColumn("ProjectCategoryGroupCodeDesc", "nvarchar(255)", "ISNULL(NULLIF([INVENTTABLE].PROJCATEGORYID, ''), 'N/A') + ISNULL(' - ' + NULLIF([PROJCATEGORY].NAME, ''),'')", false);
                WizardLockedDimensionAttribute wardLockedAnalyticalAttribute = new WizardLockedDimensionAttribute("Project Category Group Code Desc", wardLockedColumn);
                WizardLockedDimFromTableObj.AddLockedAnalyticalAttribute(wardLockedAnalyticalAttribute);
            }
            {
                // The four ABC attributes read Description straight from the aliases r, p, n and m
                // with no ISNULL, so a null stays null instead of becoming N/A.
                WizardLockedColumn wardLockedColumn = new WizardLockedColumn("ABCValue", "nvarchar(255)", "r.Description", false);
                WizardLockedDimensionAttribute wardLockedAnalyticalAttribute = new WizardLockedDimensionAttribute("ABC Value", wardLockedColumn);
                WizardLockedDimFromTableObj.AddLockedAnalyticalAttribute(wardLockedAnalyticalAttribute);
            }
            {
                WizardLockedColumn wardLockedColumn = new WizardLockedColumn("ABCRevenue", "nvarchar(255)", "p.Description", false);
                WizardLockedDimensionAttribute wardLockedAnalyticalAttribute = new WizardLockedDimensionAttribute("ABC Revenue", wardLockedColumn);
                WizardLockedDimFromTableObj.AddLockedAnalyticalAttribute(wardLockedAnalyticalAttribute);
            }
            {
                WizardLockedColumn wardLockedColumn = new WizardLockedColumn("ABCMargin", "nvarchar(255)", "n.Description", false);
                WizardLockedDimensionAttribute wardLockedAnalyticalAttribute = new WizardLockedDimensionAttribute("ABC Margin", wardLockedColumn);
                WizardLockedDimFromTableObj.AddLockedAnalyticalAttribute(wardLockedAnalyticalAttribute);
            }
            {
                WizardLockedColumn wardLockedColumn = new WizardLockedColumn("ABCCarryingCost", "nvarchar(255)", "m.Description", false);
                WizardLockedDimensionAttribute wardLockedAnalyticalAttribute = new WizardLockedDimensionAttribute("ABC Carrying Cost", wardLockedColumn);
                WizardLockedDimFromTableObj.AddLockedAnalyticalAttribute(wardLockedAnalyticalAttribute);
            }
            {
                // Reads b.Description with no null handling. It is declared nvarchar(1000), wider
                // than the nvarchar(255) of the ABC columns.
                WizardLockedColumn wardLockedColumn = new WizardLockedColumn("ItemTypeDesc", "nvarchar(1000)", "b.Description", false);
                WizardLockedDimensionAttribute wardLockedAnalyticalAttribute = new WizardLockedDimensionAttribute("Item Type Desc", wardLockedColumn);
                WizardLockedDimFromTableObj.AddLockedAnalyticalAttribute(wardLockedAnalyticalAttribute);
            }
            {
                // The seven numbered procurement attributes share one pattern and differ only in
                // the level number N of PC1.GroupNName and PC1.GroupCategoryNName. An empty group
                // name gives N/A, and the category name is appended only when it is non-empty.
                WizardLockedColumn wardLockedColumn = new WizardLockedColumn("ProcurementHierarchy1", "nvarchar(1500)", "ISNULL(NULLIF(PC1.Group1Name, ''), 'N/A') + ISNULL(' - ' + NULLIF(PC1.GroupCategory1Name, ''), '')", false);
                WizardLockedDimensionAttribute wardLockedAnalyticalAttribute = new WizardLockedDimensionAttribute("Procurement Category 1", wardLockedColumn);
                WizardLockedDimFromTableObj.AddLockedAnalyticalAttribute(wardLockedAnalyticalAttribute);
            }
            {
                WizardLockedColumn wardLockedColumn = new WizardLockedColumn("ProcurementHierarchy2", "nvarchar(1500)", "ISNULL(NULLIF(PC1.Group2Name, ''), 'N/A') + ISNULL(' - ' + NULLIF(PC1.GroupCategory2Name, ''), '')", false);
                WizardLockedDimensionAttribute wardLockedAnalyticalAttribute = new WizardLockedDimensionAttribute("Procurement Category 2", wardLockedColumn);
                WizardLockedDimFromTableObj.AddLockedAnalyticalAttribute(wardLockedAnalyticalAttribute);
            }
            {
                WizardLockedColumn wardLockedColumn = new WizardLockedColumn("ProcurementHierarchy3", "nvarchar(1500)", "ISNULL(NULLIF(PC1.Group3Name, ''), 'N/A') + ISNULL(' - ' + NULLIF(PC1.GroupCategory3Name, ''), '')", false);
                WizardLockedDimensionAttribute wardLockedAnalyticalAttribute = new WizardLockedDimensionAttribute("Procurement Category 3", wardLockedColumn);
                WizardLockedDimFromTableObj.AddLockedAnalyticalAttribute(wardLockedAnalyticalAttribute);
            }
            {
                WizardLockedColumn wardLockedColumn = new WizardLockedColumn("ProcurementHierarchy4", "nvarchar(1500)", "ISNULL(NULLIF(PC1.Group4Name, ''), 'N/A') + ISNULL(' - ' + NULLIF(PC1.GroupCategory4Name, ''), '')", false);
                WizardLockedDimensionAttribute wardLockedAnalyticalAttribute = new WizardLockedDimensionAttribute("Procurement Category 4", wardLockedColumn);
                WizardLockedDimFromTableObj.AddLockedAnalyticalAttribute(wardLockedAnalyticalAttribute);
            }
            {
                WizardLockedColumn wardLockedColumn = new WizardLockedColumn("ProcurementHierarchy5", "nvarchar(1500)", "ISNULL(NULLIF(PC1.Group5Name, ''), 'N/A') + ISNULL(' - ' + NULLIF(PC1.GroupCategory5Name, ''), '')", false);
                WizardLockedDimensionAttribute wardLockedAnalyticalAttribute = new WizardLockedDimensionAttribute("Procurement Category 5", wardLockedColumn);
                WizardLockedDimFromTableObj.AddLockedAnalyticalAttribute(wardLockedAnalyticalAttribute);
            }
            {
                WizardLockedColumn wardLockedColumn = new WizardLockedColumn("ProcurementHierarchy6", "nvarchar(1500)", "ISNULL(NULLIF(PC1.Group6Name, ''), 'N/A') + ISNULL(' - ' + NULLIF(PC1.GroupCategory6Name, ''), '')", false);
                WizardLockedDimensionAttribute wardLockedAnalyticalAttribute = new WizardLockedDimensionAttribute("Procurement Category 6", wardLockedColumn);
                WizardLockedDimFromTableObj.AddLockedAnalyticalAttribute(wardLockedAnalyticalAttribute);
            }
            {
                WizardLockedColumn wardLockedColumn = new WizardLockedColumn("ProcurementHierarchy7", "nvarchar(1500)", "ISNULL(NULLIF(PC1.Group7Name, ''), 'N/A') + ISNULL(' - ' + NULLIF(PC1.GroupCategory7Name, ''), '')", false);
                WizardLockedDimensionAttribute wardLockedAnalyticalAttribute = new WizardLockedDimensionAttribute("Procurement Category 7", wardLockedColumn);
                WizardLockedDimFromTableObj.AddLockedAnalyticalAttribute(wardLockedAnalyticalAttribute);
            }
            {
                // Reads the same PC1 level-7 fields as ProcurementHierarchy7. Its attribute name,
                // Procurement Category, is also the name of the level just above Item in Hierarchy
                // 13.
                WizardLockedColumn wardLockedColumn = new WizardLockedColumn("ProcurementHierarchy", "nvarchar(1500)", "ISNULL(NULLIF(PC1.Group7Name, ''), 'N/A') + ISNULL(' - ' + NULLIF(PC1.GroupCategory7Name, ''), '')", false);
                WizardLockedDimensionAttribute wardLockedAnalyticalAttribute = new WizardLockedDimensionAttribute("Procurement Category", wardLockedColumn);
                WizardLockedDimFromTableObj.AddLockedAnalyticalAttribute(wardLockedAnalyticalAttribute);
            }
            {
                // Reuses the ProductNo column of 3270 as the last attribute.
                WizardLockedDimensionAttribute wardLockedAnalyticalAttribute = new WizardLockedDimensionAttribute("ItemProductNo", wardLockedColumnProductNo);
                WizardLockedDimFromTableObj.AddLockedAnalyticalAttribute(wardLockedAnalyticalAttribute);
            }
            #endregion Locked Analytical Attributes

            #region Locked Analytical Hierarchies
            {
                // Each hierarchy gets a name and then its levels in call order. In all twelve
                // hierarchies here, Item is the last level added.
                WizardLockedDimensionHierarchy wardLockedAnalyticalHierarchy = new WizardLockedDimensionHierarchy("Hierarchy");
                // Levels are plain strings, and nothing in this method links a level to an
                // attribute object, so renaming an attribute above leaves these strings unchanged.
                wardLockedAnalyticalHierarchy.AddLockedLevel("Item Group");
                wardLockedAnalyticalHierarchy.AddLockedLevel("Item");
                WizardLockedDimFromTableObj.AddLockedAnalyticalHierarchy(wardLockedAnalyticalHierarchy);
            }
            {
                WizardLockedDimensionHierarchy wardLockedAnalyticalHierarchy = new WizardLockedDimensionHierarchy("Hierarchy 1");
                wardLockedAnalyticalHierarchy.AddLockedLevel("Item Product Group");
                wardLockedAnalyticalHierarchy.AddLockedLevel("Item");
                WizardLockedDimFromTableObj.AddLockedAnalyticalHierarchy(wardLockedAnalyticalHierarchy);
            }
            {
                WizardLockedDimensionHierarchy wardLockedAnalyticalHierarchy = new WizardLockedDimensionHierarchy("Hierarchy 2");
                wardLockedAnalyticalHierarchy.AddLockedLevel("Item Vendor");
                wardLockedAnalyticalHierarchy.AddLockedLevel("Item");
                WizardLockedDimFromTableObj.AddLockedAnalyticalHierarchy(wardLockedAnalyticalHierarchy);
            }
            {
                // The hierarchy names are free strings; nothing in this method checks that they
                // are consecutive or unique.
                WizardLockedDimensionHierarchy wardLockedAnalyticalHierarchy = new WizardLockedDimensionHierarchy("Hierarchy 4");
                wardLockedAnalyticalHierarchy.AddLockedLevel("Commission Group");
                wardLockedAnalyticalHierarchy.AddLockedLevel("Item");
                WizardLockedDimFromTableObj.AddLockedAnalyticalHierarchy(wardLockedAnalyticalHierarchy);
            }
            {
                WizardLockedDimensionHierarchy wardLockedAnalyticalHierarchy = new WizardLockedDimensionHierarchy("Hierarchy 5");
                wardLockedAnalyticalHierarchy.AddLockedLevel("Item Buyer Group");
                wardLockedAnalyticalHierarchy.AddLockedLevel("Item");
                WizardLockedDimFromTableObj.AddLockedAnalyticalHierarchy(wardLockedAnalyticalHierarchy);
            }
            {
                WizardLockedDimensionHierarchy wardLockedAnalyticalHierarchy = new WizardLockedDimensionHierarchy("Hierarchy 6");
                wardLockedAnalyticalHierarchy.AddLockedLevel("Project Category Group");
                wardLockedAnalyticalHierarchy.AddLockedLevel("Item");
                WizardLockedDimFromTableObj.AddLockedAnalyticalHierarchy(wardLockedAnalyticalHierarchy);
            }
            {
                WizardLockedDimensionHierarchy wardLockedAnalyticalHierarchy = new WizardLockedDimensionHierarchy("Hierarchy 7");
                wardLockedAnalyticalHierarchy.AddLockedLevel("Item Type");
                wardLockedAnalyticalHierarchy.AddLockedLevel("Item");
                WizardLockedDimFromTableObj.AddLockedAnalyticalHierarchy(wardLockedAnalyticalHierarchy);
            }
            {
                WizardLockedDimensionHierarchy wardLockedAnalyticalHierarchy = new WizardLockedDimensionHierarchy("Hierarchy 8");
                wardLockedAnalyticalHierarchy.AddLockedLevel("ABC Carrying Cost");
                wardLockedAnalyticalHierarchy.AddLockedLevel("Item");
                WizardLockedDimFromTableObj.AddLockedAnalyticalHierarchy(wardLockedAnalyticalHierarchy);
            }
            {
                WizardLockedDimensionHierarchy wardLockedAnalyticalHierarchy = new WizardLockedDimensionHierarchy("Hierarchy 9");
                wardLockedAnalyticalHierarchy.AddLockedLevel("ABC Margin");
                wardLockedAnalyticalHierarchy.AddLockedLevel("Item");
                WizardLockedDimFromTableObj.AddLockedAnalyticalHierarchy(wardLockedAnalyticalHierarchy);
            }
            {
                WizardLockedDimensionHierarchy wardLockedAnalyticalHierarchy = new WizardLockedDimensionHierarchy("Hierarchy 10");
                wardLockedAnalyticalHierarchy.AddLockedLevel("ABC Value");
                wardLockedAnalyticalHierarchy.AddLockedLevel("Item");
                WizardLockedDimFromTableObj.AddLockedAnalyticalHierarchy(wardLockedAnalyticalHierarchy);
            }
            {
                WizardLockedDimensionHierarchy wardLockedAnalyticalHierarchy = new WizardLockedDimensionHierarchy("Hierarchy 11");
                wardLockedAnalyticalHierarchy.AddLockedLevel("ABC Revenue");
                wardLockedAnalyticalHierarchy.AddLockedLevel("Item");
                WizardLockedDimFromTableObj.AddLockedAnalyticalHierarchy(wardLockedAnalyticalHierarchy);
            }
            {
                WizardLockedDimensionHierarchy wardLockedAnalyticalHierarchy = new WizardLockedDimensionHierarchy("Hierarchy 12");
                wardLockedAnalyticalHierarchy.AddLockedLevel("ModelGroupCodeDesc");
                wardLockedAnalyticalHierarchy.AddLockedLevel("Item");
                WizardLockedDimFromTableObj.AddLockedAnalyticalHierarchy(wardLockedAnalyticalHierarchy);
            }
            {
                // The only hierarchy with more than two levels: seven numbered procurement levels,
                // then Procurement Category, then Item, nine levels in all.
                WizardLockedDimensionHierarchy wardLockedAnalyticalHierarchy = new WizardLockedDimensionHierarchy("Hierarchy 13");
                wardLockedAnalyticalHierarchy.AddLockedLevel("Procurement Category Lvl 1");
                wardLockedAnalyticalHierarchy.AddLockedLevel("Procurement Category Lvl 2");
                wardLockedAnalyticalHierarchy.AddLockedLevel("Procurement Category Lvl 3");
                wardLockedAnalyticalHierarchy.AddLockedLevel("Procurement Category Lvl 4");
                wardLockedAnalyticalHierarchy.AddLockedLevel("Procurement Category Lvl 5");
                wardLockedAnalyticalHierarchy.AddLockedLevel("Procurement Category Lvl 6");
                wardLockedAnalyticalHierarchy.AddLockedLevel("Procurement Category Lvl 7");
                wardLockedAnalyticalHierarchy.AddLockedLevel("Procurement Category");
                wardLockedAnalyticalHierarchy.AddLockedLevel("Item");
                WizardLockedDimFromTableObj.AddLockedAnalyticalHierarchy(wardLockedAnalyticalHierarchy);
            }

            #endregion Locked Analytical Hierarchies

            // Tables are attached only after all their columns and relations are configured, in
            // the order they were built: base table first. Each table named as a relation target
            // (4436, 505, 7051, 7053, 6837, 6848) comes ahead of the table that joins to it, and
            // inserting new tables should keep that ordering.
            WizardLockedDimFromTableObj.AddLockedTable(wardLockedSTAGE);
            WizardLockedDimFromTableObj.AddLockedTable(wardLockedSTAGE1);
            WizardLockedDimFromTableObj.AddLockedTable(wardLockedSTAGE2);
            WizardLockedDimFromTableObj.AddLockedTable(wardLockedSTAGE3);
            WizardLockedDimFromTableObj.AddLockedTable(wardLockedSTAGE4);
            WizardLockedDimFromTableObj.AddLockedTable(wardLockedSTAGE5);
            WizardLockedDimFromTableObj.AddLockedTable(wardLockedSTAGE6);
            WizardLockedDimFromTableObj.AddLockedTable(wardLockedSTAGE7);
            WizardLockedDimFromTableObj.AddLockedTable(wardLockedSTAGE8);
            WizardLockedDimFromTableObj.AddLockedTable(wardLockedSTAGE9);
            WizardLockedDimFromTableObj.AddLockedTable(wardLockedSTAGE10);
            WizardLockedDimFromTableObj.AddLockedTable(wardLockedSTAGE11);
            WizardLockedDimFromTableObj.AddLockedTable(wardLockedSTAGE12);
            WizardLockedDimFromTableObj.AddLockedTable(wardLockedSTAGE13);
            WizardLockedDimFromTableObj.AddLockedTable(wardLockedSTAGE14);
            WizardLockedDimFromTableObj.AddLockedTable(wardLockedSTAGE15);
            WizardLockedDimFromTableObj.AddLockedTable(wardLockedSTAGE16);
            WizardLockedDimFromTableObj.AddLockedTable(wardLockedSTAGE17);
            WizardLockedDimFromTableObj.AddLockedTable(wardLockedSTAGE18);
            WizardLockedDimFromTableObj.AddLockedTable(wardLockedSTAGE19);


            // The index uses the No column, the same object that backs the No attribute and sits
            // on the base table. It is added after all tables.
            WizardLockedDimFromTableObj.AddLockedIndex(wardLockedColumnNo);

            // Returns the fully built object; the method keeps no reference to it, so the caller
            // owns it.
            return WizardLockedDimFromTableObj;
        }

        public override List<string> OtherLockedStdDwhColumns
        {
            // Builds a new one-element list on every get, so a caller that adds to or clears it
            // does not affect later reads.
            get { return new List<string> { "Type" }; }
        }
    }
}
