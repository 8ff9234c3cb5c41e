/*
 * Declares a single operation that updates a list of facts for the instance file at a given
 * location.
 */
using System.Collections.Generic;

namespace RenveRex.Model.Interface.Services
{
    public interface IQuickUpdateService
    {
        void UpdateFacts(string instanceFileLocation, List<string> facts);
    }       
}
