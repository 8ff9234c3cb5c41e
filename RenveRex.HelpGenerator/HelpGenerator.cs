/*
 * Builds a PDF report about a data warehouse setup from a configuration passed as base64-encoded
 * JSON in the first command-line argument. Main decodes it into the shared static _config, then
 * GeneratePDF unpacks embedded tools into BI4HelpGenerator when they are missing or stamped with
 * another version, resets the tmp/help folder and calls GenerateHTML. GenerateHTML fills
 * placeholders in an HTML template with JavaScript variables built from SQL query results and cube
 * and dimension files. It then loads the page into a WinForms WebBrowser and pumps messages until
 * the DocumentCompleted handler has run the page's Transform script and stored the output in
 * _HTML. That HTML is saved and converted to PDF by wkhtmltopdf, and progress is printed as
 * console lines.
 */
using Codaxy.WkHtmlToPdf;
using Newtonsoft.Json;
using System;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Windows.Forms;

namespace RenveRex
{
    public class HelpGenerator
    {
        #region Constants
        /// <summary>
        /// Each log line reads LogType.&lt;type&gt;:&lt;message&gt;, e.g. LogType.INFO:Generating
        /// html script...
        /// </summary>
        const string LOG_STRUCTURE = "LogType.{0}:{1}";
        /// <summary>
        /// Manifest resource name of the zip that ExtractLibs copies to ZIP_FILE_NAME and unpacks
        /// into the working directory.
        /// </summary>
        const string ZIP_PREREQUISITIES_RESOURCE = "RenveRex.HelpGenerator.BI4HelpGenerator.zip";
        const string ZIP_FILE_NAME = "BI4HelpGenerator.zip";
        const string DOC_DIR_NAME = "BI4HelpGenerator";
        /// <summary>
        /// Relative to the current directory, like the other paths here; it lies inside
        /// DOC_DIR_NAME, so deleting that folder on a version change removes it too.
        /// </summary>
        const string TMP_DIR = "BI4HelpGenerator/tmp/help";
        /// <summary>
        /// Returns one row holding three counts; TablesInfoJson sends it to the page.
        /// </summary>
        const string TABLES_INFO = "SELECT ( SELECT COUNT([DataSourceTableID])  FROM [setup].[DataSourceTable]) AS TotalTables, ( SELECT COUNT(DISTINCT [TableNameSql]) FROM [setup].[DataSourceTable]) AS UniqueTables, ( SELECT COUNT ([DataSourceColumnID])  FROM [setup].[DataSourceColumn]) AS TotalColumns ";
        const string TOTAL_TABLES = "SELECT COUNT([DataSourceTableID]) AS 'Total tables' FROM [setup].[DataSourceTable]";
        const string UNIQUE_TABLES = "SELECT DISTINCT COUNT ([TableNameSql]) AS 'Unique tables' FROM [setup].[DataSourceTable]";
        const string TOTAL_COLUMNS = "SELECT COUNT ([DataSourceColumnID]) as 'Total colums' FROM [setup].[DataSourceColumn]";
        const string COMPANIES = "SELECT TOP (1000) [CompanyID] ,[DataSourceID] ,[CompanyCode] ,[CompanyName] ,[CountryCode] ,[CountryName] ,[LocalCurrency] ,[AdditionalCurrency] FROM [setup].[Company]";

        const string DATA_SOURCES = "SELECT [DataSourceID] ,[ServerName] ,[DatabaseName] ,[Version] FROM [setup].[DataSource]";
        const string DIMENSIONS_OVERVIEW = "SELECT [CompanyID] ,[DimensionID] ,[DimensionCode] FROM [setup].[Dimension]";
        /// <summary>
        /// Takes the 30 slowest entries from the latest day in setup.ExecutionLog; the /1000
        /// matches the seconds alias, which TopProcsJson later renames to ExecutionTime.
        /// </summary>
        const string TOP_PROC_BY_EXECUTION_TIME = "DECLARE @LastDateProcess DATE = (SELECT MAX(CAST(ExecutionStart AS DATE)) FROM setup.ExecutionLog) " +
            "SELECT TOP 30 StoredProcedureName + ' ' + ISNULL(StoredProcedureParams,''), " +
            "FORMAT(CAST(ExecutionStart AS DATE), 'dd MMMM yyyy', 'en-us') AS ExecutionStart, " +
            "ExecutionTime/1000 AS 'Execution Time (sec)', RowsInserted, RowsDeleted, RowsUpdated " +
            "FROM setup.ExecutionLog WHERE CAST(ExecutionStart AS DATE) = @LastDateProcess ORDER BY ExecutionTime DESC";
        const string INSTANCE_DETAILS = "select * from setup.Instance";
        /// <summary>
        /// TopTablesJson replaces #CNT# with the configured count. Sizes come from page counts:
        /// pages * 8.0 / 1024 turns 8 KB pages into MB, e.g. 1280 pages give 10 MB. Rows are summed
        /// only for index_id &lt; 2 (heap or clustered index), so a table is not counted once per
        /// index. Index MB is used minus data, clamped at 0. System and internal tables are
        /// excluded, and the largest reserved space comes first.
        /// </summary>
        const string TOP_TABLES_SQL = "SELECT TOP #CNT# " +
            "a3.name AS 'Schema', " +
            "a2.name AS 'Table', " +
            "'# Records' = FORMAT(a1.rows,'#,#'), " +
            "'Reserved MB' = FORMAT(((a1.reserved )* 8.0 / 1024),'#,#'), " +
            "'Data MB' = FORMAT((a1.data * 8.0 / 1024),'N0'), " +
            "'Index MB' = FORMAT(((CASE WHEN (a1.used ) > a1.data THEN (a1.used ) - a1.data ELSE 0 END) * 8.0 / 1024),'N0'), " +
            "'Unused MB' = FORMAT(((CASE WHEN (a1.reserved ) > a1.used THEN (a1.reserved ) - a1.used ELSE 0 END) * 8.0 / 1024),'N0') FROM   " +
            "(   " +
              "SELECT ps.object_id, " +
                    "SUM ( CASE WHEN (ps.index_id < 2) THEN row_count    " +
                               "ELSE 0 END ) AS [rows], " +
                     "SUM (ps.reserved_page_count) AS reserved, " +
                     "SUM (CASE   " +
                              "WHEN (ps.index_id < 2) THEN (ps.in_row_data_page_count + ps.lob_used_page_count + ps.row_overflow_used_page_count) " +
                              "ELSE (ps.lob_used_page_count + ps.row_overflow_used_page_count) " +
                              "END ) AS data, " +
                     "SUM (ps.used_page_count) AS used " +
              "FROM sys.dm_db_partition_stats ps " +
              "GROUP BY ps.object_id " +
          ") AS a1 INNER JOIN sys.all_objects a2  " +
          "ON ( a1.object_id = a2.object_id ) INNER JOIN sys.schemas a3 " +
          "ON (a2.schema_id = a3.schema_id) WHERE a2.type <> N'S' and a2.type <> N'IT' order by a1.reserved desc";

        #endregion

        #region Internal fields
        /// <summary>
        /// Set once in Main and read by most properties; any of them used before Main runs would
        /// throw NullReferenceException.
        /// </summary>
        static ConfigData _config;
        /// <summary>
        /// Exit flag for the message loop in GenerateHTML, set by Browser_DocumentCompleted.
        /// </summary>
        static bool _isCompleted = false;
        /// <summary>
        /// Result of the page's Transform script; stays null if that call throws, and GeneratePDF
        /// then stops.
        /// </summary>
        static string _HTML;
        /// <summary>
        /// Created in GenerateHTML and read again in Browser_DocumentCompleted.
        /// </summary>
        static WebBrowser _browser;
        #endregion

        #region Properties
        static string JsFileName { get => Path.Combine(_config.RootDir, "json2html.min.js"); }
        static string VersionFile { get => Path.Combine(DOC_DIR_NAME, "version"); }
        static string CurrentVersion { get => Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        static string ShowCalculations { get => "var showCalculations=" + _config.ShowCalculations.ToString().ToLower() + ";"; }
        /// <summary>
        /// Emits a JavaScript assignment, not plain JSON. A count of 0 skips the query and sends an
        /// empty tables list. Otherwise the column aliases are rewritten as plain keys after
        /// conversion, e.g. "Reserved MB" becomes "Reserved".
        /// </summary>
        static string TopTablesJson
        {
            get
            {
                if (_config.TopTablesCnt == 0) return "var topTables=[ { \"tables\": [] } ]";
                return "var topTables=[ { \"tables\": " + Helpers.ConvertDataTableToString(_config.ConnectionString,
                    Regex.Replace(TOP_TABLES_SQL, "#CNT#", _config.TopTablesCnt.ToString())).
                    Replace("# Records", "Records").
                    Replace("Reserved MB", "Reserved").
                    Replace("Data MB", "Data").
                    Replace("Index MB", "Index").
                    Replace("Unused MB", "Unused") + " } ]";
            }
        }
        static string TopProcsJson
        {
            get
            {
                // When ShowTopProcs is false, the database is not queried and an empty procs list
                // is sent.
                if (_config.ShowTopProcs == true)
                {
                    return "var topProcs=[ { \"procs\": " + Helpers.ConvertDataTableToString(_config.ConnectionString, TOP_PROC_BY_EXECUTION_TIME).
                        Replace("Execution Time (sec)", "ExecutionTime") + " } ]";
                }
                else
                    return "var topProcs=[ { \"procs\": [] } ]";
            }
        }
        static string InstanceDetailsJson { get => "var instanceDetails=[ { \"instanceDetails\": " + Helpers.ConvertDataTableToString(_config.ConnectionString, INSTANCE_DETAILS) + " } ]"; }
        /// <summary>
        /// Assembled by hand rather than from a query. Server and database names go through
        /// JavaScriptStringEncode so quotes or backslashes cannot end the string literal early,
        /// while BI4Version is inserted unchanged.
        /// </summary>
        static string InstanceOverviewJson
        {
            get =>
                "var instanceOverview={ \"instanceOverview\": "
                + "{\"InstanceName\":\"" + HttpUtility.JavaScriptStringEncode(_config.ADDB) + "\","
                + "\"BI4Version\":\"" + _config.BI4Version + "\","
                + "\"DataWarehouseServer\":\"" + HttpUtility.JavaScriptStringEncode(_config.DWServer) + "\","
                + "\"DataWarehouseDatabase\":\"" + HttpUtility.JavaScriptStringEncode(_config.DWDB) + "\","
                + "\"AnalysisServer\":\"" + HttpUtility.JavaScriptStringEncode(_config.ADServer) + "\","
                + "\"AnalysisDatabase\":\"" + HttpUtility.JavaScriptStringEncode(_config.ADDB) + "\"}}";
        }
        static string DataSourcesJson { get => "var dataSources=[ { \"dataSources\": " + Helpers.ConvertDataTableToString(_config.ConnectionString, DATA_SOURCES) + " } ]"; }
        /// <summary>
        /// Wraps the configured count in a one-element array, e.g. 3 gives [{"Count":3}].
        /// </summary>
        static string VirtualCubesJson { get => "var virtualCubes=[ { \"virtualCubes\": [{\"Count\":" + _config.VirtualCubesCount.ToString() + "}] } ]"; }
        static string CompaniesJson { get => "var companies=[ { \"companies\": " + Helpers.ConvertDataTableToString(_config.ConnectionString, COMPANIES) + " } ]"; }
        static string DimensionsOverviewJson { get => "var dimensionsOverview=[ { \"dimensionsOverview\": " + Helpers.ConvertDataTableToString(_config.ConnectionString, DIMENSIONS_OVERVIEW) + " } ]"; }
        static string TablesInfoJson() { return "var tablesInfo=[ { \"tablesInfo\": " + Helpers.ConvertDataTableToString(_config.ConnectionString, TABLES_INFO) + " } ]"; }
        static string TemplateFileName { get => Path.Combine(_config.RootDir, _config.TemplateName); }
        static string ThemeFolderPath { get => Path.Combine(_config.RootDir, _config.CssTheme); }
        #endregion

        /// <summary>
        /// Required because the WinForms WebBrowser control used in GenerateHTML must run on a
        /// single-threaded apartment thread.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // args[0] must be base64 of UTF-8 JSON. With no argument this throws
            // IndexOutOfRangeException, and bad input raises a format or Json.NET exception;
            // neither is caught.
            _config = JsonConvert.DeserializeObject<ConfigData>(Encoding.UTF8.GetString(Convert.FromBase64String(args[0])));
            // The FINISH line carries the PDF path; string.Format prints both an empty and a null
            // result as an empty message, which marks failure.
            FireLog(LogType.FINISH, GeneratePDF());
        }

        static string GeneratePDF()
        {
            // Returns an empty result when extraction failed; ExtractLibs has already logged the
            // error.
            if (!ExtractLibs()) return string.Empty;

            FireLog(LogType.INFO, string.Format("Deleting {0} directory...", TMP_DIR));
            // Deletes only when CleanTmpDir is set, although the log line above is printed in
            // every case; CreateDirectory does nothing if the folder is still there.
            if (_config.CleanTmpDir && Directory.Exists(TMP_DIR))
                Directory.Delete(TMP_DIR, true);
            FireLog(LogType.INFO, string.Format("Creating {0} directory...", TMP_DIR));
            Directory.CreateDirectory(TMP_DIR);
            GenerateHTML();

            // Null means the Transform step failed.
            if (_HTML == null) return null;

            File.WriteAllText(Path.Combine(TMP_DIR, "Tmp.html"), _HTML);

            // Named from the current time to the second and placed in BI4HelpGenerator\tmp,
            // outside tmp/help, so the cleanup below does not remove it.
            var result = string.Format(@"BI4HelpGenerator\tmp\RenveRex_{0}.pdf", DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss"));

            // wkhtmltopdf reads the saved Tmp.html, so relative links in it resolve against
            // tmp/help, where InstallFiles put the theme and script.
            var pdfDocument = new PdfDocument() { Url = TMP_DIR + "\\Tmp.html" };
            // The bracketed names are wkhtmltopdf variables that it fills in on each page.
            pdfDocument.HeaderLeft = "[title]";
            pdfDocument.HeaderRight = "[date] [time]";
            pdfDocument.FooterCenter = "Page [page] of [topage]";

            // A timeout of int.MaxValue in effect lets the conversion run without a limit.
            PdfConvert.ConvertHtmlToPdf(pdfDocument,
                new PdfConvertEnvironment() { WkHtmlToPdfPath = Path.Combine(Environment.CurrentDirectory, DOC_DIR_NAME, "wkhtmltopdf.exe"), Timeout = int.MaxValue },
                new PdfOutput() { OutputFilePath = result });

            // Cleanup errors are ignored so the PDF path is still returned.
            try
            {
                if (_config.CleanTmpDir && Directory.Exists(TMP_DIR))
                    Directory.Delete(TMP_DIR, true);
            }
            catch { }
            return result;
        }
        /// <summary>
        /// Keeps DOC_DIR_NAME matched to the assembly version. An existing folder with no version
        /// file, or with a different version, is deleted and extracted again. Any exception is
        /// logged, using the inner exception's message when there is one, and the method returns
        /// false.
        /// </summary>
        static bool ExtractLibs()
        {
            try
            {
                if (Directory.Exists(DOC_DIR_NAME))
                {
                    if (!File.Exists(VersionFile) || File.ReadAllText(VersionFile) != CurrentVersion)
                    {
                        Directory.Delete(DOC_DIR_NAME, true);
                    }
                }
                if (!Directory.Exists(DOC_DIR_NAME))
                {
                    // GetManifestResourceStream returns null for an unknown name, which makes
                    // CopyStream throw into the catch below.
                    using (Stream saveDirStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(ZIP_PREREQUISITIES_RESOURCE))
                    {
                        using (var fileStream = File.Create(ZIP_FILE_NAME))
                        {
                            CopyStream(saveDirStream, fileStream);
                        }
                    }
                    using (ZipArchive archive = ZipFile.Open(ZIP_FILE_NAME, ZipArchiveMode.Read))
                    {
                        // Extracts into the working directory, so the archive's own layout has to
                        // create DOC_DIR_NAME, or writing VersionFile fails. ExtractToDirectory
                        // throws if a file it writes already exists.
                        archive.ExtractToDirectory(@".");
                    }
                    File.Delete(ZIP_FILE_NAME);
                    // The version stamp is written last, so a failure before it leaves no stamp
                    // and the next run deletes the folder and extracts again.
                    File.WriteAllText(VersionFile, CurrentVersion);
                }
                return true;
            }
            catch (Exception ex)
            {
                FireLog(LogType.ERROR, string.Format("Error : {0}", ex.InnerException != null && !string.IsNullOrEmpty(ex.InnerException.Message) ? ex.InnerException.Message : ex.Message));
            }
            return false;
        }
        /// <summary>
        /// Copies in 8 KB chunks until Read returns 0 at the end of the stream.
        /// </summary>
        static void CopyStream(Stream input, Stream output)
        {
            byte[] buffer = new byte[8192];
            int bytesRead;
            while ((bytesRead = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, bytesRead);
            }
        }
        private static void FireLog(LogType type, string message)
        {
            Console.WriteLine(string.Format(LOG_STRUCTURE, type.ToString(), message));
        }
        /// <summary>
        /// Copies the files into destDirName, overwriting existing ones, and recurses into
        /// subfolders when copySubDirs is true; a missing source throws DirectoryNotFoundException.
        /// </summary>
        static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs)
        {
            // Get the specified directory.
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);

            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException(
                    "Source directory does not exist or could not be found: "
                    + sourceDirName);
            }

            // Subfolders are listed before the destination is created, so a destination inside the
            // source is not copied into itself.
            DirectoryInfo[] dirs = dir.GetDirectories();

            // If the destination directory doesn't exist, create it.
            if (!Directory.Exists(destDirName))
                Directory.CreateDirectory(destDirName);

            // Get the files in the directory and copy them to the new location.
            FileInfo[] files = dir.GetFiles();
            foreach (FileInfo file in files)
                file.CopyTo(Path.Combine(destDirName, file.Name), true);

            // If copying subdirectories, copy them and their contents to new location.
            if (copySubDirs)
            {
                foreach (DirectoryInfo subdir in dirs)
                {
                    string temppath = Path.Combine(destDirName, subdir.Name);

                    DirectoryCopy(subdir.FullName, temppath, copySubDirs);
                }
            }
        }
        /// <summary>
        /// Each placeholder is replaced with script text. The properties that call Helpers run
        /// their queries when the chain reaches them, so one call runs every report query.
        /// </summary>
        static void GenerateHTML()
        {
            FireLog(LogType.INFO, "Generating html script...");
            // Creating the control depends on the STA thread set up by Main.
            _browser = new WebBrowser();
            string htmlTemplate = File.ReadAllText(TemplateFileName).
                Replace("#SHOW_CALCULATIONS#", ShowCalculations).
                Replace("#JS_SCRIPT#", JsFileName).
                Replace("#CSS_PATH#", _config.CssTheme).
                Replace("#TRANSLATION_ID#", _config.TranslationId).
                Replace("#TOP_TABLES#", TopTablesJson).
                Replace("#TOP_PROCS#", TopProcsJson).
                Replace("#CUBES#", GetCubes()).
                Replace("#DIMENSIONS#", GetDimensions()).
                Replace("#DATASOURCES#", DataSourcesJson).
                Replace("#COMPANIES#", CompaniesJson).
                Replace("#DIMENSIONS_OVERVIEW#", DimensionsOverviewJson).
                Replace("#TABLES_INFO#", TablesInfoJson()).
                Replace("#INSTANCE_DETAILS#", InstanceDetailsJson).
                Replace("#INSTANCE_OVERVIEW#", InstanceOverviewJson).
                Replace("#VIRTUAL_CUBES#", VirtualCubesJson);

            if (_config.SaveTempHtmlFileToDisk)
            {
                // Written into TMP_DIR, which GeneratePDF has just created; the GUID name keeps
                // saved copies from overwriting each other.
                var htmlFile = string.Format(@"BI4HelpGenerator/tmp/help\{0}.html", Guid.NewGuid().ToString());
                FireLog(LogType.INFO, "Saving html script to file system...");
                File.WriteAllText(htmlFile, htmlTemplate);
                FireLog(LogType.INFO, string.Format("Html script saved to {0}...", htmlFile.Replace('\\', '/')));
            }

            // Puts the CSS theme folder and json2html.min.js in TMP_DIR, next to the Tmp.html that
            // GeneratePDF writes later.
            InstallFiles();

            _browser.ScriptErrorsSuppressed = false;
            _browser.DocumentText = htmlTemplate;
            // Attaching the handler after DocumentText is set still works, because loading only
            // finishes while the loop below pumps messages.
            _browser.DocumentCompleted += Browser_DocumentCompleted;
            _isCompleted = false;
            // DoEvents lets the browser load the page and raise DocumentCompleted; without it the
            // flag would never change. The loop checks again every 100 ms.
            while (!_isCompleted)
            {
                Application.DoEvents();
                Thread.Sleep(100);
            }

        }
        static void InstallFiles()
        {
            DirectoryCopy(ThemeFolderPath, Path.Combine(TMP_DIR, _config.CssTheme), true);
            File.Copy(@"BI4HelpGenerator/json2html.min.js", Path.Combine(TMP_DIR, "json2html.min.js"), true);
        }
        static string GetCubes()
        {
            // Files with the tabular extension come first; the other extension is read only when
            // they yield no content. The result is wrapped as var cubes=[...], or var cubes=[];
            // when neither yields anything.
            string result = Helpers.GetFileContent(_config.DimCubeFiles, "*.bi4tabCube", ',', false);
            if (string.IsNullOrEmpty(result))
                result = Helpers.GetFileContent(_config.DimCubeFiles, "*.bi4cube", ',', false);
            if (string.IsNullOrEmpty(result))
                return "var cubes=[];";
            else
                return string.Format("var cubes=[{0}]", result);
        }
        static string GetDimensions()
        {
            // Same fallback order and wrapping as GetCubes, for dimension files.
            string result = Helpers.GetFileContent(_config.DimCubeFiles, "*.bi4tabDim", ',', false);
            if (string.IsNullOrEmpty(result))
                result = Helpers.GetFileContent(_config.DimCubeFiles, "*.bi4dim", ',', false);
            if (string.IsNullOrEmpty(result))
                return "var dimensions=[];";
            else
                return string.Format("var dimensions=[{0}]", result);
        }
        static void Window_Error(object sender, HtmlElementErrorEventArgs e)
        {
            // Setting Handled stops the browser from showing its script error dialog; the message
            // and line number are logged instead.
            e.Handled = true;
            FireLog(LogType.ERROR, "HTML error " + Environment.NewLine +
                    $"Message: {e.Description} " + Environment.NewLine +
                    $"Line number: {e.LineNumber} " + Environment.NewLine);
        }
        /// <summary>
        /// Calls the page's Transform function with two flags, whether the slowest procedures are
        /// shown and whether top tables are shown, and keeps its string result. _isCompleted is set
        /// after the try/catch, so the loop in GenerateHTML also ends on failure.
        /// </summary>
        static void Browser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            try
            {
                ((WebBrowser)sender).Document.Window.Error += new HtmlElementErrorEventHandler(Window_Error);
                FireLog(LogType.INFO, "Building documentation....");
                // A null return from InvokeScript makes ToString throw; the catch logs it and
                // _HTML stays null.
                _HTML = _browser.Document.InvokeScript("Transform",
                new object[] { _config.ShowTopProcs, _config.TopTablesCnt > 0 }).ToString();
                FireLog(LogType.INFO, "Documentation built....");
            }
            catch (Exception ex)
            {
                FireLog(LogType.ERROR, string.Format("Error : {0}", ex.InnerException != null && !string.IsNullOrEmpty(ex.InnerException.Message) ? ex.InnerException.Message : ex.Message));
            }
            _isCompleted = true;

        }
    }
}
