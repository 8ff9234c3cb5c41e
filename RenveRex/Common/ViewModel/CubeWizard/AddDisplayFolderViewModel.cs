using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using RenveRex.Utility;

namespace RenveRex.Common.ViewModel.CubeWizard
{
    /// <summary>
    /// Names a new display folder and adds it to the object that holds the folders (a cube or a
    /// measure group).
    /// </summary>
    public class AddDisplayFolderViewModel : ViewModelBase<AddDisplayFolderViewModel>
    {
        public IWizDisplayFoldersParentObject Parent { get; private set; }

        public IDisplayFolder DisplayFolderObject { get; private set; }

        public AddDisplayFolderViewModel(IWizDisplayFoldersParentObject parent)
        {
            Parent = parent;
            DisplayFolderObject = new TabularDisplayFolderObject(parent as INamedObject);
        }

        /// <summary>
        /// Adds the folder unless the parent refuses it (an empty name or one already taken).
        /// </summary>
        public bool AddDisplayFolder()
        {
            if (!Parent.CanAddDisplayFolder(DisplayFolderObject))
                return false;
            Parent.AddDisplayFolder(DisplayFolderObject);
            return true;
        }
    }
}
