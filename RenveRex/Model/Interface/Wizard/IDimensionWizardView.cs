/*
 * Dimension wizard view that exposes a settable untyped DataContext.
 */
using System;
using System.Windows.Controls;

namespace RenveRex.Model.Interface.Wizard
{
    public interface IDimensionWizardView: UI.IWizardView
    {
        Object DataContext { get; set; }
    }
}
