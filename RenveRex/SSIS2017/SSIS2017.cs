/*
 * Builds Integration Services packages in memory through the DTS runtime object model, saves each
 * one as an encrypted, compressed file under the instance's setup folder, and runs it in process,
 * gathering errors and task-host results into PackageExecutionResultInfo. The package-building
 * entry points first call InitializePackage, which replaces SSISApplication and SSISPackage and
 * adds one OLE DB or MSOLAP100 connection that later tasks reference as Connections[0]. They then
 * add Execute SQL, Execute Package, DDL or processing tasks, sometimes chained with precedence
 * constraints, and pass the package to writeSSISPackageToFile and ExecutePackage in that order.
 * The analysis path runs a numbered sequence of packages (merge, create or alter partitions,
 * process dimensions, process partitions) and gathers their results in the shared PckExecResult.
 * All of this state sits in instance properties, so one object must not run two of these calls at
 * once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.ComponentModel;
using Microsoft.DataTransformationServices.Tasks.DTSProcessingTask;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Tasks.ExecuteSQLTask;

using RenveRex.Utility.Exceptions;
using RenveRex.Utility.Serialization;
using RenveRex.Utility.Cryptography;
using RenveRex.Model.Nav;
using RenveRex.Model;
using RenveRex.Model.General;
using RenveRex.Model.General.SSIS;
using RenveRex.Module.Classes;
using RenveRex.Model.General.AnalysisDatabase.Partition;
using RenveRex.SSIS.Model;
using RenveRex.Utility.LoggerService;

namespace RenveRex.SSIS2017
{
    /// <summary>
    /// Every public method overwrites the properties below, so after a call they describe the last
    /// package that method built or loaded, not the first.
    /// </summary>
    public class SSIS2017 : RenveRex.SSIS.Model.SSISBase, IDisposable
    {
        #region Fields

        /// <summary>
        /// Recreated by InitializePackage and also read by writeSSISPackageToFile (SaveToXml) and
        /// by the LoadPackage calls, so it must be set before either runs; Dispose sets it to null.
        /// </summary>
        public Application SSISApplication { get; set; }
        /// <summary>
        /// The package currently being built. InitializePackage replaces it, the file-loading
        /// methods overwrite it with each loaded child package, and most catch blocks read its Name
        /// for the error text.
        /// </summary>
        public Package SSISPackage { get; set; }
        /// <summary>
        /// Holds the most recently added connection manager: the single package connection after
        /// InitializePackage, or the FILE connection of the last wrapped child package in the
        /// file-loading methods.
        /// </summary>
        public ConnectionManager Connection { get; set; }
        /// <summary>
        /// Last executable added to a package; TaskH is the same object cast to TaskHost so its
        /// Name, Description and Properties can be set.
        /// </summary>
        public Microsoft.SqlServer.Dts.Runtime.Executable ExecSetup { get; set; }

        public TaskHost TaskH { get; set; }
        public Executables Executes { get; set; }

        public DateTime StartPackage { get; set; }

        /// <summary>
        /// Accumulates errors and task hosts across several runs. InitializePackage replaces it
        /// only when resetPackageExecResult is true, so the analysis path passes false after its
        /// first package, and getPartitionsPeriods appends its own errors here.
        /// </summary>
        public PackageExecutionResultInfo PckExecResult { get; set; }
        #endregion

        public SSIS2017(RalreTo Instance, ILoggerService _logger) : base(Instance, _logger) { }

        /// <summary>
        /// Builds a package with one Execute SQL Task that runs procudureName, saves it and
        /// executes it. The package and task name come from SubstringExecutionStepName(moduleName).
        /// Any failure is rethrown as BI4Exception ERROR_1109, carrying the package name and the
        /// caught message together with its InnerException.
        /// </summary>
        public override PackageExecutionResultInfo CreateSSISPackageSQLSingleTaskAndExecute(RenveRex.Model.ProcessTarget ProcessTar, string procudureName, string moduleName, string DWHServerName, string SSISTargetDB, string InstancePath)
        {
            PackageExecutionResultInfo PckResult = null;
            try
            {
                string packageName = SubstringExecutionStepName(moduleName);
                // isAnalysisConnector false gives an OLE DB connection; resetProperties true
                // clears the task fields, and the default resetPackageExecResult starts a fresh
                // PckExecResult.
                InitializePackage(packageName, DWHServerName, SSISTargetDB, false, true);

                // "STOCK:SQLTask" is the runtime moniker for an Execute SQL Task; the returned
                // Executable is a TaskHost wrapping it.
                ExecSetup = SSISPackage.Executables.Add("STOCK:SQLTask");
                TaskH = ExecSetup as TaskHost;
                TaskH.Description = "Execute SQL Task";
                TaskH.Name = packageName;

                // The procedure name is inserted as is, so "dbo.Load" becomes the statement "exec
                // dbo.Load ".
                TaskH.Properties["SqlStatementSource"].SetValue(TaskH, String.Format("exec {0} ", procudureName));
                // The task's Connection property takes the connection manager's ID, here the only
                // connection InitializePackage added.
                TaskH.Properties["Connection"].SetValue(TaskH, SSISPackage.Connections[0].ID);

                Executes = SSISPackage.Executables;

                // The package is saved before it runs, so a file exists even when execution fails;
                // writeSSISPackageToFile swallows its own errors, and a failed save does not stop
                // the run.
                writeSSISPackageToFile(packageName, SSISPackage);
                PckResult = ExecutePackage(SSISPackage);

                return PckResult;
            }
            catch (Exception e)
            {
                var errorMsg = string.Format("Package name {0}{1}{2}", SSISPackage.Name, Environment.NewLine, e.Message);
                throw new BI4Exception("ERROR_1109", errorMsg, e.InnerException, "SSIS2017.CreateSSISPackageSQLSingleTaskAndExecute");
            }
        }
        /// <summary>
        /// Rebuilds and processes analysis partitions in up to four stages, each a separate package
        /// saved and run in turn. First, for each measure group with a "03_Archive" partition, it
        /// asks the warehouse for new period starts and, when the intermediate start has moved
        /// forward, shifts the stored partition bounds and adds a merge DDL task. Next it creates
        /// or alters the recorded partitions one package at a time, then processes all dimensions,
        /// then processes measure-group partitions. Results gather in PckExecResult, which is
        /// returned.
        /// </summary>
        public override PackageExecutionResultInfo CreateSSISPackagesSSASTaskAndExecute(string packageName, object database, string DWHServerName, string SSISTargetDB, string _InstancePath, bool ProcessArchive)
        {
            // Default partition date; a valid value read from file below replaces it.
            DateTime PartitionDate = Instance.ActualDate;

            #region Check if partition date already use
            try
            {
                // The number is used only when it is positive and has exactly eight digits, read
                // as yyyyMMdd: the first four digits give the year, the next two the month, the
                // last two the day. Any exception, from reading or from new DateTime with an
                // out-of-range month or day, is caught and ignored, and ActualDate stays in use.
                var dt = GetSSISPartitionDateFromFile();
                if (dt > 0 && dt.ToString().Length == 8)
                {
                    var yr = Convert.ToInt32(dt.ToString().Substring(0, 4));
                    var mn = Convert.ToInt32(dt.ToString().Substring(4, 2));
                    var dy = Convert.ToInt32(dt.ToString().Substring(6, 2));
                    PartitionDate = new DateTime(yr, mn, dy);
                }
            }
            catch (Exception)
            {
            }

            #endregion Check if partition date already use
            string pckName = packageName;
            PackageExecutionResultInfo PckResult = null;

            // Counts finished steps for logger.LogProgress against processtotalCount; it advances
            // once per dimension and once per partition task added in the last stage.
            int progress = 0;
            // Formatted with "00" into every package name, so 1 gives "_01_". It goes up after
            // each package that runs, so the numbers follow the order of execution.
            int PackageNumber = 1;

            // This cast sits outside the try, so a database that is not an SSASdb throws
            // InvalidCastException directly instead of a BI4Exception.
            SSASdb ssasDB = (SSASdb)database;
            // Set inside the loop for each archive partition and kept across iterations; the merge
            // stage reads them for the current measure group only.
            CustomAnalysisPartition Inter_SSASPartition = null;
            CustomAnalysisPartition Current_SSASPartition = null;
            CustomAnalysisPartition Archive_SSASPartition = null;

            // Filled by TryParseExact below; each stays DateTime.MinValue when the partition's
            // From value is not an eight-digit yyyyMMdd number.
            DateTime dtmInter = DateTime.MinValue;
            DateTime dtmCurrent = DateTime.MinValue;

            try
            {
                #region Calculate Total number of cube partitions
                #region Count partitions
                // Starts at 1 and adds every partition of every measure group plus DimsCnt. For
                // example, 5 partitions in total and DimsCnt 4 give 10.
                int processtotalCount = 1;

                foreach (var cube in ssasDB.SSASCubes)
                {
                    foreach (var mgroup in cube.SSASMeasureGroups)
                    {
                        processtotalCount += mgroup.SSASPartitions.Count;
                    }
                }
                processtotalCount += ssasDB.DimsCnt;
                #endregion

                // Holds a reduced copy of the cubes with only the partitions whose merge was
                // scheduled; the create and alter stage walks this list, not ssasDB.
                List<SSASCube> renewSSASCubes = new List<SSASCube>();

                pckName = packageName;
                // With packageName "Cube" this gives "Cube_01_MergePartitions".
                pckName = string.Format("{0}_{1}_{2}", pckName, PackageNumber.ToString("00"), "MergePartitions");
                // The MSOLAP100 connection points the package at the analysis server. This call
                // keeps the default resetPackageExecResult, so PckExecResult starts empty here,
                // and every later InitializePackage in this method passes false so results keep
                // accumulating.
                InitializePackage(pckName, DWHServerName, SSISTargetDB, true, true);
                #endregion

                #region Regenerate Sql script for renewed analysis partitions
                foreach (var itemCube in ssasDB.SSASCubes)
                {
                    // Only the cube ID is copied; measure groups are added below whether or not
                    // any partition in them was scheduled.
                    SSASCube sSASCube = new SSASCube()
                    {
                        ID = itemCube.ID,
                    };
                    sSASCube.SSASMeasureGroups = new List<SSASMeasureGroup>();
                    foreach (var itemMGroup in itemCube.SSASMeasureGroups)
                    {
                        var ssasMeasureGroup = new SSASMeasureGroup()
                        {
                            ID = itemMGroup.ID,
                            SSASPartitions = new List<SSASPartition>()
                        };

                        // Matches an ID equal to "03_Archive" ignoring case, so the inner loop
                        // runs once per such partition and not at all for measure groups without
                        // one.
                        var archives = itemMGroup.SSASPartitions.Where(l => l.ID.ToUpper() == "03_Archive".ToUpper());
                        foreach (var _ssasPartition in archives)
                        {
                            // Looks up the stored cube and measure group by ID, then the
                            // partitions of the kinds "Current", "Intermediate" and "Archive"
                            // within it; the values updated below are those returned here.
                            CustomAnalysisCubePartition cube = GetCube(itemCube.ID);
                            CustomAnalysisMeasureGroup measureGr = GetMeasureGroup(itemMGroup.ID, cube);

                            Current_SSASPartition = GetPartition(measureGr, "Current");
                            Inter_SSASPartition = GetPartition(measureGr, "Intermediate");
                            Archive_SSASPartition = GetPartition(measureGr, "Archive");

                            // NoIntermediatePartition is true only when all three lookups returned
                            // a partition; if any is null this archive entry is skipped and no
                            // merge is scheduled.
                            bool NoIntermediatePartition = Current_SSASPartition != null && Inter_SSASPartition != null && Archive_SSASPartition != null;
                            if (!NoIntermediatePartition)
                                continue;

                            var PartDate = PartitionDate.Date;
                            var partDate = PartDate.Date;
                            // The date string passed to the warehouse procedure as @Date, in the
                            // same yyyyMMdd shape the partitions store in From.
                            var strDate = partDate.ToString("yyyyMMdd");
                            DateTime.TryParseExact(Inter_SSASPartition.From.ToString(), "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dtmInter);
                            DateTime.TryParseExact(Current_SSASPartition.From.ToString(), "yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dtmCurrent);
                            // StringHelper splits PartitionValue into a type and a number; a
                            // non-numeric number part makes Convert.ToInt32 throw, which the outer
                            // catch reports as ERROR_1108.
                            string IntermediateType = Utility.StringHelper.GetpartitionType(Inter_SSASPartition.PartitionValue);
                            int IntermediateValue = Convert.ToInt32(Utility.StringHelper.GetpartitionValue(Inter_SSASPartition.PartitionValue));
                            int _Current_SSASPartition = Current_SSASPartition.From;
                            string CurrentType = Utility.StringHelper.GetpartitionType(Current_SSASPartition.PartitionValue);
                            int CurrentValue = Convert.ToInt32(Utility.StringHelper.GetpartitionValue(Current_SSASPartition.PartitionValue));

                            int CurrentStar = 0;
                            int Interme = 0;
                            if (Current_SSASPartition != null
                                && Inter_SSASPartition != null
                                && Archive_SSASPartition != null)
                            {
                                // This runs a separate one-task package that calls
                                // setup.GetSSASPartitionPeriods on the warehouse (this package's
                                // own connection is the analysis database). It returns the new
                                // intermediate and current start keys.
                                getPartitionsPeriods(Instance.WarehouseDataSource.ServerInstanceName, Instance.WarehouseDataSource.DatabaseName, pckName, strDate, IntermediateValue, CurrentType, CurrentValue,
                                    out CurrentStar, out Interme);

                                // A merge is scheduled only when the new intermediate start is
                                // greater than the stored one. For example, a stored Inter From of
                                // 100 and a returned Interme of 112 schedule it; a returned 100
                                // leaves everything as it was.
                                bool Changes = Interme > Inter_SSASPartition.From;
                                if (Changes)
                                {
                                    // Records the 01_ and 02_ partitions and the archive partition
                                    // of this measure group, so the next stage alters, creates or
                                    // skips each of them by its name prefix.
                                    ssasMeasureGroup.SSASPartitions.Add(itemMGroup.SSASPartitions.Where(l => l.ID.StartsWith("01_")).FirstOrDefault());
                                    ssasMeasureGroup.SSASPartitions.Add(itemMGroup.SSASPartitions.Where(l => l.ID.StartsWith("02_")).FirstOrDefault());
                                    ssasMeasureGroup.SSASPartitions.Add(_ssasPartition);

                                    measureGr.PartitionDate = PartDate;

                                    // The boundaries move together. With Interme 112 and
                                    // CurrentStar 124, Archive ends at 112, Intermediate spans 112
                                    // to 124, and Current starts at 124; each PartitionQuery is
                                    // regenerated from these new bounds.
                                    Inter_SSASPartition.From = Interme;
                                    Inter_SSASPartition.To = CurrentStar;
                                    Inter_SSASPartition.PartitionQuery = Inter_SSASPartition.GetIntermediateQueryString();

                                    Current_SSASPartition.From = CurrentStar;
                                    Current_SSASPartition.PartitionQuery = Current_SSASPartition.GetCurrentQueryString();

                                    Archive_SSASPartition.To = Interme;
                                    Archive_SSASPartition.PartitionQuery = Archive_SSASPartition.GetArchiveQueryString();

                                    //create new package

                                    ExecSetup = null;
                                    TaskH = null;
                                    // An Analysis Services Execute DDL Task is added by its
                                    // assembly-qualified type name, which the runtime accepts as a
                                    // task moniker.
                                    ExecSetup = SSISPackage.Executables.Add(typeof(ASExecuteDDLTask).AssemblyQualifiedName);
                                    TaskH = ExecSetup as TaskHost;
                                    // The task name is built from the cube, measure group and
                                    // archive partition IDs, so it stays distinct inside the
                                    // package even when several measure groups merge.
                                    TaskH.Name = string.Format("Merge_{0}_{1}_{2}", itemCube.ID, itemMGroup.ID, _ssasPartition.ID);
                                    // For this task the property is ConnectionName, set to the ID
                                    // of the package's MSOLAP100 connection.
                                    TaskH.Properties["ConnectionName"].SetValue(TaskH, SSISPackage.Connections[0].ID);


                                    //Gen new SQLCommand

                                    var AlterPartitionScript = GenerateMergePartitionXMLA(ssasDB, itemCube, itemMGroup);

                                    // DirectInput means the Source property holds the XMLA text
                                    // itself rather than naming a file or variable.
                                    TaskH.Properties["SourceType"].SetValue(TaskH, DDLSourceType.DirectInput);
                                    TaskH.Properties["Source"].SetValue(TaskH, AlterPartitionScript);

                                    TaskH.Description = string.Format("Analysis Services Processing Task {0}", TaskH.Name);
                                    Executes = SSISPackage.Executables;

                                }
                                continue;
                            }
                        }
                        sSASCube.SSASMeasureGroups.Add(ssasMeasureGroup);
                    }
                    renewSSASCubes.Add(sSASCube);
                }
                #endregion

                #region Merge Partitions Package
                // The merge package runs only when at least one merge task was added. Otherwise
                // the create and alter stage is skipped too, PackageNumber stays 1, and the
                // dimension package is named "..._01_ProcessDims".
                if (SSISPackage.Executables != null && SSISPackage.Executables.Count > 0)
                {
                    writeSSISPackageToFile(pckName, SSISPackage);
                    PackageExecutionResultInfo auxPckResult = ExecutePackage(SSISPackage);
                    // The fresh PckExecResult from the first InitializePackage receives this
                    // package's errors and task hosts.
                    PckExecResult.SSISExecErrors.AddRange(auxPckResult.SSISExecErrors);
                    PckExecResult.SSISTaskHosts.AddRange(auxPckResult.SSISTaskHosts);

                    PackageNumber++;

                    DateTime _s = DateTime.Now;

                    foreach (var itemCube in renewSSASCubes)
                    {
                        foreach (var itemMGroup in itemCube.SSASMeasureGroups)
                        {
                            foreach (var itemPartition in itemMGroup.SSASPartitions)
                            {
                                #region Create Package for Current and Inter partition
                                // Chosen by Name prefix, while the merge stage chose partitions by
                                // ID prefix; a partition whose Name starts with "02" gets a fresh
                                // package holding one create task.
                                if (itemPartition.Name.StartsWith("02"))
                                {
                                    // resetPackageExecResult false keeps the results gathered so
                                    // far. The package's own Name stays
                                    // "CreateAnalysisPartition02"; that is the name attached to
                                    // its errors, while the saved file uses pckName.
                                    InitializePackage("CreateAnalysisPartition02", DWHServerName, SSISTargetDB, true, true, false);
                                    ExecSetup = SSISPackage.Executables.Add(typeof(ASExecuteDDLTask).AssemblyQualifiedName);
                                    TaskH = ExecSetup as TaskHost;
                                    TaskH.Name = string.Format("Create_{0}{1}{2}", itemCube.ID, itemMGroup.ID, itemPartition.ID);
                                    TaskH.Properties["ConnectionName"].SetValue(TaskH, SSISPackage.Connections[0].ID);

                                    //Gen new SQLCommand

                                    CustomAnalysisCubePartition cube = GetCube(itemCube.ID);
                                    CustomAnalysisMeasureGroup measureGr = GetMeasureGroup(itemMGroup.ID, cube);

                                    // The Archive partition's To was set to Interme in the merge
                                    // stage, so with Interme 112 the new partition is created with
                                    // intermediateFrom "112".
                                    var partition = GetPartition(measureGr, "Archive");

                                    var intermediateFrom = partition.To.ToString();
                                    var AlterPartitionScript = GenerateCreatePartitionXMLA(ssasDB.ID, itemCube.ID, itemMGroup.ID, itemPartition.ID, itemPartition.Name, itemPartition.DataSourceID, intermediateFrom);

                                    TaskH.Properties["SourceType"].SetValue(TaskH, DDLSourceType.DirectInput);
                                    TaskH.Properties["Source"].SetValue(TaskH, AlterPartitionScript);

                                    TaskH.Description = string.Format("Analysis Services Processing Task {0}", TaskH.Name);
                                    Executes = SSISPackage.Executables;

                                    pckName = packageName;
                                    // For example, "Cube_02_CreatePartition_C1_MG1_P2" for cube
                                    // C1, measure group MG1 and partition P2.
                                    pckName = string.Format("{0}_{1}_{2}_{3}_{4}_{5}", pckName, PackageNumber.ToString("00"), "CreatePartition", itemCube.ID, itemMGroup.ID, itemPartition.ID);

                                    var PcName = pckName;
                                    writeSSISPackageToFile(PcName, SSISPackage);
                                    PackageExecutionResultInfo _PckResult = ExecutePackage(SSISPackage);

                                    PckExecResult.SSISExecErrors.AddRange(_PckResult.SSISExecErrors);
                                    PckExecResult.SSISTaskHosts.AddRange(_PckResult.SSISTaskHosts);

                                    PackageNumber++;
                                }
                                #endregion

                                #region Create Package for Archive partition
                                // Inside this branch index is always "01", so the package is named
                                // AlterAnalysisPartition01 and the lookup below returns the
                                // "Current" partition.
                                if (itemPartition.Name.StartsWith("01"))
                                {
                                    var index = itemPartition.Name.Substring(0, 2);
                                    InitializePackage(string.Format("AlterAnalysisPartition{0}", index), DWHServerName, SSISTargetDB, true, true, false);
                                    ExecSetup = SSISPackage.Executables.Add(typeof(ASExecuteDDLTask).AssemblyQualifiedName);
                                    TaskH = ExecSetup as TaskHost;
                                    TaskH.Name = string.Format("Alter_{0}{1}{2}", itemCube.ID, itemMGroup.ID, itemPartition.ID);
                                    TaskH.Properties["ConnectionName"].SetValue(TaskH, SSISPackage.Connections[0].ID);

                                    //Gen new SQLCommand
                                    CustomAnalysisCubePartition cube = GetCube(itemCube.ID);
                                    CustomAnalysisMeasureGroup measureGr = GetMeasureGroup(itemMGroup.ID, cube);

                                    var partition = GetPartition(measureGr, index == "03" ? "Archive" : "Current");

                                    // The alter script carries the Current partition's
                                    // PartitionQuery, regenerated in the merge stage from the new
                                    // CurrentStar boundary.
                                    var AlterPartitionScript = GenerateAlterPartitionXMLA(ssasDB.ID, itemCube.ID, itemMGroup.ID, itemPartition.ID, itemPartition.Name, itemPartition.DataSourceID, partition.PartitionQuery);
                                    TaskH.Properties["SourceType"].SetValue(TaskH, DDLSourceType.DirectInput);
                                    TaskH.Properties["Source"].SetValue(TaskH, AlterPartitionScript);

                                    TaskH.Description = string.Format("Analysis Services Processing Task {0}", TaskH.Name);
                                    Executes = SSISPackage.Executables;

                                    pckName = packageName;
                                    pckName = string.Format("{0}_{1}_{2}_{3}_{4}_{5}", pckName, PackageNumber.ToString("00"), "AlterPartition", itemCube.ID, itemMGroup.ID, itemPartition.ID);

                                    var PcName = pckName;
                                    writeSSISPackageToFile(PcName, SSISPackage);
                                    PackageExecutionResultInfo _PckResult = ExecutePackage(SSISPackage);

                                    PckExecResult.SSISExecErrors.AddRange(_PckResult.SSISExecErrors);
                                    PckExecResult.SSISTaskHosts.AddRange(_PckResult.SSISTaskHosts);

                                    PackageNumber++;
                                }
                                #endregion
                            }
                        }
                    }
                    TimeSpan ts = DateTime.Now - _s;
                    TimeSpan DDLtimenow = ts;

                }
                pckName = packageName;
                pckName = string.Format("{0}_{1}_{2}", pckName, PackageNumber.ToString("00"), "ProcessDims");
                #endregion
                #region Create BI4Dimensions Analysis ProcessTask Package
                // resetPackageExecResult false keeps the earlier results; this package carries one
                // processing task for all dimensions.
                InitializePackage(pckName, DWHServerName, SSISTargetDB, true, true, false);

                // An Analysis Services Processing Task is added by assembly-qualified type name;
                // it reads its XMLA from the ProcessingCommands property.
                ExecSetup = SSISPackage.Executables.Add(typeof(DTSProcessingTask).AssemblyQualifiedName);
                TaskH = ExecSetup as TaskHost;
                TaskH.Name = "BI4Dimensions";
                TaskH.Properties["ConnectionName"].SetValue(TaskH, SSISPackage.Connections[0].ID);

                StringBuilder ProcessingDimensionCommands = new StringBuilder();

                // Header, one command per dimension, then footer, together forming a single batch
                // the task sends in one request.
                ProcessingDimensionCommands.Append(PackageSSASheaderXMLA());

                foreach (string itemDim in ssasDB.DimsId)
                {
                    progress++;
                    logger.LogProgress(progress, processtotalCount);
                    // The dimension ID is lowercased before the lookup, so FullProcessDimensions
                    // entries match only when they are stored in lowercase.
                    ProcessingDimensionCommands.Append(GenerateProcessDimensionXMLA(ssasDB.ID, itemDim, FullProcessDimensions.Exists(l => l == itemDim.ToLower())));
                }
                ProcessingDimensionCommands.Append(PackageSSASFooterXMLA());

                var finalProcessingDimensionCommands = ProcessingDimensionCommands.ToString();

                TaskH.Properties["ProcessingCommands"].SetValue(TaskH, finalProcessingDimensionCommands);
                TaskH.Description = string.Format("Analysis Services Processing Task {0}", TaskH.Name);
                Executes = SSISPackage.Executables;

                writeSSISPackageToFile(pckName, SSISPackage);
                PackageExecutionResultInfo PckResult2 = ExecutePackage(SSISPackage);
                PckExecResult.SSISExecErrors.AddRange(PckResult2.SSISExecErrors);
                PckExecResult.SSISTaskHosts.AddRange(PckResult2.SSISTaskHosts);
                PackageNumber++;

                pckName = packageName;
                pckName = string.Format("{0}_{1}_{2}", pckName, PackageNumber.ToString("00"), "ProcessMGPartitions");
                #endregion
                #region Create package Execute Tasks
                InitializePackage(pckName, DWHServerName, SSISTargetDB, true, true, false);
                // Walks every partition of ssasDB, not just those merged above, adding one
                // processing task for each to a single package.
                foreach (var itemCube in ssasDB.SSASCubes)
                {
                    foreach (var itemMGroup in itemCube.SSASMeasureGroups)
                    {
                        foreach (var itemPartition in itemMGroup.SSASPartitions)
                        {
                            // Archive partitions, those whose ID starts with "03", are processed
                            // only when ProcessArchive is true; all others are always processed.
                            if (ProcessArchive || (!ProcessArchive && !itemPartition.ID.StartsWith("03")))
                            {
                                progress++;
                                logger.LogProgress(progress, processtotalCount);
                                // No precedence constraints join these tasks, so the runtime may
                                // run them in any order or at the same time.
                                ExecSetup = SSISPackage.Executables.Add(typeof(DTSProcessingTask).AssemblyQualifiedName);
                                TaskH = ExecSetup as TaskHost;




                                TaskH.Name = string.Format("{0}_{1}_{2}", itemCube.ID, itemMGroup.ID, itemPartition.ID);
                                TaskH.Properties["ConnectionName"].SetValue(TaskH, SSISPackage.Connections[0].ID);

                                StringBuilder ProcessingCommands = new StringBuilder();
                                ProcessingCommands.Append(PackageSSASheaderXMLA());
                                // Each task processes one partition using the database-wide
                                // ProcessType.
                                ProcessingCommands.Append(GenerateProcessMeasureGroupXMLA(ssasDB.ID, ssasDB.ProcessType, itemCube.ID, itemMGroup.ID, itemPartition.ID));
                                ProcessingCommands.Append(PackageSSASFooterXMLA());

                                var FinalProcessingCommands = ProcessingCommands.ToString();

                                TaskH.Properties["ProcessingCommands"].SetValue(TaskH, FinalProcessingCommands);
                                TaskH.Description = string.Format("Analysis Services Processing Task {0}", TaskH.Name);
                            }
                        }
                    }
                }
                Executes = SSISPackage.Executables;

                writeSSISPackageToFile(pckName, SSISPackage);
                // This package runs even if the filter above added no tasks.
                PackageExecutionResultInfo PckResult3 = ExecutePackage(SSISPackage);

                PckExecResult.SSISExecErrors.AddRange(PckResult3.SSISExecErrors);
                PckExecResult.SSISTaskHosts.AddRange(PckResult3.SSISTaskHosts);

                // Holds the combined results of every package this method ran, including the
                // errors getPartitionsPeriods appended.
                PckResult = PckExecResult;
                #endregion
            }
            catch (Exception e)
            {
                // BI4Exceptions raised inside, such as ERROR_1037 from getPartitionsPeriods or
                // ERROR_1106 from ExecutePackage, are rewrapped here under ERROR_1108, keeping
                // their message text.
                var errorMsg = string.Format("Package name {0}{1}{2}", SSISPackage.Name, Environment.NewLine, e.Message);
                throw new BI4Exception("ERROR_1108", errorMsg, e.InnerException, "SSIS2017.CreateSSISPackagesSSASTaskAndExecute");
            }

            return PckResult;
        }

        /// <summary>
        /// Starts a new Application and Package, optionally clears the task fields, sets the name
        /// and package type, and adds one connection whose string comes from
        /// GetIntegrationServiceConnectionString. It always returns true; failures surface as
        /// exceptions.
        /// </summary>
        private bool InitializePackage(string _PackageName, string _DWHServerName, string _SSISTargetDB, bool isAnalysisConnector, bool resetProperties, bool resetPackageExecResult = true)
        {
            SSISApplication = new Application();
            SSISPackage = new Package();
            if (resetProperties)
            {
                TaskH = null;
                ExecSetup = null;
                Executes = null;
            }

            // Trimming with an empty character array removes leading and trailing white space.
            SSISPackage.Name = _PackageName.TrimStart(new char[] { }).TrimEnd(new char[] { });

            if (resetPackageExecResult)
                PckExecResult = new PackageExecutionResultInfo();


            SSISPackage.PackageType = DTSPackageType.DTSDesigner100;
            Connection = null;
            // This becomes Connections[0], the connection the callers' tasks point to; MSOLAP100
            // is used for analysis packages and OLEDB otherwise.
            Connection = SSISPackage.Connections.Add(isAnalysisConnector ? "MSOLAP100" : "OLEDB");

            Connection.ConnectionString = GetIntegrationServiceConnectionString(_SSISTargetDB, _DWHServerName, isAnalysisConnector, true);
            // For server "SRV" and database "DWH" the connection is named "SRV_DWH".
            Connection.Name = string.Format("{0}_{1}", _DWHServerName, _SSISTargetDB);
            return true;
        }

        /// <summary>
        /// Builds and runs a separate one-task package whose Execute SQL Task returns one row; its
        /// two columns are bound to package variables that are read back after the run. Its errors
        /// are appended to PckExecResult.
        /// </summary>
        private bool getPartitionsPeriods(string DWHServerName, string SSISTargetDB, string pckName, string datum, int IntermediateParitionValue, string CurrentPartitionType, int CurrentPartitionValue,
            out int CurrentStar, out int Interme)
        {
            // Both outputs start at 0, and they are changed only when a variable with the matching
            // name is read back.
            Interme = 0;
            CurrentStar = 0;

            Microsoft.SqlServer.Dts.Runtime.Application sSISApplication2 = new Microsoft.SqlServer.Dts.Runtime.Application();
            Package pck = new Package();
            Microsoft.SqlServer.Dts.Runtime.Executable exec1;
            Executables exes;
            Microsoft.SqlServer.Dts.Runtime.TaskHost th1;
            Variable variableIntermediateStartDate;
            Variable variableCurrentStartDate;
            Microsoft.SqlServer.Dts.Runtime.Variables vars = null;
            try
            {
                generateNewPackageConnectionOLEDB(DWHServerName, SSISTargetDB, "GetAnalysisPartitionDate", pck, false);
                exec1 = pck.Executables.Add("STOCK:SQLTask");

                th1 = exec1 as TaskHost;
                th1.Description = "Execute SQL Task";
                th1.Name = "GetAnalysisPartitionDate";
                ExecuteSQLTask exec = th1.InnerObject as ExecuteSQLTask;
                IDTSResultBinding resultBinding;
                IDTSResultBinding resultBinding2;

                // Single quotes in the two text arguments are doubled so they stay inside their
                // literals; the two lengths are inserted as integers. With type "M" and lengths 12
                // and 24 the call ends "@TypeOfPeriod='M',
                // @Date='<datum>',@CurrentPeriodLen=12,@IntermidiatePeriodLen=24".
                string select = string.Format("exec setup.GetSSASPartitionPeriods @TypeOfPeriod='{0}', @Date='{1}',@CurrentPeriodLen={2},@IntermidiatePeriodLen={3}",
                    (CurrentPartitionType ?? string.Empty).Replace("'", "''"), (datum ?? string.Empty).Replace("'", "''"), CurrentPartitionValue, IntermediateParitionValue);

                th1.Properties["SqlStatementSource"].SetValue(th1, select);
                bool bypassPrepare = false;
                th1.Properties["BypassPrepare"].SetValue(th1, bypassPrepare);
                // SingleRow lets result bindings map columns of the first returned row by name
                // onto variables.
                th1.Properties["ResultSetType"].SetValue(th1, ResultSetType.ResultSetType_SingleRow);
                th1.Properties["Connection"].SetValue(th1, pck.Connections[0].ID);

                //Add Variable
                variableIntermediateStartDate = pck.Variables.Add("IntermediateStartDate", false, "User", string.Empty);

                //Add Variable
                variableCurrentStartDate = pck.Variables.Add("CurrentStartDate", false, "User", string.Empty);

                // The task host and its inner ExecuteSQLTask are fetched again from the package;
                // they are the same single task created above.
                exes = pck.Executables;
                th1 = pck.Executables[0] as TaskHost;
                exec = th1.InnerObject as ExecuteSQLTask;

                // ResultName must equal a column name in the procedure's result; DtsVariableName
                // uses the qualified form, for example "User::IntermediateStartDate".
                resultBinding = exec.ResultSetBindings.Add();
                resultBinding.ResultName = "IntermediateStartDate";
                resultBinding.DtsVariableName = variableIntermediateStartDate.QualifiedName;

                resultBinding2 = exec.ResultSetBindings.Add();
                resultBinding2.ResultName = "CurrentStartDate";
                resultBinding2.DtsVariableName = variableCurrentStartDate.QualifiedName;

                // Only errors are copied to the shared result, not task hosts, so this helper run
                // does not appear among the reported tasks.
                var WorkFlowExec = ExecutePackage(pck);
                PckExecResult.SSISExecErrors.AddRange(WorkFlowExec.SSISExecErrors);

                // Both variables are locked for reading and fetched into vars in one GetVariables
                // call; vars.Unlock afterwards releases the locks.
                VariableDispenser variableDispenser = pck.VariableDispenser;
                variableDispenser.LockForRead("User::IntermediateStartDate");
                variableDispenser.LockForRead("User::CurrentStartDate");
                variableDispenser.GetVariables(ref vars);
                Microsoft.SqlServer.Dts.Runtime.VariableEnumerator variableEnumerator = vars.GetEnumerator();

                while (variableEnumerator.MoveNext())
                {
                    Microsoft.SqlServer.Dts.Runtime.Variable current = variableEnumerator.Current;
                    if (current.Name == "CurrentStartDate")
                    {
                        // The value is converted through its string form. If the run left the
                        // variable at its initial empty string, Convert.ToInt32 throws and the
                        // method reports ERROR_1037.
                        CurrentStar = Convert.ToInt32(current.Value.ToString());

                    }
                    else if (current.Name == "IntermediateStartDate")
                    {
                        Interme = Convert.ToInt32(current.Value.ToString());
                    }
                }
                vars.Unlock();
            }
            catch (BI4Exception exbi4)
            {
                // BI4Exceptions, for example ERROR_1106 from ExecutePackage, pass through with
                // their own code; other exceptions are wrapped as ERROR_1037.
                throw exbi4;
            }
            catch (Exception e)
            {
                throw new BI4Exception("ERROR_1037", e.Message, e.InnerException, "SSIS2017.getPartitionsPeriods");
            }
            return true;
        }
        /// <summary>
        /// Adds one Execute SQL Task per list item to a single package named moduleName, with no
        /// precedence constraints between them. ProcessTar decides how the statement and task name
        /// are built; for any other ProcessTar value the task is added with only a description.
        /// </summary>
        public override PackageExecutionResultInfo CreateSSISPackagesSQLTaskAndExecute(RenveRex.Model.ProcessTarget ProcessTar, string procudureName, string moduleName, List<SSISPackage> tableName, string DWHServerName, string SSISTargetDB, string _InstancePath)
        {
            PackageExecutionResultInfo PckResult = null;
            try
            {
                InitializePackage(moduleName, DWHServerName, SSISTargetDB, false, true);

                foreach (var item in tableName)
                {
                    ExecSetup = SSISPackage.Executables.Add("STOCK:SQLTask");

                    TaskH = ExecSetup as TaskHost;
                    TaskH.Description = "Execute SQL Task";

                    if (ProcessTar == Model.ProcessTarget.Stage)
                    {
                        TaskH.Name = item.SQLText.ScriptName;
                        // Quotes in the script name are doubled and the name is wrapped in tripled
                        // quotes, so "Customer" gives @TableList=N'''Customer''' and the procedure
                        // receives the text 'Customer' with its quotes.
                        TaskH.Properties["SqlStatementSource"].SetValue(TaskH, String.Format("exec {0} @TableList=N'''{1}'''", procudureName, (item.SQLText.ScriptName ?? string.Empty).Replace("'", "''")));
                        TaskH.Properties["Connection"].SetValue(TaskH, SSISPackage.Connections[0].ID);
                    }
                    else if (ProcessTar == RenveRex.Model.ProcessTarget.DataWarehouse)
                    {
                        // Brackets are dropped and dots become underscores, so "[dbo].[Load]"
                        // names the task "dbo_Load" while the statement keeps "exec [dbo].[Load]
                        // ".
                        TaskH.Name = item.SQLText.ScriptName.Replace("[", "").Replace("]", "").Replace(".", "_");
                        TaskH.Properties["SqlStatementSource"].SetValue(TaskH, String.Format("exec {0} ", item.SQLText.ScriptName));
                        TaskH.Properties["Connection"].SetValue(TaskH, SSISPackage.Connections[0].ID);
                    }
                }
                Executes = SSISPackage.Executables;
                writeSSISPackageToFile(moduleName, SSISPackage);
                PckResult = ExecutePackage(SSISPackage);

                return PckResult;
            }
            catch (Exception e)
            {
                var errorMsg = string.Format("Package name {0}{1}{2}", SSISPackage.Name, Environment.NewLine, e.Message);
                throw new BI4Exception("ERROR_1108", errorMsg, e.InnerException, "SSIS2017.CreateSSISPackagesSQLTaskAndExecute");
            }
        }

        /// <summary>
        /// Builds one package from batches of components. A component with ':' after its first
        /// character that ends in ".dtsx" becomes an Execute Package Task over a FILE connection;
        /// any component without ':' becomes an Execute SQL Task on a second OLE DB connection.
        /// Within a module each new task is chained after the previous one; separate modules are
        /// not linked.
        /// </summary>
        public override PackageExecutionResultInfo CreateSSISPackageGroupSQLTaskCustomFromFileAndExecute(RenveRex.Model.ProcessTarget ProcessTar, string procudureName, List<SSISModule> batch, string DWHServerName, string SSIsTargetDB, string InstancePath)
        {
            PackageExecutionResultInfo PckResult = null;

            Microsoft.SqlServer.Dts.Runtime.Package SSISPackageExec = new Microsoft.SqlServer.Dts.Runtime.Package();

            Microsoft.SqlServer.Dts.Runtime.Package newPack = new Microsoft.SqlServer.Dts.Runtime.Package();
            string fileName = string.Empty;

            try
            {
                // InitializePackage adds the first OLE DB connection; the one added next, suffixed
                // "_SQLDWH", is the one the SQL tasks below use.
                InitializePackage(procudureName, DWHServerName, SSIsTargetDB, false, true);

                ConnectionManager cm = null;

                cm = SSISPackage.Connections.Add("OLEDB");
                cm.ConnectionString = GetIntegrationServiceConnectionString(SSIsTargetDB, DWHServerName, false, true);
                cm.Name = DWHServerName + "_" + SSIsTargetDB + "_SQLDWH";

                foreach (var module in batch)
                {
                    var batchExecuteSql = new List<Executable>();
                    foreach (var component in module.Modules)
                    {
                        // IndexOf(":") > 0 treats "C:\pk\a.dtsx" (colon at index 1) as a file path
                        // and "[dbo].[Load]" as a procedure. A component with a colon that does
                        // not end in ".dtsx" adds nothing.
                        if (component.IndexOf(":") > 0)
                        {
                            fileName = component.ToString();
                            if (fileName.ToLowerInvariant().EndsWith(".dtsx"))
                            {
                                // The loaded package supplies only its Name for the task; the
                                // Execute Package Task later runs the file through the FILE
                                // connection, not this loaded object.
                                if ((newPack = SSISApplication.LoadPackage(component, null)) != null)
                                {
                                    string module_Name = newPack.Name;
                                    string module_Description = newPack.Description;
                                    // The first connection's ID is read only when the child package
                                    // has a connection.
                                    string module_ConnectionName = newPack.Connections.Count > 0 ? newPack.Connections[0].ID : string.Empty;

                                    // Each child package gets its own FILE connection manager
                                    // whose connection string is the full path.
                                    Connection = SSISPackage.Connections.Add("FILE");
                                    Connection.ConnectionString = component;

                                    int t = component.LastIndexOf("\\");
                                    fileName = component.Substring(t + 1);

                                    Microsoft.SqlServer.Dts.Runtime.Executable exec = SSISPackage.Executables.Add("STOCK:ExecutePackageTask");
                                    Microsoft.SqlServer.Dts.Runtime.TaskHost th_t = exec as Microsoft.SqlServer.Dts.Runtime.TaskHost;
                                    th_t.Name = module_Name;
                                    th_t.Properties["Connection"].SetValue(th_t, Connection.ID);

                                    batchExecuteSql.Add(exec);
                                    //Link Executables
                                    for (int ii = 0; ii < batchExecuteSql.Count; ii++)
                                    {
                                        if (batchExecuteSql.Count > 1)
                                        {
                                            if (ii < batchExecuteSql.Count - 1)
                                            {
                                                Executable el1 = batchExecuteSql[batchExecuteSql.Count - 2];
                                                Executable el2 = batchExecuteSql[batchExecuteSql.Count - 1];
                                                PrecedenceConstraint prC1 = SSISPackage.PrecedenceConstraints.Add(el1, el2);
                                                el1 = null;
                                                el2 = null;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            Microsoft.SqlServer.Dts.Runtime.Executable exec = SSISPackage.Executables.Add("STOCK:SQLTask");
                            fileName = component.ToString();
                            Microsoft.SqlServer.Dts.Runtime.TaskHost th_t = exec as Microsoft.SqlServer.Dts.Runtime.TaskHost;
                            // Brackets are removed and dots become underscores, as in
                            // CreateSSISPackagesSQLTaskAndExecute; the statement keeps the
                            // original text.
                            th_t.Name = component.Replace("[", "").Replace("]", "").Replace(".", "_");
                            th_t.Properties["SqlStatementSource"].SetValue(th_t, String.Format("exec {0} ", component));
                            th_t.Properties["Connection"].SetValue(th_t, cm.ID);

                            batchExecuteSql.Add(exec);
                            //Link Executables
                            for (int ii = 0; ii < batchExecuteSql.Count; ii++)
                            {
                                if (batchExecuteSql.Count > 1)
                                {
                                    if (ii < batchExecuteSql.Count - 1)
                                    {
                                        Executable el1 = batchExecuteSql[batchExecuteSql.Count - 2];
                                        Executable el2 = batchExecuteSql[batchExecuteSql.Count - 1];
                                        PrecedenceConstraint prC1 = SSISPackage.PrecedenceConstraints.Add(el1, el2);
                                        el1 = null;
                                        el2 = null;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                Executables executables = SSISPackage.Executables;
                writeSSISPackageToFile(procudureName, SSISPackage);
                PckResult = ExecutePackage(SSISPackage);

                return PckResult;
            }
            catch (BI4Exception exbi)
            {
                // BI4Exceptions are rethrown as new BI4Exceptions with the same code, message,
                // inner exception and method name, so they avoid being relabelled ERROR_1106
                // below.
                throw new BI4Exception(exbi.Code, exbi.Message, exbi.InnerException, exbi.MethodName);
            }
            catch (Exception e)
            {
                var errorMsg = string.Format("Package name {0}{1}{2}", SSISPackage.Name, Environment.NewLine, e.Message);
                throw new BI4Exception("ERROR_1106", errorMsg, e.InnerException, "SSIS2017.CreateSSISPackageGroupSQLTaskCustomFromFileAndExecute");
            }
        }
        /// <summary>
        /// Like CreateSSISPackageGroupSQLTaskCustomFromFileAndExecute, but every task is an Execute
        /// SQL Task on the package's only connection, chained in order within each module; separate
        /// modules are not linked.
        /// </summary>
        public override PackageExecutionResultInfo CreateSSISPackageGroupSQLTaskAndExecute(RenveRex.Model.ProcessTarget ProcessTar, string procudureName, List<SSISModule> batch, string DWHServerName, string SSIsTargetDB, string InstancePath)
        {
            PackageExecutionResultInfo PckResult = null;
            string SQLCommand = string.Empty;
            try
            {
                InitializePackage(procudureName, DWHServerName, SSIsTargetDB, false, true);


                foreach (var module in batch)
                {
                    var batchExecuteSql = new List<Executable>();
                    foreach (var component in module.Modules)
                    {
                        // Components ending in "].[dtsx]", such as "[pkg].[dtsx]", add no task, so
                        // the chain continues from the previous SQL task.
                        if (component.EndsWith("].[dtsx]"))
                        {

                        }
                        else
                        {

                            ExecSetup = SSISPackage.Executables.Add("STOCK:SQLTask");
                            SQLCommand = component.ToString();

                            TaskH = ExecSetup as TaskHost;
                            TaskH.Name = component.Replace("[", "").Replace("]", "").Replace(".", "_");
                            TaskH.Properties["SqlStatementSource"].SetValue(TaskH, String.Format("exec {0} ", component));
                            TaskH.Properties["Connection"].SetValue(TaskH, SSISPackage.Connections[0].ID);

                            batchExecuteSql.Add(ExecSetup);
                            //Link Executables
                            for (int ii = 0; ii < batchExecuteSql.Count; ii++)
                            {
                                if (batchExecuteSql.Count > 1)
                                {
                                    if (ii < batchExecuteSql.Count - 1)
                                    {
                                        Executable el1 = batchExecuteSql[batchExecuteSql.Count - 2];
                                        Executable el2 = batchExecuteSql[batchExecuteSql.Count - 1];
                                        PrecedenceConstraint prC1 = SSISPackage.PrecedenceConstraints.Add(el1, el2);
                                        el1 = null;
                                        el2 = null;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    Executes = SSISPackage.Executables;
                }

                writeSSISPackageToFile(procudureName, SSISPackage);
                PckResult = ExecutePackage(SSISPackage);

                return PckResult;
            }
            catch (Exception e)
            {
                var errorMsg = string.Format("Package name {0}{1}{2}", SSISPackage.Name, Environment.NewLine, e.Message);
                throw new BI4Exception("ERROR_1107", errorMsg, e.InnerException, "SSIS2017.CreateSSISPackageGroupSQLTaskAndExecute");
            }
        }

        /// <summary>
        /// Runs the package synchronously without passing in connections, variables, events,
        /// logging or a transaction. It then maps every error in Package.Errors and every top-level
        /// executable into a new result, and wraps any exception as ERROR_1106.
        /// </summary>
        private PackageExecutionResultInfo ExecutePackage(Microsoft.SqlServer.Dts.Runtime.Package Package)
        {
            PackageExecutionResultInfo PckResult = new PackageExecutionResultInfo();
            try
            {
                // The DTSExecResult is not checked; a failure shows up only through the errors
                // collected next.
                var PckRes = Package.Execute(null, null, null, null, null);
                if (Package.Errors.Count > 0)
                {
                    ErrorEnumerator ers = Package.Errors.GetEnumerator();
                    while (ers.MoveNext())
                    {
                        DtsError er = ers.Current;
                        PckResult.SSISExecErrors.Add(MapError(er, Package.Name));
                    }
                }

                var TKenum = Package.Executables.GetEnumerator();
                while (TKenum.MoveNext())
                {
                    // Each top-level executable is cast to TaskHost; the packages built in this
                    // class add only tasks, so every one of them is a TaskHost.
                    TaskHost th = (TaskHost)TKenum.Current;
                    PckResult.SSISTaskHosts.Add(MapTaskHost(th));
                }

                return PckResult;
            }
            catch (Exception e)
            {
                var errorMsg = string.Format("Package name {0}{1}{2}", Package.Name, Environment.NewLine, e.Message);
                throw new BI4Exception("ERROR_1106", errorMsg, e.InnerException, "SSIS2017.ExecutePackage");
            }
        }
        // Each SSIS version reads the run's errors and task hosts through its own ObjectMapper.
        protected virtual BI4DtsError MapError(DtsError error, string packageName) { return new ObjectMapper2017().GetBI4DtsError(error, packageName); }
        protected virtual Bi4TaskHost MapTaskHost(TaskHost taskHost) { return new ObjectMapper2017().GetBI4TaskHost(taskHost); }

        private Package CreateSSISPackageWithParam(RenveRex.Model.ProcessTarget ProcessTar, string procudureName, string moduleName, List<SSISPackage> tableName, string DWHServerName, string SSIDTargetDB, string InstancePath, string Param)
        {
            SSISApplication = new Application();
            Package pck = new Package();

            string SQLCommand = string.Empty;
            try
            {
                pck.Name = moduleName;
                pck.PackageType = DTSPackageType.DTSDesigner100;
                generateNewPackageConnectionOLEDB(DWHServerName, SSIDTargetDB, moduleName, pck, false);

                // Adds a user variable named by Param with an empty string value; the result
                // bindings below write to User::Output, which matches this variable only when
                // Param is "Output".
                pck.Variables.Add(Param, false, "User", SQLCommand);

                foreach (var item in tableName)
                {
                    Microsoft.SqlServer.Dts.Runtime.Executable exec = pck.Executables.Add("STOCK:SQLTask");
                    var th = exec as TaskHost;
                    th.Name = item.SQLText.ScriptName;
                    th.Description = "Execute SQL Task";
                    if (ProcessTar == Model.ProcessTarget.Stage)
                    {
                        // The inserted text is whatever ToString returns for item.SQLText here and
                        // for item itself in the DataWarehouse branch, with single quotes doubled
                        // and the whole value wrapped in quotes like the @TableList argument
                        // elsewhere.
                        th.Properties["SqlStatementSource"].SetValue(th, String.Format("DECLARE @Output nvarchar(4000); SET @Output=N'' EXEC {0} @TableList=N'''{1}''' , @Output=@Output SELECT @Output as Output", procudureName, Convert.ToString(item.SQLText).Replace("'", "''")));
                        th.Properties["Connection"].SetValue(th, pck.Connections[0].ID);
                        th.Properties["ResultSetType"].SetValue(th, ResultSetType.ResultSetType_SingleRow);
                    }
                    else if (ProcessTar == RenveRex.Model.ProcessTarget.DataWarehouse)
                    {
                        th.Properties["SqlStatementSource"].SetValue(th, String.Format("DECLARE @Output nvarchar(4000); SET @Output=N'' EXEC {0} @TableList=N'''{1}''' , @Output=@Output SELECT @Output as Output", procudureName, Convert.ToString(item).Replace("'", "''")));
                        th.Properties["Connection"].SetValue(th, pck.Connections[0].ID);
                        th.Properties["ResultSetType"].SetValue(th, ResultSetType.ResultSetType_SingleRow);
                    }
                    var exSQLTask = th.InnerObject as Microsoft.SqlServer.Dts.Tasks.ExecuteSQLTask.ExecuteSQLTask;
                    // Each task is new, so binding 0 is the one just added. Its ResultName, set to
                    // Param, must equal the selected column alias "Output" for the value to reach
                    // the variable.
                    exSQLTask.ResultSetBindings.Add();
                    var resultBinding2 = exSQLTask.ResultSetBindings.GetBinding(0);
                    resultBinding2.ResultName = Param;
                    resultBinding2.DtsVariableName = "User::Output";
                }
                Executables executables = pck.Executables;
                writeSSISPackageToFile(moduleName, pck);
                return pck;
            }
            catch (Exception e)
            {
                var errorMsg = string.Format("Package name {0}{1}{2}", moduleName, Environment.NewLine, e.Message);
                throw new BI4Exception("ERROR_1105", errorMsg, e.InnerException, "SSIS2017.CreateSSISPackageWithParam");
            }
        }

        /// <summary>
        /// Loads a package stored on the Integration Services server, points its first connection
        /// at the warehouse database, and runs it. The results of validation and execution are not
        /// checked, so the method returns true unless an exception occurs, which becomes
        /// ERROR_1102.
        /// </summary>
        private bool ExecutePackageFromServer(string PackagePathName, string DWHServerName, string SSIDTargetDB)
        {
            try
            {
                InitializePackage("PackageFromServer", DWHServerName, SSIDTargetDB, false, true);
                // This replaces the package InitializePackage just made; only its new
                // SSISApplication is kept.
                SSISPackage = SSISApplication.LoadFromDtsServer(PackagePathName, DWHServerName, null);
                if (SSISPackage.Connections.Count == 0)
                {
                    Connection = SSISPackage.Connections.Add("OLEDB");
                }
                else
                {
                    Connection = SSISPackage.Connections[0];
                }
                // Whatever connection the stored package had, the first one is overwritten to
                // target SSIDTargetDB on DWHServerName.
                Connection.ConnectionString = GetIntegrationServiceConnectionString(SSIDTargetDB, DWHServerName, false, true);

                var isvalid = SSISPackage.Validate(SSISPackage.Connections, null, null, null);
                if (isvalid != DTSExecResult.Success)
                { }

                // Makes sure the PackageRootPath\PackageRenveRexPath folder exists on the
                // configured Integration Services instance before the run, creating it under the
                // root if it is missing.
                if (!SSISApplication.FolderExistsOnDtsServer(Path.Combine(PackageRootPath, PackageRenveRexPath), Instance.IntegrationService.ServerInstanceName))
                {
                    SSISApplication.CreateFolderOnDtsServer(PackageRootPath, PackageRenveRexPath, Instance.IntegrationService.ServerInstanceName);
                }

                DTSExecResult executeOk;
                executeOk = SSISPackage.Execute(null, null, null, null, null);
                if (executeOk != DTSExecResult.Success)
                {
                }
            }
            catch (Exception e)
            {
                var errorMsg = string.Format("Package name {0}{1}{2}", SSISPackage.Name, Environment.NewLine, e.Message);
                throw new BI4Exception("ERROR_1102", errorMsg, e.InnerException, "SSIS2017.ExecutePackageFromServer");
            }
            return true;
        }
        /// <summary>
        /// Lists the package infos stored in the PackageRootPath\PackageRenveRexPath folder on the
        /// given server, wrapping failures as ERROR_1103.
        /// </summary>
        private PackageInfos LoadPackagesFromServer(string SSISServerName)
        {
            try
            {
                var application = new Application();
                return application.GetDtsServerPackageInfos(Path.Combine(PackageRootPath, PackageRenveRexPath), SSISServerName);
            }
            catch (Exception e)
            {
                var errorMsg = string.Format("Package name {0}{1}{2}", SSISPackage.Name, Environment.NewLine, e.Message);
                throw new BI4Exception("ERROR_1103", errorMsg, e.InnerException, "SSIS2017.LoadPackagesFromServer");
            }
        }

        /// <summary>
        /// Wraps each package file in an Execute Package Task inside a new parent package, chaining
        /// the tasks within each module, then saves the parent under packageName and runs it. The
        /// result replaces PckExecResult and is returned.
        /// </summary>
        public override PackageExecutionResultInfo LoadPackageFromFilesAndExecute(List<SSISModule> _ModulePackages, string DWHServerName, string SSIsTargetDB, string InstancePath, string packageName)
        {

            try
            {
                Package newPack = new Package();
                string fileName = string.Empty;
                string pName = packageName;

                InitializePackage(pName, DWHServerName, SSIsTargetDB, false, true);
                foreach (var module in _ModulePackages)
                {
                    var batchExecutePackage = new List<Executable>();
                    foreach (var item in module.Modules)
                    {
                        fileName = item.ToString();
                        // Each child package loaded here replaces SSISPackage, so after the loop
                        // it holds the last child, and that is the package Dispose releases.
                        if ((SSISPackage = SSISApplication.LoadPackage(item, null)) != null)
                        {
                            string module_Name = SSISPackage.Name;
                            string module_Description = SSISPackage.Description;
                            string module_ConnectionName = SSISPackage.Connections.Count > 0 ? SSISPackage.Connections[0].ID : string.Empty;

                            Connection = newPack.Connections.Add("FILE");
                            Connection.ConnectionString = item;

                            int le = item.LastIndexOf("\\");
                            fileName = item.Substring(le + 1);

                            ExecSetup = newPack.Executables.Add("STOCK:ExecutePackageTask");
                            TaskH = ExecSetup as TaskHost;
                            TaskH.Name = module_Name;
                            TaskH.Properties["Connection"].SetValue(TaskH, Connection.ID);

                            // TaskH is the Executable just added, so the chaining below links
                            // Execute Package Tasks in file order.
                            batchExecutePackage.Add(TaskH);
                            //Link Executables
                            for (int ii = 0; ii < batchExecutePackage.Count; ii++)
                            {
                                if (batchExecutePackage.Count > 1)
                                {
                                    if (ii < batchExecutePackage.Count - 1)
                                    {
                                        Executable executable1 = batchExecutePackage[batchExecutePackage.Count - 2];
                                        Executable executable2 = batchExecutePackage[batchExecutePackage.Count - 1];
                                        PrecedenceConstraint precedenceConstraint = newPack.PrecedenceConstraints.Add(executable1, executable2);
                                        executable1 = null;
                                        executable2 = null;
                                        break;
                                    }
                                }
                            }




                        }
                    }
                }
                Executes = newPack.Executables;
                writeSSISPackageToFile(packageName, newPack);
                PckExecResult = ExecutePackage(newPack);
            }
            catch (Exception e)
            {
                var errorMsg = string.Format("Package name {0}{1}{2}", packageName, Environment.NewLine, e.Message);
                throw new BI4Exception("ERROR_1101", errorMsg, e.InnerException, "SSIS2017.LoadPackageFromFilesAndExecute");
            }

            return PckExecResult;
        }
        /// <summary>
        /// Runs one package file from the instance folder through a wrapper package holding a
        /// single Execute Package Task. The wrapper and InitializePackage both take their name from
        /// SubstringExecutionStepName of the step's script name; failures become ERROR_1104 with
        /// the step's SqlText in the message.
        /// </summary>
        public override PackageExecutionResultInfo LoadPackageFromFileAndExecute(ProcessExecutionStep execStep, string SQLDWHInstanceName, string DWHDatabaseName, string InstancePath)
        {
            try
            {
                Package newPack = new Package();
                // The path comes from Instance.InstancePath and the step name, so "Inst" and
                // "Load.dtsx" give "Inst\Load.dtsx".
                string _packageName = Path.Combine(Instance.InstancePath, execStep.Name);
                var packageType = SubstringExecutionStepName(execStep.SqlText.ScriptName);
                InitializePackage(packageType, SQLDWHInstanceName, DWHDatabaseName, false, true);

                if ((SSISPackage = SSISApplication.LoadPackage(_packageName, null)) != null)
                {
                    string module_Name = SSISPackage.Name;
                    string module_Description = SSISPackage.Description;
                    string module_ConnectionName = SSISPackage.Connections.Count > 0 ? SSISPackage.Connections[0].ID : string.Empty;


                    newPack.Name = packageType;
                    Connection = newPack.Connections.Add("FILE");
                    Connection.ConnectionString = _packageName;
                    Microsoft.SqlServer.Dts.Runtime.Executable exec = newPack.Executables.Add("STOCK:ExecutePackageTask");
                    TaskHost th = exec as TaskHost;
                    th.Name = module_Name;
                    th.Properties["Connection"].SetValue(th, Connection.ID);
                }
                writeSSISPackageToFile(newPack.Name, newPack);
                PckExecResult = ExecutePackage(newPack);
            }
            catch (Exception e)
            {
                var errorMsg = string.Format("Package name {0}{1}{2}", execStep.SqlText, Environment.NewLine, e.Message);
                throw new BI4Exception("ERROR_1104", errorMsg, e.InnerException, "SSIS2017.LoadPackageFromFileAndExecute");
            }

            return PckExecResult;
        }

        /// <summary>
        /// Sets the package type and adds an MSOLAP100 or OLE DB connection named
        /// "{server}_{database}" to the given package; it always returns true.
        /// </summary>
        private bool generateNewPackageConnectionOLEDB(string DWHServerName, string SSIDTargetDB, string pckName, Package pck, bool isSSAS)
        {
            pck.PackageType = DTSPackageType.DTSDesigner100;
            Microsoft.SqlServer.Dts.Runtime.ConnectionManager cm = pck.Connections.Add(isSSAS ? "MSOLAP100" : "OLEDB");

            cm.ConnectionString = GetIntegrationServiceConnectionString(SSIDTargetDB, DWHServerName, isSSAS, true);
            cm.Name = string.Format("{0}_{1}", DWHServerName, SSIDTargetDB);

            return true;
        }

        /// <summary>
        /// Saves the package to a temporary .dtsx file, reads it back into memory, deletes the
        /// file, then encrypts the XML text with FileCrypt and writes it compressed as a .BI4AXssis
        /// file. Any exception is caught: the temporary file is removed and the caller continues
        /// without an error.
        /// </summary>
        private void writeSSISPackageToFile(string moduleName, Package package)
        {
            // IsSSISEditPFEnabled selects the "Custom" folder, whose files go one level further
            // down by the selected plan's PlanId.
            var moduleType = Instance.IsSSISEditPFEnabled ? "Custom" : "RenveRex";
            var pkg = moduleType == "Custom" ? Instance.SelectedProcessExecutionSSISPlan.PlanId : string.Empty;

            // Files go to InstancePath\0 Setup\SSIS\RenveRex, or to InstancePath\0
            // Setup\SSIS\Custom\<PlanId>. For example, "Load_01_MergePartitions" ends up as
            // Load_01_MergePartitions.BI4AXssis there.
            var SetupPath = Path.Combine(Instance.InstancePath, "0 Setup", "SSIS", moduleType);
            var pkgSetupPath = string.IsNullOrEmpty(pkg) ? SetupPath : Path.Combine(SetupPath, Instance.SelectedProcessExecutionSSISPlan.PlanId);
            // fullPatffh is the temporary plain .dtsx; fullPath is the final encrypted file. Both
            // use the same base name.
            var fullPatffh = string.Format("{0}\\{1}.{2}", pkgSetupPath, moduleName, "dtsx");
            var fullPath = string.Format("{0}\\{1}.{2}", pkgSetupPath, moduleName, "BI4AXssis");
            try
            {
                if (!Directory.Exists(pkgSetupPath))
                {
                    Directory.CreateDirectory(pkgSetupPath);
                }
                SSISApplication.SaveToXml(fullPatffh, package, null);

                //Encrypt and compress file
                XmlDocument xmlDoc = new XmlDocument();
                // The XML is loaded into memory before the temporary file is deleted, so only the
                // encrypted copy stays on disk.
                xmlDoc.Load(fullPatffh);

                if (File.Exists(fullPatffh))
                {
                    File.Delete(fullPatffh);
                }

                // Only the exact text <?xml version="1.0"?> at the very start is removed; a
                // declaration that also carries an encoding attribute does not match and stays in
                // the text.
                var checkSsisPackageText = xmlDoc.InnerXml;
                var xmlinitTagText = "<?xml version=\"1.0\"?>";
                var findIndexOfTag = checkSsisPackageText.IndexOf(xmlinitTagText);
                if (findIndexOfTag == 0)
                {
                    checkSsisPackageText = checkSsisPackageText.Replace(xmlinitTagText, "");
                }

                // A null or empty result from encryption, or a false return from
                // CompressEncryptedData, raises an exception that the catch below handles.
                var Data = FileCrypt.Encrypt(checkSsisPackageText);

                if (String.IsNullOrEmpty(Data))
                {
                    throw new Exception("Cannot save package");
                }

                if (!FileXmlSerializer.CompressEncryptedData(Path.Combine(fullPath), Data))
                {
                    throw new Exception("Cannot save package");
                }
            }
            catch (Exception)
            {
                // Only the temporary .dtsx is cleaned up here; the error itself is not passed on.
                if (File.Exists(fullPatffh))
                {
                    File.Delete(fullPatffh);
                }
            }
        }

        /// <summary>
        /// Returns true when a new Application exposes a non-null ConnectionInfos collection.
        /// Exceptions raised while creating the runtime objects are not caught here and reach the
        /// caller.
        /// </summary>
        public override bool CheckAssemblyVersion()
        {
            SSISApplication = new Application();
            ConnectionInfos dbConns = SSISApplication.ConnectionInfos;

            if (dbConns == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only the package currently held in SSISPackage is disposed, that is, the last one built
        /// or loaded; SSISApplication is just dropped.
        /// </summary>
        public override void Dispose()
        {
            if (SSISPackage != null)
            {
                SSISPackage.Dispose();
            }
            if (SSISApplication != null)
            {
                SSISApplication = null;
            }
        }
    }
}
