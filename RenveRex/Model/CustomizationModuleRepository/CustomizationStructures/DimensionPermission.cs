/*
 * Adds a row-filter expression string and a list of attribute permissions, created empty, to the
 * shared permission base.
 */
using RenveRex.Model.CustomizationModuleRepository.Core;
using System.Collections.Generic;

namespace RenveRex.Model.CustomizationModuleRepository.CustomizationStructures
{
    public class DimensionPermission : ObjectPermissionCore
    {
        public string AllowedRowsExpression { get; set; }
        public List<AttributePermssion> AttributePermssions { get; set; } = new List<AttributePermssion>();
    }
}
