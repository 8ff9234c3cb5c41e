using System.Collections.Generic;
using System.Linq;

using RenveRex.Model.CustomizationModuleRepository.Core;

using Microsoft.AnalysisServices.Tabular;
using Newtonsoft.Json;

namespace RenveRex.Model.CustomizationModuleRepository.Tabular
{
    /// <summary>
    /// A measure of a tabular measure group: its model measure, format, visibility and display
    /// folders; the kinds of measure give it its expression.
    /// </summary>
    public class MeasureObjectBase : CustomizationNamedMetadataObject, IMeasureObjectBase
    {
        private string _formatString;
        private bool _visible = true;
        private bool _zeroAsNull;

        [JsonIgnore]
        public TabularMeasureGroupObject Parent { get; set; }

        [JsonIgnore]
        public Measure Measure => AnalyticalObject as Measure;

        public string FormatString { get => _formatString; set { _formatString = value; OnPropertyChanged(nameof(FormatString)); } }

        public bool Visible { get => _visible; set { _visible = value; OnPropertyChanged(nameof(Visible)); } }

        /// <summary>
        /// A zero result is shown as blank.
        /// </summary>
        public bool ZeroAsNull { get => _zeroAsNull; set { _zeroAsNull = value; OnPropertyChanged(nameof(ZeroAsNull)); } }

        public MeasureDisplayFoldersObject MeasureDisplayFolderObjects { get; set; } = new MeasureDisplayFoldersObject();

        [JsonConstructor]
        public MeasureObjectBase() : base() { }

        public MeasureObjectBase(TabularMeasureGroupObject parent, CustObjType customizationType) : base(customizationType)
        {
            Parent = parent;
        }

        public void SetMeasureDisplayFolders(IEnumerable<TabularDisplayFolderObject> displayFolders)
        {
            if (MeasureDisplayFolderObjects == null) MeasureDisplayFolderObjects = new MeasureDisplayFoldersObject();
            MeasureDisplayFolderObjects.SetDisplayFolders(displayFolders);
        }

        /// <summary>
        /// Writes name, format, visibility, display folders and expression to the model measure.
        /// </summary>
        public override void Rebuild()
        {
            base.Rebuild();
            if (Measure == null) return;
            Measure.Name = BI4Name;
            Measure.FormatString = FormatString;
            Measure.IsHidden = !Visible;
            Measure.DisplayFolder = MeasureDisplayFolderObjects?.GenerateDisplayFoldersExpression();
            GenerateAnalyticalExpression();
        }

        protected virtual void GenerateAnalyticalExpression() { }

        /// <summary>
        /// Puts the measure on the table: a measure of the same name is replaced by a copy of this
        /// one, so the object keeps its own measure.
        /// </summary>
        public virtual void CopyToModel(Table table)
        {
            if (Measure == null) return;
            var existing = table.Measures.FirstOrDefault(x => x.Name == Measure.Name);
            if (existing != null) table.Measures.Remove(existing);
            table.Measures.Add(Measure.Clone());
        }
    }
}
