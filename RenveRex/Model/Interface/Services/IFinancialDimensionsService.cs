/*
 * Declares how to reload folders and how to add or remove Dim folders and files: adding takes a
 * code, removing takes an index, and each returns a bool.
 */
namespace RenveRex.Model.Interface.Services
{
    public interface IFinancialDimensionsService
    {
        void ReloadFolders();
        bool AddDimFoldersAndFiles(string code);
        bool RemoveDimFoldersAndFiles(int index);
    }       
}
