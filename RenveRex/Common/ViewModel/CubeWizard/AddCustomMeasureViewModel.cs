/*
 * Backs the dialog that creates a new measure on a measure group. The type string ("custom" or
 * "dax") selects both the title and, for tabular groups, which measure class is built. On add,
 * that string also selects how the measure is attached to the group. The Add button follows the
 * new measure's NameState, so the view must call RefreshButtonProperties after the name is edited.
 */
using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Tabular;

namespace RenveRex.Common.ViewModel.CubeWizard
{
    public class AddCustomMeasureViewModel : RenveRex.Utility.ViewModelBase<AddCustomMeasureViewModel>
    {
        /// <summary>
        /// Compared against "custom" and "dax"; any other value shows the Dax title and makes OnAdd
        /// do nothing.
        /// </summary>
        private string _type = "";

        public string TitleText
        {
            get
            {
                return $"Add {(this._type == "custom" ? "Custom" : "Dax")} Measure";
            }
        }

        public IMeasureGroupObject SelectedMeasureGroup { get; set; }
        public IMeasureObjectBase CustomMeasureObject { get; set; }

        public bool IsAddButtonEnabled
        {
            get
            {
                // Relies on the created measure implementing IWizValidator; it is enabled only
                // while the name state is OK.
                return ((IWizValidator)this.CustomMeasureObject).NameState == Model.Enums.CustomizationObjectState.OK;
            }
        }

        public AddCustomMeasureViewModel(IMeasureGroupObject measureGroup, string type)
        {
            this._type = type;
            this.SelectedMeasureGroup = measureGroup;
            // Matches exact runtime types, so subclasses of either group type get no measure
            // object.
            if (measureGroup.GetType() == typeof(MeasureGroupObject))
                CustomMeasureObject = new MeasureObject(SelectedMeasureGroup as MeasureGroupObject);
            else if (measureGroup.GetType() == typeof(TabularMeasureGroupObject))
            {
                if (type == "custom")
                    CustomMeasureObject = new CustomMeasureObject(SelectedMeasureGroup as TabularMeasureGroupObject);
                else if (type == "dax")
                    CustomMeasureObject = new DaxMeasureObject(SelectedMeasureGroup as TabularMeasureGroupObject);
            }

            this.OnPropertyChanged("TitleText");
            this.RefreshButtonProperties();
        }

        public void RefreshButtonProperties()
        {
            this.OnPropertyChanged("IsAddButtonEnabled");
        }

        /// <summary>
        /// Uses the same type string as the constructor, so the measure goes to the list that
        /// matches the class that was built.
        /// </summary>
        internal void OnAdd()
        {
            if (this._type == "custom")
                this.SelectedMeasureGroup.AddCustomMeasureObject(CustomMeasureObject as IMeasureObject);
            else if (this._type == "dax")
                (this.SelectedMeasureGroup as TabularMeasureGroupObject).AddDaxMeasureObject(CustomMeasureObject as DaxMeasureObject);
        }
    }
}
