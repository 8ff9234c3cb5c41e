/*
 * Each button in this control opens the string in its Tag through Process.Start, so a link or file
 * path opens in its associated program; non-string Tags do nothing.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace RenveRex.Common.View.Other
{
    /// <summary>
    /// Interaction logic for WizardAxFinish.xaml
    /// </summary>
    public partial class WizardAxFinish : UserControl
    {
        public WizardAxFinish()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {            
            // Senders that are not buttons, or buttons without a Tag, are ignored.
            if (sender is Button && (sender as Button).Tag != null)
            {
                Button bt = (sender as Button);

                if (bt.Tag is string)
                {
                    string sUri = bt.Tag as string;

                    try
                    {
                        // A Win32Exception from the launch is swallowed, so the click has no
                        // visible effect.
                        Process.Start(sUri);
                    }
                    catch (System.ComponentModel.Win32Exception)
                    {
                        // No application is associated with the link; ignore.
                    }
                }                
            }
        }
    }
}
