/*
 * Declares two operations: translating an Analysis Services object taken from a holder into a
 * language, and exporting that object's captions for a locale id as BI4LocaleString records.
 */
using RenveRex.Model.General.Interface;
using RenveRex.Utility;
using RenveRex.Interface.Model.Module.Classes;
using Microsoft.AnalysisServices;
using System.Collections.Generic;

namespace RenveRex.Localization.Interface
{
    public interface IAnalyticalLocalizationManager
    {
        /// <summary>
        /// Returns the translated object, and also hands back the script translations it produced
        /// through the out list.
        /// </summary>
        ProcessableMajorObject GetTranslatedAnalyticalObject(IAnalyticalObjectHolder xmlObject, string ModuleNamespace,
                                                             IDataVersion DataVersion, string langCode, bool isTranslateNeeded, 
                                                             out List<ScriptTranslation> translatedObjects);

        IEnumerable<BI4LocaleString> ExportAnalyticalObjectTranslations(RenveRex.Interface.Model.Module.Classes.IAnalyticalObjectHolder xmlObject, int lcid);
    }
}
