// Stand-in for Microsoft.SqlServer.ManagedDTS (the SSIS runtime), which no registry serves: the package
// object model the program builds and saves. The SSIS engine is a host and is not rebuilt: see Package.Execute.
using System;
using System.Collections.Generic;

namespace Microsoft.SqlServer.Dts.Runtime
{
    public enum DTSExecResult { Success, Failure, Completion, Canceled }

    public enum DTSPackageType { Default, DTSWizard, DTSDesigner, SQLReplication, DTSDesigner100, SQLDBMaint }

    /// <summary>Anything a package can run: a task host or a package.</summary>
    public interface Executable { }

    public abstract class DtsContainer : Executable, IDisposable
    {
        public string ID { get; set; } = Guid.NewGuid().ToString("B").ToUpperInvariant();
        public string Name { get; set; }
        public string Description { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime StopTime { get; set; }
        /// <summary>Milliseconds between StartTime and StopTime of the last run.</summary>
        public int ExecutionDuration { get; set; }
        public DTSExecResult ExecutionResult { get; set; } = DTSExecResult.Success;

        public virtual void Dispose() { }
    }

    /// <summary>Hosts one task, named by its creation name (a STOCK: moniker or a task's type name).</summary>
    public class TaskHost : DtsContainer
    {
        public TaskHost(string creationName)
        {
            CreationName = creationName;
            if (creationName == "STOCK:SQLTask")
                InnerObject = new Tasks.ExecuteSQLTask.ExecuteSQLTask();
            else if (!creationName.StartsWith("STOCK:"))
            {
                var type = Type.GetType(creationName, false);
                InnerObject = type == null ? null : Activator.CreateInstance(type);
            }
        }

        public string CreationName { get; }
        public object InnerObject { get; }
        public DtsProperties Properties { get; } = new DtsProperties();
    }

    public class DtsProperty
    {
        public DtsProperty(string name) { Name = name; }
        public string Name { get; }
        public object Value { get; private set; }
        public void SetValue(object container, object value) { Value = value; }
        public object GetValue(object container) { return Value; }
    }

    /// <summary>The properties of a task host by name; a property comes into being when first named.</summary>
    public class DtsProperties : IEnumerable<DtsProperty>
    {
        readonly Dictionary<string, DtsProperty> items = new Dictionary<string, DtsProperty>();

        public DtsProperty this[string name]
        {
            get
            {
                if (!items.TryGetValue(name, out var p))
                    items[name] = p = new DtsProperty(name);
                return p;
            }
        }

        public IEnumerator<DtsProperty> GetEnumerator() { return items.Values.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ConnectionManager
    {
        public ConnectionManager(string creationName) { CreationName = creationName; }
        public string ID { get; set; } = Guid.NewGuid().ToString("B").ToUpperInvariant();
        public string CreationName { get; }
        public string Name { get; set; }
        public string ConnectionString { get; set; }
    }

    public class Variable
    {
        public string Name { get; set; }
        public string Namespace { get; set; }
        public bool ReadOnly { get; set; }
        public object Value { get; set; }
        public string QualifiedName { get { return Namespace + "::" + Name; } }
    }

    public class PrecedenceConstraint
    {
        public Executable PrecedenceExecutable { get; set; }
        public Executable ConstrainedExecutable { get; set; }
    }

    public class DtsError
    {
        public DtsError(string source, string description) { Source = source; Description = description; }
        public string Source { get; }
        public string Description { get; }
    }
}
