/*
 * Reads the metadata of an AX SQL Server database for a RalreTo instance: table and column
 * structure, language IDs, companies with their currencies and countries, the fiscal start year
 * and the database collation, and it compares a licence value stored in the database. The table
 * structure arrives as XML text from a query, is kept in a cache file under the instance's "0
 * Setup" folder until ReloadTableList asks for a reload, and is then deserialized, tagged with key
 * flags and stored as the data source's TableList. Both public read methods run three steps in a
 * fixed order: table structure, then languages, then companies. The company step first fixes
 * StartYear, which every company then copies. Queries run on the data source's own connection, or
 * on the warehouse connection when the AX database is marked as a cloud source, and most steps
 * rethrow failures as a ConnectorException carrying a per-step error code.
 */
using RenveRex.Model;
using System;
using System.Collections.Generic;
using Microsoft.Data.SqlClient;
using System.Linq;
using RenveRex.Utility;
using S = RenveRex.Model.AX;

using System.IO;
using System.Xml.Serialization;
using System.Text;
using RenveRex.Utility.Serialization;
using RenveRex.Model.Modules.TablesColumns;
using RenveRex.Utility.Exceptions;
using RenveRex.Model.Dynamics.AX;
using AXServerConnector.Model.Services;

namespace RenveRex.SqlConnector
{
    /// <summary>
    /// Keeps a typed reference to the AX data source beside the base class's DataSource, plus two
    /// year properties that GetCompaniesData copies into every company it reads.
    /// </summary>
    public class AXDatabaseConnector : DynamicsDatabaseConnector, RenveRex.Model.Interface.IAXDatabaseConnector
    {
        /// <summary>
        /// The same object passed to the base constructor; the company list, Color and ID are taken
        /// from it here, while database name and versions are read through DataSource.
        /// </summary>
        private S.AXDatabaseDataSource AXDBDataSource;

        /// <summary>Earliest fiscal year of the data, and the years it covers.</summary>
        public int StartYear { get; set; }
        public int NumberOfYears { get; set; }

        public AXDatabaseConnector(S.AXDatabaseDataSource AXDBDataSource): base(AXDBDataSource)
        {
            this.AXDBDataSource = AXDBDataSource;

            // Int32.MaxValue lets the first fiscal start read in SetDataSourceDateProperties
            // replace it, because that step keeps the smaller of the stored and the read year; if
            // no date row is ever read, companies receive this value unchanged.
            this.StartYear = Int32.MaxValue;
            this.NumberOfYears = 1;
        }

        /// <summary>
        /// Uses one instance-wide cache file and follows the cloud-source switch in all three
        /// steps; GetCompaniesData runs last and sets StartYear itself before handing it to the
        /// companies.
        /// </summary>
        public void ReadAndCacheDynamicsStructure(RalreTo Instance, AXDataSource ds)
        {
            ReadCachedTableStructure(Instance, ds);
            SetDataSourceLanguageIdCollection(Instance, ds);
            GetCompaniesData(Instance, ds);
        }

        /// <summary>
        /// Differs from ReadAndCacheDynamicsStructure only in the table step, which here uses a
        /// cache file per data source, always the data source's own connection, and
        /// version-dependent handling; languages and companies are read the same way.
        /// </summary>
        public void ReadDynamicsStructure(RalreTo Instance, AXDataSource ds)
        {
            ReadTableStructure(Instance, ds);
            SetDataSourceLanguageIdCollection(Instance, ds);
            GetCompaniesData(Instance, ds);
        }

        /// <summary>An AX structure is read per AX data source, with ReadDynamicsStructure(instance, ds).</summary>
        public override void ReadDynamicsStructure(RalreTo instance)
        {
            throw new NotSupportedException("An AX database structure is read together with its AX data source.");
        }

        public override void GetSQLCollation()
        {
            // An empty string makes the overload below fall back to the data source's own
            // connection string.
            GetSQLCollation(string.Empty);
        }

        /// <summary>Reads the collation of the AX database, through the given connection or the data source's own.</summary>
        public override void GetSQLCollation(string sqlConnectionString)
        {
            // An empty or null argument selects DataSource.GetConnectionString(true, false); any
            // other value is used as given, and the collation read is that of whatever database
            // the connection opens on, as DB_NAME() reports it.
            using (SqlConnection connection = new SqlConnection(string.IsNullOrEmpty(sqlConnectionString) ? DataSource.GetConnectionString(true, false) : sqlConnectionString))
            using (SqlCommand command = new SqlCommand("SELECT DATABASEPROPERTYEX(DB_NAME(), 'Collation')", connection))
            {
                connection.Open();
                // Convert.ToString turns a null or DBNull result into an empty string, so
                // SQLCollation is not left null by this line.
                DataSource.SQLCollation = Convert.ToString(command.ExecuteScalar());
            }
        }

        /// <summary>
        /// The caller disposes only the command; the connection opened here is disposed together
        /// with it. This path is used when the AX database is a cloud source, and the query then runs
        /// against the warehouse database instead.
        /// </summary>
        private SqlCommand GetDwhSqlCommand(RalreTo instance, string query)
        {
            // Connects with the warehouse data source's connection string instead of the AX one,
            // and opens the connection before building the command so callers can execute it at
            // once.
            SqlConnection c = new SqlConnection(instance.WarehouseDataSource.GetConnectionString(true, true));
            c.Open();

            SqlCommand DwhSetCommand = new SqlCommand(query, c);
            // Without this handler the connection would stay open after the caller's using block,
            // since the callers dispose only the command.
            DwhSetCommand.Disposed += (sender, e) => c.Dispose();
            return DwhSetCommand;
        }
        //The two methods have a lot of duplicate code

        private void ReadCachedTableStructure(RalreTo Instance, AXDataSource ds)
        {
            try
            {
                AXTableStructure axStructureObj = new AXTableStructure();
                string CachedStructure = String.Empty;

                // One path per instance, independent of ds, unlike ReadTableStructure, which names
                // its file after the data source ID.
                string cachedTableStructurePath = Path.Combine(Instance.InstancePath, "0 Setup", "MetaData", "MetadataCache.xml");
                // ReloadTableList forces a fresh query by deleting the cache before the existence
                // check below.
                if (Instance.ReloadTableList && FileSystemProxy.FileExists(cachedTableStructurePath))
                    FileSystemProxy.DeleteFile(cachedTableStructurePath);

                if (!FileSystemProxy.FileExists(cachedTableStructurePath))
                {
                    string query = AXSqlScripts.TableCollectionXml(DataSource.DatabaseName, DataSource.ServerVersion, DataSource.DataSourceVersion);
                    // For a cloud source the structure query runs on the warehouse connection, and
                    // disposing the command at the end of this block also closes that connection.
                    using (SqlCommand command = ((DatabaseDataSource)ds.AxDatabaseDataSource).IsCloudSource ? GetDwhSqlCommand(Instance, query) : CreateSqlCommand(query))
                    {
                        string columnDefination = string.Empty;
                        StringBuilder sbCachedStructure = new StringBuilder();
                        // A timeout of 0 lets the structure query run without limit;
                        // ReadTableStructure keeps the default timeout.
                        command.CommandTimeout = 0;
                        var reader = command.ExecuteReader();
                        // The first row is taken before the loop reads the rest, and the first
                        // column of each row is appended in row order, so a result spread over
                        // several rows is rejoined into one string.
                        reader.Read();
                        sbCachedStructure.Append(reader.Data(0));
                        while (reader.Read())
                        {
                            sbCachedStructure.Append(reader.Data(0));
                        }

                        reader.Close();

                        CachedStructure = sbCachedStructure.ToString();
                        // The text is stored unchanged, so a later call without ReloadTableList
                        // deserializes it without querying the database.
                        FileSystemProxy.WriteAllText(cachedTableStructurePath, CachedStructure);
                    }
                }
                else
                    CachedStructure = FileSystemProxy.ReadAllText(cachedTableStructurePath);

                // Fresh and cached text take the same route, so a damaged cache file keeps failing
                // here with ERROR_121 until it is deleted or ReloadTableList is set.
                axStructureObj = StringXmlSerializer.DeserializeFromString<AXTableStructure>(CachedStructure);

                // A deferred PLINQ query that matches table names case-insensitively through
                // ToUpper; every Where and FirstOrDefault below re-runs it. Because those yield
                // the same TableStructure objects, the CommonTable assignments change the entries
                // of axStructureObj.TableList itself.
                var tableStructureList = axStructureObj.TableList.
                    AsParallel().
                    Where(t => t.TableNameStage.ToUpper() == "PURCHREQLINE" ||
                               t.TableNameStage.ToUpper() == "SQLDICTIONARY" ||
                               t.TableNameStage.ToUpper() == "DIMENSIONATTRIBUTELEVELVALUE" ||
                               t.TableNameStage.ToUpper() == "DIMENSIONATTRIBUTEVALUECOMBINATION" ||
                               t.TableNameStage.ToUpper() == "DIMENSIONATTRIBUTEVALUEGROUPCOMBINATION" ||
                               t.TableNameStage.ToUpper() == "DIMENSIONATTRIBUTEVALUEGROUP" ||
                               t.TableNameStage.ToUpper() == "DIMENSIONATTRIBUTEVALUE" ||
                               t.TableNameStage.ToUpper() == "DIMENSIONATTRIBUTE" ||
                               t.TableNameStage.ToUpper() == "DIMENSIONATTRIBUTEVALUESETITEM"
                               || t.TableNameStage.ToUpper() == "GENERALJOURNALACCOUNTENTRY");

                // PURCHREQLINE gets CommonTable "5", SQLDICTIONARY and the dimension tables get
                // "6", and GENERALJOURNALACCOUNTENTRY gets "7"; a name missing from the structure
                // matches nothing and changes nothing.
                var employeeTables = tableStructureList.Where(t => t.TableNameStage.ToUpper() == "PURCHREQLINE");
                if (employeeTables != null && employeeTables.Any())
                {
                    foreach (var employeeTable in employeeTables)
                        employeeTable.CommonTable = "5";
                }

                var financialTables = tableStructureList.Where(t => t.TableNameStage.ToUpper() == "SQLDICTIONARY" ||
                                                t.TableNameStage.ToUpper() == "DIMENSIONATTRIBUTELEVELVALUE" ||
                                                t.TableNameStage.ToUpper() == "DIMENSIONATTRIBUTEVALUECOMBINATION" ||
                                                t.TableNameStage.ToUpper() == "DIMENSIONATTRIBUTEVALUEGROUPCOMBINATION" ||
                                                t.TableNameStage.ToUpper() == "DIMENSIONATTRIBUTEVALUEGROUP" ||
                                                t.TableNameStage.ToUpper() == "DIMENSIONATTRIBUTEVALUE" ||
                                                t.TableNameStage.ToUpper() == "DIMENSIONATTRIBUTE" ||
                                                t.TableNameStage.ToUpper() == "DIMENSIONATTRIBUTEVALUESETITEM");
                if (financialTables != null && financialTables.Any())
                {
                    foreach (var financialTable in financialTables)
                        financialTable.CommonTable = "6";
                }

                // Sets "7" on a single match at most, even if the name occurs more than once.
                var tGeneralJournalAccountEntry = tableStructureList.FirstOrDefault(t => t.TableNameStage.ToUpper() == "GENERALJOURNALACCOUNTENTRY");
                if (tGeneralJournalAccountEntry != null)
                    tGeneralJournalAccountEntry.CommonTable = "7";

                // Visits every deserialized table, including non-dbo ones that the filter at the
                // end drops.
                foreach (TableStructure tab in axStructureObj.TableList)
                {
                    // A column counts as a key column when its SQL name is in the table's
                    // PrimaryKeys or its stage name is exactly RECID, DATAAREAID or PARTITION;
                    // these comparisons are case-sensitive, unlike the table-name checks above.
                    var primaryKeyColumns = tab.Columns.Where(x => tab.PrimaryKeys.Contains(x.ColumnNameSql)
                                                                || x.ColumnNameStage == "RECID"
                                                                || x.ColumnNameStage == "DATAAREAID"
                                                                || x.ColumnNameStage == "PARTITION");
                    foreach (ColumnStructure c in primaryKeyColumns)
                        c.IsPartOfPrimaryKey = "1";

                    IEnumerable<ColumnStructure> recVersionColumns = null;
                    // RECVERSION columns are flagged for the incremental key, independent of the
                    // primary-key flags.
                    recVersionColumns = tab.Columns.Where(x => x.ColumnNameStage == "RECVERSION");
                    foreach (ColumnStructure c in recVersionColumns)
                        c.IsPartOfIncrementalKey = true;
                }

                // Replaces the data source's previous list with the dbo-schema tables only,
                // ordered by TableID.
                DataSource.TableList = axStructureObj.TableList.Where(l => l.TableSchema == "dbo").OrderBy(t => t.TableID).ToList();
            }
            catch (System.InvalidOperationException exc)
            {
                // Each handler rethrows as ConnectorException ERROR_121 with the original as inner
                // exception. The typed handlers take their text from Message4BI and the last one
                // from Message, and the specific handlers must stay before catch (Exception) to be
                // reached.
                throw new ConnectorException("ERROR_121", exc.Message4BI(), exc, "AXDatabaseConnector.ReadTableStructure");
            }
            catch (SqlException exc)
            {
                throw new ConnectorException("ERROR_121", exc.Message4BI(), exc, "AXDatabaseConnector.ReadTableStructure");
            }
            catch (BI4SerializationException exc)
            {
                throw new ConnectorException("ERROR_121", exc.Message4BI(), exc, "AXDatabaseConnector.ReadTableStructure");
            }
            catch (Exception exc)
            {
                throw new ConnectorException("ERROR_121", exc.Message, exc, "AXDatabaseConnector.ReadTableStructure");
            }
        }

        private void ReadTableStructure(RalreTo Instance, AXDataSource ds)
        {
            try
            {
                string axStructureContent = "";
                AXTableStructure axStructureObj = new AXTableStructure();

                // The data source ID becomes the file name, with each character not allowed in
                // file names replaced by '_'; for example, the ID "AX/Prod" gives the file
                // "AX_Prod" under "0 Setup/TableList".
                string dataSourceName = ds.ID;
                foreach (char ch in Path.GetInvalidFileNameChars())
                    dataSourceName = dataSourceName.Replace(ch, '_');
                string path = System.IO.Path.Combine(Instance.InstancePath, "0 Setup", "TableList", dataSourceName);
                // Ensures the TableList folder exists before the cache file is written into it.
                if (!Directory.Exists(Path.Combine(Instance.InstancePath, "0 Setup", "TableList")))
                    Directory.CreateDirectory(Path.Combine(Instance.InstancePath, "0 Setup", "TableList"));

                if (Instance.ReloadTableList && FileSystemProxy.FileExists(path))
                    FileSystemProxy.DeleteFile(path);

                if (!FileSystemProxy.FileExists(path))
                {
                    string query = AXSqlScripts.TableCollectionXml(DataSource.DatabaseName, DataSource.ServerVersion, DataSource.DataSourceVersion);
                    // Always uses the data source's own connection, whatever IsCloudSource says,
                    // and keeps the default command timeout.
                    using (SqlCommand command = CreateSqlCommand(query))
                    {
                        string columnDefination = string.Empty;
                        StringBuilder sbAxStructure = new StringBuilder();
                        var reader = command.ExecuteReader();
                        // As in the cached path, the first row is taken unconditionally and the
                        // first column of all rows is joined in order.
                        reader.Read();
                        sbAxStructure.Append(reader.Data(0));
                        while (reader.Read())
                        {
                            sbAxStructure.Append(reader.Data(0));
                        }

                        reader.Close();

                        axStructureContent = sbAxStructure.ToString();
                        FileSystemProxy.WriteAllText(path, axStructureContent);
                    }
                }
                else
                    axStructureContent = FileSystemProxy.ReadAllText(path);

                // Only for ServerVersion "8.0": the text, whether just queried or loaded from the
                // file, is wrapped in an <axStructure> element before deserialization. The file
                // keeps the unwrapped text, so the wrapping is added again on every call.
                if (DataSource.ServerVersion == "8.0")
                {
                    axStructureContent = "<axStructure>" + axStructureContent + "</axStructure>";
                }
                axStructureObj = StringXmlSerializer.DeserializeFromString<AXTableStructure>(axStructureContent);


                // Same CommonTable tagging and key flagging as ReadCachedTableStructure; a change
                // to one needs the same change in the other for both table lists to match.
                var tableStructureList = axStructureObj.TableList.
                    AsParallel().
                    Where(t => t.TableNameStage.ToUpper() == "PURCHREQLINE" ||
                               t.TableNameStage.ToUpper() == "SQLDICTIONARY" ||
                               t.TableNameStage.ToUpper() == "DIMENSIONATTRIBUTELEVELVALUE" ||
                               t.TableNameStage.ToUpper() == "DIMENSIONATTRIBUTEVALUECOMBINATION" ||
                               t.TableNameStage.ToUpper() == "DIMENSIONATTRIBUTEVALUEGROUPCOMBINATION" ||
                               t.TableNameStage.ToUpper() == "DIMENSIONATTRIBUTEVALUEGROUP" ||
                               t.TableNameStage.ToUpper() == "DIMENSIONATTRIBUTEVALUE" ||
                               t.TableNameStage.ToUpper() == "DIMENSIONATTRIBUTE" ||
                               t.TableNameStage.ToUpper() == "DIMENSIONATTRIBUTEVALUESETITEM"
                               || t.TableNameStage.ToUpper() == "GENERALJOURNALACCOUNTENTRY");

                var employeeTables = tableStructureList.Where(t => t.TableNameStage.ToUpper() == "PURCHREQLINE");
                if (employeeTables != null && employeeTables.Any())
                {
                    foreach (var employeeTable in employeeTables)
                        employeeTable.CommonTable = "5";
                }

                var financialTables = tableStructureList.Where(t => t.TableNameStage.ToUpper() == "SQLDICTIONARY" ||
                                                t.TableNameStage.ToUpper() == "DIMENSIONATTRIBUTELEVELVALUE" ||
                                                t.TableNameStage.ToUpper() == "DIMENSIONATTRIBUTEVALUECOMBINATION" ||
                                                t.TableNameStage.ToUpper() == "DIMENSIONATTRIBUTEVALUEGROUPCOMBINATION" ||
                                                t.TableNameStage.ToUpper() == "DIMENSIONATTRIBUTEVALUEGROUP" ||
                                                t.TableNameStage.ToUpper() == "DIMENSIONATTRIBUTEVALUE" ||
                                                t.TableNameStage.ToUpper() == "DIMENSIONATTRIBUTE" ||
                                                t.TableNameStage.ToUpper() == "DIMENSIONATTRIBUTEVALUESETITEM");
                if (financialTables != null && financialTables.Any())
                {
                    foreach (var financialTable in financialTables)
                        financialTable.CommonTable = "6";
                }

                var tGeneralJournalAccountEntry = tableStructureList.FirstOrDefault(t => t.TableNameStage.ToUpper() == "GENERALJOURNALACCOUNTENTRY");
                if (tGeneralJournalAccountEntry != null)
                    tGeneralJournalAccountEntry.CommonTable = "7";

                foreach (TableStructure tab in axStructureObj.TableList)
                {
                    var primaryKeyColumns = tab.Columns.Where(x => tab.PrimaryKeys.Contains(x.ColumnNameSql)
                                                                || x.ColumnNameStage == "RECID"
                                                                || x.ColumnNameStage == "DATAAREAID"
                                                                || x.ColumnNameStage == "PARTITION");
                    foreach (ColumnStructure c in primaryKeyColumns)
                        c.IsPartOfPrimaryKey = "1";

                    IEnumerable<ColumnStructure> recVersionColumns = null;
                    recVersionColumns = tab.Columns.Where(x => x.ColumnNameStage == "RECVERSION");
                    foreach (ColumnStructure c in recVersionColumns)
                        c.IsPartOfIncrementalKey = true;
                }

                // DataSourceVersion must parse as a Version with at least two parts, such as
                // "6.3"; a value like "6" throws and ends as ERROR_121. From 7.0 on, only dbo
                // tables are kept; below 7.0 every table is kept.
                if (System.Version.Parse(DataSource.DataSourceVersion) >= System.Version.Parse("7.0"))
                {
                    DataSource.TableList = axStructureObj.TableList.Where(l => l.TableSchema == "dbo").OrderBy(t => t.TableID).ToList();
                }
                else
                {
                    // List.ForEach changes the tables in place, copying NameSql over NameStage for
                    // all of them before they are ordered by TableID.
                    axStructureObj.TableList.ForEach(l => l.NameStage = l.NameSql);
                    DataSource.TableList = axStructureObj.TableList.OrderBy(t => t.TableID).ToList();
                }

            }
            catch (System.InvalidOperationException exc)
            {
                throw new ConnectorException("ERROR_121", exc.Message4BI(), exc, "AXDatabaseConnector.ReadTableStructure");
            }
            catch (SqlException exc)
            {
                throw new ConnectorException("ERROR_121", exc.Message4BI(), exc, "AXDatabaseConnector.ReadTableStructure");
            }
            catch (BI4SerializationException exc)
            {
                throw new ConnectorException("ERROR_121", exc.Message4BI(), exc, "AXDatabaseConnector.ReadTableStructure");
            }
            catch (Exception exc)
            {
                throw new ConnectorException("ERROR_121", exc.Message, exc, "AXDatabaseConnector.ReadTableStructure");
            }
        }

        private void GetCompaniesData(RalreTo Instance, AXDataSource ds)
        {
            try
            {
                // Runs first so that StartYear and NumberOfYears hold the read values when they
                // are copied to the companies at the end; its own ConnectorException is caught
                // below and rewrapped as ERROR_122 with the original inside.
                SetDataSourceDateProperties(Instance, ds);
                // Clearing first makes a repeated call replace the company list instead of
                // extending it.
                AXDBDataSource.Companies.Clear();

                // Company and country names are requested for the fixed culture "en-us".
                string queryString = AXSqlScripts.CompaniesData(DataSource.DatabaseName, DataSource.DataSourceVersion, "en-us");
                using (SqlCommand command = ((DatabaseDataSource)ds.AxDatabaseDataSource).IsCloudSource ? GetDwhSqlCommand(Instance, queryString) : CreateSqlCommand(queryString))
                {
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // The company query of this version returns no record or partition
                        // columns (a company then has no partition and RecID 0); those are read
                        // only when the query returns them.
                        bool hasRecordColumns = Enumerable.Range(0, reader.FieldCount).Any(i => reader.GetName(i) == "RecID");
                        while (reader.Read())
                        {
                            Company company = new Company();

                            company.Name = reader.Data("CompanyName");
                            company.CountryCode = reader.Data("CountryCode");
                            company.CountryName = reader.Data("CountryName");
                            company.LocalCurrency = reader.Data("LocalCurrency");
                            company.AdditionalCurrency = reader.Data("AdditionalCurrency");

                            // Color and data source ID come from this connector's data source, not
                            // from the query.
                            company.Color = AXDBDataSource.Color;
                            company.DataSourceID = AXDBDataSource.ID;

                            company.CompanyCode = reader.Data("CompanyCode");

                            if (hasRecordColumns)
                            {
                            company.PartitionCode = reader.Data("PartitionCode");
                            company.PartitionName = reader.Data("PartitionName");

                            long partitionRecId = 0;
                            // A missing or non-numeric PartitionRecId leaves 0, but a RecID that
                            // is not a number makes long.Parse throw and ends the whole read with
                            // ERROR_122.
                            long.TryParse(reader.Data("PartitionRecId"), out partitionRecId);
                            company.PartitionRecId = partitionRecId;

                            company.RecID = long.Parse(reader.Data("RecID"));
                            }

                            AXDBDataSource.Companies.Add(company);
                        }
                    }
                }

                // Currencies and countries are loaded after the reader is closed, with one pair of
                // queries per company; a failure in either surfaces as ERROR_122 wrapping that
                // step's own ConnectorException.
                foreach (var company in AXDBDataSource.Companies)
                {
                    SetCompanyCurrencyCollection(Instance, ds, company);
                    SetCompanyCountryCollection(Instance, ds, company);
                    company.StartYear = this.StartYear;
                    company.NumberOfYears = this.NumberOfYears;
                }
            }
            catch (System.InvalidOperationException exc)
            {
                throw new ConnectorException("ERROR_122", exc.Message4BI(), exc, "AXDatabaseConnector.GetCompaniesData");
            }
            catch (SqlException exc)
            {
                throw new ConnectorException("ERROR_122", exc.Message4BI(), exc, "AXDatabaseConnector.GetCompaniesData");
            }
            catch (Exception exc)
            {
                throw new ConnectorException("ERROR_122", exc.Message, exc, "AXDatabaseConnector.GetCompaniesData");
            }
        }

        private void SetDataSourceDateProperties(RalreTo Instance, AXDataSource ds)
        {
            try
            {
                string queryString = AXSqlScripts.DateProperties(DataSource.DataSourceVersion);
                using (SqlCommand command = ((DatabaseDataSource)ds.AxDatabaseDataSource).IsCloudSource ? GetDwhSqlCommand(Instance, queryString) : CreateSqlCommand(queryString))
                {
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // Only the first row is used; with no row, StartYear and NumberOfYears
                        // keep their current values.
                        if (reader.Read())
                        {
                            // Falls back to the year before the current one when the StartYear
                            // column is empty or is not a date that can be parsed.
                            int startYear = DateTime.Now.Year - 1;
                            var fiscalStartText = reader.Data("StartYear");
                            if (!string.IsNullOrWhiteSpace(fiscalStartText))
                            {

                                DateTime fiscalStartDate;
                                // DateTime.TryParse uses the current culture, so the same text can
                                // parse to a different date under other regional settings.
                                if (DateTime.TryParse(fiscalStartText, out fiscalStartDate))
                                    startYear = fiscalStartDate.Year;
                            }

                            // Keeps the smaller of the stored and the read year, so over several
                            // calls StartYear only moves back; the first call replaces the initial
                            // Int32.MaxValue.
                            this.StartYear = this.StartYear > startYear ? startYear : this.StartYear;
                            // A year of 1900 or below becomes 2000; for example, text parsed as
                            // DateTime.MinValue gives year 1, which ends up as 2000.
                            this.StartYear = this.StartYear <= 1900 ? 2000 : this.StartYear;
                            // Each call that reads a row resets NumberOfYears to 1.
                            this.NumberOfYears = 1;
                        }
                    }
                }
            }
            catch (System.InvalidOperationException exc)
            {
                // Failures become ERROR_123, which GetCompaniesData then wraps again as ERROR_122.
                throw new ConnectorException("ERROR_123", exc.Message4BI(), exc, "NavDatabaseConnector.SetDataSourceDateProperties");
            }
            catch (SqlException exc)
            {
                throw new ConnectorException("ERROR_123", exc.Message4BI(), exc, "NavDatabaseConnector.SetDataSourceDateProperties");
            }
            catch (Exception exc)
            {
                throw new ConnectorException("ERROR_123", exc.Message, exc, "NavDatabaseConnector.SetDataSourceDateProperties");
            }
        }

        private void SetCompanyCountryCollection(RalreTo Instance, AXDataSource ds, Company company)
        {
            try
            {
                // The company code restricts the query to one company; country names are requested
                // for "en-us".
                string queryString = AXSqlScripts.CountryCollection(DataSource.DatabaseName, company.CompanyCode, DataSource.DataSourceVersion, "en-us");
                using (SqlCommand command = ((DatabaseDataSource)ds.AxDatabaseDataSource).IsCloudSource ? GetDwhSqlCommand(Instance, queryString) : CreateSqlCommand(queryString))
                {
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Each row gets the next sequential ID as text, counted from the
                            // entries already present: on an empty collection, two rows get "1"
                            // and "2".
                            company.AddCountry((company.AllCountries.Count + 1).ToString(), reader.Data("COUNTRYID"), reader.Data("NAME"), "0");
                        }
                    }
                    // After the rows, one entry with blank ID, name and last argument is added,
                    // taking "3" in that example; AllCountries is not cleared, so a second call
                    // for the same company appends again.
                    company.AddCountry((company.AllCountries.Count + 1).ToString(), "", "", "");
                }
            }
            catch (System.InvalidOperationException exc)
            {
                throw new ConnectorException("ERROR_124", exc.Message4BI(), exc, "AXDatabaseConnector.SetCompanyCountryCollection");
            }
            catch (SqlException exc)
            {
                throw new ConnectorException("ERROR_124", exc.Message4BI(), exc, "AXDatabaseConnector.SetCompanyCountryCollection");
            }
            catch (Exception exc)
            {
                throw new ConnectorException("ERROR_124", exc.Message, exc, "AXDatabaseConnector.SetCompanyCountryCollection");
            }
        }

        private void SetCompanyCurrencyCollection(RalreTo Instance, AXDataSource ds, Company company)
        {
            try
            {
                // Passes null where the country and company queries pass a language.
                string queryString = AXSqlScripts.CurrencyCollection(DataSource.DatabaseName, company.CompanyCode, DataSource.DataSourceVersion, null);
                using (SqlCommand command = ((DatabaseDataSource)ds.AxDatabaseDataSource).IsCloudSource ? GetDwhSqlCommand(Instance, queryString) : CreateSqlCommand(queryString))
                {
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // Codes are appended to whatever AllCurrencies already holds; duplicates
                        // are removed only at the end of the method.
                        while (reader.Read())
                            company.AllCurrencies.Add(reader.Data("CURRENCYCODE"));
                    }
                    // A blank currency is added after the rows, as the country list adds a blank
                    // entry.
                    company.AllCurrencies.Add("");
                }
            }
            catch (System.InvalidOperationException exc)
            {
                throw new ConnectorException("ERROR_125", exc.Message4BI(), exc, "AXDatabaseConnector.SetCompanyCurrencyCollection");
            }
            catch (SqlException exc)
            {
                throw new ConnectorException("ERROR_125", exc.Message4BI(), exc, "AXDatabaseConnector.SetCompanyCurrencyCollection");
            }
            catch (Exception exc)
            {
                throw new ConnectorException("ERROR_125", exc.Message, exc, "AXDatabaseConnector.SetCompanyCurrencyCollection");
            }
            // Reached only when no exception was thrown. Distinct collapses duplicate codes,
            // including a blank one the query itself returned, and the result is a new
            // SafeObservable, so anyone still holding the earlier collection keeps the unfiltered
            // one.
            company.AllCurrencies = new SafeObservable<string>(company.AllCurrencies.Distinct());
        }

        private void SetDataSourceLanguageIdCollection(RalreTo instance, AXDataSource ds)
        {
            try
            {
                // Takes only the database name, because the list belongs to the data source and
                // not to a company.
                string queryString = AXSqlScripts.LanguageCodeCollection(DataSource.DatabaseName);
                using (SqlCommand command = ((DatabaseDataSource)ds.AxDatabaseDataSource).IsCloudSource ? GetDwhSqlCommand(instance, queryString) : CreateSqlCommand(queryString))
                {
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // Each LANGUAGEID is appended to AllLanguageIDs on DataSource cast to
                        // AXDatabaseDataSource; the list is not cleared first, so every call adds
                        // the IDs again.
                        while (reader.Read())
                        {
                            ((RenveRex.Model.AX.AXDatabaseDataSource)DataSource).AllLanguageIDs.Add(reader.Data("LANGUAGEID"));
                        }
                    }
                }
            }
            catch (System.InvalidOperationException exc)
            {
                // Uses ERROR_125, the same code as the currency step, so only the source text
                // passed with it tells the two apart.
                throw new ConnectorException("ERROR_125", exc.Message4BI(), exc, "AXDatabaseConnector.SetDataSourceLanguageIdCollection");
            }
            catch (SqlException exc)
            {
                throw new ConnectorException("ERROR_125", exc.Message4BI(), exc, "AXDatabaseConnector.SetDataSourceLanguageIdCollection");
            }
            catch (Exception exc)
            {
                throw new ConnectorException("ERROR_125", exc.Message, exc, "AXDatabaseConnector.SetDataSourceLanguageIdCollection");
            }
        }

         /// <summary>
         /// Returns the stored licence value when it matches key, otherwise an empty string;
         /// database failures are not swallowed but rethrown as ERROR_126.
         /// </summary>
         public override string GetLicenseKey(string key)
        {
            string licenceKey = string.Empty;
            string query = string.Empty;
            try
            {

                // The database name is bracket-quoted with every ] doubled, so a name a]b becomes
                // [a]]b]; the row read is the SYSCONFIG entry with CONFIGTYPE 1 and ID 0.
                query = " SELECT  [VALUE]  FROM [" + DataSource.DatabaseName?.Replace("]", "]]") + "].[dbo].[SYSCONFIG]   where CONFIGTYPE = 1 ANd ID = 0";
                
                // Uses the data source's own connection even when the AX database is a cloud
                // source.
                using (SqlCommand command = CreateSqlCommand(query))
                {
                    licenceKey = string.Empty;
                    // ExecuteScalar yields the first column of the first row; with no row the
                    // result is null and ToUpper below throws, and a NULL value makes the string
                    // cast throw, both ending as ERROR_126.
                    licenceKey = (string)command.ExecuteScalar();

                    // The comparison ignores case and surrounding spaces, but the stored value is
                    // returned as read: a stored " Abc " and key "ABC" return " Abc ", and any
                    // other key gives an empty string. A null key throws and ends as ERROR_126.
                    if (licenceKey.ToUpper().Trim() != key.ToUpper().Trim())
                        licenceKey = string.Empty;
                }
            }
            catch (SqlException exc)
            {
                licenceKey = "";
                throw new ConnectorException("ERROR_126", exc.Message4BI(), exc, "AXDatabaseConnector.GetLicenseKey");
            }
            catch (Exception exc)
            {
                licenceKey = "";
                throw new ConnectorException("ERROR_126", exc.Message, exc, "AXDatabaseConnector.GetLicenseKey");
            }

            return licenceKey;
        }
    }
}
