/*
 * Declares an empty class whose only member is a parameterless constructor.
 */
namespace RenveRex.Model.Interface
{
    public class IModuleManagment
    {
        public IModuleManagment()
        {

        }
    }
}
