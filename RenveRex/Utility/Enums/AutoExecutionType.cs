/*
 * Execution types with explicit values running 0 to 11 in sequence. They are not bit flags, so
 * they should not be combined.
 */
namespace RenveRex.Utility.Enums
{
	public enum AutoExecutionType
	{
		None = 0,
		ProcessFlow = 1,
		ProcessFlowThroughRoboticTests = 2,
		RoboticTests = 3,
		BI4QuickUpdateSvc = 4,
		BI4WriteBackSvc = 5,
		GUI = 6,
		AutoProcess = 7,
		AutoProcessWithDeploy = 8,
		QuickUpdate = 9,
		AutoWriteBack = 10,
		RoboticTest = 11
	}
}
