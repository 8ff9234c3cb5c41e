/*
 * Wraps a set of SQL Server stored procedures that record errors, read the tracked repositories
 * and test instances, and update their revision and session state. Every method takes the
 * connection string from its caller, opens its own connection, runs one procedure and closes it,
 * so no connection or state is shared between calls. The read methods turn each result row into a
 * model object, and the update methods send fields back from those same models.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;

namespace RenveRex.RoboticTests
{
    public class DataLayer
    {
        /// <summary>
        /// Sends the three error fields plus the email flag as 1 or 0; whether an email actually
        /// goes out is decided by the stored procedure, not here.
        /// </summary>
        public static void InsertError(ErrorModel errorData, string connectionString, bool sendEmail)
        {
            using (SqlConnection myConnection = new SqlConnection(connectionString))
            {
                using (SqlCommand myCommand = new SqlCommand("[dbo].[InsertError]", myConnection))
                {
                    myCommand.CommandType = CommandType.StoredProcedure;
                    myCommand.Parameters.AddWithValue("AppID", errorData.AppID);
                    myCommand.Parameters.AddWithValue("ErrorMessage", errorData.ErrorMessage);
                    myCommand.Parameters.AddWithValue("StackTrace", errorData.StackTrace); 
                    myCommand.Parameters.AddWithValue("SendEmail", sendEmail ? 1 : 0);

                    myConnection.Open();
                    myCommand.ExecuteNonQuery();
                    myConnection.Close();
                }
            }
        }
        
        /// <summary>
        /// Returns one SvnModel per row from GetRepos, in the order the procedure returns them, or
        /// an empty list when there are none; SvnCompiledPath is not read here, so it stays null on
        /// the returned models.
        /// </summary>
        public static List<SvnModel> GetSvnRepos(string connectionString)
        {
            List<SvnModel> reposList = new List<SvnModel>();

            using (SqlConnection myConnection = new SqlConnection(connectionString))
            {
                using (SqlCommand myCommand = new SqlCommand("[dbo].[GetRepos]", myConnection))
                {
                    myCommand.CommandType = CommandType.StoredProcedure;

                    myConnection.Open();

                    SqlDataReader repoResult = myCommand.ExecuteReader();

                    while (repoResult.Read())
                    {
                        // Only ErrorMessage is null-checked and becomes null for DBNull; Revision
                        // and IsError go through Convert, which throws on DBNull.
                        reposList.Add(new SvnModel(
                          repoResult["SvnRepoName"].ToString()
                        , repoResult["SvnPath"].ToString()
                        , Convert.ToInt32(repoResult["Revision"])
                        , Convert.ToBoolean(repoResult["IsError"]) 
                        , repoResult["ErrorMessage"] != DBNull.Value ? repoResult["ErrorMessage"].ToString() : null));
                    }

                    myConnection.Close();
                }
            }

            return reposList;
        }

        /// <summary>
        /// Returns one InstanceModel per row from GetInstances; SessionID is not among the columns
        /// read, so it stays null on each model.
        /// </summary>
        public static List<InstanceModel> GetInstances(string connectionString)
        {
            List<InstanceModel> instancesList = new List<InstanceModel>();

            using (SqlConnection myConnection = new SqlConnection(connectionString))
            {
                using (SqlCommand myCommand = new SqlCommand("[dbo].[GetInstances]", myConnection))
                {
                    myCommand.CommandType = CommandType.StoredProcedure;

                    myConnection.Open();

                    SqlDataReader instanceResult = myCommand.ExecuteReader();

                    while (instanceResult.Read())
                    {
                        // The model's ExecutablePath is the stored ExecutablePath joined with
                        // SvnCompiledPath by Path.Combine, e.g. "D:\Apps" and "bin\Release" give
                        // "D:\Apps\bin\Release"; if the second part is rooted, Path.Combine
                        // returns it alone.
                        instancesList.Add(new InstanceModel(
                          instanceResult["InstanceName"].ToString()
                        , instanceResult["InstanceAction"].ToString()
                        , System.IO.Path.Combine(instanceResult["ExecutablePath"].ToString(), instanceResult["SvnCompiledPath"].ToString())
                        , instanceResult["BI4Path"].ToString()
                        , Convert.ToInt32(instanceResult["Revision"])
                        , instanceResult["SvnRepoName"].ToString()
                        , Convert.ToInt32(instanceResult["PendingRevision"])
                        , Convert.ToInt32(instanceResult["Timeout"])
                        , Convert.ToBoolean(instanceResult["IsScheduled"])));
                    }

                    myConnection.Close();
                }
            }

            return instancesList;
        }

        /// <summary>
        /// The new session ID is a fresh GUID string created on every call; it is neither returned
        /// nor stored on any model.
        /// </summary>
        public static void UpdateInstanceSessionID(string instanceName, string connectionString)
        {
            using (SqlConnection myConnection = new SqlConnection(connectionString))
            {
                using (SqlCommand myCommand = new SqlCommand("[dbo].[UpdateInstanceSessionID]", myConnection))
                {
                    myCommand.CommandType = CommandType.StoredProcedure;
                    myCommand.Parameters.AddWithValue("InstanceName", instanceName);
                    myCommand.Parameters.AddWithValue("SessionID", Guid.NewGuid().ToString());

                    myConnection.Open();
                    myCommand.ExecuteNonQuery();
                    myConnection.Close();
                }
            }
        }

        /// <summary>
        /// Sends PendingRevision as the Revision parameter, so the instance's current Revision
        /// property is not what gets written.
        /// </summary>
        public static void UpdateInstanceTest(InstanceModel instance, string connectionString)
        {
            using (SqlConnection myConnection = new SqlConnection(connectionString))
            {
                using (SqlCommand myCommand = new SqlCommand("[dbo].[UpdateInstanceTest]", myConnection))
                {
                    myCommand.CommandType = CommandType.StoredProcedure;
                    myCommand.Parameters.AddWithValue("InstanceName", instance.InstanceName);
                    myCommand.Parameters.AddWithValue("InstanceAction", instance.InstanceAction);
                    myCommand.Parameters.AddWithValue("Revision", instance.PendingRevision);
                    myCommand.Parameters.AddWithValue("SvnRepoName", instance.SvnRepoName);

                    myConnection.Open();
                    myCommand.ExecuteNonQuery();
                    myConnection.Close();
                }
            }
        }

        /// <summary>
        /// Sends SvnCompiledPath, which the five-argument SvnModel constructor never sets, so
        /// callers must assign it before this call.
        /// </summary>
        public static void UpdateRepoRevision(SvnModel svnData, string connectionString)
        {
            using (SqlConnection myConnection = new SqlConnection(connectionString))
            {
                using (SqlCommand myCommand = new SqlCommand("[dbo].[UpdateRepoRevision]", myConnection))
                {
                    myCommand.CommandType = CommandType.StoredProcedure;
                    myCommand.Parameters.AddWithValue("Revision", svnData.Revision);
                    myCommand.Parameters.AddWithValue("SvnRepoName", svnData.SvnRepoName);
                    myCommand.Parameters.AddWithValue("SvnCompiledPath", svnData.SvnCompiledPath);

                    myConnection.Open();
                    myCommand.ExecuteNonQuery();
                    myConnection.Close();
                }
            }
        }
    }
}
