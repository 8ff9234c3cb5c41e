/*
 * Holds the incremental-load settings for a table: a chosen date column, a day count and a
 * clustered-index option, all kept as text, plus a list of candidate date columns. Each settable
 * property stores its value and then raises OnPropertyChanged with its own name, so bound views
 * refresh. XML serialization maps the properties to lowercase element names, and Clone produces an
 * independent copy.
 */
using RenveRex.Utility;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace RenveRex.Model.Modules.TablesColumns
{
    public class Incremental : ViewModelBase<Incremental>, ICloneable
    {
        private List<string> _dateColumnCandidates = new List<string>();
        private string _dateColumn = string.Empty;
        private string _incrementalDays = string.Empty;
        private string _createClusteredIndexOnDatetimeColumn = string.Empty;
        public Incremental()
        {
            _dateColumnCandidates = new List<string>();
        }
        /// <summary>
        /// Has no setter, so the list object stays the one made in the constructor; callers and the
        /// XML reader fill it by adding items.
        /// </summary>
        [XmlArray("datetimeCandidates")]
        [XmlArrayItem("datetimeCandidate")]
        public List<string> DateColumnCandidates
        {
            get { return _dateColumnCandidates; }
        }
        [XmlElement("dateColumn")]
        public string DateColumn
        {
            get { return _dateColumn; }
            set
            {
                _dateColumn = value;
                OnPropertyChanged("DateColumn");
            }
        }
        [XmlElement("incrementalDays")]
        public string IncrementalDays
        {
            get { return _incrementalDays; }
            set
            {
                _incrementalDays = value;
                OnPropertyChanged("IncrementalDays");
            }
        }
        [XmlElement("createClusteredIndexOnDatetimeColumn")]
        public string CreateClusteredIndexOnDatetimeColumn
        {
            get { return _createClusteredIndexOnDatetimeColumn; }
            set
            {
                _createClusteredIndexOnDatetimeColumn = value;
                OnPropertyChanged("CreateClusteredIndexOnDatetimeColumn");
            }
        }
        /// <summary>
        /// Copies the backing fields directly, so no change notifications fire. It fills the new
        /// instance's own list, so adding to one copy's candidates leaves the other untouched.
        /// </summary>
        public object Clone()
        {
            Incremental incremental = new Incremental();

            incremental._createClusteredIndexOnDatetimeColumn = _createClusteredIndexOnDatetimeColumn;
            incremental._incrementalDays = _incrementalDays;
            incremental._dateColumn = _dateColumn;

            foreach (var _dateColumnCandidate in _dateColumnCandidates)
            {
                incremental._dateColumnCandidates.Add(_dateColumnCandidate);
            }

            return incremental;
        }
    }
}
