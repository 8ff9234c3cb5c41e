/*
 * Reads the structure and settings of an ERP database on SQL Server into the shared DataSource
 * object: its collation, the characters that are invalid in identifiers, the company list, the
 * per-company currency, country, dimension and year data, the table and column layout with table
 * IDs, and license keys. Every query runs through CreateSqlCommand on the base connector's
 * connection and writes its results onto DataSource. InvalidIdentificators must be filled before
 * names are cleaned, and TableList must already hold the stage tables with their CommonTable flag
 * before the per-company lookups resolve SQL table names. Most failures are rethrown as
 * ConnectorException with a method-specific error code, while the collation and license readers
 * return null instead.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using RenveRex.Model;
using RenveRex.Mef;
using RenveRex.Utility;
using System.Data.Common;
using System.Linq;
using Microsoft.Data.SqlClient;
using RenveRex.Utility.Exceptions;
using RenveRex.Model.Modules.TablesColumns;
using System.Transactions;
using System.Data;
using RenveRex.Model.Interface.Nav;
using System.IO;
using RenveRex.Model.Nav;

namespace RenveRex.SqlConnector
{
    public class NavDatabaseConnectorTenat : DynamicsDatabaseConnector, INavDatabaseConnectorTenat
    {
        /// <summary>
        /// The attribute belongs to the appSettings property that follows. It is filled either by
        /// MEF composition or directly by the first constructor. While it is null,
        /// GetTranslatedTableNames returns the names it was given, unchanged.
        /// </summary>
        [Import("ApplicationSettings")]
        #region Properties
        private ApplicationSettings appSettings { get; set; }
        
        /// <summary>
        /// The base class stores the source as a wider type and this property casts it with "as".
        /// If the base holds a source of another type, the property is null and every member below
        /// that reads DataSource fails.
        /// </summary>
        public new NavDatabaseDataSourceTenat DataSource { get { return base.DataSource as NavDatabaseDataSourceTenat; } }

        #endregion Properties 

        #region Constructor

        /// <summary>
        /// Takes the settings from the caller and does not run MEF composition. The data source is
        /// passed on as the base type, so DataSource only works if the object given is in fact a
        /// NavDatabaseDataSourceTenat.
        /// </summary>
        public NavDatabaseConnectorTenat(Utility.ApplicationSettings appSettings, NavDatabaseDataSource navDBDataSource)
            : base(navDBDataSource)
        {
            this.appSettings = appSettings;
        }


        public NavDatabaseConnectorTenat(NavDatabaseDataSourceTenat navDBDataSource)
            : base(navDBDataSource)
        {
            // Recomposes this instance through MefLibrary, which is how the [Import]-marked
            // appSettings can get a value when no settings are passed in.
            MefLibrary.ReComposePart(this, true);
        }

        #endregion Constructor

        #region Functions

        #region Find Sql Properties

        public override void GetSQLCollation()
        {
            // An empty string makes the overload below fall back to the connection string of the
            // data source.
            GetSQLCollation(string.Empty);
        }

        /// <summary>
        /// Reads Collation from a database 
        /// </summary>
        public override void GetSQLCollation(string sqlConnectionString)
        {
            try
            {
                // A null or empty argument is replaced by DataSource.GetConnectionString(true), so
                // callers may pass nothing and still reach the configured database.
                sqlConnectionString = (!String.IsNullOrEmpty(sqlConnectionString) ? sqlConnectionString : DataSource.GetConnectionString(true));
                // Each call replaces the shared SqlConnection with a new one, so later queries in
                // this class run against this connection string.
                SqlConnection = new SqlConnection(sqlConnectionString);
                if (!IsConnectionOpen())
                    OpenConnection(true);

                // The collation is read for DatabaseNameApp. The helper returns null on any
                // failure instead of throwing, so a failed read leaves SQLCollation set to null
                // rather than raising an error here.
                DataSource.SQLCollation = GetSQLCollationFromDataSource(DataSource.DatabaseNameApp);
            }
            catch (Exception ex)
            {
                throw new Utility.Exceptions.ConnectorException("ERROR_", ex.Message4BI(), ex, "NavDatabaseConnector.GetSQLCollation");
            }
        }

        /// <summary>
        /// Gets a collation of the defined database
        /// </summary>
        /// <param name="sourceDBName">string</param>
        /// <returns>String</returns>
        private string GetSQLCollationFromDataSource(string sourceDBName)
        {
            string retValue = string.Empty;

            try
            {
                // DATABASEPROPERTYEX returns NULL for an unknown database name. The name is sent
                // as a parameter and not joined into the SQL text.
                string query = "SELECT DATABASEPROPERTYEX(@sourceDBName,'Collation')";

                using (SqlCommand sqlCommand = CreateSqlCommand(query))
                {
                    sqlCommand.Parameters.AddWithValue("@sourceDBName", sourceDBName ?? string.Empty);
                    // A negative _connectionTimeout leaves the command at its default timeout.
                    if (_connectionTimeout >= 0) sqlCommand.CommandTimeout = _connectionTimeout;
                    // A NULL result comes back as DBNull, whose ToString is empty, so an unknown
                    // database yields an empty collation rather than null.
                    object collation = sqlCommand.ExecuteScalar();
                    if (retValue != null)
                    { retValue = collation.ToString(); }
                }
            }
            catch (System.InvalidOperationException)
            {
                // Every exception type ends in null, so callers cannot tell a connection problem
                // from a missing result.
                return null;
            }
            catch (SqlException)
            {
                return null;
            }
            catch (Exception)
            {
                return null;
            }

            return retValue;
        }

        #endregion Find Sql Properties

        #region Read Nav Structure

        /// <summary>
        /// Only reads the invalid identifier characters into DataSource. The instance argument does
        /// not take part, and the other readers in this class are not started from here.
        /// </summary>
        public override void ReadDynamicsStructure(RalreTo instance)
        {
            try
            {
                DataSource.InvalidIdentificators = GetInvalidIdentificators();
            }
            catch (Exception ex)
            {
                throw new Utility.Exceptions.ConnectorException("ERROR_121", ex.Message4BI(), ex, "NavDatabaseConnector.ReadDynamicsStructure");
            }
        }

        #region Get Companies

        private void GetCompaniesData()
        {
            #region Variables

            try
            {
                // The company list is read from the Company table of DatabaseName. The same query
                // appears in CreateWhereCondition.
                string query = "Select [Name] from [" + DataSource.DatabaseName + "].[dbo].[Company]";
                using (SqlCommand sqlCommand = CreateSqlCommand(query))
                {
                    using (SqlDataReader dataReaderCompanies = sqlCommand.ExecuteReader())
                    {
                        // The list is cleared only after the reader opened, so a failed query
                        // leaves the earlier companies in place, and a repeated call does not add
                        // duplicates.
                        DataSource.Companies.Clear();
                        while (dataReaderCompanies.Read())
                        {
                            string name = dataReaderCompanies["Name"].ToString();
                            // Invalid identifier characters are replaced with "_" so the name
                            // matches the company prefix that the per-company table names use.
                            // InvalidIdentificators must already be filled.
                            name = name.ReplaceCharacters(DataSource.InvalidIdentificators, "_");

                            Company company = new Company(name, DataSource.Color);
                            company.DataSourceID = DataSource.ID;
                            DataSource.Companies.Add(company);
                        }
                    }
                }
                // The per-company lookups run only after the whole company list is built. Their
                // ConnectorExceptions land in the general catch below and are wrapped again as
                // ERROR_122.
                SetUpCompaniesData();
            }
            catch (InvalidOperationException ex)
            {
                throw new Utility.Exceptions.ConnectorException("ERROR_122", ex.Message4BI(), ex, "NavDatabaseConnector.GetCompaniesData");
            }
            catch (SqlException ex)
            {
                throw new Utility.Exceptions.ConnectorException("ERROR_122", ex.Message4BI(), ex, "NavDatabaseConnector.GetCompaniesData");
            }
            catch (Exception ex)
            {
                throw new Utility.Exceptions.ConnectorException("ERROR_122", ex.Message, ex, "NavDatabaseConnector.GetCompaniesData");
            }
            #endregion Variables all
        }

        /// <summary>
        /// Set up countries and currencies for companies
        /// </summary>
        private void SetUpCompaniesData()
        {
            // Runs in a fixed order for each company. Each step resolves table names from
            // TableList, so a missing stage table fails that company and stops the loop, leaving
            // later companies without their data.
            foreach (Company c in DataSource.Companies)
            {
                SetCompanyCountryCollection(c);
                SetCompanyDimensionCollection(c);
                SetCompanyCurrency(c);
                SetCompanyCurrencyCollection(c);
                SetCompanyCountry(c);
                SetDataSourceDateProperties(c);
            }
        }

        /// <summary>
        /// Sets the start year and the number of years of a company from the data source
        /// </summary>
        private void SetDataSourceDateProperties(Company company)
        {
            try
            {
                string companyName = string.Empty;

                companyName = company.Name;
                // When the name contains both "[" and "]", one extra "]" is appended before it
                // goes into the script. GetNavTableNameBYID does the same.
                companyName = !(companyName.IndexOf('[') == -1 || companyName.IndexOf(']') == -1) ? companyName + "]" : companyName;

                string itemBudgetTable = string.Empty;
                string glEntryTable = string.Empty;

                // Only for version 15.0 are the two SQL table names looked up in TableList. Other
                // versions pass empty strings to the script builder. Both stage tables must exist
                // here, or the null result fails with ERROR_123.
                if (DataSource.DataSorceVersionDouble == 15.0)
                {
                    var glentryTable = DataSource.TableList.Where(l => l.TableNameStage == "G_L Entry").FirstOrDefault();
                    var itemBudgetTabl = DataSource.TableList.Where(l => l.TableNameStage == "Item Budget Entry").FirstOrDefault();

                    // The variables are crossed to match the call below: DateProperties takes
                    // the G/L entry table first and the item budget table second.
                    itemBudgetTable = glentryTable.TableNameSql.ToString();
                    glEntryTable = itemBudgetTabl.TableNameSql.ToString();
                }

                // NavSqlScripts builds the version-specific query, which must return StartYear and
                // NumberOfYears columns.
                string query = NavSqlScripts.DateProperties(DataSource.DataSourceVersion, DataSource.DatabaseName, companyName, itemBudgetTable, glEntryTable);

                using (SqlCommand sqlCommad = CreateSqlCommand(query))
                {
                    using (SqlDataReader dataReader = sqlCommad.ExecuteReader())
                    {
                        // Only the first row counts. With no row the company keeps its existing
                        // StartYear and NumberOfYears.
                        if (dataReader.Read())
                        {
                            // Used when the column is empty or not a date: last year as the start
                            // year, and 1 as the year value behind NumberOfYears.
                            int dataSourceStartYear = (DateTime.Now.Year - 1);
                            int dataSourceNumberOfYears = 1;

                            string startYearValue = dataReader["StartYear"].ToString();
                            if (!string.IsNullOrWhiteSpace(startYearValue))
                            {
                                DateTime result = new DateTime();
                                if (DateTime.TryParse(startYearValue, out result))
                                    dataSourceStartYear = result.Year;
                            }

                            startYearValue = dataReader["NumberOfYears"].ToString();
                            if (!string.IsNullOrWhiteSpace(startYearValue))
                            {
                                DateTime result = new DateTime();
                                // The NumberOfYears column is also parsed as a date and only its
                                // year is kept. That year becomes the count on the last line of
                                // this block.
                                if (DateTime.TryParse(startYearValue, out result))
                                    dataSourceNumberOfYears = result.Year;
                            }

                            // The earlier of the company's current start year and the year from
                            // the database is kept. Any result at or below 1900, including an
                            // unset 0, becomes 2000.
                            company.StartYear = (company.StartYear > dataSourceStartYear) ? dataSourceStartYear : company.StartYear;
                            if (company.StartYear <= 1900)
                                company.StartYear = 2000;
                            // The count is how far the parsed year lies past the current year,
                            // with a floor of 0. A year two past the current one gives 2. The
                            // default of 1 gives a negative difference and so 0.
                            company.NumberOfYears = ((dataSourceNumberOfYears - DateTime.Now.Year) > 0) ? dataSourceNumberOfYears - DateTime.Now.Year : 0;
                        }
                    }
                }
            }
            catch (InvalidOperationException ex)
            {
                throw new Utility.Exceptions.ConnectorException("ERROR_123", ex.Message4BI(), ex, "NavDatabaseConnector.SetDataSourceDateProperties");
            }
            catch (SqlException ex)
            {
                throw new Utility.Exceptions.ConnectorException("ERROR_123", ex.Message4BI(), ex, "NavDatabaseConnector.SetDataSourceDateProperties");
            }
            catch (Exception ex)
            {
                throw new Utility.Exceptions.ConnectorException("ERROR_123", ex.Message, ex, "NavDatabaseConnector.SetDataSourceDateProperties");
            }
        }

        private void SetCompanyCurrency(Company company)
        {
            try
            {
                // Resolves the company's General Ledger Setup table and then cleans the whole
                // resolved name, company prefix included.
                string nNavTableNameById = GetNavTableNameBYID(company.Name, "General Ledger Setup").ReplaceCharacters(DataSource.InvalidIdentificators, "_");

                string tableCountryQuery = " SELECT [LCY Code] as Code, [Additional Reporting Currency] as AdditionalCode" +
                                            " FROM  [" + DataSource.DatabaseName + "].[dbo].[" + nNavTableNameById + "] ";

                using (SqlCommand cmdCurrency = CreateSqlCommand(tableCountryQuery))
                {
                    using (SqlDataReader dataReaderCurrency = cmdCurrency.ExecuteReader())
                    {
                        // Only the first setup row is read. With no row, LocalCurrency and
                        // AdditionalCurrency keep their previous values.
                        if (dataReaderCurrency.Read())
                        {
                            company.LocalCurrency = dataReaderCurrency["Code"].ToString();
                            company.AdditionalCurrency = dataReaderCurrency["AdditionalCode"].ToString();
                        }
                    }
                }
            }
            catch (InvalidOperationException ex)
            {
                throw new Utility.Exceptions.ConnectorException("ERROR_127", ex.Message4BI(), ex, "NavDatabaseConnector.SetCompanyCurrency");
            }
            catch (SqlException ex)
            {
                throw new Utility.Exceptions.ConnectorException("ERROR_127", ex.Message4BI(), ex, "NavDatabaseConnector.SetCompanyCurrency");
            }
            catch (Exception ex)
            {
                throw new Utility.Exceptions.ConnectorException("ERROR_127", ex.Message, ex, "NavDatabaseConnector.SetCompanyCurrency");
            }
        }

        /// <summary>
        /// Filling currency collection
        /// </summary>
        private void SetCompanyCurrencyCollection(Company company)
        {
            // This name lookup sits outside the try, so its failure leaves the method unwrapped
            // instead of as ERROR_125.
            string nNavTableNameById = GetNavTableNameBYID(company.Name, "Currency").ReplaceCharacters(DataSource.InvalidIdentificators, "_");

            string tableCountryQuery = "select [Code] from [" + DataSource.DatabaseName + "].[dbo].[" + nNavTableNameById + "]";
            try
            {
                using (SqlCommand sqlCmd = CreateSqlCommand(tableCountryQuery))
                {
                    using (SqlDataReader dataReaderCompany = sqlCmd.ExecuteReader())
                    {
                        while (dataReaderCompany.Read())
                            company.AllCurrencies.Add(dataReaderCompany["Code"].ToString());

                    }
                    // An empty code is added after all the read codes, even when the table has no
                    // rows, so AllCurrencies always gets at least one new entry.
                    company.AllCurrencies.Add("");
                }
            }
            catch (InvalidOperationException ex)
            {
                throw new Utility.Exceptions.ConnectorException("ERROR_125", ex.Message4BI(), ex, "NavDatabaseConnector.SetCompanyCurrencyCollection");
            }
            catch (SqlException ex)
            {
                throw new Utility.Exceptions.ConnectorException("ERROR_125", ex.Message4BI(), ex, "NavDatabaseConnector.SetCompanyCurrencyCollection");
            }
            catch (Exception ex)
            {
                throw new Utility.Exceptions.ConnectorException("ERROR_125", ex.Message, ex, "NavDatabaseConnector.SetCompanyCurrencyCollection");
            }
        }

        private void SetCompanyCountry(Company company)
        {
            try
            {
                string tableCompanyName = string.Empty;

                // Two tables are resolved here: Company Information for the company's own country
                // code, and Country for the names joined onto it.
                string nNavTableNameById = GetNavTableNameBYID(company.Name, "Company Information").ReplaceCharacters(DataSource.InvalidIdentificators, "_");
                string nNavCountryFromTableId = GetNavTableNameBYID(company.Name, "Country").ReplaceCharacters(DataSource.InvalidIdentificators, "_");
                string fromTableNameCounterCode = "";

                // The part after the first "$" is the table name without its company prefix, and
                // it also names the code column. For example, "Acme$Country_Region" gives
                // "Country_Region", so the column read is "[Country_Region Code]". A name with no
                // "$" is used as it is.
                if (nNavCountryFromTableId.Split(new char[] { '$' }).Length > 1)
                    fromTableNameCounterCode = nNavCountryFromTableId.Split(new char[] { '$' })[1];
                else
                    fromTableNameCounterCode = nNavCountryFromTableId.Split(new char[] { '$' })[0];

                SqlCommand cmdtable;
                // Versions 3.01 and 3.1 use the fixed column "Country Code" and build the Country
                // table name straight from company.Name. Later versions use the resolved name and
                // the derived column.
                if (DataSource.DataSourceVersion == "3.01" || DataSource.DataSourceVersion == "3.1")
                    tableCompanyName = " SELECT a.[Country Code], b.[Name] " +
                               " FROM [" + DataSource.DatabaseName + "].[dbo].[" + nNavTableNameById + "] a " +
                               " left join [" + DataSource.DatabaseName + "].[dbo].[" + company.Name + "$Country] b on a.[Country Code] = b.Code ";
                else
                    tableCompanyName = " SELECT a.[" + fromTableNameCounterCode + " Code], b.[Name] " +
                               " FROM [" + DataSource.DatabaseName + "].[dbo].[" + nNavTableNameById + "] a " +
                               " left join [" + DataSource.DatabaseName + "].[dbo].[" + nNavCountryFromTableId + "] b on a.[" + fromTableNameCounterCode + " Code] = b.Code ";

                using (cmdtable = CreateSqlCommand(tableCompanyName))
                {
                    using (SqlDataReader dataReaderCompany = cmdtable.ExecuteReader())
                    {
                        // Only the first row is read. The left join keeps that row when no Country
                        // entry matches, and then the Name is empty.
                        if (dataReaderCompany.Read())
                        {
                            if (DataSource.DataSourceVersion == "3.01" || DataSource.DataSourceVersion == "3.1")
                                company.CountryCode = dataReaderCompany["Country Code"].ToString();
                            else
                                company.CountryCode = dataReaderCompany[fromTableNameCounterCode + " Code"].ToString();
                            company.CountryName = dataReaderCompany["Name"].ToString();
                        }
                    }
                }
            }
            catch (InvalidOperationException ex)
            {
                throw new Utility.Exceptions.ConnectorException("ERROR_128", ex.Message4BI(), ex, "NavDatabaseConnector.SetCompanyCountry");
            }
            catch (SqlException ex)
            {
                throw new Utility.Exceptions.ConnectorException("ERROR_128", ex.Message4BI(), ex, "NavDatabaseConnector.SetCompanyCountry");
            }
            catch (Exception ex)
            {
                throw new Utility.Exceptions.ConnectorException("ERROR_128", ex.Message, ex, "NavDatabaseConnector.SetCompanyCountry");
            }
        }

        /// <summary>
        /// Filling country collection
        /// </summary>
        private void SetCompanyCountryCollection(Company company)
        {
            try
            {
                SqlCommand cmdCounty;

                // The resolved, cleaned Country table name is used here as a whole, whereas
                // SetCompanyCountry splits it.
                string nNavTableNameById = GetNavTableNameBYID(company.Name, "Country").ReplaceCharacters(DataSource.InvalidIdentificators, "_");

                string query = "";
                string db = "";

                db = "[" + DataSource.DatabaseName + "].[dbo].";
                query = "select [Code], [Name] from " + db + "[" + nNavTableNameById + "]";
                using (cmdCounty = CreateSqlCommand(query))
                {
                    using (SqlDataReader dataReaderCountry = cmdCounty.ExecuteReader())
                    {
                        while (dataReaderCountry.Read())
                            company.AddCountry((company.AllCountries.Count + 1).ToString(), dataReaderCountry["Code"].ToString(), dataReaderCountry["Name"].ToString(), "");
                    }
                }
                // A blank country is always added last, numbered after the read rows. This happens
                // even when the table is empty.
                company.AddCountry((company.AllCountries.Count + 1).ToString(), "", "", "");
            }
            catch (InvalidOperationException ex)
            {
                throw new Utility.Exceptions.ConnectorException("ERROR_124", ex.Message4BI(), ex, "NavDatabaseConnector.SetCompanyCountryCollection");
            }
            catch (SqlException ex)
            {
                throw new Utility.Exceptions.ConnectorException("ERROR_124", ex.Message4BI(), ex, "NavDatabaseConnector.SetCompanyCountryCollection");
            }
            catch (Exception ex)
            {
                throw new Utility.Exceptions.ConnectorException("ERROR_124", ex.Message, ex, "NavDatabaseConnector.SetCompanyCountryCollection");
            }
        }

        /// <summary>
        /// filling dimensions collection
        /// </summary>
        private void SetCompanyDimensionCollection(Company company)
        {
            try
            {
                string nNavTableNameById = GetNavTableNameBYID(company.Name, "Dimension").ReplaceCharacters(DataSource.InvalidIdentificators, "_");

                string tableDimensionQuery = " SELECT [Code], [Name] from [" + DataSource.DatabaseName + "].[dbo].[" + nNavTableNameById + "]";

                using (SqlCommand cmdDim = CreateSqlCommand(tableDimensionQuery))
                {
                    using (SqlDataReader dataReaderDimensions = cmdDim.ExecuteReader())
                    {
                        while (dataReaderDimensions.Read())
                        {
                            // Dimensions are numbered the same way as countries, each with "0" as
                            // the last argument. No blank entry is added afterwards.
                            company.AddDimension((company.AllDimensions.Count + 1).ToString(), dataReaderDimensions["Code"].ToString(), dataReaderDimensions["Name"].ToString(), "0");
                        }
                    }
                }
            }
            catch (InvalidOperationException ex)
            {
                throw new Utility.Exceptions.ConnectorException("ERROR_129", ex.Message4BI(), ex, "NavDatabaseConnector.SetCompanyDimensionCollection");
            }
            catch (SqlException ex)
            {
                throw new Utility.Exceptions.ConnectorException("ERROR_129", ex.Message4BI(), ex, "NavDatabaseConnector.SetCompanyDimensionCollection");
            }
            catch (Exception ex)
            {
                throw new Utility.Exceptions.ConnectorException("ERROR_129", ex.Message, ex, "NavDatabaseConnector.SetCompanyDimensionCollection");
            }
        }

        /// <summary>
        /// Creating string with invid identificators
        /// </summary>
        private string GetInvalidIdentificators()
        {
            string Dynamic365BCinvalidIdentifier = string.Empty;

            try
            {
                // Versions 3.01 and 3.1 return "." without querying, so only dots are replaced in
                // their names.
                if (DataSource.DataSourceVersion == "3.01" || DataSource.DataSourceVersion == "3.1")
                    return ".";

                string query = string.Empty;

                // The script is built for DatabaseNameApp and must return an
                // invalididentifierchars column. Only its first row is used, and with no row the
                // result is empty, so nothing gets replaced.
                query = NavSqlScripts.InvalidIdentificators(DataSource.DatabaseNameApp);

                using (SqlCommand cmdInvalidId = CreateSqlCommand(query))
                {
                    using (SqlDataReader dataReaderInvalidId = cmdInvalidId.ExecuteReader())
                    {
                        if (dataReaderInvalidId.Read())
                            Dynamic365BCinvalidIdentifier = dataReaderInvalidId["invalididentifierchars"].ToString();
                        else
                            Dynamic365BCinvalidIdentifier = string.Empty;
                    }
                }
            }
            catch (InvalidOperationException ex)
            {
                throw new Utility.Exceptions.ConnectorException("ERROR_130", ex.Message4BI(), ex, "NavDatabaseConnector.GetInvalidIdentificators");
            }
            catch (SqlException ex)
            {
                throw new Utility.Exceptions.ConnectorException("ERROR_130", ex.Message4BI(), ex, "NavDatabaseConnector.GetInvalidIdentificators");
            }
            catch (Exception ex)
            {
                throw new Utility.Exceptions.ConnectorException("ERROR_130", ex.Message, ex, "NavDatabaseConnector.GetInvalidIdentificators");
            }

            return Dynamic365BCinvalidIdentifier;
        }

        /// <summary>
        /// Create where condition for tables
        /// </summary>
        private string CreateWhereCondition(out string query)
        {
            // The out query is empty for cloud sources, so the "{0}" replacement further down has
            // no effect and the caller gets an empty query back.
            query = string.Empty;
            if (!DataSource.IsCloudSource)
                query = NavSqlScripts.TableCollection("[" + DataSource.DatabaseNameApp + "].");

            List<string> companyNames = new List<string>();
            string whereCondition = string.Empty;
            SqlCommand cmdCompany = null;
            try
            {
                string queryCompany = "Select [Name] from [" + DataSource.DatabaseName + "].[dbo].[Company]";

                using (cmdCompany = CreateSqlCommand(queryCompany))
                {
                    using (SqlDataReader dataReaderCompanies = cmdCompany.ExecuteReader())
                    {
                        while (dataReaderCompanies.Read())
                        {
                            string name = dataReaderCompanies["Name"].ToString();
                            name = name.ReplaceCharacters(DataSource.InvalidIdentificators, "_");
                            companyNames.Add(name);
                        }
                    }

                    // Builds a filter for the script's "{0}" slot, with quotes doubled. For
                    // companies A and B it gives " LIKE 'A%' OR (a.[TABLE_NAME] NOT LIKE 'A%' AND
                    // a.[TABLE_NAME] NOT LIKE 'B%') ", which keeps the first company's tables plus
                    // tables with no company prefix. With no companies, "" is returned and query
                    // keeps its placeholder.
                    if (companyNames.Count > 0)
                        whereCondition = whereCondition + " LIKE '" + companyNames.FirstOrDefault().Replace("'", "''") + "%' OR (a.[TABLE_NAME] NOT LIKE '" + companyNames.FirstOrDefault().Replace("'", "''") + "%'";
                    else
                        return "";

                    for (int i = 1; i < companyNames.Count; i++)
                    {
                        whereCondition = whereCondition + " AND a.[TABLE_NAME] NOT LIKE '" + companyNames[i].Replace("'", "''") + "%'";
                    }
                    whereCondition = whereCondition + ") ";
                    query = query.Replace("{0}", whereCondition);
                }

                // Returns the first cleaned company name. ReadTableStructure strips that prefix
                // from table names.
                return companyNames.FirstOrDefault();
            }
            catch (InvalidOperationException ex)
            {
                throw new Utility.Exceptions.ConnectorException("ERROR_131", ex.Message4BI(), ex, "NavDatabaseConnector.CreateWhereCondition");
            }
            catch (SqlException ex)
            {
                throw new Utility.Exceptions.ConnectorException("ERROR_131", ex.Message4BI(), ex, "NavDatabaseConnector.CreateWhereCondition");
            }
            catch (Exception ex)
            {
                throw new Utility.Exceptions.ConnectorException("ERROR_131", ex.Message, ex, "NavDatabaseConnector.CreateWhereCondition");
            }
        }

        private void ReadTableStructure(string sqlQuery, string company)
        {
            try
            {
                string tableName = string.Empty;

                TableStructure table = null;
                using (SqlCommand cmd = CreateSqlCommand(sqlQuery))
                {
                    using (SqlDataReader dataReader = cmd.ExecuteReader())
                    {
                        // The list of changed table and column names is reset before the stage
                        // names for this read are worked out.
                        NavisionDatabaseException.ClearChangedTableColumnsName();

                        while (dataReader.Read())
                        {
                            // Rows must come ordered by TABLE_NAME. A new table starts whenever
                            // the name differs from the one before, so rows of one table spread
                            // apart would each begin the table lookup again.
                            if (tableName.CompareTo(dataReader["TABLE_NAME"].ToString()) != 0)
                            {
                                tableName = dataReader["TABLE_NAME"].ToString();
                                // Replace removes every occurrence of the company text, not only a
                                // leading prefix. Common tables, which have no prefix, keep their
                                // name.
                                string tableNameSql = tableName.Replace(company, "");

                                if (tableNameSql.IsNavGenericTableName())
                                {
                                    // Resetting tableName makes every remaining row of a skipped
                                    // generic table enter this check and be skipped again, so its
                                    // columns never attach to the table read before it.
                                    tableName = string.Empty;
                                    continue;
                                }

                                string stageTableName = NavisionDatabaseException.GetStageTableNameException(tableNameSql, DataSource.DataSourceVersion, DataSource.InvalidIdentificators);

                                // A table already in TableList is reused, so repeated reads merge
                                // columns into it. SingleOrDefault throws when two entries share a
                                // stage name, which ends the read as ERROR_121.
                                table = DataSource.TableList.SingleOrDefault(t => t.TableNameStage == stageTableName);
                                if (table == null)
                                {
                                    table = new TableStructure() { TableNameStage = stageTableName, TableNameSql = tableNameSql, TableSchema = dataReader["TABLE_SCHEMA"].ToString() };
                                    DataSource.TableList.Add(table);
                                }

                                // "0" marks a company-specific table and "1" a common one.
                                // GetNavTableNameBYID adds the company prefix only for "0".
                                table.CommonTable = tableName.IsNavCompanyTable(company) ? "0" : "1";
                            }

                            if (table == null)
                                continue;

                            CreateColumnForTable(table, dataReader["COLUMN_NAME"].ToString(), dataReader["DATA_TYPE"].ToString(), dataReader["PRIMARY_KEY"].ToString());
                            if (table.TableNameSql == "Value Entry" && dataReader["COLUMN_NAME"].ToString().ToUpperTrim() == "Adjusted Cost".ToUpperTrim() && DataSource.DataSourceVersion == "3.1")
                                CreateColumnForTable(table, dataReader["COLUMN_NAME"].ToString(), dataReader["DATA_TYPE"].ToString(), dataReader["PRIMARY_KEY"].ToString());
                        }
                    }
                }
            }
            catch (InvalidOperationException ex)
            {
                throw new Utility.Exceptions.ConnectorException("ERROR_121", ex.Message4BI(), ex, "NavDatabaseConnector.ReadTableStructure");
            }
            catch (SqlException ex)
            {
                throw new Utility.Exceptions.ConnectorException("ERROR_121", ex.Message4BI(), ex, "NavDatabaseConnector.ReadTableStructure");
            }
            catch (Exception ex)
            {
                throw new Utility.Exceptions.ConnectorException("ERROR_121", ex.Message, ex, "NavDatabaseConnector.ReadTableStructure");
            }
        }

        private void CreateColumnForTable(TableStructure table, string originalColumnname, string columnType, string isPartOfPK)
        {
            // Columns are matched by their stage name, so the first row that yields a given stage
            // name fixes the column's SQL name, type and key flag. Later rows with the same stage
            // name are ignored.
            string columnNameStage = NavisionDatabaseException.GetStageColumnNameException(
                                        table.TableNameSql, originalColumnname, DataSource.DataSourceVersion, DataSource.InvalidIdentificators
                                        );
            var column = table.Columns.SingleOrDefault(c => c.ColumnNameStage == columnNameStage);
            if (column == null)
            {
                column = new ColumnStructure()
                {
                    ColumnNameStage = columnNameStage,
                    ColumnNameSql = originalColumnname,
                    Type = columnType,
                    IsPartOfPrimaryKey = isPartOfPK
                };
                table.Columns.Add(column);
            }
        }

        private void GetTableIDs()
        {
            try
            {
                // Table and column names of the Object table go through translation when settings
                // exist. Type 0 limits the rows to table objects, and DISTINCT removes repeated
                // name and ID pairs.
                string tableIDsql = " SELECT DISTINCT [" + GetTranslatedTableNames("Object", "Name") + "], [" + GetTranslatedTableNames("Object", "ID") + "] " +
                                    " FROM [" + DataSource.DatabaseNameApp + "].[dbo].[" + GetTranslatedTableNames("Object", "") + "] a" +
                                    " WHERE [" + GetTranslatedTableNames("Object", "Type") + "] = 0";

                using (SqlCommand cmdidSql = CreateSqlCommand(tableIDsql))
                {
                    using (SqlDataReader dataReaderIdsql = cmdidSql.ExecuteReader())
                    {
                        while (dataReaderIdsql.Read())
                        {
                            string tableName = string.Empty;

                            // The object name gets the same cleaning and stage-name exception
                            // handling as in ReadTableStructure, so both sides can be compared.
                            tableName = dataReaderIdsql[GetTranslatedTableNames("Object", "Name")].ToString().ReplaceCharacters(DataSource.InvalidIdentificators, "_");
                            tableName = NavisionDatabaseException.GetStageTableNameException(
                                tableName, DataSource.DataSourceVersion, DataSource.InvalidIdentificators);

                            // The lookup ignores dots and spaces in both stage names. A name
                            // that still does not match leaves that table's ID at 0.
                            TableStructure table = DataSource.TableList.SingleOrDefault(s => s.TableNameStage.Replace(".", "").Replace(" ", "") == tableName.Replace(".", "").Replace(" ", ""));
                            if (table != null)
                            {
                                // The ID is converted from its text form, so a value that is not a
                                // number fails the whole read as ERROR_132.
                                table.TableID = Convert.ToInt32(dataReaderIdsql[GetTranslatedTableNames("Object", "ID")].ToString());
                            }
                        }
                    }
                }
                // Tables that got no ID stay at 0 and are dropped here. The rest are sorted by
                // ascending ID and replace the list with a new one.
                DataSource.TableList = DataSource.TableList.Where(t => t.TableID > 0).OrderBy(t => t.TableID).ToList();
            }
            catch (InvalidOperationException ex)
            {
                throw new Utility.Exceptions.ConnectorException("ERROR_132", ex.Message4BI(), ex, "NavDatabaseConnector.GetTableIDs");
            }
            catch (SqlException ex)
            {
                throw new Utility.Exceptions.ConnectorException("ERROR_132", ex.Message4BI(), ex, "NavDatabaseConnector.GetTableIDs");
            }
            catch (Exception ex)
            {
                throw new Utility.Exceptions.ConnectorException("ERROR_132", ex.Message, ex, "NavDatabaseConnector.GetTableIDs");
            }
        }

        /// <summary>
        /// Gets translated table/column name
        /// </summary>
        private string GetTranslatedTableNames(string tableName, string name = "")
        {
            try
            {
                // Without settings, the column name is returned, or the table name when no column
                // is asked for. ("Object", "ID") gives "ID" and ("Object", "") gives "Object".
                if (appSettings != null)
                {
                    // Table and column names are matched case-insensitively after trimming. A
                    // table or column with no translation leaves a null that fails on the next
                    // access and is thrown as ERROR_133.
                    var table = appSettings.TranslatedTables.FirstOrDefault(t => t.OriginalTableName.ToUpper().Trim() == tableName.ToUpper().Trim());
                    if (name == "")
                        return table.TranslatedTableName;
                    var column = table.TranslatedColumns.FirstOrDefault(c => c.OrignalColumnName.ToUpper().Trim() == name.ToUpper().Trim());

                    return column.TranslatedColumnName;
                }
                else
                {
                    if (name == "")
                        return tableName;
                    return name;
                }
            }
            catch (ArgumentNullException ex)
            {
                throw new RenveRex.Utility.Exceptions.ConnectorException("ERROR_133", ex.Message4BI(), ex, "NavDatabaseConnector.GetTranslatedTableNames");
            }
            catch (Exception ex)
            {
                throw new RenveRex.Utility.Exceptions.ConnectorException("ERROR_133", ex.Message4BI(), ex, "NavDatabaseConnector.GetTranslatedTableNames");
            }
        }


        private string GetNavTableNameBYID(string companyName, string tableNameStage)
        {
            // FirstOrDefault gives null for a stage name not in TableList, and the next line then
            // throws inside the caller's try block.
            TableStructure tableStructure = DataSource.TableList.FirstOrDefault(tc => tc.TableNameStage == tableNameStage);

            if (tableStructure.CommonTable == "0")
            {
                companyName = !(companyName.IndexOf('[') == -1 || companyName.IndexOf(']') == -1) ? companyName + "]" : companyName;

                // Company tables get a "Company$Table" name. Company "Acme" with table "Currency"
                // marked "0" gives "Acme$Currency". Callers then clean the whole result.
                return companyName + "$" + tableStructure.TableNameSql;
            }

            return tableStructure.TableNameSql;
        }

        #endregion Get Companies

        #endregion Read Nav Structure

        #region License

        private byte[] GetLicenseFromServer()
        {
            byte[] license = null;

            try
            {
                // Reads the server-wide license from the master database. The connection must have
                // rights to read it.
                string query = "SELECT [license] FROM [master].[dbo].[$ndo$srvproperty]";

                using (SqlCommand sqlCommand = CreateSqlCommand(query))
                {
                    if (_connectionTimeout >= 0) sqlCommand.CommandTimeout = _connectionTimeout;
                    object license_obj = sqlCommand.ExecuteScalar();
                    // ExecuteScalar gives null when there is no row and DBNull for a NULL column.
                    // Both leave the result null.
                    if (license_obj != null)
                    {
                        if (!(license_obj is System.DBNull))
                            license = (byte[])license_obj;
                    }
                }
            }
            catch (System.InvalidOperationException)
            {
                // Any failure returns null. GetKeyFromLicense turns null into "", so GetLicenseKey
                // simply goes on to the next source.
                return null;
            }
            catch (SqlException)
            {
                return null;
            }
            catch (Exception)
            {
                return null;
            }

            return license;
        }

        private byte[] GetLicenseFromDatabase()
        {
            // Reads the license stored in the application database.
            return GetLicenseFromTable("$ndo$dbproperty");
        }

        private byte[] GetLicenseFrom2013R2Database()
        {
            // Reads the license stored in the tenant property table of the application database.
            return GetLicenseFromTable("$ndo$tenantproperty");
        }

        private byte[] GetLicenseFromTable(string tabelName)
        {
            byte[] license = null;
            try
            {
                string query = string.Empty;

                // The table name is joined straight into the SQL, so only the fixed names passed
                // by the two wrappers above reach this query.
                query = "SELECT [license] FROM [" + DataSource.DatabaseNameApp + "].[dbo].[" + tabelName + "]";

                using (SqlCommand sqlCommand = CreateSqlCommand(query))
                {
                    if (_connectionTimeout >=0) sqlCommand.CommandTimeout = _connectionTimeout;
                    object license_obj = sqlCommand.ExecuteScalar();
                    if (license_obj != null)
                    {
                        if (!(license_obj is System.DBNull))
                            license = (byte[])license_obj;
                    }
                }
            }
            catch (System.InvalidOperationException)
            {
                return null;
            }
            catch (SqlException)
            {
                return null;
            }
            catch (Exception)
            {
                return null;
            }

            return license;
        }

        private string GetKeyFromLicense(byte[] hexLicense, string key)
        {
            // A missing license gives an empty result, which means "not found" to GetLicenseKey.
            if (hexLicense == null)
                return "";

            string returnValue = "";
            // The license bytes are read as text, one line at a time, with StreamReader's default
            // encoding detection.
            using (System.IO.Stream stream = new System.IO.MemoryStream(hexLicense))
            {
                using (System.IO.StreamReader reader = new System.IO.StreamReader(stream))
                {

                    while (true)
                    {
                        string line = reader.ReadLine();
                        // Reading stops at the end or at the first empty line, so lines after a
                        // blank line are never searched.
                        if (line != null && line != "")
                        {
                            if (line.Contains(key.Trim()))
                            {
                                // The key as passed in is returned, not the matching line. The
                                // search uses the trimmed key, and the caller trims the result.
                                returnValue = key;
                                break;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }

            return returnValue;
        }
        /// <summary>
        /// Looks up a key in the license stored in the database, on the server or in the tenant database.
        /// </summary>
        /// <returns>The key if the license contains it, otherwise an empty string.</returns>
        public override string GetLicenseKey(string key)
        {
            try
            {
                string retValue = string.Empty;

                if (DataSource.DataSourceVersion != "3.1" && DataSource.DataSourceVersion != "3.01")
                    retValue = GetKeyFromLicense(GetLicenseFromDatabase(), key.ToUpper()).Trim();
                //Check Hex license in database from $ndo$dbproperty table.

                if (retValue == string.Empty)
                {
                    retValue = GetKeyFromLicense(GetLicenseFromServer(), key.ToUpper()).Trim();
                    // Check Hex license in master from $ndo$srvproperty properties table.

                    if (retValue == string.Empty)
                    {
                        retValue = GetKeyFromLicense(GetLicenseFrom2013R2Database(), key.ToUpper()).Trim();
                        // Check Hex license in Tenant database from $ndo$tenantproperty properties table
                    }
                }

                return retValue;
            }
            catch (InvalidOperationException ex)
            {
                throw new Utility.Exceptions.ConnectorException("ERROR_126", ex.Message4BI(), ex, "NavDatabaseConnector.GetLicenseKey");
            }
            catch (SqlException ex)
            {
                throw new Utility.Exceptions.ConnectorException("ERROR_126", ex.Message4BI(), ex, "NavDatabaseConnector.GetLicenseKey");
            }
            catch (Exception ex)
            {
                // General failures here are thrown as BI4Exception, not as ConnectorException like
                // the two cases above.
                throw new Utility.Exceptions.BI4Exception("ERROR_126", ex.Message, ex, "NavDatabaseConnector.GetLicenseKey");
            }
        }
        #endregion
        #endregion
    }
}
