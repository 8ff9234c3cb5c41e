/*
 * Window that lists action results in a two-column grid, with a target caption on the left and an
 * expander on the right. The list constructor binds ReportDataGrid to the XAML grid first, because
 * filling and sizing both use that field. Each expander takes its icon, header and body from
 * GetResultType, GetShortMessage, Info, GetMessage and ErrorLogPath. When no result has a target,
 * the caption column is removed and the window narrows.
 */
using RenveRex.Utility.ActionResultReporting;
using RenveRex.Utility.Enums;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RenveRex.Utility.ActionResultReporting
{
    /// <summary>
    /// Interaction logic for ReportDialog.xaml
    /// </summary>
    public partial class ReportDialog : Window
    {
        private Grid ReportDataGrid;

        public ReportDialog()
        {
            InitializeComponent();
        }

        public ReportDialog(List<IActionResult> actionResults, string title)
        {
            InitializeComponent();
            this.ReportDataGrid = msgBox_connectionsGrid;
            this.Title = title;
            this.FillActionResultReportForm(actionResults);
            this.SetDialogProportions(actionResults);
        }

        // filling grids with labels and expanders containing report results
        private void FillActionResultReportForm(List<IActionResult> actionResults)
        {
            if (actionResults == null) return;

            int rowCounter = 0;
            foreach (IActionResult result in actionResults)
            {
                // Null results are skipped without taking up a row, so the filled rows stay
                // contiguous.
                if (result == null)
                    continue;

                // Rows are added only when the grid has too few, so rows already declared in XAML
                // are reused.
                if (ReportDataGrid.RowDefinitions.Count < rowCounter + 1)
                {
                    ReportDataGrid.RowDefinitions.Add(new RowDefinition());
                }

                // An empty target gives a null label, which InsertControlToGridAt ignores, leaving
                // column 0 empty in that row.
                InsertControlToGridAt(GetActionTargetLabel(result.Target), ReportDataGrid, rowCounter, 0);
                InsertControlToGridAt(GetActionResultExpanderWithContent(result), ReportDataGrid, rowCounter, 1);

                rowCounter++;
            }
        }

        // method for creating TextBlock with given string message
        private TextBlock GetActionTargetLabel(string target)
        {
            if (string.IsNullOrEmpty(target))
                return null;

            TextBlock targetLabel = new TextBlock();
            targetLabel.Text = target + ":";
            targetLabel.TextWrapping = TextWrapping.Wrap;
            targetLabel.HorizontalAlignment = HorizontalAlignment.Left;
            targetLabel.VerticalAlignment = VerticalAlignment.Top;
            targetLabel.Margin = new Thickness(0, 10, 0, 0);

            return targetLabel;
        }

        // resolving what expander content will be based on type of ActionResult
        private ActionResultExpander GetActionResultExpanderWithContent(IActionResult res)
        {
            ActionResultExpander exp = new ActionResultExpander();
            exp.HeaderIcon = GetImageResourceForResultType(res.GetResultType());
            exp.Header = res.GetShortMessage();
            // The expander starts disabled; only the warning and error branch below can enable it.
            exp.IsEnabled = false;
            exp.Result = res;

            switch (res.GetResultType())
            {
                case MessageType.SUCCESS:
                    // empty
                    break;
                case MessageType.INFO:
                    // Info results show their own text in the header in place of the short label.
                    exp.Header = res.Info;
                    break;
                case MessageType.WARNING:
                case MessageType.ERROR:
                    exp.ExpandedContentText = res.GetMessage() ?? "";
                    // The expander stays disabled without text or a log path. Example: a failed
                    // result with no Error text whose CreateErrorLog never ran.
                    exp.IsEnabled = !string.IsNullOrEmpty(exp.ExpandedContentText) || !string.IsNullOrEmpty(res.ErrorLogPath);
                    break;
                // Any other value, such as CRITICAL_ERROR, keeps the short-label header and a
                // disabled expander.
                default:
                    break;
            }

            return exp;
        }

        private void InsertControlToGridAt(UIElement el, Grid grid, int row, int col)
        {
            if (el == null)
                return;

            Grid.SetRow(el, row);
            Grid.SetColumn(el, col);

            grid.Children.Add(el);
        }

        // method returning image resource for expander header based on MessageType parameter
        private ImageSource GetImageResourceForResultType(MessageType ResultType)
        {
            switch (ResultType)
            {
                case MessageType.SUCCESS:
                    return (ImageSource)this.Resources["okCheckGreen"];
                case MessageType.INFO:
                    return (ImageSource)this.Resources["loggerInfo"];
                case MessageType.WARNING:
                    return (ImageSource)this.Resources["logWarningIcon"];
                case MessageType.ERROR:
                    return (ImageSource)this.Resources["logErrorIcon"];
                default:
                    return null;
            }
        }

        // setting height and width of the dialog
        private void SetDialogProportions(List<IActionResult> actionResults)
        {
            // The null-conditional treats null entries as having no target, and an empty list also
            // takes this branch.
            if (actionResults.All(x => string.IsNullOrEmpty(x?.Target)))
            {
                // The expanders were placed in column 1; with only one column left, WPF's Grid
                // clamps them into it.
                this.ReportDataGrid.ColumnDefinitions.RemoveAt(0);
                this.Width = 280;
                this.msgBox_connectionsScroller.Margin = new Thickness(20, 10, 20, 10);
            }
            else
            {
                this.Width = 350;
            }
        }
    }
}
