/*
 * Specialises the column wrapper for data columns and exposes the wrapped object typed as a
 * DataColumn. The parameterless constructor, used by JSON, creates a default analytical object.
 * The wrapper restores the key flag after deserialization.
 */
using Microsoft.AnalysisServices.Tabular;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using RenveRex.Utility;

namespace RenveRex.Model.CustomizationModuleRepository.Tabular
{
    public class DataColumnObject : BaseColumnObject
    {
        [JsonIgnore]//because it has circular dependency
        public DataColumn DataColumn { get => AnalyticalMetadataObject as DataColumn; }

        [JsonConstructor]
        public DataColumnObject()
        {
            // Passes the type name so a default data column is created.
            CreateDefaultAnalyticalObject(nameof(DataColumn));
        }

        public DataColumnObject(CustObjType customizationType, bool isVisible) : base(customizationType, isVisible)
        {

        }

        public DataColumnObject(DataColumn dataColumn) : base(dataColumn)
        { 
        }

        /// <summary>
        /// The key flag is set only by the customization-type constructor, which JSON does not use,
        /// so it is reapplied here for key-attribute columns.
        /// </summary>
        public override void SetPropertiesAfterJsonDeserialization()
        {
            base.SetPropertiesAfterJsonDeserialization();

            if (CustomizationType == CustObjType.BI4KeyAttribute)
                DataColumn.IsKey = true;
        }
    }
}
