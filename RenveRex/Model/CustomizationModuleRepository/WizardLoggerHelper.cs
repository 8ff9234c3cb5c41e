/*
 * Formats wizard log lines as the object's customization type description from EnumDesc, then " :
 * ", its BI4Name, " ... " and the message, with one extension method for each of two object base
 * types.
 */
using RenveRex.Model.Enums;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Model.CustomizationModuleRepository.Core;

namespace RenveRex.Model.CustomizationModuleRepository
{
    public static class WizardLoggerHelper
    {
        public static string StructureMessage(this CustomizationNamedMetadataObject namedObj, string message)
        {
            string messageStr = string.Empty;

            messageStr += namedObj.CustomizationType.EnumDesc() + ' ' + ": " + namedObj.BI4Name + ' ' + "..." + ' ' + message;

            // Cube dimensions with a parent also get two spaces and "Meas. Group: " followed by
            // the parent's BI4Name.
            if (namedObj is CubeDimensionBase && (namedObj as CubeDimensionBase).Parent != null)
                messageStr += "  Meas. Group" + ':' + ' ' + (namedObj as CubeDimensionBase).Parent.BI4Name;

            return messageStr;
        }

        public static string StructureMessage(this CustomizationObjectNamedComponentBase namedComponentBase, string message)
        {
            string messageStr = string.Empty;

            messageStr += namedComponentBase.CustomizationType.EnumDesc() + ' ' + ": " + namedComponentBase.BI4Name + ' ' + "..." + ' ' + message;

            return messageStr;
        }
    }
}
