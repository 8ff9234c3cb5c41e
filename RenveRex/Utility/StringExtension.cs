/*
 * String helpers for building and checking names and SQL text. Three name checks share one set of
 * forbidden characters: DBAnalysisValidName removes them, ReplaceInvalidSqlChars turns them into
 * underscores and IsDBAnalysisValidName rejects them. IsDimensionValidName builds on
 * ReplaceInvalidSqlChars, and QuoteToSQLValue combines ToSQLString with AddFirstLastCharacter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.Globalization;

namespace RenveRex.Utility
{
    public static class StringExtension
    {
        #region Properties - public
        #endregion
        #region Methods - public
        public static string SplitStringByCapitalLetter(this string input)
        {
            // Inserts a space before an uppercase letter that follows a lowercase one or starts a
            // capitalized word, then trims the leading space. For example, "XMLFileName" becomes
            // "XML File Name"; the L stays attached because an uppercase F follows it.
            return System.Text.RegularExpressions.Regex.Replace(input, "((?<=[a-z])[A-Z]|[A-Z](?=[a-z]))", " $1").Trim();
        }
        public static string LettersOnly(this string name, bool includeSpecChars=false,bool includeNumbers=true,bool includePercent=false)
        {
            if (name == null) return name;
            string r = string.Empty;

            for (int i = 0; i < name.Length; i++)
            {
                // Characters are compared by UTF-16 code: 65-90 and 97-122 are the ASCII letters,
                // 37 is '%', 45 and 95 are '-' and '_', and 48-57 are digits.
                int ascii = Convert.ToInt32(name[i]);
                //A-Z
                if (ascii >= 65 && ascii <= 90)
                {
                    r += name[i].ToString();
                }
                //a-z
                else if (ascii >= 97 && ascii <= 122)
                {
                    r += name[i].ToString();
                }
                //%
                else if (ascii == 37 && includePercent)
                {
                    r += name[i].ToString();
                }
                //- and _
                else if ((ascii == 95 && includeSpecChars) || (ascii == 45 && includeSpecChars))
                {
                    r += name[i].ToString();
                }
                //letters with diacritics (č,ć...)
                if (includeNumbers)
                {
                    // Digits and every character from code 128 up are kept only when
                    // includeNumbers is true. With the defaults, "Ča-1%" becomes "Ča1": Č is above
                    // 128, while '-' and '%' are dropped.
                    if (ascii >= 48 && ascii <= 57)
                    {
                        r += name[i].ToString();
                    }
                    else if (ascii >= 128)
                    {
                        r += name[i].ToString();
                    }
                }


            }

            return r;
        }
        public static string RemoveWhiteSpaces(this string str)
        {
            return str.Replace(" ", "");
        }
        public static string ReplaceAtChars(this string source, int index, char replacement)
        {
            // An index outside the string throws from the array assignment; the source string
            // itself is not changed.
            char[] letters = source.ToCharArray();
            letters[index] = replacement;
            return new string(letters);
        }
        public static bool IsNumber(this string name)
        {
            // Only ASCII digits pass, so a sign or a decimal point makes the result false, and an
            // empty string returns true because the loop never runs.
            for (int i = 0; i < name.Length; i++)
            {
                int ascii = Convert.ToInt32(name[i]);
                if (ascii < 48 || ascii > 57)
                {
                    return false;
                }
            }
            return true;
        }
        public static string CombineValues(this string[] array)
        {
            string s = "";
            foreach (string val in array)
            {
                s += val;
            }
            return s;
        }
        public static string ReplaceCharacters(this string text, string charactersToReplace, string replaceWith)
        {
            if (text == null) return text;
            for (int i = 0; i < charactersToReplace.Length; i++)
            {
                // Each listed character is replaced in turn across the whole text; for example,
                // "a.b,c" with ".," and "_" gives "a_b_c".
                text = text.Replace(charactersToReplace[i].ToString(), replaceWith);
            }
            return text;
        }

        public static string ToUpperTrim(this string text)
        {
            // ToUpper uses the current culture.
            if (text == null) return text;
            else return text.ToUpper().Trim();
        }
        public static string RemoveBrackets(this string name)
        {
            return name.Replace("]", "").Replace("[", "");
        }
        public static string DBAnalysisValidName(this string text)
        {
            return text.ReplaceCharacters(@"<>¤×¨ˇ^˘°˛`˙´˝¸.,;'`:/\*|?""&%$!+=()[]{}<>", "");
        }
        public static bool IsDBAnalysisValidName(this string text)
        {
            string invalidChars = @"<>¤×¨ˇ^˘°˛`˙´˝¸.,;'`:/\*|?""&%$!+=()[]{}<>";
            for (int i = 0; i < text.Length; i++)
            {
                if (invalidChars.Contains(text[i]))
                    return false;
            }
            return true;
        }

        public static bool IsDimensionValidName(this string dimName)
        {
            //Ignoring '_' char, because we need name not to necceseraly start with prefix, so it needs to be valid
            dimName = ReplaceInvalidSqlChars(dimName).ReplaceCharacters("_", "");

            // Invalid characters become '_' and all underscores are then removed, so "n.o" reduces
            // to "no". A name that is empty or only whitespace after this step is rejected.
            if (string.IsNullOrWhiteSpace(dimName))
                return false;

            //no as word is used by generating script 'no of'
            string[] invalidPartialNames = new[] { "no" };

            try
            {
                // The trimmed, lower-cased name is compared only against whole reserved words, so
                // "No " is rejected while "Notes" passes.
                var wrongName = invalidPartialNames.FirstOrDefault(x => x == dimName.Trim().ToLower());

                return wrongName == null ? true : false;
            }
            catch
            {
                return false;
            }
        }

        public static string ReplaceInvalidSqlChars(this string text)
        {
            return text.ReplaceCharacters(@"<>¤×¨ˇ^˘°˛`˙´˝¸.,;'`:/\*|?""&%$!+=()[]{}<>", "_");
        }
        public static MemoryStream ToMemoryStream(this string text)
        {
            // An empty string yields null instead of an empty stream; any other result is
            // positioned at 0, ready for StreamExtension.WriteToString.
            if (text != "")
            {
                byte[] data = Encoding.UTF8.GetBytes(text);
                MemoryStream stream = new MemoryStream(data);
                stream.Position = 0;
                return stream;
            }
            else return null;
        }
        public static bool IsNavGenericTableName(this string test)
        {
            int i = 0;
            for (; i < test.Length; i++)
            {
                // Only digits and '$' are allowed, so "50000$12" passes, "T50000" fails, and an
                // empty string returns true.
                if ((test[i] >= '0' && test[i] <= '9') || test[i] == '$')
                {
                    continue;
                }
                else return false;
            }
            return true;
        }
        public static bool IsNavCompanyTable(this string name, string companyName)
        {
            if (name.Contains(companyName))
                return true;
            else
                return false;
        }
        static Stopwatch aa = new Stopwatch();
        public static string AddBracketsToProcedureName(this string name)
        {
            StringBuilder res = new StringBuilder();

            if (string.IsNullOrWhiteSpace(name))
                return "";

            string[] temp = name.Split('.');

            for (int i = 0; i < temp.Count(); i++)
            {
                StringBuilder tempStr = new StringBuilder(temp[i]);
                // Each dot-separated part gets a missing '[' or ']' added at either end
                // independently, so "dbo.MyProc" becomes "[dbo].[MyProc]" and "[dbo.Proc]" becomes
                // "[dbo].[Proc]".
                if (tempStr[0] == '[' && tempStr[tempStr.Length - 1] == ']')
                {
                    //ok nista ne prepravljamo, brackets su dodani
                }
                else
                {
                    if (tempStr[tempStr.Length - 1] != ']')
                    {
                        tempStr.Append(']');
                    }
                    if (tempStr[0] != '[')
                    {
                        tempStr.Insert(0, '[');
                    }
                }
                
                
                res.Append(tempStr);
                if (i != temp.Count() - 1)
                {
                    res.Append('.');
                }
            }

            return res.ToString();
        }
        public static string RemoveFirstLastCharacter(this string value)
        {
            // Needs at least two characters: "[x]" becomes "x", while a shorter string throws from
            // Remove.
            string temp = value.Remove(0, 1);
            return temp.Remove(temp.Length - 1, 1);
        }
        public static string RemoveLastCharacter(this string value)
        {
            return value.Remove(value.Length - 1, 1);
        }
        public static string RemoveFirstCharacter(this string value)
        {
            return value.Remove(0, 1);
        }
        public static string AddFirstLastCharacter(this string value, char startChar, char endChar)
        {
            return startChar + value + endChar;
        }
        public static string[] GetSplitStrings(this string value, string splitChar)
        {
            // Empty pieces are dropped, so "a,,b" split on "," gives only "a" and "b".
            return value.Split(new string[] { splitChar }, StringSplitOptions.RemoveEmptyEntries);
        }
        public static string ToSQLString(this string str)
        {
            string ret = string.Empty;
            if (str == string.Empty) return str;
            // \w{0} matches the empty string, so the pattern matches each apostrophe on its own
            // and doubles it; "it's" becomes "it''s".
            Regex rx = new Regex(@"\w{0}'");
            ret = rx.Replace(str, "''");
            return ret;
        }
        /// <summary>
        ///  string number parser ('.' is used as decimal separator) 
        /// </summary>
        public static Decimal? DecimalValue(this string str)
        {
            Decimal? result;
            result = null;
            if (str != string.Empty)
            {
                try
                {
                    // Apart from the decimal separator, a fresh NumberFormatInfo keeps
                    // culture-invariant defaults, so the machine culture does not matter.
                    // "1,234.5" parses as 1234.5 because ',' stays the group separator, and null
                    // or unparsable text ends in the catch and yields null.
                    result = Decimal.Parse(str, new NumberFormatInfo { NumberDecimalSeparator = "." });
                }
                catch { result = null; }
            }
            return result;
        }
        public static int IntegerValue(this string str)
        {
            // Failure also returns -1, so an input of "-1" cannot be told apart from text that is
            // not a number.
            int outVal = -1;
            if (int.TryParse(str, out outVal))
                return outVal;
            else
                return -1;
        }

        /// <summary>
        /// COPY - vraća podstring unutar navedenih sufikssa i prefiksa
        /// </summary>
        /// <param name="startString">prefix</param>
        /// <param name="endString">sufix</param>
        static public string CopySubstring(this string htmlString, string startString, string endString)
        {
            string copySubstring = null;
            try
            {
                // A missing startString returns null; a missing endString makes Substring throw,
                // and the method returns null.
                int j = htmlString.IndexOf(startString);
                if (j < 0) return null;
                htmlString = htmlString.Remove(0, j + startString.Length);
                j = htmlString.IndexOf(endString);
                // The end marker is searched for only after the start marker. For example,
                // "<b>x</b>" with "<b>" and "</b>" leaves "x</b>" after Remove and returns "x".
                copySubstring = htmlString.Substring(0, j);
            }
            catch
            {
                copySubstring = null;
            }
            return copySubstring;
        }
        /// <summary>
        /// COPY - vraća podstring unutar navedenih indeksa iz source stringa (uklj. i pocetni i krajnji index)
        /// </summary>
        /// <param name="startIndex">začetni index podstringa (<= endIndex)</param>
        /// <param name="endIndex">konačni index podstringa</param>
        static public string CopySubstring(this string htmlString, int startIndex, int endIndex)
        {
            string copySubstring = null;
            try
            { //osigurati da je sstartindex<endindex
                // Both indexes are inclusive and endIndex must be strictly greater than
                // startIndex. "abcdef" with 1 and 3 gives "bcd"; equal indexes or a negative start
                // return null, and an index past the end is caught and also returns null.
                if (startIndex >= 0 && endIndex>startIndex)
                    for (int j = startIndex; j <= endIndex; j++)
                        copySubstring += htmlString[j].ToString();                
            }
            catch
            {
                copySubstring = null;
            }
            return copySubstring;
        }
        static public bool IsValidPathName(string name)
        {
            if (name != null && name != string.Empty)
            {
                // Rejects any of \ / : * ? " < > |, while null and empty names count as valid.
                string s = "\\/:*?\"<>|";
                for (int i = 0; i < name.Length; i++)
                {
                    if (s.Contains(name[i])) return false;
                }
            }
            return true;
        }
        /// <summary>
        /// The string as an SQL value in single quotes, e.g. "O'Neil" -> "'O''Neil'".
        /// </summary>
        public static string QuoteToSQLValue(this string str)
        {
            return str.ToSQLString().AddFirstLastCharacter('\'', '\'');
        }
        #endregion
    }
}
