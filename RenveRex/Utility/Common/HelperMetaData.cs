/*
 * Reads and writes plain-text metadata files in an instance folder: a list of excluded table ids
 * and a key=value setup file. File names come from a HelperInstanceFolderFile built from
 * InstancePath, and streams are opened through FileSystemProxy. Any failure is rethrown as
 * BI4Exception with its own code per method and the method name.
 */
using System;
using System.Collections.Generic;

using WinIO = System.IO;
using RenveRex.Utility.Exceptions;

namespace RenveRex.Utility.Common
{
    public class HelperMetaData
  {
      public HelperMetaData(string _InstancePath)
      {
          this.InstancePath = _InstancePath;
      }

      /// <summary>
      /// Read each time a file path is built, so changing it redirects later reads and writes.
      /// </summary>
      public string InstancePath { get; set; }

      public List<string> ReadExcludedTablesFromFile()
      {
          List<string> excTables = new List<string>();
          try
          {
              using (WinIO.StreamReader fileStream = RenveRex.Utility.FileSystemProxy.GetStreamReader(new HelperInstanceFolderFile(InstancePath).mdExcludeTableIdFileName))
              {
                  string contents = string.Empty;
                  while ((contents = fileStream.ReadLine()) != null)
                  {
                      // Lines beginning with # are comments. Every other line, including blank
                      // ones, becomes an entry, in file order.
                      if (!contents.StartsWith("#"))
                      {
                          excTables.Add(contents);
                      }
                  }
              }

              
          }
          catch (Exception ex)
          {
              throw new RenveRex.Utility.Exceptions.BI4Exception("ERROR_1025", ex.Message, ex.InnerException, "HelperMetaData.ReadExcludedTablesFromFile");
          }

          return excTables;
      }

      public string ReadMetaDataSetupFromFile(string setupName)
      {
          string result = string.Empty;
          try
          {
              using (WinIO.StreamReader fileStream = RenveRex.Utility.FileSystemProxy.GetStreamReader(new HelperInstanceFolderFile(InstancePath).mdSetupFileName))
              {
                  string tableLine = string.Empty;
                  while ((tableLine = fileStream.ReadLine()) != null)
                  {
                      // The first line that starts with setupName wins, so setupName Timeout also
                      // matches a line TimeoutMax=5. For Timeout=30 the text after the first =
                      // gives 30. A line with no = is returned whole, because IndexOf gives -1.
                      if (tableLine.StartsWith(setupName))
                      {
                          result = tableLine.Substring(tableLine.IndexOf("=") + 1);
                          break;
                      }
                  }
              }

              
          }
          catch (Exception ex)
          {
              throw new RenveRex.Utility.Exceptions.BI4Exception("ERROR_1026", ex.Message, ex.InnerException, "HelperMetaData.ReadMetaDataSetupFromFile");
          }

          // Empty when no line matches.
          return result;
      }

      public bool WriteExcludedTablesToFile(List<string> excTables)
      {
          try
          {
              using (WinIO.StreamWriter fileStream = RenveRex.Utility.FileSystemProxy.GetStreamWriter(new HelperInstanceFolderFile(InstancePath).mdExcludeTableIdFileName, true))
              {
                  foreach (var tableName in excTables)
                  {
                      fileStream.WriteLine(tableName);  
                  }
                  fileStream.Flush();
                  fileStream.Close();
              }
          }
          catch (Exception ex)
          {
              throw new RenveRex.Utility.Exceptions.BI4Exception("ERROR_1024", ex.Message, ex.InnerException, "HelperMetaData.WriteExcludedTablesToFile");

          }

          // Returns true on success; failures throw instead of returning false.
          return true;
      }
  }
}
