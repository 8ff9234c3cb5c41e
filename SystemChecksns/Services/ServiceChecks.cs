/*
 * Runs a fixed sequence of prerequisite checks, one per call to MoveToNext: SQL Server, Analysis
 * and Agent services, the OS version, the .NET Framework release, and the SMO and AMO assemblies.
 * ServiceChecks keeps a step counter and stores each result in a property that callers read
 * between calls. SqlServiceInstances queries the Windows service list, counts the matching
 * services as installed, running or express, and derives a group status. From that group status it
 * derives a check status and a message. ServiceChecks then puts a summary line from MessageService
 * in front of that message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ServiceProcess;
using System.Management;
using SystemChecksns.Resource;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using System.Reflection;

namespace SystemChecksns.Services
{
    /// <summary>
    /// Holds the result of each check in its own property, filled in as the step counter advances.
    /// </summary>
    public class ServiceChecks
    {
        /// <summary>
        /// Shared by the OS-version and .NET checks; each of those steps assigns a new object, so
        /// the OS result is replaced when the .NET step runs.
        /// </summary>
        private FrameWork _FrameWork;

        /// <summary>
        /// Null until the first MoveToNext call, and that null test is how the first call is
        /// recognised.
        /// </summary>
        private SqlServiceInstances serverInstances;
        private SqlServiceInstances analysisInstances;
        private SqlServiceInstances agentInstances;
        private SqlServiceInstances smoInstances;
        private SqlServiceInstances amoInstances;
        /// <summary>
        /// Selects which MessageService method setMessages calls, so it must be assigned just
        /// before each setMessages call.
        /// </summary>
        private MessageType getMessage;

        /// <summary>
        /// Machine whose services are queried; it is passed to every SqlServiceInstances created
        /// here.
        /// </summary>
        private string pcName = "";
        public ServiceChecks(string pcName)
        {
            // A null, empty or whitespace-only name falls back to the local machine name, so
            // pcName is never blank afterwards.
            this.pcName = pcName;
            if (string.IsNullOrWhiteSpace(pcName))
            {
                this.pcName = Environment.MachineName;
            }
        }

        public FrameWork FrameWork
        {
            get { return _FrameWork; }
            set { _FrameWork = value; }
        }

        public SqlServiceInstances ServerInstances
        {
            get { return serverInstances; }
            set { serverInstances = value; }
        }

        public SqlServiceInstances AnalysisInstances
        {
            get { return analysisInstances; }
            set { analysisInstances = value; }
        }
        public SqlServiceInstances AgentInstances
        {
            get { return agentInstances; }
            set { agentInstances = value; }
        }

        public SqlServiceInstances SmoInstances
        {
            get { return smoInstances; }
            set { smoInstances = value; }
        }

        public SqlServiceInstances AmoInstances
        {
            get { return amoInstances; }
            set { amoInstances = value; }
        }


        /// <summary>
        /// Index of the next check; 1 to 6 select a check, 7 and -1 match no branch, so later calls
        /// do nothing.
        /// </summary>
        private int step = 0;
        /// <summary>
        /// Advances one check per call, so callers read the matching property after each call.
        /// </summary>
        public void MoveToNext()
        {
            if (serverInstances == null)
            {
                serverInstances = new SqlServiceInstances(ServiceInstance.SQLServer, pcName);
                // When no full SQL Server instance is found, the Analysis and Agent results are
                // filled in now, and the sequence stops here by setting step to -1.
                if (serverInstances.GroupStatus == InstancesStatus.NotInstalled || serverInstances.GroupStatus == InstancesStatus.Express)
                {
                    // The null checks avoid replacing Analysis or Agent results that a caller has
                    // already set through the public setters.
                    if (analysisInstances == null)
                    {
                        analysisInstances = new SqlServiceInstances(ServiceInstance.SQLAnalysis, pcName);
                        getMessage = MessageService.GetAnalysisMessage;
                        analysisInstances.Message.Insert(0, setMessages(ref analysisInstances) + "\n");
                    }
                    if (agentInstances == null)
                    {
                        agentInstances = new SqlServiceInstances(ServiceInstance.SQLAgent, pcName);
                        getMessage = MessageService.GetAgentMessage;
                        agentInstances.Message.Insert(0, setMessages(ref agentInstances) + "\n");
                    }
                    // Overrides whatever getSituation chose: for example, an Agent group that is
                    // not installed would be Error, but in this path it becomes Warning.
                    serverInstances.Status = analysisInstances.Status = agentInstances.Status = PrerequisiteCheckStatus.Warning;
                    step = -1;
                } else
                {
                    // Moves from 0 to 1 so the next call runs the Analysis check.
                    step++;
                }
                // Inserted at position 0 so the summary line comes before any instance list that
                // getSituation appended.
                serverInstances.Message.Insert(0, MessageService.GetServerMessage((int)serverInstances.GroupStatus) + "\n\n");
                // The test looks for nameSQL, but only the quoted form is replaced, with the first
                // service whose status is Installed, or "service name" if there is none.
                if (serverInstances.Message.ToString().Contains("nameSQL")) serverInstances.Message = serverInstances.Message.Replace("\"nameSQL\"", serverInstances.GetOnlyInstalledDisplayName());
            } else if (step == 1)
            {
                // Always builds a new result, replacing any Analysis result set through the
                // property.
                analysisInstances = new SqlServiceInstances(ServiceInstance.SQLAnalysis, pcName);
                getMessage = MessageService.GetAnalysisMessage;
                // setMessages reads the analysisInstances field, so that field must be assigned
                // before this call; agentInstances is still null at this point, so the
                // Agent-dependent branches cannot match.
                analysisInstances.Message.Insert(0, setMessages(ref analysisInstances) + "\n");
                if (analysisInstances.Message.ToString().Contains("nameSQL")) analysisInstances.Message = analysisInstances.Message.Replace("\"nameSQL\"", analysisInstances.GetOnlyInstalledDisplayName());
                step++;
            } else if (step == 2)
            {
                // At this point both the Analysis and Agent fields are set, so setMessages can
                // pick its combined messages 4 or 6.
                agentInstances = new SqlServiceInstances(ServiceInstance.SQLAgent, pcName);
                getMessage = MessageService.GetAgentMessage;
                agentInstances.Message.Insert(0, setMessages(ref agentInstances) + "\n");
                if (agentInstances.Message.ToString().Contains("nameSQL")) agentInstances.Message = agentInstances.Message.Replace("\"nameSQL\"", agentInstances.GetOnlyInstalledDisplayName());
                step++;
            } else if (step == 3)
            {

                FrameWork = new SystemChecksns.FrameWork();
                try
                {
                    // Compares the version that Environment reports against 6.1; an equal or
                    // higher version passes.
                    if (Environment.OSVersion.Version >= new Version(6,1))
                    {
                        FrameWork.Status = PrerequisiteCheckStatus.Ok;
                        FrameWork.Message.Insert(0, "You have running Windows ver: '" + Environment.OSVersion.Version + "'\n");
                    }
                    else
                    {
                        FrameWork.Status = PrerequisiteCheckStatus.Error;
                        FrameWork.Message.Insert(0, "This program requires at least Windows 8.1 or Windows Server 2008R2\n");
                    }

                }
                catch (Exception ex)
                {
                    FrameWork.Message.Insert(0, "This program requires at least Windows 8.1 or Windows Server 2008R2\n");
                    FrameWork.Status = PrerequisiteCheckStatus.Error;

                }

                step++;
            } else if (step == 4)
            {
                FrameWork = new SystemChecksns.FrameWork();

                try
                {
                    // Reads the 32-bit registry view. If the subkey is missing, OpenSubKey returns
                    // null, and the GetValue call then throws into the catch.
                    using (RegistryKey regKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey("SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v4\\Full\\"))
                    {
                        // Convert.ToInt32 of a missing Release value gives 0, which falls below
                        // every threshold in CheckFWVersion.
                        var releaseKey = Convert.ToInt32(regKey.GetValue("Release"));
                        // A Release value of 461308 or higher is treated as 4.7.1 or later; any
                        // lower value is an Error, with a message naming the detected version.
                        if (releaseKey >= 461308)
                        {
                            FrameWork.Status = PrerequisiteCheckStatus.Ok;
                            FrameWork.Message.Insert(0, ".NET Framework 4.7.1 are installed! \n");
                        }
                        else
                        {
                            var vers = CheckFWVersion(releaseKey);
                            FrameWork.Status = PrerequisiteCheckStatus.Error;
                            FrameWork.Message.Insert(0, vers);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Replaces the whole message, not just inserting into it, so any text already
                    // in Message is dropped.
                    FrameWork.Message = new StringBuilder(".NET Framework 4.7.1 must be installed");
                    FrameWork.Status = PrerequisiteCheckStatus.Error;
                }

                step++;
            } else if (step == 5)
            {
                // The parameterless constructor starts with status Ok, so every branch below that
                // does not set a status leaves it Ok.
                smoInstances = new SqlServiceInstances();
                AssemblyName smoName = new System.Reflection.AssemblyName("Microsoft.SqlServer.Smo, Version=12.0.0.0, Culture=neutral, PublicKeyToken=89845dcd8080cc91");
                try
                {
                    // Registry.GetValue returns null when the key or value is absent, which leads
                    // to the else branch. A value that Version.Parse cannot read throws into the
                    // catch.
                    var vers = (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Microsoft SQL Server\SharedManagementObjects\CurrentVersion", "Version", null);
                    if (!string.IsNullOrEmpty(vers))
                    {
                        Version currentVers = Version.Parse(vers);
                        if (currentVers.Major <= 14)
                        {
                            // Assembly.Load throws if the assembly cannot be found, and that
                            // exception sends the check to the file-based fallback.
                            Assembly asm = Assembly.Load(smoName);
                            smoInstances.Status = PrerequisiteCheckStatus.Ok;
                            smoInstances.Message.Insert(0, String.Format("Shared Management Objects {0} are installed! \n", smoName.Version));
                        } else
                        {
                            smoInstances.Message.Insert(0, String.Format("Shared Management Objects {0} are installed! \n", vers));
                        }

                    } else
                    {
                        Assembly asm = Assembly.Load(smoName);
                        smoInstances.Status = PrerequisiteCheckStatus.Ok;
                        smoInstances.Message.Insert(0, "Shared Management Objects 12.0.0 are installed! \n");
                    }
                 
                   

                } catch (Exception ex)
                {
                    // The fallback looks for the DLL under the SQL Server SDK folders and sets the
                    // status and message itself.
                    checkCorrectAssemblyVersion(smoInstances, smoName);
                }

             
                step++;
            } else if (step == 6)
            {
                // Same pattern as the SMO step, but without a registry probe: a failed load goes
                // straight to the SDK file check.
                amoInstances = new SqlServiceInstances();
                AssemblyName amoName = new System.Reflection.AssemblyName("Microsoft.AnalysisServices, Version=12.0.0.0, Culture=neutral, PublicKeyToken=89845dcd8080cc91");
                try
                {
                    Assembly asm = Assembly.Load(amoName);
                    amoInstances.Status = PrerequisiteCheckStatus.Ok;
                    amoInstances.Message.Insert(0, "Analysis Management Objects 12.0.0 are installed! \n");

                } catch (Exception ex)
                {
                    checkCorrectAssemblyVersion(amoInstances, amoName);
                }

          
               

                step++;
            }

        }




        /// <summary>
        /// Walks the thresholds from highest to lowest and returns at the first one that releaseKey
        /// reaches. For example, 394802 yields the base text plus "You have installed ver:
        /// '4.6.2'". A value below 378389, such as 0, returns only the base text.
        /// </summary>
        private static string CheckFWVersion(int releaseKey)
        {
            var notFrWSignal = "RenveRex needs .NET Framework 4.7.1 or above!";
            var userHasVer = "You have installed";
            if (releaseKey >= 461308)
            {
                return @"4.7.1 or later";
            }
            else if (releaseKey >= 460798)
            {
                return String.Format(notFrWSignal + " " + userHasVer + " ver: '" + "{0}'", "4.7.0");
            }
            else if (releaseKey >= 394802)
            {
                return String.Format(notFrWSignal + " " + userHasVer + " ver: '" + "{0}'", "4.6.2");
            }
            else if (releaseKey >= 394254)
            {
                return String.Format(notFrWSignal + " " + userHasVer + " ver: '" + "{0}'", "4.6.1");
            }
            else if (releaseKey >= 393295)
            {
                return String.Format(notFrWSignal + " " + userHasVer + " ver: '" + "{0}'", "4.6");
            }
            else if (releaseKey >= 379893)
            {
                return String.Format(notFrWSignal + " " + userHasVer + " ver: '" + "{0}'", "4.5.2");
            }
            else if (releaseKey >= 378675)
            {
                return String.Format(notFrWSignal + " " + userHasVer + " ver: '" + "{0}'", "4.5.1");
            }
            else if (releaseKey >= 378389)
            {
                return String.Format(notFrWSignal + " " + userHasVer + " ver: '" + "{0}'", "4.5");
            }

            return notFrWSignal;
        }

        private void checkCorrectAssemblyVersion(SqlServiceInstances _instance,  AssemblyName _asmName)
        {
            if (CorrectAssemblyVersion(true, _asmName) || CorrectAssemblyVersion(false, _asmName))
            {
                _instance.Status = PrerequisiteCheckStatus.Ok;
                _instance.Message.Insert(0, _asmName.Name + " " + _asmName.Version.Major + " are installed! \n");
            }
            else
            {
                _instance.Status = PrerequisiteCheckStatus.Error;
                _instance.Message.Insert(0, _asmName.Name + " " + _asmName.Version.Major + " not installed! \n");
            }
        }

        public bool CorrectAssemblyVersion(bool x86, AssemblyName _asmName)
        {
            Environment.SpecialFolder specialFolder;
            specialFolder = (x86) ? Environment.SpecialFolder.ProgramFilesX86 : Environment.SpecialFolder.ProgramFiles;
            var path = Environment.GetFolderPath(specialFolder) + @"\Microsoft SQL Server\" + _asmName.Version.Major + @"0\SDK\Assemblies\" + _asmName.Name + ".dll";
            if (System.IO.File.Exists(path))
            {
                var VersionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(path);
                if (VersionInfo.FileMajorPart >= _asmName.Version.Major) return true;

            }
            return false;
        }

        /// <summary>
        /// Picks which message number to request from getMessage. The two combined cases (4 and 6)
        /// apply only when the server has instances and both Analysis and Agent are not installed.
        /// Otherwise the instance's own group status is used as the number.
        /// </summary>
        private StringBuilder setMessages(ref SqlServiceInstances instance)
        {
            StringBuilder message = new StringBuilder();
            // serverInstances must already be set, so this is only called after the SQL Server
            // step has created it.
            if (serverInstances.GroupStatus == InstancesStatus.Express || serverInstances.GroupStatus == InstancesStatus.NotInstalled)
            {
                message.Append(getMessage(((int)instance.GroupStatus)) + "\n");
            } else if (serverInstances.GroupStatus == InstancesStatus.OneInstalledNotRunning && analysisInstances.GroupStatus == InstancesStatus.NotInstalled && agentInstances != null && agentInstances.GroupStatus == InstancesStatus.NotInstalled)
            {
                message.Append(getMessage(4) + "\n");
            } else if ((serverInstances.GroupStatus == InstancesStatus.MultipleInstalledRunning || serverInstances.GroupStatus == InstancesStatus.MutlipleInstalledNotRunning) && analysisInstances.GroupStatus == InstancesStatus.NotInstalled && agentInstances != null && agentInstances.GroupStatus == InstancesStatus.NotInstalled)
            {
                message.Append(getMessage(6) + "\n");
            } else {
                message.Append(getMessage(((int)instance.GroupStatus)) + "\n");
            }
            return message;
        }

        /// <summary>
        /// Signature shared by the MessageService getters that getMessage points to.
        /// </summary>
        private delegate string MessageType(int status);
    }

    /// <summary>
    /// Collects the services of one SQL service type on one machine, counting them as installed,
    /// running or express, and keeps a check status and message built from those counts.
    /// </summary>
    public class SqlServiceInstances
    {
        private PrerequisiteCheckStatus status;
        private StringBuilder message;
        private List<SqlService> instances = new List<SqlService>();

        /// <summary>
        /// runningCount only grows together with installedCount, so it can never exceed
        /// installedCount.
        /// </summary>
        private int installedCount = 0;
        private int runningCount = 0;
        private int expressCount = 0;
        private InstancesStatus groupStatus;

        private ServiceInstance sqlServiceType;

        public PrerequisiteCheckStatus Status
        {
            get { return status; }
            set { status = value; }
        }

        public StringBuilder Message
        {
            get { return message; }
            set { message = value; }
        }

        public List<SqlService> Instances
        {
            get { return instances; }
        }

        public InstancesStatus GroupStatus
        {
            get { return groupStatus; }
        }



        public SqlServiceInstances()
        {
            message = new StringBuilder();
            this.status = PrerequisiteCheckStatus.Ok;
        }

        /// <summary>
        /// Runs the service search at once, so the counts, group status, status and message are
        /// ready when the constructor returns.
        /// </summary>
        public SqlServiceInstances(ServiceInstance instanceType, string pcName)
        {
            sqlServiceType = instanceType;
            message = new StringBuilder();
            SearchForInstances(pcName);
        }

        /// <summary>
        /// Any exception, such as an unreachable machine or a failed WMI query, is swallowed. The
        /// counts then keep what was reached, and groupStatus and status keep their earlier values.
        /// </summary>
        private void SearchForInstances(string pcName = "")
        {
            try
            {

                // Narrows the service list to those whose display name contains "sql", ignoring
                // case.
                var sqlServices = ServiceController.GetServices(pcName).Where(x => x.DisplayName.ToLower().Contains("sql"));
                var sqlService = new SqlService(sqlServiceType);
                // The type's DisplayName is split on commas: part 0 is used as a regex pattern,
                // part 1 as an exact service name. Fewer than two parts throws, and the exception
                // is swallowed above.
                var serviceNames = sqlService.DisplayName.Split(',');
                var services = sqlServices.Where(controller =>
                {

                    // The pattern is matched against the lowercased display name up to the first
                    // '(' only, so an instance suffix such as "(NAME)" does not affect the match.
                    return (Regex.IsMatch(controller.DisplayName.Split('(')[0].Trim().ToLower(), serviceNames[0], RegexOptions.IgnoreCase)
                    || controller.ServiceName == serviceNames[1]
                );
                });

                foreach (var s in services)
                {
                    sqlService = new SqlService(sqlServiceType);
                    // A service whose display name contains "express" counts only toward
                    // expressCount. It is never queried for its account and never counts as
                    // running.
                    if (!s.DisplayName.ToLower().Contains("express"))
                    {
                        installedCount++;
                        sqlService.Status = ServiceStatus.Installed;
                        sqlService.FullServiceDisplayName = s.DisplayName;
                        // Backslashes and single quotes in the service name are escaped so that
                        // the WQL string literal stays intact.
                        var query = new SelectQuery(
                                               String.Format("SELECT StartName,Name FROM Win32_Service where name = '{0}'", s.ServiceName.Replace("\\", "\\\\").Replace("'", "\\'")));
                        using (var searcher = new ManagementObjectSearcher(query))
                        {
                            foreach (ManagementObject service in searcher.Get())
                            {
                                // If several rows come back, the last StartName read wins.
                                sqlService.StartUser = (service["StartName"]).ToString();
                            }

                        }
                        if (s.Status.Equals(ServiceControllerStatus.Running))
                        {
                            sqlService.Status = ServiceStatus.Running;
                            runningCount++;
                        }
                    }
                    else
                    {
                        expressCount++;
                        sqlService.Status = ServiceStatus.Express;
                    }
                    instances.Add(sqlService);
                }
                setGroupStatus();
                getSituation();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Maps the group status to a check status and appends instance lists where there are
        /// several. The Express group has no case, so status keeps its earlier value.
        /// </summary>
        private void getSituation()
        {
            switch (groupStatus)
            {
                // Lists running instances first, then installed ones. Because running services
                // carry status Running rather than Installed, the second list only contains the
                // stopped services.
                case InstancesStatus.MultipleInstalledRunning:
                    status = PrerequisiteCheckStatus.Warning;
                    List<SqlService> ls;
                    ls = GetAllRunningInstances();
                    if (ls != null) if (ls.Count > 0)
                        {
                            message.AppendLine("Running instances:");
                            foreach (var i in ls)
                            {
                                message.AppendLine(i.FullServiceDisplayName);
                            }
                            message.AppendLine("");
                        }
                    ls = GetAllInstalledInstances();
                    if (ls != null) if (ls.Count > 0)
                        {
                            message.AppendLine("Installed instances:");
                            foreach (var i in ls)
                            {
                                message.AppendLine(i.FullServiceDisplayName);
                            }
                        }
                    break;

                case InstancesStatus.MutlipleInstalledNotRunning:
                    // A stopped SQL Server or Analysis service is only a Warning; for any other
                    // type, including Agent, it is an Error.
                    if (sqlServiceType == ServiceInstance.SQLServer || sqlServiceType == ServiceInstance.SQLAnalysis)
                    {
                        status = PrerequisiteCheckStatus.Warning;
                    }
                    else
                    {
                        status = PrerequisiteCheckStatus.Error;
                    }

                    foreach (var i in GetAllInstalledInstances())
                    {
                        message.AppendLine(i.FullServiceDisplayName);
                    }
                    break;
                case InstancesStatus.OneInstalledNotRunning:
                    if (sqlServiceType == ServiceInstance.SQLServer || sqlServiceType == ServiceInstance.SQLAnalysis)
                    {
                        status = PrerequisiteCheckStatus.Warning;
                    }
                    else
                    {
                        status = PrerequisiteCheckStatus.Error;
                    }
                    break;
                case InstancesStatus.OneInstalledRunning:
                    status = PrerequisiteCheckStatus.Ok;
                    break;
                case InstancesStatus.NotInstalled:
                    if (sqlServiceType == ServiceInstance.SQLServer || sqlServiceType == ServiceInstance.SQLAnalysis)
                    {
                        status = PrerequisiteCheckStatus.Warning;
                    }
                    else
                    {
                        status = PrerequisiteCheckStatus.Error;
                    }
                    break;
            }

        }

        /// <summary>
        /// Checked in order, so the first match wins. Example: two installed and none running gives
        /// MutlipleInstalledNotRunning. With no services found at all, expressCount is 0, so the
        /// result is NotInstalled.
        /// </summary>
        private void setGroupStatus()
        {
            if (IsOnlyExpress())
            {
                groupStatus = InstancesStatus.Express;
            }
            else if (installedCount == 0 && !IsOnlyExpress())
            {
                groupStatus = InstancesStatus.NotInstalled;
            }
            else if (installedCount == 1 && runningCount == 0)
            {
                groupStatus = InstancesStatus.OneInstalledNotRunning;
            }
            else if (installedCount == 1 && runningCount == 1)
            {
                groupStatus = InstancesStatus.OneInstalledRunning;
            }
            else if (installedCount > 1 && runningCount == 0)
            {
                groupStatus = InstancesStatus.MutlipleInstalledNotRunning;
            }
            else if (installedCount > 1 && runningCount > 0)
            {
                groupStatus = InstancesStatus.MultipleInstalledRunning;
            }
        }

        public bool isAnyRunning()
        {
            if (runningCount > 0)
            {
                return true;
            }
            return false;
        }

        public bool isAnyInstalled()
        {
            if (installedCount > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Where never returns null, so this always returns a list, possibly empty.
        /// </summary>
        public List<SqlService> GetAllRunningInstances()
        {
            var i = instances.Where(x => x.Status == ServiceStatus.Running);
            if (i != null)
            {
                return i.ToList();
            }
            return null;
        }

        /// <summary>
        /// Returns the first service whose status is exactly Installed, so running ones are
        /// skipped; returns "service name" when there is none.
        /// </summary>
        public string GetOnlyInstalledDisplayName()
        {
            var i = instances.Where(x => x.Status == ServiceStatus.Installed).FirstOrDefault();
            if (i != null)
            {
                return i.FullServiceDisplayName;
            }
            return "service name";
        }

        /// <summary>
        /// Excludes both running and express entries, because each entry holds only one status.
        /// </summary>
        public List<SqlService> GetAllInstalledInstances()
        {
            var i = instances.Where(x => x.Status == ServiceStatus.Installed);
            if (i != null)
            {
                return i.ToList();
            }
            return null;
        }
        public int InstalledCount
        {
            get
            {
                return this.installedCount;
            }
        }
        public int RunningCount
        {
            get
            {
                return this.runningCount;
            }
        }


        /// <summary>
        /// True only when express services were found and no other matching service was.
        /// </summary>
        public bool IsOnlyExpress()
        {
            if (expressCount > 0 && installedCount == 0)
            {
                return true;
            }
            return false;
        }
    }
}
