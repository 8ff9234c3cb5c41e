/*
 * Validation built on IDataErrorInfo, which supplies an Error string and a per-property error
 * indexer; it adds a read-only name state and a call that sets the message and the state together.
 */
using RenveRex.Model.Enums;
using System.ComponentModel;

namespace RenveRex.Model.CustomizationModuleRepository.Core
{
    public interface IWizValidator : IDataErrorInfo
    {
        CustomizationObjectState NameState { get; }
        void RefreshObjectState(string errorMessage, CustomizationObjectState objectState);        
    }
}
