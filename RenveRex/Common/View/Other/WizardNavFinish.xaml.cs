/*
 * Handles a link button on the wizard's finish screen by handing the button's Tag string to the
 * shell to open, and ignores a launch that fails.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Diagnostics;

namespace RenveRex.Common.View.Other
{

	public partial class WizardNavFinish : UserControl
	{
		public WizardNavFinish()
		{
			this.InitializeComponent();
		}

		private void Button_Click(object sender, RoutedEventArgs e)
		{
			if (sender is Button && (sender as Button).Tag != null)
			{
				Button b = sender as Button;
				// A Tag that is not a string is ignored.
				if(b.Tag is String)
				{
					string url = b.Tag as String;
                    try
                    {
						Process.Start(url);
                    } catch (Win32Exception)
                    {
						// do nothing;
                    }
				}
			}
		}
	}
}
