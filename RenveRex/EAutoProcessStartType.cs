/*
 * Lists automatic start choices: none (the default zero value), legacy, deploy or process scopes,
 * and error.
 */
namespace RenveRex
{
    public enum EAutoProcessStartType
    {
        NoAutoProcess,
        Legacy,
        DeployAll,
        DeployStage,
        DeployDWH,
        DeploySSAS,
        ProcessAll,
        ProcessStage,
        ProcessDWH,
        ProcessSSAS,
        Error
    }
}
