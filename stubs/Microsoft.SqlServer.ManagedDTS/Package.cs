// Stand-in for Microsoft.SqlServer.ManagedDTS: the package, its saved form (a plain .dtsx) and Application,
// which loads and saves packages. The SSIS engine and the SSIS service (DtsServer) are hosts: not rebuilt.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.SqlServer.Dts.Runtime
{
    public class Package : DtsContainer
    {
        public Package() { VariableDispenser = new VariableDispenser(Variables); }

        public DTSPackageType PackageType { get; set; }
        public Executables Executables { get; } = new Executables();
        public Connections Connections { get; } = new Connections();
        public Variables Variables { get; } = new Variables();
        public PrecedenceConstraints PrecedenceConstraints { get; } = new PrecedenceConstraints();
        public VariableDispenser VariableDispenser { get; }
        public DtsErrors Errors { get; } = new DtsErrors();

        /// <summary>
        /// This Validate ignores its arguments and only checks that every task host has a creation
        /// name, so it succeeds for almost any package. The real Validate runs each task's and each
        /// connection manager's own validation.
        /// </summary>
        public DTSExecResult Validate(Connections connections, Variables variables, object events, object log)
        {
            return Executables.OfType<TaskHost>().All(t => t.CreationName != null) ? DTSExecResult.Success : DTSExecResult.Failure;
        }

        /// <summary>
        /// The SSIS engine is not part of this stand-in: no task runs. Each task host is stamped with the
        /// run's times and a failure, and the package reports one error per task saying so.
        /// </summary>
        public DTSExecResult Execute(Connections connections, Variables variables, object events, object log, object transaction)
        {
            Errors.Clear();
            StartTime = DateTime.Now;
            foreach (var task in Executables.OfType<DtsContainer>())
            {
                task.StartTime = task.StopTime = DateTime.Now;
                task.ExecutionDuration = 0;
                task.ExecutionResult = DTSExecResult.Failure;
                Errors.Add(new DtsError(task.Name, "The SSIS runtime is not installed on this machine: the task did not run."));
            }
            StopTime = DateTime.Now;
            ExecutionResult = Executables.Count == 0 ? DTSExecResult.Success : DTSExecResult.Failure;
            return ExecutionResult;
        }

        static readonly XNamespace Dts = "www.microsoft.com/SqlServer/Dts";

        /// <summary>
        /// The saved layout holds only what FromXml reads back: names, IDs, descriptions,
        /// connection strings, variable values and task properties as text, and constraints by
        /// DTSID. The real SaveToXml writes the full .dtsx schema, including each task's own object
        /// data.
        /// </summary>
        internal XElement ToXml()
        {
            return new XElement(Dts + "Executable", new XAttribute(XNamespace.Xmlns + "DTS", Dts.NamespaceName),
                Named(this, "Microsoft.Package"), new XAttribute(Dts + "PackageType", (int)PackageType),
                new XElement(Dts + "ConnectionManagers", Connections.Select(c => new XElement(Dts + "ConnectionManager",
                    new XAttribute(Dts + "ObjectName", c.Name ?? ""), new XAttribute(Dts + "DTSID", c.ID), new XAttribute(Dts + "CreationName", c.CreationName),
                    new XElement(Dts + "ObjectData", new XElement(Dts + "ConnectionManager", new XAttribute(Dts + "ConnectionString", c.ConnectionString ?? "")))))),
                new XElement(Dts + "Variables", Variables.Select(v => new XElement(Dts + "Variable",
                    new XAttribute(Dts + "Namespace", v.Namespace), new XAttribute(Dts + "ObjectName", v.Name),
                    new XElement(Dts + "VariableValue", v.Value)))),
                new XElement(Dts + "Executables", Executables.OfType<TaskHost>().Select(t => new XElement(Dts + "Executable",
                    Named(t, t.CreationName),
                    new XElement(Dts + "ObjectData", t.Properties.Select(p => new XElement(Dts + "Property", new XAttribute(Dts + "Name", p.Name), p.Value)))))),
                new XElement(Dts + "PrecedenceConstraints", PrecedenceConstraints.Select(p => new XElement(Dts + "PrecedenceConstraint",
                    new XAttribute(Dts + "From", ((DtsContainer)p.PrecedenceExecutable).ID), new XAttribute(Dts + "To", ((DtsContainer)p.ConstrainedExecutable).ID)))));
        }

        static object[] Named(DtsContainer c, string type)
        {
            return new object[] { new XAttribute(Dts + "ObjectName", c.Name ?? ""), new XAttribute(Dts + "DTSID", c.ID),
                new XAttribute(Dts + "Description", c.Description ?? ""), new XAttribute(Dts + "ExecutableType", type ?? "") };
        }

        internal static Package FromXml(XElement root)
        {
            var package = new Package();
            Read(root, package);
            foreach (var c in root.Elements(Dts + "ConnectionManagers").Elements(Dts + "ConnectionManager"))
            {
                var cm = package.Connections.Add((string)c.Attribute(Dts + "CreationName"));
                cm.Name = (string)c.Attribute(Dts + "ObjectName");
                cm.ID = (string)c.Attribute(Dts + "DTSID") ?? cm.ID;
                cm.ConnectionString = (string)c.Element(Dts + "ObjectData")?.Element(Dts + "ConnectionManager")?.Attribute(Dts + "ConnectionString");
            }
            // A variable's ReadOnly flag is not saved, and its value comes back as a string, so a
            // round trip loses both. The real runtime keeps a variable's data type and settings in
            // the .dtsx.
            foreach (var v in root.Elements(Dts + "Variables").Elements(Dts + "Variable"))
                package.Variables.Add((string)v.Attribute(Dts + "ObjectName"), false, (string)v.Attribute(Dts + "Namespace"), (string)v.Element(Dts + "VariableValue"));
            foreach (var e in root.Elements(Dts + "Executables").Elements(Dts + "Executable"))
            {
                var task = (TaskHost)package.Executables.Add((string)e.Attribute(Dts + "ExecutableType") ?? "");
                Read(e, task);
                foreach (var p in e.Elements(Dts + "ObjectData").Elements(Dts + "Property"))
                    task.Properties[(string)p.Attribute(Dts + "Name")].SetValue(task, p.Value);
            }
            var byId = package.Executables.OfType<DtsContainer>().ToDictionary(t => t.ID);
            foreach (var p in root.Elements(Dts + "PrecedenceConstraints").Elements(Dts + "PrecedenceConstraint"))
                if (byId.TryGetValue((string)p.Attribute(Dts + "From") ?? "", out var from) && byId.TryGetValue((string)p.Attribute(Dts + "To") ?? "", out var to))
                    package.PrecedenceConstraints.Add(from, to);
            return package;
        }

        static void Read(XElement e, DtsContainer c)
        {
            c.Name = (string)e.Attribute(Dts + "ObjectName");
            c.Description = (string)e.Attribute(Dts + "Description");
            c.ID = (string)e.Attribute(Dts + "DTSID") ?? c.ID;
        }
    }

    public class Application
    {
        public ConnectionInfos ConnectionInfos { get; } = new ConnectionInfos();

        public void SaveToXml(string fileName, Package package, object events)
        {
            File.WriteAllText(fileName, "<?xml version=\"1.0\"?>" + Environment.NewLine + package.ToXml());
        }

        public Package LoadPackage(string fileName, object events)
        {
            return Package.FromXml(XDocument.Load(fileName).Root);
        }

        public Package LoadFromDtsServer(string packagePath, string serverName, object events) { throw NoDtsServer(serverName); }
        public bool FolderExistsOnDtsServer(string folderPath, string serverName) { throw NoDtsServer(serverName); }
        public void CreateFolderOnDtsServer(string parentFolderPath, string newFolderName, string serverName) { throw NoDtsServer(serverName); }
        public PackageInfos GetDtsServerPackageInfos(string folderPath, string serverName) { throw NoDtsServer(serverName); }

        static Exception NoDtsServer(string serverName)
        {
            return new InvalidOperationException($"The SSIS service on '{serverName}' cannot be reached: this runtime does not connect to SSIS services.");
        }
    }
}
