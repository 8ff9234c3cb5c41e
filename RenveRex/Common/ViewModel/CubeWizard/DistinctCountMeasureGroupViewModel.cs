/*
 * Creates a distinct count measure group of a cube or edits an existing one, remembering whether
 * it started new. Picking a measure group narrows Sources to that group's field-based dimensions,
 * and the source is chosen among them. CheckDistinctCountMeasureGroupObjectState drops a source
 * that is no longer offered and refreshes CanApply. Apply copies the name and source onto the
 * object and adds it to the cube only when it is new.
 */
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.Enums;
using RenveRex.Utility;
using System.Collections.Generic;
using System.Linq;

namespace RenveRex.Common.ViewModel.CubeWizard
{
    /// <summary>
    /// Adds or edits a distinct count measure group of a cube: its name, the measure group it goes
    /// with and the dimension field whose distinct members it counts.
    /// </summary>
    public class DistinctCountMeasureGroupViewModel : ViewModelBase<DistinctCountMeasureGroupViewModel>
    {
        public CubeObject Cube { get; private set; }

        public DistinctCountMeasureGroupObject DistinctCountMeasureGroup { get; private set; }

        private readonly bool _isNew;

        public DistinctCountMeasureGroupViewModel(object cubeObjectManaging)
            : this(cubeObjectManaging, null)
        {
        }

        public DistinctCountMeasureGroupViewModel(object cubeObjectManaging, object distinctCountMeasureGroupManaging)
        {
            Cube = cubeObjectManaging as CubeObject;
            DistinctCountMeasureGroup = distinctCountMeasureGroupManaging as DistinctCountMeasureGroupObject;
            // When no existing group is passed in, a new one is made; it joins the cube only in
            // Apply.
            _isNew = DistinctCountMeasureGroup == null;
            if (_isNew)
                DistinctCountMeasureGroup = new DistinctCountMeasureGroupObject { CustomizationType = CustomizationType.CustomDistinctCountMeasureGroup };
            else
            {
                Name = DistinctCountMeasureGroup.BI4Name;
                Source = DistinctCountMeasureGroup.Source as CubeDimensionObjectFromField;
                // When editing, the associated measure group is the first whose field dimensions
                // contain the stored source; setting it through the property also raises Sources.
                // If no group holds the source, it stays null and Sources is empty.
                AssociatedMeasureGroup = MeasureGroups.FirstOrDefault(x => x.DimensionActionItemsFromField != null && x.DimensionActionItemsFromField.Contains(Source));
            }
        }

        /// <summary>
        /// Name raises no change notice, so callers use RefreshButtons to update CanApply after it
        /// changes.
        /// </summary>
        public string Name { get; set; }

        public IEnumerable<MeasureGroupObject> MeasureGroups => Cube?.MeasureGroupObjects ?? Enumerable.Empty<MeasureGroupObject>();

        private MeasureGroupObject _associatedMeasureGroup;
        public MeasureGroupObject AssociatedMeasureGroup
        {
            get { return _associatedMeasureGroup; }
            set
            {
                _associatedMeasureGroup = value;
                OnPropertyChanged("AssociatedMeasureGroup");
                OnPropertyChanged("Sources");
            }
        }

        public IEnumerable<CubeDimensionObjectFromField> Sources => AssociatedMeasureGroup?.DimensionActionItemsFromField ?? Enumerable.Empty<CubeDimensionObjectFromField>();

        public CubeDimensionObjectFromField Source { get; set; }

        /// <summary>
        /// A name is needed that no other measure group of the cube has, and a source field.
        /// </summary>
        public bool CanApply => Cube != null && !string.IsNullOrWhiteSpace(Name) && Source != null
                                && !Cube.MeasureGroupObjects.Any(x => x.BI4Name == Name)
                                && !Cube.DistinctCountMeasureGroups.Any(x => x != DistinctCountMeasureGroup && x.BI4Name == Name);

        public void RefreshButtons()
        {
            OnPropertyChanged("CanApply");
        }

        public void CheckDistinctCountMeasureGroupObjectState()
        {
            // Clears a source that belonged to a previously chosen measure group, for example
            // after AssociatedMeasureGroup changed.
            if (Source != null && !Sources.Contains(Source))
                Source = null;
            OnPropertyChanged("Source");
            RefreshButtons();
        }

        /// <summary>
        /// Writes the name and source to the measure group; a new one joins the cube.
        /// </summary>
        public bool Apply()
        {
            // CanApply is checked again here. Keeping the name "Customers" while editing passes,
            // because the group itself is skipped in the second check, but a measure group with
            // that name blocks it.
            if (!CanApply)
                return false;
            DistinctCountMeasureGroup.BI4Name = Name;
            DistinctCountMeasureGroup.Source = Source;
            if (_isNew)
                Cube.AddCustomDistinctCountMeasureGroupFromCombinedJsonCube(DistinctCountMeasureGroup);
            return true;
        }
    }
}
