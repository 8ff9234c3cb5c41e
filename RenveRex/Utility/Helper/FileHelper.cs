/*
 * Writes error-detail text files into the instance's log folders and opens files with their
 * default program. Folder locations come from a HelperInstanceFolderFile built from InstancePath.
 * Both log methods return the path they wrote, or null when InstancePath is empty or is not an
 * existing directory.
 */
using System;
using System.Collections.Generic;
using System.IO;

using WinIO = System.IO;
using System.Windows;
using System.Diagnostics;
using RenveRex.Utility.ActionResultReporting;
using RenveRex.Utility.Common;

namespace RenveRex.Utility.Helper
{
   internal class FileHelper
   {

       public FileHelper(string instancePath)
       {
           InstancePath = instancePath;
       }

       public string InstancePath { get; set; }

    

        public void OpenFileWithDefaultProgram(string path)
        {
            try
            {
                // Errors are shown in a message box and not rethrown, so callers cannot tell
                // whether the file opened.
                Process.Start(path);
            }
            catch (Exception e)
            {
                MessageBox.Show("An error occured while opening file '"+ path + "':\n\n" + e.Message, "OpenFileWithDefaultProgram Error",
MessageBoxButton.OK);
            }
        }

        public string CreateErrorLogForMessage(string message, string methodName)
        {
            var helperFolder = new HelperInstanceFolderFile(InstancePath);
            var logDir = helperFolder.FullFolderLog;
            // The name uses the current culture's short date with / replaced by _, giving one name
            // per day. A second call on the same day overwrites the earlier file.
            var result = System.IO.Path.Combine(logDir, "ErrorDetails_" + DateTime.Now.ToString("d").Replace("/", "_") + ".txt");

            if (!string.IsNullOrEmpty(InstancePath) && Directory.Exists(InstancePath))
            {
                if (!Directory.Exists(logDir))
                    Directory.CreateDirectory(logDir);

                File.WriteAllText(result, message);

                return result;
            }

            return null;
        }

        public string CreateErrorLogForActionResult(IActionResult result, bool isUnhandledException = false)
        {
            if (string.IsNullOrEmpty(InstancePath) || !Directory.Exists(InstancePath))
                return null;

            var helperFolder = new HelperInstanceFolderFile(InstancePath);
            // Unhandled exceptions get their own folder; all other errors share the log folder.
            var logDir = isUnhandledException ? helperFolder.FullFolderUnhandledExceptions : helperFolder.FullFolderLog;

            if (!Directory.Exists(logDir))
                Directory.CreateDirectory(logDir);

            // Format u gives yyyy-MM-dd HH:mm:ssZ, which FormatTimestamp turns into
            // yyyy_MM_dd__HH_mm_ss.
            var timestamp = $"{DateTime.Now:u}";
            timestamp = FormatTimestamp(timestamp);

            var fileName = "ErrorDetails__" + timestamp + ".txt";
            var filePath = System.IO.Path.Combine(logDir, fileName);

            const int maxAttempts = 100;
            var count = 2;
            // When the name already exists, suffixes _#2, _#3 and so on are tried. The trailing Z
            // is added only so that FormatTimestamp has a character to strip. Names up to #99 are
            // checked before the method gives up and returns null.
            while (File.Exists(filePath))
            {
                var newFileName = FormatTimestamp(timestamp + $"_#{count}Z");
                filePath = System.IO.Path.Combine(logDir, "ErrorDetails__" + newFileName + ".txt");
                count++;
                if (count > maxAttempts)
                {
                    return null;
                }
            }

            File.WriteAllText(filePath, result.GetDetailedExceptionMessage());

            return filePath;
        }

        private string FormatTimestamp(string ts)
        {
            // Drops the last character, then replaces colons and dashes with _ and spaces with __.
            return ts.Remove(ts.Length - 1)
                .Replace(":", "_")
                .Replace("-", "_")
                .Replace(" ", "__");
        }
	}
}
