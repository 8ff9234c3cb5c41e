/*
 * Holds one cube wizard row's decision for a staged column: whether it becomes a new dimension or
 * maps to an existing one, and the names that follow from that choice. Setting Action cascades
 * into Source, Source into Value, and Value into BI4Name. Each step queries DataSource and raises
 * change notifications for bound views. The Save* properties read and write the same backing
 * fields without running those setters. The cascading properties are excluded from JSON, so saved
 * state is restored without lookups.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace RenveRex.Common.ViewModel.CubeWizard.ModuleRepository
{
    public class ActionItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Raises PropertyChanged only when a handler is attached. Setters call it several times so
        /// that computed properties such as New, Existing, IsTable and DestVisible refresh along
        /// with the field that changed.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private string action;
        private string source;
        private string _value;
        private string _destField;

        private string sourceValue;
        private string sourceField;

        private TableRelation tableRelation;
        private DataSource datasource;

        private StageColumn column;
        private Dictionary<ViewColumn, ViewColumn> dimConnections;
        /// <summary>
        /// Public field filled by Utils.AddTranslations when Action becomes "New", and cleared when
        /// Source matches an existing Date dimension.
        /// </summary>
        public Dictionary<int, string> Translations = new Dictionary<int, string>();

        private List<string> actionList;
        private List<string> sourceList;
        private string bi4name;

        private bool overwrite;
        private bool modified;

        private bool deploy;
        private string actionInCreation;
        private bool simple;

        /// <summary>
        /// Excluded from JSON. It must be assigned before Action, Source or Value are set, because
        /// those setters query it; the constructor assigns it.
        /// </summary>
        [JsonIgnore]
        public DataSource DataSource
        {
            get { return datasource; }
            set { datasource = value; }
        }

        [JsonIgnore]
        public bool New
        {
            get
            {
                return Action == "New";
            }
        }

        [JsonIgnore]
        public bool Existing
        {
            get
            {
                return Action == "Existing";
            }
        }

        [JsonIgnore]
        public bool IsTable
        {
            get
            {
                return Source == "Referenced Table";
            }
        }

        [JsonIgnore]
        public bool NotTable
        {
            get
            {
                return Source != "Referenced Table";
            }
        }

        /// <summary>
        /// True only for an existing mapping in simple mode. Simple raises no notification, so
        /// bindings refresh this only when Action changes.
        /// </summary>
        [JsonIgnore]
        public bool DestVisible
        {
            get
            {
                return Simple && Existing;
            }
        }

        public StageColumn Column 
        {
            get { return column; }
            set { column = value; }
        }

        /// <summary>
        /// Returns an empty string rather than null when Column or its SourceColumn is missing;
        /// Type and Length follow the same rule.
        /// </summary>
        [JsonIgnore]
        public string Name
        {
            get
            {
                return Column != null ? (Column.SourceColumn != null ? Column.SourceColumn.Name : "") : "";
            }
        }

        [JsonIgnore]
        public string Type
        {
            get
            {
                return Column != null ? (Column.SourceColumn != null ? Column.SourceColumn.Type : "") : "";
            }
        }

        [JsonIgnore]
        public string Length
        {
            get
            {
                return Column != null ? (Column.SourceColumn != null ? Column.SourceColumn.Length : "") : "";
            }
        }

        [JsonIgnore]
        public string Action
        {
            get { return action; }
            // Any value other than "New" empties Source, which re-resolves an existing dimension
            // into Value and BI4Name, and turns Overwrite off. "New" picks "Referenced Table" when
            // a TableRelation is set and "Current Field" otherwise, then copies translations from
            // that relation or from Column.SourceColumn. The second branch needs
            // Column.SourceColumn to be non-null.
            set 
            { 
                action = value;
                if (action != "New")
                {
                    Source = "";
                    Overwrite = false;
                }
                else
                {
                    if (TableRelation != null)
                    {
                        Source = "Referenced Table";
                        Utils.AddTranslations(TableRelation.Translations(), this, true);
                    }
                    else
                    {
                        Source = "Current Field";
                        Utils.AddTranslations(Column.SourceColumn.Translations, this, true);
                    }
                    Overwrite = true;
                }
                // Every Action change resets any pending creation text.
                ActionInCreation = "";
                OnPropertyChanged("Action");
                OnPropertyChanged("New");
                OnPropertyChanged("Existing");
                OnPropertyChanged("Deploy");
                OnPropertyChanged("Overwrite");
                OnPropertyChanged("DestVisible");
            }
        }

        /// <summary>
        /// Reads and writes the action field without the cascade, so a saved action is restored
        /// without touching Source, Value or DataSource; SaveSource and SaveValue work the same
        /// way.
        /// </summary>
        public string SaveAction
        {
            get { return action; }
            set { action = value; }
        }

        [JsonIgnore]
        public string Source
        {
            get { return source; }
            set
            {
                source = value;
                if (TableRelation != null)
                {
                    // An empty source means an existing dimension is used. The dimension already
                    // built for this table relation is looked up and its BI4Name becomes Value; if
                    // none exists, Value is emptied.
                    if (source == "")
                    {
                        DimensionObject dimensionObject = DataSource.GetExistingDimensionByTableRelation(TableRelation);
                        if (dimensionObject != null) Value = dimensionObject.BI4Name; else Value = "";
                    }
                    else
                    {
                        // Value is cleared first because the Value setter resets BI4Name.
                        // Assigning BI4Name afterwards keeps the generated analytical name.
                        Value = "";
                        BI4Name = Utils.AnaliticalName(TableRelation.Name());
                    }
                }
                else
                {
                    if (source == "")
                    {
                        // Without a relation, only datetime columns map automatically, and only to
                        // a dimension named "Date". For example, Action "Existing" on a datetime
                        // column with a Date dimension whose BI4Name is D sets Value to D and
                        // BI4Name to D, and drops any translations.
                        if (Column.Type == "datetime")
                        {
                            DimensionObject dimensionObject = DataSource.GetExistingDimensionByName("Date");
                            if (dimensionObject != null)
                            {
                                Value = dimensionObject.BI4Name;
                                Translations.Clear();
                            }
                            else Value = "";
                        }
                        else Value = "";
                    }
                    else
                    {
                        Value = "";
                        BI4Name = Utils.AnaliticalName(Name);
                    }
                }
                OnPropertyChanged("BI4Name");
                OnPropertyChanged("Value");
                OnPropertyChanged("SourceValue");
                OnPropertyChanged("SourceField");
                OnPropertyChanged("Source");
                OnPropertyChanged("IsTable");
            }
        }

        public string SaveSource
        {
            get { return source; }
            set { source = value; }
        }

        [JsonIgnore]
        public string Value
        {
            get { return _value; }
            set 
            {   
                _value = value;
                // BI4Name follows Value only when Source is empty: a dimension is looked up by the
                // BI4Name held in Value. A value with no matching dimension, an empty value, or
                // any non-empty Source leaves BI4Name empty.
                if (source == "")
                {
                    if (Value != "")
                    {
                        DimensionObject dimensionObject = DataSource.GetExistingDimensionByBI4Name(_value);
                        if (dimensionObject != null) BI4Name = dimensionObject.BI4Name; else BI4Name = "";
                    }
                    else BI4Name = "";
                }
                else BI4Name = "";
                OnPropertyChanged("BI4Name");
                OnPropertyChanged("Value");
            }
        }

        public string SaveValue
        {
            get { return _value; }
            set { _value = value; }
        }

        public string DestField
        {
            get { return _destField; }
            set 
            { 
                _destField = value; OnPropertyChanged("DestField");
            }
        }

        public string SourceValue
        {
            get { return sourceValue; }
            set
            {
                sourceValue = value;
                OnPropertyChanged("SourceValue");
            }
        }

        public string SourceField
        {
            get { return sourceField; }
            set
            {
                sourceField = value;
                OnPropertyChanged("SourceField");
            }
        }

        public TableRelation TableRelation
        {
            get { return tableRelation; }
            set
            {
                tableRelation = value;
                OnPropertyChanged("TableRelation");
            }
        }

        [JsonIgnore]
        public Dictionary<ViewColumn, ViewColumn> DimConnections
        {
            get { return dimConnections; }
            set { dimConnections = value; }
        }

        public List<string> ActionList
        {
            get { return actionList; }
            set { actionList = value; }
        }

        public List<string> SourceList
        {
            get { return sourceList; }
            set { sourceList = value; }
        }

        /// <summary>
        /// Has no change notification of its own; the Source and Value setters raise "BI4Name"
        /// after they change it.
        /// </summary>
        public string BI4Name
        {
            get { return bi4name; }
            set { bi4name = value; }
        }

        public bool Overwrite
        {
            get { return overwrite; }
            set 
            { 
                overwrite = value;
            }
        }

        public bool Modified
        {
            get { return modified; }
            set { modified = value; }
        }

        public bool Deploy
        {
            get { return deploy; }
            set { deploy = value; }   
        }

        public string ActionInCreation
        {
            get { return actionInCreation; }
            set { actionInCreation = value; }
        }

        public bool Simple
        {
            get { return simple; }
            set { simple = value; }
        }

        /// <summary>
        /// Starts with empty choice lists and an empty connection map. Action, source and value
        /// stay null until they are assigned.
        /// </summary>
        public ActionItem(StageColumn column, DataSource datasource)
        {
            ActionList = new List<string>();
            SourceList = new List<string>();
            this.DimConnections = new Dictionary<ViewColumn, ViewColumn>();
            this.Column = column;
            this.DataSource = datasource;
        }
    }
}
