/*
 * Shows Microsoft.Win32 open and save dialogs and hands back the picked paths. The preset browse
 * methods only choose a filter, leave the title empty and delegate to BrowseForFile or
 * BrowseForFiles. Every method builds a fresh dialog per call, so nothing is shared between calls.
 * The open dialogs start in the process's current working directory, which can change while the
 * program runs.
 */
using System.Collections.Generic;
using Microsoft.Win32;
using System.IO;
using RenveRex.Utility.Exceptions;

namespace RenveRex.Utility.Dialog
{
    public static class FileDialogHelper
    {
        public static string BrowseForLicense()
        {
            return BrowseForFile ("", "License Files(*.license)|*.license");
        }

        public static List<string> BrowseForTACFiles()
        {
            return BrowseForFiles ("", "Tables and Columns Files(*.tac)|*.tac");
        }

        public static string BrowseForTxtFile()
        {
            return BrowseForFile ("", "Text Files(*.txt)|*.txt");
        }

        public static string BrowseForFile (string title, string filter)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = filter;
            openFileDialog.Title = title;
            openFileDialog.InitialDirectory = Directory.GetCurrentDirectory();

            var showDialogResult = openFileDialog.ShowDialog();
            // ShowDialog returns a nullable bool, so comparing with true treats both false and
            // null as a cancel, which yields an empty string rather than null.
            if (showDialogResult == true) { return openFileDialog.FileName; } else { return string.Empty; } ;
        }

        public static List<string> BrowseForFiles(string title, string filter)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = filter;
            openFileDialog.InitialDirectory = Directory.GetCurrentDirectory();
            openFileDialog.Title = title;
            // With Multiselect on, FileNames carries every chosen file; on cancel the method
            // returns an empty list, never null.
            openFileDialog.Multiselect = true;
            var showDialogResult = openFileDialog.ShowDialog();
            List<string> returnValue = new List<string>();
            if (showDialogResult == true) {
                returnValue.AddRange (openFileDialog.FileNames);
            }

            return returnValue;
        }

        /// <summary>
        /// Shows the save dialog, e.g. for InstanceName Sales with no TableName it offers
        /// &lt;current dir&gt;\Sales\1 Stage (DW)\TablesColumns.tac. Returns the chosen path, or an
        /// empty string when the dialog is cancelled or closed.
        /// </summary>
        public static string SaveTacFileAs (string InstanceName, string TableName = "")
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog ();
            saveFileDialog.DefaultExt = ".tac";
            saveFileDialog.Filter = "Tables and Columns Files(*.tac)|*.tac";
            saveFileDialog.FileName = string.IsNullOrEmpty(TableName) ? "TablesColumns" : TableName;
            // If InstanceName is an absolute path, Path.Combine discards the current-directory
            // part and the folder is built from InstanceName alone.
            saveFileDialog.InitialDirectory = System.IO.Path.Combine(Directory.GetCurrentDirectory(), InstanceName, "1 Stage (DW)");
            saveFileDialog.Title = "Export tables and columns..";

            var showDialogResult = saveFileDialog.ShowDialog();
            if (showDialogResult == true) { return saveFileDialog.FileName; } else { return string.Empty; }
        }
    }
}
