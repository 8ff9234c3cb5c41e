/*
 * Framework table of DwhObjectType Help whose HelpType raises a property change notification on
 * every set.
 */
using RenveRex.Model.Enums;

namespace RenveRex.Model.CustomizationModuleRepository.Framework
{
    public class HelpTableObject : FrameworkTableObject
    {
        public HelpTableType HelpType
        {
            get => _helpType;
            set
            {
                _helpType = value;
                OnPropertyChanged("HelpType");
            }
        }

        /// <summary>
        /// New objects start with HelpDim as their HelpType.
        /// </summary>
        private HelpTableType _helpType = HelpTableType.HelpDim;

        public HelpTableObject() : base(Enums.DwhObjectType.Help)
        {
        }

    }
}
