/*
 * Kinds of automatic execution; None is first, so it is the default value 0.
 */
namespace RenveRex.Utility.Enums
{
    public enum AutoExecutionType
    {
        None,
        ProcessFlow,
        ProcessFlowThroughRoboticTests,
        RoboticTests,
        BI4QuickUpdateSvc,
        BI4WriteBackSvc
    }
}
