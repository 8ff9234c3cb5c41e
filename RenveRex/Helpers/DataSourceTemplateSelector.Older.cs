using RenveRex.Model.Dynamics.AX;
using RenveRex.Model.General.PBI;
using System.Windows;
using System.Windows.Controls;

namespace RenveRex.Helpers
{
public class DataSourceTemplateSelector : System.Windows.Controls.DataTemplateSelector
{
    public DataTemplate AxDataSourceTemplate { get; set; }
    public DataTemplate PbiDatamartTemplate { get; set; }
    public DataTemplate CrmDatamartTemplate { get; set; }

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        // Null items and every type other than PbiDatamartDataSource and CRMDataSource get
        // AxDataSourceTemplate, which may itself be null if never set.
        DataTemplate template = this.AxDataSourceTemplate;
        if (item != null)
        {
            System.Type type = item.GetType();
            // Exact type match, so a subclass of PbiDatamartDataSource or CRMDataSource still
            // falls back to AxDataSourceTemplate.
            if (type == typeof(PbiDatamartDataSource))
                template = PbiDatamartTemplate;
            else if (type == typeof(CRMDataSource))
                template = CrmDatamartTemplate;
        }
        return template;
    }
}
}
