/*
 * Chooses how a financial dimension cell is shown in the companies step: as a combo box, a text
 * box or a plain label, following the ShowComboBox and ShowTextBox flags of
 * CompaniesStepViewModel.
 */
using System.Windows;
using System.Windows.Controls;
using RenveRex.Common.View.ConfigurationWizard;
using RenveRex.Common.ViewModel;
using RenveRex.Utility.Helpers;

namespace RenveRex.Common.TemplateHelpers
{
    public class FinancialDimTemplateSelector : DataTemplateSelector
    {
        public DataTemplate LabelTemplate { get; set; }
        public DataTemplate TextBoxTemplate { get; set; }
        public DataTemplate ComboboxTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item == null)
                return null;
            else
            {
                CompaniesStep wc = UIHelpers.TryFindParent<CompaniesStep>(container);
                // Outside a CompaniesStep the label is always used; when both flags are set, the
                // combo box wins.
                if (wc == null)
                    return LabelTemplate;

                CompaniesStepViewModel vm = wc.DataContext as CompaniesStepViewModel;

                if (vm.ShowComboBox)
                    return ComboboxTemplate;
                else if (vm.ShowTextBox)
                    return TextBoxTemplate;
                else
                    return LabelTemplate;
            }
        }
    }
}
