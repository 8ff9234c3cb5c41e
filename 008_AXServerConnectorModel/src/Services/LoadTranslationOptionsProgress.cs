using AXServerConnector.Model.Metadata;
using RenveRex.Utility.Models;


namespace AXServerConnector.Model.Services
{
    /// <summary>
    /// Holds no state, so every instance is the same.
    /// </summary>
    internal class LoadTranslationOptionsProgress
    {
        public LoadTranslationOptionsProgress()
        {
            
        }
    }
}
