/*
 * Holds a single name string and raises a "Name" change notification on every assignment, even
 * when the new value equals the old one.
 */
using RenveRex.Model.CustomizationModuleRepository.Core;

namespace RenveRex.Model.CustomizationModuleRepository.Framework
{
    public  class FrameworkColumnObject : CustomizationObjectBase
    {

        #region Public Properties

        private string _name;
        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        #endregion
    }
}
