/*
 * XML-serializable settings for how fiscal dates are derived. FiscalDate holds one instance of
 * each of four option classes (a 4-4-5 quarter calendar, a starting-month offset and two
 * accounting-period table variants) plus the chosen option's index. Each option class returns a
 * fixed ID from 0 to 3 and fixed UI text through getter-only properties, which XmlSerializer
 * skips. Only the settable members round-trip: calendar type, start date, offset, the two flags
 * and the selection. The constructor fills every option, so none is null even when the XML omits
 * it.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace RenveRex.Model.AccountingPeriod
{
    [XmlType(AnonymousType = true), XmlRoot(Namespace = "", IsNullable = false)]
    public class FiscalDate
    {
        /// <summary>
        /// Starts at -1, which matches none of the option IDs 0 to 3. The value is read and written
        /// through the public SelectedFiscalDate property.
        /// </summary>
        [XmlElement("SelectedFiscalDate")]
        private int _SelectedFiscalDate = -1;

        public FiscalDate()
        {
            AccPeriodQarter = new AccPeriodQarter();
            // The default calendar is the 454 variant, one of the three patterns that
            // DescriptionText offers.
            AccPeriodQarter.TypeOfCalendar = new TypeOfCalendar {TypeID=0, TypeValue=454};
            AccPeriodOffset = new AccPeriodOffset();
            AccPeriodUK = new AccPeriodUK();
            AccPeriod = new AccPeriod();

        }

        public int SelectedFiscalDate
        {
            get
            {
                return _SelectedFiscalDate;
            }
            set
            {
                this._SelectedFiscalDate = value;
            }
        }

        public AccPeriodQarter AccPeriodQarter { get; set; }

        public AccPeriodOffset AccPeriodOffset { get; set; }

        public AccPeriodUK AccPeriodUK { get; set; }

        public AccPeriod AccPeriod { get; set; }
    }

    [XmlType(AnonymousType = true)]
    public class AccPeriodQarter
    {
        public bool IsCheckedNextCalendar
        {
            get;
            set;
        }

        public int ID
        {
            // Fixed ID 0. The other option classes return 1, 2 and 3, so an ID identifies one
            // option among the four.
            get { return 0; }
        }

        public string OptionDescriptionText
        {
            get { return "4–4–5 calendar"; }
        }

        public string DescriptionText
        {
            get { return "Year is devided into 4 quarters, 13 weeks each. Select 445, 454 or 544 type."; }
        }

        public string DescriptionTextFinancalYearNext
        {
            // Environment.NewLine splits the text after "set to", so the second line begins "the
            // following Calendar Year number."
            get { return string.Format("Fiscal Year number will be set to{0}the following Calendar Year number.", Environment.NewLine); }
        }


        [XmlElement("TypeOfCalendar")]
        public TypeOfCalendar TypeOfCalendar { get; set; }

        [XmlElement("FiscalDateStart")]
        public DateTime FiscalDateStart
        {
            get
            {
                return fiscalDateStartField;
            }
            set
            {
                this.fiscalDateStartField = value;
            }
        }

        /// <summary>
        /// Each new instance defaults to today's date at midnight. Convert.ToDateTime on a DateTime
        /// returns it unchanged.
        /// </summary>
        private DateTime fiscalDateStartField = Convert.ToDateTime(DateTime.Now.Date);
    }

    [XmlType(AnonymousType = true)]
    public class TypeOfCalendar
    {
        public int TypeID
        {
            get;
            set;
        }

        public int TypeValue
        {
            get;
            set;
        }
    }

    [XmlType(AnonymousType = true)]
    public class AccPeriodOffset
    {
        public int ID
        {
            get { return 1; }
        }

        /// <summary>
        /// The attributes bound the offset to 0–11 and feed an error message to a DataAnnotations
        /// validator; the setter itself accepts any int. Per DescriptionText, a nonzero value
        /// applies when the year does not start in January.
        /// </summary>
        [Required(ErrorMessage = "Fiscal Date Offset required.")]
        [Range(0, 11, ErrorMessage = "Offset value is out of range.")]
        public int FiscalDateOffset
        {
            get { return _fiscalDateOffset; }
            set { _fiscalDateOffset = value; }
        }

        [System.Xml.Serialization.XmlElementAttribute("UseCalendarYearMonth")]
        public bool UseCalendarYearMonth
        {
            get { return _useCalendarYearMonth; }
            set { _useCalendarYearMonth = value; }
        }

        public string UseCalendarYearMonthDescriptionText
        {
            get { return "Use calendar Year-Month name in fiscal Year-Month hierarchy."; }
        }

        public string OptionDescriptionText
        {
            get { return "Starting Month"; }
        }

        public string DescriptionText
        {
            get { return "If starting month is not January."; }
        }

        [XmlElement("FiscalDateOffset")]
        private int _fiscalDateOffset = 0;

        private bool _useCalendarYearMonth = false;


    }

    [XmlType(AnonymousType = true)]
    public class AccPeriodUK
    {
        /// <summary>
        /// Has no settable members, so in XML this option carries no data beyond its element.
        /// </summary>
        public int ID
        {
            get { return 2; }
        }

        public string OptionDescriptionText
        {
            get { return "Accounting period GB"; }
        }

        public string DescriptionText
        {
            get { return "Date is defined by NAV table Accounting Period GB (T10560)."; }
        }
    }
    [XmlType(AnonymousType = true)]
    public class AccPeriod
    {
        /// <summary>
        /// Declared as byte, unlike the int IDs of the other three options.
        /// </summary>
        public byte ID
        {
            get { return 3; }
        }

        public string OptionDescriptionText
        {
            get { return "Accounting period"; }
        }

        public string DescriptionText
        {
            get { return "Date is defined by NAV table Accounting Period (T50)."; }
        }

    }
}
