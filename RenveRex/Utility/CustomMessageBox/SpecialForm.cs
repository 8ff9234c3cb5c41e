/*
 * Enum of special forms with a single member, ManageModelUpdateFact.
 */
using System.Windows;
using System.Windows.Controls;

namespace RenveRex.Utility.CustomMessageBox
{
    public enum SpecialForm
    {
        ManageModelUpdateFact,

    }
}
