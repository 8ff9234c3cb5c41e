/*
 * Backs a WPF user control whose behaviour lives in its markup, while this code only registers the
 * dependency properties that parent views bind to: a list of IndexIncludeColumn items, a command
 * with its parameter, a text, a default text and an IsIndex flag. Each CLR property simply
 * forwards to GetValue or SetValue, so all state sits in the WPF property system and the markup
 * reads it from there. None of the registrations supplies metadata, so the reference-typed
 * properties start as null and IsIndex starts as false.
 */
using RenveRex.Model;
using RenveRex.Model.Modules.TablesColumns;
using RenveRex.Utility.Enums;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace RenveRex.Common.View.Controls
{
    public partial class IndexComboWithCheckboxes : UserControl
    {
        /// <summary>
        /// A change is noticed only when a different list reference is set, because adding or
        /// removing items in the same List raises no property change. Callers must assign a new
        /// list for the control to see edits.
        /// </summary>
        public List<IndexIncludeColumn> ItemsSource
        {
            get { return (List<IndexIncludeColumn>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public static DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource",
                                                                                          typeof(List<IndexIncludeColumn>),
                                                                                          typeof(IndexComboWithCheckboxes));

        /// <summary>
        /// Typed as ICommand, so any command implementation can be bound here.
        /// </summary>
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public static DependencyProperty CommandProperty = DependencyProperty.Register("Command",
                                                                                        typeof(ICommand),
                                                                                        typeof(IndexComboWithCheckboxes));

        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }

        public static DependencyProperty CommandParameterProperty = DependencyProperty.Register("CommandParameter",
                                                                                               typeof(Object),
                                                                                               typeof(IndexComboWithCheckboxes));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Reads back false until something sets it, since the registration supplies no default.
        /// </summary>
        public bool IsIndex
        {
            get { return (bool)GetValue(IsIndexProperty); }
            set { SetValue(IsIndexProperty, value); }
        }

        public static DependencyProperty IsIndexProperty = DependencyProperty.Register("IsIndex",
                                                                                       typeof(bool),
                                                                                       typeof(IndexComboWithCheckboxes));

        public static DependencyProperty TextProperty = DependencyProperty.Register("Text",
                                                                                        typeof(string),
                                                                                        typeof(IndexComboWithCheckboxes));
        public string DefaultText
        {
            get { return (string)GetValue(DefaultTextProperty); }
            set { SetValue(DefaultTextProperty, value); }
        }

        public static readonly DependencyProperty DefaultTextProperty = DependencyProperty.Register("DefaultText", typeof(string), typeof(IndexComboWithCheckboxes));


        public IndexComboWithCheckboxes()
        {
            // Loads the control's markup; the named elements and bindings defined there exist only
            // after this call.
            this.InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
