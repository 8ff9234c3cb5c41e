using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace RenveRex.Common.Controls
{
    /// <summary>
    /// Combo box that runs Command with the TextChangedEventArgs whenever its text changes, so a
    /// view model can react to what is typed into an editable box.
    /// </summary>
    public class ComboBoxWithCommand : ComboBox
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(ComboBoxWithCommand));

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public ComboBoxWithCommand()
        {
            AddHandler(TextBoxBase.TextChangedEvent, new TextChangedEventHandler(OnTextChanged));
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (Command != null && Command.CanExecute(e))
                Command.Execute(e);
        }
    }
}
