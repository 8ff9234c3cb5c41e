/*
 * Declares translating a holder's processable object into a language from a source file of
 * unspecified type, also returning the produced script translations; po is optional and defaults
 * to null.
 */
using RenveRex.Interface.Model.Module.Classes;
using RenveRex.Localization.Interface;
using RenveRex.Utility;
using Microsoft.AnalysisServices;
using System.Collections.Generic;

namespace RenveRex.Localization.Interface
{
    public interface ITranslatable
    {
        ProcessableMajorObject GetTranslatedObject(IAnalyticalObjectHolder objHolder, object arg_sourceTranslationFile, string arg_language, out List<ScriptTranslation> translatedObjects, ProcessableMajorObject po = null);
    }
}
