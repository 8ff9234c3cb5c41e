/*
 * Rewrites Analysis Services cube metadata in memory. It renames and re-captions dimension
 * attributes, hierarchies and levels, renames cube dimensions and shows or hides them from
 * settings lists, and rewrites identifiers inside the cube's MDX script commands.
 * TranslateCubeCommands feeds each command's text through ReplaceMatches once per
 * ScriptTranslation, in list order. ReplaceMatches runs six regex passes over bracketed identifier
 * chains of different shapes and sends each match that contains the old text to the private
 * overload. That overload picks, by translation type, which dot-separated part to change. Failures
 * are rethrown as AnalysisConnectorException, using ERROR_162 when AnalysisExceptionCancelByUser
 * is true.
 */
using RenveRex.Data.Module;
using RenveRex.Model;
using RenveRex.Model.Interface;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace RenveRex.SqlConnector.Database.Analysis
{
    public static class CubeCommandTranslator
    {
        /// <summary>
        /// Each bracketed segment \[.[^]]+] needs at least two characters between the brackets.
        /// [AB] matches, but [A] does not, because . takes A and [^]]+ then finds only ]. This
        /// pattern finds three dot-joined segments such as [Dim].[Lvl].[Prop].
        /// </summary>
        private static Regex matchWithLevelRegex = new Regex(@"\[.[^]]+]\.\[.[^]]+]\.\[.[^]]+]", RegexOptions.Compiled);
        /// <summary>
        /// Matches two segments that have no dot before them and are followed by .&amp; or by a dot
        /// and a word, e.g. [Dim].[Lvl] in [Dim].[Lvl].&amp;[1] or in [Dim].[Lvl].Members.
        /// </summary>
        private static Regex matchWithFunctionRegex = new Regex(@"(?<!\.)\[.[^]]+]\.\[.[^]]+](?=\.&|\.\w+)", RegexOptions.Compiled);
        /// <summary>
        /// Matches two segments with no dot on either side, so pairs that are part of a longer
        /// chain are skipped.
        /// </summary>
        private static Regex matchWithoutLevelsRegex = new Regex(@"(?<!\.)\[.[^]]+]\.\[.[^]]+](?!\.)", RegexOptions.Compiled);
        /// <summary>
        /// Matches two segments that come after a word character and a dot and have no dot after
        /// them, e.g. [Lvl].[Prop] in Name.[Lvl].[Prop].
        /// </summary>
        private static Regex matchWithPropertyFirstRegex = new Regex(@"(?<=\w\.)\[.[^]]+]\.\[.[^]]+](?!\.)", RegexOptions.Compiled);
        /// <summary>
        /// Matches one segment with no dot before it that is followed directly by .&amp;, e.g.
        /// [Dim] in [Dim].&amp;[5].
        /// </summary>
        private static Regex matchWithDim = new Regex(@"(?<!\.)\[.[^]]+](?=\.&)", RegexOptions.Compiled);
        /// <summary>
        /// Matches one segment with no dot on either side, e.g. [Total] in [Total] + 1.
        /// </summary>
        private static Regex matchWithSingleLevel = new Regex(@"(?<!\.)\[.[^]]+](?!\.)", RegexOptions.Compiled);
        static int fileCount = 1;
        /// <summary>
        /// Change the Translations with the given name also for non Analysis relevant objects
        /// </summary>
        /// <param name="d">Analysis Dimension</param>
        /// <param name="oldName">Name, which is translated</param>
        /// <param name="newName">new translated Caption</param>
        /// <returns>true if succeeded, otherwise false</returns>
        public static bool ChangeTranslationsINGlobalDim(Microsoft.AnalysisServices.Dimension d, string oldName, string newName)
        {
            // A null dimension returns false without throwing.
            if (d == null) return false;
            try
            {
                // Every caption of the dimension itself becomes newName whatever oldName is, and
                // only the attribute, hierarchy and level changes below depend on oldName.
                foreach (Microsoft.AnalysisServices.Translation translation in d.Translations)
                {
                    translation.Caption = newName;
                }
                foreach (Microsoft.AnalysisServices.DimensionAttribute dimAtt in d.Attributes)
                {
                    // Attributes are matched by Name only.
                    if (dimAtt.Name == oldName)
                    {
                        dimAtt.Name = newName;
                        foreach (Microsoft.AnalysisServices.Translation t in dimAtt.Translations)
                        {
                            t.Caption = newName;
                        }
                    }
                }
                foreach (Microsoft.AnalysisServices.Hierarchy h in d.Hierarchies)
                {
                    // Only hierarchies whose name or ID is oldName are renamed.
                    bool renameHierarchy = h.Name == oldName || h.ID == oldName;
                    if (renameHierarchy) h.Name = newName;
                    if (renameHierarchy && h.Translations != null && h.Translations.Count > 0)
                    {
                        foreach (Microsoft.AnalysisServices.Translation t in h.Translations)
                        {
                            t.Caption = newName;
                        }
                    }
                    // Levels are checked in every hierarchy, including those not renamed above.
                    // They are matched by ID rather than Name, so a level whose ID is oldName is
                    // renamed even when its Name differs.
                    if (h.Levels != null && h.Levels.Count > 0)
                    {
                        foreach (Microsoft.AnalysisServices.Level l in h.Levels)
                        {
                            if (l.ID == oldName)
                            {
                                l.Name = newName;
                                foreach (Microsoft.AnalysisServices.Translation t in l.Translations)
                                {
                                    t.Caption = newName;
                                }
                            }
                        }
                    }
                }
                // Only the in-memory AMO objects are changed, and no Update is called in this
                // method.
                return true;
            }
            catch (AnalysisConnectorException e)
            {
                // An AnalysisConnectorException raised inside is wrapped again with this method's
                // code. Any other exception maps to ERROR_162 when AnalysisExceptionCancelByUser
                // is true and to ERROR_105 otherwise, and the methods below follow the same scheme
                // with their own codes.
                throw new AnalysisConnectorException("ERROR_105", e.Message4BI(), e, "AnalysisDatabaseConnector.ChangeTranslationsINGlobalDim");
            }
            catch (Exception e)
            {
                if (e.AnalysisExceptionCancelByUser()) throw new AnalysisConnectorException("ERROR_162", e.Message4BI(), e, "AnalysisDatabaseConnector.ChangeTranslationsINGlobalDim");
                throw new AnalysisConnectorException("ERROR_105", e.Message4BI(), e, "AnalysisDatabaseConnector.ChangeTranslationsINGlobalDim");
            }
        }

        /// <summary>
        /// Iterates over all Cubes to find all dimensions which match the item dimension joins (set in settings)
        /// changes the caption of the translations but NOT the ID
        /// </summary>
        /// <param name="analyticalObject">Analytic object</param>
        /// <param name="itemDimensionName">Item dimension joins</param>
        /// <returns>true if succeeded, otherwise false</returns>
        public static bool TranslateItemDimInCubes(Microsoft.AnalysisServices.Cube analyticalObject, List<CompanyObject> itemDimensionName)
        {
            try
            {
                for (int i = 0; i < itemDimensionName.Count; i++)
                {
                    Microsoft.AnalysisServices.CubeDimension cubeDim = null;
                    // List position i maps to the cube dimension "Item Dimension " + (i + 1), so
                    // entry 0 drives "Item Dimension 1". A dimension that is not found is left
                    // untouched.
                    cubeDim = analyticalObject.Dimensions.Find("Item Dimension " + (i + 1));
                    if (cubeDim != null)
                    {
                        // A found dimension is hidden first and shown again only if its entry
                        // passes the checks below. An entry that is null, has Code equal to the
                        // string "null", has Type "-1" or has an empty Index leaves the dimension
                        // hidden.
                        cubeDim.Visible = false;
                        if (itemDimensionName[i] != null && itemDimensionName[i].Code != "null" && itemDimensionName[i].Type != "-1" && itemDimensionName[i].Index != "") // dim == null behandeln
                        {
                            if (itemDimensionName[i].Name != "") // wenn überhaupt eine relation aufgebaut ist
                            {
                                string oldName = cubeDim.Name;
                                // DBAnalysisValidName is applied to the whole new name including
                                // the prefix, so Name "Color" passes in "Item dim Color", and the
                                // captions then copy the result. When Name is empty, the old name
                                // stays but the dimension is still shown.
                                cubeDim.Name = ("Item dim " + itemDimensionName[i].Name).DBAnalysisValidName();
                                foreach (Microsoft.AnalysisServices.Translation t in cubeDim.Translations)
                                {
                                    t.Caption = cubeDim.Name;
                                }
                            }
                            cubeDim.Visible = true;
                        }
                    }
                }
            }
            catch (AnalysisConnectorException e)
            {
                throw new AnalysisConnectorException("ERROR_109", e.Message4BI(), e, "AnalysisDatabaseConnector.TranslateItemDimInCubes");
            }
            catch (Exception e)
            {
                if (e.AnalysisExceptionCancelByUser()) throw new AnalysisConnectorException("ERROR_162", e.Message4BI(), e, "AnalysisDatabaseConnector.TranslateItemDimInCubes");
                throw new AnalysisConnectorException("ERROR_109", e.Message4BI(), e, "AnalysisDatabaseConnector.TranslateItemDimInCubes");
            }
            return true;
        }

        /// <summary>
        /// Iterates over all Cubes to find all dimensions which match the global dimension joins (set in settings)
        /// changes the caption of the translations but NOT the ID
        /// </summary>
        /// <param name="analyticalObject">Analytic object Cube</param>
        /// <param name="globalDimensionName">Global dimension joins</param>
        /// <param name="instanceType">Instance Type</param>
        /// <returns>true if succeeded, otherwise false</returns>
        public static bool TranslateGlobalDimInCubes(Microsoft.AnalysisServices.Cube analyticalObject, List<CompanyObject> globalDimensionName, InstanceType instanceType)
        {
            try
            {
                for (int i = 0; i < globalDimensionName.Count; i++)
                {
                    Microsoft.AnalysisServices.CubeDimension cubeDim = null;
                    // Only NAV instances look up a dimension. For any other instance type cubeDim
                    // stays null for every entry, so nothing changes and true is returned.
                    if (instanceType == InstanceType.NAV && globalDimensionName[i] != null)
                        cubeDim = analyticalObject.Dimensions.Find("Dimension" + globalDimensionName[i].Index);
                    if (cubeDim != null)
                    {
                        cubeDim.Visible = false;
                        // A null entry was already skipped before the lookup, so cubeDim stays
                        // null for it.
                        if (globalDimensionName[i] != null && globalDimensionName[i].Code != "null" && globalDimensionName[i].Type != "-1" && globalDimensionName[i].Index != "")// dim == null behandeln
                        {
                            if (globalDimensionName[i].Name != "")// wenn überhaupt eine relation aufgebaut ist
                            {
                                string oldName = cubeDim.Name;
                                // Here DBAnalysisValidName is applied to Name alone and "Dim " is
                                // prepended afterwards, e.g. Name "Region" gives "Dim " plus the
                                // validated "Region".
                                cubeDim.Name = "Dim " + globalDimensionName[i].Name.DBAnalysisValidName();
                                foreach (Microsoft.AnalysisServices.Translation t in cubeDim.Translations)
                                {
                                    t.Caption = cubeDim.Name;
                                }
                            }
                            cubeDim.Visible = true;
                        }
                    }
                }
                return true;
            }
            catch (AnalysisConnectorException e)
            {
                throw new AnalysisConnectorException("ERROR_107", e.Message4BI(), e, "AnalysisDatabaseConnector.TranslateGlobalDimInCubes");
            }
            catch (Exception e)
            {
                if (e.AnalysisExceptionCancelByUser()) throw new AnalysisConnectorException("ERROR_162", e.Message4BI(), e, "AnalysisDatabaseConnector.TranslateGlobalDimInCubes");
                throw new AnalysisConnectorException("ERROR_107", e.Message4BI(), e, "AnalysisDatabaseConnector.TranslateGlobalDimInCubes");
            }
        }

        /// <summary>
        /// Replaces all identifiers in the MDX Functions with the translated shortcode.
        /// E.g. [Global Dimension 1] --> [SmA] or [Dimension 1] --> [GD]
        /// </summary>
        /// <param name="mergedCube">Cube to translate.</param>
        /// <param name="translations">translationstrings which well be replaced E.g. [Global Dimension 1] to [SmA]</param>
        /// <returns>true if succeeded, otherwise false</returns>
        public static bool TranslateCubeCommands(Microsoft.AnalysisServices.Cube mergedCube, List<ScriptTranslation> translations)
        {
            // A null translation list returns false, while a null cube causes an exception that is
            // wrapped as ERROR_106.
            if (translations == null) return false;
            try
            {
                foreach (Microsoft.AnalysisServices.MdxScript mdx in mergedCube.MdxScripts)
                {
                    foreach (Microsoft.AnalysisServices.Command send in mdx.Commands)
                    {
                        string tempCommand = send.Text;
                        // Translations are applied one after another to the same text, so a later
                        // entry can match text produced by an earlier one and the list order
                        // matters.
                        foreach (ScriptTranslation t in translations)
                        {
                            tempCommand = ReplaceMatches(tempCommand, t);
                        }
                        // The text is written back even when no translation changed it.
                        send.Text = tempCommand;
                        ++fileCount;
                    }
                }
                return true;
            }
            catch (AnalysisConnectorException e)
            {
                throw new AnalysisConnectorException("ERROR_106", e.Message4BI(), e, "AnalysisDatabaseConnector.TranslateCubeCommands");
            }
            catch (Exception e)
            {
                if (e.AnalysisExceptionCancelByUser()) throw new AnalysisConnectorException("ERROR_162", e.Message4BI(), e, "AnalysisDatabaseConnector.TranslateCubeCommands");
                throw new AnalysisConnectorException("ERROR_106", e.Message4BI(), e, "AnalysisDatabaseConnector.TranslateCubeCommands");
            }
        }

        /// <summary>
        /// Checks the original command string if any match in the oringalcommand-string 
        /// matches especially the ScriptTranslation object, which is of type FirstLevelSecondLevel
        /// The regex only works with 3 capture groups.
        /// Matches only gets replaced if it matches any dimension- or level-name object from the original command
        /// </summary>
        /// <param name="commandString">original MDX commandFunction string</param>
        /// <param name="t">ScriptTranslation</param>
        /// <returns>Translated MDX command string</returns>
        public static string ReplaceMatches(string commandString, ScriptTranslation t)
        {
            // t.Translation is expected in the form old=new, where index 0 is the text searched
            // for and index 1 the replacement. Without '=', the first match that contains the old
            // text throws IndexOutOfRangeException in the overload, and any text after a second
            // '=' is ignored.
            string[] splitTranslation = t.Translation.Split('=');
            StringBuilder cString = new StringBuilder(commandString);
            string old, _new;
            int matchCount = 0;

            // The passes run in a fixed order: three segments, standalone pairs, pairs before a
            // function or key, pairs after a name and dot, a single segment before .&, and finally
            // a standalone single segment. Each pass re-reads cString, so it sees the changes made
            // by earlier passes.
            Match matchLevel = GetFirstMatchWithLevel(cString.ToString());
            while (matchLevel.Success)
            {
                // Contains is a plain substring test on the whole match, so the old text may sit
                // in any part of the chain, and the overload then decides which part actually
                // changes.
                if (matchLevel.Value.Contains(splitTranslation[0]))
                {
                    old = matchLevel.Value;
                    string[] LevelNameSplit = matchLevel.Value.GetSplitStrings(".");
                    _new = ReplaceMatches(matchLevel.Value, splitTranslation, t.Type);
                    ReplaceNameString(ref cString, old, _new, matchLevel);
                }
                matchCount++;
                //All Matches verändern sich, weswegen man immer wieder von vorne anfangen muss.. ist nicht sehr performanz-tievenes aber "goes fast"
                matchLevel = GetFirstMatchWithLevel(cString.ToString());
                for (int c = 0; c < matchCount; c++)
                {
                    matchLevel = matchLevel.NextMatch();
                }
            }
            // Each later pass resets the counter and uses the same restart-and-skip scheme with
            // its own pattern.
            matchCount = 0;
            Match matchWithoutLevel = GetFirstMatchWithoutLevels(cString.ToString());
            while (matchWithoutLevel.Success)
            {
                if (matchWithoutLevel.Value.Contains(splitTranslation[0]))
                {
                    old = matchWithoutLevel.Value;
                    string[] LevelNameSplit = matchWithoutLevel.Value.GetSplitStrings(".");
                    _new = ReplaceMatches(matchWithoutLevel.Value, splitTranslation, t.Type);
                    ReplaceNameString(ref cString, old, _new, matchWithoutLevel);
                }
                matchCount++;
                matchWithoutLevel = GetFirstMatchWithoutLevels(cString.ToString());
                for (int c = 0; c < matchCount; c++)
                {
                    matchWithoutLevel = matchWithoutLevel.NextMatch();
                }
            }
            matchCount = 0;
            Match matchFunction = GetFirstMatchWithFunction(cString.ToString());
            while (matchFunction.Success)
            {
                if (matchFunction.Value.Contains(splitTranslation[0]))
                {
                    old = matchFunction.Value;
                    string[] LevelNameSplit = matchFunction.Value.GetSplitStrings(".");
                    _new = ReplaceMatches(matchFunction.Value, splitTranslation, t.Type);
                    ReplaceNameString(ref cString, old, _new, matchFunction);
                }
                matchCount++;
                matchFunction = GetFirstMatchWithFunction(cString.ToString());
                for (int c = 0; c < matchCount; c++)
                {
                    matchFunction = matchFunction.NextMatch();
                }
            }
            matchCount = 0;
            Match matchProperty = GetFirstMatchWithProperty(cString.ToString());
            while (matchProperty.Success)
            {
                if (matchProperty.Value.Contains(splitTranslation[0]))
                {
                    old = matchProperty.Value;
                    string[] LevelNameSplit = matchProperty.Value.GetSplitStrings(".");
                    _new = ReplaceMatches(matchProperty.Value, splitTranslation, t.Type);
                    ReplaceNameString(ref cString, old, _new, matchProperty);
                }
                matchCount++;
                matchProperty = GetFirstMatchWithProperty(cString.ToString());
                for (int c = 0; c < matchCount; c++)
                {
                    matchProperty = matchProperty.NextMatch();
                }
            }
            matchCount = 0;
            Match matchWithDimOnly = GetFirstMatchWithDimOnly(cString.ToString());
            while (matchWithDimOnly.Success)
            {
                if (matchWithDimOnly.Value.Contains(splitTranslation[0]))
                {
                    old = matchWithDimOnly.Value;
                    string[] LevelNameSplit = matchWithDimOnly.Value.GetSplitStrings(".");
                    _new = ReplaceMatches(matchWithDimOnly.Value, splitTranslation, t.Type);
                    ReplaceNameString(ref cString, old, _new, matchWithDimOnly);
                }
                matchCount++;
                matchWithDimOnly = GetFirstMatchWithDimOnly(cString.ToString());
                for (int c = 0; c < matchCount; c++)
                {
                    matchWithDimOnly = matchWithDimOnly.NextMatch();
                }
            }
            matchCount = 0;
            Match matchWithSingleLevel = GetFirstMatchWithSingleLevel(cString.ToString());
            while (matchWithSingleLevel.Success)
            {
                if (matchWithSingleLevel.Value.Contains(splitTranslation[0]))
                {
                    old = matchWithSingleLevel.Value;
                    string[] LevelNameSplit = matchWithSingleLevel.Value.GetSplitStrings(".");
                    _new = ReplaceMatches(matchWithSingleLevel.Value, splitTranslation, t.Type);
                    ReplaceNameString(ref cString, old, _new, matchWithSingleLevel);
                }
                matchCount++;
                matchWithSingleLevel = GetFirstMatchWithSingleLevel(cString.ToString());
                for (int c = 0; c < matchCount; c++)
                {
                    matchWithSingleLevel = matchWithSingleLevel.NextMatch();
                }
            }
            return cString.ToString();
        }

        /// <summary>
        /// Only the span of the given match is rewritten. StringBuilder.Replace with the match's
        /// Index and Length replaces oldString only inside that span, so identical text elsewhere
        /// waits for its own match. Since Replace returns the same builder, the ref assignment
        /// keeps the caller's instance.
        /// </summary>
        private static void ReplaceNameString(ref StringBuilder commandString, string oldString, string newString, Match match)
        {
            if (!string.Equals(newString, oldString))
            {
                commandString = commandString.Replace(oldString, newString, match.Index, match.Length);
            }
        }

        /// <summary>
        /// Each GetFirstMatch helper returns the first match only, or an unsuccessful Match when
        /// there is none, and callers move on with NextMatch.
        /// </summary>
        public static Match GetFirstMatchWithLevel(string commandText)
        {
            return matchWithLevelRegex.Match(commandText.ToString());
        }

        public static Match GetFirstMatchWithFunction(string commandText)
        {
            return matchWithFunctionRegex.Match(commandText.ToString());
        }

        public static Match GetFirstMatchWithoutLevels(string commandText)
        {
            return matchWithoutLevelsRegex.Match(commandText.ToString());
        }

        public static Match GetFirstMatchWithDimOnly(string commandText)
        {
            return matchWithDim.Match(commandText.ToString());
        }

        public static Match GetFirstMatchWithSingleLevel(string commandText)
        {
            return matchWithSingleLevel.Match(commandText.ToString());
        }

        private static Match GetFirstMatchWithProperty(string commandText)
        {
            return matchWithPropertyFirstRegex.Match(commandText.ToString());
        }

        /// <summary>
        /// Sobald der erste Bestandteil einer Userinteraktion mit dem zu übersetzedne String übereinstimmmt wird dieser String für 
        /// den gesamten Abschnitt übersetzt. Das heißt z.B. ein Matchvorgang für "Global Dimension 1.CustName.&ACTUAL" wird nicht in zwei 
        /// Matches der einzelnen Bestandteile aufgeteilt. sondern die Vorgaben in den Translationstrings werden für alle Bestandteile angewandt.
        /// Vorrausgesetzt das die Spezifikation des Translationtype dafür zutrifft
        /// </summary>
        /// <param name="value"></param>
        /// <param name="splitTranslation"></param>
        /// <param name="type">The translationType</param>
        /// <returns></returns>
        private static string ReplaceMatches(string value, string[] splitTranslation, ScriptTranslationType type)
        {
            // Only results with two or three parts use the type to pick one part. Any other count,
            // such as a single segment, replaces the old text everywhere in the value.
            string[] LevelNameSplit = value.GetSplitStrings(".");
            if ((LevelNameSplit.Count() == 3) || (LevelNameSplit.Count() == 2))
            {
                // ONLY_DIM and FUNCTION change the first part, LEVEL and ONLY_LEVEL change the
                // second, and PROPERTY changes the third when there are three parts. For example,
                // with ONLY_DIM and the old text present only in the second part, the result
                // equals the input and ReplaceNameString leaves the command unchanged.
                if (type == ScriptTranslationType.ONLY_DIM || type == ScriptTranslationType.FUNCTION)
                    LevelNameSplit[0] = LevelNameSplit[0].Replace(splitTranslation[0], splitTranslation[1]);

                else if (type == ScriptTranslationType.LEVEL || type == ScriptTranslationType.ONLY_LEVEL)
                    LevelNameSplit[1] = LevelNameSplit[1].Replace(splitTranslation[0], splitTranslation[1]);

                else if (type == ScriptTranslationType.PROPERTY && LevelNameSplit.Count() == 3)
                    LevelNameSplit[2] = LevelNameSplit[2].Replace(splitTranslation[0], splitTranslation[1]);
                else // The type is not part of the regular expression or is a FirstLevelSecondLevel which does not match to the entire statement
                {
                    value = value.Replace(splitTranslation[0], splitTranslation[1]);
                    return value;
                }
                // The parts are joined again with '.', keeping their original count.
                if (LevelNameSplit.Count() == 3) return LevelNameSplit[0] + "." + LevelNameSplit[1] + "." + LevelNameSplit[2]; // property specification
                else return LevelNameSplit[0] + "." + LevelNameSplit[1]; // dimension specification-> FUNCTION, ONLY_LEVEL, ONLY_DIM (Sinlge Dimension) followed by a &-function
            }
            else
            {
                value = value.Replace(splitTranslation[0], splitTranslation[1]);
                return value;       //MeasureSpecification
            }
        }
    }
}
