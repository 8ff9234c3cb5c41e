/*
 * Contract for a check that runs and then exposes its validation messages.
 */
using System.Collections.Generic;

namespace RenveRex.Localization.Verification
{
    public interface IVerifier
    {
        bool Verify();

        List<SValidationEntry> VerificationMessages { get; }
    }
}
