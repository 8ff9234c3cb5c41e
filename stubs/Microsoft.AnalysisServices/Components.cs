// Stand-in for the Analysis Services object model (AMO), which no package registry serves here:
// the base classes, collections and copying that the program's callers use, held in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Microsoft.AnalysisServices.Tabular")]

namespace Microsoft.AnalysisServices
{
    /// <summary>Deep copy of an object tree: children are copied, the parent link points at the copy's owner,
    /// and a reference to an object of the tree points at that object's copy.</summary>
    internal sealed class ObjectCopier
    {
        private static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        private readonly Dictionary<object, object> copies = new Dictionary<object, object>();
        private readonly List<(object copy, FieldInfo field)> references = new List<(object, FieldInfo)>();

        public static T Copy<T>(T source) where T : class => (T)Copy(source, null);

        internal static object Copy(object source, object parent)
        {
            var copier = new ObjectCopier();
            var copy = copier.CopyTree(source, parent);
            foreach (var (owner, field) in copier.references)
                if (field.GetValue(owner) is object target && copier.copies.TryGetValue(target, out var targetCopy)) field.SetValue(owner, targetCopy);
            return copy;
        }

        private static bool Owned(object value) =>
            value != null && !(value is string) && !value.GetType().IsValueType && value.GetType().Namespace?.StartsWith("Microsoft.AnalysisServices") == true;

        private object CopyTree(object source, object parent)
        {
            if (source == null) return null;
            if (source is IList list && !(source is IOwnedCollection) && !(source is Array))
            {
                var newList = (IList)Activator.CreateInstance(source.GetType());
                foreach (var item in list) newList.Add(Owned(item) ? CopyTree(item, parent) : item);
                return newList;
            }
            var copy = memberwiseClone.Invoke(source, null);
            copies[source] = copy;
            var owner = source is IOwnedCollection ? parent : copy;
            for (var type = source.GetType(); type != null && type != typeof(object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                {
                    var value = field.GetValue(source);
                    if (field.Name == "parent") field.SetValue(copy, parent);
                    else if (field.Name.EndsWith("Ref")) references.Add((copy, field)); // an object owned elsewhere: kept, or its copy
                    else if (value is IList && value.GetType().IsGenericType && !Owned(value)) field.SetValue(copy, CopyTree(value, owner));
                    else if (Owned(value) && !(value is Delegate)) field.SetValue(copy, CopyTree(value, copy));
                }
            }
            return copy;
        }
    }

    internal interface IOwnedCollection { }

    /// <summary>An ordered collection of model components that finds them by ID and by name.</summary>
    public abstract class ModelComponentCollection<T> : IList<T>, IList, IOwnedCollection where T : ModelComponent
    {
        internal object parent;
        private List<T> items = new List<T>();

        protected ModelComponentCollection() { }
        internal ModelComponentCollection(object owner) { parent = owner; }

        public ModelComponent Parent => parent as ModelComponent;
        public int Count => items.Count;
        public bool IsReadOnly => false;
        bool IList.IsFixedSize => false;
        bool ICollection.IsSynchronized => false;
        object ICollection.SyncRoot => items;

        public T this[int index] { get => items[index]; set { Attach(value); items[index] = value; } }
        object IList.this[int index] { get => items[index]; set => this[index] = (T)value; }
        public T this[string id] => Find(id) ?? throw new ArgumentException($"The collection does not contain an object with ID '{id}'.");

        private void Attach(T item) { if (item != null) item.parent = parent; }

        public virtual T Add(T item) { Attach(item); items.Add(item); return item; }
        void ICollection<T>.Add(T item) => Add(item);
        int IList.Add(object value) { Add((T)value); return items.Count - 1; }
        public void Insert(int index, T item) { Attach(item); items.Insert(index, item); }
        void IList.Insert(int index, object value) => Insert(index, (T)value);
        public bool Remove(T item) { var removed = items.Remove(item); if (removed && item.parent == parent) item.parent = null; return removed; }
        void IList.Remove(object value) => Remove((T)value);
        public void Remove(string id) { var item = Find(id); if (item == null) throw new ArgumentException($"The collection does not contain an object with ID '{id}'."); Remove(item); }
        public void Remove(string id, bool cleanUp) => Remove(id);
        public void Remove(T item, bool cleanUp) => Remove(item);
        public void RemoveAt(int index) => Remove(items[index]);
        public void RemoveAt(int index, bool cleanUp) => RemoveAt(index);
        public void Clear() { foreach (var item in items.ToList()) Remove(item); }
        public void Move(int fromIndex, int toIndex) { var item = items[fromIndex]; items.RemoveAt(fromIndex); items.Insert(toIndex, item); }
        public void Move(T item, int toIndex) => Move(items.IndexOf(item), toIndex);

        public T Find(string id) => items.FirstOrDefault(i => IdOf(i) == id);
        public T FindByName(string name) => items.FirstOrDefault(i => NameOf(i) == name);
        public T GetByName(string name) => FindByName(name) ?? throw new ArgumentException($"The collection does not contain an object named '{name}'.");
        public bool Contains(T item) => items.Contains(item);
        public bool CanAdd(T item, out string error)
        {
            error = item == null ? "The object is null." : IdOf(item) != null && Contains(IdOf(item)) ? $"The collection already contains an object with ID '{IdOf(item)}'." : null;
            return error == null;
        }
        bool IList.Contains(object value) => value is T t && Contains(t);
        public bool Contains(string id) => Find(id) != null;
        public bool ContainsName(string name) => FindByName(name) != null;
        public int IndexOf(T item) => items.IndexOf(item);
        int IList.IndexOf(object value) => value is T t ? IndexOf(t) : -1;
        public int IndexOf(string id) => items.FindIndex(i => IdOf(i) == id);
        public void CopyTo(T[] array, int arrayIndex) => items.CopyTo(array, arrayIndex);
        void ICollection.CopyTo(Array array, int index) => ((ICollection)items).CopyTo(array, index);
        public IEnumerator<T> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();

        /// <summary>A free ID, made from the name as the server would.</summary>
        public string GetNewID(string name = null)
        {
            var baseId = string.IsNullOrEmpty(name) ? typeof(T).Name : name;
            var id = baseId;
            for (var n = 1; Contains(id); n++) id = baseId + " " + n;
            return id;
        }
        public string GetNewName(string name = null)
        {
            var baseName = string.IsNullOrEmpty(name) ? typeof(T).Name : name;
            var newName = baseName;
            for (var n = 1; ContainsName(newName); n++) newName = baseName + " " + n;
            return newName;
        }

        protected virtual string IdOf(T item) => (item as NamedComponent)?.ID;
        protected virtual string NameOf(T item) => (item as NamedComponent)?.Name;

        /// <summary>Adds a new component with the name and ID given (an ID made from the name when none is).</summary>
        protected TNew AddNew<TNew>(TNew item, string name, string id) where TNew : T
        {
            var named = item as NamedComponent;
            named.Name = name ?? GetNewName();
            named.ID = id ?? GetNewID(named.Name);
            Add(item);
            return item;
        }
    }

    /// <summary>The base of every object of the model.</summary>
    public abstract class ModelComponent
    {
        internal object parent;
        private AnnotationCollection annotations;

        public virtual ModelComponent Parent => parent as ModelComponent;
        public AnnotationCollection Annotations => annotations ?? (annotations = new AnnotationCollection(this));
        public virtual bool IsLoaded => true;
        public object Site { get; set; }

        public ModelComponent Clone() => ObjectCopier.Copy(this);
        public ModelComponent CopyTo(ModelComponent obj) { foreach (var p in GetType().GetProperties().Where(p => p.CanRead && p.CanWrite && p.DeclaringType.IsAssignableFrom(obj.GetType()))) p.SetValue(obj, p.GetValue(this)); return obj; }

        public bool Validate() => true;
        public bool Validate(ValidationErrorCollection errors) => true;

        internal T Ancestor<T>() where T : class
        {
            for (var c = parent; c != null; c = (c as ModelComponent)?.parent)
                if (c is T t) return t;
            return null;
        }
    }

    public abstract class NamedComponent : ModelComponent
    {
        public string Name { get; set; }
        public string ID { get; set; }
        public string Description { get; set; }
        public override string ToString() => Name;
    }

    public class ValidationErrorCollection : List<string> { }

    public class Annotation : ModelComponent
    {
        public Annotation() { }
        public Annotation(string name) { Name = name; }
        public Annotation(string name, string value) { Name = name; Value = value; }
        public string Name { get; set; }
        /// <summary>The value as XML text.</summary>
        public string Value { get; set; }
        public AnnotationVisibility Visibility { get; set; }
        public new Annotation Clone() => (Annotation)base.Clone();
    }

    public enum AnnotationVisibility { None, SchemaRowset }

    public sealed class AnnotationCollection : ModelComponentCollection<Annotation>
    {
        internal AnnotationCollection(object owner) : base(owner) { }
        protected override string IdOf(Annotation item) => item.Name;
        protected override string NameOf(Annotation item) => item.Name;
        public Annotation Add(string name) => Add(new Annotation(name));
        public Annotation Add(string name, string value) => Add(new Annotation(name, value));
        public Annotation SetText(string name, string value) { var a = Find(name) ?? Add(name); a.Value = value; return a; }
        public string GetText(string name) => Find(name)?.Value;
    }

    public class Translation : ModelComponent
    {
        public Translation() { }
        public Translation(int language) { Language = language; }
        public Translation(int language, string caption) { Language = language; Caption = caption; }
        public int Language { get; set; }
        public string Caption { get; set; }
        public string Description { get; set; }
        public string DisplayFolder { get; set; }
        public new Translation Clone() => (Translation)base.Clone();
    }

    public class TranslationCollection : ModelComponentCollection<Translation>
    {
        internal TranslationCollection(object owner) : base(owner) { }
        public Translation Add(int language) => Add(new Translation(language));
        public Translation Add(int language, string caption) => Add(new Translation(language, caption));
        public Translation FindByLanguage(int language) => this.FirstOrDefault(t => t.Language == language);
        public bool Contains(int language) => FindByLanguage(language) != null;
        public void Remove(int language) { var t = FindByLanguage(language); if (t != null) Remove(t); }
    }

    public class AttributeTranslation : Translation
    {
        public AttributeTranslation() { }
        public AttributeTranslation(int language) : base(language) { }
        public AttributeTranslation(int language, string caption) : base(language, caption) { }
        public DataItem CaptionColumn { get; set; }
        public new AttributeTranslation Clone() => (AttributeTranslation)base.Clone();
    }

    public sealed class AttributeTranslationCollection : TranslationCollection
    {
        internal AttributeTranslationCollection(object owner) : base(owner) { }
        public new AttributeTranslation Add(int language) => (AttributeTranslation)Add(new AttributeTranslation(language));
        public new AttributeTranslation Add(int language, string caption) => (AttributeTranslation)Add(new AttributeTranslation(language, caption));
    }
}
