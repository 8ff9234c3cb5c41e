using System.Windows;

namespace RenveRex.Utility.CustomMessageBox
{
    /// <summary>
    /// Shows the custom message box window as a dialog and hands back the button pressed (and the
    /// option chosen, where options are offered).
    /// </summary>
    public static class CustomMessageBox
    {
        public static MessageBoxResult Show(string message, string caption, MessageBoxButton button, MessageBoxImage image)
        {
            CustomMessageBoxWindow window = new CustomMessageBoxWindow(message, caption, button, image);
            window.ShowDialog();
            return window.Result;
        }

        public static MessageBoxResult Show(string message, string caption, MessageBoxButton button, MessageBoxImage image, string[] options, out int selectedOption)
        {
            CustomMessageBoxWindow window = new CustomMessageBoxWindow(message, caption, button, image, options);
            window.ShowDialog();
            selectedOption = window.GetSelectedOption();
            return window.Result;
        }
    }
}
