/*
 * Runs each statement of a SQLStatements batch in turn against the stored connection string and
 * writes the outcome back onto the statement objects. Each statement gets up to four attempts.
 * Success sets Created. If the fourth attempt also fails, Created is false and Detail holds that
 * error's message.
 */
using System.Data.SqlClient;
using RenveRex.ADF.Model.Helpers.DB;
using static RenveRex.ADF.Model.Helpers.DB.DbScripts;

namespace RenveRex.ADF.Model.CDM
{
    class SQLHandler
    {
        string SQLConnectionStr;
        string Tenant;

        public SQLHandler(string SqlConnectionStr, string Tenant)
        {
            SQLConnectionStr = SqlConnectionStr;
            this.Tenant = Tenant;
        }
        public void executeStatements(SQLStatements sqlStatements)
        {
            foreach (SQLStatement sqlStatement in sqlStatements.Statements)
            {
                // Attempts run while Retries is 1 to 4, and success sets it to 6 to leave the
                // loop.
                int Retries = 1;
                SqlConnection sqlConnection = new SqlConnection(SQLConnectionStr);
                SqlConnectionStringBuilder connectionString = new SqlConnectionStringBuilder(SQLConnectionStr);


                while (Retries < 5)
                {
                    sqlConnection.Open();
                    using (SqlCommand command = new SqlCommand(
                        sqlStatement.Statement,
                        sqlConnection))
                    {
                        try
                        {
                            // Zero removes the command timeout, so long-running statements are not
                            // cut off.
                            command.CommandTimeout = 0;
                            command.ExecuteNonQuery();
                            sqlStatement.Created = true;
                            Retries = 6;
                        }
                        catch (SqlException e)
                        {
                            // Only the fourth failure records a result, and earlier SQL errors are
                            // retried without trace.
                            if (Retries == 4)
                            {
                                sqlStatement.Created = false;
                                sqlStatement.Detail = e.Message;
                             }
                            Retries++;
                        }

                    }
                    sqlConnection.Close();
                }
            }

        }
    }
}
