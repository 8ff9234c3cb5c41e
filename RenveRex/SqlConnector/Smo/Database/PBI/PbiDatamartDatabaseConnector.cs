/*
 * Connects to a datamart in two ways: through an SMO Server, whose first user database it picks,
 * and through a SqlClient connection used for commands. OpenConnection retries the open with
 * pauses in between. InsertTablesMetadata turns a list of enum metadata into a DataTable, empties
 * [metadata].[AXEnums] and bulk-copies the rows into it. Failures are rethrown as
 * ConnectorException, or as BI4Exception for the metadata load.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using RenveRex.Model.Dynamics.Nav;
using RenveRex.Model.General.PBI;
using RenveRex.Model.Interface.PBI;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using Microsoft.Data.SqlClient;
using Microsoft.SqlServer.Management.Common;
using Microsoft.SqlServer.Management.Smo;

namespace RenveRex.SqlConnector.Smo.Database.PBI
{
    public class PbiDatamartDatabaseConnector : DatabaseConnectorBase, IPbiDatamartDatabaseConnector
    {
        /// <summary>
        /// The cast yields null when the base data source is of another type; ConnectToServer then
        /// gets a null connection string.
        /// </summary>
        public new PbiDatamartDatabaseDataSource DataSource => DataSourceBase as PbiDatamartDatabaseDataSource;

        public PbiDatamartDatabaseConnector()
        {
        }

        public PbiDatamartDatabaseConnector(Model.General.DataSource.DataSourceBase dataSource) : base(dataSource)
        {
        }

        public override bool ConnectToServer()
        {
            try
            {
                string conStr = DataSource?.GetConnectionString(false);
                // A server object first created here is connected below. If the existing object
                // was set up with a different connection string, Disconnect runs before that
                // string is replaced.
                if (_sqlServer == null)
                    _sqlServer = new Server();
                else if (_sqlServer?.ConnectionContext?.ConnectionString != conStr)
                    Disconnect();

                // An already open context is reused as is, so its connection string is only
                // changed while it is closed.
                if (_sqlServer.ConnectionContext.IsOpen == false)
                {
                    _sqlServer.ConnectionContext.ConnectionString = conStr;
                    _sqlServer.ConnectionContext.Connect();
                }

                return true;
            }
            catch (Exception ex)
            {
                throw new ConnectorException("ERROR_147", ex.Message4BI(), ex, "PbiDatamartDatabaseConnector.ConnectToServer");
            }
        }

        public override bool Connect()
        {
            // Checks ServerConnectionString, while ConnectToServer actually connects with
            // GetConnectionString.
            if (string.IsNullOrEmpty(DataSource.ServerConnectionString))
                throw new ConnectorException("", "Connection string is not specified!", null, "PbiDatamartDatabaseConnector.Connect");

            try
            {
                if (ConnectToServer())
                {
                    // The data source names only the server, so the datamart's database is the
                    // first one that is not a system database.
                    _sqlDatabase = _sqlServer.Databases.Cast<Microsoft.SqlServer.Management.Smo.Database>().FirstOrDefault(d => !d.IsSystemObject);

                    // Returns false when the server holds only system databases.
                    return _sqlDatabase != null;
                }

                return false;

            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException e1)
            {
                throw new ConnectorException("ERROR_144", e1.Message4BI(), e1, "PbiDatamartDatabaseConnector.Connect");
            }
            catch (Exception ex1)
            {
                throw new ConnectorException("ERROR_144", ex1.Message, ex1, "PbiDatamartDatabaseConnector.Connect");
            }
        }

        public override bool OpenConnection(bool includeDB = true, bool longConnTimeOut = false)
        {
            // The connection object is created once and kept, so longConnTimeOut only takes effect
            // on the first call that creates it.
            if (SqlConnection == null)
                SqlConnection = new SqlConnection(DataSource.GetConnectionString(longConnTimeOut));

            try
            {
                int attemptCount = 0;
                Exception ex2 = null;
                // Allows up to 5 failed opens, sleeping 5 seconds after each one, so about 25
                // seconds in the worst case. ex2 is cleared before each try, so a later success
                // discards earlier errors. After 5 failures ex2 still holds the last one. An
                // already open connection skips the loop.
                while (SqlConnection.State != ConnectionState.Open && attemptCount < 5)
                {
                    ex2 = null;
                    try
                    {
                        SqlConnection.Open();
                    }
                    catch (Exception ex)
                    {
                        ex2 = ex;
                        attemptCount++;
                        Console.WriteLine(string.Format("Attempt {0} to open DB {1}...", attemptCount, SqlConnection.Database));
                        System.Threading.Thread.Sleep(5000);
                    }
                }
                // The rethrown error lands in the catches below and becomes ERROR_145.
                if (ex2 != null) throw ex2;
            }
            catch (InvalidOperationException opE)
            {
                throw new ConnectorException("ERROR_145", opE.Message4BI(), opE, "PbiDatamartDatabaseConnector.OpenConnection");
            }
            catch (SqlException sE)
            {
                throw new ConnectorException("ERROR_145", sE.Message4BI(), sE, "PbiDatamartDatabaseConnector.OpenConnection");
            }
            catch (ArgumentException aE)
            {
                throw new ConnectorException("ERROR_145", aE.Message4BI(), aE, "PbiDatamartDatabaseConnector.OpenConnection");
            }
            catch (Exception eE)
            {
                throw new ConnectorException("ERROR_145", eE.Message, eE, "DatabaseConnector.OpenConnection");
            }

            return SqlConnection.State == ConnectionState.Open;
        }

        public bool InsertTablesMetadata(List<BI4MetaDataEnum> bi4MetadataEnum, string _dsId, string _companyID)
        {
            string lastLogEntry = string.Empty;
            PropertyInfo[] properties = null;
            object[] itemArray = null;
            try
            {
                // Columns come from the public properties of the first item's runtime type, but
                // values are placed by position 0 to 7. The property order and count must
                // therefore match those slots, with at least 8 properties. An empty list makes
                // FirstOrDefault return null, and the resulting exception becomes BI4Exception.
                properties = bi4MetadataEnum.FirstOrDefault().GetType().GetProperties();
                var dt = new DataTable();
                int tableCount = 1;

                for (int j = 0; j < bi4MetadataEnum.Count; j++)
                {
                    lastLogEntry = "EnumId: " + bi4MetadataEnum[j].EnumId.ToString() + ", EnumName: " + bi4MetadataEnum[j].EnumName;
                    itemArray = null;
                    itemArray = new object[properties.Length];
                    // tableCount is a 1-based running row number that fills the first column.
                    // Example: the third item gets 3.
                    itemArray[0] = tableCount;
                    itemArray[1] = bi4MetadataEnum[j].Profile;
                    itemArray[2] = bi4MetadataEnum[j].Language;
                    itemArray[3] = bi4MetadataEnum[j].Translation;
                    itemArray[4] = bi4MetadataEnum[j].EnumId;
                    itemArray[5] = bi4MetadataEnum[j].EnumName;
                    itemArray[6] = bi4MetadataEnum[j].OptionInteger;
                    itemArray[7] = bi4MetadataEnum[j].OptionText;
                    tableCount++;
                    DataRow dr;

                    if (j == 0)
                    {
                        for (int i = 0; i < properties.Length; i++)
                        {
                            dt.Columns.Add(new DataColumn(properties[i].Name, properties[i].PropertyType));
                        }
                    }

                    dr = dt.NewRow();
                    dr.ItemArray = itemArray;
                    dt.Rows.Add(dr);
                }

                // The truncate runs as its own command before the bulk copy, so a failure during
                // the copy leaves the table empty.
                using (SqlCommand cmd = CreateSqlCommand("TRUNCATE TABLE [metadata].[AXEnums]"))
                {
                    cmd.ExecuteNonQuery();
                }

                // The command is created only to reach its connection for SqlBulkCopy.
                using (SqlCommand cmd = CreateSqlCommand(string.Empty))
                {
                    using (SqlBulkCopy sqlbulkCopy = new SqlBulkCopy(cmd.Connection))
                    {
                        // No column mappings are set, so columns are matched by position, and the
                        // DataTable's column order must follow the table's.
                        sqlbulkCopy.DestinationTableName = "[metadata].[AXEnums]";
                        sqlbulkCopy.WriteToServer(dt);
                    }
                }
            }
            catch (Exception ex)
            {
                string fV = string.Empty;

                // Lists the values of the row being built when the failure happened. If the
                // failure came during the truncate or the copy, these are the values of the last
                // row.
                if (itemArray != null)
                {
                    foreach (var item in itemArray)
                    {
                        fV += item == null ? "NULL, " : item.ToString() + " ,";
                    }
                }

                throw new BI4Exception("ERROR_1002", ex.Message + Environment.NewLine + fV + Environment.NewLine, ex.InnerException, "DataWarehouseConnector.BI4MetaDataInsertToTargetDBEnumsLargeData");
            }
            return true;
        }
    }
}
