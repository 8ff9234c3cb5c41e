/*
 * Generates sets of time-intelligence DAX measures from one base measure and adds them to a
 * Tabular model table, along with caption and display-folder translations for each culture.
 * Rebuild picks a generator from Operation. Each generator names its measures from the base
 * measure's BI4Name plus a suffix, builds DAX text that refers to the base measure by its model
 * name, and passes each name and expression to AddDaxMeasureToTable. That method supplies a
 * default format string and display folder and tags the measure with two annotations. It then
 * hands the measure to an overload that adds it only if the table accepts it, and writes
 * translations for each of the base measure's languages. Fiscal settings, read through the base
 * measure's parent chain, change how YTD and QTD are generated. Most generators add measures whose
 * expressions name measures added just before them, so names and expressions must be changed
 * together.
 */
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Model.Enums;
using Microsoft.AnalysisServices.Tabular;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;


namespace RenveRex.Model.CustomizationModuleRepository.Tabular
{
    /// <summary>
    /// Holds only a base measure and an operation; nothing about the generated measures is stored,
    /// so each Rebuild creates them again from these two values.
    /// </summary>
    public class ExtendedMeasureObject : CustomizationObjectBase, IExtendedMeasureObject
    {
        /// <summary>
        /// Root display folder for generated measures; both the default folder in
        /// AddDaxMeasureToTable and the fiscal YTD folder are built under it.
        /// </summary>
        private const string TIME_INTEL_FOLDER = "Time Intelligence";
        /// <summary>
        /// Percent format given to every 'Variance %' measure; with it a ratio of 0.2 displays as
        /// 20.00 %, while other measures fall back to '#,###.00'.
        /// </summary>
        private const string VARIANCE_PERCENTAGE_FORMAT_STRING = "#,##0.00 %";

        #region Properties

        /// <summary>
        /// Gets or Sets the Base Measure on which the extended measures are built 
        /// </summary>

        public MeasureObjectBase BaseMeasure { get; set; }

        /// <summary>
        /// Gets or Sets the Operation type for this Extended Measure.
        /// </summary>
        public ExtendedMeasureOperation Operation
        {
            get { return _operation; }
            set
            {
                // Setting Operation raises a change notification but does not regenerate any
                // measures; Rebuild must be called for that.
                _operation = value;
                OnPropertyChanged("Operation");
            }
        }

        /// <summary>
        /// Written as the value of the customization-type annotation on every generated measure.
        /// </summary>
        public CustObjType CustomizationType { get; set; }
        /// <summary>
        /// Derived from BaseMeasure and left out of JSON. It is null whenever BaseMeasure is null,
        /// and then AddDaxMeasureToTable adds nothing.
        /// </summary>
        [JsonIgnore]
        public TabularMeasureGroupObject Parent => BaseMeasure == null ? null : BaseMeasure.Parent;

        #endregion

        #region Private objects

        /// <summary>
        /// Defaults to YTD, so an instance created by the parameterless constructor still rebuilds
        /// as YTD.
        /// </summary>
        private ExtendedMeasureOperation _operation = ExtendedMeasureOperation.YTD;

        #endregion

        #region Constructors

        /// <summary>
        /// Used by Json.NET when deserializing; the settable properties are assigned afterwards,
        /// and Operation keeps its YTD default until set.
        /// </summary>
        [JsonConstructor]
        public ExtendedMeasureObject()
        {
        }

        /// <summary>
        /// custType defaults to BI4ExtendedMeasure and ends up in each measure's annotation;
        /// Operation is set to YTD through the property, so a change notification is raised.
        /// </summary>
        public ExtendedMeasureObject(MeasureObjectBase baseMeasure, CustObjType custType = CustObjType.BI4ExtendedMeasure)
        {
            this.BaseMeasure = baseMeasure;
            this.CustomizationType = custType;
            this.Operation = ExtendedMeasureOperation.YTD;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Rebuilds the measure on a new table.
        /// </summary>
        public void Rebuild(Table table = null)
        {
            // Without an explicit table the base measure's own group table is used; this
            // dereferences Parent, so a missing BaseMeasure throws here instead of being skipped.
            if (table == null) table = this.Parent.Table;
            // Exactly one generator runs per call; an operation without a case adds nothing.
            switch (this.Operation)
            {
                case ExtendedMeasureOperation.YTD:
                    // Calendar YTD measures are always produced for YTD. The fiscal set is added
                    // only when a positive offset is configured; for example, offset 6 adds a
                    // second set ending on 06/30.
                    GenerateYTD(table);
                    int fiscalDateOffset = GetFiscalDateOffset();
                    if (fiscalDateOffset > 0)
                        GenerateYTDFiscal(table, fiscalDateOffset);
                    break;
                case ExtendedMeasureOperation.POP:
                    GeneratePOP(table);
                    break;
                case ExtendedMeasureOperation.YOY:
                    GenerateYOY(table);
                    break;
                case ExtendedMeasureOperation.Last_Periods:
                    GenerateLastPeriods(table);
                    break;
                case ExtendedMeasureOperation.Rolling:
                    GenerateRolling(table);
                    break;
                case ExtendedMeasureOperation.MTD:
                    GenerateMTD(table);
                    break;
                case ExtendedMeasureOperation.WTD:
                    GenerateWTD(table);
                    break;
                case ExtendedMeasureOperation.WoW:
                    GenerateWoW(table);
                    break;
                case ExtendedMeasureOperation.MoM:
                    GenerateMoM(table);
                    break;
                case ExtendedMeasureOperation.QoQ:
                    GenerateQoQ(table);
                    break;
                case ExtendedMeasureOperation.QTD:
                    // QTD receives the same offset. A positive value switches it from a
                    // calendar-quarter filter to TOTALQTD.
                    GenerateQTD(table, GetFiscalDateOffset());
                    break;
                default:
                    break;
            }
        }

        protected internal void CopyToModel(Table table)
        {
            // Same as Rebuild with an explicit target table, so measures go to that table even
            // when it differs from Parent.Table; Parent must still be non-null for anything to be
            // added.
            Rebuild(table);
        }

        #endregion

        #region Privates

        /// <summary>
        /// Generates YTD Measure as custom Measure on Model.
        /// </summary>
        private void GenerateYTD(Table table)
        {
            string postfix = "YTD";
            // Calendar YTD set: '<BI4Name> YTD', 'YTD Last', 'YTD Variance' and 'YTD Variance %'.
            // Each later expression names the earlier ones.
            string daxName = string.Format("{0} {1}", BaseMeasure.BI4Name, postfix);

            string daxExpressionYTD = string.Empty;
            // The DAX refers to the base measure by its model name (Measure.Name), while the new
            // measure is named from BI4Name.
            daxExpressionYTD = "TOTALYTD ( [" + BaseMeasure.Measure.Name + "],  'Date'[Date] )";
            AddDaxMeasureToTable(table, daxName, postfix, daxExpressionYTD, true);

            postfix = "YTD Last";
            string daxNameLast = string.Format("{0} {1}", BaseMeasure.BI4Name, postfix);
            // TOTALYTD over SAMEPERIODLASTYEAR moves the date context back one year, giving last
            // year's running total up to the same day.
            daxExpressionYTD = "TOTALYTD(" + Environment.NewLine +
                        "[" + BaseMeasure.Measure.Name + "]," + Environment.NewLine +
                        "SAMEPERIODLASTYEAR('Date'[Date])" + Environment.NewLine +
                        ")";
            AddDaxMeasureToTable(table, daxNameLast, postfix, daxExpressionYTD, true);

            postfix = "YTD Variance";
            string daxNameVariance = string.Format("{0} {1}", BaseMeasure.BI4Name, postfix);
            // The variance is the difference between the two measures just added, referenced by
            // their generated names.
            daxExpressionYTD = string.Format("[{0}] - [{1}]", daxName, daxNameLast);
            AddDaxMeasureToTable(table, daxNameVariance, postfix, daxExpressionYTD, true);

            postfix = "YTD Variance %";
            string daxNameVariancePercent = string.Format("{0} {1}", BaseMeasure.BI4Name, postfix);
            // DIVIDE returns blank instead of an error when last year's total is zero or blank.
            // For example, YTD 120 and YTD Last 100 give 20 and 0.2, shown as 20.00 %.
            daxExpressionYTD = "DIVIDE([" + daxNameVariance + "], [" + daxNameLast + "])";
            AddDaxMeasureToTable(table, daxNameVariancePercent, postfix, daxExpressionYTD, true, VARIANCE_PERCENTAGE_FORMAT_STRING);
        }

        private void GenerateYTDFiscal(Table table, int fiscalDateOffset)
        {
            string postfix = "YTD Fiscal";
            // All fiscal measures go into one explicit folder, such as 'Time Intelligence\YTD
            // Fiscal\Sales', instead of the operation-based default.
            string displayFolder = TIME_INTEL_FOLDER + "\\" + postfix + "\\" + BaseMeasure.Measure.Name;
            string daxName = string.Format("{0} {1}", BaseMeasure.BI4Name, postfix);
            string daxExpressionYTD = string.Empty;

            // The offset is used as the month of the fiscal year-end date, padded to two digits: 6
            // becomes '06', and 11 stays '11'.
            string fiscalMonth = fiscalDateOffset < 10 ? string.Format("0{0}", fiscalDateOffset) : string.Format("{0}", fiscalDateOffset);
            // Days in that month are taken from a fixed non-leap year, so February always yields
            // 28; an offset outside 1–12 makes DaysInMonth throw ArgumentOutOfRangeException.
            int fiscalMonthDays = DateTime.DaysInMonth(1999, fiscalDateOffset);

            // Produces, for example, TOTALYTD([Sales], 'Date'[Date], "06/30") for offset 6, so the
            // running total restarts after June 30.
            daxExpressionYTD = string.Format("TOTALYTD([{0}], 'Date'[Date], \"{1}/{2}\")", BaseMeasure.Measure.Name, fiscalMonth, fiscalMonthDays);
            // Fiscal measures pass an empty format, so all except the percent measure fall back to
            // '#,###.00'.
            AddDaxMeasureToTable(table, daxName, postfix, daxExpressionYTD, true, "", displayFolder);

            postfix = "YTD Fiscal Last";
            string daxNameLast = string.Format("{0} {1}", BaseMeasure.BI4Name, postfix);
            // The prior fiscal value evaluates the fiscal YTD measure over the previous CYearNo,
            // limited to dates up to the latest PY Date in context; it needs both of those Date
            // columns to exist.
            daxExpressionYTD = string.Format("CALCULATE" + Environment.NewLine +
                        "(" + Environment.NewLine +
                        "   [{0}]," + Environment.NewLine +
                        "   FILTER" + Environment.NewLine +
                        "   (" + Environment.NewLine +
                        "   ALL('Date')," + Environment.NewLine +
                        "   'Date'[CYearNo] = MAX('Date'[CYearNo]) - 1" + Environment.NewLine +
                        "   && 'Date'[Date] <= MAX('Date'[PY Date])" + Environment.NewLine +
                        "   )" + Environment.NewLine +
                        ")", daxName);
            AddDaxMeasureToTable(table, daxNameLast, postfix, daxExpressionYTD, true, "", displayFolder);

            postfix = "YTD Fiscal Variance";
            string daxNameVariance = string.Format("{0} {1}", BaseMeasure.BI4Name, postfix);
            daxExpressionYTD = string.Format("[{0}] - [{1}]", daxName, daxNameLast);
            AddDaxMeasureToTable(table, daxNameVariance, postfix, daxExpressionYTD, true, "", displayFolder);

            postfix = "YTD Fiscal Variance %";
            string daxNameVariancePercent = string.Format("{0} {1}", BaseMeasure.BI4Name, postfix);
            daxExpressionYTD = "DIVIDE([" + daxNameVariance + "], [" + daxNameLast + "])";
            AddDaxMeasureToTable(table, daxNameVariancePercent, postfix, daxExpressionYTD, true, VARIANCE_PERCENTAGE_FORMAT_STRING, displayFolder);
        }

        /// <summary>
        /// Generates POP measure as custom Measure on Model.
        /// </summary>
        private void GeneratePOP(Table table)
        {
            // Previous-period set: one measure per grain (day, week, month, quarter, calendar
            // year, Year column), then a POP measure that picks among them, then variance measures
            // on top.
            string displayFolder = "Time Intelligence\\Previous Periods\\" + BaseMeasure.Measure.Name;
            string postfix = "PD";
            string daxName = string.Format("{0} {1}", BaseMeasure.BI4Name, postfix);
            // DATEADD moves the current date selection back one unit; PM, PQ and PY below use the
            // same form with MONTH, QUARTER and YEAR.
            string daxExpressionPOP = string.Format("CALCULATE([{0}], DATEADD('Date'[Date], -1, DAY))", BaseMeasure.Measure.Name);
            AddDaxMeasureToTable(table, daxName, postfix, daxExpressionPOP, true, "", displayFolder);

            postfix = "PW";
            string daxNamePW = string.Format("{0} {1}", BaseMeasure.BI4Name, postfix);
            // The previous week is found by column values rather than DATEADD: the same CYearNo
            // with CWeekNo one lower, so it stays inside the current calendar year.
            daxExpressionPOP = string.Format("CALCULATE([{0}]," + Environment.NewLine +
                                            "   FILTER(" + Environment.NewLine +
                                            "       ALL('Date')," + Environment.NewLine +
                                            "       'Date'[CYearNo] = MAX('Date'[CYearNo]) &&" + Environment.NewLine +
                                            "       'Date'[CWeekNo] = MAX('Date'[CWeekNo]) - 1" + Environment.NewLine +
                                            "   )" + Environment.NewLine +
                                            ")" + Environment.NewLine, BaseMeasure.Measure.Name);
            AddDaxMeasureToTable(table, daxNamePW, postfix, daxExpressionPOP, true, "", displayFolder);

            postfix = "PM";
            string daxNamePM = string.Format("{0} {1}", BaseMeasure.BI4Name, postfix);
            daxExpressionPOP = string.Format("CALCULATE([{0}], DATEADD('Date'[Date], -1, MONTH))", BaseMeasure.Measure.Name);
            AddDaxMeasureToTable(table, daxNamePM, postfix, daxExpressionPOP, true, "", displayFolder);

            postfix = "PQ";
            string daxNamePQ = string.Format("{0} {1}", BaseMeasure.BI4Name, postfix);
            daxExpressionPOP = string.Format("CALCULATE([{0}], DATEADD('Date'[Date], -1, QUARTER))", BaseMeasure.Measure.Name);
            AddDaxMeasureToTable(table, daxNamePQ, postfix, daxExpressionPOP, true, "", displayFolder);

            postfix = "PY";
            string daxNamePY = string.Format("{0} {1}", BaseMeasure.BI4Name, postfix);
            daxExpressionPOP = string.Format("CALCULATE([{0}], DATEADD('Date'[Date], -1, YEAR))", BaseMeasure.Measure.Name);
            AddDaxMeasureToTable(table, daxNamePY, postfix, daxExpressionPOP, true, "", displayFolder);

            postfix = "FY";
            // FY is named by plain concatenation, which gives the same '<BI4Name> FY' form as the
            // string.Format names.
            string daxNamePFY = BaseMeasure.BI4Name + " " + postfix;
            // With one Year in context, the prior Year is filtered to the fiscal months currently
            // selected; with several Years, SUMX does this per Year and adds the results. These
            // expressions reference the base measure through BI4Name, not Measure.Name.
            daxExpressionPOP = "IF (" + Environment.NewLine +
                                "   HASONEVALUE('Date'[Year])," + Environment.NewLine +
                                "   CALCULATE(" + Environment.NewLine +
                                "       [" + BaseMeasure.BI4Name + "]," + Environment.NewLine +
                                "       FILTER( " + Environment.NewLine +
                                "           ALL('Date')," + Environment.NewLine +
                                "           'Date'[Year] = VALUES('Date'[Year]) - 1" + Environment.NewLine +
                                "           && CONTAINS(" + Environment.NewLine +
                                "               VALUES('Date'[Fiscal Month No])," + Environment.NewLine +
                                "               'Date'[Fiscal Month No]," + Environment.NewLine +
                                "               'Date'[Fiscal Month No])" + Environment.NewLine +
                                "       )" + Environment.NewLine +
                                "   )," + Environment.NewLine +
                                "       SUMX(" + Environment.NewLine +
                                "       VALUES('Date'[Year])," + Environment.NewLine +
                                "       VAR CurrentFiscalYearNumber = 'Date'[Year] - 1" + Environment.NewLine + Environment.NewLine +
                                "       RETURN" + Environment.NewLine +
                                "           CALCULATE(" + Environment.NewLine +
                                "              [" + BaseMeasure.BI4Name + "]," + Environment.NewLine +
                                "               ALL('Date')," + Environment.NewLine +
                                "               'Date'[Year] = CurrentFiscalYearNumber," + Environment.NewLine +
                                "               CALCULATETABLE(" + Environment.NewLine +
                                "                   VALUES('Date'[Fiscal Month No])" + Environment.NewLine +
                                "               )" + Environment.NewLine +
                                "           )" + Environment.NewLine +
                                "   )" + Environment.NewLine +
                                ")";

            AddDaxMeasureToTable(table, daxNamePFY, postfix, daxExpressionPOP, true, "", displayFolder);

            postfix = "POP";
            string daxNamePOP = string.Format("{0} {1}", BaseMeasure.BI4Name, postfix);
            // SWITCH(TRUE, …) tests the branches in order and takes the first whose date columns
            // are filtered, so a day filter wins over a week filter, and so on; if no listed
            // column is filtered, the result is blank.
            daxExpressionPOP = string.Format("SWITCH" + Environment.NewLine +
                        "(" + Environment.NewLine +
                        "   TRUE," + Environment.NewLine +
                        "   ISFILTERED('Date'[Date]) || ISFILTERED('Date'[Day]), [{0} PD]," + Environment.NewLine +
                        "   ISFILTERED('Date'[CYearWeekDesc]) || ISFILTERED('Date'[CWeekNo]) || ISFILTERED('Date'[Week]), [{0} PW]," + Environment.NewLine +
                        "   ISFILTERED('Date'[CYearMonthDesc]) || ISFILTERED('Date'[CMonthNo]) || ISFILTERED('Date'[Month]), [{0} PM]," + Environment.NewLine +
                        "   ISFILTERED('Date'[CYearQuarterDesc]) || ISFILTERED('Date'[CQuarterNo]) || ISFILTERED('Date'[Quarter]), [{0} PQ]," + Environment.NewLine +
                        "   ISFILTERED('Date'[CYearNo]), [{0} PY]," + Environment.NewLine +
                        "   ISFILTERED('Date'[Year]), [{0} FY]," + Environment.NewLine +
                        "   BLANK()" + Environment.NewLine +
                        ")", BaseMeasure.Measure.Name);
            // POP and both POP variance measures use the default folder, so unlike the grain
            // measures they land under the operation-described folder.
            AddDaxMeasureToTable(table, daxNamePOP, postfix, daxExpressionPOP);

            postfix = "POP Variance";
            string daxNameVariance = string.Format("{0} {1}", BaseMeasure.BI4Name, postfix);
            // The variance here is the base measure minus the chosen previous-period value; for
            // example, 150 now and 120 before give 30 and 25.00 %.
            daxExpressionPOP = string.Format("[{0}] - [{1}]", BaseMeasure.Measure.Name, daxNamePOP);
            AddDaxMeasureToTable(table, daxNameVariance, postfix, daxExpressionPOP);

            postfix = "POP Variance %";
            string daxNameVariancePercent = string.Format("{0} {1}", BaseMeasure.BI4Name, postfix);
            daxExpressionPOP = "DIVIDE([" + daxNameVariance + "], [" + daxNamePOP + "])";
            AddDaxMeasureToTable(table, daxNameVariancePercent, postfix, daxExpressionPOP, true, VARIANCE_PERCENTAGE_FORMAT_STRING);
        }

        /// <summary>
        /// Generates YOY Measure.
        /// </summary>
        private void GenerateYOY(Table table)
        {
            string postfix = "YOY";
            string daxName = string.Format("{0} {1}", BaseMeasure.BI4Name, postfix);
            // Gets the previous-year value by moving the date selection back one year; variance
            // and percent are taken against it, so 110 against 100 gives 10 and 10.00 %.
            string daxExpressionYOY = string.Format("CALCULATE([{0}], DATEADD('Date'[Date], -1, YEAR))", BaseMeasure.Measure.Name);
            AddDaxMeasureToTable(table, daxName, postfix, daxExpressionYOY);

            postfix = "YOY Variance";
            string daxNameVariance = string.Format("{0} {1}", BaseMeasure.BI4Name, postfix);
            daxExpressionYOY = string.Format("[{0}] - [{1}]", BaseMeasure.Measure.Name, daxName);
            AddDaxMeasureToTable(table, daxNameVariance, postfix, daxExpressionYOY);

            postfix = "YOY Variance %";
            string daxNameVariancePercent = string.Format("{0} {1}", BaseMeasure.BI4Name, postfix);
            daxExpressionYOY = "DIVIDE([" + daxNameVariance + "], [" + daxName + "])";
            AddDaxMeasureToTable(table, daxNameVariancePercent, postfix, daxExpressionYOY, true, VARIANCE_PERCENTAGE_FORMAT_STRING);
        }

        /// <summary>
        /// Generate Last and Previous day and last 12 months measures.
        /// </summary>
        private void GenerateLastPeriods(Table table)
        {
            string postfix, daxName, daxExpression;

            // Twelve monthly look-backs, then four weekly ones.
            for (int i = 1; i <= 12; i++)
            {
                // Single digits get an extra leading space so every monthly postfix is five
                // characters, such as '  -3M' and ' -12M'; the name is joined without another
                // space.
                if (i <= 9)
                    postfix = "  -" + i.ToString() + "M";
                else
                    postfix = " -" + i.ToString() + "M";

                daxName = BaseMeasure.BI4Name + postfix;

                // A template with {0} for the base measure name and {1} for the month count,
                // filled only after all branches are appended.
                string daxExpressionTemplate =
                            "SWITCH" + Environment.NewLine +
                            "(" + Environment.NewLine +
                            "   TRUE," + Environment.NewLine +
                            "   ISFILTERED('Date'[Date]), CALCULATE([{0}], ALL('Date'), DATEADD('Date'[Date], -{1}, MONTH))," + Environment.NewLine +
                            "   ISFILTERED('Date'[CYearMonthDesc]) || ISFILTERED('Date'[Month]) || ISFILTERED('Date'[CMonthNo]), CALCULATE([{0}], ALL('Date'), DATEADD('Date'[Date], -{1}, MONTH))," + Environment.NewLine;

                // Every third month also gets a quarter branch, formatted at once with i / 3: i =
                // 6 goes back 2 quarters, and i = 12 goes back 4.
                if (i % 3 == 0)
                    daxExpressionTemplate += string.Format("   ISFILTERED ('Date'[CYearQuarterDesc]) || ISFILTERED('Date'[Quarter]) || ISFILTERED('Date'[CQuarterNo]), CALCULATE([{0}], ALL('Date'), DATEADD('Date'[Date], -{1}, QUARTER))," + Environment.NewLine, BaseMeasure.Measure.Name, i / 3);

                // Only -12M answers a calendar-year filter, with a one-year shift; every other
                // look-back returns blank under a year filter.
                if (i == 12)
                    daxExpressionTemplate += "   ISFILTERED ( 'Date'[CYearNo] ), CALCULATE([{0}], ALL('Date'), DATEADD('Date'[Date], -1, YEAR))," + Environment.NewLine;
                else
                    daxExpressionTemplate += "   ISFILTERED('Date'[CYearNo]), BLANK()," + Environment.NewLine;

                daxExpressionTemplate += "   BLANK()" + Environment.NewLine + ")";

                // For i = 3 this yields month branches shifted by -3 MONTH, a quarter branch
                // shifted by -1 QUARTER, and blank under a year filter.
                daxExpression = string.Format(daxExpressionTemplate, BaseMeasure.Measure.Name, i);

                AddDaxMeasureToTable(table, daxName, postfix, daxExpression);
            }

            // Weekly look-backs are whole weeks expressed in days, so i = 3 goes back 21 days;
            // these postfixes have no padding.
            for (int i = 1; i <= 4; i++)
            {
                postfix = " -" + i.ToString() + "W";
                daxName = BaseMeasure.BI4Name + postfix;
                // ALL('Date') removes filters on the other Date columns, so only the shifted dates
                // from DATEADD apply.
                daxExpression = string.Format("CALCULATE" + Environment.NewLine +
                    "(" + Environment.NewLine +
                    "   [{0}]," + Environment.NewLine +
                    "   ALL('Date')," + Environment.NewLine +
                    "   DATEADD('Date'[Date], -{1}, DAY)" + Environment.NewLine +
                    ")", BaseMeasure.Measure.Name, i * 7);

                AddDaxMeasureToTable(table, daxName, postfix, daxExpression);
            }
        }


        /// <summary>
        /// Generates the Rolling measures.
        /// </summary>
        private void GenerateRolling(Table table)
        {
            string postfix, daxName, daxExpression;
            // Each interval produces an average measure and a total measure built on it.
            int[] intervals = { 12, 6, 3 };

            foreach (int count in intervals)
            {
                // Pads the count to a fixed width: 12 gives 'Rolling 12 Month', and 6 gives
                // 'Rolling  6 Month' with two spaces.
                string spaces = (count > 10) ? " " : "  ";
                string daxAvgName = string.Format("Rolling{0}{1} Month Average", spaces, count);
                string daxAvgExpression;
                string daxAvgPostfix = string.Format("{0} {1}", BaseMeasure.BI4Name, daxAvgName);

                // The average is taken per CYearMonthNo over the window of NumOfMonths months
                // ending at the last date in context, so a 3-month window averages three monthly
                // values.
                daxAvgExpression = string.Format("VAR NumOfMonths = {0}\r\n" +
                    "VAR LastCurrentDate =\r\n" +
                    "    MAX ('Date'[Date])\r\n" +
                    "VAR Period =\r\n" +
                    "    DATESINPERIOD ('Date'[Date], LastCurrentDate, - NumOfMonths, MONTH)\r\n" +
                    "VAR Result =\r\n" +
                    "    CALCULATE (\r\n" +
                    "        AVERAGEX (\r\n" +
                    "            VALUES ('Date'[CYearMonthNo]),\r\n" +
                    "            [{1}]\r\n" +
                    "        ),\r\n" +
                    "        Period\r\n" +
                    "    )\r\n" +
                    "RETURN Result", count, BaseMeasure.Measure.Name);
                // Arguments are in name-then-postfix order: the full '<BI4Name> Rolling… Average'
                // is the measure name, and the bare 'Rolling… Average' is the postfix added to
                // translated captions.
                AddDaxMeasureToTable(table, daxAvgPostfix, daxAvgName, daxAvgExpression);

                postfix = string.Format("Rolling{0}{1} Month", spaces, count);
                daxName = string.Format("{0} {1}", BaseMeasure.BI4Name, postfix);
                // The total is the monthly average times the window length, and blank when the
                // average is blank or zero; for example, a 12-month average of 50 gives 600.
                daxExpression = string.Format("IF(ISBLANK([{0}]) || [{1}] = 0, BLANK(), [{2}] * {3})", daxAvgPostfix, daxAvgPostfix, daxAvgPostfix, count);


                AddDaxMeasureToTable(table, daxName, postfix, daxExpression);
            }
        }

        /// <summary>
        /// Generates the QTD Measure.
        /// </summary>
        private void GenerateQTD(Table table, int fiscalDateOffset = 0)
        {
            // The QTD set follows the YTD pattern: current, last, variance and variance %.
            string postfix = "QTD";
            string daxName = string.Format("{0} {1}", BaseMeasure.BI4Name, postfix);
            string daxExpressionQTD = string.Empty;

            // Without a fiscal offset, the quarter is matched by CYearQuarterNo and capped at the
            // latest DateID in context; with an offset, TOTALQTD is used instead.
            if (fiscalDateOffset <= 0)
            {
                daxExpressionQTD = string.Format("CALCULATE" + Environment.NewLine +
                        "(" + Environment.NewLine +
                        "   [{0}]," + Environment.NewLine +
                        "   FILTER" + Environment.NewLine +
                        "       (" + Environment.NewLine +
                        "       ALL('Date')," + Environment.NewLine +
                        "       'Date'[CYearQuarterNo] = MAX('Date'[CYearQuarterNo])" + Environment.NewLine +
                        "           && 'Date'[DateID] <= MAX('Date'[DateID])" + Environment.NewLine +
                        "   )" + Environment.NewLine +
                        ")", BaseMeasure.Measure.Name);
            }
            else
            {
                daxExpressionQTD = string.Format("TOTALQTD([{0}], 'Date'[Date])", BaseMeasure.Measure.Name);
            }

            AddDaxMeasureToTable(table, daxName, postfix, daxExpressionQTD);

            postfix = "QTD Last";
            string daxNameQTemplate = string.Format("{0} {1}", BaseMeasure.BI4Name, postfix);

            // The last value covers the whole quarter with the same quarter number in the previous
            // calendar year, with no cap on the day within the quarter.
            daxExpressionQTD = string.Format("CALCULATE([{0}]," + Environment.NewLine +
                        "   FILTER(" + Environment.NewLine +
                        "       ALL('Date'[Date])," + Environment.NewLine +
                        "           YEAR('Date'[Date]) = YEAR(MAX('Date'[Date])) - 1" + Environment.NewLine +
                        "           && QUARTER('Date'[Date]) = MAXX('Date', QUARTER('Date'[Date]))" + Environment.NewLine +
                        "       )" + Environment.NewLine +
                        "   )", BaseMeasure.Measure.Name);

            AddDaxMeasureToTable(table, daxNameQTemplate, postfix, daxExpressionQTD);

            postfix = "QTD Variance";
            string daxNameVariance = string.Format("{0} {1}", BaseMeasure.BI4Name, postfix);
            daxExpressionQTD = string.Format("[{0}] - [{1}]", daxName, daxNameQTemplate);
            AddDaxMeasureToTable(table, daxNameVariance, postfix, daxExpressionQTD);

            postfix = "QTD Variance %";
            string daxNameVariancePercent = string.Format("{0} {1}", BaseMeasure.BI4Name, postfix);
            daxExpressionQTD = "DIVIDE([" + daxNameVariance + "], [" + daxNameQTemplate + "])";
            AddDaxMeasureToTable(table, daxNameVariancePercent, postfix, daxExpressionQTD, true, VARIANCE_PERCENTAGE_FORMAT_STRING);
        }


        private void GenerateMTD(Table table)
        {
            // Postfixes in MTD, WTD, WoW, MoM and QoQ begin with a space and are joined directly
            // to BI4Name, giving '<BI4Name> MTD'; the postfix goes to the translation step with
            // that leading space.
            string postfix = " MTD";
            string daxName = BaseMeasure.BI4Name + postfix;
            // Month-to-date covers all dates in the latest CYearMonthNo of the context, up to the
            // latest selected date.
            string daxExpressionMTD = string.Format("CALCULATE" + Environment.NewLine +
                        "(" + Environment.NewLine +
                        "   [{0}]," + Environment.NewLine +
                        "   FILTER" + Environment.NewLine +
                        "       (" + Environment.NewLine +
                        "       ALL('Date')," + Environment.NewLine +
                        "       'Date'[CYearMonthNo] = MAX('Date'[CYearMonthNo])" + Environment.NewLine +
                        "           && 'Date'[Date] <= MAX('Date'[Date])" + Environment.NewLine +
                        "   )" + Environment.NewLine +
                        ")", BaseMeasure.Measure.Name);

            AddDaxMeasureToTable(table, daxName, postfix, daxExpressionMTD);


            postfix = " MTD Last";
            string daxNameLast = BaseMeasure.BI4Name + postfix;

            // Works per YearMonthNumber in context. If every day of the month is selected (the
            // date count equals MonthDays), it takes the whole month numbered 12 lower; otherwise
            // it takes only the same CDayInMonthNo values of that month. For example, with March
            // 1–10 selected, 10 is not 31, so days 1–10 are used. It evaluates the MTD measure,
            // not the base one.
            daxExpressionMTD = string.Format("SUMX (" + Environment.NewLine +
                        "   VALUES('Date'[YearMonthNumber])," + Environment.NewLine +
                        "   IF(" + Environment.NewLine +
                        "       CALCULATE(" + Environment.NewLine +
                        "           COUNTROWS(" + Environment.NewLine +
                        "               VALUES('Date'[Date])" + Environment.NewLine +
                        "           )" + Environment.NewLine +
                        "       )" + Environment.NewLine +
                        "           = CALCULATE(" + Environment.NewLine +
                        "               VALUES('Date'[MonthDays])" + Environment.NewLine +
                        "           )," + Environment.NewLine +
                        "       CALCULATE(" + Environment.NewLine +
                        "           [{0}]," + Environment.NewLine +
                        "           ALL('Date')," + Environment.NewLine +
                        "           FILTER(" + Environment.NewLine +
                        "              ALL('Date'[YearMonthNumber])," + Environment.NewLine +
                        "              'Date'[YearMonthNumber]" + Environment.NewLine +
                        "                   = EARLIER('Date'[YearMonthNumber]) - 12" + Environment.NewLine +
                        "           )" + Environment.NewLine +
                        "       )," + Environment.NewLine +
                        "       CALCULATE(" + Environment.NewLine +
                        "           [{0}]," + Environment.NewLine +
                        "           ALL('Date')," + Environment.NewLine +
                        "           CALCULATETABLE(" + Environment.NewLine +
                        "               VALUES('Date'[CDayInMonthNo])" + Environment.NewLine +
                        "           )," + Environment.NewLine +
                        "           FILTER(" + Environment.NewLine +
                        "               ALL('Date'[YearMonthNumber])," + Environment.NewLine +
                        "               'Date'[YearMonthNumber]" + Environment.NewLine +
                        "                   = EARLIER('Date'[YearMonthNumber]) - 12" + Environment.NewLine +
                        "           )" + Environment.NewLine +
                        "       )" + Environment.NewLine +
                        "   )" + Environment.NewLine +
                        ")", daxName);

            AddDaxMeasureToTable(table, daxNameLast, postfix, daxExpressionMTD);


            postfix = " MTD Variance";
            string daxNameVariance = BaseMeasure.BI4Name + postfix;
            daxExpressionMTD = string.Format("[{0}] - [{1}]", daxName, daxNameLast);
            AddDaxMeasureToTable(table, daxNameVariance, postfix, daxExpressionMTD);

            postfix = " MTD Variance %";
            string daxNameVariancePercent = BaseMeasure.BI4Name + postfix;
            daxExpressionMTD = "DIVIDE([" + daxNameVariance + "], [" + daxNameLast + "])";
            AddDaxMeasureToTable(table, daxNameVariancePercent, postfix, daxExpressionMTD, true, VARIANCE_PERCENTAGE_FORMAT_STRING);
        }

        /// <summary>
        /// Generates WTD Measures.
        /// </summary>
        private void GenerateWTD(Table table)
        {
            string postfix = " WTD";
            string daxName = BaseMeasure.BI4Name + postfix;
            // Week-to-date covers the latest CYearWeekNo in context, up to the latest selected
            // date.
            string daxExpressionWTD = string.Format("CALCULATE" + Environment.NewLine +
                        "(" + Environment.NewLine +
                        "   [{0}]," + Environment.NewLine +
                        "   FILTER" + Environment.NewLine +
                        "   (" + Environment.NewLine +
                        "       ALL('Date')," + Environment.NewLine +
                        "       'Date'[CYearWeekNo] = MAX('Date'[CYearWeekNo])" + Environment.NewLine +
                        "           && 'Date'[Date] <= MAX('Date'[Date])" + Environment.NewLine +
                        "   )" + Environment.NewLine +
                        ")", BaseMeasure.Measure.Name);

            AddDaxMeasureToTable(table, daxName, postfix, daxExpressionWTD);

            postfix = " WTD Last";
            string daxNameLast = BaseMeasure.BI4Name + postfix;
            // Takes last year's same WEEKNUM (weeks starting Monday, return type 2) and weekdays
            // up to the latest selected one, with Monday as 1. For example, a context ending on
            // Wednesday of week 10 takes Monday to Wednesday of week 10 last year.
            daxExpressionWTD = string.Format("CALCULATE([{0}]," + Environment.NewLine +
                        "   FILTER(" + Environment.NewLine +
                        "       ALL('Date'[Date])," + Environment.NewLine +
                        "           YEAR('Date'[Date]) = YEAR(MAX('Date'[Date])) - 1" + Environment.NewLine +
                        "           && WEEKNUM('Date'[Date], 2) = MAXX('Date', WEEKNUM('Date'[Date], 2))" + Environment.NewLine +
                        "           && WEEKDAY('Date'[Date], 2) <= MAXX('Date', WEEKDAY('Date'[Date], 2))" + Environment.NewLine +
                        "       )" + Environment.NewLine +
                        "   )", BaseMeasure.Measure.Name);


            AddDaxMeasureToTable(table, daxNameLast, postfix, daxExpressionWTD);

            postfix = " WTD Variance";
            string daxNameVariance = BaseMeasure.BI4Name + postfix;
            daxExpressionWTD = string.Format("[{0}] - [{1}]", daxName, daxNameLast);
            AddDaxMeasureToTable(table, daxNameVariance, postfix, daxExpressionWTD);

            postfix = " WTD Variance %";
            string daxNameVariancePercent = BaseMeasure.BI4Name + postfix;
            daxExpressionWTD = "DIVIDE([" + daxNameVariance + "], [" + daxNameLast + "])";
            AddDaxMeasureToTable(table, daxNameVariancePercent, postfix, daxExpressionWTD, true, VARIANCE_PERCENTAGE_FORMAT_STRING);
        }

        /// <summary>
        /// Generates WoW Measures.
        /// </summary>
        private void GenerateWoW(Table table)
        {
            string postfix = " WOW";
            string daxName = BaseMeasure.BI4Name + postfix;
            // Uses the same column-based previous-week filter as PW in GeneratePOP, staying inside
            // the current CYearNo.
            string daxExpressionWoW = string.Format("CALCULATE([{0}]," + Environment.NewLine +
                        "   FILTER(" + Environment.NewLine +
                        "       ALL('Date')," + Environment.NewLine +
                        "       'Date'[CYearNo] = MAX('Date'[CYearNo]) &&" + Environment.NewLine +
                        "       'Date'[CWeekNo] = MAX('Date'[CWeekNo]) - 1" + Environment.NewLine +
                        "   )" + Environment.NewLine +
                        ")", BaseMeasure.Measure.Name);

            AddDaxMeasureToTable(table, daxName, postfix, daxExpressionWoW);

            postfix = " WOW Variance";
            string daxNameVariance = BaseMeasure.BI4Name + postfix;
            // The variance is the base measure minus the previous week, and the percent divides by
            // the previous week.
            daxExpressionWoW = string.Format("[{0}] - [{1}]", BaseMeasure.Measure.Name, daxName);
            AddDaxMeasureToTable(table, daxNameVariance, postfix, daxExpressionWoW);

            postfix = " WOW Variance %";
            string daxNameVariancePercent = BaseMeasure.BI4Name + postfix;
            daxExpressionWoW = "DIVIDE([" + daxNameVariance + "], [" + daxName + "])";
            AddDaxMeasureToTable(table, daxNameVariancePercent, postfix, daxExpressionWoW, true, VARIANCE_PERCENTAGE_FORMAT_STRING);
        }

        private void GenerateMoM(Table table)
        {
            string postfix = " MOM";
            string daxName = BaseMeasure.BI4Name + postfix;
            // Gets the previous month by DATEADD; variance and percent follow the same
            // base-minus-previous pattern as YOY.
            string daxExpressionMoM = string.Format("CALCULATE([{0}], DATEADD('Date'[Date], -1, MONTH))", BaseMeasure.Measure.Name);
            AddDaxMeasureToTable(table, daxName, postfix, daxExpressionMoM);

            postfix = " MOM Variance";
            string daxNameVariance = BaseMeasure.BI4Name + postfix;
            daxExpressionMoM = string.Format("[{0}] - [{1}]", BaseMeasure.Measure.Name, daxName);
            AddDaxMeasureToTable(table, daxNameVariance, postfix, daxExpressionMoM);

            postfix = " MOM Variance %";
            string daxNameVariancePercent = BaseMeasure.BI4Name + postfix;
            daxExpressionMoM = "DIVIDE([" + daxNameVariance + "], [" + daxName + "])";
            AddDaxMeasureToTable(table, daxNameVariancePercent, postfix, daxExpressionMoM, true, VARIANCE_PERCENTAGE_FORMAT_STRING);
        }


        private void GenerateQoQ(Table table)
        {
            string postfix = " QOQ";
            string daxName = BaseMeasure.BI4Name + postfix;
            // Gets the previous quarter by DATEADD, with the same variance pattern as MoM.
            string daxExpressionQoQ = string.Format("CALCULATE([{0}], DATEADD('Date'[Date], -1, QUARTER))", BaseMeasure.Measure.Name);
            AddDaxMeasureToTable(table, daxName, postfix, daxExpressionQoQ);

            postfix = " QOQ Variance";
            string daxNameVariance = BaseMeasure.BI4Name + postfix;
            daxExpressionQoQ = string.Format("[{0}] - [{1}]", BaseMeasure.Measure.Name, daxName);
            AddDaxMeasureToTable(table, daxNameVariance, postfix, daxExpressionQoQ);

            postfix = " QOQ Variance %";
            string daxNameVariancePercent = BaseMeasure.BI4Name + postfix;
            daxExpressionQoQ = "DIVIDE([" + daxNameVariance + "], [" + daxName + "])";
            AddDaxMeasureToTable(table, daxNameVariancePercent, postfix, daxExpressionQoQ, true, VARIANCE_PERCENTAGE_FORMAT_STRING);
        }



        /// <summary>
        /// visible defaults to true, and no caller here passes false, so every generated measure is
        /// shown. An empty formatString or displayFolder selects the defaults below.
        /// </summary>
        private void AddDaxMeasureToTable(Table table, string daxName, string postfix, string daxExpression, bool visible = true, string formatString = "", string displayFolder = "")
        {
            // Empty means no format was requested; '#,###.00' shows 1234.5 as 1,234.50.
            if (formatString == string.Empty)
                formatString = "#,###.00";

            // No measure is built when the base measure has no parent group.
            if (this.Parent != null)
            {
                // Description is set to the expression text. Without an explicit folder, the
                // measure goes to 'Time Intelligence\<operation description>\<Measure.Name>', so
                // measures of one operation share a folder per base measure.
                Measure daxMeas = new Measure()
                {
                    Name = daxName,
                    Expression = daxExpression,
                    IsHidden = !visible,
                    FormatString = formatString,
                    Description = daxExpression,

                    DisplayFolder = string.IsNullOrEmpty(displayFolder) ? TIME_INTEL_FOLDER + "\\" + Operation.GetEnumDescription() + "\\" + BaseMeasure.Measure.Name : displayFolder,
                    Annotations =
                    {
                        new Annotation()
                        {
                            // Two annotations record the customization type and the base measure's
                            // BI4Name on each generated measure.
                            Name = BI4AnnotationType.CustType.EnumDesc(),
                            Value = CustomizationType.EnumDesc()
                        },
                        new Annotation()
                        {
                            Name = BI4AnnotationType.ExtMeasureName.EnumDesc(),
                            Value = this.BaseMeasure?.BI4Name
                        }
                    }
                };

                // postfix is passed along only for the translated caption.
                AddDaxMeasureToTable(table, daxMeas, postfix);
            }
        }

        private void AddDaxMeasureToTable(Table table, Measure daxMeas, string postfix)
        {
            // Repeats the parent check, so this overload also does nothing without a parent.
            if (this.Parent != null)

            {
                // A measure that TabularValidators rejects for this table is dropped, and no
                // translations are written for it.
                if (TabularValidators.CanAdd(table, daxMeas))
                {
                    table.Measures.Add(daxMeas);
                    // Hidden measures get no translations; visible ones get one pass per language
                    // key in the base measure's Translations.
                    if (!daxMeas.IsHidden && BaseMeasure.Translations != null)
                    {
                        foreach (KeyValuePair<int, string> translation in BaseMeasure.Translations)
                        {
                            // Keys are LCIDs; GetCultureInfo throws CultureNotFoundException for
                            // an unknown one, which would end the loop and the Rebuild call.
                            System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.GetCultureInfo(translation.Key);
                            if (culture != null)
                            {
                                // The model culture is matched by culture name, such as LCID 1031
                                // to 'de-DE'; a language with no culture in the model gets
                                // nothing.
                                Culture culture1 = table.Model.Cultures.FirstOrDefault(x => x.Name == culture.Name);
                                ObjectTranslation translation1 = GenerateExtendedMeasureTranslation(daxMeas, translation, postfix);
                                // The caption is added only when one was produced and no caption
                                // translation exists yet for this measure, so repeated calls do
                                // not duplicate it.
                                if (translation1 != null && culture1 != null && !culture1.ObjectTranslations.Any(x => x.Object == translation1.Object && x.Property == translation1.Property))

                                    culture1.ObjectTranslations.Add(translation1);

                                // The display-folder translation reuses the untranslated folder
                                // text and is also added only once per measure and culture.
                                if (culture1 != null && !culture1.ObjectTranslations.Any(x => x.Object == daxMeas && x.Property == TranslatedProperty.DisplayFolder))
                                {
                                    translation1 = new ObjectTranslation()
                                    {
                                        Object = daxMeas,
                                        Property = TranslatedProperty.DisplayFolder,
                                        Value = daxMeas.DisplayFolder
                                    };
                                    culture1.ObjectTranslations.Add(translation1);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the base measure yields no translated value; otherwise the caption is
        /// that value, a space and the postfix, so 'Umsatz' and 'YTD' give 'Umsatz YTD'.
        /// </summary>
        private ObjectTranslation GenerateExtendedMeasureTranslation(Measure daxMeasure, KeyValuePair<int, string> translation, string postfix)
        {
            ObjectTranslation objectTranslation = null;
            string value = BaseMeasure.GenerateAnalyticalTranslationValue(translation.Value);
            if (!string.IsNullOrEmpty(value))
            {
                value = value + " " + postfix;
                objectTranslation = new ObjectTranslation()
                {
                    Object = daxMeasure,
                    Property = TranslatedProperty.Caption,

                    Value = value
                };
            }

            return objectTranslation;
        }

        /// <summary>
        /// Walks three Parent levels to the data source without null checks, so it throws if any
        /// link is missing.
        /// </summary>
        public override int GetInstanceDefaultLanguageCode()
        {
            return this.BaseMeasure.Parent.Parent.Parent.CustomizationDataSource.InstanceDefaultLanguage;
        }

        /// <summary>
        /// Returns 0 unless every link from BaseMeasure to FiscalDates exists and
        /// SelectedFiscalDate is 1; only then is the configured offset returned.
        /// </summary>
        private int GetFiscalDateOffset()
        {
            int oSetting = 0;

            if (BaseMeasure != null &&
                BaseMeasure.Parent != null &&
                BaseMeasure.Parent.Parent != null &&
                BaseMeasure.Parent.Parent.Parent != null &&
                BaseMeasure.Parent.Parent.Parent.CustomizationDataSource != null &&
                BaseMeasure.Parent.Parent.Parent.CustomizationDataSource.Instance != null &&
                BaseMeasure.Parent.Parent.Parent.CustomizationDataSource.Instance.FiscalDates != null &&
                BaseMeasure.Parent.Parent.Parent.CustomizationDataSource.Instance.FiscalDates.SelectedFiscalDate == 1)
            {
                // The value is returned as stored; Rebuild treats any positive result as fiscal,
                // and GenerateYTDFiscal needs it to be within 1–12.
                oSetting = BaseMeasure.Parent.Parent.Parent.CustomizationDataSource.Instance.FiscalDates.AccPeriodOffset.FiscalDateOffset;
            }

            return oSetting;
        }

        #endregion
    }
}
