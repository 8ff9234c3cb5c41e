/*
 * Chooses the WPF data template for a data source item by its runtime type, picking one of four
 * template properties that whoever creates the selector assigns.
 */
using RenveRex.Model.Dynamics.AX;
using RenveRex.Model.General.External;
using RenveRex.Model.General.PBI;
using System.Windows;
using System.Windows.Controls;
using System;

namespace RenveRex.Helpers
{
    public class DataSourceTemplateSelector : DataTemplateSelector
    {
        public DataTemplate AxDataSourceTemplate { get; set; }
        public DataTemplate PbiDatamartTemplate { get; set; }
        /// <summary>
        /// Chosen for CRMDataSource items.
        /// </summary>
        public DataTemplate CrmDatamartTemplate { get; set; }
        /// <summary>
        /// Chosen for ExternalDataSource items.
        /// </summary>
        public DataTemplate SqlDatamartTemplate { get; set; }

        /// <summary>
        /// Matches on the exact runtime type, so subclasses do not match. Null and every other item
        /// get AxDataSourceTemplate.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            DataTemplate result = AxDataSourceTemplate;

            if (item != null)
            {
                Type t = item.GetType();

                if (t == typeof(PbiDatamartDataSource))
                    result = PbiDatamartTemplate;
                else if (t == typeof(CRMDataSource))
                    result = CrmDatamartTemplate;
                else if (t == typeof(ExternalDataSource))
                    result = SqlDatamartTemplate;
            }

            // This is null when the template property chosen for the item was never assigned.
            return result;
        }
    }
}
