/*
 * Dialog that hands one measure, its display-folder parent, the full folder list and the target
 * mode to a view model; OK applies the choice through that view model and then sets a true result.
 */
using RenveRex.Common.ViewModel.CubeWizard;
using RenveRex.Model;
using RenveRex.Model.CustomizationModuleRepository.Core;
using System.Collections.Generic;
using System.Windows;

namespace RenveRex.Common.View.CubeWizard
{
    /// <summary>
    /// Picks the display folders of one measure; they are set on the measure only on OK.
    /// </summary>
    public partial class MeasureDisplayFoldersWindow : Window
    {
        public MeasureDisplayFoldersViewModel ViewModel => DataContext as MeasureDisplayFoldersViewModel;

        public MeasureDisplayFoldersWindow(IMeasureObjectBase measureObject, IWizDisplayFoldersParentObject parent, IEnumerable<IDisplayFolder> allDisplayFolders, InstanceTargetMode targetMode, Window owner = null)
        {
            InitializeComponent();
            DataContext = new MeasureDisplayFoldersViewModel(measureObject, parent, allDisplayFolders, targetMode);
            if (owner != null)
                Owner = owner;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // Apply runs first because setting DialogResult closes the window at once, so the
            // caller sees true only after the measure has been updated.
            ViewModel.Apply();
            DialogResult = true;
        }
    }
}
