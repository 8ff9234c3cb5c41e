/*
 * Wizard update service that adds TabularDimCalcGroupObject items to update, one per call.
 */
using RenveRex.Model.CustomizationModuleRepository.Tabular;

namespace RenveRex.Model.Interface.Services
{
    public interface IUpdateDimCalcGroupsService: IWizardUpdateServiceBase, IService
    {
        void AddDimCalcGroupToUpdate(TabularDimCalcGroupObject dimCalcGroupObject);
    }

}
