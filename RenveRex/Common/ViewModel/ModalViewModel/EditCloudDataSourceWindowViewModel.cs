using RenveRex.Model;
using RenveRex.Model.General.Database;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace RenveRex.Common.ViewModel.ModalViewModel
{
    /// <summary>
    /// Behind the window that edits a Business Central cloud data source: its storage account and
    /// the way its access token is got.
    /// </summary>
    public class EditCloudDataSourceWindowViewModel : EditDataSourceWindowViewModel
    {
        public EditCloudDataSourceWindowViewModel(DatabaseDataSource dataSource, string connectionString, Window window) : base(dataSource)
        {
        }

        public GetTokenType TokenType => DatabaseDataSource.ADF.TokenType;

        public IEnumerable<GetTokenType> TokenTypes => Enum.GetValues(typeof(GetTokenType)).Cast<GetTokenType>();
    }
}
