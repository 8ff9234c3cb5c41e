using RenveRex.Model.CustomizationModuleRepository;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Utility;

namespace RenveRex.Common.ViewModel.CubeWizard
{
    /// <summary>
    /// Adds an "other" column to a fact: a used column of its own, whose data type and custom SQL
    /// expression are set afterwards in the fields step.
    /// </summary>
    public class AddOtherDwhColumnViewModel : ViewModelBase<AddOtherDwhColumnViewModel>
    {
        public FactObjectCore FactObject { get; private set; }

        public StageColumnObject OtherDwhColumnObject { get; private set; }

        private string _name = string.Empty;
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                OnPropertyChanged("Name");
                OnPropertyChanged("CanAdd");
            }
        }

        public bool CanAdd => !string.IsNullOrWhiteSpace(Name);

        public AddOtherDwhColumnViewModel(FactObjectCore factObject)
        {
            FactObject = factObject;
        }

        public void AddOtherDwhColumn()
        {
            OtherDwhColumnObject = new StageColumnObject(Name) { Use = true };
            FactObject.AddOtherDwhColumn(OtherDwhColumnObject);
        }
    }
}
