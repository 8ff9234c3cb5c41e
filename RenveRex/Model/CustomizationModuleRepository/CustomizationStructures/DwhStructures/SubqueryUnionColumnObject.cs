/*
 * Wraps a single source column reference as a customization object, built through the base
 * parameterless constructor.
 */
using Newtonsoft.Json;

namespace RenveRex.Model.CustomizationModuleRepository.CustomizationStructures.DwhStructures
{
    public class SubqueryUnionColumnObject : Core.CustomizationObjectBase
    {
        public SourceObjectBase SourceColumn { get; set; }

        public SubqueryUnionColumnObject() : base()
        {
        }
    }
}
