using RenveRex.Model.AccountingPeriod;
using RenveRex.Model.UI;

namespace RenveRex.Common.ViewModel.Properties
{
    /// <summary>
    /// Date page of the settings screen: the instance's fiscal dates with the calendar type and
    /// fiscal date chosen in them.
    /// </summary>
    [ViewExport(typeof(DatePropertiesViewModel))]
    public class DatePropertiesViewModel : WorkspaceViewModel
    {
        private FiscalDate fiscalDates;
        private int selectedTypeOfCalendar;
        private int selectedFiscalDate;

        public FiscalDate FiscalDates { get { return fiscalDates; } set { fiscalDates = value; OnPropertyChanged("FiscalDates"); } }
        public int SelectedTypeOfCalendar { get { return selectedTypeOfCalendar; } set { selectedTypeOfCalendar = value; OnPropertyChanged("SelectedTypeOfCalendar"); } }
        public int SelectedFiscalDate { get { return selectedFiscalDate; } set { selectedFiscalDate = value; OnPropertyChanged("SelectedFiscalDate"); } }
    }
}
