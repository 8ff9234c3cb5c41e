/*
 * Runs SQL Server commands and builds, shrinks and compares databases for derived connectors. Each
 * command method builds a command with CreateSqlCommand and most store it in the inherited
 * ConnectorCommand, which the using block disposes when it ends. Most execution methods first
 * reset the four Current* lists through ClearSPOutput. Derived classes rewrite query text through
 * ExecuteScriptsQueryCheck and ExecuteDataQueryCheck before it runs. Failures are rethrown as
 * ConnectorException codes; a SqlException raised while CancelCommand is set maps to ERROR_162 and
 * resets that flag, so the next command starts uncancelled.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using Microsoft.Data.SqlClient;
using RenveRex.Model;
using RenveRex.Model.Enums;
using RenveRex.Utility;
using RenveRex.Utility.Exceptions;
using Sm = Microsoft.SqlServer.Management;
using RenveRex.Model.Interface;

namespace RenveRex.SqlConnector
{

  public abstract class RelationalConnector : DatabaseConnector, IRelationalConnector
  {
    public List<String> CurrentExecuteCommandLog { get; set; }
    /// <summary>
    /// Reset to null by ClearSPOutput at the start of each execution method that calls it, so
    /// values never carry over from an earlier command.
    /// </summary>
    public List<String> CurrentRebuildIndexStats { get; set; }
    public List<String> CurrentLoadStageStats { get; set; }
    public List<String> CurrentDeleteStageStats { get; set; }
    
    public RelationalConnector(DatabaseDataSource dbc) : base(dbc) { }


    #region CONNECTOR BASIC SERVICE FUNCTIONS

    /// <summary>
    /// splitQuery goes into the pattern unescaped, so it is read as a regex. Example: "SELECT
    /// 1\nGO\nSELECT 2" matches "\nGO\n" and gives ["SELECT 1", "SELECT 2"]. A GO on the very first
    /// line has no preceding newline, so it stays in the first part.
    /// </summary>
    protected List<String> SplitQuery(string sqlQuery, string splitQuery = "GO")
    {
      try
      {
        // Splits only where the word GO starts a new line, with any leading whitespace and case;
        // a line starting with a longer word (GOTO) or a GO in the middle of a line stays in the
        // query. Text before the first separator is the first element, so parts can be empty or
        // whitespace.
        return Regex.Split(sqlQuery, "\\n\\s*" + splitQuery + "\\b\\s*", RegexOptions.IgnoreCase).ToList();
      }
      catch (Exception ex)
      {
        throw new ConnectorException("ERROR_116", "Can not split query: " + sqlQuery + "\n" + ex.Message4BI(), ex, "RelationalConnector.SplitQuery");
      }
    }

    /// <summary>
    /// Adds each SqlParameter to the new command's collection. A SqlParameter can belong to only
    /// one collection, so passing the same instances to a second call fails and surfaces as
    /// ERROR_117.
    /// </summary>
    public bool ExecuteProcedureWithParams(string query, System.Data.CommandType type, params SqlParameter[] parameters)
    {
      try
      {
        ClearSPOutput();
        using (ConnectorCommand = CreateSqlCommand(query))
        {
          ConnectorCommand.CommandType = type;
          // A caller can pass an explicit null for the params array; it is then treated the same
          // as no parameters.
          if (parameters != null)
          {
            foreach (SqlParameter p in parameters)
            {
              ConnectorCommand.Parameters.Add(p);
            }
          }
          // The method returns true or throws; it never returns false.
          ConnectorCommand.ExecuteNonQuery();
        }
      }
      catch (SqlException ex)
      {
        throw new ConnectorException("ERROR_117", ex.Message4BI(), ex, "RelationalConnector.ExecuteStoredProcedure");
      }
      catch (Exception ex)
      {
        throw new ConnectorException("ERROR_117", ex.Message4BI(), ex, "RelationalConnector.ExecuteStoredProcedure");
      }

      return true;
    }

    /// <summary>
    /// Same as the overload above, but the command keeps SqlCommand's default CommandType of Text,
    /// so query must be SQL text rather than a bare procedure name.
    /// </summary>
    public bool ExecuteProcedureWithParams(string query, params SqlParameter[] parameters)
    {
      try
      {
        ClearSPOutput();
        using (ConnectorCommand = CreateSqlCommand(query))
        {
          if (parameters != null)
          {
            foreach (SqlParameter p in parameters)
            {
              ConnectorCommand.Parameters.Add(p);
            }
          }
          ConnectorCommand.ExecuteNonQuery();
        }
      }
      catch (SqlException ex)
      {
        throw new ConnectorException("ERROR_117", ex.Message4BI(), ex, "RelationalConnector.ExecuteStoredProcedure");
      }
      catch (Exception ex)
      {
        throw new ConnectorException("ERROR_117", ex.Message4BI(), ex, "RelationalConnector.ExecuteStoredProcedure");
      }

      return true;
    }

    /// <summary>
    /// Reset to false when ExecuteStoredProcedure starts, and set to true only when that procedure
    /// was cancelled with the exact cancellation message below.
    /// </summary>
    public bool ExecutionCancalled { get; set; } = false;

    public bool ExecuteStoredProcedure(string name)
    {
      try
      {
        ExecutionCancalled = false;
        ClearSPOutput();
        using (ConnectorCommand = CreateSqlCommand(name))
        {
          ConnectorCommand.CommandType = System.Data.CommandType.StoredProcedure;
          // DeriveParameters makes an extra server round trip to read the procedure's parameter
          // list. This means the procedure must exist, and parameters it has but that are not set
          // here are sent with their derived defaults.
          SqlCommandBuilder.DeriveParameters(ConnectorCommand);

          if (ConnectorCommand.Parameters.Contains("@Output"))
          {
            // Gives the derived @Output parameter a non-null starting value before execution; its
            // final text is read back after ExecuteNonQuery.
            ConnectorCommand.Parameters["@Output"].Value = "";
          }
          
          ConnectorCommand.ExecuteNonQuery();

          if (ConnectorCommand.Parameters.Contains("@Output"))
          {
            WriteExecuteCommandOutputToLog(ConnectorCommand.Parameters["@Output"]);
          }
        }
      }
      catch (SqlException ex) //user cancel
      {
        // Only cancellations requested through CancelCommand are told apart here. Any other
        // SqlException becomes ERROR_117.
        if (CancelCommand) //true if we send cancel from task 
        {
          foreach (SqlError error in ex.Errors)
          {
            // SqlProcedureCancalledException is thrown only when one error carries exactly this
            // message. Otherwise the cancelled run is reported as a plain ConnectorException with
            // the same ERROR_162 code.
            if (error.Message.Equals("Operation cancelled by user."))
            {
              ExecutionCancalled = true;
              CancelCommand = false;
              throw new SqlProcedureCancalledException("ERROR_162", "Procedure: " + name, ex, "RelationalConnector.ExecuteStoredProcedure");
            }
          }
          CancelCommand = false;
          throw new ConnectorException("ERROR_162", "Procedure: " + name, ex, "RelationalConnector.ExecuteStoredProcedure");
        }
        else
        {
          throw new ConnectorException("ERROR_117", ex.Message4BI(), ex, "RelationalConnector.ExecuteStoredProcedure");
        }
      }
      catch (System.Exception ex)
      {
        throw new ConnectorException("ERROR_117", ex.Message4BI(), ex, "RelationalConnector.ExecuteStoredProcedure");
      }

      return true;
    }

    public bool ShrinkLog()
    {
      // Returns false, not an error, when no SMO database object is available; nothing is shrunk
      // when ShrinkLDF is not true.
      if (DynamicsDatabase == null) return false;
      try
      {
        if (DataSource.Info.ShrinkLDF == true)
        {
          // The AssemblyLoader call runs before any SMO member is touched. An
          // AssemblyLoadException it throws is rethrown below with the SMO type name added.
          dynamic smoMethod = AssemblyLoader.LoadStaticAssembly("Microsoft.SqlServer.Smo", "Microsoft.SqlServer.Management.Smo.ShrinkMethod");
          var shrinkMethod = Sm.Smo.ShrinkMethod.TruncateOnly;
          // Shrinks only the first log file, to target size 0, with TruncateOnly. An empty
          // LogFiles collection would throw here and be wrapped as ERROR_118.
          DynamicsDatabase.LogFiles[0].Shrink(0, shrinkMethod);
        }
        return true;
      }
      catch (AssemblyLoadException ex) //Smo methods not exists in dll
      {
        throw new AssemblyLoadException(ex.Code, ex.Message4BI(), ex, "Microsoft.SqlServer.Management.Smo.ShrinkMethod", "RelationalConnector.ShrinkLog");
      }
      catch (Exception ex)
      {
        throw new ConnectorException("ERROR_118", ex.Message, ex, "RelationalConnector.ShrinkLog");
      }
    }

    public bool TruncateData()
    {
      if (DynamicsDatabase == null) return false;
      try
      {
        if (DataSource.Info.ShrinkMDF == true)
        {
          // Percent free space is 20, and NoTruncate moves pages within the file without releasing
          // space back to the operating system. Only runs when ShrinkMDF is true.
          DynamicsDatabase.Shrink(20, Microsoft.SqlServer.Management.Smo.ShrinkMethod.NoTruncate);
        }

        return true;
      }
      catch (AssemblyLoadException ex) //Smo methods not exists in dll
      {
        throw new AssemblyLoadException(ex.Code, ex.Message4BI(), ex, "Microsoft.SqlServer.Management.Smo.ShrinkMethod", "RelationalConnector.TruncateData");
      }
      catch (Exception ex)
      {
        throw new ConnectorException("ERROR_119", ex.Message, ex, "RelationalConnector.TruncateData");
      }
    }

    #endregion

    #region CONNECTOR EXECUTE QUERIES AN SCRRIPT FUNCTIONS

    /// <summary>
    /// Returns null when the query is blank or yields no rows. ExecuteScalar gives the first column
    /// of the first row, and a SQL NULL there comes back as DBNull.
    /// </summary>
    public object ExecuteSqlQueryAndReturnFirstColumn(string query)
    {
      object ret = null;
      ClearSPOutput();

      try
      {
        if (!string.IsNullOrWhiteSpace(query))
        {
          // The derived class may rewrite the text. The rewritten text is what appears in any
          // error message below.
          query = ExecuteDataQueryCheck(query);
          using (ConnectorCommand = CreateSqlCommand(query))
          {
            ret = ConnectorCommand.ExecuteScalar();
          }
        }
      }
      catch (SqlException ex) //user cancel
      {
        if (CancelCommand)
        {
          CancelCommand = false;
          throw new ConnectorException("ERROR_162", "Query: " + query, ex, "RelationalConnector.ExecuteSqlQueryAndReturnFirstColumn");
        }
        else
        {
          throw new ConnectorException("ERROR_114", "Query: " + query + "\n" + ex.Message4BI(), ex, "RelationalConnector.ExecuteSqlQueryAndReturnFirstColumn");
        }
      }
      catch (Exception ex)
      {
        throw new ConnectorException("ERROR_114", "Query: " + query + "\n" + ex.Message4BI(), ex, "RelationalConnector.ExecuteSqlQueryAndReturnFirstColumn");
      }
      return ret;
    }

    protected abstract string ExecuteScriptsQueryCheck(string query);
    protected abstract string ExecuteDataQueryCheck(string query);
 
    /// <summary>
    /// Runs the whole text as one batch with no GO splitting; a script that contains GO lines must
    /// go through ExecuteSqlScripts instead. Returns false for blank input.
    /// </summary>
    public bool ExecuteSqlScript(string sqlQuery, bool isStandardProcudere = true)
    {
      string helpQuery = "";
      ClearSPOutput();

      try
      {
        using (ConnectorCommand = CreateSqlCommand(""))
        {
          if (!string.IsNullOrWhiteSpace(sqlQuery))
          {
            if(isStandardProcudere) sqlQuery = ExecuteScriptsQueryCheck(sqlQuery);
            ConnectorCommand.CommandText = sqlQuery;
            ConnectorCommand.ExecuteScalar();
          }
          else 
            return false;
        }
      }
      catch (SqlException ex) //user cancel
      {
        // Besides an explicit CancelCommand, any server message containing "by user" is also
        // treated as a cancellation.
        if (CancelCommand || ex.Message.Contains("by user"))
        {
          CancelCommand = false;
          throw new ConnectorException("ERROR_162", "Query: " + helpQuery, ex, "RelationalConnector.ExecuteSqlScripts");
        }
        else
        {
          throw new ConnectorException("ERROR_114", "Query: " + helpQuery + "\n" + ex.Message4BI(), ex, "RelationalConnector.ExecuteSqlScripts");
        }
      }
      catch (Exception ex)
      {
        throw new ConnectorException("ERROR_114", "Query: " + helpQuery + "\n" + ex.Message4BI(), ex, "RelationalConnector.ExecuteSqlScripts");
      }
      return true;
    }

    /// <summary>
    /// Splits the script on GO lines and runs each non-blank part in order on the same command
    /// object.
    /// </summary>
    public bool ExecuteSqlScripts(string sqlQuery, bool isStandardProcudere = true)
    {
      string helpQuery = "";
      ClearSPOutput();

      try
      { 
        using (ConnectorCommand = CreateSqlCommand(""))
        {
          var queries = SplitQuery(sqlQuery, "GO");
          if (queries.Count > 0)
          {
            queries.ForEach(query =>
            {
              // Records the part about to run, so an error names the failing batch. Parts that
              // already ran are not undone.
              helpQuery = query;
              if (!string.IsNullOrWhiteSpace(query))
              {
                // Passing false skips the derived rewrite, and the text runs exactly as split.
                if(isStandardProcudere) query = ExecuteScriptsQueryCheck(query);
                ConnectorCommand.CommandText = query;
                ConnectorCommand.ExecuteScalar();
              }
            });
          }
          else
            return false;
        }
      }
      catch (SqlException ex) //user cancel
      {
        if (CancelCommand || ex.Message.Contains("by user"))
        {
          CancelCommand = false;
          throw new ConnectorException("ERROR_162", "Query: " + helpQuery, ex, "RelationalConnector.ExecuteSqlScripts");
        }
        else
        {
          throw new ConnectorException("ERROR_114", "Query: " + helpQuery + "\n" + ex.Message4BI(), ex, "RelationalConnector.ExecuteSqlScripts");
        }
      }
      catch (Exception ex)
      {
        throw new ConnectorException("ERROR_114", "Query: " + helpQuery + "\n" + ex.Message4BI(), ex, "RelationalConnector.ExecuteSqlScripts");
      }
      return true;
    }

    /// <summary>
    /// Builds the full SMO definition in memory (PRIMARY filegroup, one data file, one log file,
    /// recovery model), and nothing reaches the server until Create at the end. Returns false when
    /// there is no server object.
    /// </summary>
    protected bool CreateDatabase(DatabaseType databaseType)
    {
      string fullTypeMethodName = string.Empty;
      try
      {
        if (_dynamicServer == null)
        {
          return false;
        }
        
        _dynamicDatabase = new Sm.Smo.Database(_dynamicServer, DataSource.DatabaseName);
        _dynamicDatabase.Collation = DataSource.Info.DefaultCollation;

        Sm.Smo.FileGroup fg = new Sm.Smo.FileGroup(_dynamicDatabase, "PRIMARY");        
        _dynamicDatabase.FileGroups.Add(fg);

        Sm.Smo.DataFile df = new Sm.Smo.DataFile(fg, DataSource.DatabaseName);
        df.FileName = DataSource.Info.DefaultDataPath + "\\" + df.Name + "_Data.mdf";
        // Starts as None and stays None when data autogrowth is disabled, which leaves Growth and
        // MaxSize at their SMO defaults.
        Sm.Smo.FileGrowthType fileGrowthType = Sm.Smo.FileGrowthType.None;
        // The configured size is multiplied by 1024, so a DataFileSize of 100 gives 102400 for
        // SMO's Size.
        df.Size = DataSource.Info.DataFileSize * 1024;
        if (DataSource.Info.EnableDataFileAutoGrowth)
        {
          if (DataSource.Info.SelectedDataFileGrowth == "%") fileGrowthType = Sm.Smo.FileGrowthType.Percent; else fileGrowthType = Sm.Smo.FileGrowthType.KB;
        }

        if (fileGrowthType.ToString() != "None")
        {
          // Any selection other than "%" becomes KB growth scaled by 1024, so 64 gives 65536. For
          // percent growth the raw value is used, so 10 means 10 percent.
          if (fileGrowthType.ToString() == "KB") df.Growth = DataSource.Info.DataFileAutogrowth * 1024; else df.Growth = DataSource.Info.DataFileAutogrowth;
          df.GrowthType = fileGrowthType;
          // A restricted-growth setting of 0 caps the file at the MB value times 1024; any other
          // value gives -1, meaning no limit.
          df.MaxSize = DataSource.Info.DataFileRestrictedGrowthInt == 0 ? DataSource.Info.DataFileRestrictedGrowthMB * 1024 : -1;
        }

        fg.Files.Add(df);

        var recoveryModel = Sm.Smo.RecoveryModel.Simple;
        // Staging databases get the Full recovery model; all other types get Simple.
        if (databaseType == DatabaseType.Staging) recoveryModel = Sm.Smo.RecoveryModel.Full;
        _dynamicDatabase.DatabaseOptions.RecoveryModel = recoveryModel;

        Sm.Smo.LogFile log = new Sm.Smo.LogFile(_dynamicDatabase, DataSource.DatabaseName + "_Log");
        log.FileName = DataSource.Info.DefaultLogPath + "\\" + log.Name + ".ldf";
        log.Size = DataSource.Info.LogFileSize * 1024;
        if (DataSource.Info.EnableLogFileAutoGrowth)
        {
          // Recomputed for the log, because the variable still holds the data file's growth type.
          // The else branch resets it to None.
          if (DataSource.Info.SelectedLogFileAutoGrowth == "%") fileGrowthType = Sm.Smo.FileGrowthType.Percent; else fileGrowthType = Sm.Smo.FileGrowthType.KB;
        }
        else
        {
          fileGrowthType = Sm.Smo.FileGrowthType.None;
        }

        if (fileGrowthType.ToString() != "None")
        {
          if (fileGrowthType.ToString() == "KB") log.Growth = DataSource.Info.LogFileAutogrowth * 1024; else log.Growth = DataSource.Info.LogFileAutogrowth;
          log.GrowthType = fileGrowthType;
          // Clamps the log cap and writes the clamp back into DataSource.Info. The limit keeps the
          // product within int range: 2097151 * 1024 = 2147482624.
          if(DataSource.Info.LogFileRestrictedGrowthMB > 2097151) DataSource.Info.LogFileRestrictedGrowthMB = 2097151;
          log.MaxSize = DataSource.Info.LogFileRestrictedGrowthInt == 0 ? DataSource.Info.LogFileRestrictedGrowthMB * 1024 : -1;
        }
        
        _dynamicDatabase.LogFiles.Add(log);

        // Sends the definition to the server; a failure here or earlier becomes ERROR_120.
        _dynamicDatabase.Create();
      }
      catch (AssemblyLoadException ex) //Smo methods not exists in dll
      {
        throw new AssemblyLoadException(ex.Code, ex.Message4BI(), ex, fullTypeMethodName, "RelationalConnector.CreateDatabase");
      }
      catch (Exception ex)
      {
        throw new ConnectorException("ERROR_120", ex.Message, ex, "RelationalConnector.CreateDatabase");
      }
      return true;
    }

    #endregion

    #region CONNECTOR SCALAR FUNCTIONS

    /// <summary>
    /// The schema name travels as a parameter and is bracketed with quotename inside the dynamic
    /// SQL; nothing happens if the schema already exists. This method has no try/catch and does not
    /// clear the output lists.
    /// </summary>
    public void CreateSchema(string schema)
    {
      using (ConnectorCommand = CreateSqlCommand("if schema_id(@schema) is null \n"
                                                    + "  begin \n"
                                                    + "    declare @sql nvarchar(max) = N'CREATE SCHEMA ' + quotename(@schema) \n"
                                                    + "    execute(@sql) \n"
                                                    + "  end \n"))
      {
        ConnectorCommand.Parameters.AddWithValue("@schema", (object)schema ?? DBNull.Value);
        ConnectorCommand.ExecuteScalar();
      }
    }
    #endregion

    #region CONNECTOR HELP FUNCTIONS

    /// <summary>
    /// The caller owns the returned command and must dispose it.
    /// </summary>
    public SqlCommand GetCommand(string query = "")
    {
      return CreateSqlCommand(query);
    }

    /// <summary>
    /// Every exception, including a failed connection or bad SQL, is swallowed and returns null,
    /// the same result as a query that returns no rows.
    /// </summary>
    public object ExecuteScalar(string query)
    {
      try
      {
        ClearSPOutput();
        using (var command = GetCommand(query))
        {
          return command.ExecuteScalar();
        }
      }
      catch (Exception)
      {
        return null;
      }
    }

    /// <summary>
    /// Runs a command built by the caller and does not dispose it. Any error returns null.
    /// </summary>
    public object ExecuteCommand(SqlCommand cmd)
    {
      try
      {
        ClearSPOutput();
        return cmd.ExecuteScalar();
      }
      catch (Exception)
      {
        return null;
      }
    }

    #endregion

    #region HELP FUNCTIONS

    /// <summary>
    /// Sets the lists to null rather than empty, so readers must null-check them. Derived classes
    /// can override this to clear more state.
    /// </summary>
    protected virtual void ClearSPOutput()
    {
      CurrentExecuteCommandLog = null;
      CurrentRebuildIndexStats = null;
      CurrentLoadStageStats = null;
      CurrentDeleteStageStats = null;
    }

    /// <summary>
    /// Stores the lines of the command output in CurrentExecuteCommandLog
    /// </summary>
    /// <param name="output">The output parameter containing the command log</param>
    private void WriteExecuteCommandOutputToLog(SqlParameter output)
    {
      try
      {
        Regex sPlitter = new Regex(@"(\r\n|\r|\n)\s*");
        // A DBNull value converts to an empty string, so this branch is skipped. A null Value
        // would throw and surface as ERROR_163.
        if (output.Value.ToString() != "")
        {
          // Each split consumes a line break plus the whitespace after it, which removes
          // indentation and blank lines. Example: "Step 1\r\n  Step 2\n\n" gives "Step 1", "Step
          // 2" and "", and the empty part is dropped.
          IEnumerable<string> ops = sPlitter.Split(output.Value.ToString()).Select(p => p.TrimEnd(Environment.NewLine.ToCharArray())).Where(op => op.Length > 0);
          CurrentExecuteCommandLog = ops.ToList();
        }
      }
      catch (Exception ex)
      {
        throw new ConnectorException("ERROR_163", ex.Message, ex, "DataWarehouseConnector.WriteExecuteCommandOutputToLog");
      }
    }

    #endregion

    #region COMMON

    public bool IsDataSourceEqual(DatabaseDataSource databaseDataSource)
    {
      // Both connection strings are built with the same arguments and compared without regard to
      // case.
      return DataSource.GetConnectionString(true, false, 0).Equals(databaseDataSource.GetConnectionString(true, false, 0), StringComparison.InvariantCultureIgnoreCase);
    }

    #endregion
  }
}
