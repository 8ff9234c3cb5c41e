/*
 * Builds T-SQL text against an AX source database and the warehouse setup schema, and returns it
 * to the caller to run. Most methods read AX metadata or reference data: tables, columns and keys,
 * companies, countries, currencies, the date range and languages. The CRM methods produce scripts
 * that recreate the setup tables and the stage-load procedure. Database names go through
 * Identifier and string values through Literal before string.Format puts them into the text.
 * Version strings such as "3.0" or "6.0"/"6.2" choose which query variant is returned. Only the
 * longer VirtualCompany overload runs a query of its own, through the connector it is given.
 */
using System;

namespace RenveRex.SqlConnector
{
    /// <summary>
    /// Holds only static builders and no state, so each call stands alone and the order of calls
    /// does not matter to the class itself.
    /// </summary>
    public class AXSqlScripts
    {
        /// <summary>
        /// Doubles every closing bracket so the name can sit inside [..], e.g. "A]B" becomes "A]]B"
        /// and is written as [A]]B]. A null name stays null, and string.Format writes a null
        /// argument as empty text, giving "[]".
        /// </summary>
        internal static string Identifier(string name)
        {
            return name?.Replace("]", "]]");
        }

        /// <summary>
        /// Doubles every single quote so the value can sit between '..', e.g. "O'Neil" becomes
        /// "O''Neil". A null value stays null and is formatted as empty text.
        /// </summary>
        internal static string Literal(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Получение списка таблиц для применения
        /// </summary>
        /// <param name="databaseName"></param>
        /// <returns></returns>
        public static string TableCollection(string databaseName)
        {
            // Returns one row per column of each base table that has a table entry (FIELDID = 0)
            // and a matching column entry (FIELDID <> 0) in SQLDICTIONARY. Columns named timestamp
            // or CompanyID are excluded. varchar and nvarchar are both reported as nvarchar(n),
            // with -1 becoming MAX, e.g. varchar of length 60 gives 'nvarchar(60)'. decimal(32,16)
            // is rebuilt from precision and scale. PRIMARY_KEY is 1 when the column appears in a
            // PRIMARY KEY constraint. TABLETYPE is 2 when the table has a DATAAREAID field and 3
            // otherwise. Rows are ordered by schema, table and ordinal position.
            return string.Format(@"SELECT a.[TABLE_SCHEMA], a.[TABLE_NAME], b.[COLUMN_NAME],  [DATA_TYPE] = CASE 
 WHEN b.[DATA_TYPE] = 'varchar' THEN 'nvarchar(' + (CASE WHEN b.[CHARACTER_MAXIMUM_LENGTH] = -1 THEN 'MAX' ELSE CAST(b.[CHARACTER_MAXIMUM_LENGTH] AS nvarchar(4)) END)+')' 
 WHEN b.[DATA_TYPE] = 'nvarchar' THEN 'nvarchar(' + (CASE WHEN b.[CHARACTER_MAXIMUM_LENGTH] = -1 THEN 'MAX' ELSE CAST(b.[CHARACTER_MAXIMUM_LENGTH] AS nvarchar(4)) END)+')' 
 WHEN b.[DATA_TYPE] = 'decimal' THEN 'decimal(' + CAST(b.[NUMERIC_PRECISION] AS nvarchar(4)) + ',' + CAST(b.[NUMERIC_SCALE] AS nvarchar(4)) + ')' 
 WHEN b.[DATA_TYPE] = 'numeric' THEN 'numeric(' + CAST(b.[NUMERIC_PRECISION] AS nvarchar(4)) + ',' + CAST(b.[NUMERIC_SCALE] AS nvarchar(4)) + ')' 
 ELSE b.[DATA_TYPE] 
END,
PRIMARY_KEY = CASE WHEN c.[COLUMN_NAME] IS NULL THEN 0 ELSE 1 END, 
TABLEID = d.TABLEID, COLUMNID = e.FIELDID, TABLETYPE = f.TABLETYPE
FROM 
 [INFORMATION_SCHEMA].[TABLES] a 
 INNER JOIN 
 [INFORMATION_SCHEMA].[COLUMNS] b ON a.[TABLE_SCHEMA] = b.[TABLE_SCHEMA] AND a.[TABLE_NAME] = b.[TABLE_NAME] AND b.[COLUMN_NAME] <> 'timestamp' 
 LEFT OUTER JOIN 
 ( 
 SELECT a.[TABLE_SCHEMA], a.[TABLE_NAME], b.[COLUMN_NAME]
 FROM 
 [INFORMATION_SCHEMA].[TABLE_CONSTRAINTS] a 
 INNER JOIN [INFORMATION_SCHEMA].[KEY_COLUMN_USAGE] b ON a.[TABLE_NAME] = b.[TABLE_NAME] AND a.[CONSTRAINT_NAME] = b.[CONSTRAINT_NAME]
 WHERE a.[CONSTRAINT_TYPE] = 'PRIMARY KEY'
 ) c ON a.[TABLE_SCHEMA] = c.[TABLE_SCHEMA] AND a.[TABLE_NAME] = c.[TABLE_NAME] AND b.[COLUMN_NAME] = c.[COLUMN_NAME] 
 INNER JOIN [{0}].dbo.SQLDICTIONARY d ON 
 a.[TABLE_NAME] = d.SQLNAME AND d.FIELDID = 0 
 INNER JOIN [{0}].dbo.SQLDICTIONARY e ON d.TABLEID = e.TABLEID AND b.[COLUMN_NAME] = e.SQLNAME AND e.FIELDID <> 0 
 INNER JOIN (SELECT a.TABLEID, TABLETYPE = 2 FROM [{0}].dbo.SQLDICTIONARY a WHERE a.FIELDID = 0 AND EXISTS(
 SELECT b.TABLEID FROM [{0}].dbo.SQLDICTIONARY b WHERE b.NAME = 'DATAAREAID' AND a.TABLEID = b.TABLEID)
 UNION ALL SELECT a.TABLEID, TABLETYPE = 3 FROM [{0}].dbo.SQLDICTIONARY a WHERE a.FIELDID = 0 AND 
 NOT EXISTS( SELECT b.TABLEID FROM [{0}].dbo.SQLDICTIONARY b WHERE b.NAME = 'DATAAREAID' AND a.TABLEID = b.TABLEID)) f ON d.TABLEID = f.TABLEID
WHERE 
 a.[TABLE_TYPE] = 'BASE TABLE' AND b.COLUMN_NAME <> 'CompanyID'
ORDER BY a.[TABLE_SCHEMA], a.[TABLE_NAME], b.[ORDINAL_POSITION] ", Identifier(databaseName));
        }

        /// <summary>
        /// Получение XML-структуры таблиц для применения
        /// </summary>
        /// <param name="databaseName"></param>
        /// <returns></returns>
        public static string TableCollectionXml(string databaseName, string serverVersion, string dataSourceVersion)
        {
            // For server version "8.0" the XML is built with FOR XML EXPLICIT from one universal
            // table. Every other server version gets nested FOR XML PATH queries.
            if (serverVersion == "8.0")
            {
                // Each UNION ALL branch fills one level of the tree, and Tag/Parent link the
                // levels. Tag 1 is the root, 2 a table with its commonTable type, 3 the columns
                // wrapper, 4 each column, 5 the primaryKeys wrapper and 6 each key column. The
                // !hide columns exist only to order rows. NULLs sort first, so within one table
                // the order is: tag 2 (both hide values NULL), tag 3 (columns hide 0), tag 4 rows
                // by column name (hide 1), tag 5 (primaryKeys hide 0), then tag 6 (1). This puts
                // each child row after its parent row, which EXPLICIT requires.
                return string.Format(@" SELECT 1 AS Tag, NULL AS Parent, NULL AS [tables!1!table!element], 0 AS [tables!1!root!hide], 
 NULL AS [table!2!tableName!element], NULL AS [table!2!TableNameStage!element], NULL AS [table!2!tableSchema!element], 
 NULL AS [table!2!tableID!element], NULL AS [table!2!stageIndexes!element], NULL AS [table!2!columns!element], 
 NULL AS [columns!3!column!element], NULL AS [columns!3!empty!hide], 
 NULL AS [column!4!selected!element], NULL AS [column!4!columnName!element], 
 NULL AS [column!4!columnNameStage!element], NULL AS [column!4!columnDataType!element], 
 NULL AS [column!4!columnID!element], NULL AS [table!2!primaryKeys!element],	 
 NULL AS [primaryKeys!5!empty!hide], NULL AS [primaryKeyStage!6], NULL AS [table!2!commonTable!element] 
 UNION ALL SELECT 2 AS Tag, 1 AS Parent, NULL,1, a.[TABLE_NAME], NULL, a.[TABLE_SCHEMA], b.TABLEID, 
 NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, f.TABLETYPE 
 FROM [INFORMATION_SCHEMA].[TABLES] a INNER JOIN [{0}].dbo.SQLDICTIONARY b ON 
 a.[TABLE_NAME] = b.SQLNAME AND b.FIELDID = 0 
 INNER JOIN (SELECT a.TABLEID, TABLETYPE = 2 FROM [{0}].dbo.SQLDICTIONARY a WHERE 
 a.FIELDID = 0 AND EXISTS( SELECT b.TABLEID FROM [{0}].dbo.SQLDICTIONARY b WHERE b.NAME = 'DATAAREAID' AND a.TABLEID = b.TABLEID)
 UNION ALL SELECT a.TABLEID, TABLETYPE = 3 FROM	[{0}].dbo.SQLDICTIONARY a WHERE a.FIELDID = 0 AND 
 NOT EXISTS( SELECT b.TABLEID FROM [{0}].dbo.SQLDICTIONARY b WHERE b.NAME = 'DATAAREAID' AND a.TABLEID = b.TABLEID)
 ) f ON b.TABLEID = f.TABLEID WHERE 
 a.[TABLE_TYPE] = 'BASE TABLE'
 UNION ALL SELECT 3 AS Tag, 2 AS Parent, NULL, 	1, 	a.[TABLE_NAME], NULL, a.[TABLE_SCHEMA], b.TABLEID, NULL, NULL, NULL, 0, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 
 NULL, NULL FROM [INFORMATION_SCHEMA].[TABLES] a 
 INNER JOIN [{0}].dbo.SQLDICTIONARY b ON 
 a.[TABLE_NAME] = b.SQLNAME AND b.FIELDID = 0 
 WHERE 
 a.[TABLE_TYPE] = 'BASE TABLE'
 UNION ALL SELECT 4 AS Tag, 3 AS Parent, NULL, 1, a.[TABLE_NAME], NULL, a.[TABLE_SCHEMA], b.TABLEID, NULL, NULL, NULL, 1, 'false', c.[COLUMN_NAME], '', 
 [columnDataType] = CASE
 WHEN c.[DATA_TYPE] = 'varchar' THEN 'nvarchar(' + (CASE WHEN c.[CHARACTER_MAXIMUM_LENGTH] = -1 THEN 'MAX' ELSE CAST(c.[CHARACTER_MAXIMUM_LENGTH] AS nvarchar(4)) END)+')'  
 WHEN c.[DATA_TYPE] = 'nvarchar' THEN 'nvarchar(' + (CASE WHEN c.[CHARACTER_MAXIMUM_LENGTH] = -1 THEN 'MAX' ELSE CAST(c.[CHARACTER_MAXIMUM_LENGTH] AS nvarchar(4)) END)+')' 
 WHEN c.[DATA_TYPE] = 'decimal' THEN 'decimal(' + CAST(c.[NUMERIC_PRECISION] AS nvarchar(4)) + ',' + CAST(c.[NUMERIC_SCALE] AS nvarchar(4)) + ')'  
 WHEN c.[DATA_TYPE] = 'numeric' THEN 'numeric(' + CAST(c.[NUMERIC_PRECISION] AS nvarchar(4)) + ',' + CAST(c.[NUMERIC_SCALE] AS nvarchar(4)) + ')'  
 ELSE c.[DATA_TYPE] END, e.FIELDID, NULL, NULL, NULL, NULL
 FROM [INFORMATION_SCHEMA].[TABLES] a 
 INNER JOIN [{0}].dbo.SQLDICTIONARY b ON a.[TABLE_NAME] = b.SQLNAME AND b.FIELDID = 0 
 INNER JOIN [INFORMATION_SCHEMA].[COLUMNS] c ON a.[TABLE_NAME] = c.[TABLE_NAME]
 INNER JOIN [{0}].dbo.SQLDICTIONARY e ON b.TABLEID = e.TABLEID AND c.[COLUMN_NAME] = e.SQLNAME AND e.FIELDID <> 0 
 WHERE 
 a.[TABLE_TYPE] = 'BASE TABLE' AND a.[TABLE_SCHEMA] = c.[TABLE_SCHEMA] AND 
 a.[TABLE_NAME] = c.[TABLE_NAME] AND 
 c.[COLUMN_NAME] <> 'timestamp' AND 
 c.COLUMN_NAME <> 'CompanyID'
UNION ALL SELECT 5 AS Tag, 2 AS Parent, NULL, 1, a.[TABLE_NAME], NULL,
 a.[TABLE_SCHEMA], b.TABLEID, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 
 NULL, 0, NULL, NULL FROM [INFORMATION_SCHEMA].[TABLES] a INNER JOIN [{0}].dbo.SQLDICTIONARY b ON 
 a.[TABLE_NAME] = b.SQLNAME AND b.FIELDID = 0 WHERE 
 a.[TABLE_TYPE] = 'BASE TABLE'
 UNION ALL SELECT 6 AS Tag, 5 AS Parent, NULL, 1, a.[TABLE_NAME], NULL, a.[TABLE_SCHEMA], b.TABLEID, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, NULL, 
 NULL, 1, primaryKeyStage = f.[COLUMN_NAME], 
 NULL FROM [INFORMATION_SCHEMA].[TABLES] a INNER JOIN [{0}].dbo.SQLDICTIONARY b ON 
 a.[TABLE_NAME] = b.SQLNAME AND b.FIELDID = 0 INNER JOIN (SELECT a.[TABLE_SCHEMA], a.[TABLE_NAME],	b.[COLUMN_NAME] 	
   FROM  [INFORMATION_SCHEMA].[TABLE_CONSTRAINTS] a 
 INNER JOIN [INFORMATION_SCHEMA].[KEY_COLUMN_USAGE] b ON a.[TABLE_NAME] = b.[TABLE_NAME] AND a.[CONSTRAINT_NAME] = b.[CONSTRAINT_NAME]   	
   WHERE a.[CONSTRAINT_TYPE] = 'PRIMARY KEY') f ON a.[TABLE_SCHEMA] = f.[TABLE_SCHEMA] AND a.[TABLE_NAME] = f.[TABLE_NAME]
	WHERE a.[TABLE_TYPE] = 'BASE TABLE'	 
 ORDER BY [tables!1!root!hide], [table!2!tableName!element], [primaryKeys!5!empty!hide], [columns!3!empty!hide], 
 [column!4!columnName!element]
 FOR XML EXPLICIT ", Identifier(databaseName));
            }
            else
            {
                // For data source version "6.0" or "6.2" the commonTable value can also be 4 or 5.
                // These two branches check LEDGER fields and the LEDGER table itself.
                if (dataSourceVersion == "6.0" || dataSourceVersion == "6.2")
                {
                    // axStructure wraps tables, which wraps one table element per base table. The
                    // columns subquery is correlated on the outer a and b, and TYPE keeps it as
                    // nested XML rather than escaped text. PATH('') writes primaryKeyStage
                    // elements straight into primaryKeys without a row wrapper. Empty strings such
                    // as tableNameStage = '' produce empty elements, while NULL values are left
                    // out. commonTable is 2 with a DATAAREAID field, 3 with neither a DATAAREAID
                    // nor a LEDGER field, 4 with a LEDGER field but no DATAAREAID, and 5 for the
                    // table whose NAME is LEDGER.
                    return string.Format(@" SELECT (SELECT( SELECT tableName = a.[TABLE_NAME], tableNameStage = '', tableSchema = a.[TABLE_SCHEMA], tableID = b.TABLEID, 
 (SELECT selected = 'false', columnName = c.[COLUMN_NAME], columnNameStage = '', [columnDataType] = CASE 
 WHEN c.[DATA_TYPE] = 'varchar' THEN 'nvarchar(' + (CASE WHEN c.[CHARACTER_MAXIMUM_LENGTH] = -1 THEN 'MAX' ELSE CAST(c.[CHARACTER_MAXIMUM_LENGTH] AS nvarchar(4)) END)+')'  
 WHEN c.[DATA_TYPE] = 'nvarchar' THEN 'nvarchar(' + (CASE WHEN c.[CHARACTER_MAXIMUM_LENGTH] = -1 THEN 'MAX' ELSE CAST(c.[CHARACTER_MAXIMUM_LENGTH] AS nvarchar(4)) END)+')' 
 WHEN c.[DATA_TYPE] = 'decimal' THEN 'decimal(' + CAST(c.[NUMERIC_PRECISION] AS nvarchar(4)) + ',' + CAST(c.[NUMERIC_SCALE] AS nvarchar(4)) + ')'  
 WHEN c.[DATA_TYPE] = 'numeric' THEN 'numeric(' + CAST(c.[NUMERIC_PRECISION] AS nvarchar(4)) + ',' + CAST(c.[NUMERIC_SCALE] AS nvarchar(4)) + ')'  
 ELSE c.[DATA_TYPE] END, columnID = 
 e.FIELDID
 FROM 
 [INFORMATION_SCHEMA].[COLUMNS] c 
 INNER JOIN [{0}].dbo.SQLDICTIONARY e ON b.TABLEID = e.TABLEID AND c.[COLUMN_NAME] = e.SQLNAME AND e.FIELDID <> 0 
 WHERE a.[TABLE_SCHEMA] = c.[TABLE_SCHEMA] AND 
 a.[TABLE_NAME] = c.[TABLE_NAME] AND 
 c.[COLUMN_NAME] <> 'timestamp' AND 
 c.COLUMN_NAME <> 'CompanyID' 
 FOR XML PATH ('column'), TYPE) AS [columns], 
 stageIndexes = '', 
 (SELECT	primaryKeyStage = f.[COLUMN_NAME] 
   FROM 
   (SELECT a.[TABLE_SCHEMA], a.[TABLE_NAME], 
 b.[COLUMN_NAME] 
 FROM 
 [INFORMATION_SCHEMA].[TABLE_CONSTRAINTS] a 
 INNER JOIN [INFORMATION_SCHEMA].[KEY_COLUMN_USAGE] b ON a.[TABLE_NAME] = b.[TABLE_NAME] AND a.[CONSTRAINT_NAME] = b.[CONSTRAINT_NAME]   
   WHERE a.[CONSTRAINT_TYPE] = 'PRIMARY KEY') f 
   WHERE a.[TABLE_SCHEMA] = f.[TABLE_SCHEMA] AND a.[TABLE_NAME] = f.[TABLE_NAME]
   FOR XML PATH (''), TYPE) AS primaryKeys, 
 commonTable = f.TABLETYPE 
 FROM [INFORMATION_SCHEMA].[TABLES] a INNER JOIN [{0}].dbo.SQLDICTIONARY b ON 
 a.[TABLE_NAME] = b.SQLNAME AND b.FIELDID = 0 
 INNER JOIN (SELECT a.TABLEID, TABLETYPE = 2 FROM [{0}].dbo.SQLDICTIONARY a WHERE a.FIELDID = 0 AND 
 EXISTS( SELECT b.TABLEID FROM [{0}].dbo.SQLDICTIONARY b WHERE b.NAME = 'DATAAREAID' AND a.TABLEID = b.TABLEID)
 UNION ALL SELECT a.TABLEID, TABLETYPE = 3 FROM [{0}].dbo.SQLDICTIONARY a WHERE a.FIELDID = 0 AND 
  NOT EXISTS( SELECT b.TABLEID FROM [{0}].dbo.SQLDICTIONARY b WHERE (b.NAME = 'DATAAREAID' OR b.NAME = 'LEDGER') AND a.TABLEID = b.TABLEID)
UNION ALL SELECT a.TABLEID, TABLETYPE = 4 FROM [{0}].dbo.SQLDICTIONARY a WHERE a.FIELDID = 0 AND 
  EXISTS( SELECT b.TABLEID FROM [{0}].dbo.SQLDICTIONARY b WHERE b.NAME = 'LEDGER' AND a.TABLEID = b.TABLEID AND b.FIELDID <> 0) AND
 NOT EXISTS ( SELECT b.TABLEID FROM [{0}].dbo.SQLDICTIONARY b WHERE b.NAME = 'DATAAREAID' AND a.TABLEID = b.TABLEID )
 UNION ALL SELECT a.TABLEID, TABLETYPE = 5 FROM [{0}].dbo.SQLDICTIONARY a WHERE a.FIELDID = 0 AND a.NAME = 'LEDGER') f ON b.TABLEID = f.TABLEID
WHERE 
 a.[TABLE_TYPE] = 'BASE TABLE' ORDER BY a.[TABLE_SCHEMA], a.[TABLE_NAME] 
 FOR XML PATH ('table'), TYPE)
 for XML Path ('tables'), TYPE)
 for XML Path ('axStructure') ", Identifier(databaseName));
                }
                else
                {
                    // Same shape as the 6.x query, but commonTable is only 2 (has a DATAAREAID
                    // field) or 3 (has none).
                    return string.Format(@" SELECT (SELECT( SELECT tableName = a.[TABLE_NAME], tableNameStage = '', tableSchema = a.[TABLE_SCHEMA], tableID = b.TABLEID, 
 (SELECT selected = 'false', columnName = c.[COLUMN_NAME], columnNameStage = '', [columnDataType] = CASE 
 WHEN c.[DATA_TYPE] = 'varchar' THEN 'nvarchar(' + (CASE WHEN c.[CHARACTER_MAXIMUM_LENGTH] = -1 THEN 'MAX' ELSE CAST(c.[CHARACTER_MAXIMUM_LENGTH] AS nvarchar(4)) END)+')'  
 WHEN c.[DATA_TYPE] = 'nvarchar' THEN 'nvarchar(' + (CASE WHEN c.[CHARACTER_MAXIMUM_LENGTH] = -1 THEN 'MAX' ELSE CAST(c.[CHARACTER_MAXIMUM_LENGTH] AS nvarchar(4)) END)+')' 
 WHEN c.[DATA_TYPE] = 'decimal' THEN 'decimal(' + CAST(c.[NUMERIC_PRECISION] AS nvarchar(4)) + ',' + CAST(c.[NUMERIC_SCALE] AS nvarchar(4)) + ')'  
 WHEN c.[DATA_TYPE] = 'numeric' THEN 'numeric(' + CAST(c.[NUMERIC_PRECISION] AS nvarchar(4)) + ',' + CAST(c.[NUMERIC_SCALE] AS nvarchar(4)) + ')'  
 ELSE c.[DATA_TYPE] END, columnID = 
 e.FIELDID
 FROM 
 [INFORMATION_SCHEMA].[COLUMNS] c 
 INNER JOIN [{0}].dbo.SQLDICTIONARY e ON b.TABLEID = e.TABLEID AND c.[COLUMN_NAME] = e.SQLNAME AND e.FIELDID <> 0 
 WHERE a.[TABLE_SCHEMA] = c.[TABLE_SCHEMA] AND 
 a.[TABLE_NAME] = c.[TABLE_NAME] AND 
 c.[COLUMN_NAME] <> 'timestamp' AND 
 c.COLUMN_NAME <> 'CompanyID' 
 FOR XML PATH ('column'), TYPE) AS [columns], 
 stageIndexes = '', 
 (SELECT	primaryKeyStage = f.[COLUMN_NAME] 
   FROM 
   (SELECT a.[TABLE_SCHEMA], a.[TABLE_NAME], 
 b.[COLUMN_NAME] 
 FROM 
 [INFORMATION_SCHEMA].[TABLE_CONSTRAINTS] a 
 INNER JOIN [INFORMATION_SCHEMA].[KEY_COLUMN_USAGE] b ON a.[TABLE_NAME] = b.[TABLE_NAME] AND a.[CONSTRAINT_NAME] = b.[CONSTRAINT_NAME]   
   WHERE a.[CONSTRAINT_TYPE] = 'PRIMARY KEY') f 
   WHERE a.[TABLE_SCHEMA] = f.[TABLE_SCHEMA] AND a.[TABLE_NAME] = f.[TABLE_NAME]
   FOR XML PATH (''), TYPE) AS primaryKeys, 
 commonTable = f.TABLETYPE 
 FROM [INFORMATION_SCHEMA].[TABLES] a INNER JOIN [{0}].dbo.SQLDICTIONARY b ON 
 a.[TABLE_NAME] = b.SQLNAME AND b.FIELDID = 0 
 INNER JOIN (SELECT a.TABLEID, TABLETYPE = 2 FROM [{0}].dbo.SQLDICTIONARY a WHERE a.FIELDID = 0 AND 
 EXISTS( SELECT b.TABLEID FROM [{0}].dbo.SQLDICTIONARY b WHERE b.NAME = 'DATAAREAID' AND a.TABLEID = b.TABLEID)
 UNION ALL SELECT a.TABLEID, TABLETYPE = 3 FROM [{0}].dbo.SQLDICTIONARY a WHERE a.FIELDID = 0 AND 
  NOT EXISTS( SELECT b.TABLEID FROM [{0}].dbo.SQLDICTIONARY b WHERE b.NAME = 'DATAAREAID' AND a.TABLEID = b.TABLEID)
 ) f ON b.TABLEID = f.TABLEID
WHERE 
 a.[TABLE_TYPE] = 'BASE TABLE' ORDER BY a.[TABLE_SCHEMA], a.[TABLE_NAME] 
 FOR XML PATH ('table'), TYPE)
 for XML Path ('tables'), TYPE)
 for XML Path ('axStructure') ", Identifier(databaseName));
                }
            }
        }

        /// <summary>
        /// Получение списка компаний таблиц для применения
        /// </summary>
        /// <param name="databaseName"></param>
        /// <returns></returns>
        public static string CompaniesData(string databaseName, string dsVersion, string language = "en-us")
        {
            // All three variants return the same six column names: CompanyCode, CompanyName,
            // CountryCode, CountryName, LocalCurrency and AdditionalCurrency. For "3.0" the
            // country comes from COMPANYINFO.COUNTRY and the COUNTRY table. CountryName is '' when
            // no country row matches, and AdditionalCurrency is always ''.
            if (dsVersion == "3.0")
            {
                return string.Format(@" SELECT CompanyCode =  a.[ID], CompanyName = a.[NAME], CountryCode = b.[COUNTRY] 
 ,CountryName = ISNULL(c.[NAME] , '') ,LocalCurrency = b.CURRENCYCODE, AdditionalCurrency = '' 
	FROM 
	[{0}].[dbo].[DATAAREA] a 
 INNER JOIN [{0}].[dbo].[COMPANYINFO] b ON a.[ID] = b.[DATAAREAID] 
 LEFT OUTER JOIN ( SELECT DISTINCT [NAME], [COUNTRYID], [DATAAREAID] FROM [{0}].[dbo].[COUNTRY] ) c ON b.[COUNTRY] = c.[COUNTRYID] AND a.[ID] = c.[DATAAREAID] ",
              Identifier(databaseName));
            }
            else if (dsVersion == "6.0" || dsVersion == "6.2")
            {
                // The company's country comes from its party postal address valid at GETDATE(),
                // and the country name from the translation in the given language. The currencies
                // come from the LEDGER row whose NAME equals the company ID. Forcing
                // Latin1_General_CS_AS makes DISTINCT compare case-sensitively, so 'dat' and 'DAT'
                // stay separate rows. DISTINCT removes exact repeats that the left joins can
                // produce. The language, e.g. 'en-us', is placed between quotes after Literal.
                return string.Format(@" SELECT DISTINCT CompanyCode =  a.[ID] COLLATE Latin1_General_CS_AS 
 ,CompanyName = a.[NAME]COLLATE Latin1_General_CS_AS 
 ,CountryCode = d.[COUNTRYREGIONID] COLLATE Latin1_General_CS_AS 
 ,CountryName = ISNULL(e.[LONGNAME] COLLATE Latin1_General_CS_AS, '') 
 ,LocalCurrency = f.ACCOUNTINGCURRENCY COLLATE Latin1_General_CS_AS 
 ,AdditionalCurrency = f.REPORTINGCURRENCY
	FROM 
	[{0}].[dbo].[DATAAREA] a 
 INNER JOIN [{0}].[dbo].[DIMATTRIBUTECOMPANYINFO] b ON a.[ID] = b.[VALUE] 
 LEFT OUTER JOIN [{0}].dbo.[DIRPARTYPOSTALADDRESSVIEW] c ON b.[KEY_] = c.PARTY AND GETDATE() BETWEEN c.VALIDFROM AND c.VALIDTO
 LEFT OUTER JOIN [{0}].[dbo].[LOGISTICSADDRESSCOUNTRYREGION] d ON c.COUNTRYREGIONID = d.COUNTRYREGIONID
 LEFT OUTER JOIN [{0}].[dbo].[LOGISTICSADDRESSCOUNTRYREGIONTRANSLATION] e ON c.COUNTRYREGIONID = e.COUNTRYREGIONID AND e.LANGUAGEID = '{1}'
LEFT OUTER JOIN [{0}].[dbo].[LEDGER] f ON f.NAME = a.ID ",
                Identifier(databaseName), Literal(language));
            }
            else
                return string.Format(@" SELECT CompanyCode =  a.[ID], CompanyName = a.[NAME], CountryCode = b.[COUNTRYREGIONID] 
 ,CountryName = ISNULL(c.[NAME] , '') ,LocalCurrency = b.CURRENCYCODE, AdditionalCurrency = '' 
	FROM 
	[{0}].[dbo].[DATAAREA] a 
 INNER JOIN [{0}].[dbo].[COMPANYINFO] b ON a.[ID] = b.[DATAAREAID] 
 LEFT OUTER JOIN ( SELECT DISTINCT [NAME], [COUNTRYREGIONID], [DATAAREAID] FROM [{0}].[dbo].[ADDRESSCOUNTRYREGION] ) c ON b.[COUNTRYREGIONID] = c.[COUNTRYREGIONID] AND a.[ID] = c.[DATAAREAID] ",
              Identifier(databaseName));
        }

        /// <summary>
        /// The "6.0"/"6.2" branch returns every country with a translation in the language and does
        /// not filter by company. The other branches map each country row to a company before
        /// filtering. For a non-virtual area the row's own DATAAREAID is used. For a virtual area
        /// each member ID from VIRTUALDATAAREALIST is used. Example: a row under virtual area 'VIR'
        /// with members 'C1' and 'C2' yields two rows and matches companyCode 'C1'. A DATAAREAID
        /// with no DATAAREA row gives NULL ISVIRTUAL, falls to ELSE c.ID, which is NULL, and never
        /// matches.
        /// </summary>
        public static string CountryCollection(string databaseName, string companyCode, string dsVersion, string language = "en-us")
        {
            if (dsVersion == "6.0" || dsVersion == "6.2")
            {
                return string.Format(@" SELECT DISTINCT a.[COUNTRYREGIONID] as COUNTRYID, b.[LONGNAME] as NAME FROM [{0}].[dbo].[LOGISTICSADDRESSCOUNTRYREGION] a 
 INNER JOIN [{0}].[dbo].[LOGISTICSADDRESSCOUNTRYREGIONTRANSLATION] b 
 ON a.COUNTRYREGIONID = b.COUNTRYREGIONID 
 WHERE b.LANGUAGEID = '{1}' ", Identifier(databaseName), Literal(language));
            }
            else if (dsVersion == "3.0")
                return string.Format(@" SELECT a.[COUNTRYID] as COUNTRYID, a.[NAME] as NAME FROM 
 (SELECT a.[COUNTRYID], a.[NAME], CompanyCode = CASE WHEN b.ISVIRTUAL = 0 THEN a.DATAAREAID ELSE c.ID END 
 FROM [{0}].dbo.[COUNTRY] a LEFT OUTER JOIN [{0}].dbo.DATAAREA b ON a.DATAAREAID = b.ID 
 LEFT OUTER JOIN [{0}].dbo.VIRTUALDATAAREALIST c ON b.ID = c.VIRTUALDATAAREA AND b.ISVIRTUAL = 1 ) a 
 WHERE a.CompanyCode = '{1}'",
                  Identifier(databaseName), Literal(companyCode));
            else
                return string.Format(@" SELECT a.[COUNTRYREGIONID] as COUNTRYID, a.[NAME] as NAME FROM 
 (SELECT a.[COUNTRYREGIONID], a.[NAME], CompanyCode = CASE WHEN b.ISVIRTUAL = 0 THEN a.DATAAREAID ELSE c.ID END 
 FROM [{0}].dbo.[ADDRESSCOUNTRYREGION] a LEFT OUTER JOIN [{0}].dbo.DATAAREA b ON a.DATAAREAID = b.ID 
 LEFT OUTER JOIN [{0}].dbo.VIRTUALDATAAREALIST c ON b.ID = c.VIRTUALDATAAREA AND b.ISVIRTUAL = 1 ) a 
 WHERE a.CompanyCode = '{1}'",
                  Identifier(databaseName), Literal(companyCode));
        }

        /// <summary>
        /// Получение списка валют
        /// </summary>
        /// <param name="databaseName"></param>
        /// <param name="companyCode"></param>
        /// <returns></returns>
        public static string CurrencyCollection(string databaseName, string companyCode, string dsVersion, RenveRex.Model.Nav.NavDatabaseDataSource ds)
        {
            // The "6.0"/"6.2" query returns every currency with no company filter. The other
            // versions use the same virtual-area mapping as CountryCollection, so currencies
            // stored under a virtual area appear for each member company.
            if (dsVersion == "6.0" || dsVersion == "6.2")
                return string.Format("SELECT CURRENCYCODE, TXT FROM [{0}].dbo.CURRENCY", Identifier(databaseName));
            else
                return string.Format(@" SELECT a.CURRENCYCODE, a.TXT FROM (SELECT a.CURRENCYCODE, a.TXT, CompanyCode = CASE WHEN b.ISVIRTUAL = 0 THEN a.DATAAREAID ELSE c.ID END 
 FROM [{0}].dbo.CURRENCY a LEFT OUTER JOIN [{0}].dbo.DATAAREA b ON a.DATAAREAID = b.ID 
 LEFT OUTER JOIN [{0}].dbo.VIRTUALDATAAREALIST c ON b.ID = c.VIRTUALDATAAREA AND b.ISVIRTUAL = 1 ) a 
 WHERE a.CompanyCode = '{1}'", Identifier(databaseName), Literal(companyCode));
        }


        /// <summary>
        /// Reads VIRTUALDATAAREALIST through the four-part name [server].[db].dbo on the warehouse.
        /// It inserts one row of (dsID, CompanyID, CompanyCode, VIRTUALDATAAREA) per setup.Company
        /// whose code is a member ID. COLLATE database_default lets the remote ID be compared with
        /// the local code when their collations differ.
        /// </summary>
        public static string VirtualCompany(string navServer, string navDB, string dwhDB, string dsID)
        {
            return string.Format(@"INSERT INTO setup.VirtualCompany 
 SELECT '{3}', b.CompanyID, b.CompanyCode, a.VIRTUALDATAAREA FROM 
 [{0}].[{1}].dbo.VIRTUALDATAAREALIST a INNER JOIN setup.Company b ON a.ID = b.CompanyCode COLLATE database_default", Identifier(navServer), Identifier(navDB), dwhDB, Literal(dsID));
        }

        /// <summary>
        /// The virtual company insert for where the deploy reads VIRTUALDATAAREALIST from: a cloud
        /// source from its lake table [ext_&lt;dsID&gt;] (dsID is then the cloud data source id), and
        /// an empty script when the export has no such table; an Azure warehouse from the external
        /// table CreateVirtualDataAreaListExtTable made; a source on the warehouse's own server
        /// (no linked server is made there) by its database; any other through the linked server.
        /// The list is read alike for every AX version.
        /// </summary>
        public static string VirtualCompany(string navServer, string navDB, string dwhDB, string dsID, string dsVersion, bool isTargetAzure,
            RenveRex.Model.Interface.IDataWarehouseConnector dwhConnector, string dwhServer, bool isCloudSource)
        {
            // The branches are tried in order, so a cloud source uses its lake table even when the
            // target is Azure.
            string virtualDataAreaList;
            if (isCloudSource)
            {
                // Example: dsID "7" gives [ext_7].[VIRTUALDATAAREALIST].
                virtualDataAreaList = string.Format("[ext_{0}].[VIRTUALDATAAREALIST]", Identifier(dsID));
                // OBJECT_ID yields NULL when no object has that name. The name goes in as the
                // value of @Name rather than as query text.
                object objectID = dwhConnector.ExecuteSqlQueryAndReturnFirstColumn(RenveRex.Data.DatabaseSqlScripts.WithParameters(null, "SELECT OBJECT_ID(@Name)",
                    new[] { "@Name", "nvarchar(300)", virtualDataAreaList }));
                // Null and DBNull are both treated as "table absent", and an empty script tells
                // the caller there is nothing to insert.
                if (objectID == null || objectID is DBNull)
                    return string.Empty;
            }
            else if (isTargetAzure)
                virtualDataAreaList = "[dbo].[VIRTUALDATAAREALIST]";
            else if (string.Equals(navServer, dwhServer, StringComparison.OrdinalIgnoreCase))
                virtualDataAreaList = string.Format("[{0}].dbo.VIRTUALDATAAREALIST", Identifier(navDB));
            else
                return VirtualCompany(navServer, navDB, dwhDB, dsID);
            // The table name is spliced into the text because an identifier cannot be a parameter.
            // dsID goes in as the value of @DataSourceID (nvarchar(50)).
            return RenveRex.Data.DatabaseSqlScripts.WithParameters(null, "INSERT INTO setup.VirtualCompany SELECT @DataSourceID, b.CompanyID, b.CompanyCode, a.VIRTUALDATAAREA FROM " +
                virtualDataAreaList + " a INNER JOIN setup.Company b ON a.ID = b.CompanyCode COLLATE database_default", new[] { "@DataSourceID", "nvarchar(50)", dsID });
        }

        /// <summary>
        /// (Re)creates setup.CRMDataSource, one row per CRM (Dataverse) source: its id, the lake
        /// account and container, and the Synapse SQL endpoint (the linked server's name).
        /// </summary>
        public static string CreateCRMDataSource()
        {
            // The table is dropped and recreated on every run, so all earlier rows are lost and it
            // must be refilled afterwards. CRMLoadStage reads SynapseSQLEndpoint from here as the
            // linked server name.
            return "IF OBJECT_ID(N'[setup].[CRMDataSource]', N'U') IS NOT NULL DROP TABLE [setup].[CRMDataSource]; " +
                   "CREATE TABLE [setup].[CRMDataSource] ([DataSourceID] int NOT NULL, [AzureAccountName] nvarchar(256) NULL, [AzureContainerName] nvarchar(256) NULL, [SynapseSQLEndpoint] nvarchar(256) NULL);";
        }

        /// <summary>
        /// (Re)creates setup.CRMDataSourceTable: the selected tables of each CRM source with the
        /// lake location of their CSV files.
        /// </summary>
        public static string CreateCRMDataSourceTable()
        {
            // Dropped and recreated like CRMDataSource. Location is the OPENROWSET BULK path that
            // CRMLoadStage reads for the table.
            return "IF OBJECT_ID(N'[setup].[CRMDataSourceTable]', N'U') IS NOT NULL DROP TABLE [setup].[CRMDataSourceTable]; " +
                   "CREATE TABLE [setup].[CRMDataSourceTable] ([CRMDataSourceTableID] int NOT NULL, [CRMDataSourceID] int NOT NULL, [TableName] nvarchar(256) NOT NULL, [Location] nvarchar(max) NULL);";
        }

        /// <summary>
        /// (Re)creates setup.CRMDataSourceColumn: the selected columns of each selected table, with
        /// the SQL type of the stage column and the model's own type.
        /// </summary>
        public static string CreateCRMDataSourceColumn()
        {
            // Only the rows here decide which columns CRMLoadStage selects and inserts, joined to
            // the table by CRMDataSourceTableID.
            return "IF OBJECT_ID(N'[setup].[CRMDataSourceColumn]', N'U') IS NOT NULL DROP TABLE [setup].[CRMDataSourceColumn]; " +
                   "CREATE TABLE [setup].[CRMDataSourceColumn] ([CRMDataSourceColumnID] int NOT NULL, [CRMDataSourceTableID] int NOT NULL, [ColumnName] nvarchar(256) NOT NULL, " +
                   "[ColumnType] nvarchar(128) NULL, [ColumnTypeOriginal] nvarchar(128) NULL, [NotNull] bit NULL);";
        }

        /// <summary>
        /// The crm schema the CRM stage tables are created in.
        /// </summary>
        public static string CreateCRMSchema()
        {
            // CREATE SCHEMA must be the only statement in its batch, so it is wrapped in EXEC to
            // sit inside the IF.
            return "IF SCHEMA_ID(N'crm') IS NULL EXEC(N'CREATE SCHEMA [crm]');";
        }

        /// <summary>
        /// Drops every table of the crm schema.
        /// </summary>
        public static string DeleteCRMTables()
        {
            // SELECT @sql = @sql + ... concatenates one DROP per table into a single batch, and
            // QUOTENAME brackets each name. When the schema has no tables, or does not exist and
            // SCHEMA_ID is NULL, no rows match and @sql stays N''.
            return "DECLARE @sql nvarchar(max) = N''; " +
                   "SELECT @sql = @sql + N'DROP TABLE [crm].' + QUOTENAME([name]) + N'; ' FROM sys.tables WHERE [schema_id] = SCHEMA_ID(N'crm'); " +
                   "EXEC sys.sp_executesql @sql;";
        }

        /// <summary>
        /// (Re)creates setup.CRMSynapseTableData: every table of each CRM source with the full,
        /// ordered column list ("[name] type,...") its CSV files are read with.
        /// </summary>
        public static string CreateCRMSynapseTableData()
        {
            // AllFields must list every column of the CSV in file order with its type, because it
            // becomes the OPENROWSET WITH clause.
            return "IF OBJECT_ID(N'[setup].[CRMSynapseTableData]', N'U') IS NOT NULL DROP TABLE [setup].[CRMSynapseTableData]; " +
                   "CREATE TABLE [setup].[CRMSynapseTableData] ([CRMDataSourceTableID] int NOT NULL, [CRMDataSourceID] int NOT NULL, [TableName] nvarchar(256) NOT NULL, [AllFields] nvarchar(max) NULL);";
        }

        /// <summary>
        /// (Re)creates setup.CRMLoadStage @TableName, @DataSourceID: empties [crm].[TableName] and
        /// fills its selected columns from the table's CSV files, read by OPENROWSET on the
        /// source's Synapse SQL endpoint (through its linked server) with the full column list.
        /// </summary>
        public static string CreateCRMLoadStageP()
        {
            // CREATE PROCEDURE must start its batch, so GO, a client-side separator and not T-SQL,
            // divides the drop from the create. Each lookup leaves its variable NULL when no row
            // matches. NULL joined to text yields NULL under the default setting, and @Columns
            // starts NULL so ISNULL skips the first comma, e.g. A, B gives "[A], [B]". Quotes in
            // @Location are doubled for the BULK literal. ''""'' in this verbatim C# string
            // reaches SQL as '"' for ESCAPECHAR. The target table is truncated, then filled by
            // running @Query on the endpoint's linked server through EXEC ... AT, passed in by
            // sp_executesql.
            return @"IF OBJECT_ID(N'[setup].[CRMLoadStage]', N'P') IS NOT NULL DROP PROCEDURE [setup].[CRMLoadStage];
GO
CREATE PROCEDURE [setup].[CRMLoadStage] @TableName nvarchar(256), @DataSourceID int
AS
BEGIN
	SET NOCOUNT ON;
	DECLARE @Endpoint nvarchar(256), @Location nvarchar(max), @AllFields nvarchar(max), @Columns nvarchar(max), @Query nvarchar(max), @Sql nvarchar(max);

	SELECT @Endpoint = [SynapseSQLEndpoint] FROM [setup].[CRMDataSource] WHERE [DataSourceID] = @DataSourceID;

	SELECT @Location = T.[Location], @AllFields = S.[AllFields]
	FROM [setup].[CRMDataSourceTable] T
	INNER JOIN [setup].[CRMSynapseTableData] S ON S.[CRMDataSourceTableID] = T.[CRMDataSourceTableID] AND S.[CRMDataSourceID] = T.[CRMDataSourceID]
	WHERE T.[CRMDataSourceID] = @DataSourceID AND T.[TableName] = @TableName;

	SELECT @Columns = ISNULL(@Columns + N', ', N'') + QUOTENAME(C.[ColumnName])
	FROM [setup].[CRMDataSourceColumn] C
	INNER JOIN [setup].[CRMDataSourceTable] T ON T.[CRMDataSourceTableID] = C.[CRMDataSourceTableID]
	WHERE T.[CRMDataSourceID] = @DataSourceID AND T.[TableName] = @TableName;

	SET @Query = N'SELECT ' + @Columns + N' FROM OPENROWSET(BULK ''' + REPLACE(@Location, N'''', N'''''') + N''',FORMAT = ''CSV'',FIELDTERMINATOR = '','',ESCAPECHAR = ''""'') WITH (' + @AllFields + N') AS QUERYTABLE';
	SET @Sql = N'TRUNCATE TABLE [crm].' + QUOTENAME(@TableName) + N'; INSERT INTO [crm].' + QUOTENAME(@TableName) + N' (' + @Columns + N') EXEC (@Query) AT ' + QUOTENAME(@Endpoint) + N';';
	EXEC sys.sp_executesql @Sql, N'@Query nvarchar(max)', @Query = @Query;
END";
        }



        /// <summary>
        /// Получение параметров дат для источника данных
        /// </summary>
        /// <param name="dsVersion"></param>
        /// <returns></returns>
        public static string DateProperties(string dsVersion)
        {
            // StartYear is the earliest posting date: GENERALJOURNALENTRY.ACCOUNTINGDATE for
            // "6.0"/"6.2", LEDGERTRANS.TRANSDATE for the others. NumberOfYears is the latest of
            // five forecast date maxima; UNION drops repeated values and the outer MAX skips NULLs
            // from empty tables. The tables have no database prefix, so the query runs in the
            // connection's current database. An unknown version returns an empty string.
            if (dsVersion == "6.0" || dsVersion == "6.2")
            {
                return string.Format(@" SELECT (SELECT MIN([ACCOUNTINGDATE]) FROM [dbo].[GENERALJOURNALENTRY]) as StartYear,  
 ( select MAX(NumberOfYears) FROM ( SELECT MAX([STARTDATE]) as NumberOfYears 
 FROM [dbo].[FORECASTSALES] UNION 
 SELECT MAX([ENDDATE]) as NumberOfYears FROM [dbo].[FORECASTSALES] 
 UNION SELECT MAX([DATEBUDGET]) as NumberOfYears FROM [dbo].[FORECASTINVENT] 
 UNION SELECT MAX([STARTDATE]) as NumberOfYears FROM [dbo].[FORECASTPURCH] 
 UNION SELECT MAX([ENDDATE]) as NumberOfYears FROM [dbo].[FORECASTPURCH] 
 ) as NumberOfYears) as NumberOfYears");
            }
            else if (dsVersion == "5.0")
            {
                // Same text as the "4.0" and "3.0" branches.
                return string.Format(@"SELECT ( SELECT MIN([TRANSDATE]) FROM [dbo].[LEDGERTRANS]) as StartYear, 
 ( select MAX(NumberOfYears) FROM ( SELECT MAX([STARTDATE]) as NumberOfYears FROM [dbo].[FORECASTSALES] UNION 
 SELECT MAX([ENDDATE]) as NumberOfYears FROM [dbo].[FORECASTSALES] UNION 
 SELECT MAX([DATEBUDGET]) as NumberOfYears FROM [dbo].[FORECASTINVENT] UNION 
 SELECT MAX([STARTDATE]) as NumberOfYears FROM [dbo].[FORECASTPURCH] UNION 
 SELECT MAX([ENDDATE]) as NumberOfYears FROM [dbo].[FORECASTPURCH] 
 ) as NumberOfYears ) as NumberOfYears");
            }
            else if (dsVersion == "4.0")
            {
                return string.Format(@"SELECT ( SELECT MIN([TRANSDATE]) FROM [dbo].[LEDGERTRANS]) as StartYear, 
 ( select MAX(NumberOfYears) FROM ( SELECT MAX([STARTDATE]) as NumberOfYears FROM [dbo].[FORECASTSALES] UNION 
 SELECT MAX([ENDDATE]) as NumberOfYears FROM [dbo].[FORECASTSALES] UNION 
 SELECT MAX([DATEBUDGET]) as NumberOfYears FROM [dbo].[FORECASTINVENT] UNION 
 SELECT MAX([STARTDATE]) as NumberOfYears FROM [dbo].[FORECASTPURCH] UNION 
 SELECT MAX([ENDDATE]) as NumberOfYears FROM [dbo].[FORECASTPURCH] 
 ) as NumberOfYears ) as NumberOfYears");
            }
            else if (dsVersion == "3.0")
            {
                return string.Format(@"SELECT ( SELECT MIN([TRANSDATE]) FROM [dbo].[LEDGERTRANS]) as StartYear, 
 ( select MAX(NumberOfYears) FROM ( SELECT MAX([STARTDATE]) as NumberOfYears FROM [dbo].[FORECASTSALES] UNION 
 SELECT MAX([ENDDATE]) as NumberOfYears FROM [dbo].[FORECASTSALES] UNION 
 SELECT MAX([DATEBUDGET]) as NumberOfYears FROM [dbo].[FORECASTINVENT] UNION 
 SELECT MAX([STARTDATE]) as NumberOfYears FROM [dbo].[FORECASTPURCH] UNION 
 SELECT MAX([ENDDATE]) as NumberOfYears FROM [dbo].[FORECASTPURCH] 
 ) as NumberOfYears ) as NumberOfYears");
            }
            else
                return "";
        }

        /// <summary>
        /// LANGUAGEID of every language of the AX database.
        /// </summary>
        public static string LanguageCodeCollection(string databaseName)
        {
            // DISTINCT with ORDER BY returns each LANGUAGEID once, in ascending order.
            return string.Format("SELECT DISTINCT [LANGUAGEID] FROM [{0}].[dbo].[LANGUAGETABLE] ORDER BY [LANGUAGEID]", Identifier(databaseName));
        }
    }
}
