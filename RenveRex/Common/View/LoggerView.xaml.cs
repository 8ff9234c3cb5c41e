/*
 * Code-behind for a log list shown in the DataGrid testGrid. New rows are scrolled into view as
 * they are added, and Loaded hands the LoggerViewModel in DataContext the MessageInfoGrid panel
 * and a callback that scrolls to the end. When the grid is hidden its vertical offset is saved,
 * and the ScrollChanged handler uses it to return to that offset when a matching jump happens.
 * Three dependency properties expose the icon and time column visibility and the background brush
 * for XAML binding, and each size change of the grid reapplies the column widths.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using RenveRex.Common.ViewModel;
using RenveRex.Model;
using RenveRex.Utility.Helpers;
using System.Windows.Media.Effects;

namespace RenveRex.Common.View
{
    public partial class LoggerView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Registered without metadata, so the default is Visibility.Visible, the zero value of the
        /// enum.
        /// </summary>
        public static DependencyProperty ShowStatusIconProperty =
            DependencyProperty.Register("IconColumn", typeof(Visibility), typeof(LoggerView));
        public static DependencyProperty ShowTimeProperty =
            DependencyProperty.Register("TimeColumn", typeof(Visibility), typeof(LoggerView));
        public static DependencyProperty BackGroundProperty =
            DependencyProperty.Register("LoggerBackground", typeof(SolidColorBrush), typeof(LoggerView));
        /// <summary>
        /// -1 means no offset has been saved yet; a value is saved only when the grid becomes
        /// hidden.
        /// </summary>
        double lastVerticalOffset = -1;
        ScrollViewer _scrollViewer = null;
        public Visibility IconColumn { get { return (Visibility)GetValue(ShowStatusIconProperty); } set { SetValue(ShowStatusIconProperty, value); } }
        public Visibility TimeColumn { get { return (Visibility)GetValue(ShowTimeProperty); } set { SetValue(ShowTimeProperty, value); } }
        public SolidColorBrush LoggerBackground { get { return (SolidColorBrush)GetValue(BackGroundProperty); } set { SetValue(BackGroundProperty, value); } }
        public LoggerView()
        {
            InitializeComponent();
            testGrid.SizeChanged += testGrid_SizeChanged;
            Loaded += LoggerView_Loaded;
            Unloaded += LoggerView_Unloaded;
            testGrid.IsVisibleChanged += testGrid_IsVisibleChanged;
            ((INotifyCollectionChanged)testGrid.Items).CollectionChanged += LoggerView_CollectionChanged;
        }

        /// <summary>
        /// Only Add notifications matter; the first new item is scrolled into view through
        /// BeginInvoke, so it runs after the current collection change has been handled.
        /// </summary>
        private void LoggerView_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                if (e.NewItems.Count > 0)
                {
                    Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal,
                (Action)delegate
                {
                    testGrid.ScrollIntoView(e.NewItems[0]);
                });

                }
            }
        }

        private void testGrid_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Saving happens only once the scroll viewer has been found in LoggerView_Loaded.
            if (e.NewValue is bool)
            {
                if (!(bool)e.NewValue)
                {
                    if (_scrollViewer != null)
                    {
                        lastVerticalOffset = _scrollViewer.VerticalOffset;
                    }
                }
            }
        }

        private void LoggerView_Unloaded(object sender, RoutedEventArgs e)
        {
            MessageInfoGrid.Children.Clear();
        }

        private void _scrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (sender != null && e != null)
            {
                if (sender is ScrollViewer)
                {
                    // A non-zero jump whose size equals the saved offset is undone: with 120
                    // saved, a change of -120 when the grid reappears at the top scrolls it back
                    // to 120.
                    if (Math.Abs((e as ScrollChangedEventArgs).VerticalChange).Equals(lastVerticalOffset) && (e as ScrollChangedEventArgs).VerticalChange != 0)
                    {
                        (sender as ScrollViewer).ScrollToVerticalOffset(lastVerticalOffset);
                    }
                }
            }
        }

        private void LoggerView_Loaded(object sender, RoutedEventArgs e)
        {
            MessageInfoGrid.Visibility = Visibility.Hidden;           
            // The grid's own scroll viewer exists once its template is applied, by Loaded; it is
            // looked up once and keeps its handler when the view is loaded again.
            if (_scrollViewer == null && (_scrollViewer = testGrid.FindChild<ScrollViewer>(null)) != null)
                _scrollViewer.ScrollChanged += _scrollViewer_ScrollChanged;
            (DataContext as LoggerViewModel).MessageInfoGrid = this.MessageInfoGrid;
            (DataContext as LoggerViewModel).ButtomScroll = new Action(ScrollDown);

            // Each load starts the log scrolled to its newest entry.
            ScrollDown();

        }
        /// <summary>
        /// Runs on every size change of the grid, so columns sized for their content are measured
        /// again.
        /// </summary>
        private void testGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            foreach (var column in testGrid.Columns)
            {
                // Copy the width in pixels from the actual column. 
                DataGridLength preserveWidth = column.Width;
                // Clear the width, which gets it out of the way and allows the column to be sized for its content. 
                column.ClearValue(DataGridColumn.WidthProperty);
                // Restore the width in pixels that was copied. 
                column.Width = preserveWidth;
            }
        }
        /// <summary>
        /// Does nothing until the scroll viewer is found; otherwise the scroll to the end goes
        /// through the control's dispatcher at DataBind priority.
        /// </summary>
        private void ScrollDown()
        {
            if (_scrollViewer != null)
            {
                this.Dispatcher.Invoke(() =>
                {
                    _scrollViewer.ScrollToEnd();
                }, System.Windows.Threading.DispatcherPriority.DataBind);
            }
        }
    }
}
