/*
 * Holds attribute-level permission settings as four free-text strings on top of the shared
 * permission base, with no parsing or validation here.
 */
using System;
using RenveRex.Model.CustomizationModuleRepository.Core;

namespace RenveRex.Model.CustomizationModuleRepository.CustomizationStructures
{
    public class AttributePermssion : ObjectPermissionCore
    {
        public String AllowedSet { get; set; }
        public String DeniedSet { get; set; }
        public String DefaultMember { get; set; }
        public String VisualTools { get; set; }
    }
}
