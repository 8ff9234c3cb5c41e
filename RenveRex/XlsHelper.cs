/*
 * Rewrites the server and catalog in the external pivot-cache connection strings of an Excel
 * workbook through Excel automation. ChangeExcelConnString opens the file in a hidden Excel
 * instance, walks its pivot caches via GetPivotCaches and picks the target values by workbook
 * connection name. It then splices those values in with replaceString, saves, quits and releases
 * the COM application. GetQueryTables and AreDicEqual are not used on that path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.OleDb;
using System.Data;
using System.Runtime.InteropServices;
using System.Data.SqlClient;
using System.Threading;
using System.Windows.Forms;

using Excel = Microsoft.Office.Interop.Excel;

namespace RenveRex
{
    public class XlsHelper
    {
        /// <summary>
        /// Returns true only when the whole run completes; any failure quits Excel and is rethrown
        /// as a new Exception carrying just the original message, so callers never see false.
        /// Connection names are matched case-insensitively: "01 OLD version" gets the old server
        /// and catalog only when refreshBothConnections is true, "02 NEW version" always gets the
        /// new ones, and other names are left alone.
        /// </summary>
        public static bool ChangeExcelConnString(string _OldSrvName, string _OldCatalog, string _newSrvName, string _newCatalog, string fileName, bool refreshBothConnections = true)
        {
            Excel.Application excelFile = null;
            try
            {
                //open excel file
                excelFile = new Excel.Application();
                excelFile.Visible = false;
                excelFile.Workbooks.Open(fileName, 0, false, 5, "", "", true, Excel.XlPlatform.xlWindows, "\t", true, false, 0, true, 1, 0);



                    var sheets = excelFile.Sheets.OfType<Excel.Worksheet>();
                    // Both sequences are lazy, so the pivot caches are read while the loop runs,
                    // and the workbook list is enumerated again for saving.
                    var workbooks = excelFile.Workbooks.Cast<Excel.Workbook>();
                    var pivotCaches = workbooks.SelectMany(w => GetPivotCaches(w));
                    foreach (var pivotCache in pivotCaches)
                    {
                        // Reading the connection name needs a workbook connection, so a pivot
                        // cache built on a worksheet range or other local source is skipped.
                        if (pivotCache.SourceType != Excel.XlPivotTableSourceType.xlExternal)
                        {
                            continue;
                        }
                        string type = pivotCache.WorkbookConnection._Default;

                        if (refreshBothConnections)
                        {
                            if (type.ToUpper() == "01 OLD version".ToUpper())
                            {
                                pivotCache.Connection = replaceString(_OldSrvName, _OldCatalog, Convert.ToString(pivotCache.Connection));
                            }
                        }
                        if (type.ToUpper() == "02 NEW version".ToUpper())
                        {
                            pivotCache.Connection = replaceString(_newSrvName, _newCatalog, Convert.ToString(pivotCache.Connection));
                        }
                    }
   

                // Without Save the rewritten strings would be discarded when Excel quits.
                foreach (var workbook in workbooks)
                {
                    workbook.Save();
                }



                excelFile.Quit();

                ReleaseExcelObject(excelFile);

                // Blocks the calling thread for 13 seconds after Excel is told to quit, before
                // returning true.
                Thread.Sleep(13000);

            }
            catch (Exception ex)
            {
                // Null when the Application constructor itself failed, leaving no instance to
                // quit.
                if (excelFile != null)
                {
                    excelFile.Quit();
                }

                throw new Exception(ex.Message);

            }

            return true;

        }

        /// <summary>
        /// Expects Initial Catalog= before ;Data Source=, and ;MDX Compatibility= after the Data
        /// Source value; a missing marker makes IndexOf return -1 and Remove throw. With NewSrv and
        /// NewDb, "Initial Catalog=OldDb;Data Source=OldSrv;MDX Compatibility=1" becomes "Initial
        /// Catalog=NewDb;Data Source=NewSrv;MDX Compatibility=1".
        /// </summary>
        private static string replaceString(string _newDataSourceName, string _newInitialCatalogName, string connectionString)
        {
            string Data_Catalog = "Initial Catalog=";
            string DBInf = ";Data Source=";
            string oldConnectionString = "Data Source=";
            string MDX = ";MDX Compatibility=";

            int strPos1 = 0;
            int strPos2 = 0;
            int strPos3 = 0;
            int strPos4 = 0;

            strPos1 = connectionString.IndexOf(Data_Catalog);
            strPos1 = strPos1 + Data_Catalog.Length;
            strPos2 = connectionString.IndexOf(DBInf);

            connectionString = connectionString.Remove(strPos1, strPos2 - strPos1);
            connectionString = connectionString.Insert(strPos1, _newInitialCatalogName);


            // Positions are searched again only after the catalog edit, because that edit shifts
            // everything behind it.
            strPos3 = connectionString.IndexOf(oldConnectionString);
            strPos3 = strPos3 + oldConnectionString.Length;
            strPos4 = connectionString.IndexOf(MDX);

            connectionString = connectionString.Remove(strPos3, strPos4 - strPos3);
            connectionString = connectionString.Insert(strPos3, _newDataSourceName);

            return connectionString;
        }


        /// <summary>
        /// Wraps the untyped COM collection as a typed lazy sequence, fetching each cache only as
        /// the caller enumerates.
        /// </summary>
        public static IEnumerable<Excel.PivotCache> GetPivotCaches(Excel.Workbook workbook)
        {
            foreach (Excel.PivotCache pivotCache in workbook.PivotCaches())
                yield return pivotCache;
        }
        public static IEnumerable<Excel.QueryTable> GetQueryTables(Excel.Worksheet worksheet)
        {
            foreach (Excel.QueryTable queryTable in worksheet.QueryTables)
                yield return queryTable;
        }

        public static void ReleaseExcelObject(object obj)
        {
            try
            {
                Marshal.ReleaseComObject(obj);
                obj = null;
            }
            catch (Exception ex)
            {
                obj = null;
                throw new Exception(ex.Message);
            }
            finally
            {
                // Forces a garbage collection whether or not the release succeeded.
                GC.Collect();
            }
        }

        /// <summary>
        /// True when both hold the same number of keys and every key of the first maps to an equal
        /// value in the second, which with equal counts means identical key sets. {a:1,b:2} and
        /// {b:2,a:1} are equal; {a:1} and {a:2} are not.
        /// </summary>
        public static bool AreDicEqual(IDictionary<string, int> DWHInfo1, IDictionary<string, int> DWHInfo2)
        {
            
               return DWHInfo1.Keys.Count == DWHInfo2.Keys.Count
                && DWHInfo1.Keys.All(k => DWHInfo2.ContainsKey(k) && object.Equals(DWHInfo2[k], DWHInfo1[k]));

        }
    }
}
