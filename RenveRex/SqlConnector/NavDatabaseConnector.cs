/*
 * Reads table, column and company metadata from a source database and stores it on a
 * NavDatabaseDataSource. On-premises sources are read through the base class's shared
 * SqlConnection; cloud sources are read from views in an extbc_<id> schema of the instance's
 * warehouse database. ReadDynamicsStructure drives the main path in four steps: the invalid
 * identifier characters, then the company list and a table-name condition from
 * CreateWhereCondition, then DataSource.TableList from ReadTableStructure (taken from a JSON cache
 * file unless a reload is requested), and finally GetCompaniesData, which fills each company's
 * countries, dimensions, currencies and year range. The per-company queries look their table names
 * up in TableList, so table structure must be read before company data. Many methods replace the
 * shared SqlConnection in a finally block, so the next caller starts from a fresh, unopened
 * connection to the main database.
 */
using RenveRex.Mef;
using RenveRex.Model;
using RenveRex.Model.Interface;
using RenveRex.Model.Modules.TablesColumns;
using RenveRex.Model.Nav;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.Extensions;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Data;
using System.ComponentModel.Composition;
using System.IO;
using Newtonsoft.Json;
using System.Linq;
using System.Text.RegularExpressions;

namespace RenveRex.SqlConnector
{
    /// <summary>
    /// Connector for NavDatabaseDataSource sources. It reuses the base class's shared
    /// SqlConnection, CreateSqlCommand, IsConnectionOpen and OpenConnection for on-premises reads,
    /// and opens a separate warehouse connection per command for cloud reads. Most steps wrap
    /// failures into a ConnectorException carrying an ERROR_ code and the method name as context.
    /// The licence readers and ExecuteColumns are the exceptions: they return null or swallow the
    /// error instead.
    /// </summary>
    public class NavDatabaseConnector : DynamicsDatabaseConnector, INavDatabaseConnector
    {


        /// <summary>
        /// Takes the application settings directly, so GetTranslatedTableNames can use their
        /// translated table and column names from the first call.
        /// </summary>
        public NavDatabaseConnector(ApplicationSettings appSettings, NavDatabaseDataSource navDBDataSource) : base(navDBDataSource)
        {
            this.appSettings = appSettings;
        }

        /// <summary>
        /// Does not assign appSettings; that property carries an MEF Import instead. While it is
        /// null, GetTranslatedTableNames returns the names it is given unchanged.
        /// </summary>
        public NavDatabaseConnector(NavDatabaseDataSource navDBDataSource) : base(navDBDataSource)
        {
            MefLibrary.ReComposePart(this, true);
        }

        /// <summary>
        /// Source of the TranslatedTables that GetTranslatedTableNames uses to map Object table and
        /// column names; null means no translation is applied.
        /// </summary>
        [Import("ApplicationSettings")]
        private ApplicationSettings appSettings { get; set; }

        /// <summary>
        /// Hides the base DataSource behind its NavDatabaseDataSource type. The as-cast yields null
        /// if the base holds any other type, which is why both constructors take a
        /// NavDatabaseDataSource.
        /// </summary>
        public new NavDatabaseDataSource DataSource =>  base.DataSource as NavDatabaseDataSource;

        /// <summary>
        /// Builds a command against the instance's warehouse database for cloud sources. It opens a
        /// new connection for each command instead of using the shared SqlConnection, and opens it
        /// before returning, so callers can execute straight away.
        /// </summary>
        private SqlCommand GetDwhSqlCommand(RalreTo instance, string query)
        {
            SqlConnection conn = new SqlConnection(instance.WarehouseDataSource.GetConnectionString(true, true, 0));
            conn.Open();

            SqlCommand command = new SqlCommand(query, conn);
            // Ties the connection's lifetime to the command: disposing the command disposes the
            // connection. Every caller in this class wraps the result in a using block for this
            // reason.
            command.Disposed += (sender, e) => conn.Dispose();
            return command;
        }

        /// <summary>
        /// Parameterless override. Passing an empty string selects the on-premises branch of
        /// GetSQLCollation, which reads the collation over the shared connection.
        /// </summary>
        public override void GetSQLCollation()
        {
            GetSQLCollation(string.Empty);
        }

        /// <summary>
        /// Reads the collation of the database named in the given connection string over a
        /// throw-away connection, returning an empty string when the query yields no row. The
        /// database name is read from the connection before it is opened, when it reports the
        /// catalog named in its connection string.
        /// </summary>
        private string GetADFCollation(string sqlConnectionString)
        {
            //Create default sql connection to get collation
            string collation = string.Empty;
            using (SqlConnection sqlConn = new SqlConnection(sqlConnectionString))
            {
                //query to select collation
                using (SqlCommand sqlCmd = new SqlCommand("SELECT DATABASEPROPERTYEX(@databaseName,'Collation')", sqlConn))
                {
                    // The database name is sent as a parameter value rather than placed in the
                    // statement text, so it needs no quoting.
                    sqlCmd.Parameters.AddWithValue("@databaseName", sqlConn.Database);
                    //get cloud source data
                    sqlConn.Open();
                    var reader = sqlCmd.ExecuteReader();
                    // Only the first row is read. DATABASEPROPERTYEX returns a single value, or
                    // NULL for an unknown database, and ToString turns the resulting DBNull into
                    // an empty string.
                    if (reader.Read())
                        collation = reader[0].ToString();
                }
                sqlConn.Close();
            }
            return collation;
        }

        /// <summary>
        /// Stores the collation in DataSource.SQLCollation. A non-empty connection string takes the
        /// collation from that database through GetADFCollation. An empty one uses the data
        /// source's own connection string and the shared connection.
        /// </summary>
        public override void GetSQLCollation(string sqlConnectionString)
        {
            try
            {
                if (!string.IsNullOrEmpty(sqlConnectionString))
                {
                    DataSource.SQLCollation = GetADFCollation(sqlConnectionString);
                }
                else
                {
                    // Replaces the shared connection with one built from the data source before
                    // opening it, so a connection that an earlier step left pointing at another
                    // database is not used here.
                    SqlConnection = new SqlConnection(DataSource.GetConnectionString(true, false, 0));

                    if (!IsConnectionOpen())
                    {
                        OpenConnection(true, false);
                    }
                    // Reads the collation of DataSource.DatabaseName over the shared connection.
                    // GetSQLCollationFromDataSource returns null on any error, and that null is
                    // stored as it is.
                    DataSource.SQLCollation = GetSQLCollationFromDataSource(DataSource.DatabaseName);
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a connection error, is wrapped with the code ERROR_ and
                // this method's name as context.
                throw new ConnectorException("ERROR_",ex.Message4BI(),ex, "NavDatabaseConnector.GetSQLCollation");
            }
            finally
            {
                // Only the on-premises branch touched the shared connection, so only in that case
                // is it replaced with a fresh, unopened connection for the next caller.
                if (string.IsNullOrEmpty(sqlConnectionString))
                    SqlConnection = new SqlConnection(DataSource.GetConnectionString(true, false, 0));
            }
        }

        /// <summary>
        /// Entry point for reading the structure. It runs four steps in order: invalid identifier
        /// characters (on-premises only), then companies and the table-name condition, then tables
        /// and columns, then per-company data. The order matters because later steps clean names
        /// with DataSource.InvalidIdentificators and look tables up in DataSource.TableList.
        /// </summary>
        public override void ReadDynamicsStructure(RalreTo instance)
        {
            try
            {
                // Cloud sources skip the query for invalid characters. Their names are cleaned by
                // fixed rules instead, such as dropping double quotes from company names.
                if(!this.DataSource.IsCloudSource)
                  DataSource.InvalidIdentificators = GetInvalidIdentificators();
                
                string query = "";
                List<string> companies;
                // Fills query with the table-collection statement and companies with every company
                // name sorted by length, and returns the shortest name.
                string _companyString = CreateWhereCondition(out query, out companies, DataSource, instance);

                // Returns without reading anything when there is no company name, or, for
                // on-premises sources, when there is no table query.
                if ((query == "" && !DataSource.IsCloudSource) || _companyString == "")
                    return;
                // Adds the separator that sits between company name and table name in SQL table
                // names. With company ACME the prefix becomes ACME$, which ReadTableStructure
                // strips from names such as ACME$Customer.
                _companyString += "$";

                // Fills DataSource.TableList, either by running the query or by loading the cache
                // file.
                ReadTableStructure(query, _companyString, companies, DataSource, instance);

                // Runs after the table list exists, because each per-company lookup resolves its
                // table names through GetNavTableNameBYID.
                GetCompaniesData(instance, DataSource);
            }   
            catch (Exception ex)
            {  
                throw new ConnectorException("ERROR_121",ex.Message4BI(), ex , "NavDatabaseConnector.ReadDynamicsStructure");
            }
        }

        /// <summary>
        /// Reloads DataSource.Companies from the Company table, or from the cloud COMPANY view, and
        /// then fills each company's lookup data through SetUpCompaniesData. The cloud query
        /// selects NAME while the reader asks for Name; SqlDataReader's name lookup falls back to a
        /// case-insensitive match, so both paths read the same column.
        /// </summary>
        private void GetCompaniesData(RalreTo Instance, NavDatabaseDataSource ds)
        {
            string query = string.Empty;
            try
            {
                
                // Cloud data is read from views in a schema named after CloudDataSourceID, over
                // the warehouse connection. On-premises data is read from the dbo schema of
                // DatabaseName.
                if(ds.IsCloudSource)
                    query = string.Format("Select [NAME] FROM [extbc_{0}].[COMPANY]",ds.CloudDataSourceID);
                else
                {
                    query = "Select [Name] from [" + DataSource.DatabaseName + "].[dbo].[Company]";
                    // When an app database name is set, the shared connection is rebuilt for the
                    // main database before use.
                    if (!string.IsNullOrEmpty(DataSource.DatabaseNameApp))
                    {
                        SqlConnection = new SqlConnection(DataSource.GetConnectionString(true, false, 0));
                    }

                    if (!IsConnectionOpen())
                    {
                        OpenConnection(true, false);
                    }
                }
                
           
                // Cloud commands own their connection and close it when disposed. On-premises
                // commands run on the shared connection opened above.
                using (SqlCommand sqlCommand = ds.IsCloudSource ? GetDwhSqlCommand(Instance, query) : CreateSqlCommand(query))
                {
                    using (SqlDataReader SourceReader = sqlCommand.ExecuteReader())
                    {
                        // Cleared before reading, so calling this method again replaces the
                        // companies instead of adding duplicates.
                        DataSource.Companies.Clear();
                        while (SourceReader.Read())
                        {
                            string companyName = SourceReader["Name"].ToString();
                            string originalCompanyName = companyName;

                            // Company.Name holds the cleaned name that later steps use to build
                            // SQL table names, while OriginalName keeps the raw value. On-premises
                            // names have every invalid identifier character replaced with an
                            // underscore; for example, with a dot listed as invalid, A.B becomes
                            // A_B. Cloud names only lose their double quotes.
                            if (!ds.IsCloudSource)
                                companyName = companyName.ReplaceCharacters(DataSource.InvalidIdentificators, "_");
                            else
                                companyName = companyName.ReplaceCharacters("\"",""); //For azure we have only replace double quotes 

                            // Each company takes the data source's color, ID and cloud settings.
                            Company company = new Company(companyName, DataSource.Color);
                            company.DataSourceID = DataSource.ID;
                            company.IsCloudSource = ds.IsCloudSource;
                            company.CloudDataSourceID = ds.CloudDataSourceID;
                            company.OriginalName = originalCompanyName;
                            DataSource.Companies.Add(company);
                        }
                    }
                }
                // Runs after the reader and command have been disposed, so no open reader is left
                // on the shared connection when the per-company queries start.
                SetUpCompaniesData(Instance);
            }
            catch (System.InvalidOperationException invalidOpEx)
            {
                throw new ConnectorException("ERROR_122",invalidOpEx.Message4BI(), invalidOpEx, "NavDatabaseConnector.GetCompaniesData");
            }
            catch (SqlException sqlex)
            {
                throw new ConnectorException("ERROR_122",sqlex.Message4BI(), sqlex, "NavDatabaseConnector.GetCompaniesData");
            }
            catch (System.Exception ex)
            {
                throw new ConnectorException("ERROR_122",ex.Message, ex, "NavDatabaseConnector.GetCompaniesData"); 
            }
            finally 
            {
                // Runs whether or not the method succeeds, so afterwards the shared connection is
                // always a new, unopened one for the main database.
                SqlConnection = new SqlConnection(DataSource.GetConnectionString(true, false, 0));
            }
        }

        /// <summary>
        /// Fills each company in a fixed order: country list, dimension list, local and additional
        /// currency, currency list, the company's own country, then the year range. Each step
        /// throws a ConnectorException on failure, which ends the loop for the remaining companies.
        /// </summary>
        private void SetUpCompaniesData(RalreTo instance)
        {
            foreach (Company company in DataSource.Companies)
            {
                SetCompanyCountryCollection(company, DataSource, instance);
                SetCompanyDimensionCollection(company, DataSource, instance);
                SetCompanyCurrency(company, DataSource , instance);
                SetCompanyCurrencyCollection(company, DataSource, instance);
                SetCompanyCountry(company, DataSource, instance);
                SetDataSourceDateProperties(company, DataSource, instance);
            }
        }
        #region Companies data

        /// <summary>
        /// Sets company.StartYear and company.NumberOfYears. Cloud sources get fixed values.
        /// On-premises sources run the DateProperties script against the company's G/L entry and
        /// item budget tables and read one row with StartYear and NumberOfYears columns holding
        /// dates.
        /// </summary>
        private void SetDataSourceDateProperties(Company company, NavDatabaseDataSource ds, RalreTo instance)
        {
            string query = string.Empty;
            try
            {   
                string companyName = string.Empty;
                companyName = company.Name;
                // Appends a closing bracket when the name contains both brackets, so a name ending
                // in [X] becomes one ending in [X]]. This is the doubled form that T-SQL uses for
                // a closing bracket inside a bracketed identifier.
                companyName = (companyName.IndexOf('[') != -1 && companyName.IndexOf(']') != -1) ? companyName + "]" : companyName;
                string gLEntryTableName = string.Empty;
                string originalBudgetTableName = string.Empty;

                // Only versions 15 and up look up the stage tables G_L Entry and Item Budget Entry
                // to get their SQL names. For older versions both names stay empty when passed to
                // the script. If either table is absent from TableList, the null result throws and
                // is wrapped as ERROR_123.
                if (DataSource.DataSorceVersionDouble == 15)
                {
                    TableStructure GlEntry = DataSource.TableList.Where(l => l.TableNameStage == "G_L Entry").FirstOrDefault();
                    TableStructure ItemBudget = DataSource.TableList.Where(l => l.TableNameStage == "Item Budget Entry").FirstOrDefault();
                    gLEntryTableName = GlEntry.TableNameSql.ToString();
                    originalBudgetTableName = ItemBudget.TableNameSql.ToString();
                }

                if (DataSource.DataSorceVersionDouble >= 16)
                {
                    TableStructure GlEntry = DataSource.TableList.Where(l => l.TableNameStage == "G_L Entry").FirstOrDefault();
                    TableStructure ItemBudget = DataSource.TableList.Where(l => l.TableNameStage == "Item Budget Entry").FirstOrDefault();
                    gLEntryTableName = GlEntry.TableNameSql.ToString();
                    originalBudgetTableName = ItemBudget.TableNameSql.ToString();
                }
                
                // Cloud companies get a start year seven years before the current one and a year
                // count of 1, without running any query.
                if (ds.IsCloudSource)
                {
                    company.StartYear = DateTime.Now.Year - 7;
                    company.NumberOfYears = 1;
                }
                else
                {
                    // The generated script depends on DataSourceVersion and uses the
                    // bracket-adjusted company name.
                    query = NavSqlScripts.DateProperties(DataSource.DataSourceVersion, DataSource.DatabaseName, companyName, gLEntryTableName, originalBudgetTableName);
                    using (SqlCommand sqlCommand = ds.IsCloudSource ? GetDwhSqlCommand(instance, query) : CreateSqlCommand(query))
                    {
                        // Allows 18000 seconds, that is five hours, for the date scan over the
                        // entry tables.
                        sqlCommand.CommandTimeout = 18000;
                        using (SqlDataReader SourceReader = sqlCommand.ExecuteReader())
                        {
                            if (SourceReader.Read())
                            {
                                // Defaults used when the row holds empty or unparseable values: a
                                // start year one before the current year and a raw year value of
                                // 1.
                                int startYear = DateTime.Now.Year - 1;
                                int numberOfYears = 1;
                    
                                string date = SourceReader["StartYear"].ToString();
                                if (!string.IsNullOrWhiteSpace(date))
                                {
                                    DateTime parsed;
                                    // Only the year of the parsed date is kept; a value that
                                    // DateTime.TryParse rejects leaves the default in place.
                                    if (DateTime.TryParse(date, out parsed)) startYear = parsed.Year;
                                }
                    
                                date = SourceReader["NumberOfYears"].ToString();
                                if (!string.IsNullOrWhiteSpace(date))
                                {
                                    DateTime parsed;
                                    // The NumberOfYears column also holds a date. Its year is
                                    // turned into a count relative to the current year further
                                    // down.
                                    if (DateTime.TryParse(date, out parsed)) numberOfYears = parsed.Year;
                                }
                    
                                // Keeps the earlier of the company's existing start year and the
                                // one read here.
                                company.StartYear = (company.StartYear > startYear) ? startYear : company.StartYear;
                                // Any start year of 1900 or below, including an unset 0, is
                                // replaced with 2000.
                                if (!(company.StartYear > 1900)) company.StartYear = 2000;
                                // Counts whole years after the current one. A date two years ahead
                                // gives 2; a date in the current or an earlier year gives 0. With
                                // the default raw value 1 the difference is negative, so the count
                                // is also 0.
                                company.NumberOfYears = numberOfYears - DateTime.Now.Year > 0 ? numberOfYears - DateTime.Now.Year : 0;
                            }
                        }
                    }
                }
               
            }
            catch (System.InvalidOperationException invalidOpEx)
            {
                throw new ConnectorException("ERROR_123",invalidOpEx.Message4BI(), invalidOpEx, "NavDatabaseConnector.SetDataSourceDateProperties");
            }
            catch (SqlException sqlex)
            {
                throw new ConnectorException("ERROR_123",sqlex.Message4BI(), sqlex, "NavDatabaseConnector.SetDataSourceDateProperties");
            }
            catch (System.Exception ex)
            {
                throw new ConnectorException("ERROR_123",ex.Message, ex, "NavDatabaseConnector.SetDataSourceDateProperties"); 
            }
        }

        /// <summary>
        /// Reads the local (LCY) and additional reporting currency codes from the company's General
        /// Ledger Setup row into the company. When there is no row, both fields keep their previous
        /// values.
        /// </summary>
        private void SetCompanyCurrency(Company company, NavDatabaseDataSource ds, RalreTo Instance)
        {
            string query = string.Empty;
            try
            {
                string navGLSetupTableName = string.Empty;
                // Cloud reads go to the COMPANYCURRENCY view, filtered by the company's name.
                if (ds.IsCloudSource)
                {
                    navGLSetupTableName = GetNavTableNameBYID(company.Name, "General Ledger Setup");
                    query = AzureStaticCompanyCurrency(ds, company.Name);
                }
                else
                {
                    // On-premises the table name is the company-prefixed SQL name from TableList,
                    // cleaned of invalid identifier characters. For example, company ACME and
                    // table General Ledger Setup give ACME$General Ledger Setup.
                    navGLSetupTableName = GetNavTableNameBYID(company.Name, "General Ledger Setup").ReplaceCharacters(DataSource.InvalidIdentificators, "_");
                    query = " SELECT [LCY Code] as Code, [Additional Reporting Currency] as AdditionalCode FROM  [" + DataSource.DatabaseName + "].[dbo].[" + navGLSetupTableName + "] ";
                }
                using (SqlCommand sqlCommand = ds.IsCloudSource ? GetDwhSqlCommand(Instance, query) : CreateSqlCommand(query))
                {
                    using (SqlDataReader SourceReader = sqlCommand.ExecuteReader())
                    {
                        // Only the first row is used.
                        if (SourceReader.Read())
                        {
                            company.LocalCurrency = SourceReader["Code"].ToString();
                            company.AdditionalCurrency = SourceReader["AdditionalCode"].ToString();
                        }
                    }
                }
                
            }
            catch (System.InvalidOperationException invalidOpEx)
            {
                throw new ConnectorException("ERROR_127",invalidOpEx.Message4BI(), invalidOpEx, "NavDatabaseConnector.SetCompanyCurrency");
            }
            catch (SqlException sqlex)
            {
                throw new ConnectorException("ERROR_127",sqlex.Message4BI(), sqlex, "NavDatabaseConnector.SetCompanyCurrency");
            }
            catch (System.Exception ex)
            {
                throw new ConnectorException("ERROR_127",ex.Message, ex, "NavDatabaseConnector.SetCompanyCurrency"); 
            }
        }

        /// <summary>
        /// Adds each of the company's currency codes to AllCurrencies, followed by one empty code.
        /// Unlike the other company steps, the table name and query are built before the try block,
        /// so an error while building them is not wrapped as ERROR_125.
        /// </summary>
        private void SetCompanyCurrencyCollection(Company company, NavDatabaseDataSource ds, RalreTo Instance)
        {
            string query = string.Empty;
            string navCurTableName = string.Empty;
            if (ds.IsCloudSource)
            {
                navCurTableName = GetNavTableNameBYID(company.Name, "Currency");
                query = AzureStaticCurrency(ds, company.Name);
            }
            else
            {
                // The on-premises query names only the table, so it runs in whatever database the
                // shared connection is open on.
                navCurTableName = GetNavTableNameBYID(company.Name, "Currency").ReplaceCharacters(DataSource.InvalidIdentificators, "_");
                query = "select [Code] from [" + navCurTableName + "]";
            }
            try
            {
                using (SqlCommand sqlCommand = ds.IsCloudSource ? GetDwhSqlCommand(Instance, query) : CreateSqlCommand(query))
                {
                    using (SqlDataReader SourceReader = sqlCommand.ExecuteReader())
                    {
                        // Codes are appended in reader order, and duplicates are not removed.
                        while (SourceReader.Read())
                        {
                            //get all currency
                            company.AllCurrencies.Add(SourceReader["Code"].ToString());
                        }
                    }
                    //dodadi go prazniot currency code.
                    company.AllCurrencies.Add("");
                }

            }
            catch (System.InvalidOperationException invalidOpEx)
            {
                throw new ConnectorException("ERROR_125",invalidOpEx.Message4BI(), invalidOpEx, "NavDatabaseConnector.SetCompanyCurrencyCollection");
            }
            catch (SqlException sqlex)
            {
                throw new ConnectorException("ERROR_125",sqlex.Message4BI(), sqlex, "NavDatabaseConnector.SetCompanyCurrencyCollection");
            }
            catch (System.Exception ex)
            {
                throw new ConnectorException("ERROR_125",ex.Message, ex, "NavDatabaseConnector.SetCompanyCurrencyCollection");
            }
        }

        /// <summary>
        /// Sets the company's own country code and name by joining Company Information to the
        /// country table. Cloud sources use AzureStaticCompanyCountry. Versions 3.01 and 3.1 use a
        /// fixed Country Code column and a company$Country table.
        /// </summary>
        private void SetCompanyCountry(Company company, NavDatabaseDataSource ds, RalreTo Instance)
        {
            try
            {
                string query = string.Empty;
                string _NavCompInfoTableName = string.Empty;
                string _NavCountryTableName = string.Empty;
                if (ds.IsCloudSource)
                {
                    _NavCompInfoTableName = GetNavTableNameBYID(company.Name, "Company Information");
                    _NavCountryTableName = GetNavTableNameBYID(company.Name, "Country");
                }
                else
                {
                    _NavCompInfoTableName = GetNavTableNameBYID(company.Name, "Company Information").ReplaceCharacters(DataSource.InvalidIdentificators, "_");
                    _NavCountryTableName = GetNavTableNameBYID(company.Name, "Country").ReplaceCharacters(DataSource.InvalidIdentificators, "_");
                }

                string _CountryPrefix = "";
                SqlCommand selectCommand = null;
                // Takes the country column prefix from the table name after the dollar sign.
                // ACME$Country_Region gives Country_Region, so the key column becomes
                // [Country_Region Code]. A name without a dollar sign is used whole.
                if (_NavCountryTableName.Split('$').Length > 1)
                    _CountryPrefix = _NavCountryTableName.Split('$')[1];
                else
                    _CountryPrefix = _NavCountryTableName.Split('$')[0];

                // The on-premises query is built for every source; for cloud sources the branch
                // below then replaces it.
                if (DataSource.DataSourceVersion == "3.01" || DataSource.DataSourceVersion == "3.1")
                    query = " SELECT a.[Country Code], b.[Name] FROM [" + DataSource.DatabaseName + "].[dbo].[" + _NavCompInfoTableName +
                            "] a left join [" + DataSource.DatabaseName + "].[dbo].[" + company.Name + "$Country] b on a.[Country Code] = b.Code ";
                else
                    query = " SELECT a.[" + _CountryPrefix + " Code], b.[Name] FROM [" + DataSource.DatabaseName + "].[dbo].[" + _NavCompInfoTableName +
                            "] a left join [" + DataSource.DatabaseName + "].[dbo].[" + _NavCountryTableName + "] b on a.[" + _CountryPrefix +
                            " Code] = b.Code ";

                // The cloud query aliases its columns as Code and Name, and the reader uses those
                // names below.
                if (ds.IsCloudSource)
                {
                    query = AzureStaticCompanyCountry(company.Name, ds.CloudDataSourceID);

                }
                selectCommand = ds.IsCloudSource
                    ? GetDwhSqlCommand(Instance, query)
                    : CreateSqlCommand(query);

                using(selectCommand)
                using (SqlDataReader sqldatareader = selectCommand.ExecuteReader())
                {
                    if (sqldatareader.Read())
                    { 

                        // The column names read here follow the query that was built: Code for
                        // cloud, Country Code for 3.01 and 3.1, and the prefix plus Code
                        // otherwise.
                        if (ds.IsCloudSource)
                        {
                            company.CountryCode = sqldatareader["Code"].ToString();
                            company.CountryName = sqldatareader["Name"].ToString();
                        }
                        else
                        {
                            if (DataSource.DataSourceVersion == "3.01" || DataSource.DataSourceVersion == "3.1")
                                company.CountryCode = sqldatareader["Country Code"].ToString();
                            else
                                company.CountryCode = sqldatareader[_CountryPrefix + " Code"].ToString();

                            company.CountryName = sqldatareader["Name"].ToString();

                        }
                    }
                }

            }
            catch (System.InvalidOperationException invalidOpEx)
            {
                throw new ConnectorException("ERROR_128",invalidOpEx.Message4BI(), invalidOpEx, "NavDatabaseConnector.SetCompanyCountry");
            }
            catch (SqlException sqlex)
            {
                throw new ConnectorException("ERROR_128",sqlex.Message4BI(), sqlex, "NavDatabaseConnector.SetCompanyCountry");
            }
            catch (System.Exception ex)
            {
                throw new ConnectorException("ERROR_128",ex.Message, ex, "NavDatabaseConnector.SetCompanyCountry");
            }
        }

        /// <summary>
        /// Adds each country of the company to its country list with a running number, and ends the
        /// list with one blank entry.
        /// </summary>
        private void SetCompanyCountryCollection(Company company, NavDatabaseDataSource ds, RalreTo Instance)
        {
            string query = string.Empty;
            try
            {
                string navCountryTableName = string.Empty;
                if (ds.IsCloudSource)
                {
                    navCountryTableName = GetNavTableNameBYID(company.Name, "Country");
                    query = AzureStaticCountry(ds, company.Name);
                }
                else
                {
                    // As in SetCompanyCurrencyCollection, the on-premises query names the table
                    // without a database or schema.
                    navCountryTableName = GetNavTableNameBYID(company.Name, "Country").ReplaceCharacters(DataSource.InvalidIdentificators, "_");
                    query = "select [Code], [Name] from [" + navCountryTableName + "]";
                }
                
                using (SqlCommand sqlCommand = ds.IsCloudSource ? GetDwhSqlCommand(Instance, query) : CreateSqlCommand(query))
                { 
                    using (SqlDataReader SourceReader = sqlCommand.ExecuteReader())
                    {
                        // The ID is computed before each call as AllCountries.Count + 1. With an
                        // empty list the rows get 1, 2, 3 and so on, and the fourth argument is
                        // left empty.
                        while (SourceReader.Read())
                            company.AddCountry((company.AllCountries.Count + 1).ToString(), SourceReader["Code"].ToString(), SourceReader["Name"].ToString(), "");
                    }
                }
                // Added after all rows and after the reader has closed, so it takes the next
                // number with an empty code and name. It is added even when the query returns no
                // rows.
                company.AddCountry((company.AllCountries.Count + 1).ToString(), "", "", "");
            }
            catch (System.InvalidOperationException invalidOpEx)
            {
                throw new ConnectorException("ERROR_124",invalidOpEx.Message4BI(), invalidOpEx, "NavDatabaseConnector.SetCompanyCountryCollection");
            }
            catch (SqlException sqlex)
            {
                throw new ConnectorException("ERROR_124",sqlex.Message4BI(), sqlex, "NavDatabaseConnector.SetCompanyCountryCollection");
            }
            catch (System.Exception ex)
            {
                throw new ConnectorException("ERROR_124",ex.Message, ex, "NavDatabaseConnector.SetCompanyCountryCollection");
            }
        }

        /// <summary>
        /// Adds each dimension code and name to the company with a running ID and 0 as the last
        /// value.
        /// </summary>
        private void SetCompanyDimensionCollection(Company company, NavDatabaseDataSource ds, RalreTo Instance)
        {
            string query = string.Empty;
            try
            {
                string dimensionTableName = string.Empty;
                if (ds.IsCloudSource)
                {
                    // Cloud queries filter by OriginalName, the raw company name, whereas the
                    // other cloud lookups in this class use the cleaned Name.
                    dimensionTableName = GetNavTableNameBYID(company.OriginalName, "Dimension");
                    query = AzureStaticDimension(ds, company.OriginalName);
                }
                else
                {
                    dimensionTableName = GetNavTableNameBYID(company.Name, "Dimension").ReplaceCharacters(DataSource.InvalidIdentificators, "_");
                    // Falls back to the stage name written in lower case when Dimension is not
                    // found, since GetNavTableNameBYID matches TableNameStage case-sensitively.
                    if (string.IsNullOrEmpty(dimensionTableName)) 
                        dimensionTableName = GetNavTableNameBYID(company.Name, "dimension").ReplaceCharacters(DataSource.InvalidIdentificators, "_");
                    query = " SELECT [Code], [Name] from [" + DataSource.DatabaseName + "].[dbo].[" + dimensionTableName + "]";
                }

                using (SqlCommand sqlCommand = ds.IsCloudSource ? GetDwhSqlCommand(Instance, query) : CreateSqlCommand(query))
                {
                    using (SqlDataReader SourceReader = sqlCommand.ExecuteReader())
                    {
                        while (SourceReader.Read())
                        {
                            // Each ID is AllDimensions.Count + 1, read before the call.
                            company.AddDimension((company.AllDimensions.Count + 1).ToString(), SourceReader["Code"].ToString(),
                                SourceReader["Name"].ToString(), "0");
                            //id,id,name,no 
                        }
                    }
                }
            }
            catch (System.InvalidOperationException invalidOpEx)
            {
                throw new ConnectorException("ERROR_129",invalidOpEx.Message4BI(), invalidOpEx, "NavDatabaseConnector.SetCompanyDimensionCollection");
            }
            catch (SqlException sqlex)
            {
                throw new ConnectorException("ERROR_129",sqlex.Message4BI(), sqlex, "NavDatabaseConnector.SetCompanyDimensionCollection");
            }
            catch (System.Exception ex)
            {
                throw new ConnectorException("ERROR_129",ex.Message, ex, "NavDatabaseConnector.SetCompanyDimensionCollection");
            }
        }
        #endregion
        #region Data source structure

        /// <summary>
        /// Returns the characters the source treats as invalid in identifiers, read with the
        /// InvalidIdentificators script. Versions 3.01 and 3.1 return a dot without running a
        /// query. When an app database name is set, the script targets that database over the
        /// MTDatabaseDataSource connection.
        /// </summary>
        private string GetInvalidIdentificators()
        {
            string result = string.Empty;
            try
            {
                // This return still runs the finally block, so the shared connection is reset in
                // this case as well.
                if (DataSource.DataSourceVersion == "3.01" || DataSource.DataSourceVersion == "3.1")
                    return ".";

                string query = string.Empty;

                if (!string.IsNullOrEmpty(DataSource.DatabaseNameApp))
                {
                    query = NavSqlScripts.InvalidIdentificators(DataSource.DatabaseNameApp);
                    SqlConnection = new SqlConnection(DataSource.MTDatabaseDataSource.GetConnectionString(true, false, 0));
                }
                else
                {
                    query = NavSqlScripts.InvalidIdentificators(DataSource.DatabaseName);
                    SqlConnection = new SqlConnection(DataSource.GetConnectionString(true, false, 0));
                }

                if (!IsConnectionOpen())
                {
                    OpenConnection(true, false);
                }
                using (SqlCommand sqlCommand = CreateSqlCommand(query))
                {
                    using (SqlDataReader sqlReader = sqlCommand.ExecuteReader())
                    {
                        // When the query returns no row, the result is an empty string.
                        if (sqlReader.Read())
                            result = sqlReader["invalididentifierchars"].ToString();
                        else
                            result = string.Empty;

                    }
                }
            }
            catch (System.InvalidOperationException invalidOpEx)
            {
                throw new ConnectorException("ERROR_130",invalidOpEx.Message4BI(), invalidOpEx, "NavDatabaseConnector.GetInvalidIdentificators");
            }
            catch (SqlException sqlex)
            {
                throw new ConnectorException("ERROR_130",sqlex.Message4BI(), sqlex, "NavDatabaseConnector.GetInvalidIdentificators");
            }
            catch (System.Exception ex)
            {
                throw new ConnectorException("ERROR_130",ex.Message, ex, "NavDatabaseConnector.GetInvalidIdentificators");
            }
            finally
            {
                // Resets the shared connection to the main database, undoing the switch to the app
                // database made above.
                SqlConnection = new SqlConnection(DataSource.GetConnectionString(true, false, 0));
            }
            return result;
        }

        /// <summary>
        /// Wizard Part 2 - Step 1
        /// get tables collection and columns from source database
        /// </summary>
        private string CreateWhereCondition(out string query, out List<string> companies, NavDatabaseDataSource ds, RalreTo Instance)
        {
            // Returns the shortest company name. Through its out parameters it also returns the
            // table-collection query with its condition filled in, and every company name sorted
            // by length. Company names are read over the shared connection for on-premises sources
            // and over the warehouse connection for cloud ones. On-premises names are cleaned as
            // in GetCompaniesData, so they agree with Company.Name.
            string queryAzureStaticCompanyText = string.Empty;
            if(ds.IsCloudSource)
                query = NavSqlScripts.AzureTableCollection();
            else
                query = NavSqlScripts.TableCollection("");
            companies = new List<string>();
            string condition = string.Empty;

            if(ds.IsCloudSource)
                queryAzureStaticCompanyText = AzureStaticCompany(ds);
            else
                queryAzureStaticCompanyText = "Select[Name] from[" + DataSource.DatabaseName + "].[dbo].[Company]";

            SqlCommand myCommand = null;

            try
            {
                // Only on-premises sources need the shared connection; cloud commands open their
                // own.
                if (!IsConnectionOpen() && !ds.IsCloudSource) OpenConnection(true, false);

                using (var list = ds.IsCloudSource
                         ? GetDwhSqlCommand(Instance, queryAzureStaticCompanyText)
                         : CreateSqlCommand(queryAzureStaticCompanyText))
                {
                    myCommand = list;
                    // Allows ten minutes for the company query.
                    myCommand.CommandTimeout = 600;

                    using (SqlDataReader myReader = myCommand.ExecuteReader())
                    {
                        while (myReader.Read())
                        {
                            string compName = myReader["Name"].ToString();
                            // On-premises names are cleaned the same way as in GetCompaniesData;
                            // cloud names are kept as read.
                            if (!ds.IsCloudSource)
                                compName = compName.ReplaceCharacters(DataSource.InvalidIdentificators, "_");

                            companies.Add(compName);
                        }
                    }
               }
                // An empty company list throws here, and the catch below wraps the error as
                // ERROR_131, so the final companies[0] is never reached with an empty list.
                if (companies.IsNullOrEmpty())
                    throw new Exception("CreateWhereCondition Error: No companies found in the database. Please check if the database is correctly set up.");
                string[] items = companies.ToArray();
                // Sort the array by item length.
                Array.Sort(items, (x, y) => x.Length.CompareTo(y.Length));
                // Array.Sort is not stable, so names of equal length can change places relative to
                // each other.
                companies = items.ToList();
                // The company names were sorted by length, so companies[0] is the shortest name
                // and is the only one used in the first clause. Every other company adds its own
                // NOT LIKE clause. The result is put into the {0} placeholder of the
                // table-collection query; each name is the parameter @company<index>, which
                // ReadTableStructure adds to the command. For example, with "ACME" and "ACME Ltd"
                // the first clause uses "ACME" and "ACME Ltd" gets a NOT LIKE clause.
                condition = " (a.[TABLE_NAME] LIKE @company0 + '%' " +
                            "OR a.[TABLE_NAME] NOT LIKE @company0 + '%') ";
                // Numbering starts at 1 because the first clause already uses @company0. With
                // three companies, the condition ends with NOT LIKE clauses for @company1 and
                // @company2.
                for (int i = 1; i < companies.Count; i++)
                {
                    condition = condition +
                                " AND (a.[TABLE_NAME] NOT LIKE @company" + i + " + '%')";
                }

                // Only the {0} placeholder is filled here; ReadTableStructure supplies the
                // parameter values.
                query = string.Format(query, condition);
            }
            catch (System.InvalidOperationException invalidOpEx)
            {
                throw new ConnectorException("ERROR_131",invalidOpEx.Message4BI(), invalidOpEx, "NavDatabaseConnector.CreateWhereCondition");
            }
            catch (SqlException sqlex)
            {
                throw new ConnectorException("ERROR_131",sqlex.Message4BI(), sqlex, "NavDatabaseConnector.CreateWhereCondition");
            }
            catch (System.Exception ex)
            {
                throw new ConnectorException("ERROR_131",ex.Message, ex, "NavDatabaseConnector.CreateWhereCondition");
            }
            // The shortest name after sorting; ReadDynamicsStructure appends the dollar separator
            // to it.
            return companies[0];
        }
        
        /// <summary>
        ///Method for reading TableEntity and ColumnEntity 
        ///returns tableName - will be used for stage naming
        /// </summary>  
        private void ReadTableStructure(string sqlQuery, string company, List<string> companies, NavDatabaseDataSource ds, RalreTo Instance)
        {
            // Fills DataSource.TableList with one TableStructure per table, together with its
            // columns. Without a reload request the list comes from the cache file. Otherwise the
            // method reads one row per column from the table query, builds a table whenever the
            // table name changes, resolves on-premises table IDs and stage names from object
            // metadata, and writes the cache. Cloud tables then get a SystemModifiedAt column if
            // they lack one.
            try
            {  
                // Separate connection to the app database. It is opened only when an app database
                // name is set and a lookup needs it, and it is closed again at the end of each
                // row.
                SqlConnection tempConn = null;
                
                // The cached list replaces TableList as a whole. GetCachedTableList returns null
                // when no cache file exists.
                if (!Instance.ReloadTableList)
                {
                    ((DatabaseDataSource)ds).TableList = GetCachedTableList(ds, Instance);
                    
                }
                else
                {
                    string tableName = string.Empty;
                    TableStructure tableStruct = null;

                    // Holds the columns of $ext tables, grouped by their SQL name, apart from
                    // TableList. It starts empty on each reload.
                    DataSource.TableListExt = new List<TableStructure>();

                    // Cloud sources ignore the prepared query. They read the TABLECOLLECTION view
                    // joined to the installed-app view, which also supplies each table's module
                    // name and app ID.
                    if (ds.IsCloudSource)
                    {
                        sqlQuery = string.Empty;
                        sqlQuery = "select T.[TABLE_SCHEMA],T.[TABLE_NAME],T.[COLUMN_NAME],T.[DATA_TYPE],T.[PRIMARY_KEY],app.[Name] as ModuleName,app.[App ID]\n" +
                        string.Format("from [extbc_{0}].[TABLECOLLECTION] T\n", ds.CloudDataSourceID) +
                        string.Format("inner join [extbc_{0}].[NAVAPPINSTALLEDAPP] app on app.[App ID]=T.[App Package ID]", ds.CloudDataSourceID);

                    }

                    // The condition built by CreateWhereCondition refers to @company0, @company1
                    // and so on, so one parameter is added per company before execution.
                    using (SqlCommand sqlCommand = ds.IsCloudSource
                                                       ? GetDwhSqlCommand(Instance, sqlQuery)
                                                       : CreateSqlCommand(sqlQuery))
                    {
                        // The company names of the query's condition, as CreateWhereCondition
                        // numbered them.
                        for (int i = 0; i < companies.Count; i++)
                            sqlCommand.Parameters.AddWithValue("@company" + i, companies[i]);
                        using (SqlDataReader sqlDataReader = sqlCommand.ExecuteReader())
                        {
                            // Called once, before any row is read and before the stage-name
                            // lookups below.
                            NavisionDatabaseException.ClearChangedTableColumnsName();
                            while (sqlDataReader.Read())
                            {
                                // Rows arrive one per column, so the table block runs only when
                                // TABLE_NAME differs from the previous table's name. VSIFT and ndo
                                // tables are never turned into tables. On the remaining rows of
                                // the same table, tableStruct is kept and only a column is added.
                                if (tableName.CompareTo(sqlDataReader["TABLE_NAME"].ToString()) != 0 &&
                                    !sqlDataReader["TABLE_NAME"].ToString().Contains("$VSIFT$") &&
                                    !sqlDataReader["TABLE_NAME"].ToString().Contains("$ndo$"))
                                {
                                    tableName = sqlDataReader["TABLE_NAME"].ToString();
                                  
                                    // From version 23 on, $ext tables are handled under their base
                                    // name: ACME$Customer$ext becomes ACME$Customer.
                                    if (DataSource.DataSorceVersionDouble >= 23 && tableName.EndsWith("$ext"))
                                        tableName = RemoveExtFromName(tableName);
                                    // Strips the company prefix: with company ACME$, the name
                                    // ACME$Customer becomes Customer. Replace is case-sensitive,
                                    // so when the result still starts with the prefix in another
                                    // case, a case-insensitive regex removal is applied to the
                                    // whole name, turning acme$Customer into Customer.
                                    var tmpCompany = tableName.Replace(company, "");
                                    if(tmpCompany.StartsWith(company, StringComparison.OrdinalIgnoreCase))
                                        tmpCompany = Regex.Replace(tableName, Regex.Escape(company), "", RegexOptions.IgnoreCase);

                                    if (ds.IsCloudSource)
                                    {
                                        // Cloud stage names replace dots, double quotes, slashes,
                                        // single quotes and percent signs with underscores, and
                                        // Country_Region is renamed Country. An existing table
                                        // with that stage name is reused instead of being added
                                        // again.
                                        var matchValues = new Regex("[.\\\"/'%]");
                                        var stageTableName = matchValues.Replace(tableName, "_");
                                        stageTableName = stageTableName == "Country_Region" ? "Country" : stageTableName;
                                        tableStruct = DataSource.TableList.SingleOrDefault(t => t.TableNameStage == stageTableName);
                                        if (tableStruct == null)
                                        {
                                            tableStruct = new TableStructure()
                                            {
                                                TableNameStage = stageTableName,
                                                TableNameSql = tmpCompany,
                                                TableSchema = sqlDataReader["TABLE_SCHEMA"].ToString(),
                                                CommonTable = "0",
                                                TableGUIDExt = sqlDataReader["App ID"].ToString(),
                                                TableModuleName=sqlDataReader["ModuleName"].ToString(),
                                                ExtensionDetails = "ExtensionDetails"
                                            };
                                            AddTableToTableList(tableStruct);
                                        }
                                    }
                                    else
                                    {
                                        // After stripping, an on-premises name must no longer
                                        // start with the company prefix. A name that still does
                                        // stops the whole read with the message below.
                                        if (tmpCompany.StartsWith(company, StringComparison.OrdinalIgnoreCase))
                                        {
                                            throw new Exception(
                                                $"Table name getting failure for company {company}. Check if sql table names matches with company name in dbo.Company table, including case sensitivities.");
                                        }
                                        // Generic tables are skipped. Clearing tableName makes the
                                        // next row of the same table pass through this check
                                        // again, and the continue also skips the column step.
                                        if (tmpCompany.IsNavGenericTableName())
                                        {
                                            tableName = string.Empty;
                                            continue;
                                        }
                                        // Stage name for the stripped SQL name, mapped through
                                        // GetStageTableNameException using this version and the
                                        // invalid characters.
                                        string stageTableName = NavisionDatabaseException.GetStageTableNameException(tmpCompany, DataSource.DataSourceVersion, DataSource.InvalidIdentificators);

                                        // 0 marks a company table and 1 a table shared by all
                                        // companies. A name containing a dollar sign gets 0,
                                        // unless it has exactly one dollar sign followed by a part
                                        // with four hyphens. So ACME$Customer gives 0,
                                        // Customer$1-2-3-4-5 gives 1, and Customer with no dollar
                                        // sign gives 1. GetNavTableNameBYID adds the company
                                        // prefix only for 0.
                                        string isExtTable = (tableName.IndexOf('$') != -1 &&
                                                            (!(tableName.Count(f => f == '$') == 1 &&
                                                               tableName.Split('$')[1].Count(f => f == '-') == 4)))
                                                ? "0" : "1";

                                        //Table names containing string starting with company name or ending with $+4 groups of hyphens
                                        if (tableName.StartsWith(company, StringComparison.InvariantCultureIgnoreCase) ||
                                            isExtTable == "1")
                                        {
                                            //extension tables
                                            if (sqlDataReader["TABLE_NAME"].ToString().EndsWith("$ext"))
                                            {
                                                // Extension tables are matched to an existing table
                                                // by ExtensionDetails, which holds the stage name of
                                                // the extension part. Their columns also go into
                                                // TableListExt under the full SQL name.
                                                tableStruct = DataSource.TableList.SingleOrDefault(t => t.ExtensionDetails == stageTableName);

                                                string cName = sqlDataReader["COLUMN_NAME"].ToString();
                                                var extTable = DataSource.TableListExt.FirstOrDefault(x =>
                                                    x.TableNameSql == sqlDataReader["TABLE_NAME"].ToString());

                                                if (extTable.IsNull())
                                                {
                                                    // A new TableListExt entry takes the part of the
                                                    // stripped name before its first dollar sign as its
                                                    // stage name, for example Customer from
                                                    // Customer$1-2-3-4-5$ext.
                                                    extTable = new TableStructure()
                                                    {
                                                        TableNameSql = sqlDataReader["TABLE_NAME"].ToString(),
                                                        TableNameStage = tmpCompany.Split('$')[0]
                                                    };
                                                    CreateColumnForTable(extTable,
                                                        cName,
                                                        sqlDataReader["DATA_TYPE"].ToString(),
                                                        sqlDataReader["PRIMARY_KEY"].ToString(),
                                                        ds.IsCloudSource,
                                                        sqlDataReader["TABLE_NAME"].ToString().EndsWith("$ext"));
                                                    DataSource.TableListExt.Add(extTable);
                                                }
                                                else
                                                    CreateColumnForTable(extTable,
                                                        cName,
                                                        sqlDataReader["DATA_TYPE"].ToString(),
                                                        sqlDataReader["PRIMARY_KEY"].ToString(),
                                                        ds.IsCloudSource,
                                                        sqlDataReader["TABLE_NAME"].ToString().EndsWith("$ext"));
                                            }
                                            else
                                                tableStruct = DataSource.TableList.SingleOrDefault(t => t.TableNameStage == stageTableName);

                                            //regular tables and extension tables
                                            if (tableStruct == null)
                                            {
                                                // Decides whether the stripped name carries an
                                                // extension part. If it does, tableNameExt keeps
                                                // everything after the first dollar sign, such as
                                                // 1-2-3-4-5 from Customer$1-2-3-4-5.
                                                bool isPartOfExt = isTableExt(tmpCompany,
                                                    DataSource.DataSorceVersionDouble);
                                                string tableNameExt = "";

                                                if (isPartOfExt)
                                                    tableNameExt = tmpCompany.Substring(tmpCompany.IndexOf("$") + 1);

                                                string tableIDQuery = string.Empty;
                                                SqlCommand tableIDCommand = null;
                                                // Up to version 10, the ID and name come from the
                                                // Object table through GetTableNamesFromObject.
                                                // Later versions use object metadata through
                                                // GetAllFromNAVAppObjectMetadata, passing the base
                                                // name and the extension part.
                                                if (DataSource.DataSorceVersionDouble <= 10)
                                                {
                                                    // Each underscore becomes the LIKE character class
                                                    // [-./_%], so the cleaned name Country_Region
                                                    // matches an object named Country/Region,
                                                    // Country.Region, Country_Region and so on.
                                                    var tableNameEsc = tmpCompany.Replace("_", string.Format("[{0}]", "-./_%"));
                                                    if(tableNameEsc.StartsWith("'") && tableNameEsc.EndsWith("'"))
                                                            tableNameEsc = "'" + tableNameEsc + "'";
                                                    
                                                    tableIDQuery = NavSqlScripts.GetTableNamesFromObject(DataSource, tableNameEsc);
                                                }
                                                else
                                                {
                                                    // Takes the part before the first dollar sign:
                                                    // Customer$1-2-3-4-5 gives Customer.
                                                    string baseTableName = tmpCompany.IndexOf("$") == -1 ? tmpCompany : tmpCompany.Substring(0, tmpCompany.IndexOf("$"));
                                                    var tableNameEsc = baseTableName.Replace("_", string.Format("[{0}]", "-./_%"));
                                                    // An empty base name, as with a name that starts
                                                    // with a dollar sign, skips the row without creating
                                                    // a table.
                                                    if (string.IsNullOrEmpty(tableNameEsc))
                                                        continue;

                                                    tableIDQuery = NavSqlScripts.GetAllFromNAVAppObjectMetadata(tableNameEsc, tableNameExt, DataSource);
                                                }

                                                // Without an app database, the lookup runs on the
                                                // shared connection. With one, it runs on tempConn
                                                // against the MTDatabaseDataSource, which is
                                                // reopened whenever it has been closed.
                                                if (string.IsNullOrEmpty(ds.DatabaseNameApp))
                                                {
                                                    tableIDCommand = CreateSqlCommand(tableIDQuery);
                                                }
                                                else
                                                {
                                                    if (tempConn == null || tempConn.State == ConnectionState.Closed)
                                                    {
                                                        tempConn = new SqlConnection(ds.MTDatabaseDataSource.GetConnectionString(true, false, 0));
                                                        tempConn.Open();
                                                    }
                                                    tableIDCommand = new SqlCommand(tableIDQuery, tempConn);
                                                }

                                                using (tableIDCommand)
                                                {
                                                    // Only the first matching object is used. When
                                                    // nothing matches, tableStruct stays null and this
                                                    // table's columns are skipped.
                                                    SqlDataReader tableIDReader = tableIDCommand.ExecuteReader();
                                                    if (tableIDReader.Read())
                                                    {
                                                        // Extension tables take their stage name from
                                                        // TableNameExt, and their SQL name from the object
                                                        // name, a dollar sign and the extension part. An
                                                        // ObjectType of 15 sets the GUID field to EXT; any
                                                        // other type sets BASEEXT.
                                                        tableStruct = new TableStructure()
                                                        {
                                                            TableID = Convert.ToInt32(tableIDReader["TableID"].ToString()),
                                                            TableNameStage = isPartOfExt ? tableIDReader["TableNameExt"].ToString() : tableIDReader["Object Name"].ToString(),
                                                            TableNameSql = isPartOfExt ? string.Format("{0}${1}", tableIDReader["Object Name"].ToString(), tableNameExt) : tableIDReader["Object Name"].ToString(),
                                                            TableSchema = sqlDataReader["TABLE_SCHEMA"].ToString(),
                                                            CommonTable = isExtTable,
                                                            TableGUIDExt = tableIDReader["ObjectType"].ToString() == "15" ? "EXT" : "BASEEXT",
                                                            TableModuleName = tableIDReader["ModuleName"].ToString(),
                                                            ExtensionDetails = isPartOfExt ? stageTableName : string.Empty
                                                        };
                                                        // A SQL name containing Country/Region or
                                                        // Country_Region renames the stage table to Country.
                                                        if (tableStruct.TableNameSql.IndexOf("Country/Region") > -1 || tableStruct.TableNameSql.IndexOf("Country_Region") > -1)
                                                        {
                                                            tableStruct.TableNameStage = tableStruct.TableNameStage.Replace("Country/Region", "Country").Replace("Country_Region", "Country");
                                                        }
                                                        // Both names are cleaned of invalid identifier
                                                        // characters before AddTableToTableList checks the
                                                        // stage name for duplicates.
                                                        tableStruct.TableNameSql = tableStruct.TableNameSql.ReplaceCharacters(DataSource.InvalidIdentificators, "_");
                                                        tableStruct.TableNameStage = tableStruct.TableNameStage.ReplaceCharacters(DataSource.InvalidIdentificators, "_");
                                                        AddTableToTableList(tableStruct);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                //columns

                                if (tableStruct != null && !sqlDataReader["TABLE_NAME"].ToString().Contains("$ndo$")
                                    && !sqlDataReader["TABLE_NAME"].ToString().Contains("$VSIFT$"))
                                {
                                    // A column is added for every row while tableStruct is set,
                                    // including the first row of each table, which has already
                                    // passed through the table block above.
                                    string colName = sqlDataReader["COLUMN_NAME"].ToString();

                                    // Columns named timestamp in $ext tables become timestamp2,
                                    // keeping them apart from the base table's timestamp column.
                                    if (sqlDataReader["TABLE_NAME"].ToString().EndsWith("$ext") && colName == "timestamp")
                                        colName = "timestamp2";
                                    CreateColumnForTable(tableStruct,
                                        colName,
                                        sqlDataReader["DATA_TYPE"].ToString(),
                                        sqlDataReader["PRIMARY_KEY"].ToString(),
                                        ds.IsCloudSource,
                                        sqlDataReader["TABLE_NAME"].ToString().EndsWith("$ext"));

                                    if (tableStruct.TableNameSql == "Value Entry"
                                        && sqlDataReader["COLUMN_NAME"].ToString().ToUpperTrim() == "Adjusted Cost".ToUpperTrim()
                                        && DataSource.DataSourceVersion == "3.1")
                                        CreateColumnForTable(tableStruct,
                                            colName,
                                            sqlDataReader["DATA_TYPE"].ToString(),
                                            sqlDataReader["PRIMARY_KEY"].ToString(),
                                            ds.IsCloudSource,
                                            sqlDataReader["TABLE_NAME"].ToString().EndsWith("$ext"));
                                }

                                // Closes the app-database connection after every row; the lookup
                                // above reopens it when the next new table needs it.
                                if (!string.IsNullOrEmpty(DataSource.DatabaseNameApp) && tempConn != null && tempConn.State == ConnectionState.Open)
                                {
                                    tempConn.Close();
                                }
                            }
                        }
                    }
                    // Only a reload writes the cache; a cached read leaves the file as it was.
                    this.CacheTableList(ds, Instance);
                }
                // Runs for both cached and freshly read lists.
                if (ds.IsCloudSource)
                {
                    foreach (var table in DataSource.TableList)
                    {
                        // SystemModifiedAt is added at most once per table, as a selected
                        // DateTime2 column.
                        if(!table.Columns.Any(x => x.ColumnNameSql == "SystemModifiedAt"))
                        {
                            string systemModifiedAtColName = "SystemModifiedAt";

                            table.Columns.Add(new ColumnStructure()
                            {
                                ColumnNameSql = systemModifiedAtColName,
                                ColumnNameStage = systemModifiedAtColName,
                                IsPartOfPrimaryKey = "0",
                                NameSql = systemModifiedAtColName,
                                NameStage = systemModifiedAtColName,
                                NameStageColumn = systemModifiedAtColName,
                                Type = "DateTime2",
                                IsSelected = true

                            });
                        }
                    }
                }
            }
            catch (System.InvalidOperationException invalidOpEx)
            {
                throw new ConnectorException("ERROR_121",invalidOpEx.Message4BI(), invalidOpEx, "NavDatabaseConnector.ReadTableStructure");
            }
            catch (SqlException sqlex)
            {
                throw new ConnectorException("ERROR_121",sqlex.Message4BI(), sqlex, "NavDatabaseConnector.ReadTableStructure");
            }
            catch (System.Exception ex)
            {
                throw new ConnectorException("ERROR_121",ex.Message, ex, "NavDatabaseConnector.ReadTableStructure");
            }
        }

        /// <summary>
        /// Adds the table unless one with the same stage name is already present, so the first
        /// table read for a stage name wins.
        /// </summary>
        private void AddTableToTableList(TableStructure table)
        {
            var tableInDataSource = DataSource.TableList.FirstOrDefault(t => t.TableNameStage == table.TableNameStage);
            if (tableInDataSource == null)
                DataSource.TableList.Add(table);
        }

        /// <summary>
        /// Loads the table list that CacheTableList saved for this data source, or returns null
        /// when no file exists. The path is built the same way as in CacheTableList, so the two
        /// methods must stay in step.
        /// </summary>
        internal static List<TableStructure> GetCachedTableList(NavDatabaseDataSource ds, RalreTo Instance)
        {
            try
            {
                string id = ds.ID;
                // Every character not allowed in a file name is replaced with an underscore, so an
                // ID of a/b is read from a file named a_b.
                foreach (char c in System.IO.Path.GetInvalidFileNameChars())
                {
                    id = id.Replace(c, '_');
                }
                string cacheFilePath = System.IO.Path.Combine(Instance.InstancePath, "0 Setup", "TableList", id);
                if (System.IO.File.Exists(cacheFilePath))
                    return JsonConvert.DeserializeObject<List<TableStructure>>(System.IO.File.ReadAllText(cacheFilePath));
                return null;
            }
            catch (JsonException ex)
            {
                // JSON errors become a WizardException carrying the inner exception of the
                // JsonException.
                throw new WizardException("ERROR_W10",ex.Message, ex.InnerException, "FileHelper.SearializeWithJson");
            }
        }

        /// <summary>
        /// Writes DataSource.TableList as indented JSON to InstancePath/0
        /// Setup/TableList/&lt;cleaned ID&gt;, the file that GetCachedTableList reads.
        /// </summary>
        private void CacheTableList(NavDatabaseDataSource ds, RalreTo Instance)
        {
            try
            {
                // Creates the cache folder on first use.
                if (!System.IO.Directory.Exists(System.IO.Path.Combine(Instance.InstancePath, "0 Setup", "TableList"))) System.IO.Directory.CreateDirectory(System.IO.Path.Combine(Instance.InstancePath, "0 Setup", "TableList"));
                string id = ds.ID;
                foreach (char c in System.IO.Path.GetInvalidFileNameChars())
                {
                    id = id.Replace(c, '_');
                }
                string cacheFilePath = System.IO.Path.Combine(Instance.InstancePath, "0 Setup", "TableList", id);
                // Any existing file is deleted first, and StreamWriter then creates a new one.
                if (System.IO.File.Exists(cacheFilePath))
                    System.IO.File.Delete(cacheFilePath);
                using (StreamWriter sw = new StreamWriter(cacheFilePath))
                {
                    using (JsonWriter writer = new JsonTextWriter(sw))
                    {
                        writer.Formatting = Newtonsoft.Json.Formatting.Indented;
                        var ser = new JsonSerializer();
                        // Shared objects are written once and referenced with $id and $ref
                        // markers, and each object carries its $type, so repeated references
                        // within the list are written by reference.
                        ser.PreserveReferencesHandling = PreserveReferencesHandling.Objects;
                        ser.TypeNameHandling = TypeNameHandling.Objects;
                        ser.Serialize(writer, DataSource.TableList);
                    }
                }
            }
            catch (JsonException ex)
            {
                throw new WizardException("ERROR_W10", ex.Message, ex.InnerException, "FileHelper.SearializeWithJson");
            }
        }

        /// <summary>
        /// Drops the $ext marker, so Customer$ext becomes Customer.
        /// </summary>
        private static string RemoveExtFromName(string tableName)
        {
            return tableName.EndsWith("$ext") ? tableName.Replace("$ext", "") : tableName;
        }
        /// <summary>
        /// Gets whether the specified table is extension or not.
        /// </summary>
        /// <param name="sqlTableName"></param>
        /// <returns></returns>
        private static bool isTableExt(string sqlTableName, double version)
        {
            
            // The method returns whether the last dollar-separated part of the name has exactly
            // four hyphens, as a GUID in its usual text form does. A name without a dollar sign is
            // never treated as an extension.
            if(sqlTableName.IndexOf('$')==-1)//ako nema $ ne e ext
                return false;
            
            string nameEnd = "";
            // For version 23 with two dollar signs, the part checked is the one just before $ext:
            // Item$1-2-3-4-5$ext gives 1-2-3-4-5, which returns true.
            if (version == 23)
            {
                if (sqlTableName.Count(x => x == '$') == 2)
                {
                    int indexOfExt = sqlTableName.IndexOf("$ext");
                    nameEnd = sqlTableName.Substring(0, indexOfExt);
                    nameEnd = nameEnd.Substring(nameEnd.LastIndexOf('$') + 1);
                    return nameEnd.Count(f => f == '-') == 4;//ima 4 crtici - ext
                }
            }
            
          
            // Otherwise the part after the last dollar sign is checked: Customer$1-2-3-4-5 returns
            // true and ACME$Customer returns false.
            nameEnd = sqlTableName.Substring(sqlTableName.LastIndexOf('$') + 1);
            return nameEnd.Count(f => f == '-') == 4;//ima 4 crtici - ext
        }

        //Method to create column entity
        private void CreateColumnForTable(TableStructure table, string originalColumnname, string columnType, string isPartOfPK, bool isCloud, bool isPartOfExt)//uzimame dosedasni table i ja popolnujeme so uste kolonki
        {
            // Cloud column types are widened from varchar to nvarchar, while types that are
            // already nvarchar are left as they are.
            if (isCloud)
            {
                if (columnType.Contains("varchar") && !columnType.Contains("nvarchar"))
                {
                    columnType = columnType.Replace("varchar", "nvarchar");
                }
            }
         
            // Columns are keyed by their stage name, so two SQL columns that map to the same stage
            // name produce a single column, with its type and key flag taken from the first call.
            string columnNameStage = NavisionDatabaseException.GetStageColumnNameException(table.TableNameSql, originalColumnname,
                DataSource.DataSourceVersion, DataSource.InvalidIdentificators);
            ColumnStructure column = table.Columns.SingleOrDefault(c => c.ColumnNameStage == columnNameStage);
            if (column == null)
            {
                column = new ColumnStructure()
                {
                    NameStage = columnNameStage,
                    ColumnNameStage = columnNameStage,
                    ColumnNameSql = originalColumnname,
                    Type = columnType,
                    IsPartOfPrimaryKey = isPartOfPK
                };
                //proveri dali postoi veke ovaa kolonka, dokolku ne, dodadi ja
                table.Columns.Add(column);
            }
        }

        /// <summary>
        /// Doubles single quotes for a T-SQL string literal, so A'B becomes A''B; null stays null.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Cloud company query over the COMPANY view in the extbc schema for the data source ID. It
        /// returns a NAME column, which callers read as Name.
        /// </summary>
        public static string AzureStaticCompany(NavDatabaseDataSource ds)
        {
            return string.Format("SELECT [NAME] FROM [extbc_{0}].[COMPANY] as CompanyName", ds.CloudDataSourceID);
        }

        /// <summary>
        /// The cloud lookups in this group read per-company rows from shared views, filtered by
        /// CompanyName, with the escaped name placed inside a quoted literal.
        /// </summary>
        private static string AzureStaticDimension(NavDatabaseDataSource ds, string companyName)
        {
            string query = string.Format("SELECT [CODE],[NAME] FROM [extbc_{0}].[DIMENSION] as Dimension\n", ds.CloudDataSourceID) +
                           "WHERE [CompanyName] = '" + EscapeSqlLiteral(companyName) + "'";

            return query;
        }

        private static string AzureStaticCountry(NavDatabaseDataSource ds, string companyName)
        {
            string query = string.Format("SELECT [CODE],[NAME] FROM [extbc_{0}].[COUNTRY] as Country\n", ds.CloudDataSourceID) +
                           "WHERE [CompanyName] = '" + EscapeSqlLiteral(companyName) + "'";

            return query;
        }

        private static string AzureStaticCompanyCurrency(NavDatabaseDataSource ds, string companyName)
        {
            string query = string.Format("SELECT [LCY Code] as Code,[Additional Reporting Currency] as AdditionalCode FROM [extbc_{0}].[COMPANYCURRENCY] as CompanyCurrency\n", ds.CloudDataSourceID) +
                           "WHERE [CompanyName] = '" + EscapeSqlLiteral(companyName) + "'";

            return query;
        }

        private static string AzureStaticCurrency(NavDatabaseDataSource ds, string companyName)
        {
            string query = string.Format("SELECT [Code] as Code FROM [extbc_{0}].[CURRENCY] as Currency\n", ds.CloudDataSourceID) +
                           "WHERE [CompanyName] = '" + EscapeSqlLiteral(companyName) + "'";

            return query;
        }

        /// <summary>
        /// Distinct country code of the named company, joined to its country name and aliased Code
        /// and Name, the names SetCompanyCountry reads.
        /// </summary>
        private static string AzureStaticCompanyCountry(string companyName, int? dsID)
        {
            string query = "SELECT DISTINCT(A.[Country_Region Code]) as Code,B.[NAME] as Name " +
                           string.Format("FROM [extbc_{0}].[COMPANY] A ", dsID) +
                           string.Format("left join [extbc_{0}].[COUNTRY] B ", dsID) +
                           "on A.[Country_Region Code]=B.[CODE] WHERE A.[NAME] = '" + EscapeSqlLiteral(companyName) + "'";

            return query;
        }

        /// <summary>
        /// Builds a single row. StartYear is the earliest posting date in GLENTRY and NumberOfYears
        /// is the latest date in ITEMBUDGETENTRY, matching the two columns that
        /// SetDataSourceDateProperties reads.
        /// </summary>
        private static string AzureStaticDateProperties(NavDatabaseDataSource ds)
        {
            string query = "select (SELECT MIN([Posting Date]) as StartYear \n" +
                           string.Format("FROM [extbc_{0}].[GLENTRY]) as StartYear, \n", ds.CloudDataSourceID) +
                           "(select MAX(MaxDate) as NumberOfYears \n" +
                           string.Format("from (\tSELECT MAX(Date) as MaxDate  FROM [extbc_{0}].[ITEMBUDGETENTRY] \n", ds.CloudDataSourceID) +
                           "UNION  SELECT MAX(Date) as MaxDate \n" +
                           string.Format("FROM [extbc_{0}].[ITEMBUDGETENTRY]) as t  ) as NumberOfYears\n", ds.CloudDataSourceID);

            return query;
        }
        /// <summary>
        /// Sets TableID and the extension fields on tables already in DataSource.TableList by
        /// reading object IDs from the source. It picks an object query by version, app database
        /// and isDSExt, and loads the installed apps when isDSExt is set from version 11. For each
        /// object row it finds the matching TableStructure by stage or SQL name, skipping rows with
        /// no match. For versions 11 and 14 it then adds publisher and version text, and finally
        /// sorts the list by stage name.
        /// </summary>
        private void GetTableIDs(NavDatabaseDataSource ds, RalreTo Instance, bool isDSExt=false )//Extended parameter for BC , by default false
        {
            try
            {
                double _dataSourceVersionDouble = DataSource.DataSorceVersionDouble;
                string query = string.Empty;
                string installedAppsQuery = string.Empty;
                // Maps app ID to app name; the lookups below compare keys case-insensitively.
                Dictionary<string, string> dictInstalledApps = new Dictionary<string, string>();
                string basePackageNameConst = "00000000-0000-0000-0000-000000000000";
                // Lower-case name that setTableNameStage compares against installed app names, so
                // an app with this name adds no stage suffix.
                string basePackageNameConst2 = "Base Application".ToLower();
                // Seeded with basePackageNameConst mapped to an empty name, so that ID passes the
                // installed-app check and contributes no name. If the installed-app query returns
                // that key again, Add throws and the error is wrapped as ERROR_132.
                dictInstalledApps.Add(basePackageNameConst, "");

                // The first matching branch wins. Extension reads for versions 15 and 16 use
                // prepared scripts, an app database uses its Object table, version 11 with isDSExt
                // and version 14 combine Object rows with metadata rows, and anything else reads
                // Object rows of type 0.
                if (isDSExt && _dataSourceVersionDouble == 15)
                {
                    query = NavSqlScripts.GetTableID(DataSource.DatabaseName);
                }
                else if (isDSExt && _dataSourceVersionDouble == 16)
                {
                    query = NavSqlScripts.GetTableIDBC16(DataSource.DatabaseName);
                }
                else if (!string.IsNullOrEmpty(DataSource.DatabaseNameApp))
                {
                    // All Object table and column names pass through GetTranslatedTableNames, so a
                    // schema with translated names is read under its own names.
                    query = " SELECT DISTINCT [" + GetTranslatedTableNames("Object", "Name") + "], [" + GetTranslatedTableNames("Object", "ID") + "]" +
                            " FROM [" + DataSource.DatabaseNameApp + "].[dbo].[" + GetTranslatedTableNames("Object", "") +
                            "] a WHERE [" + GetTranslatedTableNames("Object", "Type") + "] = 0";
                    // The query runs against the app database, so the shared connection is
                    // switched to MTDatabaseDataSource; the finally block switches it back.
                    SqlConnection = new SqlConnection(DataSource.MTDatabaseDataSource.GetConnectionString(true, false, 0));
                    if (!IsConnectionOpen())
                    {
                        OpenConnection(true, false);
                    }
                }
                else if ((isDSExt && _dataSourceVersionDouble == 11)||_dataSourceVersionDouble == 14)//kupi regular tabeli za sekoja ekstenzija, so weba ne e potrebna bidejki NAV APP OBJECT METADATA DA dade ist rezultat
                {
                    // Rows from the Object table are given the same fixed app ID as
                    // basePackageNameConst, cast to a lower-case uniqueidentifier, so they pass
                    // the installed-app check below.
                    query = " SELECT DISTINCT [" + GetTranslatedTableNames("Object", "Name") + "] COLLATE database_default AS [" + GetTranslatedTableNames("Object", "Name") + "] , [" + GetTranslatedTableNames("Object", "ID") + "]" +
                            ", LOWER(CAST( '00000000-0000-0000-0000-000000000000'AS UNIQUEIDENTIFIER )) AS [App ID], [Type] " +
                            " FROM [" + DataSource.DatabaseName + "].[dbo].[" + GetTranslatedTableNames("Object", "") +
                            "] a WHERE [" + GetTranslatedTableNames("Object", "Type") + "] = 1";//Regular tables, Base App GUID, Type
                    // Subquery of Object table names, used below to leave out metadata objects
                    // whose names already appear in the Object table.
                    var query14Ext = " SELECT DISTINCT [" + GetTranslatedTableNames("Object", "Name") + "] COLLATE database_default  " +
                                     " FROM [" + DataSource.DatabaseName + "].[dbo].[" + GetTranslatedTableNames("Object", "") +
                                     "] a WHERE [" + GetTranslatedTableNames("Object", "Type") + "] = 1";//Regular tables, Base App GUID, Type

                    // Adds metadata objects of types 1 and 15 from installed apps. For type 15 the
                    // ID column holds Object Subtype instead of Object ID.
                    query = query + string.Format(" UNION SELECT [Object Name], CASE WHEN [Object Type] = 15 " +
                                                 " THEN [Object Subtype] ELSE [Object ID] END AS [Object ID], LOWER(na.[App ID] ) as [App ID], [Object Type] " +
                                                 " FROM [{0}].[dbo].[NAV App Object Metadata] "+
                                                 " naom  INNER JOIN [NAV App Installed App]  na "+
                                                 " ON naom.[App Package ID] = na.[Package ID]" +
                                                 " WHERE [Object Type] IN  (1,15)" +//Samo za App 1,15
                                                 " AND [Object Name] NOT IN ({1})", DataSource.DatabaseName, query14Ext);

                }
                else
                {
                    query = " SELECT DISTINCT [" + GetTranslatedTableNames("Object", "Name") + "], [" + GetTranslatedTableNames("Object", "ID") + "]" +
                            " FROM [" + DataSource.DatabaseName + "].[dbo].[" + GetTranslatedTableNames("Object", "") +
                            "] a WHERE [" + GetTranslatedTableNames("Object", "Type") + "] = 0";
                }

                if (isDSExt && _dataSourceVersionDouble >= 11)
                {
                    if (ds.IsCloudSource)
                        installedAppsQuery = NavSqlScripts.GetAzureInstalledApp(ds.CloudDataSourceID);
                    else
                        installedAppsQuery = NavSqlScripts.GetQueryInstalledApp(DataSource.DatabaseName);
                }
           

                if (isDSExt && _dataSourceVersionDouble >= 11)
                {
                    using (SqlCommand cmd = ds.IsCloudSource ? GetDwhSqlCommand(Instance, installedAppsQuery) : CreateSqlCommand(installedAppsQuery))
                    {
                        using (SqlDataReader sqlReader = cmd.ExecuteReader())
                        {
                            while (sqlReader.Read())
                            {
                                // Each installed app adds its App ID and Name.
                                dictInstalledApps.Add(sqlReader["App ID"].ToString(), sqlReader["Name"].ToString());
                            }
                        }
                    }

                }

                // Cloud sources replace whatever query was chosen above with the GETTABLEID view.
                if(ds.IsCloudSource)
                {
                    query = string.Format("SELECT * FROM [extbc_{0}].[GETTABLEID]",ds.CloudDataSourceID);
                }

                string matchedTableName = string.Empty;
                // Each row is one object. Rows whose table cannot be found in TableList are
                // skipped with continue, so this loop only updates existing tables and never adds
                // new ones.
                using (SqlCommand cmd = ds.IsCloudSource ? GetDwhSqlCommand(Instance, query) : CreateSqlCommand(query))
                {
                    using (SqlDataReader sqlReader = cmd.ExecuteReader())
                    {
                        while (sqlReader.Read())
                        {
                            string tableNameSql = string.Empty;
                            string tableName = string.Empty;
                            string AppPackageID = string.Empty;
                            string TableType = string.Empty;

                            TableStructure tableStruct = null;

                            int stdID = -1;
                            matchedTableName = string.Empty;
                            // Name is the raw object name, kept for TableNameExt, ParentTableName
                            // and the metadata queries. tableName is the cleaned, mapped stage
                            // name used for stage-name matches.
                            tableNameSql = sqlReader["Name"].ToString();
                            if (ds.IsCloudSource)
                                tableName = sqlReader[GetTranslatedTableNames("Object", "Name")].ToString();
                            else
                                tableName = sqlReader[GetTranslatedTableNames("Object", "Name")].ToString()
                                .ReplaceCharacters(DataSource.InvalidIdentificators, "_");
                            tableName = NavisionDatabaseException.GetStageTableNameException(tableName, DataSource.DataSourceVersion,
                                DataSource.InvalidIdentificators);
                            //section added for Cloud.
                            if (ds.IsCloudSource)
                            {
                                // Cloud rows match by stage name and take the ID, app ID and
                                // parent fields directly from the row.
                                tableStruct = DataSource.TableList.SingleOrDefault(s => s.TableNameStage == tableName);
                                if (tableStruct != null)
                                {
                                    stdID = Convert.ToInt32(sqlReader[GetTranslatedTableNames("Object", "ID")].ToString());
                                    matchedTableName = tableName;
                                }
                                else
                                {
                                    continue;
                                }
                                tableStruct.TableID = stdID;
                                AppPackageID = sqlReader["App ID"].ToString();
                                tableStruct.TableGUIDExt = AppPackageID;
                                // Passes 0 as the version, so only the cloud branch of
                                // setTableNameStage applies.
                                setTableNameStage(dictInstalledApps, basePackageNameConst2, matchedTableName, AppPackageID, tableStruct, 0);
                                // For example, Customer with an app named Sales gives
                                // Customer_Sales, while an app ID absent from the dictionary gives
                                // Customer_.
                                tableStruct.TableNameExt = tableNameSql + "_" + dictInstalledApps.FirstOrDefault(l => l.Key.ToLower() == AppPackageID.ToLower()).Value;
                                tableStruct.ParentTableName = tableNameSql;
                                tableStruct.ParentTableID = stdID;           
                            }
                            else
                            {
                                // Before version 11 only the ID is taken, after a stage-name
                                // match.
                                if (_dataSourceVersionDouble < 11)
                                {
                                    tableStruct = DataSource.TableList.SingleOrDefault(s => s.TableNameStage == tableName);
                                    if (tableStruct != null)
                                    {
                                        stdID = Convert.ToInt32(sqlReader[GetTranslatedTableNames("Object", "ID")].ToString());
                                        matchedTableName = tableName;
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }
                                else if (isDSExt && _dataSourceVersionDouble >= 11) //ako ekstenzija
                                {
                                    // App IDs are cleaned of invalid identifier characters before
                                    // the case-insensitive check against the installed apps; rows
                                    // from apps not in the dictionary are skipped.
                                    AppPackageID = sqlReader["App ID"].ToString().ReplaceCharacters(DataSource.InvalidIdentificators, "_");
                                    TableType = sqlReader["Type"].ToString();
            
                                    if (dictInstalledApps.ToList().Exists(l => l.Key.ToLower() == AppPackageID.ToLower()))
                                    {

                                        bool existsInSTD = false;
                                        // For type 1 rows, the base object's ID and name are
                                        // looked up first, and the table is then matched by SQL
                                        // name, with the app ID appended for versions 15 and 16.
                                        if (TableType == "1")//4.11.BC14  1 - base table 15 - extension table
                                        {
                                            // Version 15 reads from metadata and other versions
                                            // from the Object table. ExecuteColumns leaves stdID
                                            // and matchedTableName unchanged when nothing matches.
                                            var query2 = _dataSourceVersionDouble == 15 ? string.Format("SELECT [Object ID] AS ID,[Object Name] AS [Name] " +
                                                                                                        "FROM [{0}].[dbo].[NAV App Object Metadata] " +
                                                                                                        "WHERE [Object Name]= '{1}' AND [Object Type]=1", DataSource.DatabaseName, tableNameSql) :
                                                                                          string.Format("SELECT [ID],[Name] FROM [{0}].[dbo].[Object] " +
                                                                                                        "WHERE [Name]= '{1}' AND [Type]=1", DataSource.DatabaseName, tableNameSql);
                                            ExecuteColumns(ref stdID, ref matchedTableName, ref existsInSTD, query2, "ID", "Name");

                                            if(_dataSourceVersionDouble == 15)
                                            {
                                                matchedTableName = getTableNameReplaced(matchedTableName, AppPackageID);

                                                tableStruct = DataSource.TableList.SingleOrDefault(s =>
                                                    s.TableNameSql.ToLower() == matchedTableName.ToLower());

                                            }
                                            else if (_dataSourceVersionDouble == 16)
                                            {
                                                query2 = string.Format("SELECT [Object ID] AS ID,[Object Name] AS [Name] " +
                                                                       "FROM [{0}].[dbo].[Application Object Metadata] " +
                                                                       "WHERE [Object Name]= '{1}' AND [Object Type]=1", DataSource.DatabaseName, tableNameSql);
                                                ExecuteColumns(ref stdID, ref matchedTableName, ref existsInSTD, query2, "ID", "Name");

                                                matchedTableName = getTableNameReplaced(matchedTableName, AppPackageID);

                                                tableStruct = DataSource.TableList.SingleOrDefault(s =>
                                                    s.TableNameSql.ToLower() == matchedTableName.ToLower());

                                            }
                                            else
                                            {
                                                if (string.IsNullOrEmpty(matchedTableName))
                                                {
                                                    query2 = string.Format("SELECT [Object ID] AS ID,[Object Name] AS [Name] " +
                                                                            "FROM [{0}].[dbo].[NAV App Object Metadata] " +
                                                                            "WHERE [Object Name]= '{1}' AND [Object Type]=1", DataSource.DatabaseName, tableNameSql);
                                                    ExecuteColumns(ref stdID, ref matchedTableName, ref existsInSTD, query2, "ID", "Name");
                                                }

                                                tableStruct = DataSource.TableList.SingleOrDefault(s => s.TableNameSql == matchedTableName);
                                            }
                                            // Falls back to the cleaned name without an app suffix
                                            // before giving up on the row.
                                            if (tableStruct == null)
                                            {

                                                matchedTableName = getTableNameReplaced(matchedTableName);

                                                tableStruct = DataSource.TableList.SingleOrDefault(s => s.TableNameSql == matchedTableName);

                                                if (tableStruct == null)
                                                    continue;
                                            }
                                            // The cleaned name without a suffix is kept, even when
                                            // the first match succeeded.
                                            matchedTableName = getTableNameReplaced(matchedTableName);
                                        }
                                        else if (TableType == "1" && AppPackageID != basePackageNameConst)
                                        {
                                            // Looks up the Object ID of a type 1 metadata object
                                            // with this name from an installed package, then
                                            // matches the table by its raw name.
                                            var query2 = string.Format("SELECT  [Object ID] FROM [{0}].[dbo].[NAV App Object Metadata] where [Object Type]=1 " +
                                                                    "and [App Package ID] in (select [Package ID] FROM  " +
                                                                    "[{0}].[dbo].[NAV App Installed App]) and [Object Name] = '{1}'",
                                                                    DataSource.DatabaseName, tableNameSql);
                                            ExecuteColumns(ref stdID, ref matchedTableName, ref existsInSTD, query2, "Object ID", "");
                                            matchedTableName = tableNameSql;

                                            if (_dataSourceVersionDouble == 15)
                                            { 

                                                matchedTableName = getTableNameReplaced(matchedTableName, AppPackageID);

                                                tableStruct = DataSource.TableList.SingleOrDefault(s =>
                                                    s.TableNameSql.ToLower() == matchedTableName);

                                            }
                                            else
                                                tableStruct = DataSource.TableList.SingleOrDefault(s => s.TableNameSql == matchedTableName && s.TableGUIDExt == "BASEEXT");

                                            if (tableStruct == null)
                                            {
                                                tableStruct = DataSource.TableList.SingleOrDefault(s => s.TableNameSql == matchedTableName);

                                                if (tableStruct == null)
                                                {    
                                                    matchedTableName = getTableNameReplaced(matchedTableName);
                                                    tableStruct = DataSource.TableList.SingleOrDefault(s => s.TableNameSql == matchedTableName);
                                                    if (tableStruct == null)
                                                        continue;
                                                }
                                            }
                                        }
                                        else if ((TableType == "15" && AppPackageID != basePackageNameConst) || 
                                                 (TableType == "15" && _dataSourceVersionDouble > 10))
                                        {
                                            string query2;
                                            if (_dataSourceVersionDouble == 15)//ako verzijata na database-t e 15 (bc18 /19)
                                            {
                                                // For type 15 rows, the ID sought is that of the
                                                // table the extension builds on, found through
                                                // Object Subtype. Version 15 reads it from metadata
                                                // and other versions from the Object table.
                                                query2 = string.Format(
                                                    "SELECT [Object ID] AS ID,[Object Name] AS [Name] FROM [{0}].[dbo].[NAV App Object Metadata] napm WHERE [Object ID]={1} AND [Object Type]=1",
                                                    DataSource.DatabaseName, sqlReader["Object Subtype"].ToString());
                                            }
                                            else
                                            {
                                                query2 = string.Format(
                                                    "SELECT ID, Name " +
                                                    "FROM [{0}].[dbo].[Object] " +
                                                    "WHERE Type=1 AND ID IN(" + //object.type = 1 i metadata.type = 0
                                                    "SELECT [Object Subtype] as ObjectSubtype " +
                                                    "FROM [{0}].[dbo].[NAV App Object Metadata] WHERE [Object ID] " +
                                                    "IN (SELECT [Object ID] FROM [{0}].[dbo].[NAV App Object Metadata] " +
                                                    "WHERE [Object Type]=15 AND  [Object Name] = '{1}') " +
                                                    "AND [App Package ID] IN (SELECT [Package ID] FROM " +
                                                    " [{0}].[dbo].[NAV App Installed App]) AND [Object Type]=15 )",
                                                    DataSource.DatabaseName, tableNameSql);
                                            }

                                            ExecuteColumns(ref stdID, ref matchedTableName, ref existsInSTD, query2, "ID", "Name");
                                            if (string.IsNullOrEmpty(matchedTableName))
                                            {
                                                // Second attempt: matches the extension by its stage
                                                // name and reads the Name of the Object it points to
                                                // through Object Subtype.
                                                query2 = $@"SELECT [Name] as Name
                                                    FROM [{DataSource.DatabaseName}].[dbo].[Object] 
                                                        WHERE [Type] = 1 and ID in (SELECT [Object Subtype] 
                                                        FROM [{DataSource.DatabaseName}].[dbo].[NAV App Object Metadata] naom 
                                                        INNER JOIN [NAV App Installed App]  na 
                                                        ON naom.[App Package ID] = na.[Package ID] 
                                                        WHERE [Object Type] =15 AND  [Object Name] ='{tableName}')";
                                                ExecuteColumns(ref stdID, ref matchedTableName, ref existsInSTD, query2, "Name", "");

                                            }
                                            if (string.IsNullOrEmpty(matchedTableName))
                                            {
                                                // Third attempt: reads the extension's Object
                                                // Subtype into stdID. ExecuteColumns sets only the
                                                // ID here, because no name column is passed.
                                                query2 = $@"SELECT [Object Subtype] AS ObjectSubtype
                                                    FROM [{DataSource.DatabaseName}].[dbo].[NAV App Object Metadata] naom 
                                                    INNER JOIN [NAV App Installed App]  na 
                                                    ON naom.[App Package ID] = na.[Package ID] 
                                                    WHERE [Object Type] =15 
                                                    AND [Object Name] ='{tableNameSql}'";
                                                ExecuteColumns(ref stdID, ref matchedTableName, ref existsInSTD, query2, "ObjectSubtype", "");

                                                if (!string.IsNullOrEmpty(matchedTableName))
                                                {
                                                    query2 = $@"SELECT [Name] 
                                                        FROM [{DataSource.DatabaseName}].[dbo].[Object] 
                                                        WHERE [Type] =1 AND ID ={matchedTableName}";
                                                    ExecuteColumns(ref stdID, ref matchedTableName, ref existsInSTD, query2, "Name", "");
                                                }
                                            }
                                            if (_dataSourceVersionDouble == 15)
                                            {
                                                matchedTableName = getTableNameReplaced(matchedTableName, AppPackageID);

                                                tableStruct = DataSource.TableList.SingleOrDefault(s =>
                                                    s.TableNameSql.ToLower() == matchedTableName.ToLower());

                                            }
                                            else if (_dataSourceVersionDouble == 16)
                                            {
                                                query2 = string.Format("SELECT [Object ID] AS ID,[Object Name] AS [Name] FROM [{0}].[dbo].[Application Object Metadata] napm WHERE [Object ID]={1} AND [Object Type]=1", DataSource.DatabaseName, sqlReader["Object Subtype"].ToString());
                                                ExecuteColumns(ref stdID, ref matchedTableName, ref existsInSTD, query2, "ID", "Name");

                                                matchedTableName = getTableNameReplaced(matchedTableName, AppPackageID);

                                                tableStruct = DataSource.TableList.SingleOrDefault(s =>
                                                    s.TableNameSql.ToLower() == matchedTableName.ToLower());

                                            }
                                            else
                                                tableStruct = DataSource.TableList.SingleOrDefault(s => s.TableNameSql == matchedTableName && s.TableGUIDExt == AppPackageID);
                                            // Next tries the cleaned name followed by a dollar
                                            // sign and the app ID, with the app ID kept in its own
                                            // case.
                                            if (tableStruct == null)
                                            {
                                                string t_name = string.Format("{0}${1}", matchedTableName.Replace(".", "_").Replace("/", "_").Replace("\\", "_").Replace("%", "_"), AppPackageID);
                                                tableStruct = DataSource.TableList.SingleOrDefault(s => s.TableNameSql == t_name);
                                            }

                                            // The last attempts use the lower-cased app suffix
                                            // from getTableNameReplaced, first requiring a
                                            // matching TableGUIDExt and then comparing lower-case
                                            // SQL names.
                                            if (tableStruct == null)
                                            {

                                                 matchedTableName = getTableNameReplaced(matchedTableName, AppPackageID);
                                                tableStruct = DataSource.TableList.SingleOrDefault(s => s.TableNameSql == matchedTableName && s.TableGUIDExt == AppPackageID);
                                                if(tableStruct == null)
                                                    tableStruct = DataSource.TableList.SingleOrDefault(s => s.TableNameSql.ToLower() == getTableNameReplaced( matchedTableName,AppPackageID));

                                                if (tableStruct == null)
                                                    continue;
                                            }

                                            // From here on the table belongs to this app.
                                            // ParentTableID takes the base table ID found above
                                            // before stdID is replaced.
                                            tableStruct.TableGUIDExt = AppPackageID;

                                            // The extension's own ID is an integer derived from
                                            // its name: the MD5 hash of the name, cast to INT and
                                            // made non-negative with ABS.
                                            query2 = String.Format("SELECT ABS(CAST(Hashbytes('MD5', N'{0}') AS INT)) AS ID", tableNameSql);
                                            tableStruct.ParentTableID = stdID;
                                            ExecuteColumns(ref stdID, ref matchedTableName, ref existsInSTD, query2, "ID", "");
                                        }
                                        // When no lookup found the object, its ID is read from
                                        // installed type 1 metadata by name, and the raw name
                                        // becomes the matched name.
                                        if (!existsInSTD)
                                        {
                                            query = string.Format(
                                                "SELECT [Object ID] FROM [{0}].[dbo].[NAV App Object Metadata] WHERE [Object ID] IN" +
                                                " (SELECT [Object ID] FROM  [{0}].[dbo].[NAV App Object Metadata] WHERE [Object Type]=1 AND  [Object Name] = '{1}') " +
                                                " AND [App Package ID] IN (SELECT [Package ID] FROM " +
                                                " [{0}].[dbo].[NAV App Installed App]) AND [Object Type]=1 ",
                                                DataSource.DatabaseName, tableNameSql);
                                            ExecuteColumns(ref stdID, ref matchedTableName, ref existsInSTD, query, "Object ID", "");
                                            matchedTableName = tableNameSql;
                                        }
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }

                                // Applied to every on-premises row that reached a table. stdID is
                                // still -1 when no lookup set it.
                                tableStruct.TableID = stdID;
                                // Versions 11 and 14 blank the GUID for basePackageNameConst, and
                                // add an underscore and the app name only when the app has a name.
                                // So Customer stays Customer for the base entry and becomes
                                // Customer_Sales for an app named Sales.
                                if (_dataSourceVersionDouble == 11 || _dataSourceVersionDouble == 14)
                                {
                                    tableStruct.TableGUIDExt = AppPackageID == basePackageNameConst ? "" : AppPackageID;
                                    var kljuc = dictInstalledApps.FirstOrDefault(l => l.Key.ToLower() == AppPackageID.ToLower()).Value;
                                    var extName = string.IsNullOrEmpty(kljuc) ? "" : "_" + kljuc;
                                    tableStruct.TableNameExt = tableNameSql + extName;
                                    tableStruct.ParentTableName = tableNameSql;

                                    tableStruct.TableID = stdID;

                                }
                                else if (_dataSourceVersionDouble == 15)
                                {
                                    // Versions 15 and 16 always add the underscore, even when the
                                    // app name is empty.
                                    tableStruct.TableGUIDExt = AppPackageID;
                                    tableStruct.TableNameExt = tableNameSql + "_" + dictInstalledApps.FirstOrDefault(l => l.Key.ToLower() == AppPackageID.ToLower()).Value;
                                    tableStruct.ParentTableName = tableNameSql;
                                }
                                else if (_dataSourceVersionDouble == 16)
                                {
                                    tableStruct.TableGUIDExt = AppPackageID;
                                    tableStruct.TableNameExt = tableNameSql + "_" + dictInstalledApps.FirstOrDefault(l => l.Key.ToLower() == AppPackageID.ToLower()).Value;
                                    tableStruct.ParentTableName = tableNameSql;
                                }

                            }


                        }
                    }
                }

                //add extension details
                query = string.Empty;
                // Publisher and version text is added for versions 11 and 14 only, and only to
                // tables that have an ID and a parent ID but no ExtensionDetails yet.
                if (_dataSourceVersionDouble == 11 || _dataSourceVersionDouble == 14)
                {
                    List<TableStructure> tableListEnd = DataSource.TableList.Where(l => string.IsNullOrEmpty(l.ExtensionDetails) && l.TableID > 0 && l.ParentTableID > 0).ToList();
                    foreach (TableStructure item in tableListEnd)
                    {
                        string nazivReg = item.ParentTableName;


                        // Matches metadata by the parent table name using LIKE. Each returned row
                        // overwrites the values of the previous one, so the last row wins.
                        string query2 = string.Format(
                            "SELECT AOM.[Object Name] AS TableName " +
                            ",CASE WHEN AOM.[Object Type] = 15 " +
                            "THEN  Abs(Cast(Hashbytes('MD5', AOM.[Object Name]) as INT)) ELSE AOM.[Object ID] END AS " +
                            "TableID, AOM.[Object Subtype] AS ParentTableID " +
                            ",LOWER(NA.[ID] )AS ID  " +
                            ",NA.[Name] AS ModuleName " +
                            ",(CAST(NA.[Publisher] as nvarchar(125)))" +
                            " as PublisherExt " +
                            ",(CAST(NA.[Version Major] as nvarchar(125))+'.'+" +
                            "CAST(NA.[Version Minor] as nvarchar(125))+'.'+CAST(NA.[Version Build] as nvarchar(125))+'.'+" +
                            "CAST(NA.[Version Revision] as nvarchar(125) ))as VersionExt" +
                            " FROM [{0}].[dbo].[NAV App Object Metadata] AS AOM" +
                            " INNER JOIN [{0}].[dbo].[NAV App] " +
                            "AS NA on AOM.[App Package ID]=NA.[Package ID] WHERE AOM.[Object Type] IN (1,15) " +
                            "AND  AOM.[Object Name] LIKE '{1}'"
                            , DataSource.DatabaseName, nazivReg);

                        using (SqlCommand cmd = CreateSqlCommand(query2))
                        {
                            using (SqlDataReader sqlReader = cmd.ExecuteReader())
                            {
                                while (sqlReader.Read())
                                {
                                    // The format is the publisher, a comma and a space, then the
                                    // four version parts joined by dots, for example P, 1.0.2.3.
                                    item.ExtensionDetails =
                                        $"{sqlReader["PublisherExt"].ToString()}, {sqlReader["VersionExt"].ToString()}";
                                    item.TableModuleName = sqlReader["ModuleName"].ToString();
                                }
                            }
                        }
                    }
                }
                // The sorted list replaces TableList, so callers see tables ordered by stage name.
                DataSource.TableList =
                    DataSource.TableList.OrderBy(t => t.TableNameStage).ToList();
            }
            catch (System.InvalidOperationException invalidOpEx)
            {
                throw new ConnectorException("ERROR_132",invalidOpEx.Message4BI(), invalidOpEx, "NavDatabaseConnector.GetTableIDs");
            }
            catch (SqlException sqlex)
            {
                throw new ConnectorException("ERROR_132",sqlex.Message4BI(), sqlex, "NavDatabaseConnector.GetTableIDs");
            }
            catch (System.Exception ex)
            {
                throw new ConnectorException("ERROR_132",ex.Message, ex, "NavDatabaseConnector.GetTableIDs");
            }
            finally
            {
                // Always resets the shared connection, undoing any switch to the app database.
                SqlConnection = new SqlConnection(DataSource.GetConnectionString(true, false, 0));
            }
        }

        /// <summary>
        /// Replaces dots, slashes, backslashes and percent signs with underscores, and appends a
        /// dollar sign and the lower-cased app ID when one is given. G/L Entry with ABC gives G_L
        /// Entry$abc; only the suffix is lower-cased.
        /// </summary>
        private string getTableNameReplaced(string matchedTableName, string AppPackageID = "")
        {
            return string.Format("{0}", matchedTableName.Replace(".", "_")
                                                .Replace("/", "_").Replace("\\", "_")
                .Replace("%", "_") + (string.IsNullOrEmpty(AppPackageID)?"": ("$"+AppPackageID).ToLower()));
        }

        /// <summary>
        /// Sets a table's stage name from its matched name plus a suffix made from the app's name.
        /// The base application name, compared in lower case, gets no suffix.
        /// </summary>
        private void setTableNameStage(Dictionary<string, string> InstalledApps, string basePackageNameConst, string matchedTableName, string AppPackageID, TableStructure tableStruct, double DSVer)
        {
            
            // Looks the app up case-insensitively. When the lookup yields a name, an underscore is
            // placed in front of its mapped form, so Customer with app Sales becomes
            // Customer_Sales when the mappings leave both names unchanged.
            var suffix = NavisionDatabaseException.GetStageTableNameException(InstalledApps.Where(l => l.Key.ToLower() == AppPackageID.ToLower()
                                                                                      && l.Value.ToLower() != basePackageNameConst)
                                                                        .FirstOrDefault().Value, DataSource.DataSourceVersion, DataSource.InvalidIdentificators);
            if(!string.IsNullOrEmpty(suffix))
                suffix = "_" + suffix;


            // Versions 11 up to but not including 15 keep the matched name as it is. Versions 15
            // and 16, and cloud sources, also remove the app ID from it. For any other version
            // TableNameStage is left unchanged.
            if (DSVer >= 11 && DSVer < 15)
            {
                tableStruct.TableNameStage = NavisionDatabaseException.GetStageTableNameException(matchedTableName, 
                    DataSource.DataSourceVersion, DataSource.InvalidIdentificators) +
                suffix;
            }
            else if( DSVer == 15)
            {
                tableStruct.TableNameStage = NavisionDatabaseException.GetStageTableNameException(matchedTableName,
                DataSource.DataSourceVersion, DataSource.InvalidIdentificators).Replace(AppPackageID, "") +
                suffix;


            }
            else if (DSVer == 16)
            {
                tableStruct.TableNameStage = NavisionDatabaseException.GetStageTableNameException(matchedTableName,
                    DataSource.DataSourceVersion, DataSource.InvalidIdentificators).Replace(AppPackageID, "") +
                    suffix;
            }
            else if (DataSource.IsCloudSource)
            {
                tableStruct.TableNameStage = NavisionDatabaseException.GetStageTableNameException(matchedTableName,
                    DataSource.DataSourceVersion, DataSource.InvalidIdentificators).Replace(AppPackageID, "") +
                suffix;
            }


        }
        /// <summary>
        /// Runs a query on the shared connection and copies the last row's values into the ref
        /// arguments: the first column parsed as an integer into StdID, the second into
        /// matchedTableName when a column name is given, and existsInSTD set to true. With no rows
        /// nothing changes. Any exception is swallowed, leaving whatever had been set before it.
        /// </summary>
        private void ExecuteColumns(ref int StdID, ref string matchedTableName, ref bool existsInSTD, string query, string _ColumnName1, string _ColumnName2)
        {
            try
            { 
           
            using (SqlCommand sqlCommand = CreateSqlCommand(String.Format(query)))
            {
                using (SqlDataReader sqlDataReader = sqlCommand.ExecuteReader())
                {
                    while (sqlDataReader.Read())
                    {
                        StdID = Convert.ToInt32(sqlDataReader[_ColumnName1].ToString());
                        if (!string.IsNullOrEmpty(_ColumnName2))
                        {
                            matchedTableName = sqlDataReader[_ColumnName2].ToString();
                        }
                        existsInSTD = true;
                    }

                }
            }
            }
            catch (Exception)
            { }
         
        }
        /// <summary>
        /// Maps an Object table name, or one of its columns, to the translated names in
        /// appSettings, matching case-insensitively after trimming. An empty column name returns
        /// the table name. Without settings, the input is returned unchanged. A table or column
        /// absent from the settings leads to a null reference, which is wrapped as ERROR_133.
        /// </summary>
        private string GetTranslatedTableNames(string tableName, string name = "")
        {
            TranslatedTable t;
            TranslatedColumn c;
            try
            {
                if (appSettings != null)
                {
                    //retrieve the translated table
                    t = appSettings.TranslatedTables.FirstOrDefault(a => a.OriginalTableName.ToUpper().Trim() == tableName.ToUpper().Trim());

                    if (name == "")
                        return t.TranslatedTableName;
                    else
                    {
                        //retrieve the translated column
                        c = t.TranslatedColumns.FirstOrDefault(a => a.OrignalColumnName.ToUpper().Trim() == name.ToUpper().Trim());
                        return c.TranslatedColumnName;
                    }
                }
                else
                {
                    if (name == "")
                        return tableName;
                    else
                        return name;
                }
            }
            catch (ArgumentNullException argEx)
            {
                throw new ConnectorException("ERROR_133",argEx.Message4BI(), argEx, "NavDatabaseConnector.GetTranslatedTableNames");
            }
            catch (System.Exception ex)
            {
                throw new ConnectorException("ERROR_133",ex.Message4BI(), ex, "NavDatabaseConnector.GetTranslatedTableNames");
            }
        }

        /// <summary>
        /// Builds the SQL table name for a stage table. Company tables (CommonTable 0) get the
        /// company name and a dollar sign in front, shared tables use their SQL name alone, and an
        /// unknown stage name gives an empty string. For example, ACME with stage table Currency
        /// and SQL name Currency gives ACME$Currency.
        /// </summary>
        private string GetNavTableNameBYID(string companyName, string tableNameStage)
        {
            TableStructure tableStructure = DataSource.TableList.FirstOrDefault(tc => tc.TableNameStage == tableNameStage);
            if (tableStructure == null)
            {
                return "";
            }
            else if (tableStructure.CommonTable == "0")
            {
                // Same closing-bracket adjustment as in SetDataSourceDateProperties.
                companyName = (companyName.IndexOf('[') != -1 && companyName.IndexOf(']') != -1) ? companyName + "]" : companyName;
                return companyName + "$" + tableStructure.TableNameSql;
            }
            else
            {
                return tableStructure.TableNameSql;
            }
        }
        // For NAV 2009 until NAV 2013 R2
        private byte[] GetLicenseFromServer()
        {
            // Reads the licence bytes from the server-wide table in master. Returns null on any
            // error or when the value is DBNull, so GetLicenseKey can move on to the next source.
            byte[] hexLicense = null;
            try
            {
                string query ="SELECT [license] FROM [master].[dbo].[$ndo$srvproperty]";

                // Execute the SQL command
                using (SqlCommand SQLLicense = CreateSqlCommand(query))
                {
                    // _connectionTimeout from the base class is applied only when it is zero or
                    // more; otherwise the command keeps its default timeout.
                    if (_connectionTimeout >= 0)
                        SQLLicense.CommandTimeout = _connectionTimeout;

                    // ExecuteScalar returns the first column of the first row, or null when there
                    // is no row.
                    object result = SQLLicense.ExecuteScalar();
                    if (result != null)
                    {
                        if (!(result is System.DBNull))
                            hexLicense = (byte[])result;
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
            catch (System.Exception)
            {
                return null;
            }
            return hexLicense;
        }

        private string GetSQLCollationFromDataSource(string sourceDBName)
        {
            // Returns the collation as text, an empty string for DBNull, or null when the query
            // fails.
            string result = string.Empty;
            try
            {
                string query = "SELECT DATABASEPROPERTYEX(@databaseName,'Collation')";
                // Execute the SQL command
                using (SqlCommand SQLLicense = CreateSqlCommand(query))
                {
                    // A null database name is sent as DBNull.
                    SQLLicense.Parameters.AddWithValue("@databaseName", (object)sourceDBName ?? DBNull.Value);
                    if (_connectionTimeout >= 0)
                        SQLLicense.CommandTimeout = _connectionTimeout;

                    object query_result = SQLLicense.ExecuteScalar();
                    if (result != null)
                    {
                        if (!(query_result is System.DBNull))
                            result = query_result.ToString();
                    }
                }
            }
            catch (System.Exception)
            {
                // Any error, including a closed connection, returns null, and GetSQLCollation
                // stores that null in SQLCollation.
                return null;
            }
            return result;
        }

        private byte[] GetLicenseFromDatabase()
        {
            // Database-level licence; GetLicenseFromTable reads it from the app database when one
            // is set.
            return GetLicenseFromTable("$ndo$dbproperty");
        }

        // For NAV 2013 R2
        private byte[] GetLicenseFrom2013R2Database()
        {
            // Tenant-level licence table, tried last by GetLicenseKey.
            return GetLicenseFromTable("$ndo$tenantproperty");
        }

        private byte[] GetLicenseFromTable(string tabelName)
        {
            // Reads the licence column from the given table in the data source's database and
            // returns its bytes, or null on DBNull, when there is no row, or on any error.
            byte[] hexLicense = null;
            try
            {
                string databaseName = string.Empty;
                // Only the dbproperty table is read from the app database; every other table comes
                // from DatabaseName.
                if (tabelName == "$ndo$dbproperty" && !string.IsNullOrEmpty(DataSource.DatabaseNameApp))
                    databaseName =  DataSource.DatabaseNameApp;
                else 
                    databaseName = DataSource.DatabaseName;
                //NAV 2013 version: SELECT [license] FROM [mydb].[dbo].[$ndo$dbproperty]
                //NAV 2013 R2 version: SELECT [license] FROM [mydb].[dbo].[$ndo$tenantproperty]
                string query = "SELECT [license] FROM [" + databaseName + "].[dbo].[" + tabelName + "]";

                // Execute the SQL command
                using (SqlCommand SQLLicense = CreateSqlCommand(query))
                {
                    if (_connectionTimeout >= 0)
                        SQLLicense.CommandTimeout = _connectionTimeout;

                    object result = SQLLicense.ExecuteScalar();
                    if (result != null)
                    {
                        if (!(result is System.DBNull))
                            hexLicense = (byte[])result;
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
            catch (System.Exception)
            {
                return null;
            }
            return hexLicense;
        }

        /// <summary>
        /// Scans the licence text line by line and returns the key itself, not the line, as soon as
        /// a line contains the trimmed key. The scan stops at the first empty line or at the end of
        /// the stream. For example, a licence with a line containing ABC and key ABC returns ABC,
        /// and a null licence returns an empty string.
        /// </summary>
        private string GetKeyFromLicense(byte[] hexLicense, string key)
        {
            if (hexLicense == null) return "";
            string result = "";
            using (System.IO.Stream stream = new System.IO.MemoryStream(hexLicense))
            {
                using (System.IO.StreamReader reader = new System.IO.StreamReader(stream))
                {
                    while (true)
                    {
                        string line = reader.ReadLine();
                        if (line != null && line != "")
                        {
                            if (line.Contains(key.Trim()))
                            {
                                // Returns the key as it was passed, untrimmed; GetLicenseKey trims
                                // the result.
                                result = key;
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
            return result;
        }

        // Called from License object
        public override string GetLicenseKey(string key)
        {
            // Returns the licence key found for key. Cloud sources return the upper-cased tenant
            // ID from the ADF settings. On-premises sources try the database licence (skipped for
            // 3.1 and 3.01), then the server licence, then the tenant licence, stopping at the
            // first non-empty result. General errors become a BI4Exception rather than a
            // ConnectorException.
            try
            {
                string licenseKey = string.Empty;

                if (DataSource.IsCloudSource)
                {
                    licenseKey = DataSource.ADF.BCTenantId.ToUpper();
                }
                else
                {

                    // The key is upper-cased before matching, so the licence text is searched for
                    // its upper-case form.
                    if (DataSource.DataSourceVersion != "3.1" && DataSource.DataSourceVersion != "3.01")
                        licenseKey = GetKeyFromLicense(GetLicenseFromDatabase(), key.ToUpper()).Trim();
                    if (licenseKey == string.Empty)
                    {
                        licenseKey = GetKeyFromLicense(GetLicenseFromServer(), key.ToUpper()).Trim();
                        if (licenseKey == string.Empty)
                        {
                            licenseKey = GetKeyFromLicense(GetLicenseFrom2013R2Database(), key.ToUpper()).Trim();
                        }
                    }
                }
                return licenseKey;
            }
            catch (System.InvalidOperationException invalidOpEx)
            {
                throw new ConnectorException("ERROR_126",invalidOpEx.Message4BI(), invalidOpEx, "NavDatabaseConnector.GetLicenseKey");
            }
            catch (SqlException sqlex)
            {
                throw new ConnectorException("ERROR_126",sqlex.Message4BI(), sqlex, "NavDatabaseConnector.GetLicenseKey");
            }
            catch (System.Exception ex)
            {
                throw new BI4Exception("ERROR_126",ex.Message, ex, "NavDatabaseConnector.GetLicenseKey");
            }
            
        }

        /// <summary>
        /// Returns whether the query yields at least one row, checking HasRows without reading any
        /// row. It runs on the shared connection, which the caller must have open.
        /// </summary>
        public bool QueryReturnsRows(string sqlQuery)
        {
            try
            {
                using (SqlCommand sqlCommand = CreateSqlCommand(sqlQuery))
                {
                    using (SqlDataReader sqlReader = sqlCommand.ExecuteReader())
                    {
                        if (sqlReader.HasRows)
                            return true;
                        else
                            return false;
                    }
                }
            }
            catch (System.InvalidOperationException invalidOpEx)
            {
                // Errors are wrapped with ERROR_121 and the ReadTableStructure context string, the
                // same as in ReadTableStructure.
                throw new ConnectorException("ERROR_121",invalidOpEx.Message4BI(), invalidOpEx, "NavDatabaseConnector.ReadTableStructure");
            }
            catch (SqlException sqlex)
            {
                throw new ConnectorException("ERROR_121",sqlex.Message4BI(), sqlex, "NavDatabaseConnector.ReadTableStructure");
            }
            catch (System.Exception ex)
            {
                throw new ConnectorException("ERROR_121",ex.Message, ex, "NavDatabaseConnector.ReadTableStructure");
            }
        }

        #endregion 
    }
}
