namespace RenveRex.Model.AX
{
    /// <summary>
    /// Instance over Dynamics AX / Finance and Operations sources.
    /// </summary>
    public class BI4AXInstance : RalreTo
    {
    }
}
