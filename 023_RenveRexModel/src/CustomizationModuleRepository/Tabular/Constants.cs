namespace RenveRex.Model.CustomizationModuleRepository.Tabular
{
    /// <summary>
    /// Codes of the errors the tabular customization objects raise.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// Writing an object's translations into the model cultures failed.
        /// </summary>
        public const string NOTIF_ERR_500100 = "NOTIF_ERR_500100";
    }
}
