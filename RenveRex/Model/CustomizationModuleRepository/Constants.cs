namespace RenveRex.Model.CustomizationModuleRepository
{
    /// <summary>
    /// Codes the customization repository gives its wizard exceptions.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Translations of a metadata object could not be built.
        /// </summary>
        public const string NOTIF_ERR_500100 = "500100";
    }
}
