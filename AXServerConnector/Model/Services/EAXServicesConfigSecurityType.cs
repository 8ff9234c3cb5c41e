namespace AXServerConnector.Model.Services
{
    /// <summary>
    /// How a services connector signs in: as the Windows user running the program, as the user
    /// named in the config, or with a certificate (AX7).
    /// </summary>
    public enum EAXServicesConfigSecurityType
    {
        CurrentUser,
        SpecificUser,
        Certificate
    }
}
