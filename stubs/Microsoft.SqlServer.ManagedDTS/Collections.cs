// Stand-in for Microsoft.SqlServer.ManagedDTS: the collections of a package (executables, connections,
// variables, precedence constraints, errors).
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.SqlServer.Dts.Runtime
{
    public class DtsCollection<T> : IEnumerable<T>
    {
        protected readonly List<T> Items = new List<T>();
        public int Count { get { return Items.Count; } }
        public T this[int index] { get { return Items[index]; } }
        public IEnumerator<T> GetEnumerator() { return Items.GetEnumerator(); }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
        internal T Append(T item) { Items.Add(item); return item; }
    }

    public class Executables : DtsCollection<Executable>
    {
        /// <summary>Adds a task host for the task named by its moniker ("STOCK:SQLTask") or type name.</summary>
        public Executable Add(string moniker) { return Append(new TaskHost(moniker)); }
    }

    public class Connections : DtsCollection<ConnectionManager>
    {
        public ConnectionManager Add(string connectionType) { return Append(new ConnectionManager(connectionType)); }
    }

    public class PrecedenceConstraints : DtsCollection<PrecedenceConstraint>
    {
        public PrecedenceConstraint Add(Executable fromExecutable, Executable toExecutable)
        {
            return Append(new PrecedenceConstraint { PrecedenceExecutable = fromExecutable, ConstrainedExecutable = toExecutable });
        }
    }

    /// <summary>
    /// Unlock in this stub empties the collection it is called on. The real Unlock releases the
    /// locks the dispenser took and marks that collection invalid, without removing variables from
    /// the package.
    /// </summary>
    public class Variables : DtsCollection<Variable>
    {
        public Variable Add(string name, bool readOnly, string nameSpace, object val)
        {
            return Append(new Variable { Name = name, ReadOnly = readOnly, Namespace = nameSpace, Value = val });
        }

        public new VariableEnumerator GetEnumerator() { return new VariableEnumerator(Items); }

        /// <summary>Releases the locks taken through the package's VariableDispenser.</summary>
        public void Unlock() { Items.Clear(); }

        internal void AddLocked(Variable v) { Items.Add(v); }
    }

    public class DtsEnumerator<T>
    {
        readonly IEnumerator<T> inner;
        internal DtsEnumerator(IEnumerable<T> items) { inner = items.ToList().GetEnumerator(); }
        public T Current { get { return inner.Current; } }
        public bool MoveNext() { return inner.MoveNext(); }
    }

    public class VariableEnumerator : DtsEnumerator<Variable>
    {
        internal VariableEnumerator(IEnumerable<Variable> items) : base(items) { }
    }

    /// <summary>Hands out the package's variables that were locked by qualified name.</summary>
    public class VariableDispenser
    {
        readonly Variables owner;
        readonly List<string> locked = new List<string>();
        internal VariableDispenser(Variables owner) { this.owner = owner; }

        /// <summary>
        /// No lock is taken here, unlike the runtime: the name is only remembered until the next
        /// GetVariables call, which matches it against each variable's qualified or plain name.
        /// </summary>
        public void LockForRead(string variable) { locked.Add(variable); }

        public void GetVariables(ref Variables variables)
        {
            variables = new Variables();
            foreach (var v in owner.Where(v => locked.Contains(v.QualifiedName) || locked.Contains(v.Name)))
                variables.AddLocked(v);
            locked.Clear();
        }
    }

    public class DtsErrors : DtsCollection<DtsError>
    {
        public new ErrorEnumerator GetEnumerator() { return new ErrorEnumerator(Items); }
        internal void Clear() { Items.Clear(); }
        internal void Add(DtsError e) { Items.Add(e); }
    }

    public class ErrorEnumerator : DtsEnumerator<DtsError>
    {
        internal ErrorEnumerator(IEnumerable<DtsError> items) : base(items) { }
    }

    /// <summary>The connection types installed with the runtime.</summary>
    public class ConnectionInfos : DtsCollection<string> { }

    /// <summary>The packages stored on an SSIS service.</summary>
    public class PackageInfos : DtsCollection<string> { }
}
