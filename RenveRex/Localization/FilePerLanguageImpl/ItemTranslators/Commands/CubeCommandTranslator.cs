/*
 * Renames Analysis Services cube objects and rewrites MDX script text when a dimension's display
 * name changes. The three dimension methods change AMO objects directly: they set a Name and the
 * matching Translation captions together, and the two cube methods hide any cube dimension whose
 * slot has no usable entry. TranslateCubeCommands walks every command of every MDX script and
 * passes its text through ReplaceMatches. ReplaceMatches applies one "old=new" pair to bracketed
 * references found by six regular expressions in a fixed order, and the private ReplaceMatches
 * overload decides which dotted part of each hit changes. The four methods that take cube objects
 * wrap failures in AnalysisConnectorException with their own error code, or ERROR_162 when the
 * inner exception counts as a user cancel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using RenveRex.Data.Module;
using RenveRex.Localization.Verification;
using RenveRex.Model;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using Microsoft.AnalysisServices;

namespace RenveRex.Localization.FilePerLanguageImpl.ItemTranslators.Commands
{
    /// <summary>
    /// Holds no instance state; the only shared state is the static regexes and the static
    /// fileCount, which all instances share.
    /// </summary>
    public class CubeCommandTranslator
    {

        /// <summary>
        /// Returns false only for a null dimension and true on success; any failure is thrown,
        /// never returned as false.
        /// </summary>
        public Boolean ChangeTranslationsINGlobalDim(Dimension d, String oldName, String newName)
        {
            if (d == null)
                return false;

            try
            {
                // Every dimension-level translation gets newName, whether or not the dimension
                // itself was called oldName.
                foreach (Translation t1 in d.Translations)
                {
                    t1.Caption = newName;
                }

                // Attributes are matched on Name with exact, case-sensitive string equality; their
                // translations are overwritten only when the name matches.
                foreach (DimensionAttribute dimatr in d.Attributes)
                {
                    if (dimatr.Name == oldName)
                    {
                        dimatr.Name = newName;
                        foreach (Translation t in dimatr.Translations)
                        {
                            t.Caption = newName;
                        }
                    }
                }

                // Only hierarchies whose Name or ID equals oldName are renamed; levels are filtered
                // by oldName in every hierarchy.
                foreach (Hierarchy dimh in d.Hierarchies)
                {
                    if (dimh.Name == oldName || dimh.ID == oldName)
                    {
                        dimh.Name = newName;
                        if (dimh.Translations != null && dimh.Translations.Count > 0)
                        {
                            foreach (Translation t in dimh.Translations)
                            {
                                t.Caption = newName;
                            }
                        }
                    }
                        if (dimh.Levels != null && dimh.Levels.Count > 0)
                        {
                            foreach (Level l in dimh.Levels)
                            {
                                // Levels are matched on ID, not Name, so a level whose ID already
                                // differs from oldName is left alone even if its Name equals it.
                                if (l.ID == oldName)
                                {
                                    l.Name = newName;
                                    foreach (Translation t in l.Translations)
                                    {
                                        t.Caption = newName;
                                    }
                                }
                            }
                        }
                }

                return true;
            }
            catch (AnalysisConnectorException e)
            {
                // Exceptions already of the connector type are wrapped again with this method's
                // code, so the inner chain keeps the original error.
                throw new AnalysisConnectorException("ERROR_105", e.Message4BI(), e,
                    "AnalysisDatabaseConnector.ChangeTranslationsINGlobalDim");
            }
            catch (Exception e)
            {
                // A user cancel gets the shared ERROR_162 code instead of this method's ERROR_105,
                // so callers can tell a cancel apart from a failure.
                if (e.AnalysisExceptionCancelByUser())
                    throw new AnalysisConnectorException("ERROR_162", e.Message4BI(), e,
                        "AnalysisDatabaseConnector.ChangeTranslationsINGlobalDim");
                throw new AnalysisConnectorException("ERROR_105", e.Message4BI(), e,
                    "AnalysisDatabaseConnector.ChangeTranslationsINGlobalDim");
            }
        }

        /// <summary>
        /// Pairs list index i with the cube dimension keyed "Item Dimension " + (i + 1), so slots
        /// are 1-based; slots missing from the cube are skipped. A null list throws inside the try
        /// and comes back as ERROR_109.
        /// </summary>
        public Boolean TranslateItemDimInCubes(Cube analyticalObject, List<CompanyObject> itemDimensionName)
        {
            try
            {
                for (int i = 0; i < itemDimensionName.Count; i++)
                {
                    CubeDimension itemDimCube = null;
                    // For example, index 0 looks up "Item Dimension 1" and index 2 looks up "Item
                    // Dimension 3".
                    itemDimCube = analyticalObject.Dimensions.Find("Item Dimension " + (i + 1));
                    if (itemDimCube != null)
                    {
                        // The dimension is hidden first and made visible again only if the entry
                        // passes the checks below, so unused slots end up hidden.
                        itemDimCube.Visible = false;
                        // Code is compared with the literal text "null" and Type with the text
                        // "-1"; either value marks the slot as unused.
                        if (itemDimensionName[i] != null &&
                            itemDimensionName[i].Code != "null" && itemDimensionName[i].Type != "-1")
                        {
                            // An empty Name keeps the existing name and captions but still makes
                            // the dimension visible.
                            if (itemDimensionName[i].Name != "")
                            {
                                string previousName = itemDimCube.Name;
                                // The prefix is part of the string passed to DBAnalysisValidName,
                                // so the whole result goes through that method.
                                itemDimCube.Name = ("Item dim " + itemDimensionName[i].Name).DBAnalysisValidName();

                                foreach (Translation t in itemDimCube.Translations)
                                {
                                    t.Caption = itemDimCube.Name;
                                }
                            }
                            itemDimCube.Visible = true;
                        }
                    }
                }
            }
            catch (AnalysisConnectorException e)
            {
                throw new AnalysisConnectorException("ERROR_109", e.Message4BI(), e,
                    "AnalysisDatabaseConnector.TranslateItemDimInCubes");
            }
            catch (Exception e)
            {
                if (e.AnalysisExceptionCancelByUser())
                    throw new AnalysisConnectorException("ERROR_162", e.Message4BI(), e,
                        "AnalysisDatabaseConnector.TranslateItemDimInCubes");
                throw new AnalysisConnectorException("ERROR_109", e.Message4BI(), e,
                    "AnalysisDatabaseConnector.TranslateItemDimInCubes");
            }
            // Reached only when no exception escaped the loop.
            return true;
        }

        /// <summary>
        /// Works like TranslateItemDimInCubes, but the key depends on instanceType and the name
        /// gets a different prefix.
        /// </summary>
        public Boolean TranslateGlobalDimInCubes(Cube analyticalObject, List<CompanyObject> globalDimensionName,
            InstanceType instanceType)
        {
            try
            {
                for (int i = 0; i < globalDimensionName.Count; i++)
                {
                    CubeDimension globalDimCube = null;
                    // Standard instances use "Dimension n"; every other instance type uses
                    // "Financial Dimension n", again with n = i + 1.
                    if (instanceType == InstanceType.Standard)
                        globalDimCube = analyticalObject.Dimensions.Find("Dimension " + (i + 1));
                    else
                        globalDimCube = analyticalObject.Dimensions.Find("Financial Dimension " + (i + 1));

                    if (globalDimCube != null)
                    {
                        globalDimCube.Visible = false;
                        if (globalDimensionName[i] != null &&
                            globalDimensionName[i].Code != "null" && globalDimensionName[i].Type != "-1")
                        {
                            if (globalDimensionName[i].Name != "")
                            {
                                string previousName = globalDimCube.Name;
                                // Only the name goes through DBAnalysisValidName here and "Dim "
                                // is added afterwards, unlike the item dimension method, which
                                // passes the prefix in as well.
                                globalDimCube.Name = "Dim " + globalDimensionName[i].Name.DBAnalysisValidName();

                                foreach (Translation t in globalDimCube.Translations)
                                {
                                    t.Caption = globalDimCube.Name;
                                }
                            }
                            globalDimCube.Visible = true;
                        }
                    }
                }
                return true;
            }
            catch (AnalysisConnectorException e)
            {
                throw new AnalysisConnectorException("ERROR_107", e.Message4BI(), e,
                    "AnalysisDatabaseConnector.TranslateGlobalDimInCubes");

            }
            catch (Exception e)
            {
                if (e.AnalysisExceptionCancelByUser())
                    throw new AnalysisConnectorException("ERROR_162", e.Message4BI(), e,
                        "AnalysisDatabaseConnector.TranslateGlobalDimInCubes");
                throw new AnalysisConnectorException("ERROR_107", e.Message4BI(), e,
                    "AnalysisDatabaseConnector.TranslateGlobalDimInCubes");
            }
        }

        /// <summary>
        /// Returns false only for a null translation. A null mergedCube throws inside the try and
        /// is reported as ERROR_106.
        /// </summary>
        public Boolean TranslateCubeCommands(Cube mergedCube, ScriptTranslation translation)
        {
            if (translation == null)
                return false;

            try
            {
                foreach (MdxScript script in mergedCube.MdxScripts)
                {
                    foreach (Command comm in script.Commands)
                    {
                        String commandString = comm.Text;
                        // The text is rewritten in full and assigned back even when nothing
                        // matched, in which case the same text is stored again.
                        commandString = ReplaceMatches(commandString, translation);
                        comm.Text = commandString;
                        // A static counter, so it grows by one per command across every instance
                        // and every call.
                        fileCount++;
                    }
                }
                return true;
            }
            catch (AnalysisConnectorException e)
            {
                throw new AnalysisConnectorException("ERROR_106", e.Message4BI(), e,
                    "AnalysisDatabaseConnector.TranslateCubeCommands");
            }
            catch (Exception e)
            {
                if (e.AnalysisExceptionCancelByUser())
                    throw new AnalysisConnectorException("ERROR_162", e.Message4BI(), e,
                        "AnalysisDatabaseConnector.TranslateCubeCommands");
                throw new AnalysisConnectorException("ERROR_106", e.Message4BI(), e,
                    "AnalysisDatabaseConnector.TranslateCubeCommands");
            }
        }

        /// <summary>
        /// Expects t.Translation in the form "old=new". Without an '=' the index 1 read below
        /// throws, and any parts after a second '=' are ignored.
        /// </summary>
        public String ReplaceMatches(String commandString, ScriptTranslation t)
        {
            String[] splitTranslation = t.Translation.Split('=');

            StringBuilder newCommandString = new StringBuilder(commandString);

            // An identity pair such as "X=X" leaves the text unchanged and skips all six scans.
            if(splitTranslation[0].Equals(splitTranslation[1]))
                return commandString;

            //Level must follow its Dim exactly.
            //Allocation: [allo concept].[AlloC1].[AlloC1] - Attribute: [dimension].[hierarchy].[levelname]
            //[CL4DC4].[CL4DC4].&[166]
            Match matchWithLevel = GetFirstMatchWithLevel(newCommandString.ToString());

            int skip = 0;
            // Each replacement can change the string's length, which makes later Match positions
            // stale. The loop therefore rescans the rebuilt text from the start and steps over the
            // skip matches already visited.
            while (matchWithLevel.Success)
            {
                //[[|tag|.[|Tag 1|]].&[AA]  and Match [|tag|.[|Tag 1|]]
                if (matchWithLevel.Value.Contains(splitTranslation[0]))
                {
                    String oldString = matchWithLevel.Value;
                    String[] oldValueMatch = oldString.GetSplitStrings(".");
                    String newValue = ReplaceMatches(matchWithLevel.Value, splitTranslation, t.Type);
                    ReplaceNameString(ref newCommandString, oldString, newValue, matchWithLevel);
                }
                skip++;
                // For example, after the third visit skip is 3, so the fresh scan takes its first
                // match and then three NextMatch calls to reach the fourth.
                matchWithLevel = GetFirstMatchWithLevel(newCommandString.ToString());
                for (int i = 0; i < skip; i++)
                {
                    matchWithLevel = matchWithLevel.NextMatch();
                }
            }

            // Three-part references are handled first, so they are rewritten as a unit before the
            // two-part and single-bracket patterns scan the text.
            skip = 0;
            Match matchWithoutLevels = GetFirstMatchWithoutLevels(newCommandString.ToString());
            while (matchWithoutLevels.Success)
            {
                //[[|tag|.[|Tag 1|]].&[AA]  and Match [|tag|.[|Tag 1|]]
                if (matchWithoutLevels.Value.Contains(splitTranslation[0]))
                {
                    String oldString = matchWithoutLevels.Value;
                    String[] oldValueMatch = oldString.GetSplitStrings(".");
                    String newValue = ReplaceMatches(matchWithoutLevels.Value, splitTranslation, t.Type);
                    ReplaceNameString(ref newCommandString, oldString, newValue, matchWithoutLevels);
                }
                skip++;
                matchWithoutLevels = GetFirstMatchWithoutLevels(newCommandString.ToString());
                for (int i = 0; i < skip; i++)
                {
                    matchWithoutLevels = matchWithoutLevels.NextMatch();
                }
            }

            skip = 0;
            // Two-part references followed by ".&" or by "." and a word, such as a key or a member
            // function.
            Match matchWithFunction = GetFirstMatchWithFunction(newCommandString.ToString());
            while (matchWithFunction.Success)
            {
                //[[|tag|.[|Tag 1|]].&[AA]  and Match [|tag|.[|Tag 1|]]
                if (matchWithFunction.Value.Contains(splitTranslation[0]))
                {
                    String oldString = matchWithFunction.Value;
                    String[] oldValueMatch = oldString.GetSplitStrings(".");
                    String newValue = ReplaceMatches(matchWithFunction.Value, splitTranslation, t.Type);
                    ReplaceNameString(ref newCommandString, oldString, newValue, matchWithFunction);
                }
                skip++;
                matchWithFunction = GetFirstMatchWithFunction(newCommandString.ToString());
                for (int i = 0; i < skip; i++)
                {
                    matchWithFunction = matchWithFunction.NextMatch();
                }
            }

            skip = 0;
            // Two-part references that come right after a word character and a dot.
            Match matchWithPropertyFirst = GetFirstMatchWithProperty(newCommandString.ToString());
            while (matchWithPropertyFirst.Success)
            {
                //[[|tag|.[|Tag 1|]].&[AA]  and Match [|tag|.[|Tag 1|]]
                if (matchWithPropertyFirst.Value.Contains(splitTranslation[0]))
                {
                    String oldString = matchWithPropertyFirst.Value;
                    String[] oldValueMatch = oldString.GetSplitStrings(".");
                    String newValue = ReplaceMatches(matchWithPropertyFirst.Value, splitTranslation, t.Type);
                    ReplaceNameString(ref newCommandString, oldString, newValue, matchWithPropertyFirst);
                }
                skip++;
                matchWithPropertyFirst = GetFirstMatchWithProperty(newCommandString.ToString());
                for (int i = 0; i < skip; i++)
                {
                    matchWithPropertyFirst = matchWithPropertyFirst.NextMatch();
                }
            }

            skip = 0;
            // A single bracketed name followed by ".&", such as [Tag].&[AA].
            Match matchWithDimOnly = GetFirstMatchWithDimOnly(newCommandString.ToString());
            while (matchWithDimOnly.Success)
            {
                //[[|tag|].&[AA]  and Match [|tag|]
                if (matchWithDimOnly.Value.Contains(splitTranslation[0]))
                {
                    String oldString = matchWithDimOnly.Value;
                    String[] oldValueMatch = oldString.GetSplitStrings(".");
                    String newValue = ReplaceMatches(matchWithDimOnly.Value, splitTranslation, t.Type);
                    ReplaceNameString(ref newCommandString, oldString, newValue, matchWithDimOnly);
                }
                skip++;
                matchWithDimOnly = GetFirstMatchWithDimOnly(newCommandString.ToString());
                for (int i = 0; i < skip; i++)
                {
                    matchWithDimOnly = matchWithDimOnly.NextMatch();
                }
            }

            skip = 0;
            // Last pass: a single bracketed name with no dot on either side.
            Match matchWithSingleLevelOnly = GetFirstMatchWithSingleLevel(newCommandString.ToString());
            while (matchWithSingleLevelOnly.Success)
            {
                //[tag Name].&
                if (matchWithSingleLevelOnly.Value.Contains(splitTranslation[0]))
                {

                    String oldString = matchWithSingleLevelOnly.Value;
                    String[] oldValueMatch = oldString.GetSplitStrings(".");

                    String newValue = ReplaceMatches(matchWithSingleLevelOnly.Value, splitTranslation, t.Type);
                    ReplaceNameString(ref newCommandString, oldString, newValue, matchWithSingleLevelOnly);
                }
                skip++;
                matchWithSingleLevelOnly = GetFirstMatchWithSingleLevel(newCommandString.ToString());
                for (int i = 0; i < skip; i++)
                {
                    matchWithSingleLevelOnly = matchWithSingleLevelOnly.NextMatch();
                }
            }

            // The result includes every rewrite from all six passes, each pass working on the
            // output of the one before.
            return newCommandString.ToString();
        }

        /// <summary>
        /// Does nothing when the rewrite produced the same text, so an unchanged match never
        /// touches the builder.
        /// </summary>
        private void ReplaceNameString(ref StringBuilder commandString, String oldString, String newString, Match match)
        {
            if (!String.Equals(newString, oldString))
            {
                // The replace is limited to the matched span, so the same text elsewhere in the
                // command is not touched.
                commandString = commandString.Replace(oldString, newString, match.Index, match.Length);
            }
        }

        // [.Allocation.].[Allocation].[Allocation]
        // [.TAG.].[TAG].[TAG]
        public Match GetFirstMatchWithLevel(String commandText)
        {
            return matchWithLevelRegex.Match(commandText.ToString());
        }

        //[CL4DC2].[CL4DC2].[CL4DC2].&[0000001] (and similar)
        public Match GetFirstMatchWithFunction(String commandText)
        {
            return matchWithFunctionRegex.Match(commandText.ToString());
        }

        public Match GetFirstMatchWithoutLevels(String commandText)
        {
            return matchWithoutLevelsRegex.Match(commandText.ToString());
        }

        public Match GetFirstMatchWithDimOnly(String commandText)
        {
            return matchWithDim.Match(commandText.ToString());
        }

        public Match GetFirstMatchWithSingleLevel(String commandText)
        {
            return matchWithSingleLevel.Match(commandText.ToString());
        }

        //[CL6].[Default Currency].[EUR]

        private Match GetFirstMatchWithProperty(String commandText)
        {
            return matchWithPropertyFirstRegex.Match(commandText.ToString());
        }

        /// <summary>
        /// Decides which dotted part of a matched reference gets the rename, based on the
        /// translation type.
        /// </summary>
        String ReplaceMatches(String value, String[] splitTranslation, ScriptTranslationType type)
        {
            String[] splitValue = value.GetSplitStrings(".");

            // Only results of two or three parts get a part-specific replace; any other count
            // falls through to a replace over the whole string.
            if (splitValue.Count() == 3 ||
                splitValue.Count() == 2)
            {
                // For parts a.b.c, ItemDim and ItemDimName change only a, FinancialDim and Dim
                // change only b, and ItemLv changes only c. ItemLv with just two parts falls to
                // the whole-string replace.
                if (type == ScriptTranslationType.ItemDim || type == ScriptTranslationType.ItemDimName)
                    splitValue[0] = splitValue[0].Replace(splitTranslation[0], splitTranslation[1]);
                else if (type == ScriptTranslationType.FinancialDim || type == ScriptTranslationType.Dim)
                    splitValue[1] = splitValue[1].Replace(splitTranslation[0], splitTranslation[1]);
                else if (type == ScriptTranslationType.ItemLv && splitValue.Count() == 3)
                    splitValue[2] = splitValue[2].Replace(splitTranslation[0], splitTranslation[1]);
                else
                {
                    // Other types replace every occurrence of the old text across all parts.
                    value = value.Replace(splitTranslation[0], splitTranslation[1]);
                    return value;
                }
                
                // The parts are joined again with "." in their original order, so the part count
                // is kept.
                if(splitValue.Count() == 3)
                    return splitValue[0] + "." + splitValue[1] + "." + splitValue[2];
                return splitValue[0] + "." + splitValue[1];
            }

            value = value.Replace(splitTranslation[0], splitTranslation[1]);
            return value;

        }

        /// <summary>
        /// Three bracketed segments joined by dots, such as [Dim].[Hier].[Level]. Each segment
        /// needs at least two characters inside the brackets, so a one-character name like [A]
        /// never matches any of these patterns.
        /// </summary>
        static Regex matchWithLevelRegex = new Regex(@"\[.[^]]+]\.\[.[^]]+]\.\[.[^]]+]",
            RegexOptions.Compiled);

        /// <summary>
        /// Two segments, not preceded by a dot, and followed by ".&amp;" or by a dot and a word;
        /// the lookahead leaves that suffix out of the match.
        /// </summary>
        static Regex matchWithFunctionRegex = new Regex(@"(?<!\.)\[.[^]]+]\.\[.[^]]+](?=\.&|\.\w+)",
            RegexOptions.Compiled);

        /// <summary>
        /// Two segments with no dot immediately before or after, so pairs inside a three-part chain
        /// are not matched.
        /// </summary>
        static Regex matchWithoutLevelsRegex = new Regex(@"(?<!\.)\[.[^]]+]\.\[.[^]]+](?!\.)",
            RegexOptions.Compiled);

        /// <summary>
        /// Two segments preceded by a word character and a dot, such as X.[A].[B], and not followed
        /// by a dot.
        /// </summary>
        static Regex matchWithPropertyFirstRegex = new Regex(@"(?<=\w\.)\[.[^]]+]\.\[.[^]]+](?!\.)",
            RegexOptions.Compiled);

        /// <summary>
        /// One segment followed by ".&amp;"; the lookbehind rejects segments that follow another
        /// dotted part.
        /// </summary>
        static Regex matchWithDim = new Regex(@"(?<!\.)\[.[^]]+](?=\.&)",
            RegexOptions.Compiled);

        /// <summary>
        /// One segment with no dot on either side, so any bracketed name that belongs to a dotted
        /// chain is excluded.
        /// </summary>
        static Regex matchWithSingleLevel = new Regex(@"(?<!\.)\[.[^]]+](?!\.)",
            RegexOptions.Compiled);


        /// <summary>
        /// Starts at 1 and is increased by TranslateCubeCommands; being static, it is shared by
        /// every instance.
        /// </summary>
        static int fileCount = 1;
    }
}
