/*
 * Wraps a tabular calculated column: the parameterless constructor, also used by Json.NET, creates
 * a default CalculatedColumn object, and DataColumn returns that object typed as CalculatedColumn,
 * or null for another type.
 */
using RenveRex.Model.Enums;
using Microsoft.AnalysisServices.Tabular;
using Newtonsoft.Json;

namespace RenveRex.Model.CustomizationModuleRepository.Tabular.TableStructures.Columns
{
    public class CalculatedColumnObject : BaseColumnObject
    {
        #region PROPERTIES

        [JsonIgnore]
        public new CalculatedColumn DataColumn => AnalyticalMetadataObject as CalculatedColumn;

        #endregion PROPERTIES

        #region CONSTRUCTORS

        #region SentialiseSupportConstructor

        [JsonConstructor]
        public CalculatedColumnObject()
        {
            CreateDefaultAnalyticalObject(nameof(CalculatedColumn));
        }

        #endregion SentialiseSupportConstructor

        #endregion CONSTRUCTORS
    }
}
