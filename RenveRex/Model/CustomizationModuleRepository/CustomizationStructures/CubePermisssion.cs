/*
 * Extends the shared permission base with two child lists, for cell and cube-dimension
 * permissions, each created empty so callers can add to them at once.
 */
using RenveRex.Model.CustomizationModuleRepository.Core;
using System.Collections.Generic;

namespace RenveRex.Model.CustomizationModuleRepository.CustomizationStructures
{
    public class CubePermisssion : ObjectPermissionCore
    {
        public List<CellPermission> CellPermissions { get; set; } = new List<CellPermission>();

        public List<CubeDimensionPermission> CubeDimensionPermissions { get; set; } = new List<CubeDimensionPermission>();
    }
}
