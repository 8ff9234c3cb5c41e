/*
 * Holds static helpers for the cube wizard. They clean names for analytical and SQL use, map
 * aggregation keywords to Analysis Services AggregationFunction values, and map SQL type names to
 * OleDbType. They also add the standard stage columns to a table and copy translations onto an
 * object. All the lookups go through the dictionaries below with the default case-sensitive
 * comparer, so a key must match exactly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AnalysisServices;
using System.Data.OleDb;
using RenveRex.Utility;

namespace RenveRex.Common.ViewModel.CubeWizard.ModuleRepository
{
    public static class Utils
    {
        /// <summary>
        /// Names that get swapped for a replacement: "Name" becomes "Name1", while "name" is left
        /// as it is.
        /// </summary>
        public static Dictionary<string, string> ReservedWords = new Dictionary<string, string>()
        {   
            { "Name", "Name1" },
        };

        /// <summary>
        /// Keys are upper-case keywords; GetOperation returns the enum's default value for any key
        /// not listed here.
        /// </summary>
        public static Dictionary<string, AggregationFunction> Operations = new Dictionary<string, AggregationFunction>()
        {
            { "SUM", AggregationFunction.Sum },
            { "MAX", AggregationFunction.Max },
            { "MIN", AggregationFunction.Min },
            { "COUNT", AggregationFunction.Count },
            { "DISTINCT COUNT", AggregationFunction.DistinctCount },
            { "NONE", AggregationFunction.None },            
            { "AVG", AggregationFunction.AverageOfChildren },
            { "FIRST", AggregationFunction.FirstChild },
            { "LAST", AggregationFunction.LastChild},
            { "BY ACCOUNT", AggregationFunction.ByAccount },
            { "FIRST NON EMPTY", AggregationFunction.FirstNonEmpty },
            { "LAST NON EMPTY", AggregationFunction.LastNonEmpty }
            
        };
        
        /// <summary>
        /// Hands the listed punctuation set and an empty replacement to ReplaceCharacters. It then
        /// applies the reserved-word swap to the result.
        /// </summary>
        public static string AnaliticalName(string name)
        {
            return CheckReservedWords(name.ReplaceCharacters(".,;'`:/\\*|?\"&%$!+=()[]{}<>", ""));
        }

        public static string CheckReservedWords(string name)
        {
            string value;
            if (!ReservedWords.TryGetValue(name, out value))
                value = name;
            return value;
        }
        public static string SqlName(string name)
        {
            return name.LettersOnly(true);
        }

        /// <summary>
        /// Adds CompanyID, DataSourceID and StageTimestamp only when no column of that name exists,
        /// so a second call adds nothing. The first two are also added to an existing primary key,
        /// but StageTimestamp is not. isprimary and use go onto the column flags of all three.
        /// </summary>
        public static void AddDummyColumns(StageTable stageTable, bool isprimary=true, bool use = true)
        {
            if (!stageTable.Columns.Select(x => x.Name).Contains("CompanyID"))
            {
                var dummy = new StageColumn(null) { Name = "CompanyID", Type = "int", isNull = false, Use = use, IsPrimary = isprimary, ObjectType = "Primary key" };
                stageTable.Add(dummy);

                if (stageTable.PrimaryKey != null && !stageTable.PrimaryKey.Columns.Select(x => x.Name).Contains("CompanyID"))
                    stageTable.PrimaryKey.Columns.Add(dummy);
            }

            if (!stageTable.Columns.Select(x => x.Name).Contains("DataSourceID"))
            {
                var dummy = new StageColumn(null) { Name = "DataSourceID", Type = "int", isNull = false, Use = use, IsPrimary = isprimary, ObjectType = "Primary key" };
                stageTable.Add(dummy);

                if (stageTable.PrimaryKey != null && !stageTable.PrimaryKey.Columns.Select(x => x.Name).Contains("DataSourceID"))
                    stageTable.PrimaryKey.Columns.Add(dummy);
            }

            if (!stageTable.Columns.Select(x => x.Name).Contains("StageTimestamp"))
            {
                var dummy = new StageColumn(null) { Name = "StageTimestamp", Type = "binary(8)", isNull = false, IsPrimary = isprimary, Use = use, ObjectType = "Primary key" };
                stageTable.Add(dummy);
            }
        }

        /// <summary>
        /// Keys are bare type names without a length or precision, so callers strip everything from
        /// "(" onward first.
        /// </summary>
        public static Dictionary<string, OleDbType> ColumnTransformations = new Dictionary<string, OleDbType>()
        {
            {"big", OleDbType.Integer},
            {"int", OleDbType.Integer},
            {"tinyint", OleDbType.Integer},
            {"bigint", OleDbType.BigInt},
            {"smallint", OleDbType.Integer},
            {"decimal", OleDbType.Double},
            {"numeric", OleDbType.Double},
            {"smallmoney",OleDbType.Double},
            {"money", OleDbType.Double},
            {"float", OleDbType.Double},
            {"real", OleDbType.Double},
            {"datetime", OleDbType.Date},
            {"smalldatetime", OleDbType.Date},
            {"date", OleDbType.Date},
            {"time", OleDbType.Date},
            {"datetimeoffset", OleDbType.Date},
            {"datetime2", OleDbType.Date},
            {"char", OleDbType.WChar},
            {"varchar", OleDbType.WChar},
            {"text", OleDbType.WChar},
            {"nchar", OleDbType.WChar},
            {"nvarchar", OleDbType.WChar},
            {"ntext", OleDbType.WChar}
        };

        /// <summary>
        /// Only the part before "(" is checked: "varchar(50)" becomes "varchar" and is accepted,
        /// while "uniqueidentifier" is not.
        /// </summary>
        public static bool CompatibleStageColumns(string type)
        {
            string typeOnly = (type.Split('('))[0];
            return ColumnTransformations.Keys.Contains(typeOnly);
        }

        public static OleDbType ConvertColumnType(string type)
        {
            string typeOnly = (type.Split('('))[0];

            OleDbType value;
            // Types that are not listed fall back to WChar, so this never fails on an unknown
            // name.
            if (!ColumnTransformations.TryGetValue(typeOnly, out value))
                value = OleDbType.WChar;

            return value;
        }

        public static AggregationFunction GetOperation(string operation)
        {
            AggregationFunction value;
            if (!Operations.TryGetValue(operation, out value))
                value = 0;
            return value;
        }

        /// <summary>
        /// dest is dynamic, so any object whose Translations member supports Clear and Add(int,
        /// string) works. A missing member fails only at run time. Empty values are skipped, and
        /// every other value passes through AnaliticalName before it is added.
        /// </summary>
        public static void AddTranslations(Dictionary<int, string> translations, dynamic dest, bool clean = false)
        {
            if (clean)
                dest.Translations.Clear();

            foreach (var item in translations)
            {
                if (item.Value == "") continue;
                dest.Translations.Add(item.Key, AnaliticalName(item.Value));
            }
        }
    }
}
