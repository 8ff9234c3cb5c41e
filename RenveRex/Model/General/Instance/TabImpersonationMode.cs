/*
 * Impersonation choices with display text in Description attributes. The values 2 and 5 are set
 * explicitly, not by position.
 */
using System.ComponentModel;

namespace RenveRex.Model.General.Instance
{
    public enum TabImpersonationMode
    {
        [Description("Account")]
        ImpersonateAccount = 2,
        [Description("Service Account")]
        ImpersonateServiceAccount = 5,
    }
}
