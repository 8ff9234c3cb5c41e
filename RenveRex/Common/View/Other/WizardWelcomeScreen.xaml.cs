/*
 * Backs the wizard's welcome screen. Each click handler passes a fixed document link or mail link
 * to Process.Start, which opens it in the default browser or mail program. A Win32Exception from a
 * failed launch, such as a link with no registered handler, is caught, so the click does nothing
 * instead of ending the application.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Diagnostics;

namespace RenveRex.Common.View.Other
{
	public partial class WizardWelcomeScreen : UserControl
	{
		public WizardWelcomeScreen()
		{
			this.InitializeComponent();
		}

		private void AxRequirementsButton_Click(object sender, RoutedEventArgs e)
		{
            string url = "http://www.product.example/documents/Requirements%20RenveRex%20AX.pdf%20";
            try
            {
                Process.Start(url);
            }
            catch (Win32Exception)
            {
                // do nothing;
            }
        }

        private void SupportMailButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A mailto URI opens a new message in the default mail client.
                Process.Start("Mailto:support@product.example");
            }
            catch (Win32Exception)
            {
                // do nothing;
            }
        }

        //Opens NAV Requirements in User's Browser
        private void NavRequirementsButton_Click(object sender, RoutedEventArgs e)
        {
            string url = "http://www.product.example/documents/Requirements%20RenveRex%20NAV.pdf";
            try
            {
                Process.Start(url);
            }
            catch (Win32Exception)
            {
                // do nothing;
            }
        }
    }
}
