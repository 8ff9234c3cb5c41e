/*
 * Lets the user pick measure groups from a set of tabular cubes and builds a command line that
 * starts this application in QuickUpdate mode for them. The constructor flattens the measure
 * groups of every cube into FactWithSelection wrappers, all unselected, and shows them in the list
 * view. Clicking a row toggles that wrapper's IsSelected and rebuilds the command text. The filter
 * box and the show-selected check box rebuild only the visible list from the same backing list, so
 * the selection state survives filtering.
 */
using RenveRex.Model.CustomizationModuleRepository.Tabular;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;


namespace RenveRex.Common.View.CubeWizard.OtherWindows
{
    public partial class GenerateQuickUpdateAgentJob : Window
    {
        private string InstanceFullName { get; set; }
        /// <summary>
        /// Backing list that holds the selection state; the list view only ever shows a subset of
        /// these same wrapper objects.
        /// </summary>
        private List<FactWithSelection> facts = new List<FactWithSelection>();

        public GenerateQuickUpdateAgentJob(Window owner, string instanceFullName, List<TabularCubeObject> cubes)
        {
            InitializeComponent();
            Owner = owner;
            InstanceFullName = instanceFullName;
            // With no cubes the constructor stops here, so the list stays empty and no command
            // text is generated.
            if (cubes == null)
                return;
            facts = new List<FactWithSelection>();
            foreach (TabularCubeObject cube in cubes)
            {
                foreach (TabularMeasureGroupObject fact in cube.MeasureGroupObjects)
                {
                    facts.Add(new FactWithSelection(fact, false));
                }
            }
            facts.ForEach(x => ListView_Facts.Items.Add(x));
            // Fills the command box once at startup; with nothing selected yet, the last argument
            // is an empty quoted string.
            GenerateAgentJobCommand();
        }

        public void GenerateAgentJobCommand()
        {
            var namedItems = string.Empty;
            // Walks the full backing list rather than the visible items, so selections hidden by a
            // filter still count; two selected facts with ids x and y give "x;y;", trailing
            // separator included.
            foreach (var fact in facts)
            {
                if (fact.IsSelected)
                    namedItems += fact.Fact.GenerateNamedObjectId() + ";";
            }
            // Combines the process's current directory with the file name of the main module to
            // form the executable path.
            var executionApp = System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), Application.ResourceAssembly.ManifestModule.Name);
            var autoCommand = string.Format("\"{0}\" \"{1}\" \"{2}\" \"{3}\"", executionApp, InstanceFullName, Utility.Enums.AutoExecutionType.QuickUpdate, namedItems);
            TextBox_Command.Text = autoCommand;
        }

        private void Button_Copy_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.SetText(TextBox_Command.Text);
        }

        private void ListViewItem_PreviewMouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            FactWithSelection item = null;
            // Only rows whose content is a FactWithSelection are toggled, but the command is
            // rebuilt in every case.
            if ((sender as ListViewItem)?.Content is FactWithSelection)
                item = (sender as ListViewItem).Content as FactWithSelection;

            if (item != null)
                item.IsSelected = !item.IsSelected;

            GenerateAgentJobCommand();
        }

        #region FiltersForFacts
        private void TextBox_FactFilter_TextChanged(object sender, TextChangedEventArgs e)
        {
            FilterListView_Facts();
        }

        private void CheckBox_ShowSelected_Click(object sender, RoutedEventArgs e)
        {
            FilterListView_Facts();
        }

        private void FilterListView_Facts()
        {            
            // Clears and re-adds rather than hiding rows, so the items are always the same wrapper
            // objects held in facts.
            ListView_Facts.Items.Clear();
            foreach (var fact in facts)
            {
                if (FactFitsFilter(fact) && FactFitsShowOnlySelected(fact))
                    ListView_Facts.Items.Add(fact);
            }
        }

        private bool FactFitsFilter(FactWithSelection fact)
        {
            if (string.IsNullOrEmpty(TextBox_FactFilter.Text))
                return true;
            var filter = TextBox_FactFilter.Text.ToLowerInvariant();
            if (fact == null)
                return false;
            // Matches case-insensitively on either the measure group's own name or its parent's
            // name, so the filter "sal" matches a parent named "Sales".
            return (fact.Fact.BI4Name.ToLowerInvariant().Contains(filter) || fact.Fact.Parent.BI4Name.ToLowerInvariant().Contains(filter));
        }

        private bool FactFitsShowOnlySelected(FactWithSelection fact)
        {
            var fitsSelectedFacts = false;
            // An indeterminate check box counts as unchecked, which lets every fact pass this
            // test.
            if (CheckBox_ShowSelected.IsChecked.HasValue)
                fitsSelectedFacts = CheckBox_ShowSelected.IsChecked.Value;
            return (!fitsSelectedFacts || fact.IsSelected);
        }
        #endregion FiltersForFacts


        #region UtilityClasses
        internal class FactWithSelection : INotifyPropertyChanged
        {
            bool isSelected;

            public bool IsSelected
            {
                get => isSelected;
                set
                {
                    isSelected = value;
                    // Raises the change notification even when the new value equals the old one.
                    OnPropertyChanged(nameof(IsSelected));
                }
            }

            public TabularMeasureGroupObject Fact { get; private set; }

            public event PropertyChangedEventHandler PropertyChanged;

            public FactWithSelection(TabularMeasureGroupObject fact, bool isSelected = false)
            {
                Fact = fact;
                IsSelected = isSelected;
            }

            protected void OnPropertyChanged(string name = null)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion UtilityClasses

    }
}
