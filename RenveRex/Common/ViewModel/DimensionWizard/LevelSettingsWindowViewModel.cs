/*
 * Edits the HideMemberIf setting of one hierarchy level. The constructor lists every HideIfValue
 * and preselects the level's current value; the level changes only when OnApplySettings copies the
 * selection back, so closing without it leaves the level as it was.
 */
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Utility;
using Microsoft.AnalysisServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenveRex.Common.ViewModel.DimensionWizard
{
    public class LevelSettingsWindowViewModel : ViewModelBase<LevelSettingsWindowViewModel>
    { 
        private HideIfValue _selectedHideIfValue;
        private List<HideIfValue> _availableHideIfValues;
        private DimensionHierarchyLevelObject _levelManaging;

        public HideIfValue SelectedHideIfValue
        {
            get { return _selectedHideIfValue; }
            set { _selectedHideIfValue = value; OnPropertyChanged("SelectedHideIfValue"); }
        }

        public string ParentHierarchyName
        {
            get { return _levelManaging != null && _levelManaging.Parent != null ? _levelManaging.Parent.BI4Name : string.Empty; }
        }

        public string LevelName
        {
            get { return _levelManaging != null ? _levelManaging.BI4Name : string.Empty; }
        }

        public List<HideIfValue> AvailableHideIfValues
        {
            get { return _availableHideIfValues; }
        }

        public LevelSettingsWindowViewModel(DimensionHierarchyLevelObject levelObject)
        {
            _levelManaging = levelObject;

            // Enum.GetValues returns the values in ascending order of their underlying numbers.
            _availableHideIfValues = Enum.GetValues(typeof(HideIfValue)).Cast<HideIfValue>().ToList();
            OnPropertyChanged("AvailableHideIfValues");
            // Set through the property so the selection notification fires.
            SelectedHideIfValue = levelObject.LevelHideMemberIf;
        }

        public void OnApplySettings()
        {
            _levelManaging.LevelHideMemberIf = SelectedHideIfValue;
        }
    }
}
