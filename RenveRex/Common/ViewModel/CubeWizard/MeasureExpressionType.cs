using System.ComponentModel;

namespace RenveRex.Common.ViewModel.CubeWizard
{
    /// <summary>
    /// Kind of measure expression edited in the measure expression window; the description is the
    /// window's header.
    /// </summary>
    public enum MeasureExpressionType
    {
        [Description("SQL")]
        Custom,
        [Description("DAX")]
        Dax
    }

    /// <summary>
    /// What the DAX helper lists for the selected table: its columns or its measures.
    /// </summary>
    public enum DaxColMeasSource
    {
        Columns,
        Measures
    }
}
