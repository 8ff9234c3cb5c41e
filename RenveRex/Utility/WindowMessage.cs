/*
 * Shows modal WPF message boxes for information, warnings and errors. When a method's autoProcess
 * flag is set, no dialog appears. Show then does nothing, ShowWarning and ShowError return Yes for
 * YesNo buttons and OK otherwise, and ShowTaskWarning returns Yes. Only Show takes its caption
 * from ResourceMessages; the others use fixed "Warning" or "Error" captions.
 */
using RenveRex.Utility.Enums;
using System.Windows;

namespace RenveRex.Utility
{
	public class WindowMessage
	{
	    public static void Show(string mainMessage, string detailMessage = "", MessageType messageType = MessageType.INFO, bool autoProcess = false)
	    {
	        if (autoProcess)
	            return;

	        string message = string.Empty;
	        // The detail goes on its own line after "Detail: ", and only when it is non-empty.
	        if (detailMessage != "")
	            message = mainMessage + "\nDetail: " + detailMessage;
	        else
	            message = mainMessage;

            string caption = string.Empty;
            MessageBoxImage image;

            // Any MessageType other than WARNING and ERROR falls to the default branch and gets
            // the Info caption and icon.
            switch (messageType)
            {
                case MessageType.WARNING:
                    caption = ResourceMessages.Message("Warning", false);
                    image = MessageBoxImage.Warning;
                    break;
                case MessageType.ERROR:
                    caption = ResourceMessages.Message("Error", false);
                    image = MessageBoxImage.Error;
                    break;

                default:
                    caption = ResourceMessages.Message("Info",false);
                    image = MessageBoxImage.Information;
                    break;
            }
            MessageBox.Show(message, caption, MessageBoxButton.OK, image);
	    }

		public static MessageBoxResult ShowWarning(string messageOK)
		{
		    // A call with only a message binds to this overload rather than the one with an
		    // optional buttons parameter, because C# prefers the candidate that needs no default
		    // arguments.
		    return ShowWarning(messageOK, "", false, MessageBoxButton.YesNo);
		}

        public static MessageBoxResult ShowWarning(string messageOK, MessageBoxButton buttons = MessageBoxButton.YesNo)
        {
            return ShowWarning(messageOK, "", false, buttons);
        }

        public static MessageBoxResult ShowWarning(string messageOK, string messageCancel, bool autoProcess, MessageBoxButton buttons)
		{
			if (autoProcess)
			{
				if (buttons == MessageBoxButton.YesNo)
					return MessageBoxResult.Yes;
				else
					return MessageBoxResult.OK;
			}

			string message = string.Empty;

			message = messageOK;

			// The second text follows after a blank line.
			if (messageCancel != "")
				message += "\n\n" + messageCancel;

			var result = MessageBox.Show(message, "Warning", buttons, MessageBoxImage.Exclamation);

			return result;
		}

		public static MessageBoxResult ShowTaskWarning(string messageOK, Window owner, string messageCancel = "", bool autoProcess = false, MessageBoxButton buttons = MessageBoxButton.YesNo)
		{
            // Returns Yes whatever buttons were requested. ShowWarning and ShowError instead
            // return OK for buttons other than YesNo.
            if (autoProcess)
                return MessageBoxResult.Yes;

		    string message = string.Empty;

			message = messageOK;

			if (messageCancel != "")
				message += "\n\n" + messageCancel;

		    System.Windows.MessageBoxResult result;

		    // With an owner, the box is modal to that window; without one, it opens with no owner.
		    if (owner != null)
                result = MessageBox.Show(owner, message, "Warning", buttons, MessageBoxImage.Exclamation);
            else
                result = MessageBox.Show(message, "Warning", buttons, MessageBoxImage.Exclamation);

		    return result;
		}

        public static MessageBoxResult ShowError(string messageOK, bool autoProcess = false, MessageBoxButton buttons = MessageBoxButton.OK)
		{
		    if (autoProcess)
		    {
		        if (buttons == MessageBoxButton.YesNo)
		            return MessageBoxResult.Yes;
		        else 
		            return MessageBoxResult.OK;
		    }

		    return MessageBox.Show(messageOK, "Error", buttons, MessageBoxImage.Error);
        }
	}
}
