/*
 * Reuses the shared add-or-edit source form for external data sources: without arguments it works
 * on a new empty source, with one it edits that source.
 */
using RenveRex.Model.General.External;
using RenveRex.Common.ViewModel.BaseClasses;

namespace RenveRex.Common.ViewModel.External
{
    public class AddOrEditExternalDataSourceViewModel : AddOrEditSourceViewModel<ExternalDataSource, AddOrEditExternalDataSourceViewModel>
    {
        public AddOrEditExternalDataSourceViewModel() : base(new ExternalDataSource(), false, "external data source")
        {
        }

        public AddOrEditExternalDataSourceViewModel(ExternalDataSource source) : base(source, true, "external data source")
        {
        }
    }
}
