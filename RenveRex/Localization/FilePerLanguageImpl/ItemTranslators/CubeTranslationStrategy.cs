/*
 * Shared template for the two cube strategies. GetTranslatedObject chooses the cube to work on,
 * turns the language code into an integer, and calls four of the hooks in a fixed order: name,
 * cube dimensions, measure groups, then MDX scripts. Measures are reached from inside
 * TranslateMeasureGroups rather than from here. The hooks append to the protected
 * translatedObjects list, which is handed out at the end.
 */
using RenveRex.Interface.Model.Module.Classes;
using RenveRex.Localization.Interface;
using RenveRex.Utility;
using RenveRex.Utility.LoggerService;
using Microsoft.AnalysisServices;
using System.Collections.Generic;
using System.Xml.Linq;

namespace RenveRex.Localization.FilePerLanguageImpl.ItemTranslators
{
    public abstract class CubeTranslationStrategy : ITranslatable
    {
        protected ILoggerService logger;

        public CubeTranslationStrategy(ILoggerService logger)
        {
            this.logger = logger;
        }

        /// <summary>
        /// Replaced by a new list at the start of each GetTranslatedObject call, so a list already
        /// returned to a caller is not touched by later calls.
        /// </summary>
        protected List<ScriptTranslation> translatedObjects = new List<ScriptTranslation>();

        protected abstract void TranslateCubeName(Cube arg_translatedCube, XElement arg_translationXml, int arg_language);
        protected abstract void TranslateCubeDimensions(Cube arg_translatedCube, XElement arg_translationXml, int arg_language);
        protected abstract void TranslateMeasureGroups(Cube arg_translatedCube, XElement arg_translationXml, int arg_language);
        protected abstract void TranslateMeasures(Cube arg_translatedCube, MeasureGroup arg_translatedCubeMeasures, XElement arg_translationXml, int arg_language);
        protected abstract void TranslateMdxScripts(Cube translatedCube, XElement translationXml, int arg_language);

        public virtual ProcessableMajorObject GetTranslatedObject(IAnalyticalObjectHolder objHolder, object arg_sourceTranslationFile, string arg_language, out List<ScriptTranslation> translatedObjects, ProcessableMajorObject po = null)
        {
            this.translatedObjects = new List<ScriptTranslation>();
            Cube translatedCube = null;
            // A given po is cast to Cube and changed in place; a po that is not a Cube makes the
            // cast throw InvalidCastException. Without po, an editable cube is built from the
            // holder.
            if (po != null)
                translatedCube = (Cube)po;
            else
                translatedCube = EditableAnalyticalObjectBuilder.CreateEditableCube(objHolder);


            XElement translationXml = arg_sourceTranslationFile as XElement;
            // The code must be numeric text such as "1031"; Convert.ToInt32 throws FormatException
            // for text like "en".
            int language = System.Convert.ToInt32(arg_language);

            
            TranslateCubeName(translatedCube, translationXml, language);

            //Translation for Cube Dimensions
            TranslateCubeDimensions(translatedCube, translationXml, language);

            ////Translation for Measure Group
            TranslateMeasureGroups(translatedCube, translationXml, language);

            TranslateMdxScripts(translatedCube, translationXml, language);

            // The out parameter receives the same list the hooks filled during this call.
            translatedObjects = this.translatedObjects;
            return translatedCube;
        }
    }
}
