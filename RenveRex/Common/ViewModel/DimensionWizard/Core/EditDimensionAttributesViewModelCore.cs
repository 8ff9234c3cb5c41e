/*
 * Holds the wizard step that lists the managed dimension's attributes and lets custom attributes
 * be added through a dialog or removed. The list is filled only by ReloadDimensionAttributes,
 * which does nothing here and is overridden per model. OnSelected reloads the list and selects its
 * first entry, and adding or removing an attribute reloads it after changing the dimension.
 * Execute rebuilds the dimension and updates the finished state of the steps.
 */
using RenveRex.Common.View.DimensionWizard;
using RenveRex.Common.ViewModel.Wizard;
using RenveRex.Model.CustomizationModuleRepository.Core;
using RenveRex.Utility;
using System.Collections.Generic;
using System.Linq;

namespace RenveRex.Common.ViewModel.DimensionWizard.Core
{
    /// <summary>
    /// Fourth dimension wizard step: the attributes of the managed dimension. The multidimensional
    /// and tabular steps list the attributes of their own dimension objects.
    /// </summary>
    public class EditDimensionAttributesViewModelCore : DimensionWizardStepViewModelBase
    {
        /// <summary>
        /// Protected so overrides of ReloadDimensionAttributes can replace it with a freshly filled
        /// list.
        /// </summary>
        protected List<INamedObject> _dimensionAttributes = new List<INamedObject>();
        private INamedObject _selectedAttribute;
        private DelegateCommand _addCustomAttributeCommand = null;
        private DelegateCommand<IDimAtt> _removeCustomAttributeCommand = null;

        public List<INamedObject> DimensionAttributes => _dimensionAttributes;

        public INamedObject SelectedAttribute
        {
            get { return _selectedAttribute; }
            set { _selectedAttribute = value; OnPropertyChanged(nameof(SelectedAttribute)); }
        }

        /// <summary>
        /// Each command is created on first access of its property and reused afterwards.
        /// </summary>
        public DelegateCommand AddCustomAttributeCommand => _addCustomAttributeCommand ?? (_addCustomAttributeCommand = new DelegateCommand(AddCustomAttribute));
        public DelegateCommand<IDimAtt> RemoveCustomAttributeCommand => _removeCustomAttributeCommand ?? (_removeCustomAttributeCommand = new DelegateCommand<IDimAtt>(RemoveCustomAttribute));

        public string ViewName => "Dimension Attributes";
        public int ViewSquenceNumber => 4;

        private void AddCustomAttribute()
        {
            // With no dimension under edit there is nothing to attach an attribute to, so the
            // dialog is not opened.
            if (Parent.DimensionObjectManaging == null)
                return;

            AddCustomAttributeWindow w = new AddCustomAttributeWindow(Parent.DimensionObjectManaging, Parent.App.MainWindow);
            // ShowDialog returns a nullable bool; only an explicit true applies the dialog's
            // attribute and refreshes the list, while false or null change nothing.
            if (w.ShowDialog() == true)
            {
                w.ViewModel.AddCustomAttributeToDimension();
                ReloadDimensionAttributes();
            }
        }

        private void RemoveCustomAttribute(IDimAtt attribute)
        {
            if (attribute == null || Parent.DimensionObjectManaging == null)
                return;

            // The attribute is removed from the dimension first, then the list is rebuilt from the
            // dimension so the view matches it.
            Parent.DimensionObjectManaging.RemoveCustomDimensionAttributeObject(attribute);
            ReloadDimensionAttributes();
        }

        /// <summary>
        /// Empty in this class: without an override the list stays as it is, and OnSelected selects
        /// its first entry, or null when it is empty.
        /// </summary>
        protected virtual void ReloadDimensionAttributes()
        { }

        public virtual void OnSelected()
        {
            ReloadDimensionAttributes();
            // FirstOrDefault gives null on an empty list, leaving no attribute selected.
            SelectedAttribute = _dimensionAttributes.FirstOrDefault();
        }

        /// <summary>
        /// The dimension is rebuilt from its attributes; the steps after this one are marked
        /// finished, this one and those before it not.
        /// </summary>
        public virtual bool? Execute()
        {
            // The null-conditional call skips the rebuild when no dimension is managed, and the
            // step still returns true.
            Parent.DimensionObjectManaging?.Rebuild();

            MarkFollowingStepsFinished(ViewSquenceNumber);

            return true;
        }

        public virtual void Reset()
        {
            // The list is replaced without a change notification for DimensionAttributes; only
            // SelectedAttribute notifies.
            _dimensionAttributes = new List<INamedObject>();
            SelectedAttribute = null;
        }
    }
}
