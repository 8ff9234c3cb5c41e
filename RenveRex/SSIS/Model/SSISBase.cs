/*
 * Shared base of the package runners. Subclasses implement the four abstract create-and-execute
 * methods, and this class turns a run's PackageExecutionResultInfo into log lines and into
 * IsExecuted and LastExecDuration values on the instance's selected process flow. It also groups
 * steps into per-module batches and builds the XMLA commands for Analysis Services partitions and
 * dimensions. Every method works on the instance and logger passed to the constructor. Writing
 * step results reads SelectedProcessExecutionPlan or SelectedProcessExecutionSSISPlan, so a plan
 * must already be selected (for example by LoadProcessFlows).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using RenveRex.Model;
using RenveRex.Model.General.AnalysisDatabase.Partition;
using RenveRex.Model.General.SSIS;
using RenveRex.Model.Nav;
using RenveRex.Utility;
using RenveRex.Utility.LoggerService;
using RenveRex.Utility.TimeStatistics;

namespace RenveRex.SSIS.Model
{
    /// <summary>
    /// What every package runner shares (the SSIS versions and the Azure Data Factory connector): the
    /// steps to run, the batches, the logs and step states after a run, and the XMLA of the Analysis
    /// Services package.
    /// </summary>
    public abstract class SSISBase : IDisposable
    {
        /// <summary>Root folder and package folder of the packages stored on an SSIS service.</summary>
        protected const string PackageRootPath = "File System";
        protected const string PackageRenveRexPath = "RenveRex";

        /// <summary>
        /// Every element built by Xml is placed in this namespace, the one Analysis Services XMLA
        /// commands such as Batch, Process, Alter and Create are defined in.
        /// </summary>
        static readonly XNamespace Engine = "http://schemas.microsoft.com/analysisservices/2003/engine";

        /// <summary>
        /// The instance whose path, cube partitions and selected plans the methods read; step
        /// results are written onto the plan steps of this same object, so the caller sees them.
        /// </summary>
        protected RalreTo Instance { get; set; }
        protected ILoggerService logger { get; set; }

        /// <summary>Dimensions (ID in lower case) processed in full; the others get ProcessUpdate.</summary>
        protected List<string> FullProcessDimensions { get; } = new List<string>();

        public SSISBase(RalreTo Instance, ILoggerService _logger)
        {
            this.Instance = Instance;
            this.logger = _logger;
        }

        /// <summary>
        /// Each subclass builds and runs the package for its own engine and returns the task
        /// results and errors that SSISWriteLogsAndExecSteps reads.
        /// </summary>
        public abstract PackageExecutionResultInfo CreateSSISPackagesSQLTaskAndExecute(ProcessTarget ProcessTar, string procudureName, string moduleName, List<RenveRex.Model.General.SSIS.SSISPackage> tableName, string DWHServerName, string SSIDTargetDB, string InstancePath);
        public abstract PackageExecutionResultInfo CreateSSISPackageSQLSingleTaskAndExecute(ProcessTarget ProcessTar, string procudureName, string moduleName, string DWHServerName, string SSIDTargetDB, string InstancePath);
        public abstract PackageExecutionResultInfo CreateSSISPackageGroupSQLTaskCustomFromFileAndExecute(ProcessTarget ProcessTar, string procudureName, List<SSISModule> batch, string DWHServerName, string SSIsTargetDB, string InstancePath);
        public abstract PackageExecutionResultInfo CreateSSISPackagesSSASTaskAndExecute(string packageName, object _database, string DWHServerName, string SSISTargetDB, string _InstancePath, bool ProcessArchive);

        // Only the SSIS runtime runs package files and checks its assemblies.
        public virtual PackageExecutionResultInfo CreateSSISPackageGroupSQLTaskAndExecute(ProcessTarget ProcessTar, string procudureName, List<SSISModule> batch, string DWHServerName, string SSIsTargetDB, string InstancePath) { throw new NotSupportedException(); }
        public virtual PackageExecutionResultInfo LoadPackageFromFilesAndExecute(List<SSISModule> _ModulePackages, string DWHServerName, string SSIsTargetDB, string InstancePath, string packageName) { throw new NotSupportedException(); }
        public virtual PackageExecutionResultInfo LoadPackageFromFileAndExecute(ProcessExecutionStep execStep, string SQLDWHInstanceName, string DWHDatabaseName, string InstancePath) { throw new NotSupportedException(); }
        public virtual bool CheckAssemblyVersion() { throw new NotSupportedException(); }
        /// <summary>
        /// Does nothing here; a subclass override releases whatever it holds.
        /// </summary>
        public virtual void Dispose() { }

        #region FROM SSISREP
        /// <summary>
        /// Returns the names of the tasks whose ExecutionResult is false, not their error texts; it
        /// gives the same list as SSISGetErrorPackages.
        /// </summary>
        public List<string> SSISGetErrorMsgs(List<Bi4TaskHost> logs)
        {
            return logs.Where(l => !l.ExecutionResult).Select(o=>o.Name).ToList();
        }

        public DateTime SSISGetPackageStartTime(List<Bi4TaskHost> logs)
        {
            // Min over an empty list of DateTime throws InvalidOperationException, so at least one
            // task host is needed.
            return logs.Min(l=> l.StartTime);
        }

        public DateTime SSISGetPackageEndTime(List<Bi4TaskHost> logs)
        {
            // Like the start time, this needs a non-empty list.
            return logs.Max(l => l.StopTime);
        }

        /// <summary>
        /// Runs up to three steps in order: duration log (only with moreInfo and non-null logs),
        /// step-state update (only with a step list), error log (only when errors exist). The
        /// result is false when a step failed or any execution error was reported, else true.
        /// </summary>
        public Boolean SSISWriteLogsAndExecSteps(PackageExecutionResultInfo logs, List<ProcessExecutionStep> ProcessExecSteps, ProcessTarget procTarget, Boolean moreInfo)
        {
            
            try
            {
                Boolean w = true;
                if(logs!=null &&moreInfo)
                {
                    w = SSISWriteBatchLog(logs.SSISTaskHosts, procTarget); //Zapis u log za svaki porces i njegovo trajanje 
                }
                if (ProcessExecSteps != null)
                {
                    w = SSISUpdateProcessExecSteps(ProcessExecSteps, logs); //Update statusa da je prosao ili ne
                }
                if (logs.SSISExecErrors != null && logs.SSISExecErrors.Count > 0)
                {
                    w = SSISWriteErrorToLog(logs, procTarget); //Zapis u log greske za svaki porces
                }
                return w;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        private Boolean SSISWriteBatchLog(List<Bi4TaskHost> logs, ProcessTarget procTarget)
        {
            // Shortest task first; each name is turned back into the step form by
            // RevertExecutionStepName before logging.
            foreach (Bi4TaskHost l in logs.OrderBy(l => l.ExecutionDuration))
            {
                logger.LogInfo("INFO_126", true, $"{procTarget} Execution time {new TimeConvert().ConvertTimeIntToString(l.ExecutionDuration)} {this.RevertExecutionStepName(l.Name)}");
            }
            return true;
        }

        /// <summary>
        /// Failed task names are reverted to step form, then the steps of the selected plan that
        /// were part of this run get IsExecuted false when they failed and true otherwise. Returns
        /// false as soon as one step is marked failed.
        /// </summary>
        public Boolean SSISUpdateProcessExecSteps(List<ProcessExecutionStep> execSteps, PackageExecutionResultInfo logs)
        {
            var tempNameList = this.SSISGetErrorPackages(logs.SSISTaskHosts);
            var failedPackageNames = new List<string>();
            var succededPackageNames = new List<string>();
            Boolean ret = true;
            foreach (var item in tempNameList)
            {
                var reverted = RevertExecutionStepName(item);
                // For example, a failed task "FACT_Sales" becomes "[FACT].[Sales]", which is
                // compared with the plan steps below.
                failedPackageNames.Add(reverted);
            }
            if (Instance.IsSSISEditPFEnabled)
            {
                // Update IsExecuted on the executed steps of the SSIS plan, matched by script name
                foreach (var item in Instance.SelectedProcessExecutionSSISPlan.Steps)
                {
                    // Only plan steps whose script name is among the steps just run are touched;
                    // the others keep their earlier IsExecuted value.
                    if (execSteps.Select(o => o.SqlText.ScriptName).Contains(item.SqlText.ScriptName))
                    {
                        if (failedPackageNames.Contains(item.SqlText.ScriptName))
                        {
                            item.IsExecuted = false;
                            ret = false;
                        }
                        else
                        {
                            item.IsExecuted = true;

                        }
                    }
                }
                //Save most recent execution time for each process
                foreach (Bi4TaskHost l in logs.SSISTaskHosts)
                {
                    // Each task sets the duration of every plan step with the same script name; if
                    // several tasks revert to one name, the last task in the list wins.
                    foreach (var item in Instance.SelectedProcessExecutionSSISPlan.Steps)
                    {
                        if (RevertExecutionStepName(l.Name) == item.SqlText.ScriptName)
                        {
                            item.LastExecDuration = new TimeConvert().ConvertTimeIntToInt(l.ExecutionDuration);
                        }
                    }
                }

            }
            else
            {
                // Update IsExecuted on the executed steps of the plan, failures matched by module id
                foreach (var item in Instance.SelectedProcessExecutionPlan.Steps)
                {
                    if (execSteps.Select(o => o.SqlText.ScriptName).Contains(item.SqlText.ScriptName))
                    {
                        // Here the reverted task name is compared with the step's ModuleID rather
                        // than its script name.
                        if (failedPackageNames.Contains(item.ModuleID))
                        {
                            item.IsExecuted = false;
                            ret = false;
                        }
                        else
                        {
                            item.IsExecuted = true;
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// For each failed task, logs every error whose Source or PackageName contains the task
        /// name as a substring, so one error can be logged under several tasks. Returns false
        /// whenever errors exist, even if none matched a task.
        /// </summary>
        public Boolean SSISWriteErrorToLog(PackageExecutionResultInfo logs, ProcessTarget procTarget)
        {
            if (logs.SSISExecErrors != null && logs.SSISExecErrors.Count > 0)
            {
                var errNames = this.SSISGetErrorPackages(logs.SSISTaskHosts);
                foreach (var fname in errNames)
                {
                    foreach (RenveRex.SSIS.Model.BI4DtsError e in logs.SSISExecErrors)
                    {
                        if (e.Source.Contains(fname) || e.PackageName.Contains(fname))
                        {
                            StringBuilder detail = new StringBuilder();
                            detail.Append($"{this.RevertExecutionStepName(fname)}.{Environment.NewLine} Detail msg: {e.Description}");
                            logger.LogErrorWithParams("ERROR_285", $"SSIS {procTarget}: {detail.ToString()}");
                        }
                    }
                }
                return false;
            }
            else
                return true;
        }

        protected List<string> SSISGetErrorPackages(List<Bi4TaskHost> logs)
        {
            return logs.Where(l => !l.ExecutionResult).Select(o=>o.Name).ToList();
        }

        protected string RevertExecutionStepName(string item)
        {
            var step = String.Empty;
            // A name with an underscore after its first character and a DIM_, FACT_, HELP_ or
            // SETUP_ prefix (any case) has every underscore replaced by "].[" and is wrapped in
            // brackets. For example, "FACT_Sales" becomes "[FACT].[Sales]" and "DIM_Item_Group"
            // becomes "[DIM].[Item].[Group]".
            if (item.IndexOf("_") > 0 && (item.ToUpper().StartsWith("DIM_") || item.ToUpper().StartsWith("FACT_") || item.ToUpper().StartsWith("HELP_") || item.ToUpper().StartsWith("SETUP_")))
            {
                step = item.Replace("_", "].[");
                step = step.IndexOf("[") > -1 ? step.Insert(0, "[") : step;
                step = step.LastIndexOf("]") == step.Length ? step : step.Insert(step.Length, "]");
            }
            else if (item.IndexOf("_") > 0 && !item.ToUpper().StartsWith("DIM_") && !item.ToUpper().StartsWith("FACT_") && !item.ToUpper().StartsWith("HELP_") && !item.ToUpper().StartsWith("SETUP_"))
            {
              // Any other name with an underscore after its first character is treated as a
              // package file. For example, "Sales_Load" becomes "[Sales_Load].[dtsx]".
              step = $"[{item}].[dtsx]";
            }
            else
            {
                // A name with no underscore, or only a leading one, is returned unchanged.
                step = item;
            }
            return step;
        }
        #endregion

        #region FROM SSISADDIN
        /// <summary>
        /// Builds one SSISModule per entry of Modules, in that order, with ModuleName and
        /// ProcedureName both set to the module id. A module with no matching steps still gets a
        /// batch with an empty list, and a repeated id gives a repeated batch.
        /// </summary>
        public List<SSISModule> SSISCreateFileBatch(List<ProcessExecutionStep> executingStepsFactsOrdered, List<string> Modules)
        {
            List<SSISModule> batches = new List<SSISModule>();
            List<string> modules = new List<string>();
            foreach (var item in Modules)
            {
                foreach (var o in executingStepsFactsOrdered)
                {
                    if (item == o.ModuleID)
                    {
                        // A custom step whose name ends in ".dtsx" (any case) contributes its full
                        // path under the instance folder; every other step contributes its script
                        // name.
                        if (o.IsSSISCustomPackage && o.Name.ToLowerInvariant().EndsWith(".dtsx"))
                        {
                            modules.Add(System.IO.Path.Combine(Instance.InstancePath, o.Name));
                        }
                        else
                        {
                            modules.Add(o.SqlText.ScriptName);
                        }
                        
                    }
                }// over all steps
                SSISModule batch = new SSISModule();
                batch.ModuleName = item;
                batch.ProcedureName = item;
                batch.Modules = modules;
                batches.Add(batch);
                // A fresh list per module, since the batch just added keeps a reference to the
                // previous one.
                modules = new List<string>();
            } //over all master steps
            return batches;
        }

        //DESC
        public void ReportAfterExecutionPackage(string DescName, double stepsCnt, double AllStepsCnt, DateTime StartPackage, int SSISProcedures, List<ProcessExecutionStep> dummyExecStep, string packageName, PackageExecutionResultInfo execLogs)
        {

            #region exec after wait end 

            // Writes the durations, step states and errors of the run under the
            // CalculatedTablePopulate target, whichever package the caller ran.
            if(!this.SSISWriteLogsAndExecSteps(execLogs, dummyExecStep, ProcessTarget.CalculatedTablePopulate, true))
            {
                StringBuilder sb = new StringBuilder();
                foreach (RenveRex.SSIS.Model.BI4DtsError d in execLogs.SSISExecErrors)
                {
                    sb.AppendLine($"Process step name'{d.Source}'");
                    sb.AppendLine($"Error '{d.Description}'");
                }
                var exception = new Exception($"{DescName}", new Exception(sb.ToString()));

            }

            #endregion
        }
        public List<ProcessExecutionStep> getExecStepsByModuleTypeCustom(string modType, List<ProcessExecutionStep> Execsteps)
        {
            // Keeps the included steps not yet executed whose ModuleType matches
            // case-insensitively, in input order.
            return new List<ProcessExecutionStep>(Execsteps.ToList().Where(o => o.SqlText.ModuleType.ToLowerInvariant() == modType.ToString().ToLowerInvariant() && o.IsExecuted == false && o.IsIncluded));
        }
        //FUN
        public List<ProcessExecutionStep> getExecStepsByModuleType(string modType, List<ProcessExecutionStep> Execsteps)
        {
            // Same filter, but the module type must match exactly, including case.
            return new List<ProcessExecutionStep>(Execsteps.ToList().Where(o => o.SqlText.ModuleType == modType.ToString() && o.IsExecuted == false && o.IsIncluded));
        }
        //FUN
        public List<RenveRex.Model.General.SSIS.SSISPackage> getExecStepName(List<ProcessExecutionStep> execSteps)
        {
            // Copies each step's sequence number, module id, SQL text, name and module type into a
            // new SSISPackage, keeping the order.
            return new List<RenveRex.Model.General.SSIS.SSISPackage>(execSteps.ToList().Select(o => new RenveRex.Model.General.SSIS.SSISPackage() { SequenceNr = o.SequenceNumber, ModuleID = o.ModuleID, SQLText = o.SqlText, Name = o.Name, ModuleType = o.ModuleType }));
        }

        public int GetSSISPartitionDateFromFile()
        {
            // Reads the first line of SSISPartitionDate.txt under "0 Setup\SSIS" in the instance
            // folder as an integer. It stays 0 when the file is missing or empty, and when the
            // line is not a number or is out of Int32 range, because that exception is swallowed.
            int maxDate = 0;
            string pathfile = Path.Combine(Instance.InstancePath, "0 Setup\\SSIS") + "\\SSISPartitionDate.txt";
            if (FileSystemProxy.FileExists(Path.Combine(pathfile)))
            {
                using (StreamReader sr = FileSystemProxy.GetStreamReader(pathfile, Encoding.UTF8))
                {
                    string res = sr.ReadLine();
                    try
                    {
                        maxDate = Convert.ToInt32(res);
                    }
                    catch (Exception)
                    {
                    }
                    sr.Close();
                    sr.Dispose();
                }
            }
            return maxDate;
        }
        #endregion
        /// <summary>
        /// "[dbo].[Sales]" becomes "dbo_Sales"; a name with no dot after the first character stays as it is.
        /// </summary>
        protected string SubstringExecutionStepName(string item)
        {
            string result = string.Empty;
            // Drops every bracket and turns every dot into an underscore, so "[a].[b].[c]" gives
            // "a_b_c". A name with a dot only at index 0 stays unchanged.
            if (item.IndexOf(".") > 0)
                return result = item.Replace("[", "").Replace("]", "").Replace(".", "_");
            else
                return result = item;
        }

        /// <summary>
        /// OLE DB connection string of the package's connection: the warehouse (SQL) or the Analysis Services
        /// database.
        /// </summary>
        protected string GetIntegrationServiceConnectionString(string database, string server, bool isAnalysis, bool integratedSecurity)
        {
            // MSOLAP is used for Analysis Services and MSOLEDBSQL for the warehouse. For example,
            // ("DW", "srv", false, true) gives "Data Source=srv;Initial
            // Catalog=DW;Provider=MSOLEDBSQL;Integrated Security=SSPI;Auto Translate=False;".
            // Without integrated security no credentials are added.
            return $"Data Source={server};Initial Catalog={database};Provider={(isAnalysis ? "MSOLAP" : "MSOLEDBSQL")};"
                + (integratedSecurity ? "Integrated Security=SSPI;" : "") + (isAnalysis ? "Impersonation Level=Impersonate;" : "Auto Translate=False;");
        }

        public void ReportSSASAfterExecutionPackage(string DescName, double stepsCnt, double AllStepsCnt, DateTime StartPackage, int SSISProcedures, string packageName, PackageExecutionResultInfo execLogs)
        {
            // Passes no step list, so only durations and errors are written and the plan steps
            // stay as they are.
            ReportAfterExecutionPackage(DescName, stepsCnt, AllStepsCnt, StartPackage, SSISProcedures, null, packageName, execLogs);
        }

        #region Analysis Services partitions and XMLA
        protected CustomAnalysisCubePartition GetCube(string cubeId)
        {
            // Returns null when no stored partition set has this cube id.
            return Instance.BI4CubePartitions.FirstOrDefault(l => l.CubeId == cubeId);
        }

        protected CustomAnalysisMeasureGroup GetMeasureGroup(string measureGroupId, CustomAnalysisCubePartition cube)
        {
            // The null-conditional calls let a missing cube or measure group pass null down the
            // GetCube, GetMeasureGroup, GetPartition chain instead of throwing.
            return cube?.MeasureGroups.FirstOrDefault(l => l.MGId == measureGroupId);
        }

        /// <summary>The partition of a kind: "Current", "Intermediate" or "Archive".</summary>
        protected CustomAnalysisPartition GetPartition(CustomAnalysisMeasureGroup measureGroup, string partitionId)
        {
            return measureGroup?.Partitions.FirstOrDefault(l => l.PartitionID == partitionId);
        }

        protected string PackageSSASheaderXMLA()
        {
            // Commands from the Generate methods go between this header and the footer, so the
            // server runs them as one batch with the Parallel element.
            return $"<Batch xmlns=\"{Engine.NamespaceName}\"><Parallel>";
        }

        protected string PackageSSASFooterXMLA()
        {
            return "</Parallel></Batch>";
        }

        protected string GenerateProcessDimensionXMLA(string databaseId, string dimensionId, bool processFull)
        {
            // Gives, for example, Process/Object(DatabaseID, DimensionID)/Type ProcessUpdate.
            // Whether to process fully is the caller's choice, as FullProcessDimensions lists
            // those dimensions.
            return Text(Xml("Process", Xml("Object", Ids(databaseId, ("DimensionID", dimensionId))), Xml("Type", processFull ? "ProcessFull" : "ProcessUpdate")));
        }

        protected string GenerateProcessMeasureGroupXMLA(string databaseId, string processType, string cubeId, string measureGroupId, string partitionId)
        {
            // processType is written verbatim as the Type element, and the object path runs
            // database, cube, measure group, partition.
            return Text(Xml("Process", Xml("Object", Ids(databaseId, ("CubeID", cubeId), ("MeasureGroupID", measureGroupId), ("PartitionID", partitionId))), Xml("Type", processType)));
        }

        /// <summary>Merges the intermediate partition (ID "02_...") of the measure group into its archive partition.</summary>
        protected string GenerateMergePartitionXMLA(SSASdb database, SSASCube cube, SSASMeasureGroup measureGroup)
        {
            // First throws InvalidOperationException when no partition ID starts with "02_" or
            // none equals "03_ARCHIVE" in any case.
            var source = measureGroup.SSASPartitions.First(l => l.ID.StartsWith("02_"));
            var target = measureGroup.SSASPartitions.First(l => l.ID.ToUpper() == "03_ARCHIVE");
            return Text(Xml("MergePartitions",
                Xml("Sources", Xml("Source", Ids(database.ID, ("CubeID", cube.ID), ("MeasureGroupID", measureGroup.ID), ("PartitionID", source.ID)))),
                Xml("Target", Ids(database.ID, ("CubeID", cube.ID), ("MeasureGroupID", measureGroup.ID), ("PartitionID", target.ID)))));
        }

        /// <summary>Creates the intermediate partition again, from intermediateFrom on (a yyyyMMdd key).</summary>
        protected string GenerateCreatePartitionXMLA(string databaseId, string cubeId, string measureGroupId, string partitionId, string partitionName, string dataSourceId, string intermediateFrom)
        {
            var intermediate = GetPartition(GetMeasureGroup(measureGroupId, GetCube(cubeId)), "Intermediate");
            // Sets From on the stored Intermediate partition before its query is built, so the
            // instance's partition settings change too. A non-numeric key throws FormatException,
            // and a missing cube, group or partition leaves intermediate null.
            intermediate.From = Convert.ToInt32(intermediateFrom);
            return Text(Xml("Create", Xml("ParentObject", Ids(databaseId, ("CubeID", cubeId), ("MeasureGroupID", measureGroupId))),
                PartitionDefinition(partitionId, partitionName, dataSourceId, intermediate.GetIntermediateQueryString())));
        }

        protected string GenerateAlterPartitionXMLA(string databaseId, string cubeId, string measureGroupId, string partitionId, string partitionName, string dataSourceId, string query)
        {
            // With AllowCreate the Alter also creates the partition when it does not exist yet,
            // and ExpandFull applies the full definition given.
            return Text(Xml("Alter", new XAttribute("AllowCreate", "true"), new XAttribute("ObjectExpansion", "ExpandFull"),
                Xml("Object", Ids(databaseId, ("CubeID", cubeId), ("MeasureGroupID", measureGroupId), ("PartitionID", partitionId))),
                PartitionDefinition(partitionId, partitionName, dataSourceId, query)));
        }

        static XElement PartitionDefinition(string partitionId, string partitionName, string dataSourceId, string query)
        {
            XNamespace xsi = "http://www.w3.org/2001/XMLSchema-instance";
            // Declares the xsi prefix on Partition so that the Source's xsi:type="QueryBinding"
            // attribute is written with that prefix.
            return Xml("ObjectDefinition", Xml("Partition", new XAttribute(XNamespace.Xmlns + "xsi", xsi.NamespaceName), Xml("ID", partitionId), Xml("Name", partitionName),
                Xml("Source", new XAttribute(xsi + "type", "QueryBinding"), Xml("DataSourceID", dataSourceId), Xml("QueryDefinition", query))));
        }

        static object[] Ids(string databaseId, params (string name, string id)[] ids)
        {
            // DatabaseID always comes first, followed by the given name and id pairs in order,
            // forming the object path of the command.
            return new object[] { Xml("DatabaseID", databaseId) }.Concat(ids.Select(i => Xml(i.name, i.id))).ToArray();
        }

        static XElement Xml(string name, params object[] content)
        {
            // The content array can mix elements, attributes, strings and nested arrays; XElement
            // flattens them in order.
            return new XElement(Engine + name, content);
        }

        static string Text(XElement command)
        {
            // The command comes out on a single line with no indentation.
            return command.ToString(SaveOptions.DisableFormatting);
        }
        #endregion
    }
}
