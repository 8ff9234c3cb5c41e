namespace AXServerConnector.Model
{
    public abstract partial class AXConnectorBase
    {
        /// <summary>
        /// Template of the translation options file for this server version, without tables.
        /// </summary>
        protected virtual RenveRex.Model.Modules.Translations.TranslationOptions CreateTranslationOptionsFile()
        {
            return new RenveRex.Model.Modules.Translations.TranslationOptions();
        }
    }
}
