/*
 * Sets up the main window: the constructor passes the window to MefLibrary.ReComposePart and gives
 * the current thread a copy of its culture whose short date pattern includes the time of day.
 * Closing asks the view model to save the instance and cancels the close when that returns no
 * value. Once the window has closed, the whole application shuts down.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Windows;
using RenveRex.Mef;
using RenveRex.ViewModel;

namespace RenveRex
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            this.InitializeComponent();
            MefLibrary.ReComposePart(this);
            // The culture is a copy of the current one, so only the short date pattern changes;
            // anything formatted with the short date pattern on this thread then shows
            // day-month-year plus hours, minutes and seconds.
            CultureInfo ci = CultureInfo.CreateSpecificCulture(CultureInfo.CurrentCulture.Name);
            ci.DateTimeFormat.ShortDatePattern = "dd-MM-yyyy HH:mm:ss";
            Thread.CurrentThread.CurrentCulture = ci;
        }

        private void window_Closed(object sender, EventArgs e)
        {
            Application.Current.Shutdown();
        }

        /// <summary>
        /// SaveInstanceToFileSystem returns a nullable value, and only null keeps the window open;
        /// true and false both let it close. A DataContext of any other type never blocks closing.
        /// </summary>
        private void BI4MainWindow_Closing(object sender, CancelEventArgs e)
        {
            MainWindowViewModel ViewModelDataContext = this.DataContext as MainWindowViewModel;
            if (ViewModelDataContext != null)
                if (!ViewModelDataContext.SaveInstanceToFileSystem().HasValue)
                    e.Cancel = true;
        }
    }
}
