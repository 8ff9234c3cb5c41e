/*
 * Holds the settings and error types for turning HTML into PDF, a configuration record for the
 * help generator, and helpers that gather text from files and turn SQL query results into JSON.
 * PdfOutput names where a finished PDF goes: a file path, a stream, or a callback that gets the
 * document and its bytes. PdfConvertEnvironment holds the temp folder, the converter path, a
 * timeout and a debug flag. Helpers.GetFileContent joins the matching files in a folder, and
 * ConvertDataTableToString runs one query and serializes its rows.
 */
using RenveRex.Utility.Cryptography;
using RenveRex.Utility.Serialization;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Web.Script.Serialization;

namespace Codaxy.WkHtmlToPdf
{
    public class PdfConvertException : Exception
    {
        public PdfConvertException(string msg)
            : base(msg)
        {
        }
    }

    /// <summary>
    /// Derives from PdfConvertException and always carries the same fixed message, so a handler
    /// catching PdfConvertException also catches timeouts.
    /// </summary>
    public class PdfConvertTimeoutException : PdfConvertException
    {
        public PdfConvertTimeoutException()
            : base("HTML to PDF conversion process has not finished in the given period.")
        {
        }
    }

    public class PdfOutput
    {
        public string OutputFilePath { get; set; }
        public Stream OutputStream { get; set; }
        public Action<PdfDocument, byte[]> OutputCallback { get; set; }
    }

    public class PdfConvertEnvironment
    {
        public string TempFolderPath { get; set; }
        public string WkHtmlToPdfPath { get; set; }
        public int Timeout { get; set; }
        public bool Debug { get; set; }
    }
}

namespace RenveRex
{
    public class ConfigData
    {
        public string RootDir { get; set; }
        public string TemplateName { get; set; }
        public string CssTheme { get; set; }
        public string TranslationId { get; set; }
        public int TopTablesCnt { get; set; }
        public string ConnectionString { get; set; }
        public string DimCubeFiles { get; set; }
        public string BI4Version { get; set; }
        public string DWServer { get; set; }
        public string DWDB { get; set; }
        public string ADServer { get; set; }
        public string ADDB { get; set; }
        public bool ShowTopProcs { get; set; }
        public int VirtualCubesCount { get; set; }
        public bool CleanTmpDir { get; set; }
        public bool ShowCalculations { get; set; }
        public bool SaveTempHtmlFileToDisk{ get; set; }

        /// <summary>
        /// Copies each argument into the property of the same name. SaveTempHtmlFileToDisk is the
        /// eighth parameter, before BI4Version, although it is declared last among the properties,
        /// so positional callers must follow this parameter order.
        /// </summary>
        public ConfigData(string RootDir, string TemplateName, string CssTheme, string TranslationId, int TopTablesCnt, string ConnectionString, string DimCubeFiles, bool SaveTempHtmlFileToDisk, string BI4Version, string DWServer, string DWDB, string ADServer, string ADDB, bool ShowTopProcs, int VirtualCubesCount, bool CleanTmpDir, bool ShowCalculations)
        {
            this.RootDir = RootDir;
            this.TemplateName = TemplateName;
            this.CssTheme = CssTheme;
            this.TranslationId = TranslationId;
            this.TopTablesCnt = TopTablesCnt;
            this.ConnectionString = ConnectionString;
            this.DimCubeFiles = DimCubeFiles;
            this.SaveTempHtmlFileToDisk = SaveTempHtmlFileToDisk;
            this.BI4Version = BI4Version;
            this.DWServer = DWServer;
            this.DWDB = DWDB;
            this.ADServer = ADServer;
            this.ADDB = ADDB;
            this.ShowTopProcs = ShowTopProcs;
            this.VirtualCubesCount = VirtualCubesCount;
            this.CleanTmpDir = CleanTmpDir;
            this.ShowCalculations = ShowCalculations;
        }
    }

    public class ErrorData
    {
        public int ErrorCode { get; set; }
        public string Message { get; set; }

        public ErrorData(int ErrorCode, string Message)
        {
            this.ErrorCode = ErrorCode;
            this.Message = Message;
        }
    }

    internal class Helpers
    {
        /// <summary>
        /// Reads every file in folder that matches searchPattern, in enumeration order, and returns
        /// their contents joined by contentSeparator.
        /// </summary>
        internal static string GetFileContent(string folder, string searchPattern, char contentSeparator, bool isEncrypted)
        {

            string allFilesText = string.Empty;

            foreach (var item in Directory.EnumerateFiles(folder, searchPattern))
            {
                // An encrypted file is first decompressed by FileXmlSerializer and then decrypted;
                // any other file is read as plain text.
                string content = isEncrypted ? FileCrypt.Decrypt(FileXmlSerializer.DecompressEncryptedData(item)) : File.ReadAllText(item);
                allFilesText += content + contentSeparator;
            }

            // Each file adds a trailing separator, so the last one is cut off here: files "a" and
            // "b" with ';' build "a;b;" and return "a;b". When no file matches, the result is
            // empty.
            return string.IsNullOrEmpty(allFilesText) ? string.Empty : allFilesText.Substring(0, allFilesText.LastIndexOf(contentSeparator));
        }

        /// <summary>
        /// Runs sql on a fresh connection, loads all rows into a DataTable, and returns a JSON
        /// array with one object per row, keyed by column name.
        /// </summary>
        internal static string ConvertDataTableToString(string connectionString, string sql)
        {
            var dataTable = new DataTable();

            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                using (SqlCommand command = new SqlCommand(sql, connection))
                {
                    // Because the connection is opened here, Fill leaves it open, and the using
                    // block closes it afterwards.
                    connection.Open();
                    var adapter = new SqlDataAdapter(command);
                    adapter.Fill(dataTable);

                    var serializer = new JavaScriptSerializer();
                    var serializeDt = new List<Dictionary<string, object>>();
                    Dictionary<string, object> value;
                    foreach (DataRow dr in dataTable.Rows)
                    {
                        value = new Dictionary<string, object>();
                        foreach (DataColumn col in dataTable.Columns)
                        {
                            value.Add(col.ColumnName, dr[col]);
                        }
                        serializeDt.Add(value);
                    }
                    // When the query returns no rows, the list is empty and the result is "[]".
                    return serializer.Serialize(serializeDt);
                }
            }
        }
    }
}
