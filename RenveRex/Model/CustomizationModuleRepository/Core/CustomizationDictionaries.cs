/*
 * Static lookup tables that translate between type vocabularies. They map a MeasureOperation to an
 * Analysis Services aggregation function, SQL Server column type names to OLE DB and Tabular data
 * types, metadata field types to SQL type names, and Windows locale IDs to display names. The
 * tables chain: a metadata type becomes a SQL type name, which can then be looked up in the fact
 * or dimension tables. Every key is a lowercase string compared with the default case-sensitive
 * comparer, so "NVarChar" misses. The indexer throws KeyNotFoundException for an absent key, while
 * TryGetValue returns false. Each field is static, so every table is one shared instance for the
 * whole process.
 */
using RenveRex.Model.Enums;
using Microsoft.AnalysisServices;
using System;
using System.Collections.Generic;
using System.Data.OleDb;

namespace RenveRex.Model.CustomizationModuleRepository.Core
{
    using Tabular = global::Microsoft.AnalysisServices.Tabular;

    /// <summary>
    /// Declares only static fields and no instance members, so callers reach the tables through the
    /// type name.
    /// </summary>
    public class CustomizationDictionaries
    {
        /// <summary>
        /// Pairs each of the twelve listed MeasureOperation values with the AggregationFunction of
        /// the same name, e.g. MeasureOperation.DistinctCount gives
        /// AggregationFunction.DistinctCount. A MeasureOperation value not listed here has no
        /// entry, so indexing with it throws.
        /// </summary>
        public static Dictionary<MeasureOperation, AggregationFunction> MeasureAggregationsDictionary = new Dictionary<MeasureOperation, AggregationFunction>()
        {
            {MeasureOperation.SUM, AggregationFunction.Sum},
            {MeasureOperation.MAX, AggregationFunction.Max},
            {MeasureOperation.MIN, AggregationFunction.Min},
            {MeasureOperation.DistinctCount, AggregationFunction.DistinctCount},
            {MeasureOperation.Count, AggregationFunction.Count},
            {MeasureOperation.None, AggregationFunction.None},
            {MeasureOperation.ByAccount, AggregationFunction.ByAccount},
            {MeasureOperation.AverageOfChildren, AggregationFunction.AverageOfChildren},
            {MeasureOperation.FirstChild, AggregationFunction.FirstChild},
            {MeasureOperation.LastChild, AggregationFunction.LastChild},
            {MeasureOperation.FirstNonEmpty, AggregationFunction.FirstNonEmpty},
            {MeasureOperation.LastNonEmpty, AggregationFunction.LastNonEmpty}
        };

        /// <summary>
        /// Maps a SQL type name to an OleDbType for fact columns. The integer types keep their
        /// width, with "int" and "big" both giving Integer. All exact and approximate numerics,
        /// including "money" and "decimal", collapse to Double. All date and time types, including
        /// "time" and "datetimeoffset", give Date, and all character types, narrow or wide, give
        /// WChar. There is no "bit", "image" or "varbinary" key, so those names are not found here.
        /// </summary>
        public static Dictionary<String, OleDbType> FactSqlToOleDbDataTypeTransformations = new Dictionary<string, OleDbType>() 
        {
        { "big", OleDbType.Integer },
        { "int", OleDbType.Integer},
        { "tinyint", OleDbType.UnsignedTinyInt},
        { "bigint", OleDbType.BigInt},
        { "smallint", OleDbType.SmallInt},
        { "decimal", OleDbType.Double},
        { "numeric", OleDbType.Double},
        { "smallmoney", OleDbType.Double},
        { "money", OleDbType.Double},
        { "float", OleDbType.Double},
        { "real", OleDbType.Double},
        { "datetime", OleDbType.Date},
        { "smalldatetime", OleDbType.Date},
        { "date", OleDbType.Date},
        { "time", OleDbType.Date},
        { "datetimeoffset", OleDbType.Date},
        { "datetime2", OleDbType.Date},
        { "char", OleDbType.WChar},
        { "varchar", OleDbType.WChar},
        { "text", OleDbType.WChar},
        { "nchar", OleDbType.WChar},
        { "nvarchar", OleDbType.WChar},
        { "ntext", OleDbType.WChar}
        };

        /// <summary>
        /// Matches the fact table except for one extra leading entry, "bit" to Boolean. That entry
        /// is the only difference, so a bit column maps for dimensions but not for facts.
        /// </summary>
        public static Dictionary<String, OleDbType> DimSqlToOleDbDataTypeTransformations = new Dictionary<string, OleDbType>()
        {
        { "bit", OleDbType.Boolean },
        { "big", OleDbType.Integer },
        { "int", OleDbType.Integer},
        { "tinyint", OleDbType.UnsignedTinyInt},
        { "bigint", OleDbType.BigInt},
        { "smallint", OleDbType.SmallInt},
        { "decimal", OleDbType.Double},
        { "numeric", OleDbType.Double},
        { "smallmoney", OleDbType.Double},
        { "money", OleDbType.Double},
        { "float", OleDbType.Double},
        { "real", OleDbType.Double},
        { "datetime", OleDbType.Date},
        { "smalldatetime", OleDbType.Date},
        { "date", OleDbType.Date},
        { "time", OleDbType.Date},
        { "datetimeoffset", OleDbType.Date},
        { "datetime2", OleDbType.Date},
        { "char", OleDbType.WChar},
        { "varchar", OleDbType.WChar},
        { "text", OleDbType.WChar},
        { "nchar", OleDbType.WChar},
        { "nvarchar", OleDbType.WChar},
        { "ntext", OleDbType.WChar}
        };

        /// <summary>
        /// Maps a SQL type name to a Tabular.DataType for fact columns. Unlike the OLE DB tables,
        /// every integer width widens to Int64, exact numerics stay Decimal, and only "float" and
        /// "real" give Double. For example, "smallmoney" yields Double in the OLE DB table but
        /// Decimal here, and "tinyint" yields UnsignedTinyInt there but Int64 here. This table also
        /// maps "image" and "varbinary" to Binary, which the OLE DB tables lack, and it has no
        /// "bit" key.
        /// </summary>
        public static Dictionary<String, Tabular.DataType> FactSqlToTabularDataTypeTransformations = new Dictionary<string, Tabular.DataType>()
        {        
        { "big", Tabular.DataType.Int64 },
        { "int", Tabular.DataType.Int64},
        { "tinyint", Tabular.DataType.Int64},
        { "bigint", Tabular.DataType.Int64},
        { "smallint", Tabular.DataType.Int64},
        { "decimal", Tabular.DataType.Decimal},
        { "numeric", Tabular.DataType.Decimal},
        { "smallmoney", Tabular.DataType.Decimal},
        { "money", Tabular.DataType.Decimal},
        { "float", Tabular.DataType.Double},
        { "real", Tabular.DataType.Double},
        { "datetime", Tabular.DataType.DateTime},
        { "smalldatetime", Tabular.DataType.DateTime},
        { "date", Tabular.DataType.DateTime},
        { "time", Tabular.DataType.DateTime},
        { "datetimeoffset", Tabular.DataType.DateTime},
        { "datetime2", Tabular.DataType.DateTime},
        { "char", Tabular.DataType.String},
        { "varchar", Tabular.DataType.String},
        { "text", Tabular.DataType.String},
        { "nchar", Tabular.DataType.String},
        { "nvarchar", Tabular.DataType.String},
        { "ntext", Tabular.DataType.String},
        { "image", Tabular.DataType.Binary},
        { "varbinary", Tabular.DataType.Binary}
        };

        /// <summary>
        /// Dimension variant of the Tabular table. It is identical to the fact version apart from
        /// the added "bit" to Boolean entry, so a bit column resolves here but not there.
        /// </summary>
        public static Dictionary<String, Tabular.DataType> DimSqlToTabularDataTypeTransformations = new Dictionary<string, Tabular.DataType>()
        {
        { "bit", Tabular.DataType.Boolean },
        { "big", Tabular.DataType.Int64 },
        { "int", Tabular.DataType.Int64},
        { "tinyint", Tabular.DataType.Int64},
        { "bigint", Tabular.DataType.Int64},
        { "smallint", Tabular.DataType.Int64},
        { "decimal", Tabular.DataType.Decimal},
        { "numeric", Tabular.DataType.Decimal},
        { "smallmoney", Tabular.DataType.Decimal},
        { "money", Tabular.DataType.Decimal},
        { "float", Tabular.DataType.Double},
        { "real", Tabular.DataType.Double},
        { "datetime", Tabular.DataType.DateTime},
        { "smalldatetime", Tabular.DataType.DateTime},
        { "date", Tabular.DataType.DateTime},
        { "time", Tabular.DataType.DateTime},
        { "datetimeoffset", Tabular.DataType.DateTime},
        { "datetime2", Tabular.DataType.DateTime},
        { "char", Tabular.DataType.String},
        { "varchar", Tabular.DataType.String},
        { "text", Tabular.DataType.String},
        { "nchar", Tabular.DataType.String},
        { "nvarchar", Tabular.DataType.String},
        { "ntext", Tabular.DataType.String},
        { "image", Tabular.DataType.Binary},
        { "varbinary", Tabular.DataType.Binary}
        };

        /// <summary>
        /// Maps a metadata field type name to a SQL Server type name, and those outputs can be
        /// looked up in the tables above. Traced through: "boolean" gives "bit", found only in the
        /// two dimension tables; "blob", "media" and "mediaset" give "image", found only in the two
        /// Tabular tables; "guid" gives "uniqueidentifier", which none of the four tables contains.
        /// Several inputs share one output, e.g. "date", "time" and "datetime2" all give
        /// "datetime", and "text", "code" and "dateformula" all give "nvarchar".
        /// </summary>
        public static Dictionary<String, String> MetadataToSqlColumnDataTypeTransformations = new Dictionary<string, string>()
        {
            { "recordid", "varbinary" },
            { "guid", "uniqueidentifier" },


            { "option", "int" },
            { "biginteger", "bigint" },
            { "tablefilter", "varbinary" },
            { "decimal", "decimal" },
            { "text", "nvarchar" },
            { "duration", "bigint" },
            { "mediaset", "image" },
            { "dateformula", "nvarchar" },
            { "datetime", "datetime" },
            { "datetime2", "datetime" },
            { "time", "datetime" },
            { "blob", "image" },
            { "media", "image" },
            { "date", "datetime" },
            { "code", "nvarchar" },
            { "integer", "int" },
            { "boolean", "bit" }
        };

        /// <summary>
        /// Maps a Windows locale identifier (LCID) to an English display label, e.g. 1033 gives
        /// "English (Default)" and 3082 gives "Spanish - Modern Sort (Default)". Only the listed
        /// IDs have entries. The values are display text, not culture names of the kind CultureInfo
        /// accepts.
        /// </summary>
        public static Dictionary<Int32, string> MicrosoftLocaleIdValues = new Dictionary<int, string>()
        {
          { 1078, "Afrikaans" },
          { 1052, "Albanian" },
          { 5121, "Arabic (Algeria)" },
          { 15361, "Arabic (Bahrain)" },
          { 3073, "Arabic (Egypt)" },
          { 2049, "Arabic (Iraq)" },
          { 11265, "Arabic (Jordan)" },
          { 13313, "Arabic (Kuwait)" },
          { 12289, "Arabic (Lebanon)" },
          { 4097, "Arabic (Libya)" },
          { 6145, "Arabic (Morocco)" },
          { 8193, "Arabic (Oman)" },
          { 16385, "Arabic (Qatar)" },
          { 1025, "Arabic (Saudi Arabia)" },
          { 10241, "Arabic (Syria)" },
          { 7169, "Arabic (Tunisia)" },
          { 14337, "Arabic (U.A.E.)" },
          { 9217, "Arabic (Yemen)" },
          { 1067, "Armenian" },
          { 2092, "Azeri (Cyrillic)" },
          { 1068, "Azeri (Latin)" },
          { 1069, "Basque" },
          { 1059, "Belarusian" },
          { 1026, "Bulgaria" },
          { 1027, "Catalan" },
          { 3076, "Chinese (Hong Kong S.A.R.)" },
          { 5124, "Chinese (Macau S.A.R.)" },
          { 2052, "Chinese (Default Chinese-Simplified)" },
          { 4100, "Chinese (Singapore)" },
          { 1028, "Chinese (Taiwan)" },
          { 1050, "Croatian" },
          { 1029, "Czech" },
          { 1030, "Danish" },
          { 1125, "Divehi" },
          { 2067, "Dutch (Belgium)" },
          { 1043, "Dutch (Netherlands)" },
          { 3081, "English (Australia)" },
          { 10249, "English (Belize)" },
          { 4105, "English (Canada)" },
          { 9225, "English (Caribbean)" },
          { 6153, "English (Ireland)" },
          { 8201, "English (Jamaica)" },
          { 5129, "English (New Zealand)" },
          { 13321, "English (Republic of the Philippines)" },
          { 7177, "English (South Africa)" },
          { 11273, "English (Trinidad and Tobago)" },
          { 2057, "English (United Kingdom)" },
          { 1033, "English (Default)" },
          { 12297, "English (Zimbabwe)" },
          { 1061, "Estonian" },
          { 1080, "Faroese" },
          { 1065, "Farsi" },
          { 1035, "Finnish" },
          { 2060, "French (Belgium)" },
          { 3084, "French (Canada)" },
          { 1036, "French (Default)" },
          { 5132, "French (Luxembourg)" },
          { 6156, "French (Principality of Monaco)" },
          { 4108, "French (Switzerland)" },
          { 1071, "FYRO Macedonian" },
          { 1110, "Galician" },
          { 1079, "Georgian" },
          { 3079, "German (Austria)" },
          { 1031, "German (Default)" },
          { 5127, "German (Liechtenstein)" },
          { 4103, "German (Luxembourg)" },
          { 2055, "German (Switzerland)" },
          { 1032, "Greek" },
          { 1095, "Gujarati" },
          { 1037, "Hebrew" },
          { 1038, "Hungarian" },
          { 1039, "Icelandic" },
          { 1057, "Indonesian" },
          { 1040, "Italian (Default)" },
          { 2064, "Italian (Switzerland)" },
          { 1041, "Japanese" },
          { 1099, "Kannada" },
          { 1087, "Kazakh" },
          { 1111, "Konkani" },
          { 1042, "Korean" },
          { 1088, "Kyrgyz" },
          { 1062, "Latvian" },
          { 1063, "Lithuanian" },
          { 2110, "Malay (Brunei Darussalam)" },
          { 1086, "Malay (Malaysia)" },
          { 1102, "Marathi" },
          { 1104, "Mongolian" },
          { 1044, "Norwegian (Bokmål)" },
          { 2068, "Norwegian (Nynorsk)" },
          { 1045, "Polish" },
          { 1046, "Portuguese (Brazil)" },
          { 2070, "Portuguese (Portugal)" },
          { 1094, "Punjabi" },
          { 1048, "Romanian" },
          { 1049, "Russian" },
          { 1103, "Sanskrit" },
          { 3098, "Serbian (Cyrillic)" },
          { 2074, "Serbian (Latin)" },
          { 1051, "Slovak" },
          { 1060, "Slovenian" },
          { 11274, "Spanish (Argentina)" },
          { 16394, "Spanish (Bolivia)" },
          { 13322, "Spanish (Chile)" },
          { 9226, "Spanish (Colombia)" },
          { 5130, "Spanish (Costa Rica)" },
          { 7178, "Spanish (Dominican Republic)" },
          { 12298, "Spanish (Ecuador)" },
          { 17418, "Spanish (El Salvador)" },
          { 4106, "Spanish (Guatemala)" },
          { 18442, "Spanish (Honduras)" },
          { 2058, "Spanish (Mexico)" },
          { 19466, "Spanish (Nicaragua)" },
          { 6154, "Spanish (Panama)" },
          { 15370, "Spanish (Paraguay)" },
          { 10250, "Spanish (Peru)" },
          { 20490, "Spanish (Puerto Rico)" },
          { 1034, "Spanish (Spain)" },
          { 14346, "Spanish (Uruguay)" },
          { 8202, "Spanish (Venezuela)" },
          { 3082, "Spanish - Modern Sort (Default)" },
          { 1089, "Swahili" },
          { 2077, "Swedish (Finland)" },
          { 1053, "Swedish (Sweden)" },
          { 1114, "Syriac" },
          { 1097, "Tamil" },
          { 1092, "Tatar" },
          { 1098, "Telugu" },
          { 1054, "Thai" },
          { 1055, "Turkish" },
          { 1058, "Ukrainian" },
          { 1056, "Urdu" },
          { 2115, "Uzbek (Cyrillic)" },
          { 1091, "Uzbek (Latin)" },
          { 1066, "Vietnamese" },
          { 1106, "Welsh" },
     };
    }
}
