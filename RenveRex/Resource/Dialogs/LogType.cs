/*
 * Lists four log entry kinds, numbered upward from INFO at zero through FINISH at three.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace RenveRex.Resource.Dialogs
{
    internal enum LogType
    {
        INFO = 0,
        WARNING,
        ERROR,
        FINISH
    }
}
