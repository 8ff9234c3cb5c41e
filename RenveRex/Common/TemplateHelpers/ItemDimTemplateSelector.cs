/*
 * Chooses a text box or a label for an item dimension cell in the companies step, according to the
 * ShowTextBox flag of CompaniesStepViewModel.
 */
using System.Windows;
using System.Windows.Controls;
using RenveRex.Common.View.ConfigurationWizard;
using RenveRex.Common.ViewModel;
using RenveRex.Utility.Helpers;

namespace RenveRex.Common.TemplateHelpers
{
    public class ItemDimTemplateSelector : DataTemplateSelector
    {
        public DataTemplate LabelTemplate { get; set; }
        public DataTemplate TextBoxTemplate { get; set; }
        
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // A null item gets no template, and a cell with no CompaniesStep ancestor gets the
            // label.
            if (item == null)
                return null;
            else
            {
                CompaniesStep wc = UIHelpers.TryFindParent<CompaniesStep>(container);
                if (wc == null)
                    return LabelTemplate;

                CompaniesStepViewModel vm = wc.DataContext as CompaniesStepViewModel;

                if (vm.ShowTextBox)
                    return TextBoxTemplate;
                else
                    return LabelTemplate;
            }
        }
    }
}
