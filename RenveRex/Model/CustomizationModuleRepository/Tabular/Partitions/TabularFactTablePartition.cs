/*
 * Settings for partitioning one fact table by a date column: which column to use, how many of the
 * latest partitions to process, and whether the partition is active. Each settable property stores
 * its value and then calls OnPropertyChanged with its own name. InitAvailableDateSourceColumns
 * fills the choice of date columns from a measure group and picks a default, and Reset clears that
 * choice.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Enums;
using RenveRex.Utility;
using RenveRex.Model.CustomizationModuleRepository.Metadata;

namespace RenveRex.Model.CustomizationModuleRepository.Tabular.Partitions
{
    public class TabularFactTablePartition : CustomizationObjectBase
    {
        #region [ Private members ]

        /// <summary>
        /// Starts at 3, but Reset sets it to 1, so a reset partition differs from a new one.
        /// </summary>
        private int _processLastPartitionsNo = 3;
        private string _dateColumnName;
        private bool _isActive = false;
        private bool _deploy = false;
        private bool _process = false;

        #endregion [ Private members ]

        public TabularFactTablePartition() : base()
        {

        }

        public string Id { get; set; }
        public string Name { get; set; }
        public string DateColumnName
        {
            get { return _dateColumnName; }
            set { _dateColumnName = value; OnPropertyChanged("DateColumnName"); }
        }

        public int ProcessLastPartitionsNo
        {
            get { return _processLastPartitionsNo; }
            set { _processLastPartitionsNo = value; OnPropertyChanged("ProcessLastPartitionsNo"); }
        }

        public bool IsActive
        {
            get { return _isActive; }
            set { _isActive = value; OnPropertyChanged("IsActive"); }
        }

        /// <summary>
        /// Json.NET skips Deploy, Process, Parent and the column list, so after deserialization
        /// they hold false, null and an empty list.
        /// </summary>
        [JsonIgnore]
        public bool Deploy
        {
            get { return _deploy; }
            set { _deploy = value; OnPropertyChanged("Deploy"); }
        }

        [JsonIgnore]
        public bool Process
        {
            get { return _process; }
            set { _process = value; OnPropertyChanged("Process"); }
        }

        [JsonIgnore]
        public TabularCubePartition Parent { get; set; }

        [JsonIgnore]
        public List<string> AvailableDateSourceColumns { get; } = new List<string>();

        public void InitAvailableDateSourceColumns(TabularMeasureGroupObject mgObj)
        {
            // Cleared first so that repeated calls don't append duplicates.
            this.AvailableDateSourceColumns.Clear();

            IEnumerable<CubeDimensionFromField> cdfl = mgObj.CubeDimensionsFromField.Where(x => x.Deploy == true && x.DimensionObject != null && x.DimensionObject.BI4Name == "Date");
            if (cdfl != null && cdfl.Any())
            {
                foreach (CubeDimensionFromField cdff in cdfl)
                    this.AvailableDateSourceColumns.Add(cdff.ColumnOnFact.SourceColumn);
            }

            // Picks the exact name "DateID" or null and replaces any earlier choice: [OrderDateID,
            // DateID] gives DateID, and [OrderDateID] gives null.
            this.DateColumnName = this.AvailableDateSourceColumns.FirstOrDefault(x => x == "DateID");

            // The list has no setter and is filled in place, so its change is announced here
            // explicitly.
            OnPropertyChanged("AvailableDateSourceColumns");
        }

        public void Reset()
        {
            this.DateColumnName = null;
            this.ProcessLastPartitionsNo = 1;
        }
    }
}
