/*
 * A where-condition holding one SQL expression string, which raises a change notification whenever
 * it is set.
 */
using RenveRex.Model.CustomizationModuleRepository.Core;
using Newtonsoft.Json;

namespace RenveRex.Model.CustomizationModuleRepository
{
    public class DwhWhereConditionObject : CustomizationObjectBase
    {
        /// <summary>
        /// Starts as an empty string rather than null when built without an expression.
        /// </summary>
        private string _expression = string.Empty;
        public string Expression { get => this._expression; set { this._expression = value; OnPropertyChanged(nameof(Expression)); } }

        [JsonConstructor]
        public DwhWhereConditionObject() { }

        public DwhWhereConditionObject(string expression)
        {
            this.Expression = expression;
        }
    }
}
