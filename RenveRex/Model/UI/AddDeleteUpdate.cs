/*
 * Delegate for handlers that receive a WPF UIElement to add as info grid content.
 */
using System.Windows;

namespace RenveRex.Model.UI
{
    public delegate void AddContentToInfoGrid(UIElement content);
}
