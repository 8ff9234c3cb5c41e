/*
 * Shows install progress as a list of wrapped text labels in the grid named LogGrid. On Loaded,
 * outside the designer, the view passes itself to the view model's SetStartup so the view model
 * can call ClearLog and AddControl. Both methods run their work through Dispatcher.Invoke, so
 * callers on other threads block until the UI thread has finished. AddControl either appends a new
 * row or rewrites an existing label, chosen by the message's Add flag and located by its EventCnt.
 */
using RenveRex.BI4Installation;
using RenveRex.Common.ViewModel;
using RenveRex.Interface;
using RenveRex.Model;
using RenveRex.Utility.Helpers;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace RenveRex.Common.View
{
    /// <summary>
    /// Interaction logic for InstallView.xaml
    /// </summary>
    public partial class InstallView : UserControl
    {

        /// <summary>
        /// Returns null while DataContext holds any other type, which is why the Loaded handler
        /// checks it.
        /// </summary>
        RenveRex.Common.ViewModel.InstallViewViewModel InstallViewViewModel
        {
            get
            {
                return DataContext as RenveRex.Common.ViewModel.InstallViewViewModel;
            }
        }

        /// <summary>
        /// Clears both children and row definitions so that the next EventCnt 0 maps to row 0
        /// again.
        /// </summary>
        public void ClearLog()
        {

            Dispatcher.Invoke(() =>
            {
                (FindName("LogGrid") as Grid).Children.Clear();
                (FindName("LogGrid") as Grid).RowDefinitions.Clear();
            });
        }
        /// <summary>
        /// EventCnt serves as both row number and child index, so added messages must arrive
        /// numbered 0, 1, 2 and so on. For example, after ClearLog an added message with EventCnt 0
        /// lands in row 0 as child 0, and a later message with EventCnt 0 and Add false replaces
        /// that label's text. An update whose EventCnt is past the last child throws.
        /// </summary>
        public void AddControl(ProcessEventArgs message)
        {
            Dispatcher.Invoke(() =>
            {
                var logName = (FindName("LogGrid") as Grid);


                if (message.Add == true)
                {
                    Label l = new Label();
                    l.Name = "lbl_" + message.EventCnt;
                    l.Content = new TextBlock() {
                        Text = message.Message,
                        TextWrapping = TextWrapping.Wrap
                    };
                    logName.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    Grid.SetRow(l, message.EventCnt);
                    Grid.SetColumn(l, 0);

                    logName.Children.Add(l);


                }
                else
                {
                    ((((logName.Children[message.EventCnt] as Label)
                        .Content as TextBlock)).Text) = message.Message;
                }
              }
            );
        }



        public InstallView()
        {
            InitializeComponent();
            if (DesignerProperties.GetIsInDesignMode(this))
            { }
            else
            {

                Loaded += this.InstallView_Loaded;
            }
        }

        private void InstallView_Loaded(object sender, RoutedEventArgs e)
        {
            if( InstallViewViewModel != null)
            {
                InstallViewViewModel.SetStartup(this);
            }
        }
    }
}
