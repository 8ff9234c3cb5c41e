/*
 * Owner of display folders: CanAddDisplayFolder is the test to run before AddDisplayFolder, and
 * RemoveDisplayFolder takes a folder back out.
 */
namespace RenveRex.Model.CustomizationModuleRepository.Core
{
    public interface IWizDisplayFoldersParentObject
    {
        bool CanAddDisplayFolder(IDisplayFolder displayFolder);
        void AddDisplayFolder(IDisplayFolder displayFolder);
        void RemoveDisplayFolder(IDisplayFolder displayFolder);
    }
}
