/*
 * Lays out an instance's folder tree on disk and writes error logs into it, with every path built
 * from the FullInstancePath root. InitInsFolderName walks the InstanceFolders map to rename legacy
 * folders or create missing ones, then adds a project implementation folder and "#Manual Scripts"
 * subfolders. GetExtForFoder turns each folder's leading number into a file pattern list, and
 * SolutionFileExists searches a directory tree for files whose extension appears in a given
 * string. The two log writers return null unless the root names an existing directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;


namespace RenveRex.Utility.FileManager
{
    public class FileHelper
    {
        /// <summary>
        /// The root is stored unchecked; later paths join it to the folder names either with
        /// Path.Combine or by concatenation with a backslash.
        /// </summary>
        public FileHelper(string _FullInstancePath)
        {
            FullInstancePath = _FullInstancePath;

                // Keys are legacy folder names and values the current names; entries with equal
                // key and value are simply ensured to exist.
                InstanceFolders = new Dictionary<string, string>
                {
                    {"0 Setup\\MetaData\\AddMetaData","0 Setup\\MetaData\\AddMetaData"},
                    {"0 Setup\\MetaData\\DeleteMetaData","0 Setup\\MetaData\\DeleteMetaData"},
                    {"0 Setup\\MetaData","0 Setup\\MetaData"},
                    {"0 Setup\\Virtual Cubes","0 Setup\\Virtual Cubes"},
                    {"0 Setup\\Roles and Permissions","0 Setup\\Roles and Permissions"},
                    {"0 Setup\\SSIS\\RenveRex","0 Setup\\SSIS\\RenveRex"},
                    {"0 Setup\\SSIS\\Custom","0 Setup\\SSIS\\Custom"},
                    {"1 Framework","1 Stage (DW)"},
                    {"2 Snapshot","2 Snapshot"},
                    {"3 Dimensions","3 Dimensions (DW)"},
                    {"4 Facts","4 Facts (DW)"},
                    {"5 Development","5 Cubes (SSAS)"},
                    {"6 Wizard","6 Wizard"},
                    {"Logs",FolderLog},
                };
        }

        #region Properties
        /// <summary>
        /// Also the target of the "Logs" map entry, so InitInsFolderName creates this folder.
        /// </summary>
        public string FolderLog => @"Logs";
        public string FullFolderLog => System.IO.Path.Combine(FullInstancePath, FolderLog);

        /// <summary>
        /// Not in the map, so only CreateErrorLogForActionResult creates it, when logging unhandled
        /// exceptions.
        /// </summary>
        public string FolderUnhandledExceptions => @"Logs\Unhandled Exceptions";
        public string FullFolderUnhandledExceptions => System.IO.Path.Combine(FullInstancePath, FolderUnhandledExceptions);

        /// <summary>
        /// Settable, so a caller may swap the map; InitInsFolderName and GetExtForFoder both read
        /// it at call time.
        /// </summary>
        public Dictionary<string, string> InstanceFolders { get; set; }
        public string FullInstancePath { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Existing legacy folders are renamed to their new names and missing ones are created; any
        /// failure propagates to the caller.
        /// </summary>
        public bool InitInsFolderName()
        {
            try
            {
                foreach (KeyValuePair<string, string> x in InstanceFolders)
                {
                    // Trace: if "1 Framework" exists it is moved to "1 Stage (DW)"; if it is
                    // missing, an empty "1 Stage (DW)" is created instead.
                    if (FolderExists(FullInstancePath + @"\" + x.Key.ToString()))
                    {
                        if (x.Key != x.Value)
                        {
                            // Directory.Move throws if the target already exists, so an instance
                            // holding both old and new names fails here.
                            RenameFolderName(x.Key, x.Value);
                        }else
                        {
                            // Key and value are equal and the folder already exists, so
                            // FolderCreate's own existence check makes this call do nothing.
                            FolderCreate(FullInstancePath + @"\" + x.Value);
                        }
                    }
                    else
                    {
                        // CreateDirectory also builds missing parents, so "0
                        // Setup\MetaData\AddMetaData" brings "0 Setup" and "MetaData" with it.
                        FolderCreate(FullInstancePath + @"\" + x.Value);
                    }
                }

                // This folder is not in the map, so it is handled apart from the loop.
                if (!FolderExists(FullInstancePath + @"\7 Project Implementation Files"))
                {
                    FolderCreate(FullInstancePath + @"\7 Project Implementation Files");
                    FolderCreate(FullInstancePath + @"\7 Project Implementation Files");
                }

                // Only the numbered 1–6 folders get a "#Manual Scripts" subfolder, matched by the
                // leading digit of the new name.
                foreach (KeyValuePair<string, string> x in InstanceFolders.Where(l => Regex.IsMatch(l.Value, @"^[1-6]")))
                {
                    // Runs after the renames, so the subfolders land under the new names, e.g. "5
                    // Cubes (SSAS)\#Manual Scripts".
                    if (!FolderExists(FullInstancePath + @"\" + x.Value + @"\#Manual Scripts"))
                    {
                        FolderCreate(FullInstancePath + @"\" + x.Value + @"\#Manual Scripts");
                    }
                }

            }
            catch (Exception e)
            { throw e; }

            // Failures always surface as exceptions, so a returned value is always true.
            return true;
        }
        private bool FolderExists(string _FullFolderName)
        {
            try
            {
                // Directory.Exists returns false rather than throwing for a missing or
                // inaccessible path.
                return Directory.Exists(_FullFolderName);
            }
            catch (Exception e)
            { throw e; }
        }
        private bool RenameFolderName(string OldFolderName, string NewFolderName)
        {
            try
            {
                // Both names are relative to the root, so the folder is renamed in place.
                Directory.Move(System.IO.Path.Combine(FullInstancePath, OldFolderName), System.IO.Path.Combine(FullInstancePath, NewFolderName));
            }
            catch (Exception e)
            { throw e; }

            return true;
        }
        private void FolderCreate(string FullFolderName)
        {
            try
            {
                // Skipping an existing folder keeps repeated initialisation harmless.
                if (!Directory.Exists(FullFolderName))
                {
                    Directory.CreateDirectory(FullFolderName);
                }
            }
            catch (Exception e)
            { throw e; }
        }
        /// <summary>
        /// A null or empty path throws; a missing directory returns false. searchExt is tested with
        /// substring containment, so ".sql" matches within a list such as ".sql,.dim".
        /// </summary>
        public bool SolutionFileExists(string path, string searchExt)
        {
            bool result = false;
            try
            {
                if (string.IsNullOrEmpty(path))
                {
                    throw new System.ArgumentNullException("Missing solution path");
                }

                // A missing directory is a normal false result, unlike a null or empty path.
                if (!Directory.Exists(path))
                {
                    result = false;
                    return result;
                }
                else
                {
                    // GetExtension returns "" for a file without an extension, and any string
                    // contains "", so such files always match; "a.DIM" becomes ".dim" and matches
                    // "*.dim,*.cube". A null searchExt throws once the query is enumerated.
                    IEnumerable<string> solutions = Directory.EnumerateFiles(path, "*.*", SearchOption.AllDirectories)
                    .Where(s => searchExt.Contains(System.IO.Path.GetExtension(s).ToLower()));

                    // ToList forces the lazy search, so errors from any subfolder are raised here
                    // and rethrown below.
                    if (solutions != null && solutions.ToList().Count > 0) result = true;
                }
            }
            catch (ArgumentNullException e) { throw e; }
            catch (PathTooLongException e) { throw e; }
            catch (ArgumentOutOfRangeException e) { throw e; }
            catch (ArgumentException e) { throw e; }
            catch (DirectoryNotFoundException e) { throw e; }
            catch (IOException e) { throw e; }
            catch (System.Security.SecurityException e) { throw e; }
            catch (UnauthorizedAccessException e) { throw e; }
            catch (Exception e) { throw e; }

            return result;
        }

        /// <summary>
        /// Get extension for folders 1,2,3,4,5,6
        /// </summary>
        public Dictionary<FileInfo, string> GetExtForFoder()
        {
            // Keys are FileInfo objects built from folder paths; values are comma-separated
            // wildcard patterns.
            Dictionary<FileInfo, string> _solExtTmp = new Dictionary<FileInfo, string>();
            try
            {
                if (InstanceFolders != null && InstanceFolders.Count > 0)
                {
                    foreach (var _f in InstanceFolders)
                    {
                        // Entries without a space, such as "Logs", have no numeric prefix and are
                        // skipped.
                        int _space = _f.Value.IndexOf(" ");
                        if (_space < 0) continue;
                        // The prefix is the text before the first space, e.g. "4 Facts (DW)" gives
                        // "4"; "0" folders are skipped next.
                        string _tmp = _f.Value.Substring(0, _space);
                        if (_tmp == "0" || _solExtTmp.ContainsValue(_tmp)) continue;
                        else
                        {
                            string _ext = "";
                            // With the shown map, prefixes 2, 3 and 4 each map to "*.sql"; a
                            // prefix outside 1–6 keeps the empty pattern but its folder is still
                            // added.
                            switch (_tmp)
                            {
                                case "1": _ext = "*.tac"; break;
                                case "2": _ext = "*.sql"; break;
                                case "3": _ext = "*.sql"; break;
                                case "4": _ext = "*.sql"; break;
                                case "5": _ext = "*.dim,*.cube"; break;
                                case "6": _ext = "*.bi4dim,*.bi4cube"; break;
                            }
                            // FileInfo is used here for a directory path; only its path is
                            // meaningful.
                            _solExtTmp.Add(new FileInfo(System.IO.Path.Combine(FullInstancePath, _f.Value)), _ext);
                        }
                    }
                }


            }
            catch (Exception e) { throw e; }
            return _solExtTmp;
        }

        public void OpenFileWithDefaultProgram(string path)
        {
            try
            {
                // Process.Start receives the bare path, so what opens it depends on how the
                // runtime starts it.
                System.Diagnostics.Process.Start(path);
            }
            catch (Exception ex)
            {
                // Errors are shown to the user and not rethrown, so callers get no signal of
                // failure.
                MessageBox.Show("An error occured while opening file '" + path + "':\n\n" + ex.Message, "OpenFileWithDefaultProgram Error", MessageBoxButton.OK);
            }
        }
        public string CreateErrorLogForMessage(string message, string methodName)
        {
            string errorsDir = FullFolderLog;
            // The name uses the current culture's short date with slashes replaced, so one file
            // per day is overwritten by later calls.
            string path = System.IO.Path.Combine(errorsDir, "ErrorDetails_" + DateTime.Now.ToString("d").Replace(@"/", "_") + ".txt");
            // Nothing is written without an existing root, and the caller gets null.
            if (!string.IsNullOrEmpty(FullInstancePath) && Directory.Exists(FullInstancePath))
            {
                if (!Directory.Exists(errorsDir)) Directory.CreateDirectory(errorsDir);

                // WriteAllText replaces any earlier file of the same day.
                File.WriteAllText(path, message);
                return path;
            }
            else return null;
        }

        /// <summary>
        /// Returns null when the instance folder is missing or after 99 name collisions.
        /// </summary>
        public string CreateErrorLogForActionResult(ActionResultReporting.IActionResult result, bool isUnhandledException = false)
        {
            // Checked before any folder is created, so a missing root leaves the disk untouched.
            if (string.IsNullOrEmpty(FullInstancePath) || !Directory.Exists(FullInstancePath)) return null;
            string errorsDir = isUnhandledException ? FullFolderUnhandledExceptions : FullFolderLog;
            if (!Directory.Exists(errorsDir)) Directory.CreateDirectory(errorsDir);

            // The "u" format ends in "Z", which FormatTimestamp removes; e.g. "2020-01-02
            // 03:04:05Z" becomes "2020_01_02__03_04_05".
            string currDateTime = string.Format("{0:u}", DateTime.Now);
            currDateTime = FormatTimestamp(currDateTime);
            string fileName = "ErrorDetails__" + currDateTime + ".txt";
            string path = System.IO.Path.Combine(errorsDir, fileName);
            // Starting at 2 makes the first alternative name "_#2"; the base name counts as the
            // first.
            var index = 2;
            while (File.Exists(path))
            {
                // The appended "Z" is added only so FormatTimestamp's last-character removal
                // strips it, giving suffixes "_#2", "_#3" and so on.
                string newTS = FormatTimestamp(currDateTime + string.Format("_#{0}Z", index));
                path = System.IO.Path.Combine(errorsDir, "ErrorDetails__" + newTS + ".txt");
                index++;
                // Trace: when "_#99" also exists, "_#100" is formed, index reaches 101 and the
                // method gives up without checking that name.
                if (index > 100)
                {
                    return null;
                }
            }

            // Only the result's detailed exception message is written; a failing write propagates
            // to the caller.
            File.WriteAllText(path, result.GetDetailedExceptionMessage());
            return path;
        }
        private string FormatTimestamp(string ts)
        {
            // Suffixes such as "_#2" contain no colon, dash or space, so they pass through the
            // replacements unchanged.
            return ts.Remove(ts.Length - 1).Replace(":", "_").Replace("-", "_").Replace(" ", "__");
        }
        #endregion
    }
}
