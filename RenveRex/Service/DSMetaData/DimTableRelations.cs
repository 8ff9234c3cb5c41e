/*
 * Builds a fixed lookup from integer keys to name strings, filled once when an instance is
 * constructed. Callers read the dictionary through the public property, which also has a public
 * setter, so the whole table can be swapped out after construction.
 */
using System.Collections.Generic;

namespace RenveRex.Service.DSMetaData
{
    public class DimTableRelations
    {
        public Dictionary<int, string> DimTabRel { get; set; }

        /// <summary>
        /// During construction the property has not been assigned yet, so this check takes the
        /// branch that creates a new dictionary, and the Add calls below fill it.
        /// </summary>
        public DimTableRelations()
        {
            if (DimTabRel != null)
            {
                DimTabRel.Clear();
            }
            else
            {
                DimTabRel = new Dictionary<int, string>();
            }

            // Dictionary.Add throws ArgumentException on a duplicate key, so every key in this
            // list must be unique. Because lookups are by key, the out-of-order entries at the end
            // are harmless.
            DimTabRel.Add(4, "Currency");
            DimTabRel.Add(13, "SalespersonPurchaser");
            DimTabRel.Add(14, "Location");
            DimTabRel.Add(15, "GLAccount");
            DimTabRel.Add(18, "Customer");
            DimTabRel.Add(23, "Vendor");
            DimTabRel.Add(27, "Item");
            DimTabRel.Add(84, "AccountSchedule");
            DimTabRel.Add(92, "CustomerPostingGroup");
            DimTabRel.Add(93, "VendorPostingGroup");
            DimTabRel.Add(94, "InventoryPostingGroup");
            DimTabRel.Add(95, "GLBudget");
            DimTabRel.Add(152, "ResourceGroup");
            DimTabRel.Add(156, "Resource");
            DimTabRel.Add(167, "Job");
            DimTabRel.Add(200, "WorkType");
            DimTabRel.Add(204, "UnitOfMeasure");
            DimTabRel.Add(220, "BusinessUnit");
            DimTabRel.Add(230, "SourceCode");
            DimTabRel.Add(231, "ReasonCode");
            DimTabRel.Add(250, "GenBusinessPostingGroup");
            DimTabRel.Add(251, "GenProductPostingGroup");
            DimTabRel.Add(270, "BankAccount");
            DimTabRel.Add(5600, "FixedAsset");
            DimTabRel.Add(5611, "DepreciationBook");
            DimTabRel.Add(5800, "ItemCharge");
            DimTabRel.Add(5916, "SymptomCode");
            DimTabRel.Add(5919, "ResolutionCode");
            DimTabRel.Add(7301, "WarehouseEmployee");
            DimTabRel.Add(7302, "Bin");
            DimTabRel.Add(99000761, "Stop");
            DimTabRel.Add(99000762, "Scrap");
            DimTabRel.Add(2000000006, "Company");
            DimTabRel.Add(291, "ShippingAgent");
            DimTabRel.Add(5790, "ShippingAgentServices");
            DimTabRel.Add(10, "ShipmentMethod");
            DimTabRel.Add(259, "TransportMethod");
        }
    }
}
