/*
 * WPF code-behind for a wizard step where the user picks table fields and manages extra "other"
 * columns, with nearly every handler forwarding straight to the SelectFwTableFieldsViewModel held
 * in DataContext. The two filter text boxes do not filter directly: each lazily creates its own
 * DeferredAction that calls FilterFields, and passes it the shared 100 ms delay on every text
 * change. A toggle button shows or hides the other-fields panel and rebalances the parent grid's
 * columns to match.
 */
using RenveRex.Common.HelpClasses;
using RenveRex.Common.ViewModel.FwTablesWizard;
using RenveRex.Model;
using RenveRex.Model.Interface.Wizard;
using RenveRex.Model.UI;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace RenveRex.Common.View.FwTablesWizard
{
  [Export(typeof(IFwTablesWizardView))]
  public partial class SelectFwTableFieldsView : UserControl, IFwTablesWizardView
  {
    /// <summary>
    /// Null when DataContext is not an IWizardViewModel; the handlers cast it further to
    /// SelectFwTableFieldsViewModel.
    /// </summary>
    public IWizardViewModel ViewModel => this.DataContext as IWizardViewModel;


    public SelectFwTableFieldsView()
    {
      this.InitializeComponent();
    }

    /// <summary>
    /// One delay shared by both filter boxes.
    /// </summary>
    readonly TimeSpan searchDelay = TimeSpan.FromMilliseconds(100);

    private DeferredAction deferredAction;
    private DeferredAction deferredActionDataType;

    private void tablesListBox_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
    {
      // Marking the request handled stops the list box from scrolling to an element that asks to
      // be brought into view.
      e.Handled = true;
    }

    private void PreviewSourceScriptButton_Click(object sender, RoutedEventArgs e)
    {
      ((DataContext as SelectFwTableFieldsViewModel)).GeneratePreviewScript();
    }

    private void MenuItem_Click(object sender, RoutedEventArgs e)
    {
      (ViewModel as SelectFwTableFieldsViewModel).RefreshColumnsViewSourceCollection();
    }

    private void FieldUse_CheckBox_Click(object sender, RoutedEventArgs e)
    {
      (ViewModel as SelectFwTableFieldsViewModel).OnFieldEdited();
    }

    private void FieldsFilterText_TextChanged(object sender, TextChangedEventArgs e)
    {
      // Created on the first text change only, then reused for every later keystroke.
      if (deferredAction == null)
      {
        deferredAction = DeferredAction.Create(() => this.ApplyFilterCriteria());
      }

      deferredAction.Defer(this.searchDelay);
    }

    private void ApplyFilterCriteria()
    {
      ((DataContext as SelectFwTableFieldsViewModel)).FilterFields();
    }

    private void FieldObjectType_ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      (ViewModel as SelectFwTableFieldsViewModel).OnFieldEdited();
    }

    private void DataTypeFilterText_TextChanged(object sender, TextChangedEventArgs e)
    {
      // Kept apart from deferredAction so each box has its own pending action, although both end
      // in FilterFields.
      if (this.deferredActionDataType == null)
      {
        this.deferredActionDataType = DeferredAction.Create(() => this.ApplyFilterDataTypeCriteria());
      }

      this.deferredActionDataType.Defer(this.searchDelay);
    }

    private void ApplyFilterDataTypeCriteria()
    {
      ((DataContext as SelectFwTableFieldsViewModel)).FilterFields();
    }

    private void CustomSqlExpressionButton_Click(object sender, RoutedEventArgs e)
    {
      ((DataContext as SelectFwTableFieldsViewModel)).ShowFieldCustomSqlExpression();
    }

    private void CheckBox_Click(object sender, RoutedEventArgs e)
    {
      (ViewModel as SelectFwTableFieldsViewModel).FilterFields();
    }

    private void AddOtherField_Button_Click(object sender, RoutedEventArgs e) => ((DataContext as SelectFwTableFieldsViewModel)).AddNewOtherColumn();
        
    private void RemoveOtherField_Button_Click(object sender, RoutedEventArgs e) => ((DataContext as SelectFwTableFieldsViewModel)).RemoveOtherColumn();

    private void OtherFieldCustomSqlExpressionButton_Click(object sender, RoutedEventArgs e) => ((DataContext as SelectFwTableFieldsViewModel)).ShowOtherColumnSqlExpression();

    private void OtherFields_Button_Click(object sender, RoutedEventArgs e)
    {
      var item = this.OtherFieldsMainGrid;

      // Only Collapsed and Visible are handled; a Hidden panel is left unchanged.
      if (item.Visibility == Visibility.Collapsed)
      {
        item.Visibility = Visibility.Visible;
        // NaN restores automatic sizing after the collapse branch forced the width to 0.
        item.Width = Double.NaN;
        var parent = item.Parent as Grid;

        // Assumes the parent is a Grid with at least three columns; shown, columns 1 and 2 get 2*
        // each and split the space equally.
        parent.ColumnDefinitions[1].Width = new GridLength(2, GridUnitType.Star);
        parent.ColumnDefinitions[2].Width = new GridLength(2, GridUnitType.Star);
      }
      else if (item.Visibility == Visibility.Visible)
      {
        item.Visibility = Visibility.Collapsed;
        item.Width = 0;
        var parent = item.Parent as Grid;

        // Hidden, column 1 takes 4* and column 2 drops to 0 pixels, so column 1 absorbs the freed
        // width.
        parent.ColumnDefinitions[1].Width = new GridLength(4, GridUnitType.Star);
        parent.ColumnDefinitions[2].Width = new GridLength(0);
      }
    }
  }
}
