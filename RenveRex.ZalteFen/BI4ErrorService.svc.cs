/*
 * Serves error records from a SQL Server database over a WCF service. Both operations read the
 * query fragments, a web part ID and a connection string from configuration on every call. They
 * join the three fragments with single spaces, fill the format placeholders, and copy the ID,
 * ErrorCode, ErrorDescription, ErrorReason and ErrorResolution columns of each row into string
 * properties. Exceptions never reach the caller; each one is turned into a record whose
 * description carries the exception message.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Configuration;
using System.ServiceModel.Activation;

namespace RenveRex.ZalteFen {
    /// <summary>
    /// Allowed lets the service run whether or not the host turns on ASP.NET compatibility mode.
    /// </summary>
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class BI4ErrorService : IBI4ErrorService {
        public List<RenveRexErrors> GetAll() {
            List<RenveRexErrors> errors = new List<RenveRexErrors>();

            try {
                string renverexerrorsqueryselect = ConfigurationManager.AppSettings["SppErrorQuerySelect"];
                string renverexerrorsqueryfrom = ConfigurationManager.AppSettings["SppErrorQueryFrom"];
                // GetAll uses the WhereAll fragment, and only placeholder {0} receives a value, so
                // a fragment that refers to {1} makes string.Format throw and ends in the catch
                // block.
                string renverexerrorsquerywhere = ConfigurationManager.AppSettings["SppErrorQueryWhereAll"];
                string renverexerrorswebpartid = ConfigurationManager.AppSettings["SppWebPartID"];

                // A missing connection string name makes the indexer return null, so reading
                // ConnectionString throws and the catch block handles it.
                string connectionString = ConfigurationManager.ConnectionStrings["SppErrorsConnectionString"].ConnectionString;
                // For example, fragments "SELECT a", "FROM b" and "WHERE c={0}" join to "SELECT a
                // FROM b WHERE c={0}" before formatting.
                string queryResult = renverexerrorsqueryselect + " " + renverexerrorsqueryfrom + " " + renverexerrorsquerywhere;
                queryResult = string.Format(queryResult, renverexerrorswebpartid);

                using (SqlConnection connection = new SqlConnection(connectionString)) {
                    connection.Open();
                    SqlCommand sql = new SqlCommand(queryResult, connection);

                    using (SqlDataReader reader = sql.ExecuteReader()) {
                        // Each row becomes one record, and a database null becomes an empty string
                        // through ToString.
                        while (reader.Read()) {

                            errors.Add(new RenveRexErrors() {
                                ID = reader["ID"].ToString(),
                                ErrorCode = reader["ErrorCode"].ToString(),
                                ErrorDescription = reader["ErrorDescription"].ToString(),
                                ErrorReason = reader["ErrorReason"].ToString(),
                                ErrorResolution = reader["ErrorResolution"].ToString()
                            });
                        }
                    }
                }

                // A successful query with no rows still returns one record whose properties are
                // all null, so the list is never empty.
                if (errors.Count == 0)
                    errors.Add(new RenveRexErrors());
            } catch (System.Exception ex) {
                // Rows read before the exception stay in the list, and the error record is added
                // after them.
                errors.Add(new RenveRexErrors() {
                    ID = "Web service",
                    ErrorCode = "unknown",
                    ErrorDescription = ex.Message,
                    ErrorReason = "Can not get informations about RenveRex errors. Something went wrong with web service and connection!",
                    ErrorResolution = "Contact support@errorservice.example"
                });
            }

            return errors;
        }

        public RenveRexErrors GetOne(string id) {
            RenveRexErrors recordToReturn = new RenveRexErrors();

            try {
                string renverexerrorsqueryselect = ConfigurationManager.AppSettings["SppErrorQuerySelect"];
                string renverexerrorsqueryfrom = ConfigurationManager.AppSettings["SppErrorQueryFrom"];
                string renverexerrorsquerywhere = ConfigurationManager.AppSettings["SppErrorQueryWhereSingle"];
                string renverexerrorswebpartid = ConfigurationManager.AppSettings["SppWebPartID"];

                string connectionString = ConfigurationManager.ConnectionStrings["SppErrorsConnectionString"].ConnectionString;
                string queryResult = renverexerrorsqueryselect + " " + renverexerrorsqueryfrom + " " + renverexerrorsquerywhere;
                // Doubling single quotes keeps an id with an apostrophe inside a single-quoted
                // literal, so O'Neil becomes O''Neil. A null id becomes empty.
                string escapedId = (id ?? string.Empty).Replace("'", "''");
                // Placeholder {0} receives the web part ID and {1} receives the escaped id.
                queryResult = string.Format(queryResult, renverexerrorswebpartid, escapedId);

                using (SqlConnection connection = new SqlConnection(connectionString)) {
                    connection.Open();
                    SqlCommand sql = new SqlCommand(queryResult, connection);

                    using (SqlDataReader reader = sql.ExecuteReader()) {
                        if (reader.HasRows) {
                            // When several rows match, each one overwrites the fields, so the last
                            // row read is returned.
                            while (reader.Read()) {
                                recordToReturn.ID = reader["ID"].ToString();
                                recordToReturn.ErrorCode = reader["ErrorCode"].ToString();
                                recordToReturn.ErrorDescription = reader["ErrorDescription"].ToString();
                                recordToReturn.ErrorReason = reader["ErrorReason"].ToString();
                                recordToReturn.ErrorResolution = reader["ErrorResolution"].ToString();
                            }
                        } else {
                            recordToReturn.ID = "No ID";
                            recordToReturn.ErrorCode = "No code!";
                            // The raw id is shown here, not the escaped one, so a null id gives
                            // "Error '' is not registered!".
                            recordToReturn.ErrorDescription = "Error '" + id + "' is not registered! ";
                            recordToReturn.ErrorReason = "Please inform support@errorservice.example about this error!";
                            recordToReturn.ErrorResolution = "";
                        }
                    }
                }
            } catch (System.Exception ex) {
                // These assignments replace any fields already filled from rows read before the
                // failure.
                recordToReturn.ID = "Web service";
                recordToReturn.ErrorCode = "unknown";
                recordToReturn.ErrorDescription = ex.Message;
                recordToReturn.ErrorReason = "Can not get informations about RenveRex errors. Something went wrong with web service and connection!";
                recordToReturn.ErrorResolution = "Contact support@errorservice.example";
            }

            return recordToReturn;
        }
    }
}
