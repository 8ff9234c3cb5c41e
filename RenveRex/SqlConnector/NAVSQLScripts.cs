/*
 * Builds T-SQL text for reading metadata from NAV-style SQL databases: the columns and primary
 * keys of tables and views, the invalid identifier characters, the posting-date range, table and
 * extension object IDs, and installed apps. Every method is static and only returns a string. None
 * opens a connection, so the caller runs the text. Names that the methods place inside [ ]
 * brackets first go through EscapeIdentifier, and values placed inside ' ' quotes go through
 * EscapeLiteral. Several methods branch on a version and return an empty string when no branch
 * matches, so callers must treat "" as "no query".
 */
using System;

namespace RenveRex.SqlConnector
{
    public class NavSqlScripts
    {
        /// <summary>
        /// Lists every column of each base table and view, with its schema, table, a normalized
        /// type string and a PRIMARY_KEY flag of 1 or 0. databaseApp is pasted in front of
        /// [INFORMATION_SCHEMA] as it stands, so it must carry its own trailing dot. For example,
        /// "[Db]." gives "[Db].[INFORMATION_SCHEMA].[TABLES]", and the default "" reads the
        /// connection's current database. The returned text still holds a {0} placeholder inside
        /// the WHERE parentheses. The caller must fill it, for example with String.Format, before
        /// the text is valid SQL.
        /// </summary>
        public static string TableCollection(string databaseApp = "")
        {
            string sQLScriptTableCollection = String.Empty;
                        // varchar and nvarchar both come out as nvarchar(n), varbinary as
                        // varbinary(n), and a length of -1 becomes MAX. decimal becomes
                        // decimal(p,s). For example, a varchar(50) column gives "nvarchar(50)",
                        // and precision 18 with scale 2 gives "decimal(18,2)". The LEFT JOIN on
                        // primary-key constraint columns leaves c.[COLUMN_NAME] NULL for non-key
                        // columns, and that NULL is what yields PRIMARY_KEY = 0.
                        return sQLScriptTableCollection = "SELECT a.[TABLE_SCHEMA],a.[TABLE_NAME],b.[COLUMN_NAME], " +
                                        "\n[DATA_TYPE] = CASE WHEN b.[DATA_TYPE] = 'varchar' THEN 'nvarchar(' + (CASE WHEN b.[CHARACTER_MAXIMUM_LENGTH] = -1 THEN 'MAX' ELSE CAST(b.[CHARACTER_MAXIMUM_LENGTH] AS nvarchar(4)) END ) + ')' " +
                                        "\nWHEN b.[DATA_TYPE] = 'nvarchar' THEN 'nvarchar(' + (CASE WHEN b.[CHARACTER_MAXIMUM_LENGTH] = -1 THEN 'MAX' ELSE CAST(b.[CHARACTER_MAXIMUM_LENGTH] AS nvarchar(4)) END ) + ')' " +
                                        "\nWHEN b.[DATA_TYPE] = 'varbinary' THEN 'varbinary(' + (CASE WHEN b.[CHARACTER_MAXIMUM_LENGTH] = -1 THEN 'MAX' ELSE Cast(b.[CHARACTER_MAXIMUM_LENGTH] AS nvarchar(4)) END ) + ')' " +
                                        "\nWHEN b.[DATA_TYPE] = 'decimal' THEN 'decimal(' + CAST(b.[NUMERIC_PRECISION] AS nvarchar(4)) + ',' + CAST(b.[NUMERIC_SCALE] AS nvarchar(4)) + ')' " +
                                        "\nELSE b.[DATA_TYPE] END,   " +
                                        "\nPRIMARY_KEY = CASE WHEN c.[COLUMN_NAME] IS NULL THEN 0 ELSE 1 END " +
                                        "\nFROM " + databaseApp + "\n" +
                                        "[INFORMATION_SCHEMA].[TABLES] a " +
                                        "\nINNER JOIN " + databaseApp + "[INFORMATION_SCHEMA].[COLUMNS] b ON a.[TABLE_SCHEMA] = b.[TABLE_SCHEMA] AND a.[TABLE_NAME] = b.[TABLE_NAME]" +
                                        "\nLEFT OUTER JOIN " +
                                        "\n( " +
                                        "\nSELECT a.[TABLE_SCHEMA],a.[TABLE_NAME],b.[COLUMN_NAME] " +
                                        "\nFROM " + databaseApp + "\n" +
                                        "[INFORMATION_SCHEMA].[TABLE_CONSTRAINTS] a " +
                                        "\nINNER JOIN " + databaseApp + "[INFORMATION_SCHEMA].[KEY_COLUMN_USAGE] b ON a.[TABLE_NAME] = b.[TABLE_NAME] AND a.[CONSTRAINT_NAME] = b.[CONSTRAINT_NAME] " +
                                        "\nWHERE a.[CONSTRAINT_TYPE] = 'PRIMARY KEY' " +
                                        "\n) c ON a.[TABLE_SCHEMA] = c.[TABLE_SCHEMA] AND a.[TABLE_NAME] = c.[TABLE_NAME] AND b.[COLUMN_NAME] = c.[COLUMN_NAME] " +
                                        "\nWHERE " +
                                        "\na.[TABLE_TYPE] IN ('BASE TABLE','VIEW') AND " +
                                        "\n(\n {0} \n)\nORDER BY a.[TABLE_SCHEMA],a.[TABLE_NAME],b.[ORDINAL_POSITION] ";
        }

        public static string AzureTableCollection()
        {
            return String.Empty;
        }

        /// <summary>
        /// With no database name, the query reads [$ndo$dbproperty] from the current database.
        /// Otherwise it uses the three-part name with the escaped database. Rows come back only
        /// where convertidentifiers is '1'.
        /// </summary>
        public static string InvalidIdentificators(string databaseName ="")
        {
            if (String.IsNullOrEmpty(databaseName))
                return "Select [invalididentifierchars] from [$ndo$dbproperty] where [convertidentifiers] = '1' ";
            else
                return "Select [invalididentifierchars] from ["+EscapeIdentifier(databaseName)+"].[dbo].[$ndo$dbproperty] where [convertidentifiers] = '1' ";
        }


        /// <summary>
        /// The version string picks the table names. "3.1" uses the "$G/L" names and "3.6"/"3.7"
        /// use the "$G_L" names. "15.0" works only when both table names are given. "16.0" to
        /// "26.0" always use the given names, even when they are empty. From "15.0" on, the G/L
        /// Budget Entry name is the given G/L Entry name with "G_L Entry" replaced. Any other non-empty version
        /// falls back to the G/L Budget and Item Budget tables, and an empty version returns "".
        /// </summary>
        public static string DateProperties(string datasourceVersion, string databaseName, string companyName, string tableNameGLE = "", string tableNameIBE = "")
        {
            // Each name is escaped before any branch uses it, so a ']' in a company or table name
            // is doubled and cannot close the bracketed identifier early. A null stays null, which
            // keeps the IsNullOrEmpty checks on the table names working.
            databaseName = EscapeIdentifier(databaseName);
            companyName = EscapeIdentifier(companyName);
            tableNameGLE = EscapeIdentifier(tableNameGLE);
            tableNameIBE = EscapeIdentifier(tableNameIBE);

            if(datasourceVersion == "3.1")
                return String.Format(" select (SELECT MIN([Posting Date]) as StartYear "+
                                        " FROM [{0}].[dbo].[{1}$G/L Entry]) as StartYear, " +
                                        " (select MAX(MaxDate) as NumberOfYears from ("+
                                        "	SELECT MAX(Date) as MaxDate "+
                                        " FROM [{0}].[dbo].[{1}$G/L Budget Entry] " +
                                        " ) as t " +
                                        " ) as NumberOfYears ",databaseName, companyName);
            else if (datasourceVersion == "3.6" || datasourceVersion == "3.7")
                return String.Format(" select (SELECT MIN([Posting Date]) as StartYear " +
                                       " FROM [{0}].[dbo].[{1}$G_L Entry]) as StartYear, " +
                                       " (select MAX(MaxDate) as NumberOfYears from (" +
                                       "	SELECT MAX(Date) as MaxDate " +
                                       " FROM [{0}].[dbo].[{1}$G_L Budget Entry] " +
                                       " ) as t " +
                                       " ) as NumberOfYears ", databaseName, companyName);

            else if (datasourceVersion == "15.0" && !string.IsNullOrEmpty(tableNameGLE) && !string.IsNullOrEmpty(tableNameIBE))
                return String.Format(" select (SELECT MIN([Posting Date]) as StartYear " +
                                       " FROM [{0}].[dbo].[{1}${2}]) as StartYear, " +
                                       " (select MAX(MaxDate) as NumberOfYears from (" +
                                       "	SELECT MAX(Date) as MaxDate " +
                                       " FROM [{0}].[dbo].[{1}${4}] " +
                                       " UNION " +
                                       " SELECT MAX(Date) as MaxDate " +
                                       "FROM [{0}].[dbo].[{1}${3}] " +
                                       " ) as t " +
                                       " ) as NumberOfYears ",databaseName, companyName, tableNameGLE, tableNameIBE, tableNameGLE.Replace("G_L Entry", "G_L Budget Entry"));
            else if (datasourceVersion == "16.0" || datasourceVersion == "17.0" || datasourceVersion == "18.0"
                || datasourceVersion == "19.0" || datasourceVersion == "20.0" || datasourceVersion == "21.0"
                || datasourceVersion == "22.0" || datasourceVersion == "23.0" || datasourceVersion == "24.0"
                || datasourceVersion == "25.0" || datasourceVersion == "26.0")
                return String.Format(" select (SELECT MIN([Posting Date]) as StartYear " +
                                       " FROM [{0}].[dbo].[{1}${2}]) as StartYear, " +
                                       " (select MAX(MaxDate) as NumberOfYears from (" +
                                       "	SELECT MAX(Date) as MaxDate " +
                                       " FROM [{0}].[dbo].[{1}${4}] " +
                                       " UNION " +
                                       " SELECT MAX(Date) as MaxDate " +
                                       "FROM [{0}].[dbo].[{1}${3}] " +
                                       " ) as t " +
                                       " ) as NumberOfYears ", databaseName, companyName, tableNameGLE, tableNameIBE, tableNameGLE.Replace("G_L Entry", "G_L Budget Entry"));
            else if(datasourceVersion != "")
                return String.Format(" select (SELECT MIN([Posting Date]) as StartYear "+
                                        " FROM [{0}].[dbo].[{1}$G_L Entry]) as StartYear, " +
                                        " (select MAX(MaxDate) as NumberOfYears from ("+
                                        "	SELECT MAX(Date) as MaxDate "+
                                        " FROM [{0}].[dbo].[{1}$G_L Budget Entry] " +
                                        " UNION " +
                                        " SELECT MAX(Date) as MaxDate "+
                                        "FROM [{0}].[dbo].[{1}$Item Budget Entry] "+
                                    " ) as t " +
                                    " ) as NumberOfYears ", databaseName, companyName);
            else
                return "";
        }

        /// <summary>
        /// Only the values 15 and 11 produce SQL. Any other number leaves the builder empty, and
        /// the method returns "". Both branches read the app metadata from databaseNameApp when it
        /// is set, and from databaseName otherwise.
        /// </summary>
        internal static string TableNames(double dataSorceVersionDouble, string databaseName , string databaseNameApp)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // Returns only objects of type 15 and keeps their own Object ID. App IDs stay as
            // stored, and the rows are not ordered.
            if (dataSorceVersionDouble == 15)
            {
                sb.AppendLine(" SELECT ");
                                sb.AppendLine(" AOM.[Object Name] AS TableName ");
                sb.AppendLine(" ,AOM.[Object ID] AS TableID ");
                sb.AppendLine(" ,AOM.[Object Subtype] AS ParentTableID ");
                sb.AppendLine(" ,NA.[App ID] AS ID ");
                sb.AppendLine(" ,NA.[Name] AS ModuleName ");
                sb.AppendLine(" ,(CAST(NA.[Publisher] as nvarchar(125))) as PublisherExt ");
                sb.AppendLine(" ,(CAST(NA.[Version Major] as nvarchar(125))+'.'+CAST(NA.[Version Minor] as nvarchar(125))+'.'+CAST(NA.[Version Build] as nvarchar(125))+'.'+CAST(NA.[Version Revision] as nvarchar(125) ))as VersionExt ");
                sb.AppendLine(String.Format(" FROM [{0}].[dbo].[NAV App Object Metadata] AS AOM INNER JOIN [{0}].[dbo].[NAV App Installed App] AS NA on AOM.[App Package ID]=NA.[Package ID]  WHERE AOM.[Object Type]=15 ", EscapeIdentifier(string.IsNullOrEmpty(databaseNameApp) ? databaseName : databaseNameApp)));

            }
            else if (dataSorceVersionDouble == 11)
            {
                sb.AppendLine(" SELECT ");
                                sb.AppendLine(" AOM.[Object Name] AS TableName ");
                sb.AppendLine(" ,CASE WHEN AOM.[Object Type] = 15 THEN  Abs(Cast(Hashbytes('MD5', AOM.[Object Name]) as INT)) ELSE AOM.[Object ID] END AS TableID ");
                sb.AppendLine(" ,AOM.[Object Subtype] AS ParentTableID ");
                sb.AppendLine(" ,LOWER(NA.[App ID] )AS ID ");
                sb.AppendLine(" ,NA.[Name] AS ModuleName ");
                sb.AppendLine(" ,(CAST(NA.[Publisher] as nvarchar(125))) as PublisherExt ");
                sb.AppendLine(" ,(CAST(NA.[Version Major] as nvarchar(125))+'.'+CAST(NA.[Version Minor] as nvarchar(125))+'.'+CAST(NA.[Version Build] as nvarchar(125))+'.'+CAST(NA.[Version Revision] as nvarchar(125) ))as VersionExt ");
                sb.AppendLine(String.Format(" FROM [{0}].[dbo].[NAV App Object Metadata] AS AOM INNER JOIN [{0}].[dbo].[NAV App Installed App] AS NA on AOM.[App Package ID]=NA.[Package ID] ", EscapeIdentifier(string.IsNullOrEmpty(databaseNameApp) ? databaseName : databaseNameApp)));
                sb.AppendLine("WHERE AOM.[Object Type] IN (1,15)");
                sb.AppendLine(" ORDER BY AOM.[Object ID] ");
            }
                return sb.ToString();
        }

        /// <summary>
        /// Produces the same columns as GetTableIDBC16, with the same hashed ID for type 15
        /// objects. This query joins [NAV App Object Metadata] to [NAV App] on App Package ID. The
        /// BC16 variant uses [Application Object Metadata] and [Published Application] joined on
        /// Package ID.
        /// </summary>
        internal static string GetTableID(string databaseName)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.AppendLine(" SELECT ");            
            sb.AppendLine(" CASE WHEN [Object Type] = 15 THEN  Abs(Cast(Hashbytes('MD5', [Object Name]) as INT)) ELSE [Object ID] END AS [ID]");
            sb.AppendLine(" ,[Object Subtype] ");
            sb.AppendLine(" ,[Object Name] as Name ");
            sb.AppendLine(" , LOWER([ID]) as [App ID] ");
            sb.AppendLine(" , [Object Type] as [Type] ");
            sb.AppendLine(" ,na.[Name] as NameExt ");
            sb.AppendLine(" ,(CAST(na.[Publisher] as nvarchar(125))) as PublisherExt ");
                sb.AppendLine(", (CAST(na.[Version Major] as nvarchar(125))+'.'+CAST(na.[Version Minor] as nvarchar(125))+'.'+CAST(na.[Version Build] as nvarchar(125))+'.'+CAST(na.[Version Revision] as nvarchar(125) ))as VersionExt  ");

                sb.AppendLine(String.Format(" FROM [{0}].[dbo].[NAV App Object Metadata] napm inner join [{0}].[dbo].[NAV App] na on napm.[App Package ID]=na.[Package ID] ", EscapeIdentifier(databaseName)));
            sb.AppendLine(" WHERE napm.[Object Type] IN (1,15) order by[Object ID] asc ");
            return sb.ToString();
        } 

        internal static string GetTableIDBC16(string databaseName)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.AppendLine(" SELECT ");            
            sb.AppendLine(" CASE WHEN [Object Type] = 15 THEN  Abs(Cast(Hashbytes('MD5', [Object Name]) as INT)) ELSE [Object ID] END AS [ID]");
            sb.AppendLine(" ,[Object Subtype] ");
            sb.AppendLine(" ,[Object Name] as Name ");
            sb.AppendLine(" , LOWER([ID]) as [App ID] ");
            sb.AppendLine(" , [Object Type] as [Type] ");
            sb.AppendLine(" ,na.[Name] as NameExt ");
            sb.AppendLine(" ,(CAST(na.[Publisher] as nvarchar(125))) as PublisherExt ");
                sb.AppendLine(", (CAST(na.[Version Major] as nvarchar(125))+'.'+CAST(na.[Version Minor] as nvarchar(125))+'.'+CAST(na.[Version Build] as nvarchar(125))+'.'+CAST(na.[Version Revision] as nvarchar(125) ))as VersionExt  ");
                sb.AppendLine(String.Format(" FROM [{0}].[dbo].[Application Object Metadata] napm inner join [{0}].[dbo].[Published Application] na on napm.[Package ID]=na.[Package ID] ", EscapeIdentifier(databaseName)));
            sb.AppendLine(" WHERE napm.[Object Type] IN (1,15) order by[Object ID] asc ");
            return sb.ToString();
        }
        internal static string AzureNavAppInstalledApp()
        {
            return String.Empty;
        }

        internal static string AzureTableIds()
        {
            return String.Empty;
        }

        internal static string GetAzureInstalledApp(int? dsID)
        {
            // The app list comes from a per-data-source schema named extbc_ followed by dsID. A
            // null dsID formats as an empty string, which gives the schema name "extbc_".
            return String.Format("SELECT LOWER([App ID]) as [App ID], Name FROM [extbc_{0}].[NAVAPPINSTALLEDAPP]", dsID);
        }


        internal static string GetQueryInstalledApp(string databaseName)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.AppendLine("SELECT LOWER([App ID]) AS [App ID], Name");
            sb.AppendLine(String.Format(" FROM [{0}].[dbo].[NAV App Installed App]", EscapeIdentifier(databaseName)));
            return sb.ToString();
        }

        /// <summary>
        /// Looks up table objects (Type=1) by name in the [Object] table. The app database is used
        /// when one is set. The name is escaped but still matched with LIKE, so '%' or '_' in it
        /// act as wildcards. ModuleName is always '' and ObjectType always 1.
        /// </summary>
        internal static string GetTableNamesFromObject(Model.Nav.NavDatabaseDataSource DatabaseSource, string sqlTableName)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.AppendLine("SELECT ID AS TableID,'' AS ModuleName, Name AS [Object Name], 1 AS ObjectType "); 
            sb.AppendLine(String.Format("FROM [{0}].[dbo].[Object]", EscapeIdentifier(!string.IsNullOrEmpty(DatabaseSource.DatabaseNameApp) ? DatabaseSource.DatabaseNameApp : DatabaseSource.DatabaseName)));
            sb.AppendLine(String.Format("WHERE [Name] like '{0}' AND Type=1", EscapeLiteral(sqlTableName)));

            return sb.ToString();
        }

        /// <summary>
        /// Finds a table by name, together with the extension objects attached to it, using SQL
        /// that depends on ds.DataSourceVersion. An unlisted version leaves the script empty, so
        /// the method returns "". Both arguments are quote-escaped first because they are pasted
        /// between ' ' in the SQL.
        /// </summary>
        internal static string GetAllFromNAVAppObjectMetadata(string tableName, string tableGUIDExt, Model.Nav.NavDatabaseDataSource ds)
        {
            string script = string.Empty;
            tableName = EscapeLiteral(tableName);
            tableGUIDExt = EscapeLiteral(tableGUIDExt);

            switch (ds.DataSourceVersion)
            {
                case "11.0":
                case "12.0":
                    {
                        // The GUID is spliced into the SQL without surrounding quotes, where it is
                        // compared with NA.ID and with 0x0. An empty GUID therefore becomes the
                        // binary literal 0x00, and any other value becomes a quoted string.
                        if (string.IsNullOrEmpty(tableGUIDExt))
                            tableGUIDExt = "0x00";
                        else
                            tableGUIDExt = "'" + tableGUIDExt + "'";

                        // The first branch returns matching app objects of type 1. The middle
                        // branch returns objects from the [Object] table, guarded by a comparison
                        // of 0x0 with the GUID. The last branch returns type 15 objects whose
                        // parent in [Object] matches the name, with TableNameExt built as parent +
                        // '_' + object name.
                        script =
                            @"SELECT AOM.[Object ID] AS TableID, AOM.[Object Name],
    AOM.[Object Name] AS TableNameExt,
    AOM.[Object Type] AS ObjectType, 
    NA.ID AS ExtensionID,
    NA.[Name] AS ModuleName
FROM [{0}].[dbo].[NAV App Object Metadata] AS AOM
INNER JOIN [{0}].[dbo].[NAV App] AS NA
ON AOM.[App Package ID] = NA.[Package ID]
WHERE AOM.[Object Type]  IN(1)
AND AOM.[Object Name] LIKE REPLACE('" + tableName + @"',' ','')
OR AOM.[Object Name] LIKE '" + tableName + @"'
OR AOM.[Object Name] LIKE REPLACE('" + tableName + @"','_','.')
AND NA.ID = " + tableGUIDExt + @"
UNION ALL 
SELECT a.ID AS TableID, a.[Name] AS[Object Name], 
 a.[Name] AS[Object Name], 
 a.[Type] AS[Object Type],  
  NULL AS ID,  
  a.[Name] AS ModuleName
FROM [{0}].[dbo].[Object] a
WHERE a.[Type] = 1
AND a.[Name] LIKE '" + tableName + @"'
AND 0x0 = " + tableGUIDExt + @"
UNION ALL 

SELECT aom.[Object ID] AS TableID, aomparent.[Name] AS[Object Name] , 
                               aomparent.[Name] + '_' + aom.[Object Name] AS TableNameExt, 
                               aom.[Object Type] AS ObjectType, 
                               a.ID AS ExtensionID, 
                               a.[Name] AS ModuleName
                           FROM [{0}].[dbo].[NAV App] a
                           INNER JOIN [{0}].[dbo].[NAV App Object Metadata] aom ON a.[Package ID] = aom.[App Package ID]
                           LEFT OUTER JOIN [{0}].[dbo].[Object] aomparent ON aom.[Object Subtype] = aomparent.[ID]
                           WHERE 
                               aom.[Object Type] = 15 
                               AND aomparent.[Type] = 1 
                               AND aomparent.[Name] 
                               LIKE '" + tableName + @"'
                               AND a.ID = " + tableGUIDExt;

                        // The database name is inserted with Replace instead of String.Format
                        // because tableName is already concatenated into the text. A '{' or '}' in
                        // that name would make String.Format throw or misread the text.
                        script = script.Replace("{0}", EscapeIdentifier(!string.IsNullOrEmpty(ds.DatabaseNameApp) ? ds.DatabaseNameApp : ds.DatabaseName));
                    }
                    break;
                case "13.0":
                case "14.0":
                    {
                        if (string.IsNullOrEmpty(tableGUIDExt))
                            tableGUIDExt = "0x00";
                        else
                            tableGUIDExt = "'" + tableGUIDExt + "'";

                        // Holds the same three parts as the 11.0 script, in a different order. The
                        // last part returns non-type-15 app objects matching the name, in place of
                        // the type 1 filter. The GUID is applied to both app branches.
                        script =
        @"SELECT aom.[Object ID] AS TableID, aomparent.[Name] AS[Object Name] , 
                               aomparent.[Name] + '_' + aom.[Object Name] AS TableNameExt, 
                               aom.[Object Type] AS ObjectType, 
                               a.ID AS ExtensionID, 
                               a.[Name] AS ModuleName
                           FROM [{0}].[dbo].[NAV App] a
                           INNER JOIN [{0}].[dbo].[NAV App Object Metadata] aom ON a.[Package ID] = aom.[App Package ID]
                           LEFT OUTER JOIN [{0}].[dbo].[Object] aomparent ON aom.[Object Subtype] = aomparent.[ID]
                           WHERE 
                               aom.[Object Type] = 15 
                               AND aomparent.[Type] = 1 
                               AND aomparent.[Name] 
                               LIKE '" + tableName + @"'
                               AND a.ID = " + tableGUIDExt + @"
                           UNION ALL
                           SELECT a.ID AS TableID, a.[Name] AS[Object Name],
                               a.[Name] AS[Object Name],
                               a.[Type] AS[Object Type], 
                                NULL AS ID, 
                                a.[Name] AS ModuleName
                           FROM [{0}].[dbo].[Object] a
                           WHERE a.[Type] = 1
                           AND a.[Name]
                           LIKE '" + tableName + @"'
                           AND  0x0 =  " + tableGUIDExt + @"
                           UNION ALL
                           SELECT aom.[Object ID] AS TableID, aom.[Object Name],
                               aom.[Object Name],
                               aom.[Object Type], 
                               a.ID, 
                               a.[Name] AS ModuleName
                           FROM [{0}].[dbo].[NAV App] a
                           INNER JOIN [{0}].[dbo].[NAV App Object Metadata] aom ON a.[Package ID] = aom.[App Package ID]
                           WHERE aom.[Object Type] <> 15
                           AND aom.[Object Name]
                           LIKE '" + tableName + @"'
                           AND a.ID = " + tableGUIDExt + @" ";

                        script = script.Replace("{0}", EscapeIdentifier(!string.IsNullOrEmpty(ds.DatabaseNameApp) ? ds.DatabaseNameApp : ds.DatabaseName));
                    }
                    break;
                // From this version on, the parent of a type 15 object is looked up in the same
                // metadata table, with its Object ID equal to the child's Object Subtype. The GUID
                // filter is appended only when a GUID is given, so with no GUID the extension
                // objects of every app match. For example, parent "Customer" with extension object
                // "Ext" gives TableNameExt "Customer_Ext".
                case "15.0":
                    {
                        script =
                            @"SELECT aom.[Object ID] AS TableID,aomparent.[Object Name], aomparent.[Object Name] + '_' + aom.[Object Name] AS TableNameExt,aom.[Object Type] AS ObjectType, a.ID AS ExtensionID, a.[Name] AS ModuleName
FROM [{0}].[dbo].[NAV App] a
INNER JOIN [{0}].[dbo].[NAV App Object Metadata] aom ON a.[Package ID] = aom.[App Package ID]
LEFT OUTER JOIN [{0}].[dbo].[NAV App Object Metadata] aomparent ON aom.[Object Subtype]  = aomparent.[Object ID]
WHERE aom.[Object Type] = 15 AND aomparent.[Object Type] = 1 AND aomparent.[Object Name] LIKE '" + tableName + @"' ";

                        if (!string.IsNullOrEmpty(tableGUIDExt))
                            script = script + @"AND a.ID = '" + tableGUIDExt + @"' ";

                        script = script + @"UNION ALL
SELECT aom.[Object ID] AS TableID, aom.[Object Name],aom.[Object Name],aom.[Object Type], a.ID, a.[Name] AS ModuleName 
FROM [{0}].[dbo].[NAV App] a
INNER JOIN [{0}].[dbo].[NAV App Object Metadata] aom ON a.[Package ID] = aom.[App Package ID]
WHERE aom.[Object Type] <> 15 AND aom.[Object Name] LIKE '" + tableName + @"' ";

                        if (!string.IsNullOrEmpty(tableGUIDExt))
                            script = script + @"AND a.ID = '" + tableGUIDExt + @"' ";

                        script = script.Replace("{0}", EscapeIdentifier(!string.IsNullOrEmpty(ds.DatabaseNameApp) ? ds.DatabaseNameApp : ds.DatabaseName));
                    }
                    break;
                case "16.0":
                case "17.0":
                case "18.0":
                case "19.0":
                case "20.0":
                case "21.0":
                case "22.0":
                case "23.0":
                case "24.0":
                    {
                        // Same shape as the 15.0 script, but it uses [Published Application] and
                        // [Application Object Metadata] joined on Package ID. The non-extension
                        // branch also requires Object Subtype 'Normal'.
                        script =
                            @"SELECT aom.[Object ID] AS TableID, aomparent.[Object Name], aomparent.[Object Name] + '_' + aom.[Object Name] AS TableNameExt,aom.[Object Type] AS ObjectType, a.ID AS ExtensionID, a.[Name] AS ModuleName
FROM [{0}].[dbo].[Published Application] a
INNER JOIN [{0}].[dbo].[Application Object Metadata] aom ON a.[Package ID] = aom.[Package ID]
LEFT OUTER JOIN [{0}].[dbo].[Application Object Metadata] aomparent ON aom.[Object Subtype]  = aomparent.[Object ID]
WHERE aom.[Object Type] = 15 AND aomparent.[Object Type] = 1 AND aomparent.[Object Name] LIKE '" + tableName + @"' ";

                        if (!string.IsNullOrEmpty(tableGUIDExt))
                            script = script + @"AND a.ID = '" + tableGUIDExt + @"' ";

                        script = script + @"UNION ALL
SELECT aom.[Object ID] AS TableID, aom.[Object Name],aom.[Object Name],aom.[Object Type], a.ID, a.[Name] AS ModuleName 
FROM [{0}].[dbo].[Published Application] a
INNER JOIN [{0}].[dbo].[Application Object Metadata] aom ON a.[Package ID] = aom.[Package ID]
WHERE aom.[Object Type] <> 15 AND aom.[Object Subtype] = 'Normal' AND aom.[Object Name] LIKE '" + tableName + @"' ";

                        if (!string.IsNullOrEmpty(tableGUIDExt))
                            script = script + @"AND a.ID = '" + tableGUIDExt + @"' ";

                        script = script.Replace("{0}", EscapeIdentifier(!string.IsNullOrEmpty(ds.DatabaseNameApp) ? ds.DatabaseNameApp : ds.DatabaseName));
                    }
                    break;
                case "25.0":
                case "26.0":
                    // Only non-extension objects with subtype 'Normal' are returned here, and
                    // TableNameExt is just the object name. The database name goes into the text
                    // directly instead of through a {0} placeholder.
                    string database = EscapeIdentifier(!string.IsNullOrEmpty(ds.DatabaseNameApp) ? ds.DatabaseNameApp : ds.DatabaseName);

                    script = @"
                            SELECT 
	                            aom.[Object ID] AS TableID, 
	                            aom.[Object Name],
	                            aom.[Object Name] AS TableNameExt,
	                            aom.[Object Type] AS ObjectType, 
	                            a.ID AS ExtensionID, 
	                            a.[Name] AS ModuleName  
                            FROM [" + database + @"].[dbo].[Published Application] a
                            INNER JOIN [" + database + @"].[dbo].[Application Object Metadata] aom ON a.[Package ID] = aom.[Package ID]
                            WHERE aom.[Object Type] <> 15 
	                            AND aom.[Object Subtype] = 'Normal' 
	                            AND aom.[Object Name] LIKE '" + tableName + @"'";

                    if (!string.IsNullOrEmpty(tableGUIDExt))
                        script = script + @"AND a.ID = '" + tableGUIDExt + @"' ";

                    break;
            }

            return script;
        }

        /// <summary>
        /// Doubles single quotes so that a value can sit inside a T-SQL string literal. For
        /// example, "Vendor's" becomes "Vendor''s". Null returns null.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Doubles ']' so that a value can sit inside a bracketed T-SQL identifier. For example,
        /// "a]b" becomes "a]]b". Null returns null.
        /// </summary>
        private static string EscapeIdentifier(string value)
        {
            return value == null ? null : value.Replace("]", "]]");
        }
    }
}
