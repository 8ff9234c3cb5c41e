using System.Windows;
using System.Windows.Media;

namespace RenveRex.Utility.Helpers
{
    /// <summary>
    /// Walks the WPF visual tree: the nearest ancestor, the element under a point, a named child.
    /// </summary>
    public static class UIHelpers
    {
        /// <summary>
        /// The nearest ancestor of the given type, or null when there is none.
        /// </summary>
        public static T TryFindParent<T>(DependencyObject child) where T : DependencyObject
        {
            DependencyObject parent = GetParentObject(child);
            while (parent != null && !(parent is T))
                parent = GetParentObject(parent);
            return parent as T;
        }

        /// <summary>
        /// The nearest ancestor of the given type with the given name, or null when there is none.
        /// </summary>
        public static T FindParent<T>(this DependencyObject child, string parentName) where T : FrameworkElement
        {
            T parent = TryFindParent<T>(child);
            while (parent != null && parent.Name != parentName)
                parent = TryFindParent<T>(parent);
            return parent;
        }

        /// <summary>
        /// The element of the given type at the point (relative to reference), found from the
        /// hit element upwards; null when nothing of that type is there.
        /// </summary>
        public static T TryFindFromPoint<T>(UIElement reference, Point point) where T : DependencyObject
        {
            DependencyObject element = reference.InputHitTest(point) as DependencyObject;
            if (element == null) return null;
            return element as T ?? TryFindParent<T>(element);
        }

        /// <summary>
        /// The first descendant of the given type with the given name (any name when null or empty).
        /// </summary>
        public static T FindChild<T>(this DependencyObject parent, string childName) where T : DependencyObject
        {
            if (parent == null) return null;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child is T && (string.IsNullOrEmpty(childName) || (child is FrameworkElement && ((FrameworkElement)child).Name == childName)))
                    return (T)child;
                T found = FindChild<T>(child, childName);
                if (found != null) return found;
            }
            return null;
        }

        static DependencyObject GetParentObject(DependencyObject child)
        {
            if (child == null) return null;
            ContentElement contentElement = child as ContentElement;
            if (contentElement != null)
            {
                DependencyObject parent = ContentOperations.GetParent(contentElement);
                if (parent != null) return parent;
                FrameworkContentElement frameworkContentElement = contentElement as FrameworkContentElement;
                return frameworkContentElement != null ? frameworkContentElement.Parent : null;
            }
            return VisualTreeHelper.GetParent(child) ?? LogicalTreeHelper.GetParent(child);
        }
    }
}
