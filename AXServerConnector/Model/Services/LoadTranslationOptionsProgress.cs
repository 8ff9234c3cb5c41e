/*
 * Internal class with no state; its constructor does nothing.
 */
using AXServerConnector.Model.Metadata;


namespace AXServerConnector.Model.Services
{
    internal class LoadTranslationOptionsProgress
    {
        public LoadTranslationOptionsProgress()
        {
            
        }
    }
}
