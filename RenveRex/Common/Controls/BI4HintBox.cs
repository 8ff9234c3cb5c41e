/*
 * Shows wrapped text only while an element it is attached to has keyboard focus, lined up
 * vertically with that element. Assigning AttachingElement runs the static change callback, which
 * subscribes the box to the new element's GotFocus and LostFocus. Focus moves the box and widens
 * it to 275; losing focus hides it and sets its width back to 0.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RenveRex.Common.Controls
{
    public class BI4HintBox : TextBlock
    {
        /// <summary>
        /// Starts hidden with zero width, so it takes no horizontal room until the attached element
        /// first gets focus.
        /// </summary>
        public BI4HintBox()
        {
            Visibility = System.Windows.Visibility.Hidden;
            TextWrapping = System.Windows.TextWrapping.Wrap;
            Width = 0;
        }

        public static readonly DependencyProperty AttachingElementProperty =
          DependencyProperty.Register("AttachingElement", typeof(UIElement), typeof(BI4HintBox), new PropertyMetadata(new PropertyChangedCallback(itemChanged)));

        public UIElement AttachingElement
        {
            get { return (UIElement)GetValue(AttachingElementProperty); }
            set { SetValue(AttachingElementProperty, value); }
        }

        private static void itemChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as BI4HintBox).PropertyChanged(args);
        }

        private void PropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            (e.NewValue as UIElement).GotFocus += new RoutedEventHandler(BI4HintBox_GotFocus);
            (e.NewValue as UIElement).LostFocus += new RoutedEventHandler(BI4HintBox_LostFocus);
        }

        void BI4HintBox_LostFocus(object sender, RoutedEventArgs e)
        {
            Width = 0;
            Visibility = System.Windows.Visibility.Hidden;
        }

        private double lastTransform = 0;

        void BI4HintBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // The old translation is removed and layout refreshed before measuring, so the offset
            // is taken from the untranslated position and the previous shift does not distort it.
            RenderTransform = null;

            UpdateLayout();

            // This is the origin of the focused element in this box's coordinates. E.g. an element
            // 40 units below the box gives Y = 40, and the box is then moved down 40.
            var relativePoint = ((UIElement)sender).TransformToVisual(this).Transform(new Point(0, 0));

            RenderTransform = new TranslateTransform(0, relativePoint.Y);

            lastTransform = relativePoint.Y;

            Width = 275;

            Visibility = System.Windows.Visibility.Visible;
        }
    }
}
