/*
 * Translates between PurchaseDeliveryDateEnum members and readable labels. This lets enum values
 * be shown as text and lets a chosen label be written back as the enum.
 */
using RenveRex.Model.Enums;
using System;
using System.Globalization;
using System.Windows.Data;

namespace RenveRex.Common.Converters
{
    public class StringToPurchaseDeliveryDateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object paremeter, CultureInfo culture)
        {
            if (value != null)
            {
                // Only the four members listed below have labels. A different type, or a member
                // without a case, returns null.
                if (value is PurchaseDeliveryDateEnum)
                {
                    switch ((PurchaseDeliveryDateEnum)value)
                    {
                        case PurchaseDeliveryDateEnum.ExpectedReceiptDate:
                            // Each label splits the member name into words, so ExpectedReceiptDate
                            // becomes "Expected Receipt Date".
                            return "Expected Receipt Date";
                        case PurchaseDeliveryDateEnum.PlannedReceiptDate:
                            return "Planned Receipt Date";
                        case PurchaseDeliveryDateEnum.PromisedReceiptDate:
                            return "Promised Receipt Date";
                        case PurchaseDeliveryDateEnum.RequestedReceiptDate:
                            return "Requested Receipt Date";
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
                    case "Expected Receipt Date":
                        return PurchaseDeliveryDateEnum.ExpectedReceiptDate;
                    case "Planned Receipt Date":
                        return PurchaseDeliveryDateEnum.PlannedReceiptDate;
                    case "Promised Receipt Date":
                        return PurchaseDeliveryDateEnum.PromisedReceiptDate;
                    case "Requested Receipt Date":
                        return PurchaseDeliveryDateEnum.RequestedReceiptDate;
                }
            }
            return null;
        }
    }
}
