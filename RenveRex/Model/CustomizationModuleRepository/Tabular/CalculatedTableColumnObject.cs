/*
 * Specialises the column wrapper for calculated-table columns and exposes the wrapped object typed
 * as a CalculatedTableColumn. The parameterless constructor, used by JSON, creates a default
 * analytical object. The other constructors defer to the base.
 */
using Microsoft.AnalysisServices.Tabular;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using RenveRex.Utility;

namespace RenveRex.Model.CustomizationModuleRepository.Tabular
{
    public class CalculatedTableColumnObject : BaseColumnObject
    {

        [JsonIgnore]//because it has circular dependency
        public CalculatedTableColumn CalculatedTableColumn { get => AnalyticalMetadataObject as CalculatedTableColumn; }


        [JsonConstructor]
        public CalculatedTableColumnObject()
        {
            // Passes the type name so a default calculated-table column is created.
            CreateDefaultAnalyticalObject(nameof(CalculatedTableColumn));
        }

        public CalculatedTableColumnObject(CustObjType customizationType, bool isVisible) : base(customizationType, isVisible)
        {

        }

        public CalculatedTableColumnObject(CalculatedTableColumn column) : base(column)
        {

        }
    }
}
