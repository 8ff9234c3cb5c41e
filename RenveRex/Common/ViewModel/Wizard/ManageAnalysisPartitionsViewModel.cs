using RenveRex.Data;
using RenveRex.Data.Wizard;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.General.AnalysisDatabase.Partition;
using RenveRex.Model.UI;
using RenveRex.Utility;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace RenveRex.Common.ViewModel.Wizard
{
    /// <summary>
    /// Tab for the partitions of the multidimensional cubes that the SSIS process flow builds and
    /// processes (Instance.BI4CubePartitions): the cubes not yet partitioned, the partitioned
    /// cubes, their measure groups and the partitions of the selected measure group. Changes are
    /// saved with the instance.
    /// </summary>
    [Export(typeof(ManageAnalysisPartitionsViewModel))]
    [ViewExport(typeof(ManageAnalysisPartitionsViewModel))]
    public class ManageAnalysisPartitionsViewModel : WorkspaceViewModel
    {
        private CubeObject _selectedAvailableCube;
        private CustomAnalysisCubePartition _selectedCube;
        private CustomAnalysisMeasureGroup _selectedMeasureGroup;
        private CustomAnalysisPartition _selectedPartition;
        private DelegateCommand _addCubeCommand;
        private DelegateCommand _removeCubeCommand;
        private DelegateCommand _addPartitionCommand;
        private DelegateCommand _removePartitionCommand;

        [Import(typeof(IWizardDataSources))]
        private IWizardDataSources WizardDataSources { get; set; }

        private RalreTo Instance => WizardDataSources?.Instance;

        public ManageAnalysisPartitionsViewModel()
        {
            TabCaption = "Analysis Partitions";
        }

        public IEnumerable<CubeObject> AvailableCubes
        {
            get
            {
                var cubes = WizardDataSources?.DataSource?.AnalysisDatabaseObject?.CubeObjects;
                return cubes == null || Instance == null ? null : cubes.Where(c => !Instance.BI4CubePartitions.Any(p => p.CubeId == c.ID)).ToList();
            }
        }

        public List<CustomAnalysisCubePartition> Cubes => Instance?.BI4CubePartitions;

        public List<CustomAnalysisMeasureGroup> MeasureGroups => SelectedCube?.MeasureGroups;

        public List<CustomAnalysisPartition> Partitions => SelectedMeasureGroup?.Partitions;

        public CubeObject SelectedAvailableCube
        {
            get { return _selectedAvailableCube; }
            set { _selectedAvailableCube = value; OnPropertyChanged("SelectedAvailableCube"); }
        }

        public CustomAnalysisCubePartition SelectedCube
        {
            get { return _selectedCube; }
            set
            {
                _selectedCube = value;
                SelectedMeasureGroup = null;
                OnPropertyChanged("SelectedCube");
                OnPropertyChanged("MeasureGroups");
            }
        }

        public CustomAnalysisMeasureGroup SelectedMeasureGroup
        {
            get { return _selectedMeasureGroup; }
            set
            {
                _selectedMeasureGroup = value;
                SelectedPartition = null;
                OnPropertyChanged("SelectedMeasureGroup");
                OnPropertyChanged("Partitions");
                OnPropertyChanged("ColumnName");
            }
        }

        public CustomAnalysisPartition SelectedPartition
        {
            get { return _selectedPartition; }
            set { _selectedPartition = value; OnPropertyChanged("SelectedPartition"); OnPropertyChanged("From"); OnPropertyChanged("To"); }
        }

        /// <summary>
        /// The selected measure group's partition column, and the selected partition's range
        /// (yyyyMMdd keys): editing them rebuilds the partitions' queries, which the deploy reads.
        /// </summary>
        public string ColumnName
        {
            get { return SelectedMeasureGroup?.ColumnName; }
            set { if (SelectedMeasureGroup == null) return; SelectedMeasureGroup.ColumnName = value; SelectedMeasureGroup.Partitions.ForEach(SetQuery); }
        }

        public int From
        {
            get { return SelectedPartition?.From ?? 0; }
            set { if (SelectedPartition == null) return; SelectedPartition.From = value; SetQuery(SelectedPartition); }
        }

        public int To
        {
            get { return SelectedPartition?.To ?? 0; }
            set { if (SelectedPartition == null) return; SelectedPartition.To = value; SetQuery(SelectedPartition); }
        }

        public DelegateCommand AddCubeCommand => _addCubeCommand ?? (_addCubeCommand = new DelegateCommand(OnAddCube));
        public DelegateCommand RemoveCubeCommand => _removeCubeCommand ?? (_removeCubeCommand = new DelegateCommand(OnRemoveCube));
        public DelegateCommand AddPartitionCommand => _addPartitionCommand ?? (_addPartitionCommand = new DelegateCommand(OnAddPartition));
        public DelegateCommand RemovePartitionCommand => _removePartitionCommand ?? (_removePartitionCommand = new DelegateCommand(OnRemovePartition));

        /// <summary>
        /// The selected cube is partitioned per measure group, each starting with no partitions;
        /// a wizard fact's partitions read its warehouse table.
        /// </summary>
        private void OnAddCube()
        {
            if (SelectedAvailableCube == null || Instance == null)
                return;

            var cube = new CustomAnalysisCubePartition { CubeId = SelectedAvailableCube.ID, IsSelected = true };
            cube.MeasureGroups.AddRange(SelectedAvailableCube.MeasureGroupObjects.Select(mg => new CustomAnalysisMeasureGroup { MGId = mg.ID, FactName = mg.FactObject?.DWHTableName ?? mg.BI4Name }));
            Instance.BI4CubePartitions.Add(cube);
            SelectedAvailableCube = null;
            SelectedCube = cube;
            Changed("AvailableCubes", "Cubes");
        }

        private void OnRemoveCube()
        {
            if (SelectedCube == null)
                return;

            Instance.BI4CubePartitions.Remove(SelectedCube);
            SelectedCube = null;
            Changed("AvailableCubes", "Cubes");
        }

        /// <summary>
        /// The partitions a measure group may have, in order: the deploy names them 01_, 02_ and
        /// 03_ by their place in the list, and the SSIS merge looks them up by these IDs.
        /// </summary>
        private static readonly string[] PartitionKinds = { "Current", "Intermediate", "Archive" };

        /// <summary>
        /// A new partition is the first kind the measure group does not have yet, placed by its
        /// order number, with the measure group's fact and column.
        /// </summary>
        private void OnAddPartition()
        {
            if (SelectedMeasureGroup == null)
                return;

            string kind = PartitionKinds.FirstOrDefault(k => !SelectedMeasureGroup.Partitions.Any(p => p.PartitionID == k));
            if (kind == null)
                return;

            var partition = new CustomAnalysisPartition
            {
                OrderID = System.Array.IndexOf(PartitionKinds, kind) + 1,
                PartitionID = kind,
                FactName = SelectedMeasureGroup.FactName,
                ColumnName = SelectedMeasureGroup.ColumnName
            };
            SelectedMeasureGroup.Partitions.Insert(SelectedMeasureGroup.Partitions.Count(p => p.OrderID < partition.OrderID), partition);
            SelectedPartition = partition;
            SetQuery(partition);
        }

        /// <summary>
        /// A partition's query is its kind's (Get*QueryString) over the measure group's column.
        /// </summary>
        private void SetQuery(CustomAnalysisPartition partition)
        {
            partition.ColumnName = SelectedMeasureGroup.ColumnName;
            partition.PartitionQuery = partition.PartitionID == "Current" ? partition.GetCurrentQueryString()
                : partition.PartitionID == "Intermediate" ? partition.GetIntermediateQueryString() : partition.GetArchiveQueryString();
            Changed("Partitions");
        }

        private void OnRemovePartition()
        {
            if (SelectedMeasureGroup == null || SelectedPartition == null)
                return;

            SelectedMeasureGroup.Partitions.Remove(SelectedPartition);
            SelectedPartition = null;
            Changed("Partitions");
        }

        /// <summary>
        /// Opening the tab (the main window sets IsActive) loads the wizard sources, whose cubes
        /// are offered.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == "IsActive" && IsActive && WizardDataSources != null)
            {
                WizardDataSources.ReloadWizardDataSources(false);
                base.OnPropertyChanged("AvailableCubes");
            }
        }

        private void Changed(params string[] properties)
        {
            foreach (string property in properties)
                OnPropertyChanged(property);
            ChangeSaveState();
        }
    }
}
