/*
 * Translates between SalesDeliveryDateEnum members and readable labels. This lets enum values be
 * shown as text and lets a chosen label be written back as the enum.
 */
using RenveRex.Model.Enums;
using System;
using System.Globalization;
using System.Windows.Data;

namespace RenveRex.Common.Converters
{
    public class StringToSalesDeliveryDateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object paremeter, CultureInfo culture)
        {
            if (value != null)
            {
                // Only the four members listed below have labels. A different type, or a member
                // without a case, returns null.
                if (value is SalesDeliveryDateEnum)
                {

                    switch ((SalesDeliveryDateEnum)value)
                    {
                        case SalesDeliveryDateEnum.PlannedDeliveryDate:
                            // Each label splits the member name into words, so PlannedDeliveryDate
                            // becomes "Planned Delivery Date".
                            return "Planned Delivery Date";
                        case SalesDeliveryDateEnum.PlannedShipmentDate:
                            return "Planned Shipment Date";
                        case SalesDeliveryDateEnum.PromisedDeliveryDate:
                            return "Promised Delivery Date";
                        case SalesDeliveryDateEnum.RequestedDeliveryDate:
                            return "Requested Delivery Date";
                    }
                }
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                // ConvertBack matches the exact label text produced by Convert, so the two
                // switches must change together. Any other text, including the same words in
                // different casing, returns null.
                switch (value.ToString())
                {
                    case "Planned Delivery Date":
                        return SalesDeliveryDateEnum.PlannedDeliveryDate;
                    case "Planned Shipment Date":
                        return SalesDeliveryDateEnum.PlannedShipmentDate;
                    case "Promised Delivery Date":
                        return SalesDeliveryDateEnum.PromisedDeliveryDate;
                    case "Requested Delivery Date":
                        return SalesDeliveryDateEnum.RequestedDeliveryDate;
                }
            }
            return null;
        }
    }
}
