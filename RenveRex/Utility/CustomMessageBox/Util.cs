using System.Drawing;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace RenveRex.Utility.CustomMessageBox
{
    /// <summary>
    /// Helper extensions for the custom message box.
    /// </summary>
    internal static class Util
    {
        /// <summary>
        /// Converts the specified Windows Form <see cref="Icon"/> to a WPF <see cref="ImageSource"/>.
        /// </summary>
        /// <param name="icon">The icon to be converted.</param>
        /// <returns>An <see cref="ImageSource"/> instance representing the icon.</returns>
        internal static ImageSource ToImageSource(this Icon icon)
        {
            // The icon's native handle must stay valid while this conversion runs. The returned
            // source shows the icon at its own size.
            ImageSource imageSource = Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());

            return imageSource;
        }

        /// <summary>
        /// This checks for an underscore anywhere in the text, not just at the start, so a label
        /// that already has one is left unchanged. Text that is null causes an exception.
        /// </summary>
        internal static string TryAddKeyboardAccellerator(this string input)
        {
            if (input.Contains("_")) return input;
            return "_" + input;
        }
    }
}
