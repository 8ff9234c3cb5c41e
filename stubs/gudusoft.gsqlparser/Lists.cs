// Stand-in for gudusoft.gsqlparser: the lists of parse-tree nodes, with the members callers use.
using System;
using System.Collections;
using System.Collections.Generic;

namespace gudusoft.gsqlparser
{
    public class TLzList<T> : IEnumerable<T>
    {
        protected readonly List<T> items = new List<T>();

        public int Count() { return items.Count; }
        public T this[int index] { get { return items[index]; } }
        public T get_Items(int index) { return items[index]; }
        public void Add(T item) { items.Add(item); }
        public void Remove(int index) { items.RemoveAt(index); }
        public IEnumerator<T> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
    }

    public class TLzFieldList : TLzList<TLzField>
    {
        public int GetFieldIndexByName(string name)
        {
            return items.FindIndex(f => string.Equals(f.FieldName, name, StringComparison.OrdinalIgnoreCase));
        }
    }

    public class TLzTableList : TLzList<TLzTable>
    {
        public int GetTableIndexByName(string name)
        {
            return items.FindIndex(t => string.Equals(t.TableName, name, StringComparison.OrdinalIgnoreCase));
        }
    }

    public class TLzStatementList : TLzList<TCustomSqlStatement>
    {
        public TCustomSqlStatement get_Statements(int index) { return items[index]; }
    }
}
