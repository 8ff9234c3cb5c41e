// Stand-in for the Analysis Services tabular object model (TOM), which no package registry serves here:
// the base objects and collections of a tabular model, held in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Microsoft.AnalysisServices.Tabular
{
    public abstract class MetadataObject
    {
        internal object parent;

        public MetadataObject Parent => parent as MetadataObject;
        public abstract ObjectType ObjectType { get; }
        public Model Model => this as Model ?? Ancestor<Model>();
        public Database Database => Model?.Database;
        /// <summary>True once the object is taken out of the model it was in.</summary>
        public bool IsRemoved => removed;
        internal bool removed;

        public MetadataObject Clone() => (MetadataObject)ObjectCopier.Copy(this, null);

        /// <summary>Makes the target (an object of the same kind) a copy of this one: its properties and children are replaced.</summary>
        public void CopyTo(MetadataObject target)
        {
            var copy = Clone();
            for (var type = GetType(); type != typeof(object); type = type.BaseType)
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.Name == "parent" || field.Name == "removed") continue;
                    var value = field.GetValue(copy);
                    if (value is IChildren children) ((IChildren)field.GetValue(target)).TakeFrom(children);
                    else
                    {
                        field.SetValue(target, value);
                        if (value is MetadataObject child && child.parent == copy) child.parent = target;
                    }
                }
        }

        internal T Ancestor<T>() where T : class
        {
            for (var o = parent; o != null; o = (o as MetadataObject)?.parent ?? (o as Database)?.Parent)
                if (o is T t) return t;
            return null;
        }
    }

    public abstract class NamedMetadataObject : MetadataObject
    {
        public string Name { get; set; }
        public override string ToString() => Name;
    }

    /// <summary>The children of one kind that a model object owns, found by name.</summary>
    internal interface IChildren { void TakeFrom(IChildren other); }

    public abstract class MetadataObjectCollection<T> : ICollection<T>, IReadOnlyList<T>, IOwnedCollection, IChildren where T : MetadataObject
    {
        internal object parent;
        private List<T> items = new List<T>();

        internal MetadataObjectCollection(object owner) { parent = owner; }

        public MetadataObject Parent => parent as MetadataObject;
        public int Count => items.Count;
        public bool IsReadOnly => false;
        public T this[int index] => items[index];
        public T this[string name] => Find(name) ?? throw new ArgumentException($"The collection does not contain an object named '{name}'.");

        protected virtual string KeyOf(T item) => (item as NamedMetadataObject)?.Name;

        public void Add(T item)
        {
            if (item.parent != null && item.parent != parent) throw new InvalidOperationException("The object already belongs to another collection.");
            item.parent = parent;
            item.removed = false;
            items.Add(item);
        }
        public bool CanAdd(T item) => item != null && item.parent == null && (KeyOf(item) == null || !ContainsName(KeyOf(item)));
        public bool Remove(T item) { var removed = items.Remove(item); if (removed) { item.parent = null; item.removed = true; } return removed; }
        public bool Remove(string name) { var item = Find(name); return item != null && Remove(item); }
        public void RemoveAt(int index) => Remove(items[index]);
        public void Clear() { foreach (var item in items) { item.parent = null; item.removed = true; } items.Clear(); }
        public bool Contains(T item) => items.Contains(item);
        public bool Contains(string name) => Find(name) != null;
        public bool ContainsName(string name) => Find(name) != null;
        public T Find(string name) => items.FirstOrDefault(i => string.Equals(KeyOf(i), name, StringComparison.OrdinalIgnoreCase));
        public int IndexOf(T item) => items.IndexOf(item);
        public string GetNewName(string prefix = null)
        {
            var baseName = string.IsNullOrEmpty(prefix) ? typeof(T).Name : prefix;
            var name = baseName;
            for (var n = 1; ContainsName(name); n++) name = baseName + " " + n;
            return name;
        }
        public void CopyTo(T[] array, int arrayIndex) => items.CopyTo(array, arrayIndex);
        void IChildren.TakeFrom(IChildren other)
        {
            Clear();
            var source = (MetadataObjectCollection<T>)other;
            foreach (var item in source.items) { item.parent = parent; items.Add(item); }
            source.items.Clear();
        }
        public IEnumerator<T> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public sealed class NamedMetadataObjectCollection<T> : MetadataObjectCollection<T> where T : MetadataObject
    {
        internal NamedMetadataObjectCollection(object owner) : base(owner) { }
    }

    /// <summary>
    /// Here an annotation is a plain MetadataObject that carries its own Name, unlike the public
    /// TOM, where Annotation derives from NamedMetadataObject. AnnotationCollection overrides KeyOf
    /// so that Find, ContainsName and the string indexer still match annotations by that Name.
    /// </summary>
    public class Annotation : MetadataObject
    {
        public Annotation() { }
        public Annotation(string name, string value) { Name = name; Value = value; }
        public string Name { get; set; }
        public string Value { get; set; }
        public override ObjectType ObjectType => ObjectType.Annotation;
        public new Annotation Clone() => (Annotation)base.Clone();
    }

    public class AnnotationCollection : MetadataObjectCollection<Annotation>
    {
        internal AnnotationCollection(object owner) : base(owner) { }
        protected override string KeyOf(Annotation item) => item.Name;
    }

    public sealed class TableAnnotationCollection : AnnotationCollection
    {
        internal TableAnnotationCollection(object owner) : base(owner) { }
    }

    /// <summary>A named object of the model that carries annotations.</summary>
    public abstract class AnnotatedObject : NamedMetadataObject
    {
        private AnnotationCollection annotations;
        public AnnotationCollection Annotations => annotations ?? (annotations = CreateAnnotations());
        internal virtual AnnotationCollection CreateAnnotations() => new AnnotationCollection(this);
        public string Description { get; set; }
    }
}
