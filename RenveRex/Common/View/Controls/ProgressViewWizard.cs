using RenveRex.Common.View.ModalView;

namespace RenveRex.Common.View.Controls
{
    /// <summary>
    /// The progress the development wizard shows beside its steps.
    /// </summary>
    public class ProgressViewWizard : ProgressView2
    {
    }
}
