using RenveRex.Model.Enums;
using Newtonsoft.Json;
using System;

namespace RenveRex.Model.CustomizationModuleRepository.Core
{
    /// <summary>
    /// Holds one validation state and message per object, read by bindings through the string
    /// indexer.
    /// </summary>
    public class MetadataCore : CustomizationObjectBase, IMetadata
    {
        private CustomizationObjectState _nameState = CustomizationObjectState.OK;

        [JsonIgnore]
        public CustomizationObjectState NameState => _nameState;
        private String _error = String.Empty;

        [JsonIgnore]
        public String Error => _error;

        /// <summary>
        /// Only "BI4Name" reports the error, and only while the state isn't OK. Every other column
        /// name gives empty text.
        /// </summary>
        [JsonIgnore]
        public string this[string columnName] =>
            (columnName) switch
            {
                "BI4Name" => (NameState switch
                              {
                                  CustomizationObjectState.OK => string.Empty,
                                  _                           => Error
                              }),
                _ => string.Empty
            };

        /// <summary>
        /// Refresh the state of the object. Default parameters is Status OK, used to chang to Error or Warning.
        /// </summary>
        /// <param name="errorMessage">Return a message when for errors </param>
        /// <param name="objectState">Status of Object</param>
        public void RefreshObjectState(string errorMessage = "", CustomizationObjectState objectState = CustomizationObjectState.OK)
        {
            // Calling without arguments resets to OK with an empty message. Both notifications are
            // raised even when nothing changed.
            _error     = errorMessage;
            _nameState = objectState;
            OnPropertyChanged(nameof(NameState));
            OnPropertyChanged(nameof(Error));
        }

        [JsonConstructor]
        public MetadataCore() { }
    }
}
