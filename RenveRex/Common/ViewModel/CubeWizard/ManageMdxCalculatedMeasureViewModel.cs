/*
 * Serves the dialog that creates or edits one MDX calculated measure of a multidimensional cube.
 * The first constructor builds a fresh measure for the cube and marks it as new. The second wraps
 * an existing measure. The dialog binds that measure directly, and Apply adds a new measure to the
 * cube before rebuilding it. Display folders come from the cube, and a folder added through the
 * nested dialog becomes the measure's folder.
 */
using RenveRex.Common.View.CubeWizard;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Model.Enums;
using RenveRex.Utility;
using System.Collections.Generic;
using System.Windows;

namespace RenveRex.Common.ViewModel.CubeWizard
{
    /// <summary>
    /// Creates or edits an MDX calculated measure of a cube. The window binds the measure itself;
    /// a new measure joins the cube and its command is rebuilt on Apply.
    /// </summary>
    public class ManageMdxCalculatedMeasureViewModel : ViewModelBase<ManageMdxCalculatedMeasureViewModel>
    {
        /// <summary>
        /// Set only by the one-argument constructor. It decides whether Apply adds the measure to
        /// the cube.
        /// </summary>
        private readonly bool _isNew;

        public CubeObject CubeObject { get; private set; }
        public MdxCalculatedMeasureObject CalculatedMeasure { get; private set; }

        /// <summary>
        /// Calculated measure is the only type offered, and it is also the default selection.
        /// </summary>
        public IEnumerable<CalculatedObjectType> CalculatedObjectTypes { get; } = new[] { CalculatedObjectType.CalculatedMeasure };
        public CalculatedObjectType SelectedCalculatedObjectType { get; set; } = CalculatedObjectType.CalculatedMeasure;

        public IEnumerable<MeasureGroupObject> MeasureGroups => CubeObject.MeasureGroupObjects;
        public IEnumerable<TabularDisplayFolderObject> DisplayFolders => CubeObject.DisplayFolderObjects;

        /// <summary>
        /// Apply stays disabled while the name is null, empty or whitespace.
        /// </summary>
        public bool CanApply => !string.IsNullOrWhiteSpace(CalculatedMeasure.CalculatedMemberObjectName);

        public ManageMdxCalculatedMeasureViewModel(object cubeObjectManaging)
        {
            // The as cast leaves CubeObject null when the argument is not a CubeObject.
            CubeObject = cubeObjectManaging as CubeObject;
            CalculatedMeasure = new MdxCalculatedMeasureObject(CubeObject);
            _isNew = true;
        }

        public ManageMdxCalculatedMeasureViewModel(object cubeObjectManaging, object calculatedMemberObjectManaging)
        {
            CubeObject = cubeObjectManaging as CubeObject;
            CalculatedMeasure = calculatedMemberObjectManaging as MdxCalculatedMeasureObject;
        }

        /// <summary>
        /// Re-raises CanApply so the Apply button follows changes to the name, the type or the
        /// associated fact.
        /// </summary>
        public void RefreshButtons()
        {
            OnPropertyChanged("CanApply");
        }

        public void OnChangedCalculatedMemberType()
        {
            RefreshButtons();
        }

        public void OnAsociatedMeasureGroupChanged()
        {
            RefreshButtons();
        }

        /// <summary>
        /// A folder added here belongs to the cube and becomes the measure's folder.
        /// </summary>
        public void OnAddNewDisplayFolder(Window owner)
        {
            var window = new AddDisplayFolderWindow(CubeObject, InstanceTargetMode.Analysis_MultiDim, owner);
            if (window.ShowDialog() == true)
            {
                // DisplayFolders reads the cube's folders live, so raising the notification is
                // enough for the list to show the new folder.
                OnPropertyChanged("DisplayFolders");
                CalculatedMeasure.DisplayFolderObject = window.ViewModel.DisplayFolderObject as TabularDisplayFolderObject;
            }
        }

        private DelegateCommand _applyCommand;
        public DelegateCommand ApplyCommand => _applyCommand ?? (_applyCommand = new DelegateCommand(OnApply));

        private void OnApply()
        {
            // A new measure joins the cube only on Apply, so dismissing the dialog without
            // applying leaves the cube's measure list unchanged.
            if (_isNew)
                CubeObject.AddCalculatedMemberObjectFromCombinedJsonCube(CalculatedMeasure);
            CalculatedMeasure.Rebuild();
        }
    }
}
