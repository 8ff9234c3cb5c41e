/*
 * Refreshes or extends the Dynamics data sources held by the current instance. Execute picks the
 * path from newDatasource: when it is null, OpenInstance re-reads every existing source into a
 * clone and merges companies, names, dimensions and languages back into the instance; otherwise
 * AddDatasource reads the supplied source, either through a lake-backed Synapse setup or a
 * licensed direct connection, and appends it to Instance.DataSources. Both paths can load company
 * dimensions and languages through an AX service connector built by axConnectorFactory. Instance
 * is read through global on every access, so each step works on whatever instance global holds at
 * that moment.
 */
using RenveRex.ADF.Model.Helpers.DB;
using RenveRex.Data;
using RenveRex.Model;
using RenveRex.Model.AX;
using RenveRex.Model.Dynamics.AX;
using RenveRex.Model.General.SetupDeploy;
using RenveRex.Model.Interface;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using RenveRex.Utility.LoggerService;
using AXServerConnector.Model;
using AXServerConnector.Model.Metadata;
using AXServerConnector.Model.Services;
using RenveRex.Data.Helper;
using RenveRex.Model.General.DataSource;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Media;

namespace RenveRex.Service.Instance
{
    /// <summary>
    /// Carries one refresh or add request. The data source given at construction decides which mode
    /// Execute runs in, and a successful add clears it, so a later Execute reopens the instance
    /// instead.
    /// </summary>
    class GetDynamicsStructure
    {
        private IGlobal global;
        ILoggerService Logger;
        /// <summary>
        /// Supplies the database and warehouse connectors used by both the refresh and the add
        /// path.
        /// </summary>
        private IConnector Connector;



        /// <summary>
        /// When non-null, this is the source that Execute adds through AddDatasource. It is set
        /// back to null after a successful add. LoadAxDSCompanyDimensions also reads it to fill
        /// languages for the source being added.
        /// </summary>
        public AXDataSource newDatasource { get; private set; }

        /// <summary>
        /// Not cached: each use goes through global, so a change to global.Instance is seen by the
        /// next statement that reads it.
        /// </summary>
        private RalreTo Instance { get { return global.Instance; } }

        /// <summary>
        /// License helpers used only by the direct add path, to match the source's key against the
        /// licensed keys.
        /// </summary>
        private ILicenseCheck LicenseCheck;
        RenveRex.Data.ILicenseProvider licenseService;
        private IAXConnectorFactory axConnectorFactory;


        /// <summary>
        /// A null databaseDatasource puts the object in reopen mode (OpenInstance), and a non-null
        /// one puts it in add mode.
        /// </summary>
        public GetDynamicsStructure(
            IConnector Connector,
            ILoggerService Logger,
            AXDataSource databaseDatasource,
            IGlobal global, ILicenseCheck LicenseCheck, 
             RenveRex.Data.ILicenseProvider licenseService,
            IAXConnectorFactory axConnectorFactory)
        {
            this.global = global;
            this.Logger = Logger;
            this.newDatasource = databaseDatasource;
            this.Connector = Connector;
            this.licenseService = licenseService;
            this.LicenseCheck = LicenseCheck;
            this.axConnectorFactory = axConnectorFactory;
        }


        /// <summary>
        /// Update Company Name on different datasource
        /// </summary>
        private void UpdateCompanyName(AXDatabaseDataSource instanceTempDS, AXDatabaseDataSource ds)
        {
            // Called as UpdateCompanyName(dbDS, tempDS) from CheckAndUpdateDatasourceProperties,
            // so instanceTempDS is the instance's own source and ds is the freshly read one; names
            // flow from ds into the instance. A null on either side makes the call a no-op.
            if (ds == null || instanceTempDS == null) return;
            foreach (Company orgCompany in ds.Companies)
            {
                // Companies are matched by CompanyCode. A code present only in ds is skipped here
                // and handled by AddNewCompaniesToCurrentDatasource.
                Company newComp = instanceTempDS.Companies.FirstOrDefault(x => x.CompanyCode == orgCompany.CompanyCode);

                if (newComp != null && newComp.Name != orgCompany.Name)
                {
                    newComp.Name = orgCompany.Name;
                    // Single quotes are doubled so values stay inside the T-SQL literals; for
                    // example, a database named O'Brien becomes 'O''Brien'. The table-existence
                    // guard lets the script run against a warehouse that has no setup.DataSource
                    // table.
                    string DataSourceSQLScript = $@"
IF (EXISTS (SELECT * 
                FROM INFORMATION_SCHEMA.TABLES 
                WHERE TABLE_SCHEMA = 'setup' 
                AND  TABLE_NAME = 'DataSource'))
BEGIN
    SELECT DataSourceID FROM setup.DataSource WHERE ServerName = '{ds.ServerInstanceName?.Replace("'", "''")}' and DatabaseName = '{ds.DatabaseName?.Replace("'", "''")}'
END";
                    // A warehouse connection is opened and closed for each renamed company, not
                    // once per call.
                    IDataWarehouseConnector whConnector = Connector.GetDataWarehouseConnector(Instance.WarehouseDataSource);

                    whConnector.OpenConnection(true);

                    // Takes the first column of the row whose ServerName and DatabaseName match
                    // the refreshed source. That DataSourceID scopes the update below, so the same
                    // CompanyCode under another data source is left untouched.
                    int DataSourceID = Convert.ToInt32(whConnector.ExecuteSqlQueryAndReturnFirstColumn(DataSourceSQLScript));

                    string updateCompSQLScript = $@"
IF (EXISTS (SELECT * 
                 FROM INFORMATION_SCHEMA.TABLES 
                 WHERE TABLE_SCHEMA = 'setup' 
                 AND  TABLE_NAME = 'Company'))
BEGIN
    UPDATE setup.Company SET CompanyName = '{newComp.Name?.Replace("'", "''")}' WHERE CompanyCode = '{newComp.CompanyCode?.Replace("'", "''")}' AND DataSourceID = {DataSourceID}
END";
                    // Keeps the warehouse's setup.Company name in step with the in-memory name set
                    // above.
                    whConnector.ExecuteQuery(updateCompSQLScript);
                    whConnector.CloseConnection();
                }
            }
        }

        /// <summary>
        /// Add New Companies to Current Instance datasources
        /// </summary>
        private bool AddNewCompaniesToCurrentDatasource(AXDatabaseDataSource instanceTempDS, AXDatabaseDataSource ds)
        {
            try
            {
                // Called as (dbDS, tempDS), so companies read from the source (ds) whose
                // CompanyCode is absent from the instance's source (instanceTempDS) are copied in.
                // Returns false only when either argument is null.
                if (ds == null || instanceTempDS == null) return false;

                // The query is lazy, and each element's filter runs when the loop reaches it. If
                // ds holds two companies with the same code, only the first is copied, because the
                // second then finds a match in instanceTempDS.
                IEnumerable<Company> newCompanies = from dsComp in ds.Companies where instanceTempDS.Companies.FirstOrDefault(idsCompy => idsCompy.CompanyCode == dsComp.CompanyCode) == null select dsComp;

                if (newCompanies != null && newCompanies.Count() > 0)
                {
                    Logger.LogInfo("INFO_90", true);

                    foreach (Company company in newCompanies)
                    {
                        Logger.LogInfo("INFO_91", true, company.Name);
                        // The copy starts unselected with CompanyType false and takes the color of
                        // the instance's data source. DataSourceID, the partition fields and the
                        // dimension lists come from the source company.
                        Company compCopy = new Company(company.Name, instanceTempDS.Color)
                        {
                            AdditionalCurrency = company.AdditionalCurrency,
                            AllCountries = company.AllCountries,
                            AllCurrencies = company.AllCurrencies,
                            AllDimensions = company.AllDimensions,
                            AllItemDimension = company.AllItemDimension,
                            CompanyCode = company.CompanyCode,
                            CountryCode = company.CountryCode,
                            CountryName = company.CountryName,
                            DataSourceID = company.DataSourceID,
                            IsSelected = false,
                            LocalCurrency = company.LocalCurrency,
                            SelectedDimensions = company.SelectedDimensions,
                            SelectedItemDimensions = company.SelectedItemDimensions,
                            CompanyType = false,
                            PartitionCode = company.PartitionCode,
                            PartitionName = company.PartitionName,
                            PartitionRecId = company.PartitionRecId
                        };

                        instanceTempDS.Companies.Add(compCopy);
                    }
                    // Flags the instance as modified once at least one company has been added.
                    Instance.IsDirty = true;
                }
                else
                {
                    //Default Selected Data source
                   CreateDefaultCompanyDimensions(ds.Companies);
                }
            }
            catch (Exception ex)
            {
                // Any failure in the copy is rethrown as DataSourceException ERROR_79, carrying
                // the source's server and database names.
                throw new DataSourceException("ERROR_79", ex.Message4BI(), ds.ServerInstanceName, ds.DatabaseName, ex, "GetDynamicsStructure.AddNewCompaniesToCurrentDatasource");
            }

            return true;

        }

        /// <summary>
        /// Resets each company in the list to its default dimensions and item dimensions. The
        /// callers do this on freshly read companies before any AX service data replaces them.
        /// </summary>
        private void CreateDefaultCompanyDimensions(IEnumerable<Company> companyList)
        {
            foreach (Company company in companyList)
            {
                company.SetCompanyDefaultDimensions();
                company.SetCompanyDefaultItemDimensions();
            }
        }

        /// <summary>
        /// Remove old companies from Datasource
        /// </summary>
        private bool RemoveOldCompaniesFromCurrentDatasource(AXDatabaseDataSource instanceTempDS, AXDatabaseDataSource ds)
        {
            try
            {
                // Called as (dbDS, tempDS), so companies of the instance's source whose
                // CompanyCode no longer exists in the freshly read source are removed and listed
                // in one warning. Returns false only on a null argument.
                if (ds == null || instanceTempDS == null) return false;
                Logger.LogInfo("INFO_92", true);
                // delComp is a lazy query over instanceTempDS.Companies, so each evaluation
                // reflects the removals already made.
                IEnumerable<Company> delComp = from iDSComp in instanceTempDS.Companies where ds.Companies.FirstOrDefault(dsCompy => dsCompy.CompanyCode == iDSComp.CompanyCode) == null select iDSComp;
                if (delComp != null && delComp.Count() > 0)
                {
                    string infoMessage = "These companies were removed from datasource " + ds.ServerInstanceName + "[" + ds.DatabaseName + "]:\n";
                    string infoMessageBottom = string.Empty;
                    // The redeploy note is added only if at least one removed company was
                    // selected.
                    if (delComp.Count(c => c.IsSelected) > 0)
                    {
                        infoMessageBottom = "\nPlease redeploy the solution otherwise solution will not be processed properly!";
                    }
                    int i = 1;
                    // delComp is re-evaluated on every Count() and First(), so removing its first
                    // element shrinks the next result, and the loop ends when no unmatched company
                    // remains. For removed companies Alpha (selected) and Beta, the message lists
                    // "1. Alpha (selected)" and then "2. Beta (unselected)".
                    while (delComp.Count() > 0)
                    {
                        Logger.LogInfo("INFO_91", true, delComp.First().Name);
                        infoMessage += i + ". " + delComp.First().Name + " (" + (delComp.First().IsSelected ? "selected" : "unselected") + ")\n";
                        instanceTempDS.Companies.Remove(delComp.First());
                        i++;
                    }
                    infoMessage += "\nThese companies will be removed from RenveRex instance!";
                    if (infoMessageBottom != "")
                    {
                        infoMessage += "\n" + infoMessageBottom;
                    }
                    // The warning is shown once after all removals, with Instance.AutoProcess
                    // passed through to WindowMessage.ShowWarning.
                    WindowMessage.ShowWarning(infoMessage, "", Instance.AutoProcess, System.Windows.MessageBoxButton.OK);
                }
            }
            catch (Exception ex)
            {
                // Failures are rethrown as DataSourceException ERROR_80, naming the instance's
                // data source.
                throw new DataSourceException("ERROR_80", ex.Message4BI(), instanceTempDS.ServerInstanceName, instanceTempDS.DatabaseName, ex, "GetDynamicsStructure.RemoveOldCompaniesFromCurrentDatasource");
            }

            return true;
        }

        /// <summary>
        /// Merges a freshly read source (tempDS) into the instance's one (dbDS). Order matters:
        /// stale companies are removed first, the remaining ones are then updated, new ones are
        /// copied in, and names are synced last. As a result, added copies skip the property merge
        /// and keep the lists taken from tempDS.
        /// </summary>
        private void CheckAndUpdateDatasourceProperties(AXDatabaseDataSource dbDS, AXDatabaseDataSource tempDS)
        {
            if (tempDS.Companies.Count > 0)
            {
                RemoveOldCompaniesFromCurrentDatasource(dbDS, tempDS);
                UpdateCurrentDatasourceProperties(dbDS, tempDS);
                AddNewCompaniesToCurrentDatasource(dbDS, tempDS);
                UpdateCompanyName(dbDS, tempDS);
            }
            else
            {
                // An empty read clears every company from the instance's source, without the
                // removal warning.
                dbDS.Companies.Clear();
            }
        }


        private void UpdateCurrentDatasourceProperties(AXDatabaseDataSource dbDS, AXDatabaseDataSource tempDS)
        {
            try
            {
                if (tempDS != null)
                {
                    // The table list and language IDs are replaced wholesale by the freshly read
                    // values before the per-company merge uses AllLanguageIDs.
                    dbDS.TableList = tempDS.TableList;
                    dbDS.AllLanguageIDs = tempDS.AllLanguageIDs;
                    foreach (Company c in dbDS.Companies)
                    {
                        if (string.IsNullOrWhiteSpace(c.PartitionName))
                            Logger.LogInfo("INFO_93", true, c.Name);
                        else
                            Logger.LogInfo("INFO_122", true, c.Name, c.PartitionName);
                        c.CompanyType = false;
                        // Unlike the add and remove steps, the fresh company is found by Name, not
                        // CompanyCode. An instance company with no same-named match keeps its
                        // lists and color; only its CompanyType is reset above.
                        Company cT = tempDS.Companies.FirstOrDefault(c1 => c1.Name == c.Name);
                        if (cT == null) continue;

                        // Countries are merged through AddCountry with an empty fourth argument,
                        // and currencies through AddCurrency.
                        foreach (CompanyObject cObj in cT.AllCountries)
                        {
                            c.AddCountry(cObj.Index, cObj.Code, cObj.Name, "");
                        }
                        foreach (string cur in cT.AllCurrencies)
                        {
                            c.AddCurrency(cur);
                        }
                        // A language the source no longer offers is dropped. An unset language
                        // then falls back to the entry equal to en-us ignoring case, and stays
                        // null if there is none.
                        if (c.LanguageId != null && !dbDS.AllLanguageIDs.Any(x => x == c.LanguageId))
                            c.LanguageId = null;
                        if (c.LanguageId == null)
                            c.LanguageId = dbDS.AllLanguageIDs.FirstOrDefault(x => x.ToLowerInvariant() == "en-us");
                        foreach (CompanyDimensionObject dim in cT.AllDimensions)
                        {
                            c.AddDimension(dim.Index, dim.Code, dim.Name, "", dim.BackingEntityType);
                        }
                        // If the company's additional currency is not in its list (compared after
                        // ToUpperTrim on both sides), it overwrites the last entry. The same
                        // happens to the last country when the company's country code is missing
                        // from AllCountries.
                        if (!c.AllCurrencies.Any(allCurr => allCurr.ToUpperTrim() == c.AdditionalCurrency.ToUpperTrim()))
                            c.AllCurrencies[c.AllCurrencies.Count - 1] = c.AdditionalCurrency;
                        if (!c.AllCountries.Any(allCountry => allCountry.Code.ToUpperTrim() == c.CountryCode.ToUpperTrim()))
                        {
                            c.AllCountries[c.AllCountries.Count - 1].Code = c.CountryCode;
                            c.AllCountries[c.AllCountries.Count - 1].Name = c.CountryName;
                        }
                        // Links each available dimension back to its company.
                        foreach (CompanyDimensionObject cDim in c.AllDimensions)
                        {
                            var cd = c.SelectedDimensions.FirstOrDefault(sDim => sDim.Code.ToUpperTrim() == cDim.Code.ToUpperTrim());
                            if (cd == null)
                                c.SelectedDimensions.Remove(cd);
                            cDim.Company = c;
                        }

                        // A selected dimension is taken out of AllDimensions, so each code ends up
                        // in either the selected or the available list, not both. Codes are
                        // compared after ToUpperTrim on both sides.
                        foreach (CompanyDimensionObject sDim in c.SelectedDimensions)
                        {
                            var cd = c.AllDimensions.FirstOrDefault(cDim => cDim.Code.ToUpperTrim() == sDim.Code.ToUpperTrim());
                            if (cd != null)
                                c.AllDimensions.Remove(cd);
                            sDim.Company = c;
                        }

                        // Item dimensions get the same split: selected ones are removed from
                        // AllItemDimension and pointed at the company.
                        foreach (CompanyDimensionObject sDim in c.SelectedItemDimensions)
                        {
                            var cd = c.AllItemDimension.FirstOrDefault(cDim => cDim.Code.ToUpperTrim() == sDim.Code.ToUpperTrim());
                            if (cd != null)
                                c.AllItemDimension.Remove(cd);
                            sDim.Company = c;
                        }

                        // Each company gets its own Color value built from the data source's
                        // color, copying both the byte channels and the floating-point Sc
                        // channels.
                        var newColor = new Color
                        {
                            A = dbDS.Color.A,
                            B = dbDS.Color.B,
                            R = dbDS.Color.R,
                            G = dbDS.Color.G,
                            ScA = dbDS.Color.ScA,
                            ScB = dbDS.Color.ScB,
                            ScG = dbDS.Color.ScG,
                            ScR = dbDS.Color.ScR
                        };
                        c.Color = newColor;
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures here are rethrown as DataSourceException with an empty code, naming the
                // instance's data source.
                throw new DataSourceException("", ex.Message4BI(), dbDS.ServerInstanceName, dbDS.DatabaseName, ex, "GetDynamicsStructure.UpdateCurrentDatasourceProperties");
            }
        }

        #region Execute

        /// <summary>
        /// A null newDatasource reopens the instance; otherwise the stored source is added.
        /// </summary>
        public void Execute()
        {
            try
            {
                if (newDatasource == null)
                {
                    OpenInstance();
                }
                else
                {
                    AddDatasource();
                }
            }
            catch (InstanceException ex)
            {
                // Each failure is rewrapped under ERROR_78 and keeps its category: instance and
                // connector exceptions stay their own type, and any other becomes BI4Exception.
                throw new InstanceException("ERROR_78", ex.Message4BI(), ex, "GetDynamicsStructure.Execute");
            }
            catch (ConnectorException cex)
            {
                throw new ConnectorException("ERROR_78", cex.Message4BI(), cex, "GetDynamicsStructure.Execute");
            }
            catch (Exception ex)
            {
                throw new BI4Exception("ERROR_78", ex.Message4BI(), ex, "GetDynamicsStructure.Execute");
            }
        }

        #endregion

        #region Logic

        private void AddDatasource()

        {
            // The database's version string is mapped to an AXVersion first, because the connector
            // choice below depends on it.
            newDatasource.AXVersion = GetAXVersion(newDatasource.AxDatabaseDataSource.DataSourceVersion);

            // This database connector reads the structure; it is separate from the AX service
            // connector chosen next.
            var datasourceConnector = Connector.GetAXDatabaseConnector(newDatasource.AxDatabaseDataSource);
            AXConnectorBase axConnector = null;

            // A new-style source gets a service connector when its configuration is valid or its
            // version is AX2012O365; a legacy source gets one only when its version is AX2012.
            // Otherwise axConnector stays null, and companies later fall into compatibility mode.
            if (newDatasource is AXDataSourceNew && (newDatasource.ConnectorConfiguration.IsConfigValid() || newDatasource.AXVersion == AXVersion.AX2012O365))
            {
                axConnector = GetAXConnectorForNewDataSource(newDatasource as AXDataSourceNew);
            }
            else if (newDatasource is AXDataSourceLegacy && newDatasource.AXVersion == AXVersion.AX2012)
            {
                axConnector = GetAXConnectorForLegacyDataSource(newDatasource as AXDataSourceLegacy);
            }

            // A null axConnector is allowed in a using statement; disposal is simply skipped.
            using (datasourceConnector)
            using (axConnector)
            {
                // Lake-backed path: no direct connection is opened, and the structure is read from
                // the configured storage through a Synapse linked server.
                if (newDatasource is AXDataSourceNew && (newDatasource as AXDataSourceNew).AxDatabaseDataSource.IsCloudSource)
                {
                    datasourceConnector.DataSource.ServerInstanceName = (newDatasource.ConnectorConfiguration as AXServicesConfig).SynapseEndpoint;
                    datasourceConnector.DataSource.DatabaseName = $"https://{(newDatasource.ConnectorConfiguration as AXServicesConfig).AdfBlobAccountName}.dfs.core.windows.net/{(newDatasource.ConnectorConfiguration as AXServicesConfig).AdfBlobContainerName}/{(newDatasource.ConnectorConfiguration as AXServicesConfig).AdfBlobFolderName}";

                    // Always true inside this branch, since the branch requires IsCloudSource.
                    Instance.DeployConfiguration.DWH.Keep = (newDatasource as AXDataSourceNew).AxDatabaseDataSource.IsCloudSource;

                    IDataWarehouseConnector whConnector = Connector.GetDataWarehouseConnector(Instance.WarehouseDataSource);

                    // The warehouse database is created on demand, before anything is written to
                    // it.
                    if (!whConnector.DatabaseExists())
                    {
                        whConnector.CreateDatabase();
                    }

                    // Reads the SQL Server Agent service account, which is handed on to
                    // CreateLinkedServerToSynapse.
                    string sqlQuery = "SELECT DSS.service_account\n" +
                                      "FROM sys.dm_server_services AS DSS\n" +
                                      "WHERE servicename like 'SQL Server Agent%'";

                    string agentAccount = string.Empty;
                    int cloudDataSourceID = 0;
                    // Any failure in this block is swallowed, leaving agentAccount empty; the flow
                    // continues with whatever registration was reached.
                    try
                    {
                        if (!whConnector.IsConnectionOpen()) whConnector.OpenConnection(true);
                        // Runs before the insert script is built, because that script reads
                        // CloudDataSourceID from the same source object.
                        DbScripts.GetCloudDataSourceID(newDatasource.AxDatabaseDataSource, Instance);
                        string insQuery = DatabaseSqlScripts.InsertSetupDataSource(Instance.WarehouseDataSource.DatabaseName, newDatasource.AxDatabaseDataSource.ServerInstanceName, newDatasource.AxDatabaseDataSource.DatabaseName, newDatasource.AxDatabaseDataSource.DataSourceVersion, newDatasource.AxDatabaseDataSource.IsCloudSource, newDatasource.AxDatabaseDataSource.CloudDataSourceID);
                        cloudDataSourceID = (int)whConnector.ExecuteSqlQueryAndReturnFirstColumn(insQuery);
                        // The connection is opened only if needed and closed once both values are
                        // read.
                        agentAccount = (string)whConnector.ExecuteSqlQueryAndReturnFirstColumn(sqlQuery);
                        if (whConnector.IsConnectionOpen()) whConnector.CloseConnection();
                    }
                    catch
                    {
                    }

                    // The link is built from the Synapse settings, the warehouse login and the
                    // agent account read above. SynapseIsAADAuth is passed through to choose the
                    // authentication style.
                    whConnector.CreateLinkedServerToSynapse((newDatasource.ConnectorConfiguration as AXServicesConfig)
                        .SynapseEndpoint,
                        Instance.WarehouseDataSource.ServerInstanceName,
                        (newDatasource.ConnectorConfiguration as AXServicesConfig).SynapseAdminUsername,
                        (newDatasource.ConnectorConfiguration as AXServicesConfig).SynapseAdminPassword,
                        Instance.WarehouseDataSource.Credentials.UserName,
                        agentAccount,
                        (newDatasource.ConnectorConfiguration as AXServicesConfig).SynapseIsAADAuth);

                    DBDWHSchemaTables dbTable = new DBDWHSchemaTables();
                    // The ID returned by the insert is replaced by the one the source holds
                    // (GetCloudDataSourceID), so the ext_ schema name always follows it. For
                    // example, ID 3 gives schema ext_3.
                    cloudDataSourceID = newDatasource.AxDatabaseDataSource.CloudDataSourceID;
                    dbTable.Schema = $"ext_{cloudDataSourceID}";
                    dbTable.IsSelected = true;
                    // The ext_ schema is added, marked selected, to the deploy configuration's
                    // warehouse schemas.
                    Instance.DeployConfiguration.DWH.DBSchemas.Add(dbTable);

                    // Lists the lake's change feed tables; the deploy creates their external tables.
                    DbScripts.GetChangeFeedTables(newDatasource, Instance);

                    // External tables are created for that ID using the warehouse connection
                    // string.
                    DbScripts.CreateExternalTables(cloudDataSourceID, Instance.WarehouseDataSource.GetConnectionString(), newDatasource, Instance);

                    // This cached read takes the place of OpenConnection and ReadDynamicsStructure
                    // on this path.
                    datasourceConnector.ReadAndCacheDynamicsStructure(Instance, newDatasource);

                    // Fresh companies start with CompanyType false and, when no language is set,
                    // take the en-us entry of the source's language IDs.
                    foreach (var c in (datasourceConnector.DataSource as AXDatabaseDataSource).Companies)
                    {
                        c.CompanyType = false;
                        if (c.LanguageId == null)
                            c.LanguageId = (datasourceConnector.DataSource as AXDatabaseDataSource).AllLanguageIDs.FirstOrDefault(x => x.ToLowerInvariant() == "en-us");
                    }

                    // Defaults are set first, so companies keep a dimension set when the service
                    // call below fails for them or no connector exists.
                    CreateDefaultCompanyDimensions((datasourceConnector.DataSource as AXDatabaseDataSource).Companies);

                    // Dimension-load failures are logged as WARNING_100 and do not stop the add.
                    // Without a connector, every company is put in compatibility mode.
                    if (axConnector != null)
                    {
                        try
                        {
                            LoadAxDSCompanyDimensions(datasourceConnector.DataSource as AXDatabaseDataSource, axConnector);
                        }
                        catch (Exception ex)
                        {
                            Logger.LogWarning("WARNING_100", ex.Message);
                        }
                    }
                    else
                    {
                        foreach (Company company in (datasourceConnector.DataSource as AXDatabaseDataSource).Companies)
                        {
                            company.IsInCompatibilityMode = true;
                        }
                    }

                    AXDataSource datasource = null;

                    //first check if service
                    bool isServiceDefined = false;
                    bool isLegacyDefined = false;
                    // Wraps the read source in the same kind of data source that was supplied,
                    // carrying its connector configuration.
                    if (newDatasource is AXDataSourceNew)
                    {
                        datasource = new AXDataSourceNew(datasourceConnector.DataSource as AXDatabaseDataSource, (newDatasource as AXDataSourceNew).AxServicesConfig);
                        isServiceDefined = !string.IsNullOrEmpty(((newDatasource as AXDataSourceNew)?.AxServicesConfig)?.Url);

                        // Languages are fetched from the service only when a service URL is set, a
                        // connector exists and the list is still empty. If none comes back
                        // selected, the en-us entry is selected.
                        if (isServiceDefined && axConnector != null && datasource?.AxDatabaseDataSource?.AXDataSourceLanguages?.Count == 0)
                        {
                            datasource.AxDatabaseDataSource.AXDataSourceLanguages = axConnector.GetLanguages_Service().ToList();
                            if (datasource.AxDatabaseDataSource.AXDataSourceLanguages.Where(l => l.IsSelected).FirstOrDefault() == null)
                            {
                                datasource.AxDatabaseDataSource.AXDataSourceLanguages.Where(l => l.ISOCode == "en-us").FirstOrDefault().IsSelected = true;
                            }
                        }
                    }
                    else
                    {
                        datasource = new AXDataSourceLegacy(datasourceConnector.DataSource as AXDatabaseDataSource, (newDatasource as AXDataSourceLegacy).AxBusinessConnectorConfig);
                        isLegacyDefined = (newDatasource as AXDataSourceLegacy)?.AxBusinessConnectorConfig != null && !string.IsNullOrEmpty((newDatasource as AXDataSourceLegacy).AxBusinessConnectorConfig.Address);
                        if (isLegacyDefined && datasource != null && datasource.AxDatabaseDataSource != null && datasource.AxDatabaseDataSource.AXDataSourceLanguages.Count == 0)
                        {
                            datasource.AxDatabaseDataSource.AXDataSourceLanguages = axConnector.GetLanguages_Service().ToList();
                            if (datasource.AxDatabaseDataSource.AXDataSourceLanguages.Where(l => l.IsSelected).FirstOrDefault() == null)
                            {
                                datasource.AxDatabaseDataSource.AXDataSourceLanguages.Where(l => l.ISOCode == "en-us").FirstOrDefault().IsSelected = true;
                            }
                        }
                    }

                    // With no AX connector, any language list is cleared.
                    if (axConnector == null && datasource != null && datasource.AxDatabaseDataSource != null && datasource.AxDatabaseDataSource.AXDataSourceLanguages != null && datasource.AxDatabaseDataSource.AXDataSourceLanguages.Count > 0)
                    {
                        datasource.AxDatabaseDataSource.AXDataSourceLanguages.Clear();
                    }

                    // Only the inner database source is stored on the instance, not the wrapper.
                    Instance.DataSources.Add(datasource.AxDatabaseDataSource);

                    // The instance's year window widens to cover the new source, with each bound
                    // handled on its own: NumberOfYears takes the larger value and StartYear the
                    // earlier one. An instance at 2018 with 3 years plus a source at 2016 with 5
                    // years gives StartYear 2016 and NumberOfYears 5.
                    Instance.NumberOfYears = Instance.NumberOfYears < datasourceConnector.NumberOfYears ? datasourceConnector.NumberOfYears : Instance.NumberOfYears;
                    Instance.StartYear = Instance.StartYear > datasourceConnector.StartYear ? datasourceConnector.StartYear : Instance.StartYear;

                    // Clearing the request switches this object back to reopen mode for the next
                    // Execute.
                    newDatasource = null;
                }
                else if (datasourceConnector.OpenConnection(true) && datasourceConnector.Connect())
                {

                    // Reached only when OpenConnection and Connect both return true. If either
                    // returns false, nothing is added, no exception is thrown and newDatasource
                    // stays set.
                    string checkDataSourceKey = LicenseCheck.FindDataSourceKeyINListOfKeys(datasourceConnector);

                    // The source's key must appear among the licensed data source keys, or
                    // ERROR_233 is thrown below.
                    bool isDataSourceKeyMatch = licenseService.GetDataSourceLicenseKeys().Contains(checkDataSourceKey);

                    if (isDataSourceKeyMatch == true)
                    {

                        // Server info is read before the structure, without the server details.
                        datasourceConnector.ReadServerInfo(true, false);

                        datasourceConnector.ReadDynamicsStructure(Instance, newDatasource);

                        // From here the steps mirror the lake path: prepare the companies, set
                        // default dimensions, load service dimensions or fall into compatibility
                        // mode, fill languages, then add the source to the instance.
                        foreach (var c in (datasourceConnector.DataSource as AXDatabaseDataSource).Companies)
                        {
                            c.CompanyType = false;
                            if (c.LanguageId == null)
                                c.LanguageId = (datasourceConnector.DataSource as AXDatabaseDataSource).AllLanguageIDs.FirstOrDefault(x => x.ToLowerInvariant() == "en-us");
                        }

                        CreateDefaultCompanyDimensions((datasourceConnector.DataSource as AXDatabaseDataSource).Companies);

                        if (axConnector != null)
                        {
                            try
                            {
                                LoadAxDSCompanyDimensions(datasourceConnector.DataSource as AXDatabaseDataSource, axConnector);
                            }
                            catch (Exception ex)
                            {
                                Logger.LogWarning("WARNING_100", ex.Message);
                            }
                        }
                        else
                        {
                            foreach (Company company in (datasourceConnector.DataSource as AXDatabaseDataSource).Companies)
                            {
                                company.IsInCompatibilityMode = true;
                            }
                        }

                        AXDataSource datasource = null;

                        //first check if service
                        bool isServiceDefined = false;
                        bool isLegacyDefined = false;
                        if (newDatasource is AXDataSourceNew)
                        {
                            datasource = new AXDataSourceNew(datasourceConnector.DataSource as AXDatabaseDataSource, (newDatasource as AXDataSourceNew).AxServicesConfig);
                            isServiceDefined = !string.IsNullOrEmpty(((newDatasource as AXDataSourceNew)?.AxServicesConfig)?.Url);

                            if (isServiceDefined && axConnector != null && datasource != null && datasource.AxDatabaseDataSource != null && datasource.AxDatabaseDataSource.AXDataSourceLanguages.Count == 0)
                            {
                                datasource.AxDatabaseDataSource.AXDataSourceLanguages = axConnector.GetLanguages_Service().ToList();
                                if (datasource.AxDatabaseDataSource.AXDataSourceLanguages.Where(l => l.IsSelected).FirstOrDefault() == null)
                                {
                                    datasource.AxDatabaseDataSource.AXDataSourceLanguages.Where(l => l.ISOCode == "en-us").FirstOrDefault().IsSelected = true;
                                }
                            }

                        }
                        else
                        {
                            datasource = new AXDataSourceLegacy(datasourceConnector.DataSource as AXDatabaseDataSource, (newDatasource as AXDataSourceLegacy).AxBusinessConnectorConfig);
                            isLegacyDefined = (newDatasource as AXDataSourceLegacy)?.AxBusinessConnectorConfig != null && !string.IsNullOrEmpty((newDatasource as AXDataSourceLegacy).AxBusinessConnectorConfig.Address);

                            if (isLegacyDefined && axConnector != null && datasource != null && datasource.AxDatabaseDataSource != null && datasource.AxDatabaseDataSource.AXDataSourceLanguages.Count == 0)
                            {
                                datasource.AxDatabaseDataSource.AXDataSourceLanguages = axConnector.GetLanguages_Service().ToList();
                                if (datasource.AxDatabaseDataSource.AXDataSourceLanguages.Where(l => l.IsSelected).FirstOrDefault() == null)
                                {
                                    datasource.AxDatabaseDataSource.AXDataSourceLanguages.Where(l => l.ISOCode == "en-us").FirstOrDefault().IsSelected = true;
                                }
                            }
                        }

                        if (axConnector == null && datasource != null && datasource.AxDatabaseDataSource != null && datasource.AxDatabaseDataSource.AXDataSourceLanguages != null && datasource.AxDatabaseDataSource.AXDataSourceLanguages.Count > 0)
                        {
                            datasource.AxDatabaseDataSource.AXDataSourceLanguages.Clear();
                        }
                        Instance.DataSources.Add(datasource.AxDatabaseDataSource);

                        Instance.NumberOfYears = Instance.NumberOfYears < datasourceConnector.NumberOfYears ? datasourceConnector.NumberOfYears : Instance.NumberOfYears;
                        Instance.StartYear = Instance.StartYear > datasourceConnector.StartYear ? datasourceConnector.StartYear : Instance.StartYear;

                        newDatasource = null;
                    }
                    else
                    {
                        // Execute catches this and rewraps it under ERROR_78 like any other
                        // failure.
                        throw new DatasourceLicenceKeyMismatchException("ERROR_233", "", "", null, "GetDynamicsStructure");
                    }
                }
            }
        }

        private void OpenInstance()
        {
            // Selected tables are cleared before the sources are re-read.
            Instance.SelectedTables.Clear();
            // ToList takes a snapshot, so instance collections can change while each source is
            // refreshed.
            foreach (AXDataSource ds in AXDataSource.OfInstance(Instance).ToList())
            {
                // The fresh read goes into a clone, leaving the instance's own source untouched
                // until CheckAndUpdateDatasourceProperties merges the two.
                AXDatabaseDataSource tempDS = ds.AxDatabaseDataSource.Clone() as AXDatabaseDataSource;

                var datasourceConnector = Connector.GetAXDatabaseConnector(tempDS);
                using (datasourceConnector)
                {
                    // Lake-backed sources are re-read from cache; the others need a live
                    // connection. A source whose OpenConnection or Connect fails is skipped
                    // without a merge or an error.
                    if (ds is AXDataSourceNew && (ds as AXDataSourceNew).AxDatabaseDataSource.IsCloudSource)
                    {
                        // Every company is stamped with its data source's ID before the refresh.
                        string _DataSourceId = ds.AxDatabaseDataSource.ID;
                        foreach (var cs in ds.AxDatabaseDataSource.Companies)
                        {
                            cs.DataSourceID = _DataSourceId;
                        }

                        // A container name holding a path is split into container and folder:
                        // dyn/f1 becomes container dyn and folder f1, and with dyn/f1/f2 only f1
                        // is kept as the folder.
                        if ((ds.ConnectorConfiguration as AXServicesConfig).AdfBlobContainerName.Contains('/'))
                        {
                            var containerStringSplit = (ds.ConnectorConfiguration as AXServicesConfig).AdfBlobContainerName;
                            (ds.ConnectorConfiguration as AXServicesConfig).AdfBlobContainerName = containerStringSplit.Split('/')[0];
                            (ds.ConnectorConfiguration as AXServicesConfig).AdfBlobFolderName = containerStringSplit.Split('/')[1];
                        }

                        datasourceConnector.ReadAndCacheDynamicsStructure(Instance, ds);

                        CheckAndUpdateDatasourceProperties(ds.AxDatabaseDataSource, tempDS);

                        // Overwrites every company's start year and year count with the
                        // connector's values.
                        SetInstanceDSCompaniesDateProperties(ds.AxDatabaseDataSource, datasourceConnector);
                    }
                    else
                    {
                        if (datasourceConnector.OpenConnection(true) && datasourceConnector.Connect())
                        {
                            datasourceConnector.ReadServerInfo(true, false);

                            datasourceConnector.ReadDynamicsStructure(Instance, ds);

                            CheckAndUpdateDatasourceProperties(ds.AxDatabaseDataSource, tempDS);

                            SetInstanceDSCompaniesDateProperties(ds.AxDatabaseDataSource, datasourceConnector);
                        }
                    }
                }
                // A service connector is built per source, after the database connector has been
                // disposed.
                AXConnectorBase axConnector = null;

                // Failures creating a new-style connector are logged as WARNING_201 with any inner
                // message appended. The legacy call below has no such guard, so its exceptions
                // reach Execute.
                if (ds is AXDataSourceNew && ds.ConnectorConfiguration != null && ds.ConnectorConfiguration.IsConfigValid())
                {
                    try
                    {
                        axConnector = GetAXConnectorForNewDataSource(ds as AXDataSourceNew);
                    }
                    catch (Exception ex)
                    {
                        string exMessage = ex.Message;
                        if (ex.InnerException != null)
                        {
                            exMessage += ex.InnerException.Message;
                        }
                        Logger.LogWarning("WARNING_201", exMessage);
                    }
                }
                else if (ds is AXDataSourceLegacy && ds.ConnectorConfiguration != null)
                {
                    axConnector = GetAXConnectorForLegacyDataSource(ds as AXDataSourceLegacy);
                }

                if (axConnector != null)
                {
                    try
                    {
                        // Passing true keeps the user's selected dimensions while AllDimensions is
                        // rebuilt.
                        LoadAxDSCompanyDimensions(ds.AxDatabaseDataSource, axConnector, true);
                    }
                    catch (Exception ex)
                    {
                        string exMessage = ex.Message;
                        if (ex.InnerException != null)
                        {
                            exMessage += ex.InnerException.Message;
                        }
                        Logger.LogWarning("WARNING_200", exMessage);
                    }

                    try
                    {
                        // Languages are filled only when the source has none; any failure here is
                        // ignored.
                        if (ds != null && ds.AxDatabaseDataSource != null && ds.AxDatabaseDataSource.AXDataSourceLanguages.Count == 0)
                        {
                            ds.AxDatabaseDataSource.AXDataSourceLanguages = axConnector.GetLanguages_Service().ToList();
                            if (ds.AxDatabaseDataSource.AXDataSourceLanguages.Where(l => l.IsSelected).FirstOrDefault() == null)
                            {
                                ds.AxDatabaseDataSource.AXDataSourceLanguages.Where(l => l.ISOCode == "en-us").FirstOrDefault().IsSelected = true;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                    // Disposed here because this method created the connector.
                    axConnector.Dispose();
                }

            }
            // Runs once, after all sources have been refreshed.
            Instance.SaveInstanceSessionDateTimeProperties();
        }

        /// <summary>
        /// The caller owns axConnector and disposes it once it is no longer used. A company whose
        /// service call fails, or returns null, is marked as being in
        /// compatibility mode and keeps its current dimensions.
        /// </summary>
        private void LoadAxDSCompanyDimensions(AXDatabaseDataSource ds, AXConnectorBase axConnector, bool isLoadingInstance = false)
        {
            {
                // Each company is queried by CompanyCode and PartitionCode. Only
                // AXServiceOperationException is handled here; other exceptions propagate to the
                // caller, which logs them.
                foreach (var company in ds.Companies)
                {
                    IEnumerable<AXDimension> axDimensions = null;

                    try
                    {
                        axDimensions = axConnector.GetAxDimensions(company.CompanyCode, company.PartitionCode);
                    }
                    catch (AXServiceOperationException)
                    {
                        // The warning depends on the partition: WARNING_58 when the company has a
                        // partition name, WARNING_59 when it has none.
                        if (!string.IsNullOrWhiteSpace(company.PartitionName))
                            Logger.LogWarning("WARNING_58", company.Name, company.PartitionName);

                        if (string.IsNullOrWhiteSpace(company.PartitionName))
                            Logger.LogWarning("WARNING_59", company.Name);
                        company.IsInCompatibilityMode = true;
                        continue;
                    }

                    if (axDimensions == null)
                    {
                        company.IsInCompatibilityMode = true;
                        continue;
                    }

                    // When adding a source, selected dimensions are dropped too; when reopening,
                    // they are kept.
                    if (!isLoadingInstance)
                        company.SelectedDimensions.Clear();
                    company.AllDimensions.Clear();

                    // Dimensions get 1-based string indices in service order, with the name used
                    // as both code and display name and the service Id passed last. Two dimensions
                    // A and B become ("1", A) and ("2", B).
                    var ind = 1;

                    foreach (var dimension in axDimensions)
                    {
                        company.AddDimension(ind.ToString(), dimension.Name, dimension.Name, "1", dimension.Id);
                        ind++;
                    }

                    // A successful load takes the company out of compatibility mode.
                    company.IsInCompatibilityMode = false;
                }

                // newDatasource is non-null only while adding, so this fills the added source's
                // languages and does nothing on reopen. If none comes back selected, the entry
                // with LCID 1033 is selected.
                if (newDatasource != null && newDatasource != null && newDatasource.AxDatabaseDataSource != null && newDatasource.AxDatabaseDataSource.AXDataSourceLanguages.Count == 0)
                {
                    newDatasource.AxDatabaseDataSource.AXDataSourceLanguages = axConnector.GetLanguages_Service().ToList();
                    if (newDatasource.AxDatabaseDataSource.AXDataSourceLanguages.Where(l => l.IsSelected).FirstOrDefault() == null)
                    {
                        newDatasource.AxDatabaseDataSource.AXDataSourceLanguages.Where(l => l.LCID == 1033).FirstOrDefault().IsSelected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Uses an exact string match on the database's version value; anything else, including
        /// extra spaces, yields AXVersion.None. For example, "6.3" gives AX2012R3.
        /// </summary>
        private AXVersion GetAXVersion(string dsVersion)
        {
            if (dsVersion == "7.0")
            {
                return AXVersion.AX7;
            }
            else if (dsVersion == "6.3")
            {
                return AXVersion.AX2012R3;
            }
            else if (dsVersion == "6.2")
            {
                return AXVersion.AX2012R2;
            }
            else if (dsVersion == "6.0")
            {
                return AXVersion.AX2012R1;
            }
            else if (dsVersion == "5.0")
            {
                return AXVersion.AX2012;
            }
            else if (dsVersion == "4.0")
            {
                return AXVersion.AX2009;
            }
            else if (dsVersion == "26.0")
            {
                return AXVersion.AX2012O365;
            }
            else
            {
                return AXVersion.None;
            }
        }

        /// <summary>
        /// Builds the connector from the version plus the services configuration.
        /// </summary>
        private AXConnectorBase GetAXConnectorForNewDataSource(AXDataSourceNew ds)
        {
            return axConnectorFactory.GetConnector(ds.AXVersion, ds.AxServicesConfig);
        }

        /// <summary>
        /// Builds the connector from the version plus the business connector configuration.
        /// </summary>
        private AXConnectorBase GetAXConnectorForLegacyDataSource(AXDataSourceLegacy ds)
        {
            return axConnectorFactory.GetConnector(ds.AXVersion, ds.AxBusinessConnectorConfig);
        }

        /// <summary>
        /// Copies the connector's StartYear and NumberOfYears onto every company of the source,
        /// replacing earlier values.
        /// </summary>
        private void SetInstanceDSCompaniesDateProperties(AXDatabaseDataSource instDS, IAXDatabaseConnector datasourceConnector)
        {
            foreach (Company c in instDS.Companies)
            {
                c.StartYear = datasourceConnector.StartYear;
                c.NumberOfYears = datasourceConnector.NumberOfYears;
            }
        }

        #endregion
    }
}
